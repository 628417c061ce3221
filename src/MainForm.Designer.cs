using NAND_Prog.UILib;

namespace NAND_Prog
{
    partial class MainForm
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.logTextBox = new System.Windows.Forms.RichTextBox();
            this.ChipViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.ChipcontextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.buttUser = new System.Windows.Forms.ToolStripSplitButton();
            this.menuLogOut = new System.Windows.Forms.ToolStripMenuItem();
            this.labelEmail = new System.Windows.Forms.ToolStripLabel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.ChipMakerPanel = new System.Windows.Forms.Panel();
            this.search_groupBox = new System.Windows.Forms.GroupBox();
            this.chipDetect_button = new System.Windows.Forms.Button();
            this.textBoxChipSearch = new System.Windows.Forms.TextBox();
            this.btnChipSearch = new System.Windows.Forms.Button();
            this.QuickOper_groupBox = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.quickProgramAll_button = new System.Windows.Forms.Button();
            this.quickEraseAll_button = new System.Windows.Forms.Button();
            this.quickReadAll_button = new System.Windows.Forms.Button();
            this.quickReset_button = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.chipSorce_linkLabel = new System.Windows.Forms.LinkLabel();
            this.panelChip = new System.Windows.Forms.Panel();
            this.dataViewer_panel = new System.Windows.Forms.Panel();
            this.treeChipview = new System.Windows.Forms.TreeView();
            this.Deployers_panel = new System.Windows.Forms.Panel();
            this.Deployers_tabControl = new System.Windows.Forms.TabControl();
            this.DataProvider_tabPage = new System.Windows.Forms.TabPage();
            this.DataProv_Convert_groupBox = new System.Windows.Forms.GroupBox();
            this.DataProv_ConvertToJpnand_button = new System.Windows.Forms.Button();
            this.DataProv_CinvertToBin_button = new System.Windows.Forms.Button();
            this.DataProvider_save_groupBox = new System.Windows.Forms.GroupBox();
            this.DataProvider_selTargetFolder_label = new System.Windows.Forms.Label();
            this.DataProvider_selTargetFolder_button = new System.Windows.Forms.Button();
            this.DataProvider_autoNameTargetFile_checkBox = new System.Windows.Forms.CheckBox();
            this.badBlockProvider_tabPage = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.init_bbt_label = new System.Windows.Forms.Label();
            this.initInvalidBloksAlgo_link = new System.Windows.Forms.LinkLabel();
            this.badBlockRemaper_groupBox = new System.Windows.Forms.GroupBox();
            this.BBProv_CustomRemapHelp_linkLabel = new System.Windows.Forms.LinkLabel();
            this.BBProv_SliceRemapHelp_linkLabel = new System.Windows.Forms.LinkLabel();
            this.BBProv_SkipRemapHelp_linkLabel = new System.Windows.Forms.LinkLabel();
            this.badBlock_customRemap_radioButton = new System.Windows.Forms.RadioButton();
            this.badBlock_sliceRemap_radioButton = new System.Windows.Forms.RadioButton();
            this.badBlock_skipRemap_radioButton = new System.Windows.Forms.RadioButton();
            this.badBlocks_dataGridView = new System.Windows.Forms.DataGridView();
            this.Verifycator_tabPage = new System.Windows.Forms.TabPage();
            this.autoFix_groupBox = new System.Windows.Forms.GroupBox();
            this.fixSteps_label = new System.Windows.Forms.Label();
            this.fixingSteps = new System.Windows.Forms.NumericUpDown();
            this.Verifycator_autoFix_checkBox = new System.Windows.Forms.CheckBox();
            this.Hardware_tabPage = new System.Windows.Forms.TabPage();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this._operationProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this._statusLabel_0 = new System.Windows.Forms.ToolStripStatusLabel();
            this._statusLabel_1 = new System.Windows.Forms.ToolStripStatusLabel();
            this._statusLabel_2 = new System.Windows.Forms.ToolStripStatusLabel();
            this._timeSpanLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.idDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.myButton1 = new NAND_Prog.UILib.MyButton();
            this.verifycatorBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataproviderBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.ChipMakerPanel.SuspendLayout();
            this.search_groupBox.SuspendLayout();
            this.QuickOper_groupBox.SuspendLayout();
            this.panelChip.SuspendLayout();
            this.Deployers_panel.SuspendLayout();
            this.Deployers_tabControl.SuspendLayout();
            this.DataProvider_tabPage.SuspendLayout();
            this.DataProv_Convert_groupBox.SuspendLayout();
            this.DataProvider_save_groupBox.SuspendLayout();
            this.badBlockProvider_tabPage.SuspendLayout();
            this.badBlockRemaper_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.badBlocks_dataGridView)).BeginInit();
            this.Verifycator_tabPage.SuspendLayout();
            this.autoFix_groupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fixingSteps)).BeginInit();
            this.statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.verifycatorBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataproviderBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // logTextBox
            // 
            this.logTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logTextBox.Location = new System.Drawing.Point(0, 0);
            this.logTextBox.Name = "logTextBox";
            this.logTextBox.Size = new System.Drawing.Size(450, 681);
            this.logTextBox.TabIndex = 0;
            this.logTextBox.Text = "";
            this.logTextBox.WordWrap = false;
            // 
            // ChipViewImageList
            // 
            this.ChipViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ChipViewImageList.ImageStream")));
            this.ChipViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.ChipViewImageList.Images.SetKeyName(0, "bin-pngrepo-com.png");
            // 
            // ChipcontextMenuStrip
            // 
            this.ChipcontextMenuStrip.Name = "contextMenuStrip1";
            this.ChipcontextMenuStrip.Size = new System.Drawing.Size(61, 4);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttUser,
            this.labelEmail});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1350, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // buttUser
            // 
            this.buttUser.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.buttUser.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttUser.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuLogOut});
            this.buttUser.Image = ((System.Drawing.Image)(resources.GetObject("buttUser.Image")));
            this.buttUser.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttUser.Name = "buttUser";
            this.buttUser.Size = new System.Drawing.Size(32, 22);
            // 
            // menuLogOut
            // 
            this.menuLogOut.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.menuLogOut.Name = "menuLogOut";
            this.menuLogOut.Size = new System.Drawing.Size(114, 22);
            this.menuLogOut.Text = "LogOut";
            // 
            // labelEmail
            // 
            this.labelEmail.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Size = new System.Drawing.Size(0, 22);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.logTextBox);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tabControl);
            this.splitContainer1.Size = new System.Drawing.Size(1350, 681);
            this.splitContainer1.SplitterDistance = 450;
            this.splitContainer1.TabIndex = 3;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage2);
            this.tabControl.Controls.Add(this.Hardware_tabPage);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Enabled = false;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(896, 681);
            this.tabControl.TabIndex = 0;
            // 
            // tabPage2
            // 
            this.tabPage2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.tabPage2.Controls.Add(this.ChipMakerPanel);
            this.tabPage2.Controls.Add(this.panelChip);
            this.tabPage2.Location = new System.Drawing.Point(4, 23);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(888, 654);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Chip";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // ChipMakerPanel
            // 
            this.ChipMakerPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ChipMakerPanel.Controls.Add(this.search_groupBox);
            this.ChipMakerPanel.Controls.Add(this.QuickOper_groupBox);
            this.ChipMakerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.ChipMakerPanel.Location = new System.Drawing.Point(3, 3);
            this.ChipMakerPanel.Name = "ChipMakerPanel";
            this.ChipMakerPanel.Size = new System.Drawing.Size(882, 133);
            this.ChipMakerPanel.TabIndex = 4;
            // 
            // search_groupBox
            // 
            this.search_groupBox.Controls.Add(this.chipDetect_button);
            this.search_groupBox.Controls.Add(this.textBoxChipSearch);
            this.search_groupBox.Controls.Add(this.btnChipSearch);
            this.search_groupBox.Location = new System.Drawing.Point(6, 11);
            this.search_groupBox.Name = "search_groupBox";
            this.search_groupBox.Size = new System.Drawing.Size(261, 108);
            this.search_groupBox.TabIndex = 8;
            this.search_groupBox.TabStop = false;
            // 
            // chipDetect_button
            // 
            this.chipDetect_button.Location = new System.Drawing.Point(8, 23);
            this.chipDetect_button.Name = "chipDetect_button";
            this.chipDetect_button.Size = new System.Drawing.Size(93, 70);
            this.chipDetect_button.TabIndex = 7;
            this.chipDetect_button.Text = "Chip detect";
            this.chipDetect_button.UseVisualStyleBackColor = true;
            // 
            // textBoxChipSearch
            // 
            this.textBoxChipSearch.Location = new System.Drawing.Point(110, 23);
            this.textBoxChipSearch.Name = "textBoxChipSearch";
            this.textBoxChipSearch.Size = new System.Drawing.Size(143, 20);
            this.textBoxChipSearch.TabIndex = 2;
            this.textBoxChipSearch.Text = "*";
            // 
            // btnChipSearch
            // 
            this.btnChipSearch.Location = new System.Drawing.Point(110, 68);
            this.btnChipSearch.Name = "btnChipSearch";
            this.btnChipSearch.Size = new System.Drawing.Size(143, 25);
            this.btnChipSearch.TabIndex = 3;
            this.btnChipSearch.Text = "Search";
            this.btnChipSearch.UseVisualStyleBackColor = true;
            // 
            // QuickOper_groupBox
            // 
            this.QuickOper_groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.QuickOper_groupBox.Controls.Add(this.label3);
            this.QuickOper_groupBox.Controls.Add(this.quickProgramAll_button);
            this.QuickOper_groupBox.Controls.Add(this.quickEraseAll_button);
            this.QuickOper_groupBox.Controls.Add(this.quickReadAll_button);
            this.QuickOper_groupBox.Controls.Add(this.quickReset_button);
            this.QuickOper_groupBox.Controls.Add(this.label2);
            this.QuickOper_groupBox.Controls.Add(this.chipSorce_linkLabel);
            this.QuickOper_groupBox.Location = new System.Drawing.Point(287, 11);
            this.QuickOper_groupBox.Name = "QuickOper_groupBox";
            this.QuickOper_groupBox.Size = new System.Drawing.Size(574, 108);
            this.QuickOper_groupBox.TabIndex = 9;
            this.QuickOper_groupBox.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 84);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(479, 14);
            this.label3.TabIndex = 6;
            this.label3.Text = "Note: use the context menu to access additional operations on parts of the chip (" +
    "block, page, etc.)";
            // 
            // quickProgramAll_button
            // 
            this.quickProgramAll_button.Location = new System.Drawing.Point(281, 39);
            this.quickProgramAll_button.Name = "quickProgramAll_button";
            this.quickProgramAll_button.Size = new System.Drawing.Size(75, 34);
            this.quickProgramAll_button.TabIndex = 5;
            this.quickProgramAll_button.Text = "Program All";
            this.quickProgramAll_button.UseVisualStyleBackColor = true;
            this.quickProgramAll_button.Click += new System.EventHandler(this.quickProgramAll_button_Click);
            // 
            // quickEraseAll_button
            // 
            this.quickEraseAll_button.Location = new System.Drawing.Point(189, 39);
            this.quickEraseAll_button.Name = "quickEraseAll_button";
            this.quickEraseAll_button.Size = new System.Drawing.Size(75, 34);
            this.quickEraseAll_button.TabIndex = 4;
            this.quickEraseAll_button.Text = "Erase All";
            this.quickEraseAll_button.UseVisualStyleBackColor = true;
            this.quickEraseAll_button.Click += new System.EventHandler(this.quickEraseAll_button_Click);
            // 
            // quickReadAll_button
            // 
            this.quickReadAll_button.Location = new System.Drawing.Point(99, 40);
            this.quickReadAll_button.Name = "quickReadAll_button";
            this.quickReadAll_button.Size = new System.Drawing.Size(75, 34);
            this.quickReadAll_button.TabIndex = 3;
            this.quickReadAll_button.Text = "Read All";
            this.quickReadAll_button.UseVisualStyleBackColor = true;
            this.quickReadAll_button.Click += new System.EventHandler(this.quickReadAll_button_Click);
            // 
            // quickReset_button
            // 
            this.quickReset_button.Location = new System.Drawing.Point(9, 40);
            this.quickReset_button.Name = "quickReset_button";
            this.quickReset_button.Size = new System.Drawing.Size(75, 34);
            this.quickReset_button.TabIndex = 2;
            this.quickReset_button.Text = "Chip Reset";
            this.quickReset_button.UseVisualStyleBackColor = true;
            this.quickReset_button.Click += new System.EventHandler(this.quickReset_button_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 14);
            this.label2.TabIndex = 1;
            this.label2.Text = "Chip Source = ";
            // 
            // chipSorce_linkLabel
            // 
            this.chipSorce_linkLabel.AutoSize = true;
            this.chipSorce_linkLabel.Enabled = false;
            this.chipSorce_linkLabel.Location = new System.Drawing.Point(73, 14);
            this.chipSorce_linkLabel.Name = "chipSorce_linkLabel";
            this.chipSorce_linkLabel.Size = new System.Drawing.Size(0, 14);
            this.chipSorce_linkLabel.TabIndex = 0;
            this.chipSorce_linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.chipSource_linkLabel_LinkClicked);
            // 
            // panelChip
            // 
            this.panelChip.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelChip.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelChip.Controls.Add(this.dataViewer_panel);
            this.panelChip.Controls.Add(this.treeChipview);
            this.panelChip.Controls.Add(this.Deployers_panel);
            this.panelChip.Location = new System.Drawing.Point(3, 142);
            this.panelChip.Name = "panelChip";
            this.panelChip.Size = new System.Drawing.Size(882, 454);
            this.panelChip.TabIndex = 0;
            // 
            // dataViewer_panel
            // 
            this.dataViewer_panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataViewer_panel.Location = new System.Drawing.Point(0, 168);
            this.dataViewer_panel.Name = "dataViewer_panel";
            this.dataViewer_panel.Size = new System.Drawing.Size(604, 284);
            this.dataViewer_panel.TabIndex = 10;
            // 
            // treeChipview
            // 
            this.treeChipview.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeChipview.ContextMenuStrip = this.ChipcontextMenuStrip;
            this.treeChipview.Dock = System.Windows.Forms.DockStyle.Top;
            this.treeChipview.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeChipview.Location = new System.Drawing.Point(0, 0);
            this.treeChipview.Name = "treeChipview";
            this.treeChipview.ShowLines = false;
            this.treeChipview.Size = new System.Drawing.Size(604, 168);
            this.treeChipview.TabIndex = 7;
            this.treeChipview.Visible = false;
            this.treeChipview.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeChipview_AfterCheck);
            // 
            // Deployers_panel
            // 
            this.Deployers_panel.Controls.Add(this.Deployers_tabControl);
            this.Deployers_panel.Dock = System.Windows.Forms.DockStyle.Right;
            this.Deployers_panel.Location = new System.Drawing.Point(604, 0);
            this.Deployers_panel.Name = "Deployers_panel";
            this.Deployers_panel.Size = new System.Drawing.Size(276, 452);
            this.Deployers_panel.TabIndex = 9;
            // 
            // Deployers_tabControl
            // 
            this.Deployers_tabControl.Alignment = System.Windows.Forms.TabAlignment.Right;
            this.Deployers_tabControl.Controls.Add(this.DataProvider_tabPage);
            this.Deployers_tabControl.Controls.Add(this.badBlockProvider_tabPage);
            this.Deployers_tabControl.Controls.Add(this.Verifycator_tabPage);
            this.Deployers_tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Deployers_tabControl.Enabled = false;
            this.Deployers_tabControl.Location = new System.Drawing.Point(0, 0);
            this.Deployers_tabControl.Multiline = true;
            this.Deployers_tabControl.Name = "Deployers_tabControl";
            this.Deployers_tabControl.SelectedIndex = 0;
            this.Deployers_tabControl.Size = new System.Drawing.Size(276, 452);
            this.Deployers_tabControl.TabIndex = 0;
            // 
            // DataProvider_tabPage
            // 
            this.DataProvider_tabPage.Controls.Add(this.DataProv_Convert_groupBox);
            this.DataProvider_tabPage.Controls.Add(this.DataProvider_save_groupBox);
            this.DataProvider_tabPage.Controls.Add(this.DataProvider_autoNameTargetFile_checkBox);
            this.DataProvider_tabPage.Location = new System.Drawing.Point(4, 4);
            this.DataProvider_tabPage.Name = "DataProvider_tabPage";
            this.DataProvider_tabPage.Padding = new System.Windows.Forms.Padding(3);
            this.DataProvider_tabPage.Size = new System.Drawing.Size(249, 444);
            this.DataProvider_tabPage.TabIndex = 1;
            this.DataProvider_tabPage.Text = "File  manager";
            this.DataProvider_tabPage.UseVisualStyleBackColor = true;
            // 
            // DataProv_Convert_groupBox
            // 
            this.DataProv_Convert_groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DataProv_Convert_groupBox.Controls.Add(this.DataProv_ConvertToJpnand_button);
            this.DataProv_Convert_groupBox.Controls.Add(this.DataProv_CinvertToBin_button);
            this.DataProv_Convert_groupBox.Location = new System.Drawing.Point(12, 127);
            this.DataProv_Convert_groupBox.Name = "DataProv_Convert_groupBox";
            this.DataProv_Convert_groupBox.Size = new System.Drawing.Size(223, 64);
            this.DataProv_Convert_groupBox.TabIndex = 3;
            this.DataProv_Convert_groupBox.TabStop = false;
            // 
            // DataProv_ConvertToJpnand_button
            // 
            this.DataProv_ConvertToJpnand_button.Location = new System.Drawing.Point(122, 14);
            this.DataProv_ConvertToJpnand_button.Name = "DataProv_ConvertToJpnand_button";
            this.DataProv_ConvertToJpnand_button.Size = new System.Drawing.Size(95, 38);
            this.DataProv_ConvertToJpnand_button.TabIndex = 1;
            this.DataProv_ConvertToJpnand_button.Text = "     Convert        *.bin to *.jpnand";
            this.DataProv_ConvertToJpnand_button.UseVisualStyleBackColor = true;
            this.DataProv_ConvertToJpnand_button.Click += new System.EventHandler(this.DataProv_ConvertToJpnand_button_Click);
            // 
            // DataProv_CinvertToBin_button
            // 
            this.DataProv_CinvertToBin_button.Location = new System.Drawing.Point(7, 14);
            this.DataProv_CinvertToBin_button.Name = "DataProv_CinvertToBin_button";
            this.DataProv_CinvertToBin_button.Size = new System.Drawing.Size(92, 38);
            this.DataProv_CinvertToBin_button.TabIndex = 0;
            this.DataProv_CinvertToBin_button.Text = "Convert *.jpnand to *.bin";
            this.DataProv_CinvertToBin_button.UseVisualStyleBackColor = true;
            this.DataProv_CinvertToBin_button.Click += new System.EventHandler(this.DataProv_ConvertToBin_button_Click);
            // 
            // DataProvider_save_groupBox
            // 
            this.DataProvider_save_groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DataProvider_save_groupBox.Controls.Add(this.DataProvider_selTargetFolder_label);
            this.DataProvider_save_groupBox.Controls.Add(this.DataProvider_selTargetFolder_button);
            this.DataProvider_save_groupBox.Location = new System.Drawing.Point(12, 51);
            this.DataProvider_save_groupBox.Name = "DataProvider_save_groupBox";
            this.DataProvider_save_groupBox.Size = new System.Drawing.Size(223, 75);
            this.DataProvider_save_groupBox.TabIndex = 1;
            this.DataProvider_save_groupBox.TabStop = false;
            this.DataProvider_save_groupBox.Text = "Target folder for auto save";
            // 
            // DataProvider_selTargetFolder_label
            // 
            this.DataProvider_selTargetFolder_label.AutoSize = true;
            this.DataProvider_selTargetFolder_label.Location = new System.Drawing.Point(83, 36);
            this.DataProvider_selTargetFolder_label.Name = "DataProvider_selTargetFolder_label";
            this.DataProvider_selTargetFolder_label.Size = new System.Drawing.Size(0, 14);
            this.DataProvider_selTargetFolder_label.TabIndex = 4;
            this.DataProvider_selTargetFolder_label.TextChanged += new System.EventHandler(this.DataProvider_selTargetFolder_label_TextChanged);
            // 
            // DataProvider_selTargetFolder_button
            // 
            this.DataProvider_selTargetFolder_button.Location = new System.Drawing.Point(13, 30);
            this.DataProvider_selTargetFolder_button.Name = "DataProvider_selTargetFolder_button";
            this.DataProvider_selTargetFolder_button.Size = new System.Drawing.Size(53, 25);
            this.DataProvider_selTargetFolder_button.TabIndex = 3;
            this.DataProvider_selTargetFolder_button.Text = "Save to";
            this.DataProvider_selTargetFolder_button.UseVisualStyleBackColor = true;
            // 
            // DataProvider_autoNameTargetFile_checkBox
            // 
            this.DataProvider_autoNameTargetFile_checkBox.AutoSize = true;
            this.DataProvider_autoNameTargetFile_checkBox.Checked = true;
            this.DataProvider_autoNameTargetFile_checkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DataProvider_autoNameTargetFile_checkBox.Location = new System.Drawing.Point(16, 16);
            this.DataProvider_autoNameTargetFile_checkBox.Name = "DataProvider_autoNameTargetFile_checkBox";
            this.DataProvider_autoNameTargetFile_checkBox.Size = new System.Drawing.Size(95, 18);
            this.DataProvider_autoNameTargetFile_checkBox.TabIndex = 2;
            this.DataProvider_autoNameTargetFile_checkBox.Text = "Auto file name";
            this.DataProvider_autoNameTargetFile_checkBox.UseVisualStyleBackColor = true;
            // 
            // badBlockProvider_tabPage
            // 
            this.badBlockProvider_tabPage.Controls.Add(this.label1);
            this.badBlockProvider_tabPage.Controls.Add(this.init_bbt_label);
            this.badBlockProvider_tabPage.Controls.Add(this.initInvalidBloksAlgo_link);
            this.badBlockProvider_tabPage.Controls.Add(this.badBlockRemaper_groupBox);
            this.badBlockProvider_tabPage.Controls.Add(this.badBlocks_dataGridView);
            this.badBlockProvider_tabPage.Location = new System.Drawing.Point(4, 4);
            this.badBlockProvider_tabPage.Name = "badBlockProvider_tabPage";
            this.badBlockProvider_tabPage.Padding = new System.Windows.Forms.Padding(3);
            this.badBlockProvider_tabPage.Size = new System.Drawing.Size(249, 444);
            this.badBlockProvider_tabPage.TabIndex = 2;
            this.badBlockProvider_tabPage.Text = "Bad block";
            this.badBlockProvider_tabPage.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 56);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(86, 14);
            this.label1.TabIndex = 6;
            this.label1.Text = "Bad blocks table";
            // 
            // init_bbt_label
            // 
            this.init_bbt_label.AutoSize = true;
            this.init_bbt_label.Location = new System.Drawing.Point(9, 22);
            this.init_bbt_label.Name = "init_bbt_label";
            this.init_bbt_label.Size = new System.Drawing.Size(108, 14);
            this.init_bbt_label.TabIndex = 5;
            this.init_bbt_label.Text = "Initiate Invalid Block =";
            // 
            // initInvalidBloksAlgo_link
            // 
            this.initInvalidBloksAlgo_link.AutoSize = true;
            this.initInvalidBloksAlgo_link.Location = new System.Drawing.Point(121, 22);
            this.initInvalidBloksAlgo_link.Name = "initInvalidBloksAlgo_link";
            this.initInvalidBloksAlgo_link.Size = new System.Drawing.Size(0, 14);
            this.initInvalidBloksAlgo_link.TabIndex = 4;
            // 
            // badBlockRemaper_groupBox
            // 
            this.badBlockRemaper_groupBox.Controls.Add(this.BBProv_CustomRemapHelp_linkLabel);
            this.badBlockRemaper_groupBox.Controls.Add(this.BBProv_SliceRemapHelp_linkLabel);
            this.badBlockRemaper_groupBox.Controls.Add(this.BBProv_SkipRemapHelp_linkLabel);
            this.badBlockRemaper_groupBox.Controls.Add(this.badBlock_customRemap_radioButton);
            this.badBlockRemaper_groupBox.Controls.Add(this.badBlock_sliceRemap_radioButton);
            this.badBlockRemaper_groupBox.Controls.Add(this.badBlock_skipRemap_radioButton);
            this.badBlockRemaper_groupBox.Location = new System.Drawing.Point(14, 237);
            this.badBlockRemaper_groupBox.Name = "badBlockRemaper_groupBox";
            this.badBlockRemaper_groupBox.Size = new System.Drawing.Size(200, 100);
            this.badBlockRemaper_groupBox.TabIndex = 3;
            this.badBlockRemaper_groupBox.TabStop = false;
            this.badBlockRemaper_groupBox.Text = "Bad blocks bypassing method ";
            // 
            // BBProv_CustomRemapHelp_linkLabel
            // 
            this.BBProv_CustomRemapHelp_linkLabel.AutoSize = true;
            this.BBProv_CustomRemapHelp_linkLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.BBProv_CustomRemapHelp_linkLabel.Location = new System.Drawing.Point(125, 65);
            this.BBProv_CustomRemapHelp_linkLabel.Name = "BBProv_CustomRemapHelp_linkLabel";
            this.BBProv_CustomRemapHelp_linkLabel.Size = new System.Drawing.Size(29, 16);
            this.BBProv_CustomRemapHelp_linkLabel.TabIndex = 5;
            this.BBProv_CustomRemapHelp_linkLabel.TabStop = true;
            this.BBProv_CustomRemapHelp_linkLabel.Text = "help";
            this.BBProv_CustomRemapHelp_linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.BBProv_CustomRemapHelp_linkLabel_LinkClicked);
            // 
            // BBProv_SliceRemapHelp_linkLabel
            // 
            this.BBProv_SliceRemapHelp_linkLabel.AutoSize = true;
            this.BBProv_SliceRemapHelp_linkLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.BBProv_SliceRemapHelp_linkLabel.Location = new System.Drawing.Point(114, 42);
            this.BBProv_SliceRemapHelp_linkLabel.Name = "BBProv_SliceRemapHelp_linkLabel";
            this.BBProv_SliceRemapHelp_linkLabel.Size = new System.Drawing.Size(29, 16);
            this.BBProv_SliceRemapHelp_linkLabel.TabIndex = 4;
            this.BBProv_SliceRemapHelp_linkLabel.TabStop = true;
            this.BBProv_SliceRemapHelp_linkLabel.Text = "help";
            this.BBProv_SliceRemapHelp_linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.BBProv_SliceRemapHelp_linkLabel_LinkClicked);
            // 
            // BBProv_SkipRemapHelp_linkLabel
            // 
            this.BBProv_SkipRemapHelp_linkLabel.AutoSize = true;
            this.BBProv_SkipRemapHelp_linkLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.BBProv_SkipRemapHelp_linkLabel.Location = new System.Drawing.Point(113, 17);
            this.BBProv_SkipRemapHelp_linkLabel.Name = "BBProv_SkipRemapHelp_linkLabel";
            this.BBProv_SkipRemapHelp_linkLabel.Size = new System.Drawing.Size(29, 16);
            this.BBProv_SkipRemapHelp_linkLabel.TabIndex = 3;
            this.BBProv_SkipRemapHelp_linkLabel.TabStop = true;
            this.BBProv_SkipRemapHelp_linkLabel.Text = "help";
            this.BBProv_SkipRemapHelp_linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.BBProv_SkipRemapHelp_linkLabel_LinkClicked);
            // 
            // badBlock_customRemap_radioButton
            // 
            this.badBlock_customRemap_radioButton.AutoSize = true;
            this.badBlock_customRemap_radioButton.Location = new System.Drawing.Point(18, 69);
            this.badBlock_customRemap_radioButton.Name = "badBlock_customRemap_radioButton";
            this.badBlock_customRemap_radioButton.Size = new System.Drawing.Size(109, 18);
            this.badBlock_customRemap_radioButton.TabIndex = 2;
            this.badBlock_customRemap_radioButton.Text = "custom remapper";
            this.badBlock_customRemap_radioButton.UseVisualStyleBackColor = true;
            // 
            // badBlock_sliceRemap_radioButton
            // 
            this.badBlock_sliceRemap_radioButton.AutoSize = true;
            this.badBlock_sliceRemap_radioButton.Location = new System.Drawing.Point(18, 45);
            this.badBlock_sliceRemap_radioButton.Name = "badBlock_sliceRemap_radioButton";
            this.badBlock_sliceRemap_radioButton.Size = new System.Drawing.Size(96, 18);
            this.badBlock_sliceRemap_radioButton.TabIndex = 1;
            this.badBlock_sliceRemap_radioButton.Text = "slice remapper";
            this.badBlock_sliceRemap_radioButton.UseVisualStyleBackColor = true;
            // 
            // badBlock_skipRemap_radioButton
            // 
            this.badBlock_skipRemap_radioButton.AutoSize = true;
            this.badBlock_skipRemap_radioButton.Checked = true;
            this.badBlock_skipRemap_radioButton.Location = new System.Drawing.Point(18, 22);
            this.badBlock_skipRemap_radioButton.Name = "badBlock_skipRemap_radioButton";
            this.badBlock_skipRemap_radioButton.Size = new System.Drawing.Size(93, 18);
            this.badBlock_skipRemap_radioButton.TabIndex = 0;
            this.badBlock_skipRemap_radioButton.TabStop = true;
            this.badBlock_skipRemap_radioButton.Text = "skip remapper";
            this.badBlock_skipRemap_radioButton.UseVisualStyleBackColor = true;
            // 
            // badBlocks_dataGridView
            // 
            this.badBlocks_dataGridView.AllowUserToAddRows = false;
            this.badBlocks_dataGridView.AllowUserToDeleteRows = false;
            this.badBlocks_dataGridView.AllowUserToResizeRows = false;
            this.badBlocks_dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.badBlocks_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.badBlocks_dataGridView.Location = new System.Drawing.Point(14, 84);
            this.badBlocks_dataGridView.Name = "badBlocks_dataGridView";
            this.badBlocks_dataGridView.ReadOnly = true;
            this.badBlocks_dataGridView.RowHeadersVisible = false;
            this.badBlocks_dataGridView.Size = new System.Drawing.Size(200, 140);
            this.badBlocks_dataGridView.TabIndex = 0;
            // 
            // Verifycator_tabPage
            // 
            this.Verifycator_tabPage.AutoScroll = true;
            this.Verifycator_tabPage.Controls.Add(this.autoFix_groupBox);
            this.Verifycator_tabPage.Location = new System.Drawing.Point(4, 4);
            this.Verifycator_tabPage.Name = "Verifycator_tabPage";
            this.Verifycator_tabPage.Padding = new System.Windows.Forms.Padding(3);
            this.Verifycator_tabPage.Size = new System.Drawing.Size(249, 444);
            this.Verifycator_tabPage.TabIndex = 0;
            this.Verifycator_tabPage.Text = "Verify";
            this.Verifycator_tabPage.UseVisualStyleBackColor = true;
            // 
            // autoFix_groupBox
            // 
            this.autoFix_groupBox.Controls.Add(this.fixSteps_label);
            this.autoFix_groupBox.Controls.Add(this.fixingSteps);
            this.autoFix_groupBox.Controls.Add(this.Verifycator_autoFix_checkBox);
            this.autoFix_groupBox.Enabled = false;
            this.autoFix_groupBox.Location = new System.Drawing.Point(6, 6);
            this.autoFix_groupBox.Name = "autoFix_groupBox";
            this.autoFix_groupBox.Size = new System.Drawing.Size(237, 51);
            this.autoFix_groupBox.TabIndex = 3;
            this.autoFix_groupBox.TabStop = false;
            // 
            // fixSteps_label
            // 
            this.fixSteps_label.AutoSize = true;
            this.fixSteps_label.Location = new System.Drawing.Point(133, 19);
            this.fixSteps_label.Name = "fixSteps_label";
            this.fixSteps_label.Size = new System.Drawing.Size(46, 17);
            this.fixSteps_label.TabIndex = 2;
            this.fixSteps_label.Text = "fix steps";
            this.fixSteps_label.UseCompatibleTextRendering = true;
            // 
            // fixingSteps
            // 
            this.fixingSteps.Enabled = false;
            this.fixingSteps.Location = new System.Drawing.Point(74, 16);
            this.fixingSteps.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.fixingSteps.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.fixingSteps.Name = "fixingSteps";
            this.fixingSteps.Size = new System.Drawing.Size(50, 20);
            this.fixingSteps.TabIndex = 1;
            this.fixingSteps.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // Verifycator_autoFix_checkBox
            // 
            this.Verifycator_autoFix_checkBox.AutoSize = true;
            this.Verifycator_autoFix_checkBox.Location = new System.Drawing.Point(8, 18);
            this.Verifycator_autoFix_checkBox.Name = "Verifycator_autoFix_checkBox";
            this.Verifycator_autoFix_checkBox.Size = new System.Drawing.Size(62, 18);
            this.Verifycator_autoFix_checkBox.TabIndex = 0;
            this.Verifycator_autoFix_checkBox.Text = "auto fix";
            this.Verifycator_autoFix_checkBox.UseVisualStyleBackColor = true;
            this.Verifycator_autoFix_checkBox.CheckedChanged += new System.EventHandler(this.Verifycator_autoFix_checkBox_CheckedChanged);
            // 
            // Hardware_tabPage
            // 
            this.Hardware_tabPage.Location = new System.Drawing.Point(4, 22);
            this.Hardware_tabPage.Name = "Hardware_tabPage";
            this.Hardware_tabPage.Padding = new System.Windows.Forms.Padding(3);
            this.Hardware_tabPage.Size = new System.Drawing.Size(888, 655);
            this.Hardware_tabPage.TabIndex = 3;
            this.Hardware_tabPage.Text = "Hardware";
            this.Hardware_tabPage.UseVisualStyleBackColor = true;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._operationProgressBar,
            this._statusLabel_0,
            this._statusLabel_1,
            this._statusLabel_2,
            this._timeSpanLabel});
            this.statusStrip.Location = new System.Drawing.Point(0, 706);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1350, 23);
            this.statusStrip.TabIndex = 4;
            this.statusStrip.Text = "statusStrip1";
            // 
            // _operationProgressBar
            // 
            this._operationProgressBar.Name = "_operationProgressBar";
            this._operationProgressBar.Size = new System.Drawing.Size(100, 17);
            // 
            // _statusLabel_0
            // 
            this._statusLabel_0.Name = "_statusLabel_0";
            this._statusLabel_0.Size = new System.Drawing.Size(0, 18);
            // 
            // _statusLabel_1
            // 
            this._statusLabel_1.Name = "_statusLabel_1";
            this._statusLabel_1.Size = new System.Drawing.Size(0, 18);
            // 
            // _statusLabel_2
            // 
            this._statusLabel_2.Name = "_statusLabel_2";
            this._statusLabel_2.Size = new System.Drawing.Size(0, 18);
            // 
            // _timeSpanLabel
            // 
            this._timeSpanLabel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this._timeSpanLabel.Name = "_timeSpanLabel";
            this._timeSpanLabel.Size = new System.Drawing.Size(0, 18);
            // 
            // idDataGridViewTextBoxColumn
            // 
            this.idDataGridViewTextBoxColumn.DataPropertyName = "Id";
            this.idDataGridViewTextBoxColumn.HeaderText = "Id";
            this.idDataGridViewTextBoxColumn.Name = "idDataGridViewTextBoxColumn";
            this.idDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // myButton1
            // 
            this.myButton1.Location = new System.Drawing.Point(92, 31);
            this.myButton1.Name = "myButton1";
            this.myButton1.Size = new System.Drawing.Size(75, 75);
            this.myButton1.TabIndex = 0;
            this.myButton1.Text = "myButton1";
            this.myButton1.UseVisualStyleBackColor = true;
            // 
            // verifycatorBindingSource
            // 
            this.verifycatorBindingSource.DataSource = typeof(NAND_Prog.Verifycator);
            // 
            // dataproviderBindingSource
            // 
            this.dataproviderBindingSource.DataSource = typeof(NAND_Prog.DataProvider);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1350, 729);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "EvnoLio";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ChipMakerPanel.ResumeLayout(false);
            this.search_groupBox.ResumeLayout(false);
            this.search_groupBox.PerformLayout();
            this.QuickOper_groupBox.ResumeLayout(false);
            this.QuickOper_groupBox.PerformLayout();
            this.panelChip.ResumeLayout(false);
            this.Deployers_panel.ResumeLayout(false);
            this.Deployers_tabControl.ResumeLayout(false);
            this.DataProvider_tabPage.ResumeLayout(false);
            this.DataProvider_tabPage.PerformLayout();
            this.DataProv_Convert_groupBox.ResumeLayout(false);
            this.DataProvider_save_groupBox.ResumeLayout(false);
            this.DataProvider_save_groupBox.PerformLayout();
            this.badBlockProvider_tabPage.ResumeLayout(false);
            this.badBlockProvider_tabPage.PerformLayout();
            this.badBlockRemaper_groupBox.ResumeLayout(false);
            this.badBlockRemaper_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.badBlocks_dataGridView)).EndInit();
            this.Verifycator_tabPage.ResumeLayout(false);
            this.autoFix_groupBox.ResumeLayout(false);
            this.autoFix_groupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fixingSteps)).EndInit();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.verifycatorBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataproviderBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RichTextBox logTextBox;
        private MyButton myButton1;
        private System.Windows.Forms.ContextMenuStrip ChipcontextMenuStrip;
        private System.Windows.Forms.ImageList ChipViewImageList;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStripLabel labelEmail;
        private System.Windows.Forms.ToolStripSplitButton buttUser;
        private System.Windows.Forms.ToolStripMenuItem menuLogOut;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripProgressBar _operationProgressBar;
        private System.Windows.Forms.ToolStripStatusLabel _statusLabel_1;
        private System.Windows.Forms.ToolStripStatusLabel _statusLabel_2;
        private System.Windows.Forms.ToolStripStatusLabel _timeSpanLabel;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChipName;
        private System.Windows.Forms.DataGridViewLinkColumn Source;
        private System.Windows.Forms.DataGridViewTextBoxColumn autorDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn idDataGridViewTextBoxColumn;
        private System.Windows.Forms.BindingSource verifycatorBindingSource;
        private System.Windows.Forms.BindingSource dataproviderBindingSource;
        public System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage2;
        public System.Windows.Forms.Panel ChipMakerPanel;
        public System.Windows.Forms.TextBox textBoxChipSearch;
        public System.Windows.Forms.Button btnChipSearch;
        public System.Windows.Forms.Panel panelChip;
        public System.Windows.Forms.TreeView treeChipview;
        private System.Windows.Forms.Panel Deployers_panel;
        private System.Windows.Forms.TabControl Deployers_tabControl;
        private System.Windows.Forms.TabPage DataProvider_tabPage;
        private System.Windows.Forms.GroupBox DataProvider_save_groupBox;
        private System.Windows.Forms.Label DataProvider_selTargetFolder_label;
        private System.Windows.Forms.Button DataProvider_selTargetFolder_button;
        private System.Windows.Forms.CheckBox DataProvider_autoNameTargetFile_checkBox;
        private System.Windows.Forms.TabPage badBlockProvider_tabPage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label init_bbt_label;
        private System.Windows.Forms.LinkLabel initInvalidBloksAlgo_link;
        private System.Windows.Forms.GroupBox badBlockRemaper_groupBox;
        private System.Windows.Forms.RadioButton badBlock_customRemap_radioButton;
        private System.Windows.Forms.RadioButton badBlock_sliceRemap_radioButton;
        private System.Windows.Forms.RadioButton badBlock_skipRemap_radioButton;
        private System.Windows.Forms.DataGridView badBlocks_dataGridView;
        private System.Windows.Forms.TabPage Verifycator_tabPage;
        private System.Windows.Forms.GroupBox autoFix_groupBox;
        private System.Windows.Forms.Label fixSteps_label;
        private System.Windows.Forms.NumericUpDown fixingSteps;
        private System.Windows.Forms.CheckBox Verifycator_autoFix_checkBox;
        private System.Windows.Forms.TabPage Hardware_tabPage;
        private System.Windows.Forms.Panel dataViewer_panel;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        public System.Windows.Forms.Button chipDetect_button;
        private System.Windows.Forms.GroupBox search_groupBox;
        private System.Windows.Forms.GroupBox QuickOper_groupBox;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;

        internal System.Windows.Forms.LinkLabel chipSorce_linkLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        internal System.Windows.Forms.Button quickReset_button;
        internal System.Windows.Forms.Button quickProgramAll_button;
        internal System.Windows.Forms.Button quickEraseAll_button;
        internal System.Windows.Forms.Button quickReadAll_button;
        private System.Windows.Forms.ToolStripStatusLabel _statusLabel_0;
        private System.Windows.Forms.LinkLabel BBProv_SkipRemapHelp_linkLabel;
        private System.Windows.Forms.LinkLabel BBProv_CustomRemapHelp_linkLabel;
        private System.Windows.Forms.LinkLabel BBProv_SliceRemapHelp_linkLabel;
        private System.Windows.Forms.GroupBox DataProv_Convert_groupBox;
        private System.Windows.Forms.Button DataProv_ConvertToJpnand_button;
        private System.Windows.Forms.Button DataProv_CinvertToBin_button;
    }
}
