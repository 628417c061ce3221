/*
 * Writes log messages to a RichTextBox. Each line of a message gets its own line in the box,
 * indented by tab level.
 */
using System;
using System.Windows.Forms;

namespace NAND_Prog
{
    public abstract class LogBase
    {
        protected LogBase() { }
        protected readonly object lockObj = new object();

        /// <summary>
        /// The base version ignores the message.
        /// </summary>
        public virtual void Log(string message, int tab_position) { }
    }

    public class InSideLogger : LogBase
    {
        RichTextBox logTextBox;

        string[] _stringSeparators = new string[] { Environment.NewLine };

        public InSideLogger(RichTextBox logTextBox)
        {
            this.logTextBox = logTextBox;
        }

        /// <summary>
        /// Inside the lock, it indents each line of the message by four spaces per tab_position,
        /// appends it, then scrolls to the caret. A tab_position of zero or less adds no indent.
        /// </summary>
        public override void Log(string message, int tab_position)
        {
            lock (lockObj)
            {
                string temp_string = "";
                for (int i = 0; i < tab_position; i++)
                {
                    temp_string += ("    ");
                }

                foreach (var subMessage in message.Split(_stringSeparators, StringSplitOptions.None))
                {
                    logTextBox.AppendText(subMessage.Insert(0, temp_string) + Environment.NewLine);
                }
                logTextBox.ScrollToCaret();
            }
        }
    }
}
