/*
 * Event data carrying the incoming data step that ConfigMG.Run is about to queue.
 */
using System;
namespace NAND_Prog
{
    public class ConfigMGEventArgs:EventArgs
    {
        public BufMG mg
        {
            get; set;
        }

        public ConfigMGEventArgs(BufMG mg)
        {
            this.mg = mg;
        }
    }
}
