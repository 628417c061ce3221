/*
 * Builds one text from an exception's message and each inner exception's message, outermost first,
 * one per line, appended to the caller's string.
 */
using System;

namespace NAND_Prog.Utility
{
    static class ExeptionMiner
    {
        public static void GetInnerExceptions(Exception e_parent, ref string out_message)
        {
            
            out_message += e_parent.Message + Environment.NewLine;
            if (e_parent.InnerException != null)
            {
                GetInnerExceptions(e_parent.InnerException, ref out_message);
            }
        }
    }
}
