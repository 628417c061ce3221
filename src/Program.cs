using System;
using System.Threading;
using System.Windows.Forms;

namespace NAND_Prog
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // as on Windows, an error in an event handler is shown and the program goes on (Mono would end it)
            Application.ThreadException += (object sender, ThreadExceptionEventArgs e) => LogHelper.LogError(e.Exception.Message);
            Application.Run(new MainForm());
        }
    }
}
