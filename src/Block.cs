/*
 * Represents one erase block of a LUN's memory array. Its row address comes from its id and its
 * pages are its sub-parts. After an operation it reads the owning LUN's active status register and
 * marks every page passed or failed, and each page then passes that status up to the block.
 */
namespace NAND_Prog
{
    public class Block : ChipPart, IAddresable, IReportable
    {
        /// <summary>
        /// Bytes per block, spare areas included. For example, (2048 + 64) * 64 pages = 135168.
        /// </summary>
        public static long full_size => (Chip.memOrg.bytesPP + Chip.memOrg.spareBytesPP) * Chip.memOrg.pagesPB;

        ulong _address;
        bool _badStatus;

        /// <summary>
        /// Setting the id recomputes the address. The id must therefore be set before pages are
        /// added, because each page builds its own address from this block's address.
        /// </summary>
        public override int id { get => _id;
            set {
                _id = value;
                GenerateAddress(); 
            }
        }

        public bool badStatus
        {
            get
            {
                return _badStatus;
            }
        }

        public override string name
        {
            get
            {
                return ToString();
            }
        }

        public ulong GetAddress()
        {
            return _address;
        }
 
        /// <summary>
        /// Walks up to the enclosing LUN and asks its active status register about the provider's
        /// last operation. It then pushes 1 (fail) or 0 (pass) into each page; any other result
        /// leaves statuses untouched.
        /// </summary>
        public void Report()
        {            
            /*  incrizce el fallo o exito de esta parte en particular */
            ChipPart parent = this;
            while (!(parent is LUN)) parent = parent.parent;

            if ((parent as LUN).activeSR.OperationStatus(Chip.chipprovider.lastOperation) == VerifyResult.Fail)
            {
                foreach (ChipPart pp in GetSubPart())
                    pp.UpdateStatus(1);
                return;
            }
            if ((parent as LUN).activeSR.OperationStatus(Chip.chipprovider.lastOperation) == VerifyResult.Pass)
            {
                foreach (ChipPart pp in GetSubPart())
                    pp.UpdateStatus(0);
                return;
            }
        }

        /// <summary>
        /// The block's row address is the number of its first page. For example, id 5 with 64 pages
        /// per block gives 320.
        /// </summary>
        void GenerateAddress()
        {
            _address = (ulong) id * Chip.memOrg.pagesPB;
        }
      
        public Block()
        {
            _confMG = new ConfigMG(this);
        }

        public override string ToString()
        {
            return "block["+id+"]";
        }

        /// <summary>
        /// Only operations whose based type is Block run at this level; other operations pass down
        /// to the pages through RunOperation.
        /// </summary>
        protected override bool ItsMyOperation(Operation operation)
        {
            if (operation.based==typeof(Block))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        internal override Page LastPage()
        {
            // Index pagesPB - 1 relies on the block holding exactly pagesPB pages, which is how
            // MemoryArea builds it.
            return this.Page((int)Chip.memOrg.pagesPB - 1);
        }

        public Page Page(int index)
        {
            return (Page)GetSubPart()[index];
        }

        internal void SetBadStatus(bool state)
        {
            _badStatus = state;
        }
    }
}
