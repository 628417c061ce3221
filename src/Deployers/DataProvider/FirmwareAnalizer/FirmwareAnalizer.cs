/*
 * Converts NAND dumps between a full raw image (.bin) and a sparse .jpnand form, which holds a
 * small header followed by records of an 8-byte page offset plus one page of data. The two buttons
 * and the GetFileName methods open a file dialog and keep the chosen path in _selectedFileName.
 * ConvertToBin and ConvertToJPnand check the input against the current chip and then run the copy
 * on a long-running task. Page positions are tracked by walking Chip.instance.NextPage from page
 * 0, and the walk's ArgumentOutOfRangeException is taken as the end of the chip.
 */
using System;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.IO;

namespace NAND_Prog.Deployers.DataProvider.FirmwareAnalizer
{
    internal class FirmwareAnalizer : Form
    {
        /// <summary>
        /// Path from the most recent successful dialog; it stays at its previous value when a
        /// dialog is cancelled, because the handler throws first.
        /// </summary>
        public String _selectedFileName
        {
            get; private set;
        }

        /// <summary>
        /// Only its directory is used, as the dialogs' starting folder.
        /// </summary>
        private string sourceFilePath;
        private string targetFilePath;
        private Button toBin_button;
        private Button toJPnand_button;

        
        public FirmwareAnalizer(string sourceFilePath, string targetFilePath)
        {
            this.sourceFilePath = sourceFilePath;
            this.targetFilePath = targetFilePath;
           
        }

        private void InitializeComponent()
        {
            toJPnand_button = new System.Windows.Forms.Button();
            toBin_button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // toJPnand_button
            // 
            toJPnand_button.Location = new System.Drawing.Point(513, 29);
            toJPnand_button.Name = "toJPnand_button";
            toJPnand_button.Size = new System.Drawing.Size(154, 23);
            toJPnand_button.TabIndex = 0;
            toJPnand_button.Text = "Convert *.bin to *.jpnand";
            toJPnand_button.UseVisualStyleBackColor = true;
            toJPnand_button.Click += new System.EventHandler(this.toJPnand_button_Click);
            // 
            // toBin_button
            // 
            toBin_button.Location = new System.Drawing.Point(513, 90);
            toBin_button.Name = "toBin_button";
            toBin_button.Size = new System.Drawing.Size(154, 23);
            toBin_button.TabIndex = 1;
            toBin_button.Text = "Convert *.jpnand to *.bin";
            toBin_button.UseVisualStyleBackColor = true;
            toBin_button.Click += new System.EventHandler(this.toBin_button_Click);
            // 
            // FirmwareAnalizer
            // 
            ClientSize = new System.Drawing.Size(679, 457);
            Controls.Add(this.toBin_button);
            Controls.Add(this.toJPnand_button);
            Name = "FirmwareAnalizer";
            ResumeLayout(false);
        }

        /// <summary>
        /// Asks for a .bin file; cancelling throws OperationCanceledException to whoever raised the
        /// click, and an empty name throws a plain Exception.
        /// </summary>
        private void toJPnand_button_Click(object sender, System.EventArgs e)
        {
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                if (!string.IsNullOrEmpty(sourceFilePath))
                {
                    fileDialog.InitialDirectory = Path.GetDirectoryName(sourceFilePath);
                }
                fileDialog.Filter = "bin files (*.bin)|*.bin";
                fileDialog.FilterIndex = 1;
                fileDialog.RestoreDirectory = true;


                if (fileDialog.ShowDialog() != DialogResult.OK)
                    throw new OperationCanceledException();

                if (fileDialog.FileName == String.Empty)
                    throw new Exception();

                this._selectedFileName = fileDialog.FileName;
            }
        }

        

      

