namespace NAND_Prog
{
    public class AddressMG:BufMG
    {
        /// <summary>
        /// Column Address (for page operation) or Row Address (for block operation). The address of the location to perform the operation (eg page program or block erase).
        /// if this is page operation, most address will be Column address.
        /// </summary>
        public ulong address
        {
            get; set;
        }
        
        /// <summary>
        /// fill buffer by address data
        /// </summary>
        /// <param name="buf">the fulling buffer contained apropriate location bytes of address </param>
        
        private void AddressToBuf(ref byte[] buf)
        {
            // Bytes go out least significant first, one per cycle, and bits past the cycle count
            // are dropped. For example, address 0x012345 with 3 cycles gives {0x45, 0x23, 0x01}.
            ulong addr = address;
            for (int i = 0; i < _numberOfcycles; i++)
            {
                buf[i] = (byte)addr;
                addr = addr >> 8;
            }
        }

        /// <summary>
        /// generate buffer of address
        /// </summary>
        /// <returns></returns>
        public override byte[] SendData()
        {
            // The buffer length equals the cycle count, so a zero cycle count gives an empty
            // buffer.
            byte[] buf = new byte[_numberOfcycles];
            AddressToBuf(ref buf);

            // On an x16 bus each address byte is widened to a 16-bit word with a zero high byte,
            // which doubles the length.
            if (width == Organization.x16)
                return ConvertToWord(buf);

            return buf;
        }

        /// <summary>
        /// Sets the number of cycles and the address from the flow chart step.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="instruction">Value contained address, if null, that method will call GetObjectAddress  </param>

        public override void SetFrom(ConfigMG owner, FlowChart.CellFlCh instruction)
        {
            _numberOfcycles = instruction.NumberOfCycles;

            // An explicit value in the flow chart step takes precedence over the owner's own
            // address.
            if (instruction.Value != null)
            {
                address = (ulong) instruction.Value;
                return;
            }
            address = owner.GetObjectAddress();
        }
    }
}
