/*
 * A single page that knows its data and spare sizes, a column within the page and its full
 * address, and that starts status tracking as a leaf. After an operation, Report asks the LUN's
 * active status register for the result. UpdateStatus then pushes each change between pass, fail
 * and unknown to the parent block, which counts failures. The comparison operators order pages by
 * LUN, block and page index.
 */
namespace NAND_Prog
{
    public class Page : ChipPart, IAddresable, IReportable, IDatable
    {      
        ulong _address;
        ushort _column;
        int _size;
        ushort _spareArea_size;

        /// <summary>
        /// размер страницы
        /// </summary>
        static public int full_size => Chip.memOrg.bytesPP + Chip.memOrg.spareBytesPP;
        /// <summary>
        /// размер резервной области страницы
        /// </summary>
        static public int spArea_size => Chip.memOrg.spareBytesPP;

        public override int id { get => _id;
            set {
                _id = value;
                GenerateAddress();
            }
        }

        /// <summary>
        /// Clamps to the last byte of the page, spare included: with 2048 + 64 bytes, 5000 becomes
        /// 2111.
        /// </summary>
        public ushort column
        {
            get
            {
                return _column;
            }
            set
            {
                if (value >= FullSize())
                {
                    _column = (ushort)(FullSize() - 1);
                    return;
                }
                if (value < 0)
                {
                    _column = 0;
                    return;
                }
                _column = value;
            }
        }
        public int spareArea_size
        {
            get
            {
                return _spareArea_size;
            }
        }

        public override string name
        {
            get
            {
                return ToString();
            }
        }

        override public long FullSize() { return _size + _spareArea_size; }
        override public long SpareAreaSize() { return _spareArea_size; }

        /// <summary>
        /// The column fills the low bytes left free by the shift in GenerateAddress, so adding it
        /// gives the full address.
        /// </summary>
        public ulong GetAddress()
        {
            return _address + column;
        }
     
        /// <summary>
        /// Fail sets the status to false and Pass sets it to true. Any other result, such as a
        /// register without an interpreter, changes nothing.
        /// </summary>
        public void Report()
        {            
            ChipPart parent = this;
            while (!(parent is LUN)) parent = parent.parent;

            if((parent as LUN).activeSR.OperationStatus(Chip.chipprovider.lastOperation) == VerifyResult.Fail)
            {
                UpdateStatus(1);  
                return;
            }
            if ((parent as LUN).activeSR.OperationStatus(Chip.chipprovider.lastOperation) == VerifyResult.Pass)
            {
                UpdateStatus(0);
                return;
            }
        }
        
       
        /// <summary>
        /// Bytes of main data from the current column to the end of the data area: column 100 in a
        /// 2048-byte page leaves 1948.
        /// </summary>
        public int GetDataSize()
        {
            // get size
            return _size - column;
        }

       public object GetDataPlace()
        {            
            return Chip.chipprovider.dataProvider;
        }

        /// <summary>
        /// Adds the column to the page's own offset, so the result points at the current column.
        /// </summary>
        public override long OffSet()
        {
            return  base.OffSet() + column;
        }

        public void FullPage()
        {
            column = 0;
        }

        /// <summary>
        /// The row address is the block's first page plus this id, moved above the column bytes.
        /// For block address 320, id 3 and two column cycles, 323 shifted left by 16 bits is
        /// 21168128. The parent block must already be set.
        /// </summary>
        void GenerateAddress()
        {
            _address = (_parent as IAddresable).GetAddress() + ((ulong)id);
            _address <<= Chip.memOrg.colAdrCycles * 8;
        }
        
        public Page(int bytesPP, ushort spareBytesPP)
        {
            _confMG = new ConfigMG(this);
            _size = bytesPP;
            _spareArea_size = spareBytesPP;
        }

        protected override bool ItsMyOperation(Operation operation)
        {
            if(operation.based==typeof(Page))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override string ToString()
        {
            return "page["+id+"]";
        }

        internal override bool Contained(ChipPart part)
        {
            if (part == this)
            {
                return true;
            }
            else
            {
               return false;
            }
        }

        /// <summary>
        /// A leaf matches only itself, and only when both type and index equal its own.
        /// </summary>
        public override ChipPart Find(System.Type typePart, int index)
        {
           if(GetType()==typePart && index==id)
            {
                return this;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Acts only when the state changes. Unknown to pass sends 0; any move to fail sends 1;
        /// fail to pass sends -1 so the block decrements its failure count. A move back to unknown
        /// sends null, which the base ignores.
        /// </summary>
        public override void UpdateStatus(int? statusCode)
        {
            bool? next_stat = null;
                      
            if (statusCode == 0)
            {
                next_stat = true;
            }

            if (statusCode == 1)
            {
                next_stat = false; 
            }

            if (next_stat != _status)
            {
                if (_status == null && next_stat == true)
                {
                    _parent.UpdateStatus(0);

                }

                if (next_stat == false)                
                {
                    _parent.UpdateStatus(1);
                }

                if (_status != null && next_stat == true)                
                {
                   _parent.UpdateStatus(-1);
                }

                if (next_stat == null)
                {
                    _parent.UpdateStatus(null);
                }      
                
                _status = next_stat;
            }
        }

        internal override Page LastPage()
        {
            return this;
        }
        /// <summary>
        /// Compares LUN id, then block id, then page id, so pages are ordered the same way NextPage
        /// walks them.
        /// </summary>
        public static bool operator <= (Page page1, Page page2 )
        {
            if (page1.parent.parent.parent.id < page2.parent.parent.parent.id || page1.parent.parent.parent.id == page2.parent.parent.parent.id && (page1.parent.id < page2.parent.id || page1.parent.id == page2.parent.id && page1.id <= page2.id))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Same as &lt;= with the operands swapped.
        /// </summary>
        public static bool operator >= (Page page1, Page page2)
        {
            if (page2 <= page1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
