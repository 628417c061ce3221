/*
 * Holds the geometry shared by every part and builds the root of the part tree. A Chip copies
 * identity, supply and operations from a template, then creates one LUN per configured LUN count,
 * and each LUN builds its memory area from the static geometry. Because memOrg and the provider
 * are static, memOrg must be filled before composition: block and page counts and sizes are read
 * from it. Navigation helpers step through pages and blocks in LUN, block, page order, and the
 * static provider supplies the last operation that page and block reporting query.
 */
using System;
using System.ComponentModel.Composition;

namespace NAND_Prog
{
    /// <summary>
    /// Geometry counted in bytes, pages, blocks and LUNs. colAdrCycles sets how many bytes Page
    /// shifts its row address left.
    /// </summary>
    public class MemoryOrg
    {
        public Organization width { get; set; } = Organization.x8;
        public int bytesPP { get; set; }
        public UInt16 spareBytesPP { get; set; }
        public UInt32 pagesPB { get; set; }
        public UInt32 bloksPLUN { get; set; }
        public byte LUNs { get; set; }
        public byte colAdrCycles { get; set; }
        public byte rowAdrCycles { get; set; }

        public int EccBits { get; set; }
    }
  
    public class Chip : ChipPart
    {
        public string devManuf { get; set; }

        /// <summary>
        /// Chip organization
        /// </summary>
        public static MemoryOrg memOrg { get; set; } = new MemoryOrg();

        public override string name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }         

        public string chipID { get; set; }

        public override System.Collections.Generic.List<Operation> operations
        {
            get
            {
                return _operations;
            }
            set
            {
                _operations = value;
            }
        }

       /// <summary>
       /// Static, so LinkToProvider sets one provider for every chip part in the process.
       /// </summary>
       static ChipProvider _chipProvider;

        public static ChipProvider chipprovider
        {
            get
            {
                return _chipProvider;
            }
        }

        /// <summary>
        /// Goes through the provider, so LinkToProvider must have been called first.
        /// </summary>
        public static Chip instance { get {return chipprovider.GetChip(); } }

        public Vcc powerSupply { get; private set; }

        /// <summary>
        /// Needs memOrg set beforehand. Operations is assigned before the LUN loop because each LUN
        /// reaches this chip through GetRoot to copy MemoryArea, Block and Page operations.
        /// </summary>
        public void ChipComposition(TemplateChip temp_chip)
        {

            _confMG = new ConfigMG(this);

            try
            {
                // Отрисовка чипа по шаблону
                devManuf=temp_chip.devManuf;
                name = temp_chip.name;
                chipID = temp_chip.chipID;
                powerSupply = temp_chip.powerSuply;
                operations = temp_chip.operations;

                for (int i = 0; i < memOrg.LUNs; i++)
                {
                    // The LUN receives this chip as its parent in its constructor, before AddPart,
                    // because its memory area already calls GetRoot while it is being built.
                    LUN lun = new LUN(this, temp_chip);
                    lun.id = i;
                    lun.name = "CE" + i;

                    foreach (Operation operation in operations)
                    {
                        if (operation.based == typeof(LUN))
                        {
                            lun.AddOperation(operation);
                        }
                    }
                    AddPart(lun);
                }
            }
            catch(CompositionException exception)
            {               
                // Missing MEF exports surface as a generic Exception whose message carries the
                // composition details. Other failures are rethrown keeping only their message.
                throw new Exception("Not found all the necessary modules for chip assembly"+Environment.NewLine  + exception.Message);
            }
            catch(Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        public Chip()
        {
            
        }

        #region Overrides
        protected override bool ItsMyOperation(Operation operation)
        {
            if (operation.based == typeof(Chip))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public void LinkToProvider(ChipProvider chipProvider)
        {
            _chipProvider = chipProvider;
        }

        /// <summary>
        /// The chip sits at offset zero, which ends the recursion in ChipPart.OffSet.
        /// </summary>
        public override long OffSet()
        {
            return 0;
        }

        #endregion

        #region Specific Method for Chip
        public LUN Lun(int index)
        {
            return (LUN)GetSubPart()[index];
        }

        /// <summary>
        /// Steps to the next page in LUN, block, page order: the page wraps to 0 at the end of a
        /// block and the block wraps to 0 at the end of a LUN, and null starts at the first page.
        /// With 64 pages and 1024 blocks, page 63 of block 1023 in LUN 0 becomes page 0 of block 0
        /// in LUN 1. The same step on the last LUN throws ArgumentOutOfRangeException.
        /// </summary>
        internal Page NextPage(Page currentPage)
        {
            if (currentPage == null)
            {
                return this.Lun(0).MemoryArea(0).Block(0).Page(0);
            }
            else
            {
                int indexPage = currentPage.id;
                int indexBlock = currentPage.parent.id;
                // Three parent hops (block, memory area, LUN) reach the LUN.
                int indexLun = currentPage.parent.parent.parent.id;

                if (indexPage == Chip.memOrg.pagesPB - 1)
                {
                    indexPage = 0;

                    if (indexBlock == Chip.memOrg.bloksPLUN - 1)
                    {
                        indexBlock = 0;
                        indexLun++;

                        if (indexLun > Chip.memOrg.LUNs - 1)
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                    }
                    else
                    {
                        indexBlock++;
                    }
                }
                else
                {
                    indexPage++;
                }

                return this.Lun(indexLun).MemoryArea(0).Block(indexBlock).Page(indexPage);
            }                   
        }

        /// <summary>
        /// Mirror of NextPage. Null yields the chip's last page, page 0 of block 0 moves to the
        /// last page of the last block of the previous LUN, and stepping back from LUN 0 throws.
        /// </summary>
        internal Page PreviousPage(Page currentPage)
        {
            if (currentPage == null)
            {
                return this.Lun(memOrg.LUNs - 1).MemoryArea(0).Block((int)memOrg.bloksPLUN - 1).Page((int)memOrg.pagesPB - 1);
            }
            else
            {
                int indexPage = currentPage.id;
                int indexBlock = currentPage.parent.id;
                int indexLun = currentPage.parent.parent.parent.id;

                if (indexPage == 0)
                {
                    indexPage = (int)memOrg.pagesPB - 1;

                    if (indexBlock == 0)
                    {
                        indexBlock = (int)memOrg.bloksPLUN - 1;
                        indexLun--;
                        if (indexLun < 0)
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                    }
                    else
                    {
                        indexBlock--;
                    }
                }
                else
                {
                    indexPage--;
                }

                return this.Lun(indexLun).MemoryArea(0).Block(indexBlock).Page(indexPage);
            }
        }

        /// <summary>
        /// Same ordering as NextPage at block granularity; the LUN sits two parent hops above a
        /// block.
        /// </summary>
        internal Block NextBlock(Block currentBlock)
        {
            if (currentBlock==null)
            {
                return Lun(0).MemoryArea(0).Block(0);
            }
            else
            {
                int indexBlock = currentBlock.id;
                int indexLun = currentBlock.parent.parent.id;

                if (indexBlock == Chip.memOrg.bloksPLUN - 1)
                {
                    indexBlock = 0;
                    indexLun++;

                    if (indexLun > Chip.memOrg.LUNs - 1)
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                }
                else
                {
                    indexBlock++;
                }

                return this.Lun(indexLun).MemoryArea(0).Block(indexBlock);
            }
        }

        /// <summary>
        /// The last LUN holds the highest pages, so its last page is the chip's last page.
        /// </summary>
        internal override Page LastPage()
        {
            return Lun(memOrg.LUNs - 1).LastPage();
        }
        #endregion
    }
}