        /// <summary>
        /// Same flow as the .bin picker, but filtered to .jpnand files.
        /// </summary>
        private void toBin_button_Click(object sender, System.EventArgs e)
        {
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                if (!string.IsNullOrEmpty(sourceFilePath))
                {
                    fileDialog.InitialDirectory = Path.GetDirectoryName(sourceFilePath);
                }
                fileDialog.Filter = "jpnand files (*.jpnand)|*.jpnand";
                fileDialog.FilterIndex = 1;
                fileDialog.RestoreDirectory = true;


                if (fileDialog.ShowDialog() != DialogResult.OK)
                    throw new OperationCanceledException();

                if (fileDialog.FileName == String.Empty)
                    throw new Exception();

                this._selectedFileName = fileDialog.FileName;
            }
        }

        /// <summary>
        /// Runs the dialog directly, so a caller can read _selectedFileName right after it returns
        /// or catch the cancellation.
        /// </summary>
        internal void GetFileNameToBin()
        {
            toBin_button_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Rejects partial dumps and dumps of another chip before any output is written, then
        /// converts off the UI thread, writing the .bin next to the source.
        /// </summary>
        public async Task ConvertToBin(string jpnandFilePath)
        {
            try
            {
                JPnandFileHeader header = Chip.chipprovider.dataProvider.GetJPnandFileHeader(jpnandFilePath);

                // A non-zero start offset marks a dump of selected pages, which cannot fill a
                // whole image.
                if(header.startOffset != 0)
                 throw new Exception("The selected file contains data of individual pages only (not full chip)");

                // Record data must be exactly one full page of the current chip, or the offsets
                // would not line up with the page walk.
                if (header.sizeOnePortionData != Page.full_size)
                    throw new Exception("The selected file is not a "+Chip.instance.name+" dump");

                string binFilePath = Path.ChangeExtension(jpnandFilePath, "bin");


                await Task.Factory.StartNew(() => {
                    this.SaveJPnandAsBin(jpnandFilePath, binFilePath);
                }, TaskCreationOptions.LongRunning); 

             

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Rebuilds the flat image: each gap between stored offsets is filled with erased pages, so
        /// page N of the chip lands at byte N times the page size in the output.
        /// </summary>
        private void SaveJPnandAsBin(string sourceFilePath, string targetFilePath)
        {

            JPnandFileHeader header = Chip.chipprovider.dataProvider.GetJPnandFileHeader(sourceFilePath);
            // Byte count to skip so that reading starts at the first record.
            short headerSeek = Chip.chipprovider.dataProvider.FileHeaderOffset(header);
            Page NextPage = Chip.instance.Lun(0).MemoryArea(0).Block(0).Page(0);


            long prevPageOffset;
            byte[] page;
            // An erased NAND page reads as all 0xFF, so gaps are filled with that value.
            byte[] emptyPage = new byte[header.sizeOnePortionData];
            for (int i = 0; i < emptyPage.Length; i++) emptyPage[i] = 0xFF;


            using (var jpnandStream = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.None))
            {


                long fileLenth = jpnandStream.Length;

                jpnandStream.Position += headerSeek;

                using (BinaryReader jpnandFileReader = new BinaryReader(jpnandStream, System.Text.Encoding.UTF8))
                {

                    using (var binfileStream = new FileStream(targetFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
                    {

                        using (BinaryWriter binFileWriter = new BinaryWriter(binfileStream, System.Text.Encoding.UTF8))
                        {
                            try
                            {
                                // Each pass reads one record and stops when the stream reaches
                                // exactly the file length.
                                while (jpnandStream.Position != fileLenth)
                                {
                                    prevPageOffset = jpnandFileReader.ReadInt64();

                                    // Pads until the walk reaches the record's page; for example,
                                    // if the first record holds page 2's offset, two empty pages
                                    // are written first. An offset that never matches ends the
                                    // walk with the out-of-range exception.
                                    while (NextPage.OffSet() != prevPageOffset)
                                    {
                                        binFileWriter.Write(emptyPage);
                                        NextPage = Chip.instance.NextPage(NextPage);
                                    }

                                    // The record's data directly follows its offset.
                                    page = jpnandFileReader.ReadBytes((int)header.sizeOnePortionData);
                                    binFileWriter.Write(page);

                                    // Steps past the page just written so the next record's gap is
                                    // counted from the following page.
                                    NextPage = Chip.instance.NextPage(NextPage);

                                }

                                // Pads the rest of the chip after the last record; the loop only
                                // ends when NextPage throws past the last page.
                                while (true)
                                {
                                    binFileWriter.Write(emptyPage);
                                    NextPage = Chip.instance.NextPage(NextPage);
                                }
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                // Reaching the end of the chip is the normal way out, so the
                                // exception is swallowed and the writers close.
                                return;
                            }
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Same as GetFileNameToBin, for picking a .bin file.
        /// </summary>
        internal void GetFileNameToJPnand()
        {
            toJPnand_button_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// The .bin must be exactly the chip's full size; the header is written first, because
        /// SaveBinAsJPnand reads it back from the new file.
        /// </summary>
        public async Task ConvertToJPnand(string binFilePath)
        {
            FileInfo file = new FileInfo(binFilePath);

            if(file.Length != Chip.instance.FullSize())
             throw new Exception("The file size does not match the size of the chip");

            string jpNandFilePath = Path.ChangeExtension(binFilePath, "jpnand");

            await Task.Factory.StartNew(() => {
                CreateAndSaveJPNANDHeaderToFile(jpNandFilePath);
                SaveBinAsJPnand(binFilePath, jpNandFilePath);
            }, TaskCreationOptions.LongRunning); 

           
        }

        /// <summary>
        /// Writes a full-chip header: the version marker, a zero start offset and the page size as
        /// the record data size.
        /// </summary>
        private void CreateAndSaveJPNANDHeaderToFile(string targetFilePath)
        {

            // Written as UTF-8 chars, so these ASCII characters take one byte each.
            char[] FileVerMarker = new char[12] { 'j', 'p', 'n', 'a', 'n', 'd', '.', 'v', 'e', 'r', '0', '1' };

            long startOffset = 0;
            long sizeOnePortionData = Page.full_size;

            using (FileStream binfileStream = new FileStream(targetFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                using (BinaryWriter binFileWriter = new BinaryWriter(binfileStream, System.Text.Encoding.UTF8))
                {
                    // FileMode.Create truncates any older .jpnand, so leftover records do not
                    // survive.
                    binFileWriter.Write(FileVerMarker);
                    binFileWriter.Write(startOffset);
                    binFileWriter.Write(sizeOnePortionData);
                }
            }
        }

        /// <summary>
        /// Copies the image page by page but keeps only pages that are not erased, each stored
        /// after its chip offset.
        /// </summary>
        private void SaveBinAsJPnand(string sourceFilePath, string targetFilePath)
        {

            // The header is read from the file just written, so its size fields match what the
            // reader side expects.
            JPnandFileHeader header = Chip.chipprovider.dataProvider.GetJPnandFileHeader(targetFilePath);
            short headerSeek = Chip.chipprovider.dataProvider.FileHeaderOffset(header);


            byte[] page = new byte[Page.full_size];
            Page NextPage = Chip.instance.Lun(0).MemoryArea(0).Block(0).Page(0);


            using (var BinFileStream = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.None))
            {


                long fileLenth = BinFileStream.Length;

                using (BinaryReader binFileReader = new BinaryReader(BinFileStream, System.Text.Encoding.UTF8))
                {

                    using (FileStream JPNandFileStream = new FileStream(targetFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
                    {
                        // Records are appended after the header written earlier in the same file.
                        JPNandFileStream.Position += headerSeek;

                        using (BinaryWriter JPNandFileWriter = new BinaryWriter(JPNandFileStream, System.Text.Encoding.UTF8))
                        {


                            while (BinFileStream.Position < fileLenth)
                            {

                                // The earlier file-size check makes the image a whole number of
                                // pages, so each read returns a full page.
                                page = binFileReader.ReadBytes((int)header.sizeOnePortionData);

                                // A page counts as empty only when every byte is 0xFF; the first
                                // other byte stops the scan.
                                bool pageIsEmpty = true;
                                for (int j = 0; j < (int)header.sizeOnePortionData; j++)
                                {
                                    if (page[j] != 0xFF)
                                    {
                                        pageIsEmpty = false;
                                        break;
                                    }
                                }

                                // Empty pages are left out, which is what makes the output sparse
                                // and why the reverse conversion fills gaps.
                                if (pageIsEmpty == false)
                                {
                                    long pageOffset = NextPage.OffSet();
                                    JPNandFileWriter.Write(pageOffset);
                                    JPNandFileWriter.Write(page);
                                };

                                // Advancing past the last page throws; ignoring it lets the loop
                                // finish on the read position instead.
                                try
                                {
                                    NextPage = Chip.instance.NextPage(NextPage);
                                }
                                catch (ArgumentOutOfRangeException) { }

                            }
                        }
                    }
                }
            }


        }
    }
}
