/*
 * Chip register with an address, a command byte and a byte array holding its content. It exposes
 * that array through IDatable.GetDataPlace, so DataMG steps read and write it directly as their
 * repository, with zero offset and no spare area. Info shows the content in hex, plus an optional
 * text interpretation from the Interpreted delegate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace NAND_Prog
{
    public class Register : ChipPart, IDatable, IAddresable
    {
        private int _id;
        private byte _address;
        protected int _size;
        private byte _command;

        protected byte[] _content;

        public ulong GetAddress()
        {
            return _address;
        }

        public int size
        {
            get
            {
                return _size;
            }

            // Each assignment allocates a new zeroed content array, dropping anything read before.
            set
            {
                _size = value;
                CreateContentPlace();
            }
        }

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

        #region IData implementation
        public override long OffSet()
        {
            return 0;
        }

        public override long FullSize()
        {
            return _size;
        }

        public override long SpareAreaSize()
        {
            return 0;
        }

        public int GetDataSize()
        {
            return _size;
        }

        public object GetDataPlace()
        {
            return _content;
        }
        #endregion

        public virtual Func<Register, string> Interpreted
        {
            get; set;
        }

        public Register()
        {
            Init();
        }



        public Register(byte addr, int size, List<Operation> operations)
        {
            Init();
            _address = addr;
            // Goes through the property so the content array is allocated.
            this.size = size;
            this.operations.AddRange(operations);
        }

        private void Init()
        {
            _confMG = new ConfigMG(this);
        }

        private void CreateContentPlace()
        {
            _content = new byte[_size];
        }

        public byte[] GetContentPlace()
        {
            return _content;
        }

        protected override bool ItsMyOperation(Operation operation)
        {
            // Only an exact type match counts: an operation based on a subclass is not accepted
            // here.
            if (operation.based == typeof (Register))
                return true;
            return false;
        }

        public override string ToString()
        {
            return name;
        }

        public byte[] GetContent()
        {
            return _content;
        }

        /// <summary>
        /// 0 maps to true, 1 to false, and null or any other code to null.
        /// </summary>
        public override void UpdateStatus(int? statusCode)
        {
            _status = null;
            if (statusCode == 0)
                _status = true;

            if(statusCode == 1)
                _status = false;
        }

        public override void Info()
        {
            var cont = GetContent();
            string info = "Content = ";
            // Dashes from BitConverter become spaces, e.g. {0xE0, 0x01} shows as "E0 01"; the
            // content must exist, so size must have been set.
            info +=BitConverter.ToString(cont).Replace("-", " ");
            info += Environment.NewLine;
            info += Environment.NewLine;
            info += "-------------Interpreted-----------------";
            info +=Environment.NewLine;
            info += Environment.NewLine;
            if (Interpreted != null)
                info += Interpreted(this);
            else
                info += "Interpretation of content is not implemented. You can add this implementation by yourself";
            MessageBox.Show(info);
        }

        internal override Page LastPage()
        {
            return null;
        }
    }
}
