/*
 * Runs the main window of a NAND flash programmer. On Load it points LogHelper at the window's log
 * box, progress bar and status labels, initializes the device and clears leftover temp folders. On
 * Shown it reads config.json, starts the chip server and chip maker, then runs the login check. A
 * chip provider is handed in through chip_provider, and EmployersBinding then wires the bad-block,
 * file-manager and save-folder controls to it; the tab control holding them stays disabled until
 * that call. The quick-operation buttons check the device and the selected chip before awaiting
 * the chip operation, closing the form disposes the provider, and failures become log messages.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.IO;
using NAND_Prog.User;
using System.Diagnostics;
using CyUSB;

namespace NAND_Prog
{
    public partial class MainForm : Form
    {
        ChipMaker _maker;

        /// <summary>
        /// Set through chip_provider; EmployersBinding and all the lambdas it binds read this
        /// field, so the setter has to run before EmployersBinding.
        /// </summary>
        ChipProvider _chip_provider;

        public ChipProvider chip_provider
        {
            set
            {
                _chip_provider = value;
            }
            get
            {
                return _chip_provider;
            }
        }

        User.User _user;
        /// <summary>
        /// Guard flags for EmployersBinding: each lambda reads _chip_provider when it fires, not
        /// when it is bound, so one subscription serves every later chip, and binding again would
        /// make one click act twice.
        /// </summary>
        bool _bbHandlersBound;
        bool _dpHandlersBound;

        /// <summary>
        /// Null until MainForm_Shown has created the user, and stays null if reading the config
        /// fails first.
        /// </summary>
        public User.User user
        {
            get
            {
                return _user;
            }
        }

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads config.json from the process's current working directory, not the executable's
        /// folder, and expects a flat JSON object of string keys and string values. A missing file
        /// becomes a plain Exception whose message MainForm_Shown logs; a malformed file throws the
        /// serializer's own exception unchanged.
        /// </summary>
        Dictionary<string, string> GetConfig()
        {
            try
            {
                string jsonString = File.ReadAllText(Path.Combine(Directory.GetCurrentDirectory(), "config.json"));

                JavaScriptSerializer serializer = new JavaScriptSerializer();
                return serializer.Deserialize<Dictionary<String, String>>(jsonString);
            }
            catch (FileNotFoundException)
            {
                throw new Exception("No find config file");
            }
        }

       /// <summary>
       /// Called once per chip provider: enables the file manager, bad block and verify tabs, then
       /// binds them to _chip_provider. The bad-block part sits in a try, so any failure inside it,
       /// including the deliberate throw below, only disables the bad-block tab while the
       /// data-provider binding further down still runs.
       /// </summary>
       public void EmployersBinding()
        {
            ToolTip tooltip = new System.Windows.Forms.ToolTip();
            Deployers_tabControl.Enabled = true;
            badBlock_skipRemap_radioButton.Checked = true; // a new chip's bad-block provider starts with the skip remapper

            try
            {
                // An inactive bad-block provider is signalled by throwing, which jumps straight to
                // the catch that disables the bad-block tab.
                if (!Chip.chipprovider.badBlockProvider.Activ()) throw new Exception();
                //доступ к модификации настроек bad block провайдера
                Deployers_tabControl.TabPages["badBlockProvider_tabPage"].Enabled = true;
                
                // Биндинг и настройка таблицы bad блоков на чипе
                BindingSource bs = new BindingSource();// src
                bs.DataSource = _chip_provider.badBlockProvider.badBlocksTable;
                // Bindings and columns are cleared first because this runs again for each new
                // chip, and the grid would otherwise keep the previous chip's column.
                badBlocks_dataGridView.DataBindings.Clear();
                badBlocks_dataGridView.Columns.Clear();
                badBlocks_dataGridView.AutoGenerateColumns = false;
                DataGridViewColumn newColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
                newColumn.DataPropertyName = "name";
                newColumn.Name = "Bad block";
                badBlocks_dataGridView.Columns.Add(newColumn);
                badBlocks_dataGridView.DataSource = bs;

                // доступ к определению метода инициализации таблицы бед блоков
                initInvalidBloksAlgo_link.Text = _chip_provider.badBlockProvider.initInvalidBlocksAlgo.ToString().Split('.')[0];
                // The link text is the part of the algorithm's ToString before the first dot, e.g.
                // "Abc.Def" gives "Abc"; lowercased, it becomes the anchor of the help page that
                // opens.
                if (!_bbHandlersBound) initInvalidBloksAlgo_link.LinkClicked += (object sender, LinkLabelLinkClickedEventArgs e) => 
                {
                    System.Diagnostics.Process.Start("https://github.com/EvnoLio/Wiki/wiki/Initiate-Invalid-Block#" + initInvalidBloksAlgo_link.Text.ToLower());
                };

                if (!_bbHandlersBound) badBlock_skipRemap_radioButton.CheckedChanged += (object sender, EventArgs e) => 
                {
                    if ((sender as RadioButton).Checked) //если выбрали это радио, перенастраиваем дата провайдер
                        _chip_provider.badBlockProvider.ChooseRemaper(bbRemaper.skip);
                };
                tooltip.SetToolTip(badBlock_skipRemap_radioButton, "If when writing data to the chip, the data from the file falls on\r\n" +
                                        " the bed block - the recording does not occur (data skip)");

                if (!_bbHandlersBound) badBlock_sliceRemap_radioButton.CheckedChanged += (object sender, EventArgs e) =>
                {
                    if ((sender as RadioButton).Checked) //если выбрали это радио, перенастраиваем дата провайдер
                        _chip_provider.badBlockProvider.ChooseRemaper(bbRemaper.slice);
                };
                tooltip.SetToolTip(badBlock_sliceRemap_radioButton, "If when writing data to the chip, the data from the file falls on the bed \r\n" +
                                        "block - the data is written to the next available block (data is shifted)");

                // Any failure here, including a remapper that is not a CustomBB (the cast yields
                // null and SetUp throws), drops back to skip. Checking the skip radio fires its
                // own CheckedChanged, which calls ChooseRemaper(bbRemaper.skip), so the provider
                // is reset as well as the UI.
                if (!_bbHandlersBound) badBlock_customRemap_radioButton.CheckedChanged += (object sender, EventArgs e) =>
                {
                    try
                    {
                        if ((sender as RadioButton).Checked) //если выбрали это радио, перенастраиваем дата провайдер
                            (_chip_provider.badBlockProvider.ChooseRemaper(bbRemaper.custom) as CustomBB).SetUp();                        
                    }
                    catch //если не вышло - оставляем прежний
                    {
                        badBlock_skipRemap_radioButton.Checked = true;
                        LogHelper.LogWarning("Failed to select custom remapper.\r\nThe skip remapper will be used later");
                    }
                };
                tooltip.SetToolTip(badBlock_customRemap_radioButton, "If when writing data to the chip, the data from the file falls on the bed block \r\n"+
                                        "- the data is moved according to the algorithm implemented in the selected remapper"); 
                _bbHandlersBound = true; // the handlers work on the current _chip_provider: bound once
            }
            catch
            {
                Deployers_tabControl.TabPages["badBlockProvider_tabPage"].Enabled = false;
            }

            // биндинг провайдера данных
            dataproviderBindingSource.DataSource = _chip_provider.dataProvider;

            // Cleared before adding because WinForms rejects a second binding to the same Checked
            // property. OnPropertyChanged pushes each click into dataProvider.autoFileName at once
            // instead of waiting for validation.
            DataProvider_autoNameTargetFile_checkBox.DataBindings.Clear();
            DataProvider_autoNameTargetFile_checkBox.DataBindings.Add(new Binding("Checked", dataproviderBindingSource, "autoFileName", true, DataSourceUpdateMode.OnPropertyChanged));

            //label выбранной папки, по умолчанию Home_dir
            //прорачиваем значение через событие смены имени, чтобы выглядело красиво :)
            DataProvider_selTargetFolder_label.Text = _chip_provider.dataProvider.targetFileFolder;

            // Opens the folder picker on the current target folder; only OK changes it, and the
            // new path goes through the label's TextChanged shortening.
            if (!_dpHandlersBound) DataProvider_selTargetFolder_button.Click += (object s, EventArgs event_arg) =>
            {
                FolderBrowserDialog MyFolderDialog = new FolderBrowserDialog();

                // выберем ту папку которая уже указана
                MyFolderDialog.Description = "Select the directory you want to use to automatically save the firmware.";
                MyFolderDialog.ShowNewFolderButton = true;
                MyFolderDialog.SelectedPath = _chip_provider.dataProvider.targetFileFolder;

                // откроем диалог
                if (MyFolderDialog.ShowDialog() == DialogResult.OK)
                {
                    _chip_provider.dataProvider.targetFileFolder = MyFolderDialog.SelectedPath;
                    DataProvider_selTargetFolder_label.Text = _chip_provider.dataProvider.targetFileFolder;
                }
            };

            // The save-folder group is usable only while auto file naming is on; the designer
            // starts the check box checked.
            if (!_dpHandlersBound) DataProvider_autoNameTargetFile_checkBox.CheckedChanged += (object s, EventArgs event_arg) =>
            {
                if ((s as CheckBox).Checked) // set
                {
                    DataProvider_save_groupBox.Enabled = true;
                }
                else//reset
                {
                    DataProvider_save_groupBox.Enabled = false;
                }
            };
            _dpHandlersBound = true;
        }// EmployersBinding

        /// <summary>
        /// LogHelper gets its text box, progress bar and status labels before InitHardware runs, so
        /// output from that point on has somewhere to go.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            LogHelper.Init();
            LogHelper.LogTextBox = this.logTextBox;

            LogHelper.operationProgressBar = _operationProgressBar;
            LogHelper.statusLabel_0 = _statusLabel_0;
            LogHelper.statusLabel_1 = _statusLabel_1;            
            LogHelper.statusLabel_2 = _statusLabel_2;

            LogHelper.timeSpanLabel = _timeSpanLabel;
            InitHardware();

            // clear temp
            var direTemp = Path.Combine(Path.GetTempPath(), @"EvnoLio");
            // Deletes each subfolder of the temp folder with its contents; files directly inside
            // it stay. A missing folder or a locked item throws, and the empty catch ends the
            // cleanup quietly, leaving any remaining subfolders.
            try
            {
                foreach (var dir in Directory.GetDirectories(direTemp))
                    Directory.Delete(dir, true);
            }
            catch { }
        }

        /// <summary>
        /// Runs after MainForm_Load, so errors logged here already reach the log box. A config,
        /// user, chip server or chip maker failure logs the message and returns without the login
        /// step.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            //инициализируем чипсервер
            try
            {
                var config = GetConfig();
                _user = new User.User();
                ChipServer.Instantiate(config);
                _maker = ChipMaker.Instantiate(this);
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex.Message);
                LogHelper.Log("Exit");
                return;
            }

            #region Auth
            // Failures while loading authority or building the login UI on toolStrip1 are
            // swallowed, so the form stays open either way.
            try
            {
                _user.provider.LoadUserAuthority();
                if (!_user.login) LogHelper.Log("You must be logged in to use this program");
                _user.provider.DoOpenApp(this.toolStrip1);
            }
            catch
            { }
            #endregion



        }//ShowForm

        /// <summary>
        /// Creates the device singleton and initializes it; the quick-operation handlers later
        /// reach it through NANDProgDevice.Instance.
        /// </summary>
        internal void InitHardware()
        {
            NANDProgDevice.CreateInstance().Init();
        }

        /// <summary>
        /// Errors from disposing the chip provider are ignored so that closing the window always
        /// completes.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                if (_chip_provider != null) _chip_provider.Dispose();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Checks made in code by CheckAllChildNodes raise AfterCheck with TreeViewAction.Unknown,
        /// so this test lets only mouse or keyboard clicks cascade and keeps the recursion from
        /// starting again on each child.
        /// </summary>
        private void treeChipview_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Action != TreeViewAction.Unknown)
            {
                if (e.Node.Nodes.Count > 0)
                {
                    // Calls the CheckAllChildNodess method, passing in the current 
                    // Checked value of the TreeNode whose checked state changed. 
                    CheckAllChildNodes(e.Node, e.Node.Checked);
                }
            }
        }

        // Updates all child tree nodes recursively.
        private void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked)
        {
            // Depth first: a checked parent gives the same state to every descendant, e.g.
            // checking a block node sets all its page nodes and anything below them.
            foreach (TreeNode node in treeNode.Nodes)
            {
                node.Checked = nodeChecked;
                if (node.Nodes.Count > 0)
                {
                    // If the current node has child nodes, call the CheckAllChildsNodes method recursively.
                    this.CheckAllChildNodes(node, nodeChecked);
                }
            }
        }

        /// <summary>
        /// The step count (1 to 5 in the designer, default 1) is editable only while auto fix is
        /// checked.
        /// </summary>
        private void Verifycator_autoFix_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!(sender as CheckBox).Checked)
            {
                fixingSteps.Enabled = false;
                return;
            }

            fixingSteps.Enabled = true;
        }

        private async void resetFx2_button_Click(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Sends a vendor request from a 3-byte buffer on the device's control endpoint, then reads
        /// the reply back into the same buffer; length is passed by ref, so the read can change it.
        /// </summary>
        private void FX2Monitor_button_Click(object sender, EventArgs e)
        {
            NANDProgDevice.Instance.ctrEpt.Target = CyConst.TGT_DEVICE;
            NANDProgDevice.Instance.ctrEpt.ReqType = CyConst.REQ_VENDOR | CyConst.DIR_TO_DEVICE;
            NANDProgDevice.Instance.ctrEpt.ReqCode = 0xB5;
            NANDProgDevice.Instance.ctrEpt.Value = 0x1;
            NANDProgDevice.Instance.ctrEpt.Index = 0x0000;
            int length = 3;
            byte[] buffer = new byte[length];

            NANDProgDevice.Instance.ctrEpt.Write(ref buffer, ref length);
            NANDProgDevice.Instance.ctrEpt.Read(ref buffer, ref length);
        }

        /// <summary>
        /// Shortens a long folder path to at most 21 characters by keeping its last segment after "
        /// ... ". Example: "C:\Data\Projects\Dumps" (22) keeps "\Dumps", makes " ... \Dumps" (11),
        /// takes the first 10 characters and shows "C:\Data\Pr ... \Dumps". Setting Text raises
        /// this handler again, but the 21-character result is not longer than 21, so it stops
        /// there.
        /// </summary>
        private void DataProvider_selTargetFolder_label_TextChanged(object sender, EventArgs e)
        {
            string str = (sender as Label).Text;

            if (str.Length > 21)
            {
                string par = String.Empty;
                var start = str.LastIndexOf('\\');
                var rightPar = str.Substring(start);
                rightPar = " ... " + rightPar;
                start -= 5;
                // When the last segment with its prefix is itself over 21 characters, only its
                // first 21 characters are shown.
                if (rightPar.Length > 21)
                {
                    par = rightPar.Substring(0, 21);
                    (sender as Label).Text = par;
                    return;
                }
                if (start < 0) start = 0;

                par = str.Substring(0, 21 - rightPar.Length) + rightPar;

                (sender as Label).Text = par;
            }

        }

        /// <summary>
        /// Hands the label's text to the shell, which opens it with the registered handler; any
        /// failure is ignored. The designer starts this label disabled.
        /// </summary>
        private void chipSource_linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start((sender as LinkLabel).Text);
            }
            catch { }
        }

        /// <summary>
        /// Each quick operation first checks the device connection, then that a chip is selected,
        /// and logs a cancel message on either miss. The exceptions are caught inside this async
        /// void handler, so none reach the UI thread; a chip that does not define the operation
        /// throws NotImplementedException and is reported as a warning.
        /// </summary>
        private async void quickReset_button_Click(object sender, EventArgs e)
        {
            try
            {
                if (!NANDProgDevice.Instance.IsConnected()) { LogHelper.Log("NAND-Flash interface is not connected.\r\nOperation canceled\r\n"); return; }
                if (Chip.chipprovider == null) { LogHelper.Log("No chip selected.\r\nOperation canceled\r\n"); return; }
                await Chip.chipprovider.DoChipReset();
            }
            catch (NotImplementedException) { LogHelper.LogWarning("Reset operation for this chip is not defined"); LogHelper.Log("Operation canceled\r\n"); }
            catch (Exception ex) { LogHelper.LogError(ex.Message); LogHelper.Log("Operation canceled\r\n"); }
        }

        /// <summary>
        /// Same checks and error handling as quickReset_button_Click, around reading the whole
        /// chip.
        /// </summary>
        private async void quickReadAll_button_Click(object sender, EventArgs e)
        {
            try
            {
                if (!NANDProgDevice.Instance.IsConnected()) { LogHelper.Log("NAND-Flash interface is not connected.\r\nOperation canceled\r\n"); return; }
                if (Chip.chipprovider == null) { LogHelper.Log("No chip selected.\r\nOperation canceled\r\n"); return; }
                await Chip.chipprovider.DoReadAll();
            }
            catch (NotImplementedException) { LogHelper.LogWarning("Read operation for this chip is not defined"); LogHelper.Log("Operation canceled\r\n"); }
            catch (Exception ex) { LogHelper.LogError(ex.Message); LogHelper.Log("Operation canceled\r\n"); }
        }

        /// <summary>
        /// Same checks and error handling, around erasing the whole chip.
        /// </summary>
        private async void quickEraseAll_button_Click(object sender, EventArgs e)
        {
            try
            {
                if (!NANDProgDevice.Instance.IsConnected()) { LogHelper.Log("NAND-Flash interface is not connected.\r\nOperation canceled\r\n"); return; }
                if (Chip.chipprovider == null) { LogHelper.Log("No chip selected.\r\nOperation canceled\r\n"); return; }
                await Chip.chipprovider.DoEraseAll();
            }
            catch (NotImplementedException) { LogHelper.LogWarning("Erase operation for this chip is not defined"); LogHelper.Log("Operation canceled\r\n"); }
            catch (Exception ex) { LogHelper.LogError(ex.Message); LogHelper.Log("Operation canceled\r\n"); }
        }

        /// <summary>
        /// Same checks and error handling, around programming the whole chip.
        /// </summary>
        private async void quickProgramAll_button_Click(object sender, EventArgs e)
        {
            try
            {
                if (!NANDProgDevice.Instance.IsConnected()) { LogHelper.Log("NAND-Flash interface is not connected.\r\nOperation canceled\r\n"); return; }
                if (Chip.chipprovider == null) { LogHelper.Log("No chip selected.\r\nOperation canceled\r\n"); return; }
                await Chip.chipprovider.DoProgrammAll();
            }
            catch (NotImplementedException) { LogHelper.LogWarning("Program operation for this chip is not defined"); LogHelper.Log("Operation canceled\r\n"); }
            catch (Exception ex) { LogHelper.LogError(ex.Message); LogHelper.Log("Operation canceled\r\n"); }
        }

        /// <summary>
        /// Opens the help page section for this remapper in the default handler; any failure to
        /// start it is ignored, as in the next two handlers.
        /// </summary>
        private void BBProv_SkipRemapHelp_linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://github.com/EvnoLio/Wiki/wiki/Chip-programming-taking-into-account-the-table-of-bad-blocks#skip-remapper");
            }
            catch { }
        }

        private void BBProv_SliceRemapHelp_linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://github.com/EvnoLio/Wiki/wiki/Chip-programming-taking-into-account-the-table-of-bad-blocks#slice-remapper");
            }
            catch { }
        }

        private void BBProv_CustomRemapHelp_linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("https://github.com/EvnoLio/Wiki/wiki/Chip-programming-taking-into-account-the-table-of-bad-blocks#custom-remapper");
            }
            catch { }
        }

        /// <summary>
        /// Uses the static Chip.chipprovider rather than _chip_provider. Reachable only after
        /// EmployersBinding, since the designer leaves the tab control holding this button
        /// disabled.
        /// </summary>
        private void DataProv_ConvertToBin_button_Click(object sender, EventArgs e)
        {
            // конвертирует выбранные файлы с расширением .jpnand в .bin
            Chip.chipprovider.dataProvider.JPnandToBinEventHandler(sender, e);
        }

        /// <summary>
        /// Same routing as the button above, for the opposite conversion.
        /// </summary>
        private void DataProv_ConvertToJpnand_button_Click(object sender, EventArgs e)
        {
            // конвертирует выбранные файлы с расширением .bin в .jpnand
            Chip.chipprovider.dataProvider.BinToJPnandEventHandler(sender, e);
        }
    }
}
