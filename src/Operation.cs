/*
 * Base for chip operations: an ordered instruction chain that ConfigMG turns into bus steps, an
 * option dialog whose settings steer the run, and factory helpers for command and address steps.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace NAND_Prog
{
    public abstract class Operation
    {
        protected OptionBox _optBox;
        public OptionBox optBox
        {
            get
            {
                return _optBox;
            }

            set
            {
                _optBox = value;
            }
        }
        public List<Instruction> chainInstructions { get; set; }

        public string name { get; set; }

        public System.Type based { get; set; }

        public Operation()
        {
            chainInstructions = new List<Instruction>();
            optBox = new OptionBox();
        }

        protected virtual BufMG GetCommandMG(byte command, int size)
        {
            return new CommandMG() { numberOfCycles = size, command = command };
        }

        /// <summary>
        /// The address is read from the client through IAddresable when the step is built.
        /// </summary>
        protected virtual BufMG GetAddressMG(ulong addr, int size, ChipPart client)
        {
            return new AddressMG()
            {
                numberOfCycles = size,
                address = (client as IAddresable).GetAddress()
            };
        }

        /// <summary>
        /// Titles the option dialog with the part and operation names, shows it modally and returns
        /// how the user closed it.
        /// </summary>
        internal DialogResult SetOption(ChipPart context)
        {
            optBox.Text = context.name + " " + name + " options";
            optBox.runButton.Text = name;
            return optBox.ShowDialog(context);
        }
    }
}
