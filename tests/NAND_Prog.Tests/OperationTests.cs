/*
 * End-to-end tests that drive the running program through the _program fixture, as a person would:
 * they click buttons and tree-menu items, queue handlers that answer modal dialogs, and wait for
 * log text after a recorded log position. They also check register contents and the .jpnand dumps
 * that reads save. Most tests first call EnsureChip so that EVL64M08 is loaded. Some change shared
 * state, namely the catalogue file, the adapter plug file and the auto-name checkbox, and they put
 * it back in finally blocks so that later tests start from the same state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace NAND_Prog.Tests
{
    public partial class ProgramTests
    {
        /// <summary>
        /// The five ID bytes the tests expect the simulated adapter to report.
        /// </summary>
        private static readonly byte[] AdapterId = { 0x2C, 0x73, 0x80, 0x15, 0x50 };

        private Register ChipRegister(string name)
        {
            // Looks the register up by name among the direct sub-parts of LUN 0 of the loaded
            // chip; First throws if no register has that name.
            return _program.EnsureChip().Lun(0).GetSubPart().OfType<Register>().First(x => x.name == name);
        }

        [Fact]
        public void J04_DetectLoadsOneHitOpensSeveralAndAddsAnOnfiChip()
        {
            string catalogue = Path.Combine(_program.DataFolder, "catalogue.json");
            string original = File.ReadAllText(catalogue);
            Button detect = _program.Form.chipDetect_button;
            try
            {
                string log = _program.Click(detect, "Operation completed");
                Assert.Contains("Ok . ID = 2C-73-80-15-50", log);
                Assert.Contains("Detect EVL64M08", log);

                // Gives the other catalogue entry the adapter's ID, so Detect finds two matches
                // and lists them instead of loading one.
                File.WriteAllText(catalogue, original.Replace("2C75801550", "2C73801550"));
                _program.Click(detect, "chip(s) found");
                Assert.Contains("EVL128M08", _program.SearchHits());
                Assert.Contains("EVL64M08", _program.SearchHits());

                // Changes the adapter's ID in the catalogue so that no entry matches it, which
                // makes Detect offer to create a new chip.
                File.WriteAllText(catalogue, original.Replace("2C73801550", "9873801550"));
                // The assignment inside the comparison sets the box's result as a side effect, and
                // the comparison then returns true, so the handler counts as having answered.
                _program.Answer(form => form is Deployers.ChipMaker.MyMessageBox && (form.DialogResult = DialogResult.Cancel) == DialogResult.Cancel);
                Assert.Contains("Create new chip is canceled", _program.Click(detect, "canceled"));

                _program.Answer(form => form is Deployers.ChipMaker.MyMessageBox && (form.DialogResult = DialogResult.OK) == DialogResult.OK);
                // Creating and detecting the chip ends with either of these texts, so waiting on
                // both avoids a timeout if the operation fails.
                log = _program.Click(detect, "After 5 minutes", "Error");
                Assert.Contains("Detect ONFY compliant chip", log);
                Assert.Contains("SIM64M08", _program.Search("SIM64M08"));
                Assert.Equal(new[] { "SIM64M08" }, _program.SearchHits());
            }
            finally
            {
                // Restores the catalogue even when an assertion fails, so later detections and
                // searches see the original entries.
                File.WriteAllText(catalogue, original);
            }
        }

        [Fact]
        public void J06_TreeMenuRunsTheOperationsOfEveryPart()
        {
            Chip chip = _program.EnsureChip();
            Assert.Contains("EVL64M08 - Reset", _program.RunMenu(chip, "Reset"));

            Register id = ChipRegister("Id Register");
            Assert.Contains("Id Register - Read", _program.RunMenu(id, "Read"));
            Assert.Equal(AdapterId, id.GetContent());

            string info = null;
            _program.Answer(form =>
            {
                if (!form.GetType().Name.Contains("MessageBox"))
                    return false;
                // Scans the box's private string fields for the one holding "Content" and takes
                // the text shown in the Info box that way.
                info = form.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                    .Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(form)).FirstOrDefault(x => x != null && x.Contains("Content"));
                form.DialogResult = DialogResult.OK;
                return true;
            });
            _program.ClickMenu(id, "Info");
            // The handler runs on the UI timer, not on this thread, so the test polls for up to
            // 100 × 100 ms = 10 s.
            for (int i = 0; i < 100 && info == null; i++)
                Thread.Sleep(100);
            Assert.Contains("Content = 2C 73 80 15 50", info);

            Register status = ChipRegister("Status Register");
            _program.RunMenu(status, "Read");
            Assert.Equal(new byte[] { 0xE0 }, status.GetContent());

            Block block = chip.Lun(0).MemoryArea(0).Block(1);
            // A page read reports the file it saves to, and a block read logs the block's name
            // with the operation.
            Assert.Contains("save to", _program.RunMenu(block.Page(2), "Read"));
            Assert.Contains("block[1] - Read", _program.RunMenu(block, "Read"));
        }

        [Fact]
        public void J07_QuickButtonsResetAndReadAll()
        {
            _program.EnsureChip();
            Assert.Contains("EVL64M08 - Reset", _program.Click(_program.Form.quickReset_button));

            // Recording the log length first lets the test inspect only the text written by this
            // read.
            int from = _program.LogLength;
            _program.UiWait(() => Chip.chipprovider.DoReadAll());
            string log = _program.Log.Substring(from);
            Assert.Contains("EVL64M08 - Read", log);
            Assert.Contains("Operation completed", log);
            long start, portion;
            Dictionary<long, byte[]> records = Jpnand.Read(ProgramFixture.FileIn(log, "save to "), out start, out portion);
            Assert.Equal(0, start);
            // Each record must start on a page boundary (a multiple of 2112), hold exactly portion
            // bytes and contain at least one byte that is not 0xFF.
            Assert.All(records, x => Assert.True(x.Key % Jpnand.PageFull == 0 && x.Value.Length == portion && x.Value.Any(b => b != 0xFF)));
        }

        [Fact]
        public void J08_ReadSavesAJpnandWhereTheSaveDialogSays()
        {
            Block badBlock = _program.EnsureChip().Lun(0).MemoryArea(0).Block(5);
            var autoName = _program.Find<CheckBox>("DataProvider_autoNameTargetFile_checkBox");
            string path = Path.Combine(_program.WorkFolder, "block5.jpnand");
            Operation read = _program.Chip.GetReadOperation();
            try
            {
                // With auto-naming off, the read asks for a file through the save dialog, and the
                // handler queued by AnswerFile fills it in with path.
                _program.Ui(() => autoName.Checked = false);
                Assert.False(Chip.chipprovider.dataProvider.autoFileName);
                // With the spare area on, each record is a full 2112-byte page, as the portion
                // assertion below expects.
                read.optBox.CheckOption(typeof(UILib.UseSpareArea));
                _program.AnswerFile(path);
                _program.RunMenu(badBlock, "Read");
            }
            finally
            {
                _program.Ui(() => autoName.Checked = true);
            }

            long start, portion;
            Dictionary<long, byte[]> records = Jpnand.Read(path, out start, out portion);
            Assert.Equal(Jpnand.Offset(5, 0), start);
            Assert.Equal(Jpnand.PageFull, portion);
            // Reading block 5 is expected to save only its first page.
            Assert.Equal(new[] { Jpnand.Offset(5, 0) }, records.Keys.ToArray());
            byte[] page = records[Jpnand.Offset(5, 0)];
            // The first spare byte (index 2048) must be 0x00 and every one of the other 2111 bytes
            // must be 0xFF.
            Assert.Equal(0x00, page[Jpnand.PageData]);
            Assert.Equal(Jpnand.PageFull - 1, page.Count(x => x == 0xFF));
        }

        [Fact]
        public void J17_CancelStopsTheOperationAndAsksToUnplug()
        {
            _program.EnsureChip();
            int from = _program.LogLength;
            // BeginInvoke keeps the test thread free to watch the log while Read All runs on the
            // UI thread.
            _program.Form.BeginInvoke((Action)(() => _program.Form.quickReadAll_button.PerformClick()));
            string dump = ProgramFixture.FileIn(_program.WaitLog("save to ", from), "save to ");
            // Lets the read get under way before cancelling.
            Thread.Sleep(1000);
            // The cancel window is expected to hold exactly one button; Single throws otherwise.
            _program.Ui(() => ProgramFixture.AllControls(Application.OpenForms.OfType<Utility.UI.OperationCancel>().Single())
                .OfType<Button>().Single().PerformClick());
            _program.WaitLog("Unplug the NAND-Flash adapter", from);
            try
            {
                _program.Plug(false);
                _program.WaitLog("- removed", from);
                _program.WaitLog("Operation is canceled", from);
            }
            finally
            {
                // Plugs the adapter back in even on failure, so later tests still have it.
                _program.Plug(true);
            }
            _program.WaitLog("- connected", from);
            // After reconnecting, the program runs another operation, and the test waits for its
            // completion after the last "- connected" line.
            _program.WaitLog("Operation completed", _program.Log.LastIndexOf("- connected"));
            // A cancelled read leaves no dump behind.
            Assert.False(File.Exists(dump));
        }

        [Fact]
        public void J18_PlugOutAndInResetsTheChip()
        {
            _program.EnsureChip();
            int from = _program.LogLength;
            try
            {
                _program.Plug(false);
                _program.WaitLog("EvnoLio NAND-Flash adapter (simulated) - removed", from);
                // While the adapter is unplugged, both Detect and Reset must report that the
                // interface is not connected.
                Assert.Contains("NAND-Flash interface is not connected", _program.Click(_program.Form.chipDetect_button, "not connected"));
                Assert.Contains("NAND-Flash interface is not connected", _program.Click(_program.Form.quickReset_button, "not connected"));
            }
            finally
            {
                _program.Plug(true);
            }
            _program.WaitLog("- connected", from);
            // Reconnecting is expected to reset the loaded chip on its own.
            Assert.Contains("EVL64M08 - Reset", _program.WaitLog("Operation completed", _program.Log.LastIndexOf("- connected")));
        }

        /// <summary>Runs the operation from the tree menu and gives the options its box offered.</summary>
        private string[] OfferedOptions(ChipPart part, string operation)
        {
            // Filled in by the handler on the UI thread before RunMenu returns, because the box
            // must be run before the operation can finish.
            string[] offered = null;
            _program.Answer(form =>
            {
                var box = form as OptionBox;
                if (box == null)
                    return false;
                // Records the class names of the visible check boxes, which name the option types
                // offered.
                offered = ProgramFixture.AllControls(box).OfType<CheckBox>().Where(x => x.Visible).Select(x => x.GetType().Name).ToArray();
                // Clicks Run so the operation goes on and RunMenu's log wait can end.
                box.runButton.PerformClick();
                return true;
            });
            _program.RunMenu(part, operation);
            return offered;
        }

        [Fact]
        public void R08_EachOperationOffersTheOptionsThatApplyToIt()
        {
            Block block = ChipBlock(12);
            // Erase offers two options, a page read offers only the spare area, and the ID read
            // and Reset offer none.
            Assert.Equal(new[] { "VerifyBySR", "IgnoreBadStatus" }, OfferedOptions(block, "Erase"));
            Assert.Equal(new[] { "UseSpareArea" }, OfferedOptions(block.Page(0), "Read"));
            Assert.Empty(OfferedOptions(ChipRegister("Id Register"), "Read"));
            Assert.Empty(OfferedOptions(_program.Chip, "Reset"));
        }

        private class TestRead : AbstractRead
        {
            public TestRead(params Instruction[] steps)
            {
                name = "Read";
                based = typeof(Register);
                // The instructions run in the order they are passed.
                chainInstructions.AddRange(steps);
            }
        }

        private static ReadData ReadInto(byte[] place)
        {
            return new ReadData
            {
                Implementation = part =>
                {
                    // Asks for exactly as many input cycles as place has bytes and reads the data
                    // straight into place.
                    var mg = new DataMG { direction = Direction.In, numberOfCycles = place.Length };
                    mg.SetDataPlace(place);
                    return mg;
                }
            };
        }

        private static WriteCommand Command(byte command)
        {
            // The implementation takes the command byte and cycle count from the instruction
            // instead of capturing them.
            return new WriteCommand { command = command, Implementation = (c, n) => new CommandMG { numberOfCycles = n, command = c } };
        }

        [Fact]
        public void R05_TransportSendsInOrderGivesExactCountsAndCancels()
        {
            _program.EnsureChip();
            byte[] id = new byte[7];
            byte[] status = new byte[1];
            // Sends a command and one address cycle, reads seven bytes, then sends a second
            // command and reads one byte, which checks both order and exact counts.
            var operation = new TestRead(
                Command(0x90),
                new WriteAddress { Implementation = (a, n, part) => new AddressMG { numberOfCycles = n, address = 0 } },
                ReadInto(id),
                Command(0x70),
                ReadInto(status));
            // A standalone register whose parent is LUN 0, not a part of the loaded chip's tree.
            var register = new Register(0, 1, new List<Operation>()) { parent = new LUN { id = 0 } };

            // The token is never cancelled, so the session only ends when endsession is set
            // afterwards.
            NANDProgDevice.Instance.StartSession(new CancellationTokenSource().Token);
            // Runs the operation on a pool thread and blocks until it finishes.
            Task.Run(() => register.confMG.Run(operation)).Wait();
            NANDProgDevice.Instance.usbGate.endsession = true;
            // Seven bytes are expected: the five ID bytes followed by the first two of them again.
            Assert.Equal(AdapterId.Concat(AdapterId.Take(2)), id);
            Assert.Equal(new byte[] { 0xE0 }, status);

            var cancel = new CancellationTokenSource();
            NANDProgDevice.Instance.StartSession(cancel.Token);
            // Cancelling the token before Run makes the transport throw instead of sending
            // anything.
            cancel.Cancel();
            Assert.Throws<OperationCanceledException>(() => register.confMG.Run(operation));
        }
    }
}
