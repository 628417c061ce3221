/*
 * Base for the nodes of the chip tree, holding children, a parent link, attached operations, a
 * check flag for selecting parts and a tri-state pass/fail status. Operations are dispatched down
 * the tree until they reach the level whose ItsMyOperation accepts them, and only checked parts at
 * that level run them. Status flows the other way: leaves report pass or fail, and each parent
 * counts its failing children, so one failure marks every ancestor failed until it recovers. Sizes
 * and byte offsets are computed recursively from the first child and the parent chain.
 */
using System.Collections.Generic;

namespace NAND_Prog
{
    public abstract class ChipPart
    {
        protected List<ChipPart> _subParts = new List<ChipPart>();
        protected List<Operation> _operations = new List<Operation>();
        protected int _id;
        protected string _name;
        protected ConfigMG _confMG;
        protected bool _contentIsValid;
        protected ChipPart _parent;           
        /// <summary>
        /// Marks a part as selected for the next run. RunOperation clears it as the operation
        /// passes, so each selection runs once.
        /// </summary>
        protected bool _check;
        
        public virtual int id { get { return _id; } set { _id = value; } }
        public virtual string name { get { return _name;} set { _name = value; } }
        /// <summary>
        /// For page 5 in block 3 under LUN CE0 of a chip named N, this gives
        /// .N.CE0.block[3].page[5].
        /// </summary>
        public string fullName => Path() + "." + name;
        public virtual List<Operation> operations { get {return _operations; }
            set { _operations = value; }
        }
        public ConfigMG confMG { get { return _confMG; } }
        public bool contentIsValid { get { return _contentIsValid; } set { _contentIsValid = value; } }
        public ChipPart parent { get { return _parent; } set { _parent = value; } }       
        public bool check { get { return _check; } set { _check = value; } }


        #region методы по интерфейсу выбора програмируемых частей чипа
        public void Check() { SetCheckDown(true); }
        public void UnCheck() { SetCheckDown(false); }

        /// <summary>
        /// Selecting or clearing a part applies the same state to its whole subtree.
        /// </summary>
        protected virtual void SetCheckDown(bool state)
        {
            _check = state;
            foreach (ChipPart chipPart in this.GetSubPart())
            {
                chipPart.SetCheckDown(state);
            }
        }
        #endregion


        #region Method Statuses
        protected bool? _status;
        public bool? status { get => _status; }
        #endregion

        #region взаимодействия с оберткой для элемента управления
        /// <summary>
        /// Tree view node associated with this part.
        /// </summary>
        public System.Windows.Forms.TreeNode Tag { get; internal set; }      
        #endregion
       
        public List<ChipPart> GetSubPart()
        {
            return _subParts;
        }

        /// <summary>
        /// GetRoot, Path, OffSet and status propagation all rely on the parent link set here. Page
        /// also needs the link before its id is assigned.
        /// </summary>
        public void AddPart(ChipPart part)
        {
            _subParts.Add(part);
            part.parent = this;
        }

        public virtual void AddOperation(Operation operation)
        {
            _operations.Add(operation);    
          }

        public void RunOperation(string name_operation)
        {
           this._confMG.Run(this.operations.Find(x => x.name == name_operation));
        }

        /// <summary>
        /// Checks for cancellation at every node first. At the level that owns the operation, only
        /// checked parts run it, and they clear the flag first. At any other level the flag is
        /// cleared and the operation goes to every child, so a check on an intermediate node
        /// matters only through the children it was propagated to.
        /// </summary>
        public virtual void RunOperation(Operation operation,System.Threading.CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            
            if ( ItsMyOperation(operation))
            {
                if (check)
                {
                    check = false;
                    _confMG.Run(operation);
                }
            }
            else
            {                
                check = false;
                foreach (ChipPart child in GetSubPart())
                {
                    child.RunOperation(operation, cancelToken);                         
                }
            }
        }
         
