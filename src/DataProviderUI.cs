/*
 * Holds the NoDataException type and a modal dialog for choosing between two file data schemas.
 * While a schema is selected, the dialog warns when the file will be cropped or padded with FF to
 * fit the part. Schema 1 compares the file length with the part's full size, and schema 2 with the
 * size without the spare area. A file length of zero turns the warnings off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NAND_Prog
{
    /// <summary>
    /// GetDataImplement catches this to return a filler page.
    /// </summary>
    public class NoDataException : Exception
    {
        public NoDataException() : base() { }
    }

    public class DataProviderUI : Form
    {
        private long _fileLength;
        private ChipPart _selectedPart;
        //_fileLength,_selectedPart переносят данные для условных проверок по размеру  выбраного файла. 

        #region Designer 
        private System.ComponentModel.IContainer components;
        private RadioButton schema1;
        private RadioButton schema2;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Button buttonOK;
        private Label message;

        public DataProviderUI(long fileLength, ChipPart selectedPart)
        {
            _fileLength = fileLength;
            _selectedPart = selectedPart;
            InitializeComponent();
        }

        /// <summary>
        /// Without a file length no size warnings appear, because every check requires a nonzero
        /// length.
        /// </summary>
        public DataProviderUI(ChipPart selectedPart)
        {
            _selectedPart = selectedPart;
            _fileLength = 0;
            InitializeComponent();
        }

        /// <summary>
        /// Returns 1 or 2 for the checked schema, or 0 when neither is selected.
        /// </summary>
        public byte GetSchema()
        {
            if (schema1.Checked)
                return 1;
            else if (schema2.Checked)
                return 2;
            return 0;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the dialog when it is shown modally.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Checks against the full size, spare area included; equal sizes show no message.
        /// </summary>
        private void schema1_CheckedChanged(object sender, EventArgs e)
        {
            message.Text = null;
            if (schema1.Checked == true)
            {
                string str = null;

                if (_fileLength > _selectedPart.FullSize() && _fileLength != 0)
                    str = "The file size is larger than the size " + _selectedPart.name + " .The file will be cropped in size " + _selectedPart.name + ".";

                if (_fileLength < _selectedPart.FullSize() && _fileLength != 0)
                    str = ("The file size is smaller than the size" + _selectedPart.name + ".The file will be supplemented FF");

                if (str != null)
                    message.Text = str;

            }
        }

        /// <summary>
        /// For example, with FullSize 2112 and spare 64 the limit is 2048, so a 2100-byte file is
        /// too large here but too small under schema 1.
        /// </summary>
        private void schema2_CheckedChanged(object sender, EventArgs e)
        {
            message.Text = null;
            if (schema2.Checked == true)
            {
                string str = null;

                if (_fileLength > _selectedPart.FullSize() - _selectedPart.SpareAreaSize() && _fileLength != 0)
                    str = "The file size is larger than the size " + _selectedPart.name + " .The file will be cropped in size " + _selectedPart.name + ".";

                if (_fileLength < _selectedPart.FullSize() - _selectedPart.SpareAreaSize() && _fileLength != 0)
                    str = ("The file size is smaller than the size" + _selectedPart.name + ".The file will be supplemented FF");

                if (str != null)
                    message.Text = str;
            }
        }

        private void DataProviderUI_Load(object sender, EventArgs e)
        {
            // Centres on Owner, so the dialog must be shown with an owner.
            Location = new Point(Owner.Location.X + Owner.Width / 2 - Width / 2,
                Owner.Location.Y + Owner.Height / 2 - Height / 2);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.schema1 = new System.Windows.Forms.RadioButton();
            this.schema2 = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.message = new System.Windows.Forms.Label();
            this.SuspendLayout();

            this.schema1.AutoSize = true;
            this.schema1.Location = new System.Drawing.Point(24, 73);
            this.schema1.Name = "schema1";
            this.schema1.Size = new System.Drawing.Size(14, 13);
            this.schema1.TabIndex = 0;
            this.schema1.TabStop = true;
            this.schema1.UseVisualStyleBackColor = true;
            this.schema1.CheckedChanged += new System.EventHandler(this.schema1_CheckedChanged);

            this.schema2.AutoSize = true;
            this.schema2.Location = new System.Drawing.Point(24, 183);
            this.schema2.Name = "schema2";
            this.schema2.Size = new System.Drawing.Size(14, 13);
            this.schema2.TabIndex = 1;
            this.schema2.TabStop = true;
            this.schema2.UseVisualStyleBackColor = true;
            this.schema2.CheckedChanged += new System.EventHandler(this.schema2_CheckedChanged);

            this.groupBox1.Location = new System.Drawing.Point(55, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(436, 86);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Schema #1";

            this.groupBox2.Location = new System.Drawing.Point(55, 116);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(436, 92);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Schema #2";

            this.buttonOK.Location = new System.Drawing.Point(166, 283);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(174, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);

            this.message.AutoSize = true;
            this.message.Location = new System.Drawing.Point(21, 241);
            this.message.Name = "message";
            this.message.Size = new System.Drawing.Size(0, 13);
            this.message.TabIndex = 5;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(503, 325);

            this.Controls.Add(this.message);
            this.Controls.Add(this.schema2);
            this.Controls.Add(this.schema1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "DataProviderUI";
            this.Text = "File data schema";
            this.Load += new System.EventHandler(this.DataProviderUI_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
