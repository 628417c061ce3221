/*
 * Builds and holds one LUN's array of blocks and pages from the shared geometry, giving each the
 * chip's operations whose based type is Block or Page.
 */
namespace NAND_Prog
{
    /// <summary>
    /// Массив памяти чипа
    /// </summary>
    public class MemoryArea : ChipPart
    {
        /// <summary>
        /// создание области памяти чипа.
        /// </summary>
        public MemoryArea(ChipPart parent)
        {
            this._parent = parent;
            this._confMG = new ConfigMG(this);
            this._name = "Main memory array";

            // GetRoot works only because the parent was set just above; it supplies the chip's
            // operation list.
            Chip chip = GetRoot();

            for (int indexB = 0; indexB < Chip.memOrg.bloksPLUN; indexB++)
            {
                Block block = new Block();
                // Each part is added before its id is set, because the Page id setter builds its
                // address from the parent. The block id is set before its pages are created, so
                // their addresses start from the block's. With 1024 blocks of 64 pages, this
                // creates 65536 pages per LUN.
                this.AddPart(block);
                block.id = indexB;
                foreach (Operation operation in chip.operations)
                {
                    if (operation.based == typeof(Block))
                    {
                        block.AddOperation(operation);
                    }
                }
                for (int indexP = 0; indexP < Chip.memOrg.pagesPB; indexP++)
                {
                    Page page = new Page(Chip.memOrg.bytesPP, Chip.memOrg.spareBytesPP);
                    block.AddPart(page);
                    page.id = indexP;
                    foreach (Operation operation in chip.operations)
                    {
                        if (operation.based == typeof(Page))
                        {
                            page.AddOperation(operation);
                        }
                    }
                }
            }
        }

        public Block Block(int index)
        {
            return (Block)GetSubPart()[index];
        }

        protected override bool ItsMyOperation(Operation operation)
        {
            // Never owns an operation, so RunOperation always passes through to the blocks.
            return false;
        }

        internal override Page LastPage()
        {
            return this.Block((int)Chip.memOrg.bloksPLUN - 1).LastPage();
        }
    }
}
