/*
 * Event data for DataMG.RecieveData: the received bytes, already narrowed for x16 repository
 * steps.
 */
using System;
namespace NAND_Prog
{
    public class DataMGEventArgs:EventArgs
    {
        public byte[] data
        {
            get; set;
        }

        public DataMGEventArgs(byte[] data)
        {
            this.data = data;
        }
    }
}
