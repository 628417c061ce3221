/*
 * Strategies that decide where a program operation writes when bad blocks exist.
 * ChangeCheckedBloks adjusts the chip's checked pages from the bad-block table, then ReMap turns
 * each page into the page actually used and PageDataModify may alter its data. SkipBB unchecks bad
 * blocks and passes pages and data through unchanged. SliceBB slides the selection forward past
 * bad blocks and records which original block each shifted block stands for, so its
 * ChangeCheckedBloks must run before ReMap. CustomBB loads an implementation from a chosen DLL
 * through MEF and delegates all three calls to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;

namespace NAND_Prog
{
    public class SkipBB : IRemapper
    {
        public void ChangeCheckedBloks(BindingList<Block> badBlocksTable)
        {
            foreach (var item in badBlocksTable)
            {
                item.UnCheck();
            }
        }

        public Page ReMap(Page oldPage)
        {
            return oldPage;
        }

        public byte[] PageDataModify(Page page, byte[] data)
        {
            return data;
        }
    }

    public class SliceBB : IRemapper
    {
        List<Block> _bbTable;
        /// <summary>
        /// Key is a non-bad block that now holds a selection, value is the block whose selection it
        /// received.
        /// </summary>
        Dictionary<Block, Block> _remapTable;

        public void ChangeCheckedBloks(BindingList<Block> badBlocksTable)
        {
            _bbTable = badBlocksTable.ToList();
            _remapTable = new Dictionary<Block, Block>();

            // Walks backwards from the end to the last checked page.
            Page curentPage = null;
            while (true)
            {
                try
                {
                    curentPage = Chip.instance.PreviousPage(curentPage);
                    if (curentPage.check)
                        break;
                }
                catch (ArgumentOutOfRangeException)
                {
                    break;
                }
            }
            // The whole table's count is added, not only bad blocks before the selection; e.g.
            // bloksPLUN 1024, last checked block 1020 and 4 bad blocks gives 1024 > 1023, so the
            // remap is refused.
            if (((curentPage).parent as Block).id + _bbTable.Count > Chip.memOrg.bloksPLUN - 1)
                throw new OperationCanceledException("There are not enough empty blocks at the end of the chip for slice remap. Choose another remapper");

            // Saves every page's checked state in chip order before the whole chip is unchecked.
            bool[] pageOldState = new bool[Chip.memOrg.LUNs * Chip.memOrg.bloksPLUN * Chip.memOrg.pagesPB];
            curentPage = null;
            for (int i = 0; i < pageOldState.Length; i++)
            {
                curentPage = Chip.instance.NextPage(curentPage);
                pageOldState[i] = curentPage.check;
            }
            Chip.instance.UnCheck();
            try
            {
                int i = 0;
                curentPage = null;
                // Reapplies the saved states in order, hopping to the same page id in the next
                // block whenever the current block is bad, so each bad block shifts later
                // selections one block forward; the loop ends on the first exception.
                while (true)
                {
                    curentPage = Chip.instance.NextPage(curentPage);
                    while ((curentPage.parent as Block).badStatus)
                    {
                        curentPage = Chip.instance.NextBlock(curentPage.parent as Block).Page(curentPage.id);
                    }
                    curentPage.check = pageOldState[i];
                    i++;
                }
            }           
            catch { }
            Block bad = null;
            Block emptyBlok = null;
            try
            {
                // Pairs the k-th block with the k-th non-bad block; with blocks 0 to 4 and block 1
                // bad this yields 0→0, 2→1, 3→2, 4→3, stopping when the non-bad walk passes the
                // end.
                while (true)
                {
                    bad = Chip.instance.NextBlock(bad);
                    emptyBlok = Chip.instance.NextBlock(emptyBlok);
                    while (emptyBlok.badStatus)
                    {
                        emptyBlok = Chip.instance.NextBlock(emptyBlok);
                    }
                    _remapTable[emptyBlok] = bad;
                }
            }
            catch { }
        }

        /// <summary>
        /// A block absent from the table throws KeyNotFoundException; otherwise returns the same
        /// page id in the original block.
        /// </summary>
        public Page ReMap(Page page)
        {
            return _remapTable[(Block)page.parent].Page(page.id);
        }

        public byte[] PageDataModify(Page page, byte[] data)
        {
            return data;
        }
    }

    public class CustomBB : IRemapper
    {
        BindingList<Block> _bbTable;

        /// <summary>
        /// Filled by SetUp's composition from the MEF export with this contract name.
        /// </summary>
        [Import("Custom remapper", typeof(IRemapper))]
        private IRemapper _adapter;

        /// <summary>
        /// Cancelling the dialog throws OperationCanceledException; on OK, a catalog limited to the
        /// chosen file name in its folder is composed into this object.
        /// </summary>
        public void SetUp()
        {
            using (OpenFileDialog open_dll = new OpenFileDialog())
            {
                open_dll.Filter = "dll files (*.dll)|*.dll";
                open_dll.FilterIndex = 1;
                open_dll.RestoreDirectory = true;

                if (open_dll.ShowDialog() == DialogResult.OK)
                {
                    if (open_dll.FileName == string.Empty)
                        throw new Exception();

                    string directory = Path.GetDirectoryName(open_dll.FileName);
                    string dllname = Path.GetFileName(open_dll.FileName);
                    
                    DirectoryCatalog dirCatalog = new DirectoryCatalog(directory, dllname);

                    var compositContain = new CompositionContainer(dirCatalog);
                    compositContain.ComposeParts(this);
                }
                else
                    throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// The imported object must also derive from CustomBBadapter; its table check runs before
        /// the adapter changes any selection.
        /// </summary>
        public void ChangeCheckedBloks(BindingList<Block> badBlocksTable)
        {
            var remaper = _adapter as CustomBBadapter;
            if (!remaper.BBTableIsValid(badBlocksTable.ToList()))
                throw new OperationCanceledException("The selected remapper is configured for a different BedBlocksTable.\r\n"
                                                   + "Contact the developer of the remapper for more detailed information.\r\n"
                                                   + "link : " + remaper.Contacts());
            _bbTable = badBlocksTable;

            _adapter.ChangeCheckedBloks(badBlocksTable);
        }

        public Page ReMap(Page page)
        {
            return _adapter.ReMap(page);
        }

        public byte[] PageDataModify(Page page, byte[] data)
        {
            return _adapter.PageDataModify(page, data);
        }
    }
    /// <summary>
    /// Extra base an imported remapper derives from so CustomBB can validate the bad-block table
    /// and show the contact text on mismatch.
    /// </summary>
    public abstract class CustomBBadapter
    {
        public abstract string Contacts();
        public abstract bool BBTableIsValid(List<Block> badBlocksTable);
    }
}
