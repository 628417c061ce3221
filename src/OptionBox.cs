/*
 * Asks for the options of an operation in a modal dialog that holds one check box of each option
 * type, found again by its exact type. ShowDialog(context) looks up the operation that owns this
 * box and shows only the options that apply to it. The same check boxes live as long as the form,
 * so their checked state carries over between calls. After the dialog, callers read the choices
 * with IsCheckedOption or canSpareArea, and they may preset them with CheckOption or
 * UnCheckOption.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NAND_Prog.UILib;

namespace NAND_Prog
{
    /// <summary>
    /// The options of an operation, asked before the operation runs
    /// </summary>
    public class OptionBox : Form
    {
        public Button runButton;
        private Button _cancelButton;
        private FlowLayoutPanel _optionsPanel;
        private CheckBox[] _options = { new VerifyBySR(), new UseSpareArea(), new IgnoreBadStatus() };

        /// <summary>
        /// The data of a page is taken with its spare area
        /// </summary>
        public bool canSpareArea
        {
            get { return IsCheckedOption(typeof(UseSpareArea)); }
        }

        public OptionBox()
        {
            runButton = new Button();
            _cancelButton = new Button();
            _optionsPanel = new FlowLayoutPanel();

            _optionsPanel.FlowDirection = FlowDirection.TopDown;
            _optionsPanel.Location = new Point(12, 12);
            _optionsPanel.Size = new Size(290, 80);
            _optionsPanel.Controls.AddRange(_options);

            runButton.Location = new Point(146, 100);
            runButton.Size = new Size(75, 23);
            runButton.DialogResult = DialogResult.OK;

            _cancelButton.Location = new Point(227, 100);
            _cancelButton.Size = new Size(75, 23);
            _cancelButton.Text = "Cancel";
            _cancelButton.DialogResult = DialogResult.Cancel;

            ClientSize = new Size(314, 135);
            Controls.Add(_optionsPanel);
            Controls.Add(runButton);
            Controls.Add(_cancelButton);
            AcceptButton = runButton;
            CancelButton = _cancelButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Shows the options that apply to the operation of this box on the context part
        /// </summary>
        public DialogResult ShowDialog(ChipPart context)
        {
            // The chip's own operations come first, then the context part's, and the owner is
            // matched by reference to this box. With no match the operation is null, every type
            // test below is false, and all three options are hidden.
            Operation operation = Chip.instance.operations.Concat(context.operations).FirstOrDefault(x => x.optBox == this);
            bool dataOperation = (operation is AbstractRead || operation is AbstractProgramm) && operation.based != typeof(Register);

            // Hiding only changes Visible, so a hidden option keeps its Checked value and
            // IsCheckedOption still reports it.
            GetOption(typeof(UseSpareArea)).Visible = dataOperation;
            GetOption(typeof(IgnoreBadStatus)).Visible = operation is AbstractErase;
            GetOption(typeof(VerifyBySR)).Visible = (operation is AbstractProgramm || operation is AbstractErase) && HasStatusRegister(context);

            return ShowDialog();
        }

        public bool IsCheckedOption(Type option)
        {
            return GetOption(option).Checked;
        }

        public void CheckOption(Type option)
        {
            GetOption(option).Checked = true;
        }

        public void UnCheckOption(Type option)
        {
            GetOption(option).Checked = false;
        }

        private CheckBox GetOption(Type option)
        {
            // Matches the exact runtime type. A type that is none of the three, a subclass
            // included, makes First throw InvalidOperationException.
            return _options.First(x => x.GetType() == option);
        }

        /// <summary>
        /// ConfigMG verifies by the status register of the LUN (with its read operation)
        /// </summary>
        private bool HasStatusRegister(ChipPart context)
        {
            // A chip context starts from its first sub-part, and any other context starts from
            // itself. The loop then climbs parent links until it reaches a LUN. If it reaches null
            // instead, there is no status register.
            ChipPart lun = context is Chip ? context.GetSubPart()[0] : context;
            while (lun != null && !(lun is LUN))
                lun = lun.parent;

            SRregister sr = lun == null ? null : (lun as LUN).activeSR;
            return sr != null && sr.operations.Exists(x => x is AbstractRead);
        }
    }
}
