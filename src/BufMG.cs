/*
 * Base for one bus step sent to the programmer: each subclass turns its settings into the bytes
 * SendData returns, and ConfigMG reads GetNumberOfCycles to build the transaction signature. Width
 * is copied from the static Chip.memOrg at construction, so the memory organization must be loaded
 * before any step is made; on x16 parts byte buffers are widened with ConvertToWord.
 */
namespace NAND_Prog
{
    public abstract class BufMG
    {
        /// <summary>
        /// Required buffer to send to the device
        /// </summary>
        /// <returns>buffer of byte</returns>
        public abstract byte[] SendData();

        protected int _numberOfcycles;
        protected ChipPart _owner;

        public int numberOfCycles
        {
            get
            {
                return _numberOfcycles;
            }

            set
            {
                _numberOfcycles = value;
            }
        }

        public ChipPart owner
        {
            get
            {
                return _owner;
            }

            set
            {
                _owner = value;
            }
        }

        public Organization width { get; set; }

        public BufMG()
        {
            width = Chip.memOrg.width;
        }

      
        /// <summary>
        /// Configures the buffer from the owner and the flow chart step.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="instruction">Available data from operation</param>
        public virtual void SetFrom(ConfigMG owner, FlowChart.CellFlCh instruction)
        { }

        public virtual void SetFrom(ConfigMG owner)
        { }

        public virtual void SetFrom(FlowChart.CellFlCh instruction)
        {}

        /// <summary>
        /// Each byte lands at an even index followed by a zero byte, e.g. {0x70} becomes {0x70,
        /// 0x00}.
        /// </summary>
        protected byte[] ConvertToWord(byte[] buffer)
        {
            byte[] tmp_buf = new byte[buffer.Length*2];
            for (int i = 0; i < tmp_buf.Length; i++)
            {
                if (i % 2 == 0)
                    tmp_buf[i] = buffer[i/2];
                else
                    tmp_buf[i] = 0;
            }

            return tmp_buf;
        }

        /// <summary>
        /// The cycle count is scaled by the numeric width value; ConfigMG.OperationSignature
        /// divides by the same value, so the signature gets the plain count back.
        /// </summary>
        public virtual int GetNumberOfCycles()
        {
            return _numberOfcycles*(byte) width;
        }
    }
}
