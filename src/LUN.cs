/*
 * A logical unit whose children are the register parts taken from the chip template plus one
 * memory area built from the chip geometry. The first status register found becomes activeSR,
 * which Block and Page reporting query after operations. Size, search, selection and last-page
 * queries are forwarded to the memory area. LUN-based operations are attached by Chip, but
 * ItsMyOperation refuses every operation, so the tree-wide RunOperation only passes through.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace NAND_Prog
{
    public class LUN : ChipPart
    {
        SRregister _activeSR;
        public SRregister activeSR { get => _activeSR; set => _activeSR = value; }
        public List<ChipPart> subParts { get => _subParts; set => _subParts = value; }

        public LUN()
        {

        }
        /// <summary>
        /// The parent is set before LunFrom because the memory area it builds looks up the chip
        /// through GetRoot.
        /// </summary>
        public LUN(ChipPart parent,TemplateChip templ_chip)
        {
            this._parent = parent;
            this._confMG = new ConfigMG(this);
            this.LunFrom(templ_chip);
        }

        /// <summary>
        /// Takes the template's part list as this LUN's children and re-parents them. It then
        /// appends a memory area and attaches the chip's MemoryArea operations to it. A MEF
        /// composition failure is shown in a message box and rethrown unchanged.
        /// </summary>
        public void LunFrom(TemplateChip templ_chip)
        {
            try
            {
                this.subParts = templ_chip.subParts;
                foreach (ChipPart part in subParts)
                {
                    part.parent = this;
                    // Only the first status register becomes activeSR; any later ones stay
                    // ordinary children.
                    if ((part is SRregister) && activeSR == null)
                    {
                        activeSR = (SRregister)part;
                    }
                }

                Chip chip = GetRoot();
                var NandArea = new MemoryArea(this);
                AddPart(NandArea);
                foreach (Operation operation in chip.operations)
                {
                    if (operation.based == typeof(MemoryArea))
                    {
                        NandArea.AddOperation(operation);
                    }
                }
            }
            catch (System.ComponentModel.Composition.CompositionException exep)
            {
                System.Windows.Forms.MessageBox.Show(exep.ToString());
                throw;
            }
        }

        protected override bool ItsMyOperation(Operation operation)
        {
            return false;
        }

        /// <summary>
        /// Unlike the base version, this searches below the LUN only in the memory area, and
        /// returns null instead of throwing when there is no memory area.
        /// </summary>
        public override Operation CanOperation(System.Type type_operation)
        {
            foreach (Operation operation in operations)
            {
                if (operation.GetType().BaseType == type_operation)
                {
                    return operation;
                }
            }

            try
            {
                 foreach( ChipPart child in GetSubPart())
                    if (child is MemoryArea)
                    {
                        return child.CanOperation(type_operation);
                    }
                return null;
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
        }

        public MemoryArea FindMemoryArea()
        {
            MemoryArea memory_Area = null;
            foreach (ChipPart part in GetSubPart())
            {
                if(part is MemoryArea)
                {
                    memory_Area = (MemoryArea)part;
                    break;
                }             
            }
            return memory_Area;
        }

        public MemoryArea MemoryArea(int index)
        {
            return FindMemoryArea();
        }

        /// <summary>
        /// Checks direct children, then the memory area's subtree; the LUN itself does not count as
        /// contained.
        /// </summary>
        internal override bool Contained(ChipPart part)
        {
            if (GetSubPart().Contains(part))
            {
                return true;
            }
            else
            {
                return FindMemoryArea().Contained(part);
            }
        }

        public override long FullSize()
        {
            return FindMemoryArea().FullSize();
        }

        public override long SpareAreaSize()
        {
            return FindMemoryArea().SpareAreaSize();
        }

        /// <summary>
        /// Asking for MemoryArea indexes among this LUN's children of that type. Any other type is
        /// searched in the memory area using the base first-child descent.
        /// </summary>
        public override ChipPart Find(Type typePart, int index)
        {
            MemoryArea memoryArea = FindMemoryArea();

            ChipPart result;
            if (memoryArea.GetType() == typePart)
            {
                try
                {
                    result = GetSubPart().FindAll(part => part.GetType() == typePart)[index];
                }
                catch (ArgumentOutOfRangeException)
                {
                    result = null;
                }
            }
            else
            {
                result =  memoryArea.Find(typePart, index);

            }
            return result;
        }

        /// <summary>
        /// Selection reaches only the memory area; register children keep their check flag.
        /// </summary>
        protected override void SetCheckDown(bool state)
        {
            _check = state;
            if (state)
            {
                FindMemoryArea().Check();
            }
            else
            {
                FindMemoryArea().UnCheck();
            }
        }

        internal override Page LastPage()
        {
            return this.MemoryArea(0).LastPage();
        }
    }

  

}
