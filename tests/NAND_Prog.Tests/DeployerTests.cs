/*
 * The tests program, read, erase, verify, compare, convert and hex-view the EVL64M08 chip, and
 * save its registers, through the tree menus and quick buttons. File and message dialogs are
 * answered before each action. Data goes in as .jpnand dumps built by Jpnand, holding a pattern
 * per block, page and seed. It is read back into a dump and checked page by page. The factory bad
 * blocks 5, 22 and 41 drive the skip, slice and custom remap cases. Tests that change the remap
 * radio button or an operation option set it back in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using IOFile = System.IO.File;

namespace NAND_Prog.Tests
{
    public partial class ProgramTests
    {
        /// <summary>
        /// These are the chip's factory bad blocks. J11 checks that initiation finds exactly these,
        /// and the slice offsets expected in J09 and R06 follow from them.
        /// </summary>
        private static readonly int[] FactoryBadBlocks = { 5, 22, 41 };

        private Block ChipBlock(int block)
        {
            return _program.EnsureChip().Lun(0).MemoryArea(0).Block(block);
        }

        /// <summary>
        /// The bad-block table is only initiated when it isn't already, since J10's erase that
        /// ignores bad status clears init.
        /// </summary>
        private Chip ChipWithBadBlocks()
        {
            Chip chip = _program.EnsureChip();
            if (!_program.BadBlocks.init)
                _program.InitBadBlocks();
            return chip;
        }

        /// <summary>
        /// Records are keyed by byte offset (see Jpnand.Offset) and start is the dump's first
        /// offset. The default portion PageData means the records hold page data without spare.
        /// </summary>
        private string DumpFile(string name, long start, Dictionary<long, byte[]> records, long portion = Jpnand.PageData)
        {
            string path = Path.Combine(_program.WorkFolder, name);
            Jpnand.Write(path, start, portion, records);
            return path;
        }

        /// <summary>
        /// The file answer must be queued before the menu opens its dialog. Passing offset answers
        /// OK to the extra message that appears when the dump's start offset is not the target's,
        /// as in J09 (block 3 into block 10, block 4 into block 2).
        /// </summary>
        private string Program(ChipPart part, string file, bool offset = false)
        {
            _program.AnswerFile(file);
            if (offset)
                _program.AnswerMessage(DialogResult.OK);
            return _program.RunMenu(part, "Program");
        }

        /// <summary>Reads the part as the program does and gives the records of its dump.</summary>
        private Dictionary<long, byte[]> ReadBack(ChipPart part)
        {
            // The chip is read with Read All and any other part with its Read menu item; either
            // way, the log names the saved dump after "save to ".
            string log = part is Chip ? _program.Click(_program.Form.quickReadAll_button) : _program.RunMenu(part, "Read");
            long start, portion;
            return Jpnand.Read(ProgramFixture.FileIn(log, "save to "), out start, out portion);
        }

        /// <summary>
        /// Only the first PageData bytes are returned, so the spare never takes part in a
        /// comparison. Null means the dump has no record for that page.
        /// </summary>
        private static byte[] DataOf(Dictionary<long, byte[]> records, int block, int page)
        {
            byte[] data;
            return records.TryGetValue(Jpnand.Offset(block, page), out data) ? data.Take(Jpnand.PageData).ToArray() : null;
        }

        /// <summary>
        /// BeginInvoke doesn't wait for the radio's handler, which in J12 opens a file dialog that
        /// was answered in advance. The poll then waits up to 100 tries of 100 ms and returns even
        /// if the radio never becomes checked, which J12 relies on when loading fails.
        /// </summary>
        private void Choose(string radioButton)
        {
            var radio = _program.Find<RadioButton>(radioButton);
            _program.Form.BeginInvoke((Action)(() => radio.Checked = true));
            for (int i = 0; i < 100 && !_program.Ui(() => radio.Checked); i++)
                Thread.Sleep(100);
        }

        [Fact]
        public void J09_ProgramAllSkipsOrSlicesTheBadBlocks()
        {
            ChipWithBadBlocks();
            try
            {
                _program.Click(_program.Form.quickEraseAll_button);
                Choose("badBlock_skipRemap_radioButton");
                // With skip, all 64 dump blocks (seed 1) go to their own blocks and the bad blocks
                // are left out. So block 4 and block 63 match their patterns, bad block 5 reads
                // all 0xFF, and block 22 has no record.
                _program.AnswerFile(DumpFile("all.jpnand", 0, Jpnand.Blocks(Enumerable.Range(0, 64), Jpnand.PageData, 1)));
                Assert.Contains("The bad-blocks will be removed from this operation", _program.Click(_program.Form.quickProgramAll_button));
                Dictionary<long, byte[]> chip = ReadBack(_program.Chip);
                Assert.Equal(Jpnand.Pattern(4, 9, Jpnand.PageData, 1), DataOf(chip, 4, 9));
                Assert.Equal(Jpnand.Pattern(63, 63, Jpnand.PageData, 1), DataOf(chip, 63, 63));
                Assert.True(DataOf(chip, 5, 0).All(x => x == 0xFF));
                Assert.Null(DataOf(chip, 22, 1));

                _program.Click(_program.Form.quickEraseAll_button);
                Choose("badBlock_sliceRemap_radioButton");
                // With slice, dump blocks 0–59 are pushed past each bad block. Dump block 5 lands
                // on chip block 6, block 21 on block 23 (past 5 and 22), and block 59 on block 62
                // (past all three), leaving block 63 unwritten.
                _program.AnswerFile(DumpFile("blocks0-59.jpnand", 0, Jpnand.Blocks(Enumerable.Range(0, 60), Jpnand.PageData, 2)));
                _program.Click(_program.Form.quickProgramAll_button);
                chip = ReadBack(_program.Chip);
                Assert.Equal(Jpnand.Pattern(4, 0, Jpnand.PageData, 2), DataOf(chip, 4, 0));
                Assert.Equal(Jpnand.Pattern(5, 0, Jpnand.PageData, 2), DataOf(chip, 6, 0));
                Assert.Equal(Jpnand.Pattern(21, 7, Jpnand.PageData, 2), DataOf(chip, 23, 7));
                Assert.Equal(Jpnand.Pattern(59, 63, Jpnand.PageData, 2), DataOf(chip, 62, 63));
                Assert.Null(DataOf(chip, 63, 0));
            }
            finally
            {
                Choose("badBlock_skipRemap_radioButton");
            }

            // A dump of block 3 (seed 3) is programmed into block 10 with the offset question
            // answered, so page 5 of block 10 must hold block 3's page-5 pattern.
            Block block = ChipBlock(10);
            _program.RunMenu(block, "Erase");
            string log = Program(block, DumpFile("block3.jpnand", Jpnand.Offset(3, 0), Jpnand.Blocks(new[] { 3 }, Jpnand.PageData, 3)), true);
            Assert.Contains("Operation completed", log);
            Assert.Equal(Jpnand.Pattern(3, 5, Jpnand.PageData, 3), DataOf(ReadBack(block), 10, 5));

            // An empty dump is refused with the all-0xFF message before anything is written.
            log = Program(block, DumpFile("empty.jpnand", Jpnand.Offset(10, 0), new Dictionary<long, byte[]>()));
            Assert.Contains("The selected file contains empty data (all 0xFF)", log);
        }

        [Fact]
        public void J09_ProgramAfterAReadTakesTheOffset()
        {
            // A dump saved by reading block 4 carries block 4's offset. Programming it into block
            // 2 asks about the offset: Cancel aborts, while OK writes block 4's pattern into block
            // 2.
            ChipWithBadBlocks();
            Block source = ChipBlock(4), target = ChipBlock(2);
            _program.RunMenu(target, "Erase");
            _program.RunMenu(source, "Erase");
            Program(source, DumpFile("block4.jpnand", Jpnand.Offset(4, 0), Jpnand.Blocks(new[] { 4 }, Jpnand.PageData, 9)));
            string dump = ProgramFixture.FileIn(_program.RunMenu(source, "Read"), "save to ");
            _program.AnswerFile(dump);
            _program.Answer(form =>
            {
                // Ordering by Text != "Cancel" puts the Cancel button first, because false sorts
                // before true. Forms that are not message boxes, or have no button, are passed
                // over by returning false.
                Button cancel = ProgramFixture.AllControls(form).OfType<Button>().OrderBy(x => x.Text != "Cancel").FirstOrDefault();
                if (!form.GetType().Name.Contains("MessageBox") || cancel == null)
                    return false;
                cancel.PerformClick();
                return true;
            });
            Assert.Contains("Operation is canceled", _program.RunMenu(target, "Program"));
            Assert.Contains("Operation completed", Program(target, dump, true));
            Assert.Equal(Jpnand.Pattern(4, 7, Jpnand.PageData, 9), DataOf(ReadBack(target), 2, 7));
        }

        [Fact]
        public void J09_ProgramAfterAChipLoadUsesTheRemapperTheTabShows()
        {
            // Slice is chosen before the chip is loaded again, then the test reads which radio the
            // tab shows. With slice, chip block 6 must hold dump block 5; with skip, dump block 6.
            // In both cases the remapper used must be the one the tab shows.
            _program.EnsureChip();
            try
            {
                Choose("badBlock_sliceRemap_radioButton");
                _program.LoadChip("EVL64M08");
                ChipWithBadBlocks();
                _program.Click(_program.Form.quickEraseAll_button);
                _program.AnswerFile(DumpFile("reloaded.jpnand", 0, Jpnand.Blocks(new[] { 4, 5, 6 }, Jpnand.PageData, 10)));
                _program.Click(_program.Form.quickProgramAll_button);
                bool slice = _program.Ui(() => _program.Find<RadioButton>("badBlock_sliceRemap_radioButton").Checked);
                Assert.Equal(Jpnand.Pattern(slice ? 5 : 6, 0, Jpnand.PageData, 10), DataOf(ReadBack(_program.Chip), 6, 0));
            }
            finally
            {
                Choose("badBlock_skipRemap_radioButton");
            }
        }

        [Fact]
        public void J10_EraseLeavesBadBlocksOutUnlessTheirStatusIsIgnored()
        {
            Chip chip = ChipWithBadBlocks();
            Block block = ChipBlock(7);
            // A programmed block reads back with records and, after a block erase, with none.
            Program(block, DumpFile("block7.jpnand", Jpnand.Offset(7, 0), Jpnand.Blocks(new[] { 7 }, Jpnand.PageData, 4)));
            Assert.NotEmpty(ReadBack(block));
            Assert.Contains("block[7] - Erase", _program.RunMenu(block, "Erase"));
            Assert.Empty(ReadBack(block));

            // Without the option, Erase All leaves out the bad blocks and says so.
            Assert.Contains("The bad-blocks will be removed from this operation", _program.Click(_program.Form.quickEraseAll_button));

            // With IgnoreBadStatus, Erase All erases the bad blocks too. It then drops the
            // bad-block init and unchecks the option by itself, so the next ChipWithBadBlocks
            // initiates again.
            chip.GetEraseOperation().optBox.CheckOption(typeof(UILib.IgnoreBadStatus));
            string log = _program.Click(_program.Form.quickEraseAll_button);
            Assert.Contains("Erase operation ignoring bad status", log);
            Assert.Contains("You must Init Invalid Block(s) again", log);
            Assert.False(_program.BadBlocks.init);
            Assert.False(chip.GetEraseOperation().optBox.IsCheckedOption(typeof(UILib.IgnoreBadStatus)));
        }

        [Fact]
        public void J11_InitiateInvalidBlocksFindsTheFactoryBadBlocks()
        {
            Chip chip = _program.EnsureChip();
            // The grid must list the blocks in table order, and the link must name the algorithm
            // used.
            Assert.Contains("There are 3 bad blocks", _program.RunMenu(chip, "Initiate Invalid Block(s)"));
            Assert.Equal(FactoryBadBlocks, _program.BadBlocks.badBlocksTable.Select(x => x.id));
            var grid = _program.Find<DataGridView>("badBlocks_dataGridView");
            Assert.Equal(new[] { "block[5]", "block[22]", "block[41]" },
                _program.Ui(() => grid.Rows.Cast<DataGridViewRow>().Select(x => x.Cells[0].Value.ToString()).ToArray()));
            Assert.Equal("InitInvalidBlock_v1", _program.Ui(() => _program.Find<LinkLabel>("initInvalidBloksAlgo_link").Text));
        }

        [Fact]
        public void J12_CustomRemapperFromADllOrBackToSkip()
        {
            ChipWithBadBlocks();
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                _program.Click(_program.Form.quickEraseAll_button);
                // The dll is answered before the radio changes, because choosing custom asks for
                // it. ReserveAreaRemapper accepts the three bad blocks since none lies in the last
                // 8 blocks (3 ≤ 8). It then fills reserve blocks from 63 downward in table order:
                // 5→63, 22→62, 41→61. The dump holds only blocks 4–6, so block 5's data ends up in
                // block 63, block 6 stays in place, and block 5 stays erased.
                _program.AnswerFile(Path.Combine(bin, "ReserveAreaRemapper.dll"));
                Choose("badBlock_customRemap_radioButton");
                _program.AnswerFile(DumpFile("blocks4-6.jpnand", 0, Jpnand.Blocks(new[] { 4, 5, 6 }, Jpnand.PageData, 5)));
                _program.Click(_program.Form.quickProgramAll_button);
                Dictionary<long, byte[]> chip = ReadBack(_program.Chip);
                Assert.Equal(Jpnand.Pattern(5, 3, Jpnand.PageData, 5), DataOf(chip, 63, 3));
                Assert.Equal(Jpnand.Pattern(6, 3, Jpnand.PageData, 5), DataOf(chip, 6, 3));
                Assert.True(DataOf(chip, 5, 0).All(x => x == 0xFF));

                Choose("badBlock_skipRemap_radioButton");
                _program.AnswerFile(Path.Combine(bin, "CyUSB.dll"));
                // The log length is taken before choosing so WaitLog only accepts a failure
                // written for this dll. The failure must leave the skip radio checked.
                int from = _program.LogLength;
                Choose("badBlock_customRemap_radioButton");
                _program.WaitLog("Failed to select custom remapper", from);
                Assert.True(_program.Ui(() => _program.Find<RadioButton>("badBlock_skipRemap_radioButton").Checked));
            }
            finally
            {
                Choose("badBlock_skipRemap_radioButton");
            }
        }

        [Fact]
        public void J13_VerifyColoursTheTreeAndReportsTheFaultyPages()
        {
            ChipWithBadBlocks();
            Block block = ChipBlock(9);
            _program.RunMenu(block, "Erase");
            // A correct program makes verify mark page 10's status true and paint its node green,
            // and compare with source must find everything equal.
            Program(block, DumpFile("block9.jpnand", Jpnand.Offset(9, 0), Jpnand.Blocks(new[] { 9 }, Jpnand.PageData, 6)));
            TreeNode page10 = _program.Node(block.Page(10));
            Assert.Contains("The Program operation was successful", _program.RunMenu(block, "Verify the accuracy of the Program"));
            Assert.True(block.Page(10).status);
            Assert.Equal(System.Drawing.Color.Green, _program.Ui(() => page10.ForeColor));
            Assert.Contains("Verified objects are equal to the buffer", _program.RunMenu(block, "Compare block[9] with source", "equal to the buffer"));

            // Block 9 is programmed again, without an erase, from a dump whose pages 1, 2, 3 and 6
            // carry seed 7. Verify must report the consecutive pages as one range,
            // page[1]...page[3], and page 6 on its own. It must also clear page 6's status and
            // paint its node red; that node is found through page 10's parent, the block node.
            Dictionary<long, byte[]> changed = Jpnand.Blocks(new[] { 9 }, Jpnand.PageData, 6);
            foreach (int page in new[] { 1, 2, 3, 6 })
                changed[Jpnand.Offset(9, page)] = Jpnand.Pattern(9, page, Jpnand.PageData, 7);
            Program(block, DumpFile("block9-changed.jpnand", Jpnand.Offset(9, 0), changed));
            string report = _program.RunMenu(block, "Verify the accuracy of the Program");
            Assert.Contains("The Program operation was performed with errors", report);
            Assert.Contains("page[1]...page[3] uncorrect", report);
            Assert.Contains("page[6] uncorrect", report);
            Assert.False(block.Page(6).status);
            Assert.Equal(System.Drawing.Color.Red, _program.Ui(() => page10.Parent.Nodes[6].ForeColor));

            _program.RunMenu(block, "Erase");
            Assert.Contains("all values is 0xFF", _program.RunMenu(block, "Compare block[9] with 0xFF", "0xFF)"));

            // VerifyBySR is unchecked in finally so that later erases in other tests don't verify
            // by the status register.
            Operation erase = _program.Chip.GetEraseOperation();
            erase.optBox.CheckOption(typeof(UILib.VerifyBySR));
            try
            {
                string log = _program.RunMenu(block, "Erase");
                Assert.Contains("(with verify by status register)", log);
                Assert.Contains("The Erase operation was successful", log);
            }
            finally
            {
                erase.optBox.UnCheckOption(typeof(UILib.VerifyBySR));
            }
        }

        [Fact]
        public void J13_CompareWithSourceAfterProgrammingAConvertedBinWithoutSpare()
        {
            Chip chip = ChipWithBadBlocks();
            // The bin holds pages 4·Pages to 7·Pages−1, that is blocks 4–6 with data and spare.
            // With UseSpareArea unchecked, only the data is programmed, and compare with source
            // must still report equal.
            string bin = ConvertedBin("blocks4-6.bin", Enumerable.Range(4 * Jpnand.Pages, 3 * Jpnand.Pages));
            _program.Click(_program.Form.quickEraseAll_button);
            chip.GetProgrammOperation().optBox.UnCheckOption(typeof(UILib.UseSpareArea));
            _program.AnswerFile(Path.ChangeExtension(bin, "jpnand"));
            _program.Click(_program.Form.quickProgramAll_button);
            Assert.Contains("Verified objects are equal to the buffer", _program.RunMenu(chip, "Compare EVL64M08 with source", "equal to the buffer"));
        }

        [Fact]
        public void J14_HexViewShowsTheReadPages()
        {
            // Bad block 5 is read and the viewer is scrolled near the bottom of the read data,
            // where its start page must be page 1. Selecting a read page hides the no-data label,
            // while selecting a page of unread block 6 shows it.
            Block block = ChipBlock(5);
            _program.RunMenu(block, "Read");
            myByteViewer viewer = _program.Ui(() => ProgramFixture.AllControls(_program.Find<Panel>("dataViewer_panel")).OfType<myByteViewer>().Single());
            VScrollBar scrollBar = _program.Ui(() => viewer.Controls.OfType<VScrollBar>().Single());
            _program.Ui(() => scrollBar.Value = scrollBar.Maximum - 14);
            Assert.Same(block.Page(1), viewer.StartPage);
            Label noData = _program.Ui(() => ProgramFixture.AllControls(_program.Find<Panel>("dataViewer_panel")).OfType<Label>().Single());
            TreeView tree = Chip.chipprovider.chipView;

            _program.Ui(() => tree.SelectedNode = _program.Node(block.Page(0)));
            Assert.False(_program.Ui(() => noData.Visible));
            _program.Ui(() => tree.SelectedNode = _program.Node(ChipBlock(6).Page(0)));
            Assert.True(_program.Ui(() => noData.Visible));
        }

        [Fact]
        public void J15_RegisterSaveWritesItsBytes()
        {
            // The saved register file must be a .bin holding exactly the bytes in AdapterId.
            Register id = ChipRegister("Id Register");
            _program.RunMenu(id, "Read");
            string log = _program.RunMenu(id, "Save", "saved to");
            string file = ProgramFixture.FileIn(log, "saved to ");
            Assert.EndsWith(".bin", file);
            Assert.Equal(AdapterId, IOFile.ReadAllBytes(file));
        }

        /// <summary>Writes a .bin of the whole chip with pattern data (data and spare) in the pages and converts it to .jpnand as the tree menu does.</summary>
        private string ConvertedBin(string name, IEnumerable<int> pages)
        {
            // The image covers the whole chip as full pages (data plus spare), all 0xFF. Page
            // index p is filled with the pattern of block p / Pages, page p % Pages, at byte p ·
            // PageFull, so index 4·Pages+3 is block 4, page 3.
            string bin = Path.Combine(_program.WorkFolder, name);
            byte[] image = Enumerable.Repeat((byte)0xFF, Jpnand.BlockCount * Jpnand.Pages * Jpnand.PageFull).ToArray();
            foreach (int page in pages)
                Jpnand.Pattern(page / Jpnand.Pages, page % Jpnand.Pages, Jpnand.PageFull).CopyTo(image, page * Jpnand.PageFull);
            IOFile.WriteAllBytes(bin, image);
            _program.AnswerFile(bin);
            _program.RunMenu(_program.Chip, "Convert *.bin to *.jpnand", "OK");
            return bin;
        }

        [Fact]
        public void J16_ConvertBinToJpnandAndBack()
        {
            _program.EnsureChip();
            // Every fifth page of the first three blocks is filled. The converted dump must use
            // the full page size as its portion and hold records for exactly those pages, keyed by
            // page · PageFull, with none for the all-0xFF pages.
            string bin = ConvertedBin("image.bin", Enumerable.Range(0, 3 * Jpnand.Pages).Where(x => x % 5 == 0));
            byte[] image = IOFile.ReadAllBytes(bin);
            long start, portion;
            Dictionary<long, byte[]> records = Jpnand.Read(Path.ChangeExtension(bin, "jpnand"), out start, out portion);
            Assert.Equal(Jpnand.PageFull, portion);
            Assert.Equal(Enumerable.Range(0, 3 * Jpnand.Pages).Where(x => x % 5 == 0).Select(x => (long)x * Jpnand.PageFull), records.Keys);

            // The bin is deleted before converting back, so the equality check proves the bytes
            // were rebuilt from the jpnand alone.
            IOFile.Delete(bin);
            _program.AnswerFile(Path.ChangeExtension(bin, "jpnand"));
            _program.RunMenu(_program.Chip, "Convert *.jpnand to *.bin", "OK");
            Assert.Equal(image, IOFile.ReadAllBytes(bin));

            // A 1000-byte bin doesn't match the chip size and is refused.
            string small = Path.Combine(_program.WorkFolder, "small.bin");
            IOFile.WriteAllBytes(small, new byte[1000]);
            _program.AnswerFile(small);
            Assert.Contains("The file size does not match the size of the chip", _program.RunMenu(_program.Chip, "Convert *.bin to *.jpnand", "size"));
        }

        [Fact]
        public void R06_SkipAndSliceRemapTables()
        {
            Chip chip = ChipWithBadBlocks();
            var table = _program.BadBlocks.badBlocksTable;
            MemoryArea memory = chip.Lun(0).MemoryArea(0);
            try
            {
                // With every page checked, skip unchecks only the bad blocks' pages: 22 is
                // unchecked, 23 is not.
                chip.Check();
                new SkipBB().ChangeCheckedBloks(table);
                Assert.False(memory.Block(22).Page(3).check);
                Assert.True(memory.Block(23).Page(3).check);

                chip.UnCheck();
                // After slicing blocks 0–59, chip blocks up to 62 are checked while bad block 5
                // and block 63 are not. ReMap returns the dump page for a chip page: 6→5, 23→21,
                // 42→39.
                for (int block = 0; block < 60; block++)
                    memory.Block(block).Check();
                var slice = new SliceBB();
                slice.ChangeCheckedBloks(table);
                Assert.False(memory.Block(5).Page(0).check);
                Assert.True(memory.Block(62).Page(0).check);
                Assert.False(memory.Block(63).Page(0).check);
                Assert.Same(memory.Block(5).Page(1), slice.ReMap(memory.Block(6).Page(1)));
                Assert.Same(memory.Block(21).Page(0), slice.ReMap(memory.Block(23).Page(0)));
                Assert.Same(memory.Block(39).Page(2), slice.ReMap(memory.Block(42).Page(2)));

                // Block 62 alone must be refused, since shifting it past the three bad blocks
                // would land beyond block 63.
                chip.UnCheck();
                memory.Block(62).Check();
                Assert.Throws<OperationCanceledException>(() => new SliceBB().ChangeCheckedBloks(table));
            }
            finally
            {
                chip.UnCheck();
            }
        }

        [Fact]
        public void R07_DumpReaderSeeksOverGapsBothWays()
        {
            ChipWithBadBlocks();
            Block block = ChipBlock(11);
            _program.RunMenu(block, "Erase");
            // Only pages 0, 2 and 5 of block 11 are in the dump, so the read-back data has gaps.
            var pages = new[] { 0, 2, 5 }.ToDictionary(x => Jpnand.Offset(11, x), x => Jpnand.Pattern(11, x, Jpnand.PageData, 8));
            Program(block, DumpFile("block11-gaps.jpnand", Jpnand.Offset(11, 0), pages));
            ReadBack(block);

            DataProvider data = Chip.chipprovider.dataProvider;
            data.PrepaireOldDataToVerified(_program.Chip.GetReadOperation());
            try
            {
                // Pages are asked for in the order 5, 2, 1, 6, 0, so the reader must move both
                // forward and back across gaps. Pages without a record come back as 0xFF.
                Func<int, byte[]> page = x => data.GetData(block.Page(x)).Take(Jpnand.PageData).ToArray();
                Assert.Equal(Jpnand.Pattern(11, 5, Jpnand.PageData, 8), page(5));
                Assert.Equal(Jpnand.Pattern(11, 2, Jpnand.PageData, 8), page(2));
                Assert.True(page(1).All(x => x == 0xFF));
                Assert.True(page(6).All(x => x == 0xFF));
                Assert.Equal(Jpnand.Pattern(11, 0, Jpnand.PageData, 8), page(0));
            }
            finally
            {
                // EndOperation runs in finally so the data provider isn't left inside the verify
                // that was prepared.
                data.EndOperation();
            }
        }
    }
}
