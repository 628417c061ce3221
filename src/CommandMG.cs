/*
 * Command-latch bus step: one command byte, taken from a flow chart cell or set directly, sent in
 * a buffer of numberOfCycles bytes.
 */
namespace NAND_Prog
{
    public class CommandMG:BufMG
    {
        private byte _command;

        public byte command
        {
            get
            {
                return _command;
            }

            set
            {
                _command = value;
            }
        }

        public override byte[] SendData()
        {
            byte[] buf = new byte[_numberOfcycles];
            // The command fills the first cycle and any further cycles stay zero; with zero cycles
            // this index throws.
            buf[0] = _command;
            if (width == Organization.x16)
                return ConvertToWord(buf);

            return buf;
        }

        public override void SetFrom(FlowChart.CellFlCh instruction)
        {
            _command = System.Convert.ToByte(instruction.Value);
            _numberOfcycles = instruction.NumberOfCycles;
        }
    }
}
