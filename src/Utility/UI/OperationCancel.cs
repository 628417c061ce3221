/*
 * Shows a topmost dialog without a control box while an operation runs. The Cancel button disables
 * itself, changes the message and cancels the token source that the caller passed in and owns.
 * Cancelling only signals the token; the form never waits for the operation to stop.
 * WaitForUnPlugAdapter then asks for the adapter to be unplugged, and it completes only once
 * NANDProgDevice reports that the adapter is disconnected.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace NAND_Prog.Utility.UI
{
    /// <summary>
    /// Window of a running operation: cancels it, then waits for the adapter to be unplugged
    /// </summary>
    public class OperationCancel : Form
    {
        private CancellationTokenSource _cancelTokenSource;
        private Label _message;
        private Button _cancelButton;

        public OperationCancel(CancellationTokenSource cancelTokenSource)
        {
            _cancelTokenSource = cancelTokenSource;
            _message = new Label();
            _cancelButton = new Button();

            _message.Location = new Point(12, 12);
            _message.Size = new Size(290, 40);
            _message.Text = "The operation is running";

            _cancelButton.Location = new Point(227, 60);
            _cancelButton.Size = new Size(75, 23);
            _cancelButton.Text = "Cancel";
            _cancelButton.Click += (object sender, EventArgs e) =>
            {
                _cancelButton.Enabled = false;
                _message.Text = "The operation is being canceled   ...wait";
                _cancelTokenSource.Cancel();
            };

            ClientSize = new Size(314, 95);
            Controls.Add(_message);
            Controls.Add(_cancelButton);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            Text = "Operation";
        }

        /// <summary>
        /// Asks to unplug the adapter (its state after a broken operation is unknown) and completes when it is gone
        /// </summary>
        public async Task WaitForUnPlugAdapter()
        {
            _cancelButton.Enabled = false;
            _message.Text = "Unplug the NAND-Flash adapter from USB,\r\nthen plug it in again";
            LogHelper.Log("Unplug the NAND-Flash adapter from USB");

            // Polls every 100 ms with no time limit. When this is called from the UI thread,
            // awaiting Task.Delay keeps the window responsive while it waits.
            while (NANDProgDevice.Instance.IsConnected())
                await Task.Delay(100);
        }
    }
}
