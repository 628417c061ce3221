/*
 * Shows a block of text in a read-only, monospaced, vertically scrolling box of fixed size, and
 * returns whether OK or Cancel closed it. ShowDialog(string) loads the text and then runs the
 * modal loop of Form.ShowDialog. The DialogResult set on each button ends that loop, and
 * AcceptButton and CancelButton map Enter and Esc to those buttons.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NAND_Prog.Deployers.ChipMaker
{
    /// <summary>
    /// A message of several lines to confirm with OK or Cancel
    /// </summary>
    public class MyMessageBox : Form
    {
        private TextBox _text;
        private Button _okButton;
        private Button _cancelButton;

        public MyMessageBox()
        {
            _text = new TextBox();
            _okButton = new Button();
            _cancelButton = new Button();

            _text.Multiline = true;
            _text.ReadOnly = true;
            _text.ScrollBars = ScrollBars.Vertical;
            _text.Font = new Font(FontFamily.GenericMonospace, 9F);
            _text.Location = new Point(12, 12);
            _text.Size = new Size(560, 380);

            _okButton.Text = "OK";
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Location = new Point(416, 404);
            _okButton.Size = new Size(75, 23);

            _cancelButton.Text = "Cancel";
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Location = new Point(497, 404);
            _cancelButton.Size = new Size(75, 23);

            ClientSize = new Size(584, 439);
            Controls.Add(_text);
            Controls.Add(_okButton);
            Controls.Add(_cancelButton);
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "EvnoLio";
        }

        public DialogResult ShowDialog(string text)
        {
            _text.Text = text;
            // Places the caret at the start with nothing selected, so the box opens at its first
            // line with no text highlighted.
            _text.Select(0, 0);
            return ShowDialog();
        }
    }
}