        abstract protected bool ItsMyOperation(Operation operation);

        public Operation GetReadOperation()
        {
            return this.CanOperation(typeof(AbstractRead));
        }

        public Operation GetProgrammOperation()
        {
            return this.CanOperation (typeof(AbstractProgramm));
        }

        public Operation GetEraseOperation()
        {
            return this.CanOperation(typeof(AbstractErase));
        }

        /// <summary>
        /// Matches on the operation's direct base type only. If this level has no match, the search
        /// continues in the first child only. Any failure below, including running out of children,
        /// becomes the "operation is not implementation" exception.
        /// </summary>
        public virtual Operation CanOperation(System.Type type_operation)
        {
            // Check availability operations. 
            foreach (Operation operation in operations)
            {
                if (operation.GetType().BaseType == type_operation)
                {
                    return operation;
                }
            }

            // if we are there, current level doesn't contain operations
            // go lover             
            try
            {
                return this.GetSubPart()[0].CanOperation(type_operation);
            }
            catch
            {
                throw new System.Exception("operation is not implementation");
            }
        }

        /// <summary>
        /// Descends through first children until it reaches a level whose children are of typePart,
        /// then returns the child at index, or null when index is out of range. The index therefore
        /// counts within a single parent, not across the chip.
        /// </summary>
        public virtual ChipPart Find(System.Type typePart,int index)
        {
            ChipPart chip_part;
            if (GetSubPart()[0].GetType() == typePart)
            {
                try
                {
                    chip_part = GetSubPart()[index];
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    chip_part = null;
                }
            }
            else     
            {
              return  GetSubPart()[0].Find(typePart, index);                
            }

            return chip_part;
        }

        /// <summary>
        /// A node whose own name matches is returned whatever its type. Children of typePart are
        /// compared by name and not searched further; children of other types are searched
        /// recursively. Returns null when nothing matches.
        /// </summary>
        public ChipPart Find(System.Type typePart, string namePart)
        {
            if (name == namePart)
            {
                return this;
            }
            else 
            {
                if (_subParts.Count != 0)
                {
                    foreach (ChipPart part in _subParts)
                    {
                        if (part.GetType() == typePart)
                        {
                            if (part.name == namePart)
                            {
                                return part;
                            }
                        }
                        else
                        {
                            if (part.Find(typePart, namePart) != null)
                            {
                                return part.Find(typePart, namePart);
                            }
                        }
                    }
                    return null;
                }
                else return null;
            }
        }

