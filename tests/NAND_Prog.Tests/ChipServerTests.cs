/*
 * The tests drive the running program's UI and its chip-server client. One signs out and back in
 * and checks that the user flag, the saved token, the tabs and the e-mail label all follow. The
 * others search the chip database, load chips into the tree and compare a downloaded part with the
 * server's copy, check the message shown while the server is stopped, and add new chips under a
 * daily limit. Each test that changes shared state (signed-in account, running server, server
 * authority) restores it in finally, so later tests in the partial class run signed in as the
 * fixture account against a live server.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NAND_Prog.Tests
{
    public partial class ProgramTests
    {
        [Fact]
        public void J02_SignInAnswerIsKeptAndLogOutClearsIt()
        {
            User.User user = _program.Form.user;
            var strip = _program.Find<ToolStrip>("toolStrip1");
            var tabs = _program.Find<TabControl>("tabControl");
            try
            {
                // The log length is taken before the click so that WaitLog only accepts a "You
                // must be logged in" entry written after it, not an older one.
                int from = _program.LogLength;
                _program.Ui(() => ((ToolStripSplitButton)strip.Items["buttUser"]).DropDownItems["menuLogOut"].PerformClick());
                _program.WaitLog("You must be logged in", from);
                Assert.False(user.login);
                Assert.True(string.IsNullOrWhiteSpace(Properties.Settings.Default.accessToken));
                Assert.False(_program.Ui(() => tabs.Enabled));
                Assert.Equal(string.Empty, _program.Ui(() => strip.Items["labelEmail"].Text));

                // The second account's sign-in answer is kept, then authority is reloaded and the
                // app reopened by hand, so the asserts show that the kept answer alone drives
                // login, the tabs and the label.
                _program.KeepToken(_program.SignIn("second@evnolio.test"));
                _program.Ui(() =>
                {
                    user.provider.LoadUserAuthority();
                    user.provider.DoOpenApp(strip);
                });
                Assert.True(user.login);
                Assert.True(_program.Ui(() => tabs.Enabled));
                Assert.Equal("second@evnolio.test", _program.Ui(() => strip.Items["labelEmail"].Text));
            }
            finally
            {
                // The fixture account is signed back in even if an assert failed, because every
                // later test expects it.
                _program.KeepToken(_program.SignIn(ProgramFixture.Email));
                _program.Ui(() => user.provider.LoadUserAuthority());
            }
        }

        [Fact]
        public void J03_SearchLoadsTheChipAndItsPartsIntoTheTree()
        {
            // A 300000-byte file of zeros stands where this part is kept; the last assert shows
            // that after a chip load the file holds exactly the server's bytes.
            string part = System.IO.Path.Combine(_program.WorkFolder, "ChipPart", "ReadStatus_70h.dll");
            System.IO.File.WriteAllBytes(part, new byte[300000]);
            Assert.Contains("1 chip(s) found", _program.Search("EVL64"));
            Assert.Equal(new[] { "EVL64M08" }, _program.SearchHits());
            Assert.Contains("No chip found", _program.Search("NO-SUCH-CHIP"));
            Assert.Contains("400", _program.Search(""));

            // The tree is checked twice: once after clicking a search hit (128 blocks) and once
            // after LoadChip (64 blocks).
            _program.Search("EVL");
            Assert.Contains("EVL128M08", _program.SearchHits());
            _program.ClickChipName("EVL128M08");
            AssertTree("EVL128M08", 128);

            _program.LoadChip("EVL64M08");
            AssertTree("EVL64M08", 64);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(_program.WorkFolder, "ChipPart", "PageRead_00h_30h.dll")));
            using (var client = new System.Net.WebClient())
                Assert.Equal(client.DownloadData(_program.ServerUrl + "/chip/getDependency/ReadStatus_70h"), System.IO.File.ReadAllBytes(part));
        }

        /// <summary>
        /// The top node must start with the chip name and its first child with CE0. The four LUN
        /// children are compared by the text before the first double space, so any extra text after
        /// it is ignored. The block count is read from the node of page 63 in the last block: its
        /// parent is a block node, and that block's parent lists every block. For EVL64M08 this is
        /// block 63, with 64 siblings and 64 pages.
        /// </summary>
        private void AssertTree(string chipName, int blocks)
        {
            Chip chip = _program.Chip;
            TreeView tree = Chip.chipprovider.chipView;
            Assert.StartsWith(chipName, _program.Ui(() => tree.Nodes[0].Text));
            TreeNode lun = _program.Ui(() => tree.Nodes[0].Nodes[0]);
            Assert.StartsWith("CE0", _program.Ui(() => lun.Text));
            Assert.Equal(new[] { "Id Register", "Parameter Page", "Status Register", "Main memory array" },
                _program.Ui(() => lun.Nodes.Cast<TreeNode>().Select(x => x.Text.Split(new[] { "  " }, StringSplitOptions.None)[0].Trim()).ToArray()));
            MemoryArea memory = chip.Lun(0).MemoryArea(0);
            TreeNode block = _program.Node(memory.Block(blocks - 1).Page(63)).Parent;
            Assert.Equal(blocks, _program.Ui(() => block.Parent.Nodes.Count));
            Assert.Equal(64, _program.Ui(() => block.Nodes.Count));
        }

        [Fact]
        public void J03_ServerDownGivesItsMessage()
        {
            // The finally block restarts the server even if the assert fails, and the last line
            // proves that search works again.
            _program.StopServer();
            try
            {
                string log = _program.Search("EVL");
                Assert.Contains("Error:", log);
            }
            finally
            {
                _program.StartServer();
            }
            Assert.Contains("chip(s) found", _program.Search("EVL"));
        }

        [Fact]
        public void J05_NewChipsAreAddedUpToThreeADayBySignedInUsers()
        {
            JObject author = _program.SignIn("creator@evnolio.test");
            string description = new JObject
            {
                ["devManuf"] = "EVNOLIO", ["name"] = "x", ["id"] = "2C73801550", ["width"] = "x8", ["bytesPP"] = 2048,
                ["spareBytesPP"] = 64, ["pagesPB"] = 64, ["bloksPLUN"] = 64, ["LUNs"] = 1, ["colAdrCycles"] = 2,
                ["rowAdrCycles"] = 3, ["vcc"] = 3.3, ["EccBits"] = 1
            }.ToString();
            // AddNewChipToDB runs on a pool task and the test blocks on GetAwaiter().GetResult().
            // That call rethrows the task's own exception rather than an AggregateException, so
            // ThrowsAny sees the server's message.
            Func<string, string> add = name => Task.Run(() => ChipServer.Instance.AddNewChipToDB(name, description, "EVL64M08")).GetAwaiter().GetResult();
            try
            {
                ChipServer.Instance.SetUserAuthority((string)author["accessToken"]);
                JObject created = JObject.Parse(add("NEWCHIP1"));
                Assert.Contains("NEWCHIP1", (string)created["message"]);
                Assert.Equal("creator@evnolio.test", (string)created["author"]);
                Assert.Contains("/chip/source/", (string)created["source"]);
                // Two more adds succeed, so the fourth add from the same author is the one that
                // must hit the three-per-day message.
                add("NEWCHIP2");
                add("NEWCHIP3");
                var limit = Assert.ThrowsAny<Exception>(() => add("NEWCHIP4"));
                Assert.Contains("no more than 3 chip in one day", limit.Message);

                // With no authority set, the add fails with the server's generic error rather than
                // the limit message.
                ChipServer.Instance.SetUserAuthority(null);
                var signedOut = Assert.ThrowsAny<Exception>(() => add("NEWCHIP5"));
                Assert.Contains("Something went wrong on the server", signedOut.Message);
            }
            finally
            {
                // Authority is reset from the saved settings token so later server calls act as
                // the fixture account.
                ChipServer.Instance.SetUserAuthority(Properties.Settings.Default.accessToken);
            }

            // The chip is found by the name given to AddNewChipToDB, even though its description
            // carries the name "x".
            _program.LoadChip("NEWCHIP1");
            Assert.Equal("NEWCHIP1", _program.Chip.name);
        }
    }
}
