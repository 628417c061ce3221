namespace NAND_Prog.Deployers.ChipProvider
{
    partial class ChipProviderCreateNewChipUI
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.info_label = new System.Windows.Forms.Label();
            this.lnk_MITlicens = new System.Windows.Forms.LinkLabel();
            this.btnCreate = new System.Windows.Forms.Button();
            this.lb_chipName = new System.Windows.Forms.Label();
            this.chipName_txtBox = new System.Windows.Forms.TextBox();
            this.lnk_HowCreateNewChip = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.lnkSource = new System.Windows.Forms.LinkLabel();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.Vcc_comboBox = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.EccBits_textBox = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.rowAdrCycles_textBox = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.colAdrCycles_textBox = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.LUNs_textBox = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.bloksPLUN_textBox = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.pagesPB_textBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.spareBytesPP_textBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.bytesPP_textBox = new System.Windows.Forms.TextBox();
            this.busWidth_comboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.chipID_textBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.devManuf_textBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // info_label
            // 
            this.info_label.AutoSize = true;
            this.info_label.Location = new System.Drawing.Point(27, 9);
            this.info_label.Name = "info_label";
            this.info_label.Size = new System.Drawing.Size(68, 39);
            this.info_label.TabIndex = 0;
            this.info_label.Text = "message\r\nauthor :\r\nchip source :";
            // 
            // lnk_MITlicens
            // 
            this.lnk_MITlicens.AutoSize = true;
            this.lnk_MITlicens.Location = new System.Drawing.Point(280, 100);
            this.lnk_MITlicens.Name = "lnk_MITlicens";
            this.lnk_MITlicens.Size = new System.Drawing.Size(62, 13);
            this.lnk_MITlicens.TabIndex = 15;
            this.lnk_MITlicens.TabStop = true;
            this.lnk_MITlicens.Text = "MIT-license";
            this.lnk_MITlicens.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMITlicens_LinkClicked);
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new System.Drawing.Point(323, 148);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(212, 23);
            this.btnCreate.TabIndex = 14;
            this.btnCreate.Text = "Create";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // lb_chipName
            // 
            this.lb_chipName.AutoSize = true;
            this.lb_chipName.Location = new System.Drawing.Point(27, 125);
            this.lb_chipName.Name = "lb_chipName";
            this.lb_chipName.Size = new System.Drawing.Size(57, 13);
            this.lb_chipName.TabIndex = 3;
            this.lb_chipName.Text = "Chip name";
            // 
            // chipName_txtBox
            // 
            this.chipName_txtBox.Location = new System.Drawing.Point(30, 150);
            this.chipName_txtBox.Name = "chipName_txtBox";
            this.chipName_txtBox.Size = new System.Drawing.Size(253, 20);
            this.chipName_txtBox.TabIndex = 1;
            this.chipName_txtBox.LostFocus += new System.EventHandler(this.chipName_txtBox_LostFocus);
            // 
            // lnk_HowCreateNewChip
            // 
            this.lnk_HowCreateNewChip.AutoSize = true;
            this.lnk_HowCreateNewChip.Location = new System.Drawing.Point(427, 125);
            this.lnk_HowCreateNewChip.Name = "lnk_HowCreateNewChip";
            this.lnk_HowCreateNewChip.Size = new System.Drawing.Size(108, 13);
            this.lnk_HowCreateNewChip.TabIndex = 16;
            this.lnk_HowCreateNewChip.TabStop = true;
            this.lnk_HowCreateNewChip.Text = "How create new chip";
            this.lnk_HowCreateNewChip.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnk_HowCreateNewChip_LinkClicked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 100);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(253, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "The chip created by you will be distributed under the";
            // 
            // lnkSource
            // 
            this.lnkSource.AutoSize = true;
            this.lnkSource.Location = new System.Drawing.Point(101, 35);
            this.lnkSource.Name = "lnkSource";
            this.lnkSource.Size = new System.Drawing.Size(0, 13);
            this.lnkSource.TabIndex = 7;
            this.lnkSource.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSource_LinkClicked);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.Vcc_comboBox);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.EccBits_textBox);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.rowAdrCycles_textBox);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.colAdrCycles_textBox);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.LUNs_textBox);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.bloksPLUN_textBox);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.pagesPB_textBox);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.spareBytesPP_textBox);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.bytesPP_textBox);
            this.groupBox1.Controls.Add(this.busWidth_comboBox);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.chipID_textBox);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.devManuf_textBox);
            this.groupBox1.Location = new System.Drawing.Point(30, 179);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(505, 338);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "parameters of new chip";
            // 
            // Vcc_comboBox
            // 
            this.Vcc_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Vcc_comboBox.FormattingEnabled = true;
            this.Vcc_comboBox.Items.AddRange(new object[] {
            "3,3",
            "1,8"});
            this.Vcc_comboBox.Location = new System.Drawing.Point(0, 310);
            this.Vcc_comboBox.Name = "Vcc_comboBox";
            this.Vcc_comboBox.Size = new System.Drawing.Size(253, 21);
            this.Vcc_comboBox.TabIndex = 13;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(263, 314);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(86, 13);
            this.label13.TabIndex = 32;
            this.label13.Text = "= Supply voltage";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(263, 287);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(202, 13);
            this.label12.TabIndex = 31;
            this.label12.Text = "= Number of bits ECC correctability per each 512 bytes";
            // 
            // EccBits_textBox
            // 
            this.EccBits_textBox.Location = new System.Drawing.Point(0, 284);
            this.EccBits_textBox.Name = "EccBits_textBox";
            this.EccBits_textBox.Size = new System.Drawing.Size(253, 20);
            this.EccBits_textBox.TabIndex = 12;
            this.EccBits_textBox.LostFocus += new System.EventHandler(this.EccBits_textBox_LostFocus);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(264, 261);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(158, 13);
            this.label11.TabIndex = 29;
            this.label11.Text = "= Number of row address cycles";
            // 
            // rowAdrCycles_textBox
            // 
            this.rowAdrCycles_textBox.Location = new System.Drawing.Point(1, 258);
            this.rowAdrCycles_textBox.Name = "rowAdrCycles_textBox";
            this.rowAdrCycles_textBox.Size = new System.Drawing.Size(253, 20);
            this.rowAdrCycles_textBox.TabIndex = 11;
            this.rowAdrCycles_textBox.LostFocus += new System.EventHandler(this.rowAdrCycles_textBox_LostFocus);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(264, 235);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(175, 13);
            this.label10.TabIndex = 27;
            this.label10.Text = "= Number of column address cycles";
            // 
            // colAdrCycles_textBox
            // 
            this.colAdrCycles_textBox.Location = new System.Drawing.Point(1, 232);
            this.colAdrCycles_textBox.Name = "colAdrCycles_textBox";
            this.colAdrCycles_textBox.Size = new System.Drawing.Size(253, 20);
            this.colAdrCycles_textBox.TabIndex = 10;
            this.colAdrCycles_textBox.LostFocus += new System.EventHandler(this.colAdrCycles_textBox_LostFocus);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(264, 210);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(152, 13);
            this.label9.TabIndex = 25;
            this.label9.Text = "= Number of logical units ( CE )";
            // 
            // LUNs_textBox
            // 
            this.LUNs_textBox.Location = new System.Drawing.Point(1, 207);
            this.LUNs_textBox.Name = "LUNs_textBox";
            this.LUNs_textBox.Size = new System.Drawing.Size(253, 20);
            this.LUNs_textBox.TabIndex = 9;
            this.LUNs_textBox.LostFocus += new System.EventHandler(this.LUNs_textBox_LostFocus);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(263, 184);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(170, 13);
            this.label8.TabIndex = 23;
            this.label8.Text = "= Number of blocks per logical unit";
            // 
            // bloksPLUN_textBox
            // 
            this.bloksPLUN_textBox.Location = new System.Drawing.Point(0, 181);
            this.bloksPLUN_textBox.Name = "bloksPLUN_textBox";
            this.bloksPLUN_textBox.Size = new System.Drawing.Size(253, 20);
            this.bloksPLUN_textBox.TabIndex = 8;
            this.bloksPLUN_textBox.LostFocus += new System.EventHandler(this.bloksPLUN_textBox_LostFocus);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(263, 159);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(144, 13);
            this.label7.TabIndex = 21;
            this.label7.Text = "= Number of pages per block";
            // 
            // pagesPB_textBox
            // 
            this.pagesPB_textBox.Location = new System.Drawing.Point(0, 156);
            this.pagesPB_textBox.Name = "pagesPB_textBox";
            this.pagesPB_textBox.Size = new System.Drawing.Size(253, 20);
            this.pagesPB_textBox.TabIndex = 7;
            this.pagesPB_textBox.LostFocus += new System.EventHandler(this.pagesPB_textBox_LostFocus);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(263, 132);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(167, 13);
            this.label6.TabIndex = 19;
            this.label6.Text = "= Number of spare bytes per page";
            // 
            // spareBytesPP_textBox
            // 
            this.spareBytesPP_textBox.Location = new System.Drawing.Point(0, 129);
            this.spareBytesPP_textBox.Name = "spareBytesPP_textBox";
            this.spareBytesPP_textBox.Size = new System.Drawing.Size(253, 20);
            this.spareBytesPP_textBox.TabIndex = 6;
            this.spareBytesPP_textBox.LostFocus += new System.EventHandler(this.spareBytesPP_textBox_LostFocus);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(263, 106);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(162, 13);
            this.label5.TabIndex = 17;
            this.label5.Text = "= Number of data bytes per page";
            // 
            // bytesPP_textBox
            // 
            this.bytesPP_textBox.Location = new System.Drawing.Point(0, 103);
            this.bytesPP_textBox.Name = "bytesPP_textBox";
            this.bytesPP_textBox.Size = new System.Drawing.Size(253, 20);
            this.bytesPP_textBox.TabIndex = 5;
            this.bytesPP_textBox.LostFocus += new System.EventHandler(this.bytesPP_textBox_LostFocus);
            // 
            // busWidth_comboBox
            // 
            this.busWidth_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.busWidth_comboBox.FormattingEnabled = true;
            this.busWidth_comboBox.Items.AddRange(new object[] {
            "x8",
            "x16"});
            this.busWidth_comboBox.Location = new System.Drawing.Point(0, 73);
            this.busWidth_comboBox.Name = "busWidth_comboBox";
            this.busWidth_comboBox.Size = new System.Drawing.Size(253, 21);
            this.busWidth_comboBox.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(263, 77);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(62, 13);
            this.label4.TabIndex = 14;
            this.label4.Text = "= Bus width";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(263, 48);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(27, 13);
            this.label3.TabIndex = 12;
            this.label3.Text = "= ID";
            // 
            // chipID_textBox
            // 
            this.chipID_textBox.Location = new System.Drawing.Point(0, 45);
            this.chipID_textBox.Name = "chipID_textBox";
            this.chipID_textBox.Size = new System.Drawing.Size(253, 20);
            this.chipID_textBox.TabIndex = 3;
            this.chipID_textBox.LostFocus += new System.EventHandler(this.chipID_textBox_LostFocus);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(263, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(115, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "= Device manufacturer";
            // 
            // devManuf_textBox
            // 
            this.devManuf_textBox.Location = new System.Drawing.Point(0, 19);
            this.devManuf_textBox.Name = "devManuf_textBox";
            this.devManuf_textBox.Size = new System.Drawing.Size(253, 20);
            this.devManuf_textBox.TabIndex = 2;
            this.devManuf_textBox.LostFocus += new System.EventHandler(this.devManuf_textBox_LostFocus);
            // 
            // ChipProviderCreateNewChipUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 529);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lnkSource);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lnk_HowCreateNewChip);
            this.Controls.Add(this.chipName_txtBox);
            this.Controls.Add(this.lb_chipName);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.lnk_MITlicens);
            this.Controls.Add(this.info_label);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ChipProviderCreateNewChipUI";
            this.Text = "Create new chip";
            this.Load += new System.EventHandler(this.ChipProviderCreateNewChipUI_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label info_label;
        private System.Windows.Forms.LinkLabel lnk_MITlicens;
        private System.Windows.Forms.Button btnCreate;
        private System.Windows.Forms.Label lb_chipName;
        private System.Windows.Forms.TextBox chipName_txtBox;
        private System.Windows.Forms.LinkLabel lnk_HowCreateNewChip;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.LinkLabel lnkSource;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox devManuf_textBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox chipID_textBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox busWidth_comboBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox bytesPP_textBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox spareBytesPP_textBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox pagesPB_textBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox bloksPLUN_textBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox LUNs_textBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox colAdrCycles_textBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox rowAdrCycles_textBox;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox EccBits_textBox;
        private System.Windows.Forms.ComboBox Vcc_comboBox;
        private System.Windows.Forms.Label label13;
    }
}
