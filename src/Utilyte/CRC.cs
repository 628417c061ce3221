using System;
using System.Text;

namespace NAND_Prog.Utilyte
{
    public class CRC
    {
        ushort[] table = new ushort[256];

        /// <summary>
        /// 0xA001 is 0x8005 with its bits reversed, so the table is built least-significant bit
        /// first.
        /// </summary>
        const ushort polynomial = 0xA001; /* 0x8005 is another polynomial, just replace the polynomial here to change the generation algorithm. */

        public CRC()
        {
            ushort i, j, crc;
            //for generate the table.
            for (i = 0; i < table.Length; i++)
            {
                //the default of i
                crc = 0;
                j = i;
                //the 8 times loop to generate a value for the special "i".
                for (byte t = 0; t < 8; t++)
                {
                    if (((crc ^ j) & 1) != 0)
                    {
                        crc = (ushort)((crc >> 1) ^ polynomial);
                    }
                    else
                    {
                        crc = (ushort)(crc >> 1);
                    }
                    j = (ushort)(j >> 1);
                }
                //Store the value to "crc_table" array
                table[i] = crc;
            }
        }

        public ushort ComputeChecksum(byte[] bytes)
        {
            // Starts at 0 with no final XOR, so an empty array yields 0.
            ushort crc = 0;
            for (int i = 0; i < bytes.Length; ++i)
            {
                // The low byte of the running CRC, XORed with the input byte, selects the table
                // entry.
                byte test = (byte)(crc ^ bytes[i]);
                crc = (ushort)((crc >> 8) ^ table[test]);
            }
            return crc;
        }

        public byte[] ComputeChecksumBytes(byte[] bytes)
        {
            // The byte order follows BitConverter.IsLittleEndian.
            return BitConverter.GetBytes(ComputeChecksum(bytes));
        }
    }
}