        /// <summary>
        /// True when part is this node or anywhere in its subtree.
        /// </summary>
        internal virtual bool Contained(ChipPart part)
        {
            if (part==this)
            {
                return true;
            }
            else if(GetSubPart().Contains(part))
            {
                return true;
            }
            else 
            {
               foreach(ChipPart child  in  GetSubPart())
                {
                    if (child.Contained(part))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Appends matching nodes in depth-first order. A matching child is added but not descended
        /// into, so matches nested inside a match are not collected.
        /// </summary>
        public void Find(System.Type typePart, ref List<ChipPart> result)
        {           
            if (this.GetType() == typePart)
            {
                result.Add(this);
            }
            if (_subParts.Count != 0)
            {
                foreach (ChipPart part in _subParts)
                {
                    if (part.GetType() == typePart)
                    {
                        result.Add(part);
                    }
                    else
                    {
                         part.Find(typePart,ref result);
                    }
                }
            }
        }

        public override string ToString()
        {
            return name;
        }
        
        /// <summary>
        /// Follows parent links up to the Chip. The node must be attached to a chain that ends at a
        /// Chip, otherwise the walk reaches a null parent.
        /// </summary>
        public Chip GetRoot()
        {
            ChipPart parent = this;
            while(!(parent is Chip))parent = parent.parent;
            return (Chip)parent;
        }

        #region Методы интерфейса управления статусами частей чипа
        /// <summary>
        /// Clears status and failure counters for the whole subtree, so a new run starts from
        /// unknown status.
        /// </summary>
        public void ResetStatus()
        {
            _status = null;          
            countBadChilds = 0;
            countGoodChilds = 0;

            if (GetSubPart()!= null)
            {
                foreach (ChipPart part in GetSubPart())
                {
                    part.ResetStatus();
                }
            }
        }

        /// <summary>
        /// Number of children currently reported failed. The part fails when this goes from 0 to 1
        /// and recovers when it returns to 0.
        /// </summary>
        long countBadChilds=0;
        long countGoodChilds = 0;
        
        /// <summary>
        /// Maps Pass to 0, Fail to 1 and anything else to null, then applies that code at every
        /// leaf so UpdateStatus can carry the result back up.
        /// </summary>
        public virtual void SetStatus(VerifyResult stat)
        {
            int? statusCode = null;
            if (stat == VerifyResult.Pass) statusCode = 0;
            if (stat == VerifyResult.Fail) statusCode = 1;

            if (GetSubPart().Count==0)
            {
                UpdateStatus(statusCode);
                return;
            }

            foreach (ChipPart child in GetSubPart())
            {
                child.SetStatus(stat);
            }           
        }

        /// <summary>
        /// Codes are 0 (a child passed), 1 (a child failed) and -1 (a failed child recovered); null
        /// is ignored. A pass only marks an unknown part passed, so a failed part stays failed.
        /// Example: when two pages fail, the block's count goes to 1 (the block fails and sends 1
        /// upward), then 2 with no further effect. As they recover it goes to 1, then 0, and only
        /// then does the block pass and send -1 upward.
        /// </summary>
        public virtual void UpdateStatus(int? statusCode)
        {      
           if(statusCode==0 && _status==null)
            {
                _status = true;
                if (_parent != null) _parent.UpdateStatus(0);
                return;
            }

            if (statusCode==1)
            {               
                countBadChilds++;
               if(countBadChilds==1)
                {                 
                    _status = false;
                    if (_parent != null) _parent.UpdateStatus(1);
                }                              
                return;
            }

            if (statusCode == -1)
            {
                countBadChilds--;
                countGoodChilds++;
                if (countBadChilds == 0)
                {
                    _status = true;                  
                    if (_parent != null) _parent.UpdateStatus(-1);
                }
                return;
            }
        }
        #endregion
               
        /// <summary>
        /// Assumes every child has the same size and that there is at least one child. For example,
        /// 64 pages of 2112 bytes give 135168 for a block.
        /// </summary>
        virtual public long FullSize()
        {
           return GetSubPart().Count * GetSubPart()[0].FullSize();
        }

        virtual public long SpareAreaSize()
        {
            return GetSubPart().Count * GetSubPart()[0].SpareAreaSize();
        }

        /// <summary>
        /// Byte offset in the linear image: id times this part's own size, plus the parent's
        /// offset. For page 2 of block 1 in LUN 0, with 2112-byte pages and 64 pages per block: 1 *
        /// 135168 + 2 * 2112 = 139392.
        /// </summary>
        public virtual long OffSet()
        {
            long offset = id * this.FullSize();
            return parent.OffSet() + offset;
        }

        virtual public void Info() { }
        
       /// <summary>
       /// Joins ancestor names with dots and skips the memory area's name. The root contributes an
       /// empty string, so every path starts with a dot.
       /// </summary>
       public string Path()
        {
            if (parent!=null)
            {
                if (parent is MemoryArea)
                    return parent.Path();
                else
                    return parent.Path() + "."+ parent.name;
            }
            else return string.Empty; 
        }

        /// <summary>
        /// Each level returns the highest page in its subtree.
        /// </summary>
        abstract internal Page LastPage();
        public static byte CLE = 0x80;
        public static byte ALE = 0x40;
        public static byte WE  = 0x00;
        public static byte RE  = 0x20;
    }
}
