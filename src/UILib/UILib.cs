/*
 * Holds the three option check boxes that OptionBox tells apart only by their type, a plain Button
 * subclass, and a menu item whose own Click event hands the handler its operationArgs.
 */
using System;
using System.Windows.Forms;

namespace NAND_Prog.UILib
{
    public class VerifyBySR : CheckBox
    {
        public VerifyBySR()
        {
            Text = "Verify by status register";
            AutoSize = true;
        }
    }

    public class UseSpareArea : CheckBox
    {
        public UseSpareArea()
        {
            Text = "Use spare area";
            AutoSize = true;
        }
    }

    public class IgnoreBadStatus : CheckBox
    {
        public IgnoreBadStatus()
        {
            Text = "Ignore bad status of the blocks";
            AutoSize = true;
        }
    }

    /// <summary>
    /// The button of the designer (a plain button)
    /// </summary>
    public class MyButton : Button
    {
    }

    /// <summary>
    /// Menu item that hands its operation arguments to the click handler
    /// </summary>
    public class MyToolStripMenuItem : ToolStripMenuItem
    {
        public OperationEventArgs operationArgs { get; set; }

        /// <summary>
        /// Hides the base Click. Handlers attached through a ToolStripItem reference get plain
        /// EventArgs, while those attached through this type get operationArgs, which is null if it
        /// was never set.
        /// </summary>
        public new event EventHandler<OperationEventArgs> Click;

        public MyToolStripMenuItem(string text) : base(text)
        {
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (Click != null)
                Click(this, operationArgs);
        }
    }
}
