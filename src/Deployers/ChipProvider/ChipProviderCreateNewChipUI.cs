/*
 * Lets the user define a new chip from a template chip and submit it to the chip server. On load
 * the form fills the manufacturer and supply voltage from templateChip, the organization fields
 * from the static Chip.memOrg, and the ID from a live identification through ChipMaker. Each text
 * field is checked when it loses focus, and the handler either sets an error on errorProvider or
 * clears it and writes back a normalized value. btnCreate_Click sends the request only if
 * ValidAllParameters finds no error text, then serializes the fields to JSON, posts them with the
 * new name and the template name, and shows the reply's message, author and source link. Load and
 * ShowDialog both dereference templateChip, so it must be assigned before the form is shown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace NAND_Prog.Deployers.ChipProvider
{
    using ChipMaker = NAND_Prog.ChipMaker;

    public partial class ChipProviderCreateNewChipUI : Form
    {
        /// <summary>
        /// Base font size of info_label, taken once at construction. ShowDialog draws the label 2
        /// points larger and btnCreate_Click restores this size, so neither step compounds across
        /// repeated calls.
        /// </summary>
        private float _currentSize;
        /// <summary>
        /// Assigned only after the user confirms creation, just before the server request, so it
        /// can hold a name even when that request later fails.
        /// </summary>
        public string chip_name { get; internal set; }
        public Chip templateChip { get; internal set; }
        public string templateChipSource { get; internal set; }

        public ChipProviderCreateNewChipUI()
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.CenterParent;
            this._currentSize = this.info_label.Font.Size;//for change font size for info_label
            
        }

        /// <summary>
        /// GetID is awaited before the other fields are filled, so they appear only after
        /// identification completes. Setting Text here does not raise LostFocus, so prefilled
        /// values get no error and pass ValidAllParameters until the user leaves each box.
        /// </summary>
        private async void ChipProviderCreateNewChipUI_Load(object sender, EventArgs e)
        {
            this.devManuf_textBox.Text = this.templateChip.devManuf;//copy string with Manuf
            this.chipID_textBox.Text = await GetID();
            // Index 0 is "x8" in the designer list. Any other width selects "x16".
            if (Chip.memOrg.width == Organization.x8)
            {
                this.busWidth_comboBox.SelectedIndex = 0;
            }
            else
            {
                this.busWidth_comboBox.SelectedIndex = 1;
            }
            this.bytesPP_textBox.Text = Chip.memOrg.bytesPP.ToString();
            this.spareBytesPP_textBox.Text = Chip.memOrg.spareBytesPP.ToString();
            this.pagesPB_textBox.Text = Chip.memOrg.pagesPB.ToString();
            this.bloksPLUN_textBox.Text = Chip.memOrg.bloksPLUN.ToString();
            this.LUNs_textBox.Text = Chip.memOrg.LUNs.ToString();
            this.colAdrCycles_textBox.Text = Chip.memOrg.colAdrCycles.ToString();
            this.rowAdrCycles_textBox.Text = Chip.memOrg.rowAdrCycles.ToString();
            this.EccBits_textBox.Text = Chip.memOrg.EccBits.ToString();
            // Index 0 is "3,3". Every supply value other than v3_3 selects "1,8".
            if(this.templateChip.powerSupply == Vcc.v3_3)
            {
                this.Vcc_comboBox.SelectedIndex = 0;//3,3
            }
            else
            {
                this.Vcc_comboBox.SelectedIndex = 1;//1,8
            }

        }

        /// <summary>
        /// Uses new rather than override, so the warning text and red enlarged font apply only when
        /// the call goes through a reference of this class type. The DialogResult of
        /// base.ShowDialog is discarded.
        /// </summary>
        public new void ShowDialog(IWin32Window owner)
        {

            // templateChip is concatenated through its ToString.
            this.info_label.Text = "To create a new chip, the " + this.templateChip 
                + " will be used as a template.\r\n" +
                "Make sure that the name of the new chip EXACTLY matches the documentation.\r\n" +
                " It will be impossible to change the name of the chip in the future !!!\r\n\r\n";

            // The size is computed from the stored _currentSize, not the label's current font, so
            // showing the dialog twice still gives base size + 2.
            this.info_label.Font = new Font(this.info_label.Font.Name,this._currentSize+2, this.info_label.Font.Style, this.info_label.Font.Unit);
            this.info_label.ForeColor = Color.Red;

            base.ShowDialog(owner);

        }
     
        private void lnkMITlicens_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://opensource.org/licenses/MIT");
        }

        /// <summary>
        /// The order of steps matters. Validation runs first. Status and wait cursor are set before
        /// the confirmation box, and the early return on Cancel still runs the finally block, which
        /// restores both.
        /// </summary>
        private async void btnCreate_Click(object sender, EventArgs e)
        {
            if (!this.ValidAllParameters())
            {
                return;
            }
            try
            {
                LogHelper.Status(true);
                this.Cursor = Cursors.WaitCursor;
                if (MessageBox.Show("You really want to create a " + this.chipName_txtBox.Text + " chip", "Warning!!!",
                    MessageBoxButtons.OKCancel) != DialogResult.OK)
                {
                     return;
                }

                // chipName_txtBox already holds the name as normalized by Valid, for example upper
                // case with underscores.
                this.chip_name = this.chipName_txtBox.Text;
                this.info_label.Font = new Font(this.info_label.Font.Name, this._currentSize, this.info_label.Font.Style, this.info_label.Font.Unit);
                this.info_label.ForeColor = Color.Black;
                this.lnkSource.Text = "";
                this.info_label.Text = "The process of creating a new chip may take some time(about 5 min.)\r\n";
                this.info_label.Text += "Wait for the procedure to complete.\r\n";
                // JSON property names come from the anonymous member names. Convert.ToInt32 throws
                // on empty or non-numeric text, which the catch below reports. The ID drops its
                // dashes, so "AA-BB-CC" is sent as "AABBCC". For vcc, "3,3" becomes "3.3" and is
                // parsed with the invariant culture, giving 3.3f whatever the system locale.
                var data = JsonConvert.SerializeObject(new {
                    devManuf = this.devManuf_textBox.Text,
                    name = this.chipName_txtBox.Text,
                    id = this.chipID_textBox.Text.Replace("-", ""),
                    width = this.busWidth_comboBox.Text,
                    bytesPP = Convert.ToInt32(this.bytesPP_textBox.Text),
                    spareBytesPP = Convert.ToInt32(this.spareBytesPP_textBox.Text),
                    pagesPB = Convert.ToInt32(this.pagesPB_textBox.Text),
                    bloksPLUN = Convert.ToInt32(this.bloksPLUN_textBox.Text),
                    LUNs = Convert.ToInt32(this.LUNs_textBox.Text),
                    colAdrCycles = Convert.ToInt32(this.colAdrCycles_textBox.Text),
                    rowAdrCycles = Convert.ToInt32(this.rowAdrCycles_textBox.Text),
                    vcc = Convert.ToSingle(this.Vcc_comboBox.Text.Replace(',', '.'), CultureInfo.InvariantCulture),
                    EccBits = Convert.ToInt32(this.EccBits_textBox.Text)
                }); 
                
                // The template chip's name is sent along with the new name and the JSON payload.
                string result = await ChipServer.Instance.AddNewChipToDB(this.chip_name, data,this.templateChip.name);
                // JObject.Parse throws if the reply is not a JSON object, and that lands in the
                // catch. A missing key casts to null and concatenates as empty text.
                var json = JObject.Parse(result);
                this.info_label.Text = (string)json["message"] + "\r\nAuthor : " + (string)json["author"] +  "\r\nChip source : \r\n";
                this.lnkSource.Text = (string)json["source"];
                this.info_label.Text += "To edit this chip, go to the repository at the link above";
     
                   
                 
            }
            catch (Exception ex)
            {
                // Any failure in serialization, the request or parsing ends here. The label shows
                // the exception message, and chip_name keeps the value assigned above.
                this.info_label.Text = ex.Message + "\r\nFailed to create new chip";
            }
            finally
            {
                this.Cursor = Cursors.Default;
                LogHelper.Status(false);
            }
        }

        /// <summary>
        /// Returns false at the first control with non-empty error text. GetError returns "" for a
        /// control with no error set. No handler in this class sets an error on busWidth_comboBox
        /// or Vcc_comboBox.
        /// </summary>
        private bool ValidAllParameters()
        {
            if (errorProvider.GetError(this.chipName_txtBox) != "")
            {
                return false;
            }
            else if (errorProvider.GetError(this.devManuf_textBox) != "")
            {
                return false;
            }
            else if (errorProvider.GetError(this.chipID_textBox) != "")
            {
                return false;
            }
            else if (errorProvider.GetError(this.busWidth_comboBox) != "")
            {
                return false;
            }
            else if (errorProvider.GetError(this.bytesPP_textBox) != "")
            {
                return false;
            }
            else if (errorProvider.GetError(this.spareBytesPP_textBox) != "")
            {
                return false;
            }
            else if (errorProvider.GetError(this.pagesPB_textBox) != "")
            {
                return false;
            }
            else if (errorProvider.GetError(this.bloksPLUN_textBox) != "")
            {
                return false;
            }
            else if (errorProvider.GetError(this.LUNs_textBox) != "")
            {
                return false;
            }
            else if (errorProvider.GetError(this.colAdrCycles_textBox) != "")
            {
                return false;
            }
            else if (errorProvider.GetError(this.rowAdrCycles_textBox) != "")
            {
                return false;
            }
            else if (errorProvider.GetError(this.EccBits_textBox) != "")
            {
                return false;
            }
            else if (errorProvider.GetError(this.Vcc_comboBox) != "")
            {
                return false;
            }
            else
            {
                return true;
            }



        }

        /// <summary>
        /// BitConverter.ToString renders the normalized bytes as uppercase hex pairs joined by
        /// dashes, for example {0x12, 0xAB} gives "12-AB". This dashed form is what
        /// chipID_textBox_LostFocus restores and what btnCreate_Click strips.
        /// </summary>
        private async Task<string> GetID()
        {
            Register idReg = ChipMaker.Instance.CreateIDReg();
            await ChipMaker.Instance.IdentChipByID(idReg);


            
            return BitConverter.ToString(ChipMaker.Instance.IdNormilize(idReg.GetContent()));


        }
        
        /// <summary>
        /// The text comes from the server reply. It is opened only when it parses as an absolute
        /// http or https URI, and any other text is ignored.
        /// </summary>
        private void lnkSource_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!String.IsNullOrEmpty(lnkSource.Text))
            {
                Uri sourceUri;
                if (Uri.TryCreate(this.lnkSource.Text, UriKind.Absolute, out sourceUri)
                    && (sourceUri.Scheme == Uri.UriSchemeHttp || sourceUri.Scheme == Uri.UriSchemeHttps))
                {
                    System.Diagnostics.Process.Start(sourceUri.AbsoluteUri);
                }
            }
           

        }

        private void lnk_HowCreateNewChip_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://wiki.example/How-create-new-chip");

        }
        /// <summary>
        /// Returns false for empty text or any character that is invalid in a file name. Otherwise
        /// it replaces every non-letter, non-digit with '_', upper-cases the result and writes it
        /// back through ref. For example "k9f 1g08" becomes "K9F_1G08". On a false result
        /// strLiteral is left unchanged.
        /// </summary>
        private bool Valid(ref string strLiteral)
        {
            //if empty
            if (String.IsNullOrEmpty(strLiteral))
            {
                return false;
            }
            // Check for invalid characters
            var invalidName = Path.GetInvalidFileNameChars();

            // Test whether there are invalid characters
            foreach (var ch in invalidName)
            {
                if (strLiteral.Contains(ch))
                {
                    return false;
                }
            }
            //split
            char[] charArray = strLiteral.ToArray();
            //replace 
            for (int i = 0; i < charArray.Length; i++)
            {
                if (char.IsLetterOrDigit(charArray[i]))
                {

                }
                else
                {
                    charArray[i] = '_';
                }
            }
            //join
            strLiteral = new String(charArray);
            //to upper
            strLiteral = strLiteral.ToUpper();
            return true;
        }

        #region  Validation
        /// <summary>
        /// When the check fails, the error is set and the box keeps what the user typed. When it
        /// passes, the error is cleared and the normalized text replaces the input. The
        /// manufacturer handler follows the same pattern.
        /// </summary>
        private void chipName_txtBox_LostFocus(object sender, EventArgs e)
        {
            string strLiteral = (sender as TextBox).Text;
            if (!Valid(ref strLiteral))
            {
                errorProvider.SetError(sender as TextBox, " not valid character(s)");
                return;
            }
            errorProvider.SetError(sender as TextBox, "");
            (sender as TextBox).Text = strLiteral;


        }

        private void devManuf_textBox_LostFocus(object sender, EventArgs e)
        {
            string strLiteral = (sender as TextBox).Text;
            if (!Valid(ref strLiteral))
            {
                errorProvider.SetError(sender as TextBox, " not valid character(s)");
                return;
            }
            errorProvider.SetError(sender as TextBox, "");
            (sender as TextBox).Text = strLiteral;

        }

        /// <summary>
        /// Valid turns the dashes from GetID into underscores, and this handler turns every
        /// underscore back into '-'. "12-ab" becomes "12_AB" and then "12-AB". A space would also
        /// end up as '-'.
        /// </summary>
        private void chipID_textBox_LostFocus(object sender, EventArgs e)
        {
            string strLiteral = (sender as TextBox).Text;
            if (!Valid(ref strLiteral))
            {
                errorProvider.SetError(sender as TextBox, " not valid character(s)");
                return;
            }
            errorProvider.SetError(sender as TextBox, "");
            (sender as TextBox).Text = strLiteral.Replace("_", "-");
        }

        /// <summary>
        /// Must be a multiple of 256 from 256 to 32768. 2048 passes, while 2000 fails (2000 % 256 =
        /// 208). Non-numeric text and int overflow throw inside Convert and share the same catch.
        /// Writing numb back normalizes "02048" to "2048".
        /// </summary>
        private void bytesPP_textBox_LostFocus(object sender, EventArgs e)
        {
            try
            {
                int numb = Convert.ToInt32((sender as TextBox).Text);
                if((numb % 256 != 0)||(numb < 256)||(numb > 32768))
                {
                    throw new Exception();
                }
                errorProvider.SetError(sender as TextBox, "");
                (sender as TextBox).Text = numb.ToString();

            }
            catch
            {
                errorProvider.SetError(sender as TextBox, " not valid value");
            }


        }


        private void spareBytesPP_textBox_LostFocus(object sender, EventArgs e)
        {
            try
            {
                int numb = Convert.ToInt32((sender as TextBox).Text);
                // The upper limit is half of the bytesPP box's current text, so 2048 allows up to
                // 1024. If that box is not numeric, this throws and the spare field is flagged. A
                // later change to bytesPP does not recheck this field.
                if ((numb < 0) || (numb > (Convert.ToInt32(this.bytesPP_textBox.Text) / 2)))
                {
                    throw new Exception();
                }
                errorProvider.SetError(sender as TextBox, "");
                (sender as TextBox).Text = numb.ToString();

            }
            catch
            {
                errorProvider.SetError(sender as TextBox, " not valid value");
            }
        }


        private void pagesPB_textBox_LostFocus(object sender, EventArgs e)
        {
            try
            {
                int numb = Convert.ToInt32((sender as TextBox).Text);
                // Any positive int is accepted, and zero or negative values are flagged.
                if ((numb <= 0))
                {
                    throw new Exception();
                }
                errorProvider.SetError(sender as TextBox, "");
                (sender as TextBox).Text = numb.ToString();

            }
            catch
            {
                errorProvider.SetError(sender as TextBox, " not valid value");
            }
        }


        private void bloksPLUN_textBox_LostFocus(object sender, EventArgs e)
        {
            try
            {
                int numb = Convert.ToInt32((sender as TextBox).Text);
                // Same positive-only rule as pagesPB, with no upper bound below int.MaxValue.
                if ((numb <= 0))
                {
                    throw new Exception();
                }
                errorProvider.SetError(sender as TextBox, "");
                (sender as TextBox).Text = numb.ToString();

            }
            catch
            {
                errorProvider.SetError(sender as TextBox, " not valid value");
            }
        }

        private void LUNs_textBox_LostFocus(object sender, EventArgs e)
        {
            try
            {
                int numb = Convert.ToInt32((sender as TextBox).Text);
                // Accepted range is 1 to 4.
                if ((numb <= 0)||(numb > 4))
                {
                    throw new Exception();
                }
                errorProvider.SetError(sender as TextBox, "");
                (sender as TextBox).Text = numb.ToString();

            }
            catch
            {
                errorProvider.SetError(sender as TextBox, " not valid value");
            }
        }

        private void colAdrCycles_textBox_LostFocus(object sender, EventArgs e)
        {
            try
            {
                int numb = Convert.ToInt32((sender as TextBox).Text);
                // Accepted range is 1 to 3.
                if ((numb <= 0) || (numb > 3))
                {
                    throw new Exception();
                }
                errorProvider.SetError(sender as TextBox, "");
                (sender as TextBox).Text = numb.ToString();

            }
            catch
            {
                errorProvider.SetError(sender as TextBox, " not valid value");
            }
        }

        private void rowAdrCycles_textBox_LostFocus(object sender, EventArgs e)
        {
            try
            {
                int numb = Convert.ToInt32((sender as TextBox).Text);
                // Accepted range is 1 to 5.
                if ((numb <= 0) || (numb > 5))
                {
                    throw new Exception();
                }
                errorProvider.SetError(sender as TextBox, "");
                (sender as TextBox).Text = numb.ToString();

            }
            catch
            {
                errorProvider.SetError(sender as TextBox, " not valid value");
            }
        }

        private void EccBits_textBox_LostFocus(object sender, EventArgs e)
        {
            try
            {
                int numb = Convert.ToInt32((sender as TextBox).Text);
                // Accepted range is 0 to 1000, so zero is valid here, unlike the count fields.
                if ((numb < 0) || (numb > 1000))
                {
                    throw new Exception();
                }
                errorProvider.SetError(sender as TextBox, "");
                (sender as TextBox).Text = numb.ToString();

            }
            catch
            {
                errorProvider.SetError(sender as TextBox, " not valid value");
            }
        }


        #endregion
    }
}
