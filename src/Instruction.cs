/*
 * Instruction types that each build one bus step for a chip part through a delegate assigned as
 * Implementation. CreateBufMG calls that delegate with the data the subclass holds, then sets the
 * step's owner to the part, which DataMG later uses to reach provider data. Implementation must be
 * assigned before CreateBufMG runs, or invoking the null delegate throws.
 */
using System;


namespace NAND_Prog
{
    public abstract class Instruction
    {
        /// <summary>
        /// Called by ConfigMG.ParseFlowChart once per instruction, with the part that owns that
        /// ConfigMG.
        /// </summary>
        public abstract BufMG CreateBufMG(ChipPart client);

        public int numberOfcycles { get; set; }

        FlowChart _owner;
    }

    public class ReadData : Instruction
    {
        private Func<ChipPart, BufMG> _implementation;

        public Func<ChipPart, BufMG> Implementation
        {
            get
            {
                return _implementation;
            }

            set
            {
                _implementation = value;
            }
        }

        public override BufMG CreateBufMG(ChipPart client)
        {
            var buf = Implementation(client);
            buf.owner = client;
            return buf;
        }
    }

    public class WriteCommand : Instruction
    {
        public byte command {get;set;}

        private Func<byte, int, BufMG> _implementation;
        public Func<byte, int, BufMG> Implementation
        {
            get
            {
                return _implementation;
            }

            set
            {
                _implementation = value;
            }
        }

        /// <summary>
        /// Command and address instructions default to one cycle; read and write data instructions
        /// start at zero.
        /// </summary>
        public WriteCommand()
        {
            numberOfcycles = 1;
        }

        public override BufMG CreateBufMG(ChipPart client)
        {
            // Only the command byte and cycle count reach the delegate; the part is attached
            // afterwards.
            var buf = Implementation(command,numberOfcycles);
            buf.owner = client;
            return buf;
        }
    }

    public class WriteData : Instruction
    {
        private Func<ChipPart, BufMG> _implementation;

        public Func<ChipPart, BufMG> Implementation
        {
            get
            {
                return _implementation;
            }

            set
            {
                _implementation = value;
            }
        }

        public override BufMG CreateBufMG(ChipPart client)
        {
            var buf = Implementation(client);
            buf.owner = client;
            return buf;
        }
    }

    public class WriteAddress : Instruction
    {
        public ulong address { get; set; }
        Func<ulong, int, ChipPart, BufMG> _implementation;

        public Func<ulong, int, ChipPart, BufMG> Implementation
        {
            get
            {
                return _implementation;
            }

            set
            {
                _implementation = value;
            }
        }

        public WriteAddress()
        {
            numberOfcycles = 1;
        }

        public override BufMG CreateBufMG(ChipPart client)
        {
            // The delegate receives the stored address, the cycle count and the part, so it can
            // take the address from either the instruction or the part.
            var buf = Implementation(address, numberOfcycles, client);
            buf.owner = client;
            return buf;
        }
    }
}
