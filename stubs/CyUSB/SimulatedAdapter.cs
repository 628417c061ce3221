// STAND-IN for the EvnoLio adapter (a Cypress FX2 with its firmware) and the NAND chip in its socket.
// It executes the operation signature that NAND_Prog's ConfigMG.OperationSignature builds:
// width (0 = x8, 1 = x16), LUN, then per step a kind (CLE 0x80, ALE 0x40, WE 0x00, RE 0x20) and a
// cycle count (high, low byte). CLE/ALE/WE steps take their bytes from the following out transfers
// (bytes past a step's count go on to the next steps, as in the adapter's FIFO), RE steps give bytes on
// the in end point. The chip: x8, 2048 + 64 bytes a page, 64 pages a block, 64 blocks, 1 LUN, 2 column and
// 3 row address cycles; blocks 5, 22 and 41 are factory bad (spare byte 0 of their first page is 0x00)
// and fail to program or erase. Commands: FF reset, 90 ID, EC ONFI parameter page, 00/30 read,
// 80/10 program, 60/D0 erase, 70 status.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace CyUSB
{
    internal class SimulatedAdapter
    {
        public const int PageSize = 2048 + 64;
        public const int PagesPerBlock = 64;
        public const int Blocks = 64;
        public static readonly int[] FactoryBadBlocks = { 5, 22, 41 };
        public static readonly byte[] Id = { 0x2C, 0x73, 0x80, 0x15, 0x50 };

        private const byte CLE = 0x80, ALE = 0x40, WE = 0x00, RE = 0x20;
        private const byte StatusPass = 0xE0, StatusFail = 0xE1;
        private enum Mode { Idle, ReadId, ParameterPage, ReadSetup, ReadData, ProgramSetup, EraseSetup, Status }

        public static readonly SimulatedAdapter Instance = new SimulatedAdapter();

        private readonly object _lock = new object();
        private readonly byte[] _array = new byte[Blocks * PagesPerBlock * PageSize];
        private readonly byte[] _pageRegister = new byte[PageSize];
        private readonly byte[] _parameterPage = CreateParameterPage();
        private readonly List<byte> _address = new List<byte>();

        private byte[] _signature;
        private int _step;
        private int _stepBytesLeft;
        private Mode _mode = Mode.Idle;
        private byte _status = StatusPass;
        private int _outIndex;

        private SimulatedAdapter()
        {
            for (int i = 0; i < _array.Length; i++)
                _array[i] = 0xFF;
            foreach (int block in FactoryBadBlocks)
                _array[(long)block * PagesPerBlock * PageSize + 2048] = 0x00;
        }

        /// <summary>Plugging out loses the state of the running operation; the chip keeps its content.</summary>
        public void PowerOff()
        {
            lock (_lock)
            {
                _signature = null;
                _mode = Mode.Idle;
            }
        }

        public bool Out(byte[] buffer, int length)
        {
            lock (_lock)
            {
                if (_signature == null)
                    return StartSignature(buffer, length);

                if (_signature[2 + _step * 3] == RE)
                    return false;
                if (length >= 512)
                    Thread.Sleep(1);

                for (int index = 0; index < length && _signature != null && _signature[2 + _step * 3] != RE; )
                {
                    byte kind = _signature[2 + _step * 3];
                    int count = Math.Min(length - index, _stepBytesLeft);
                    for (int i = index; i < index + count; i += BytesPerCycle())
                    {
                        if (kind == CLE) Command(buffer[i]);
                        if (kind == ALE) _address.Add(buffer[i]);
                        if (kind == WE) WriteData(buffer[i]);
                    }
                    index += count;
                    _stepBytesLeft -= count;
                    NextStepIfDone();
                }
                return true;
            }
        }

        public bool In(byte[] buffer, ref int length)
        {
            lock (_lock)
            {
                if (_signature == null || _signature[2 + _step * 3] != RE)
                {
                    length = 0;
                    return false;
                }
                if (length >= 512)
                    Thread.Sleep(1);

                int count = Math.Min(length, _stepBytesLeft);
                for (int i = 0; i < count; i += BytesPerCycle())
                {
                    buffer[i] = ReadData();
                    if (BytesPerCycle() == 2)
                        buffer[i + 1] = 0;
                }
                _stepBytesLeft -= count;
                length = count;
                NextStepIfDone();
                return true;
            }
        }

        private bool StartSignature(byte[] buffer, int length)
        {
            if (length < 5 || (length - 2) % 3 != 0)
                return false;
            _signature = new byte[length];
            Array.Copy(buffer, _signature, length);
            _step = 0;
            BeginStep();
            return true;
        }

        private int BytesPerCycle()
        {
            return _signature[0] == 1 ? 2 : 1;
        }

        private void BeginStep()
        {
            while (_signature != null)
            {
                if (_step * 3 + 2 >= _signature.Length)
                {
                    _signature = null;
                    return;
                }
                int cycles = (_signature[3 + _step * 3] << 8) | _signature[4 + _step * 3];
                _stepBytesLeft = cycles * BytesPerCycle();
                if (_stepBytesLeft > 0)
                    return;
                _step++;
            }
        }

        private void NextStepIfDone()
        {
            if (_stepBytesLeft > 0)
                return;
            _step++;
            BeginStep();
        }

        private void Command(byte command)
        {
            // Read, program and erase take effect as soon as their confirm command arrives, with
            // no busy time. A real NAND chip stays busy for each of them before its status reports
            // ready.
            switch (command)
            {
                case 0xFF:
                    _mode = Mode.Idle;
                    _status = StatusPass;
                    break;
                case 0x90:
                    Setup(Mode.ReadId);
                    break;
                case 0xEC:
                    Setup(Mode.ParameterPage);
                    break;
                case 0x00:
                    Setup(Mode.ReadSetup);
                    break;
                case 0x30:
                    Array.Copy(_array, PageOffset(Row(2)), _pageRegister, 0, PageSize);
                    _outIndex = Column();
                    _mode = Mode.ReadData;
                    break;
                case 0x80:
                    Setup(Mode.ProgramSetup);
                    for (int i = 0; i < PageSize; i++)
                        _pageRegister[i] = 0xFF;
                    break;
                case 0x10:
                    Program(Row(2));
                    break;
                case 0x60:
                    Setup(Mode.EraseSetup);
                    break;
                case 0xD0:
                    Erase(Row(0) / PagesPerBlock);
                    break;
                case 0x70:
                    _mode = Mode.Status;
                    break;
            }
        }

        private void Setup(Mode mode)
        {
            _mode = mode;
            _address.Clear();
            _outIndex = 0;
        }

        private int Column()
        {
            return _address.Count < 2 ? 0 : _address[0] | (_address[1] << 8);
        }

        /// <summary>The row address, from the address byte at index first on.</summary>
        private int Row(int first)
        {
            int row = 0;
            for (int i = first; i < _address.Count && i < first + 3; i++)
                row |= _address[i] << (8 * (i - first));
            return row % (Blocks * PagesPerBlock);
        }

        private static long PageOffset(int row)
        {
            return (long)row * PageSize;
        }

        private static bool IsFactoryBad(int block)
        {
            return Array.IndexOf(FactoryBadBlocks, block) >= 0;
        }

        private void WriteData(byte value)
        {
            if (_mode == Mode.ProgramSetup)
            {
                int column = Column() + _outIndex++;
                if (column < PageSize)
                    _pageRegister[column] = value;
            }
        }

        private byte ReadData()
        {
            switch (_mode)
            {
                case Mode.ReadId:
                    return Id[(_outIndex++) % Id.Length];
                case Mode.ParameterPage:
                    return _parameterPage[(_outIndex++) % _parameterPage.Length];
                case Mode.ReadData:
                    return _outIndex < PageSize ? _pageRegister[_outIndex++] : (byte)0xFF;
                case Mode.Status:
                    return _status;
            }
            return 0xFF;
        }

        /// <summary>Programming only clears bits, as in a real NAND cell.</summary>
        private void Program(int row)
        {
            _mode = Mode.Idle;
            if (IsFactoryBad(row / PagesPerBlock))
            {
                _status = StatusFail;
                return;
            }
            long offset = PageOffset(row);
            for (int i = 0; i < PageSize; i++)
                _array[offset + i] &= _pageRegister[i];
            _status = StatusPass;
        }

        private void Erase(int block)
        {
            _mode = Mode.Idle;
            if (IsFactoryBad(block))
            {
                _status = StatusFail;
                return;
            }
            long offset = PageOffset(block * PagesPerBlock);
            for (int i = 0; i < PagesPerBlock * PageSize; i++)
                _array[offset + i] = 0xFF;
            _status = StatusPass;
        }

        /// <summary>ONFI parameter page, three copies of 256 bytes.</summary>
        private static byte[] CreateParameterPage()
        {
            byte[] page = new byte[256];
            Encoding.ASCII.GetBytes("ONFI").CopyTo(page, 0);
            page[4] = 0x02;
            Encoding.ASCII.GetBytes("EVNOLIO     ").CopyTo(page, 32);
            Encoding.ASCII.GetBytes("SIM64M08            ").CopyTo(page, 44);
            BitConverter.GetBytes(2048).CopyTo(page, 80);
            BitConverter.GetBytes((ushort)64).CopyTo(page, 84);
            BitConverter.GetBytes(PagesPerBlock).CopyTo(page, 92);
            BitConverter.GetBytes(Blocks).CopyTo(page, 96);
            page[100] = 1;
            page[101] = 0x23;
            page[112] = 1;

            // No integrity CRC is written into bytes 254 and 255 of the copies, unlike an ONFI
            // parameter page, so a host that checks it finds all three copies invalid.
            byte[] copies = new byte[3 * 256];
            for (int i = 0; i < 3; i++)
                page.CopyTo(copies, i * 256);
            return copies;
        }
    }
}
