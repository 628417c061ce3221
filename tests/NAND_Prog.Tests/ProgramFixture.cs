using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NAND_Prog.Tests
{
    /// <summary>
    /// The program as a person starts it: the chip-server stand-in on a free loopback port, the user signed in
    /// through the stand-in's sign-in answer, and MainForm running on its own UI thread.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        public const string Email = "tester@evnolio.test";

        public string WorkFolder { get; private set; }
        public string ServerUrl { get; private set; }
        public string DataFolder { get; private set; }
        public MainForm Form { get; private set; }
        public ChipServerStub.Server Server { get; private set; }

        private readonly Queue<Func<Form, bool>> _answers = new Queue<Func<Form, bool>>();

        public ProgramFixture()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            WorkFolder = Path.Combine(Path.GetTempPath(), "NAND_Prog.Tests", Guid.NewGuid().ToString("N"));
            DataFolder = Path.Combine(WorkFolder, "server");
            Directory.CreateDirectory(DataFolder);
            File.Copy(Path.Combine(bin, "catalogue.json"), Path.Combine(DataFolder, "catalogue.json"));

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ServerUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            File.WriteAllText(Path.Combine(WorkFolder, "config.json"), "{ \"server_url\": \"" + ServerUrl + "\" }");
            // Relative file names now resolve in WorkFolder, where config.json was just written
            // and where Plug puts its marker file.
            Environment.CurrentDirectory = WorkFolder;

            StartServer();
            // The token is in the settings before MainForm exists, so the form starts signed in;
            // the assert below checks this.
            KeepToken(SignIn(Email));

            var shown = new ManualResetEventSlim();
            var ui = new Thread(() =>
            {
                Form = new MainForm();
                Form.Shown += (s, e) => shown.Set();
                // A Forms timer ticks on the UI thread, and it keeps ticking while a modal dialog
                // runs its own message loop, so open dialogs get answered.
                var answerer = new System.Windows.Forms.Timer { Interval = 50 };
                answerer.Tick += (s, e) => AnswerDialogs();
                answerer.Start();
                Application.Run(Form);
            });
            // Windows Forms and its common file dialogs need a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the test process alive if the form never closes.
            ui.IsBackground = true;
            ui.Start();
            Assert.True(shown.Wait(30000), "MainForm was not shown");
            Assert.True(Ui(() => Form.user.login), "not signed in");
        }

        /// <summary>The sign-in answer the stand-in gives for the request that ChipServer.StartLogin forwards.</summary>
        public JObject SignIn(string email)
        {
            using (var client = new WebClient())
                return JObject.Parse(client.DownloadString(ServerUrl + "/auth/signin?email=" + Uri.EscapeDataString(email)));
        }

        /// <summary>Keeps the token in the settings as the program does after signing in.</summary>
        public void KeepToken(JObject answer)
        {
            Properties.Settings.Default.accessToken = (string)answer["accessToken"];
            Properties.Settings.Default.email = (string)answer["email"];
            Properties.Settings.Default.Save();
        }

        public T Ui<T>(Func<T> function)
        {
            return (T)Form.Invoke(function);
        }

        public void Ui(Action action)
        {
            Form.Invoke(action);
        }

        /// <summary>Runs an async job of the program on its UI thread and waits for it.</summary>
        public void UiWait(Func<Task> job, int timeout = 120000)
        {
            // The job starts on the UI thread, so its awaits resume there. Only the test thread
            // blocks on it, which leaves the UI thread free to run the job.
            Task task = Ui(job);
            Assert.True(task.Wait(timeout), "the job did not end");
        }

        public string Log
        {
            get { return Ui(() => Form.Controls.Find("logTextBox", true)[0].Text); }
        }

        public int LogLength
        {
            get { return Log.Length; }
        }

        /// <summary>Waits until the log, from position from on, holds the text; returns that part of the log.</summary>
        public string WaitLog(string text, int from)
        {
            // Both the returned text and the search begin at position from; the log must not have
            // been shortened since from was taken.
            return WaitLogAny(from, text);
        }

        /// <summary>The next modal window is answered by this handler (it returns true when it answered).</summary>
        public void Answer(Func<Form, bool> handler)
        {
            // Tests add answers on their own thread and AnswerDialogs takes them on the UI thread,
            // so both lock the queue.
            lock (_answers)
                _answers.Enqueue(handler);
        }

        /// <summary>The next file dialog gets this file name.</summary>
        public void AnswerFile(string path)
        {
            Answer(form =>
            {
                ComboBox fileName = AllControls(form).OfType<ComboBox>().FirstOrDefault(x => x.DropDownStyle == ComboBoxStyle.DropDown);
                Button accept = AllControls(form).OfType<Button>().FirstOrDefault(x => x.Text == "Open" || x.Text == "Save");
                // A handler that returns false stays at the head of the queue and is tried on the
                // next modal window.
                if (!form.GetType().Name.Contains("DialogForm") || fileName == null || accept == null)
                    return false;
                fileName.Text = path;
                accept.PerformClick();
                return true;
            });
        }

        public void AnswerMessage(DialogResult result)
        {
            Answer(form =>
            {
                if (!form.GetType().Name.Contains("MessageBox"))
                    return false;
                // Setting DialogResult on a modal form closes it.
                form.DialogResult = result;
                return true;
            });
        }

        private void AnswerDialogs()
        {
            // A snapshot is needed because answering closes forms, which changes OpenForms during
            // the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Visible || !form.Modal)
                    continue;
                lock (_answers)
                {
                    // Only the head handler is tried, so answers are used strictly in the order
                    // they were queued.
                    if (_answers.Count > 0 && _answers.Peek()(form))
                    {
                        _answers.Dequeue();
                        continue;
                    }
                }
                // An OptionBox that no handler took is run with its current options.
                var optionBox = form as OptionBox;
                if (optionBox != null)
                    optionBox.runButton.PerformClick();
            }
        }

        public T Find<T>(string name) where T : Control
        {
            // The search covers nested controls. It throws if no control has the name, or if the
            // control is not a T.
            return Ui(() => (T)Form.Controls.Find(name, true)[0]);
        }

        /// <summary>Searches the chip server as the search button does; returns the part of the log it wrote.</summary>
        public string Search(string name)
        {
            // The position is taken before the click, so only this search's log lines count.
            int from = LogLength;
            Ui(() =>
            {
                Form.textBoxChipSearch.Text = name;
                Form.btnChipSearch.PerformClick();
            });
            return WaitLogAny(from, "chip(s) found", "No chip found", "Error");
        }

        public string WaitLogAny(int from, params string[] texts)
        {
            // The log is polled every 100 ms for up to 120 s.
            for (int waited = 0; waited < 120000; waited += 100)
            {
                string log = Log.Substring(from);
                if (texts.Any(log.Contains))
                    return log;
                Thread.Sleep(100);
            }
            throw new TimeoutException("None of " + string.Join(", ", texts) + " in the log:" + Environment.NewLine + Log.Substring(from));
        }

        public DataGridView SearchGrid()
        {
            // Exactly one search result window must be open, or Single throws.
            return Ui(() => Application.OpenForms.OfType<Deployers.ChipMaker.searchResult>().Single().Controls.OfType<DataGridView>().Single());
        }

        public List<string> SearchHits()
        {
            DataGridView grid = SearchGrid();
            return Ui(() => grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["ChipName"].Value).ToList());
        }

        /// <summary>Clicks the chip's name in the search results: the chip loads and is reset.</summary>
        public void ClickChipName(string name)
        {
            DataGridView grid = SearchGrid();
            int from = LogLength;
            UiWait(() =>
            {
                int row = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["ChipName"].Value == name).Index;
                // The click handler is called directly; UiWait waits for the Task it returns.
                return ChipMaker.Instance.dataGridView1_CellContentClick(grid, new DataGridViewCellEventArgs(grid.Columns["ChipName"].Index, row));
            });
            // Both waits start from the same position, so the order of the two lines is not
            // checked.
            WaitLog(name + " - Reset", from);
            WaitLog("Operation completed", from);
        }

        public void LoadChip(string name)
        {
            Search(name);
            ClickChipName(name);
        }

        public Chip Chip
        {
            get { return Chip.chipprovider == null ? null : Chip.chipprovider.GetChip(); }
        }

        /// <summary>Loads the adapter's chip unless it is loaded.</summary>
        public Chip EnsureChip()
        {
            // The chip is reloaded only when none is loaded or a different chip is.
            if (Chip == null || Chip.name != "EVL64M08")
                LoadChip("EVL64M08");
            return Chip;
        }

        /// <summary>Expands the tree down to the part, as a person does, and gives its node.</summary>
        public TreeNode Node(ChipPart part)
        {
            return Ui(() =>
            {
                var path = new List<ChipPart>();
                // The parent chain is walked up to the root, and Insert(0) puts the root first.
                for (ChipPart p = part; p != null; p = p.parent)
                    path.Insert(0, p);
                // Only ancestors are expanded; the part's own node stays as it was.
                foreach (ChipPart p in path.Take(path.Count - 1))
                    if (p.Tag != null)
                        p.Tag.Expand();
                return part.Tag;
            });
        }

        /// <summary>Right-clicks the part in the tree and clicks the item of its menu; returns the log from there.</summary>
        public int ClickMenu(ChipPart part, string item)
        {
            // The main window takes no input while a modal dialog is open.
            WaitNoDialog();
            TreeNode node = Node(part);
            int from = LogLength;
            // BeginInvoke returns at once, so the log can be polled while the click and any dialog
            // it opens are still running.
            Form.BeginInvoke((Action)(() =>
            {
                TreeView tree = Chip.chipprovider.chipView;
                // OnNodeMouseClick is protected. Calling it raises NodeMouseClick as a real right
                // click on the node would, before the menu items are looked up.
                typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Right, 1, 0, 0) });
                ToolStripItem menuItem = tree.ContextMenuStrip.Items.Cast<ToolStripItem>().First(x => x.Text == item);
                tree.ContextMenuStrip.Close();
                menuItem.PerformClick();
            }));
            return from;
        }

        public string RunMenu(ChipPart part, string item, string end = "Operation completed")
        {
            int from = ClickMenu(part, item);
            return WaitLogAny(from, end, "Operation is canceled", "canceled");
        }

        public string Click(Button button, params string[] ends)
        {
            WaitNoDialog();
            int from = LogLength;
            Form.BeginInvoke((Action)(() => button.PerformClick()));
            return WaitLogAny(from, ends.Length > 0 ? ends : new[] { "Operation completed", "Operation canceled", "Operation is canceled" });
        }

        public BadBlockProvider BadBlocks
        {
            get { return Chip.chipprovider.badBlockProvider; }
        }

        public void InitBadBlocks()
        {
            UiWait(() => BadBlocks.InitialInvalidBlocksEventHandler(null, EventArgs.Empty));
        }

        /// <summary>The file named in the log after the words (as "save to" or "saved to").</summary>
        public static string FileIn(string log, string words)
        {
            // Index [1] is the text after the first occurrence of words, cut at the line end, and
            // it throws if words is absent. For "saved to C:\a.bin\nOperation completed" and
            // "saved to" the result is "C:\a.bin".
            return log.Split(new[] { words }, StringSplitOptions.None)[1].Split('\n')[0].Trim();
        }

        /// <summary>A click on the main window waits until the last dialog is answered: the window takes none before.</summary>
        private void WaitNoDialog()
        {
            // After 30 s the method goes on even if a dialog is still open.
            for (int waited = 0; waited < 30000 && Ui(() => Application.OpenForms.Cast<Form>().Any(x => x.Modal && x.Visible)); waited += 100)
                Thread.Sleep(100);
        }

        /// <summary>
        /// The walk is depth-first with parents before their children.
        /// </summary>
        public static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        /// <summary>The chip server goes down (stopped) and comes back.</summary>
        public void StopServer()
        {
            Server.Stop();
        }

        public void StartServer()
        {
            Server = new ChipServerStub.Server(ServerUrl, DataFolder, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins"));
            Server.Start();
        }

        /// <summary>Plugs the adapter out or in, as the CyUSB stand-in reads it.</summary>
        public void Plug(bool plugged)
        {
            string file = Path.Combine(WorkFolder, "adapter.unplugged");
            // A marker file means unplugged; File.Delete does not throw when the file is already
            // gone.
            if (plugged)
                File.Delete(file);
            else
                File.WriteAllText(file, string.Empty);
        }

        public void Dispose()
        {
            try
            {
                // Invoke can throw if the form or its UI thread is already gone; the error is
                // ignored so the server still stops.
                Ui(() => Form.Close());
            }
            catch (Exception)
            {
            }
            Server.Stop();
        }
    }

    /// <summary>
    /// All tests in the collection share one running program, so a chip or dialog left by one test
    /// is seen by the next.
    /// </summary>
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
