/*
 * Sends log text and status-bar updates of a WinForms window through static state. Init must run
 * on the UI thread first: it captures that thread's scheduler and creates one timer that animates
 * the progress bar and one that refreshes the elapsed-time label. Status(true) and Status(false)
 * bracket an operation, and StatusMessage reports text and real percentages. The Log methods write
 * indented lines through the logger built when LogTextBox is set.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace NAND_Prog
{
    public static class LogHelper
    {
        static private LogBase logger;

        static private RichTextBox logTextBox;

        static private int _tabPosition = 0;

        static private System.Windows.Forms.Timer _timer;
        static private System.Windows.Forms.Timer _oneSecondTimer;

        static private DateTime _startTime;
        static private DateTime _stopTime;

        public static ToolStripProgressBar operationProgressBar { get; set; }

        public static string separator { get; internal set; }

        public static ToolStripStatusLabel statusLabel_0 { get; internal set; }

        public static ToolStripStatusLabel statusLabel_1 { get; internal set; }

        public static ToolStripStatusLabel statusLabel_2 { get; internal set; }

        public static ToolStripStatusLabel timeSpanLabel { get; internal set; }

        /// <summary>
        /// Scheduler of the thread that ran Init. UI updates from worker threads are posted to it,
        /// so it is null until Init has run.
        /// </summary>
        static private TaskScheduler _UIContext;

        /// <summary>
        /// Starting clears the labels, empties the bar, records the start time and starts both
        /// timers. Stopping shows the final elapsed time, stops both timers and fills the bar.
        /// </summary>
        internal static void Status(bool progressStart)
        {
            Task.Factory.StartNew(() =>
            {
                if (progressStart == true)
                {
                    StatusMessage(string.Empty, 1, 0);
                    StatusMessage(string.Empty, 2, 0);
                    statusLabel_0.Text = string.Empty;
                    operationProgressBar.Value = 0;
                    _startTime = DateTime.Now;
                    _timer.Start();
                    _oneSecondTimer.Start();
                }
                else
                {
                    ShowTimeSpan();
                    _timer.Stop();
                    _oneSecondTimer.Stop();
                    operationProgressBar.Value = operationProgressBar.Maximum;
                    statusLabel_0.Text = "100 % ";
                }   
            },
               CancellationToken.None,
               TaskCreationOptions.None,
               _UIContext);
        }

        /// <summary>
        /// The WinForms timers raise Tick on the thread that created them, so this must run on the
        /// UI thread.
        /// </summary>
        static internal void Init()
        {
            _UIContext = TaskScheduler.FromCurrentSynchronizationContext();
            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = 100;
            _timer.Tick += new EventHandler(ProgressIncrement);

            _oneSecondTimer = new System.Windows.Forms.Timer();
            _oneSecondTimer.Interval = 1000;
            _oneSecondTimer.Tick += new EventHandler(ShowOperationTime);
        }

        private static void ShowOperationTime(object sender, EventArgs e)
        {
            ShowTimeSpan();
        }

        public static void ShowTimeSpan()
        {
            _stopTime = DateTime.Now;
            TimeSpan _operationTime = _stopTime - _startTime;
            timeSpanLabel.Text = "           " + _operationTime.ToString();
        }

        /// <summary>
        /// Animation step every 100 ms: it adds 5 and wraps to 0 at Maximum, so with Maximum 100
        /// the bar sweeps full every 2 seconds.
        /// </summary>
        private static void ProgressIncrement(Object myObject, EventArgs myEventArgs)
        {
            operationProgressBar.Value += 5;
            if (operationProgressBar.Value == operationProgressBar.Maximum)
            {
                operationProgressBar.Value = 0;
            }
        }

        //Status string message is the default output line
        internal static void StatusMessage(string message, byte pos = 1, double percent = 0)
        {
            // A positive percent stops the animation so the bar shows real progress; otherwise
            // only the text changes.
            Task.Factory.StartNew(() =>
            {
                if (percent > 0)
                {
                    _timer.Stop();
                    // Values from 101 up wrap, e.g. 150 becomes 50.
                    if (percent >=101)
                    {
                        percent = percent % 100;
                    }
                    // Maximum is divided by 100 in integer arithmetic and the fraction of percent
                    // is dropped. With Maximum 1000 and percent 42.7 the bar gets 420, and the
                    // label shows that raw value.
                    operationProgressBar.Value = (operationProgressBar.Maximum / 100) * (int)percent;
                    statusLabel_0.Text = operationProgressBar.Value.ToString() + " % ";
                }
                if (pos == 2)
                {
                    statusLabel_2.Text = message;
                }
                else
                {
                    statusLabel_1.Text = message;
                }
            },
                CancellationToken.None,
                TaskCreationOptions.DenyChildAttach,
                _UIContext);
        }

        static public int tab
        {
            get
            {
                return _tabPosition;
            }
            internal set
            {
                _tabPosition = value;
            }
        }

        static public RichTextBox LogTextBox
        {
            set
            {
                logTextBox = value;
                logger = new InSideLogger(logTextBox);
                separator = "\r\n====================================================\r\n";
                _tabPosition = 0;
            }
        }

        static public void Log(string message)
        {
            Log(message, 0);
        }

        static public void Log(string message, int tab_position)
        {
            // If the direct call throws, as touching a control from a non-UI thread can, the same
            // call is repeated on the UI scheduler and the caller waits for it.
            try
            {
                _tabPosition = tab_position;
                logger.Log(message, tab_position);
            }
            catch
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    _tabPosition = tab_position;
                    logger.Log(message, tab_position);
                }
                ,System.Threading.CancellationToken.None,
                System.Threading.Tasks.TaskCreationOptions.None,
                _UIContext
                ).Wait();
            }
        }
        /// <summary>
        /// Empty or null text writes nothing. With _tabPosition 2 the heading goes to 3 and the
        /// message to 4; the newline is logged at 0, which leaves _tabPosition at 0.
        /// </summary>
        static public void LogError(string message)
        {
            if (string.IsNullOrEmpty(message))
                return;
            int tab_position = _tabPosition;
            Log("Error :", tab_position + 1);
            Log(message, tab_position + 2);
            Log(System.Environment.NewLine);
        }
        /// <summary>
        /// Same layout as LogError, but without the empty-text check.
        /// </summary>
        internal static void LogWarning(string message)
        {
            int tab_position = _tabPosition;
            Log("Warning :", tab_position + 1);
            Log(message, tab_position + 2);
            Log(System.Environment.NewLine);
        }
    }
}
