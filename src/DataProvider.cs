/*
 * Moves page data between chip operations and .jpnand files, and adds file-related items to the
 * chip context menu. A .jpnand file holds a 28-byte header followed by records, each an 8-byte
 * chip offset and one portion of page data; all-0xFF pages are not stored. For a read, the begin
 * handler creates the file and writes the header, SaveData appends one record per page, and
 * EndOperation closes the stream. For programming and verifying, the begin handlers open a file,
 * place the shared read stream just past the header and uncheck pages that have no record. GetData
 * then finds each page by seeking from the stream's current position. EndOperation resets the
 * delegate to the remapping reader.
 */
using NAND_Prog.Deployers.DataProvider.FirmwareAnalizer;
using NAND_Prog.UILib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace NAND_Prog
{
    public class DataProvider : IDisposable, IEmploy
    {
        /// <summary>
        /// When true, a read writes to a generated time-stamped name in targetFileFolder; when
        /// false, a save dialog asks for the name.
        /// </summary>
        public bool autoFileName { get; set; } = true;
        /// <summary>
        /// Defaults to a "Damps" folder under the current directory; GenerateTargetFileName and the
        /// register save create it when needed.
        /// </summary>
        public string targetFileFolder { get; set; } = Path.Combine(Directory.GetCurrentDirectory() + @"\Damps");
        /// <summary>
        /// File start offset minus the selected part's offset, set by MapFileToChipPart. It is
        /// added to chip page offsets when matching file records, so a file read from 0x20000 and
        /// programmed from 0x10000 gives 0x10000, and chip page 0x10000 takes the record stored at
        /// 0x20000.
        /// </summary>
        private long _baseOffset;
        /// <summary>
        /// Bytes of page data in one record, taken from the file header; it also sizes the filler
        /// buffers.
        /// </summary>
        private long _sizeOnePortionData;
        /// <summary>
        /// Filler byte for pages that have no record in the file; it matches the 0xFF pages that
        /// SaveData skips.
        /// </summary>
        private byte _gapSymbol = byte.MaxValue;

        /// <summary>
        /// Set only after a programming source is accepted; the verifier, the fixer and the
        /// converters reuse it later.
        /// </summary>
        private string _sourceFilePath = string.Empty;
        /// <summary>
        /// Last file written by a read; verification, the viewer and the converters read it back.
        /// </summary>
        private string _targetFilePath = string.Empty;

        /// <summary>
        /// Open only during a read operation; SaveData appends to it and EndOperation disposes it.
        /// </summary>
        private FileStream _saveDataFileStream;

        /// <summary>
        /// Shared cursor for GetData. Every lookup starts at its current position, which must sit
        /// on a record's address field.
        /// </summary>
        private FileStream _getDataFileStream;

        /// <summary>
        /// Selects remapped or plain lookup; EndOperation, PrepaireOldDataToVerified and
        /// GetDataForViewer switch it.
        /// </summary>
        private delegate byte[] GetDataDelegate(ChipPart page);
        private GetDataDelegate _getDataHandler;

        private bool disposedValue;

        public DataProvider()
        {
            _getDataHandler = this.GetDataWithRemap;
        }

        /// <summary>
        /// Subscribes to the owner's menu, begin and end events; Dispose later removes the same
        /// handlers from Chip.chipprovider.
        /// </summary>
        public IEmploy ConnectTo(ChipProvider owner)
        {
            owner.CreateContextMenuEvent += OnCreateContextMenu;
            owner.BeginOperationEvent += OnBeginOperation;
            owner.EndOperationEvent += OnEndOperation;

            return this;
        }

        /// <summary>
        /// Chooses setup by sender type, and a ChipProvider sender stops further checks. On any
        /// failure it disposes the read stream before rethrowing, because that stream is opened
        /// with FileShare.None and would otherwise keep the file locked.
        /// </summary>
        public void OnBeginOperation(object sender, OperationEventArgs args)
        {
            try
            {
                if (sender is ChipProvider)
                {
                    OnBeginOperationFromChipProvider(args);
                    return;
                }

                if (sender is Verifycator)
                    OnBeginOperationFromVerifycator(args);

                if (sender is Verifycator.ProgrammFixer || sender is Verifycator.ReadFixer)
                    OnBeginOperationFromFixer(args);
            }
            catch (Exception e)
            {
                if (_getDataFileStream != null)
                    _getDataFileStream.Dispose();

                throw e;
            }
        }

        /// <summary>
        /// For a programming fixer, reopens the source file, keeps only pages that have records and
        /// places the stream after the header. Any error is ignored.
        /// </summary>
        private void OnBeginOperationFromFixer(OperationEventArgs args)
        {
            try
            {
                Chip.instance.GetEraseOperation();
                if (args.operation == Chip.instance.GetProgrammOperation())
                {
                    // The header is read before the FileStream opens, because both open the file
                    // without sharing.
                    JPnandFileHeader fileHeader = GetJPnandFileHeader(_sourceFilePath);
                    _getDataFileStream = new FileStream(_sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.None);
                    args.selectedParts = UnCheckEmptyPages(fileHeader, args.selectedParts);
                    _getDataFileStream.Position = FileHeaderOffset(fileHeader);
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Reopens whichever file the last chip operation used (source after programming, target
        /// after reading) and places the stream after the header. It leaves _baseOffset and
        /// _sizeOnePortionData as the previous operation set them, and any error returns silently.
        /// </summary>
        private void OnBeginOperationFromVerifycator(OperationEventArgs args)
        {
            try
            {
                if (Chip.chipprovider.lastOperation == Chip.instance.GetProgrammOperation())
                {
                    JPnandFileHeader fileHeader = GetJPnandFileHeader(_sourceFilePath);
                    _getDataFileStream = new FileStream(_sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.None);
                    _getDataFileStream.Position = FileHeaderOffset(fileHeader);
                }
                if (Chip.chipprovider.lastOperation == Chip.instance.GetReadOperation())
                {
                    JPnandFileHeader fileHeader = GetJPnandFileHeader(_targetFilePath);
                    _getDataFileStream = new FileStream(_targetFilePath, FileMode.Open, FileAccess.Read, FileShare.None);
                    _getDataFileStream.Position = FileHeaderOffset(fileHeader);
                }
            }
            catch
            {
                return;
            }
        }

        private void OnBeginOperationFromChipProvider(OperationEventArgs args)
        {
            if (args.operation == Chip.instance.GetReadOperation())
            {
                // Both name sources use the first selected part. Cancelling the dialog throws
                // OperationCanceledException before any file is created.
                if (autoFileName)
                    _targetFilePath = GenerateTargetFileName(args.selectedParts[0].fullName);
                else
                    _targetFilePath = GetTargetFileName(args.selectedParts[0].fullName);

                // FileMode.Create truncates an existing file of the same name; the header must be
                // written before any SaveData record.
                _saveDataFileStream = new FileStream(_targetFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
                CreateAndSaveJPNANDHeaderToFile(args);
                LogHelper.Log(args.selectedParts[0].fullName + " save to " + _targetFilePath + Environment.NewLine);
                return;
            }

            if (args.operation == Chip.instance.GetProgrammOperation())
            {
                string userPath = GetSourceFileName();
                JPnandFileHeader fileHeader = GetJPnandFileHeader(userPath);

                // A file no longer than its header has no records, meaning every page read as 0xFF
                // and was skipped by SaveData.
                if (new FileInfo(userPath).Length == FileHeaderOffset(fileHeader))
                    throw new Exception("The selected file contains empty data (all 0xFF).Use the Erase operation to do this");

                // This may ask for confirmation and throw on cancel, which happens before any
                // field or stream changes.
                long userActiveAreaOffset = MapFileToChipPart(fileHeader, args.selectedParts[0]);
                _sourceFilePath = userPath;
                _baseOffset = userActiveAreaOffset;//file first part active area address
                _sizeOnePortionData = fileHeader.sizeOnePortionData;
                _getDataFileStream = new FileStream(_sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.None);
                // Needs the stream opened above. It narrows selectedParts to checked pages that
                // have records, so later steps log and process only those.
                args.selectedParts = UnCheckEmptyPages(fileHeader, args.selectedParts);
                _getDataFileStream.Position = FileHeaderOffset(fileHeader);
                
                LogHelper.Log("File " + _sourceFilePath + " to " + args.selectedParts[0].fullName + Environment.NewLine);
                return;
            }
        }

        /// <summary>
        /// Closes the streams. A cancelled read also deletes its partly written target file; errors
        /// are swallowed.
        /// </summary>
        public void OnEndOperation(object sender, OperationEventArgs args)
        {
            try
            {
                EndOperation();

                if (args.token.IsCancellationRequested && args.operation == Chip.instance.GetReadOperation())
                    File.Delete(_targetFilePath);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Afterwards both fields still point at disposed streams until the next begin handler
        /// replaces them.
        /// </summary>
        public void EndOperation()
        {
            _getDataHandler = this.GetDataWithRemap;

            if (_saveDataFileStream != null)
                _saveDataFileStream.Dispose();

            if (_getDataFileStream != null)
                _getDataFileStream.Dispose();
        }

        /// <summary>
        /// Saves the register's raw content, with no jpnand header, as "&lt;name&gt;_[HHmmss].bin"
        /// in targetFileFolder with dots turned into underscores. For example, "Status" saved at
        /// 14:05:09 becomes "Status_[140509].bin".
        /// </summary>
        private void SaveRegisterOperationEventHandler(object sender, EventArgs e)
        {
            Register rg = (Register)(sender as ToolStripMenuItem).Tag;

            try
            {
                DateTime tN = DateTime.Now;
                var str = rg.name + "_[" + tN.ToString("HHmmss") + "]";
                str = str.Replace('.', '_');
                str += ".bin";
                Directory.CreateDirectory(targetFileFolder);
                // CreateDirectory throws on its own if it cannot create the folder; this check
                // logs guidance for the user.
                if (!Directory.Exists(targetFileFolder))
                {
                    LogHelper.Log("Is not a valid  directory.On the File Manager tab, select a directory to save the file");
                    throw new Exception();
                }

                str = Path.Combine(targetFileFolder, str);

                using (FileStream _saveOperationFileStream = new FileStream(str, FileMode.Create, FileAccess.Write, FileShare.None))
                using (BinaryWriter bw = new BinaryWriter(_saveOperationFileStream, Encoding.UTF8))
                {
                    bw.Write(rg.GetContent());
                    LogHelper.Log(rg.name + " saved to " + str);
                    LogHelper.Log("Operation completed" + LogHelper.separator);
                }
            }
            catch
            {
                throw;
            }
        }

        private void OpenRegisterOperationEventHandler(object sender, EventArgs e)
        {
        }

        #region private methode
        /// <summary>
        /// The suggested name is the part name with dots replaced; a cancel or an empty name throws
        /// OperationCanceledException.
        /// </summary>
        private string GetTargetFileName(string chipPartName)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.InitialDirectory = targetFileFolder;
                sfd.Filter = "jpnand files (*.jpnand)|*.jpnand";
                sfd.FilterIndex = 1;
                sfd.RestoreDirectory = true;
                sfd.OverwritePrompt = true;
                sfd.FileName = chipPartName.Replace(".", "_");
                sfd.DefaultExt = "jpnand";

                if (sfd.ShowDialog() != DialogResult.OK)
                    throw new OperationCanceledException();

                if (sfd.FileName == string.Empty)
                    throw new OperationCanceledException();

                return sfd.FileName;
            }
        }

        /// <summary>
        /// For example, "Lun0.Block3" at 09:41:07 becomes "Lun0_Block3_[094107].jpnand" in
        /// targetFileFolder. Any failure is rethrown as a plain Exception without a message.
        /// </summary>
        private string GenerateTargetFileName(string chipPartName)
        {
            try
            {
                DateTime tN = DateTime.Now;
                var str = chipPartName + "_[" + tN.ToString("HHmmss") + "]";
                str = str.Replace('.', '_');
                str += ".jpnand";
                Directory.CreateDirectory(targetFileFolder);
                if (!Directory.Exists(targetFileFolder))
                {
                    LogHelper.Log("Is not a valid  directory.On the File Manager tab, select a directory to save the file");
                    throw new Exception();
                }

                str = Path.Combine(targetFileFolder, str);
                return str;
            }
            catch
            {
                throw new Exception();
            }

        }

        /// <summary>
        /// Appends one record: the part's offset, read back later with ReadInt64, then the data.
        /// Pages that are entirely 0xFF are dropped, so the file lists only non-empty pages in call
        /// order. The writer is left open (leaveOpen) so the stream stays usable for the next page.
        /// </summary>
        internal void SaveData(ChipPart dataOwner, byte[] data)
        {
            bool dataIsEmpty = true;// если входные данные массив байтов с 0xFF 
            for (int i = 0; i < data.Length; i++)
                if (data[i] != byte.MaxValue)
                {
                    dataIsEmpty = false;
                    break;
                }

            if (dataIsEmpty)
                return;

            var addr = dataOwner.OffSet();
            using (BinaryWriter pageWriter = new BinaryWriter(_saveDataFileStream, Encoding.UTF8, true))
            {
                pageWriter.Write(addr);
                pageWriter.Write(data);
            }
        }

        /// <summary>
        /// Writes the 28-byte header: the 12 ASCII characters "jpnand.ver01", the first selected
        /// part's offset, and the record data size. The size includes the spare area only when
        /// UseSpareArea is checked. For example, with full_size 2112 and spArea_size 64, the size
        /// without spare is 2048.
        /// </summary>
        private void CreateAndSaveJPNANDHeaderToFile(OperationEventArgs args)
        {
            var ver = "jpnand.ver01".ToCharArray();
            var activeArea = args.selectedParts[0].OffSet();
            long onePortionData;
            if (args.operation.optBox.IsCheckedOption(typeof(UseSpareArea)))
                onePortionData = Page.full_size;
            else
                onePortionData = Page.full_size - Page.spArea_size;

            using (BinaryWriter pageWriter = new BinaryWriter(_saveDataFileStream, Encoding.UTF8, true))
            {
                pageWriter.Write(ver);
                pageWriter.Write(activeArea);
                pageWriter.Write(onePortionData);
            }
        }

        /// <summary>
        /// Starts in the last source path; cancel throws OperationCanceledException so the
        /// operation aborts.
        /// </summary>
        private string GetSourceFileName()
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.InitialDirectory = _sourceFilePath;
                ofd.Filter = "jpnand files (*.jpnand)|*.jpnand";
                ofd.FilterIndex = 1;
                ofd.RestoreDirectory = true;

                if (ofd.ShowDialog() == DialogResult.OK)
                    return ofd.FileName;

                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Reads the 12-char version and two Int64 fields. Any version containing "jpnand.ver"
        /// passes here, and FileHeaderOffset later demands the exact version. File.Open without a
        /// share mode locks the file, but the using block releases it before the caller opens its
        /// own stream.
        /// </summary>
        public JPnandFileHeader GetJPnandFileHeader(string sourceFile)
        {
            try
            {
                JPnandFileHeader fileHeader = new JPnandFileHeader();
                using (BinaryReader fileReader = new BinaryReader(File.Open(sourceFile, FileMode.Open)))
                {
                    fileHeader.ver = fileReader.ReadChars(12);
                    fileHeader.startOffset = fileReader.ReadInt64();
                    fileHeader.sizeOnePortionData = fileReader.ReadInt64();
                }

                string s = new string(fileHeader.ver);
                if (!s.Contains("jpnand.ver"))
                {
                    LogHelper.Log("Error:");
                    LogHelper.Log("File not supported", 1);
                    throw new Exception();
                }

                return fileHeader;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the file's start offset minus the part's offset, for example 0x20000 - 0x10000 =
        /// 0x10000. A nonzero shift needs the user's OK, and cancel throws.
        /// </summary>
        private long MapFileToChipPart(JPnandFileHeader fileHeader, ChipPart selectedPart)
        {
            long result = fileHeader.startOffset - selectedPart.OffSet();
            if (fileHeader.startOffset != selectedPart.OffSet())
            {
                DialogResult dr = MessageBox.Show(" Selected file will be written with an offset. The starting object will be " + selectedPart.fullName + " .\r\n" +
                    "Really programm ?", "", MessageBoxButtons.OKCancel);
                if (dr != DialogResult.OK)
                    throw new OperationCanceledException();
            }
            return result;
        }

        /// <summary>
        /// Walks page by page through memory area 0 of every LUN in chip order, with a single
        /// cursor in the file. A page whose shifted offset matches the next record advances the
        /// cursor by one record; any other page is unchecked. This only lines up when records are
        /// in ascending offset order. The stream returns to the header end, and the checked
        /// matching pages are returned.
        /// </summary>
        private List<ChipPart> UnCheckEmptyPages(JPnandFileHeader fileHeader, List<ChipPart> selectedParts)
        {
            List<ChipPart> checkedParts = new List<ChipPart>();

            var iteratedPart = Chip.instance.Lun(0).MemoryArea(0).Block(0).Page(0);
            long pageOffset;

            using (BinaryReader pageReader = new BinaryReader(_getDataFileStream, Encoding.UTF8, true))
            {
                pageReader.BaseStream.Position = FileHeaderOffset(fileHeader);
                pageOffset = pageReader.ReadInt64();
                for (int l = 0; l < Chip.instance.GetSubPart().Count; l++)
                    for (int b = 0; b < Chip.instance.Lun(l).MemoryArea(0).GetSubPart().Count; b++)
                        for (int p = 0; p < Chip.instance.Lun(l).MemoryArea(0).Block(b).GetSubPart().Count; p++)
                        {
                            iteratedPart = Chip.instance.Lun(l).MemoryArea(0).Block(b).Page(p);

                            // With _baseOffset 0x10000, chip page 0x0 matches a record whose
                            // address is 0x10000.
                            if (pageOffset != iteratedPart.OffSet() + _baseOffset)// если файл не записан с 0-го стр байта чипа, так как может быть смещение исходя из параметра
                                iteratedPart.UnCheck();
                            else
                            {
                                if (iteratedPart.check)
                                    checkedParts.Add(iteratedPart);// подготовка списка чекнутых ChipPart для дожим после операции верификации

                                // Skips the record's data. The next address is read only if data
                                // remains; otherwise the last address stays, so later pages go
                                // unchecked.
                                pageReader.BaseStream.Position += fileHeader.sizeOnePortionData;
                                if (pageReader.BaseStream.Position < pageReader.BaseStream.Length)
                                    pageOffset = pageReader.ReadInt64();
                            }
                        }
                pageReader.BaseStream.Position = FileHeaderOffset(fileHeader);
            }

            return checkedParts;
        }

        /// <summary>
        /// Per-page entry for operations; the stream must already be opened and positioned by a
        /// begin handler.
        /// </summary>
        public byte[] GetData(ChipPart page)
        {
            return _getDataHandler(page);
        }

        /// <summary>
        /// переопределяет делегат GetDataHandler
        /// и создает файловый поток _getDataFileStream с открытым файлом для дальнейшего чтения
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        internal byte[] GetDataForViewer(ChipPart page)
        {
            // Reads one page from the last read file without remapping. The finally block closes
            // the stream and restores the remapping handler, so a viewer request leaves the
            // default lookup in place.
            try
            {
                _getDataHandler = GetDataWithoutRemap;
                JPnandFileHeader fileHeader = GetJPnandFileHeader(_targetFilePath);
                _sizeOnePortionData = fileHeader.sizeOnePortionData;

                using (_getDataFileStream = new FileStream(_targetFilePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    _getDataFileStream.Position = FileHeaderOffset(fileHeader);
                    return GetData(page);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                _getDataFileStream.Close();
                _getDataHandler = GetDataWithRemap;
            }
        }

        /// <summary>
        /// Opens the file to compare against for verification. Programmed data is compared with
        /// remapping, that is bad-block substitution plus _baseOffset. Read data is compared at
        /// plain chip offsets, because reading does not move data. Errors return silently.
        /// </summary>
        internal void PrepaireOldDataToVerified(Operation verifiedOperation)
        {
            try
            {
                if (verifiedOperation == Chip.instance.GetProgrammOperation())
                {
                    _getDataHandler = GetDataWithRemap;
                    JPnandFileHeader fileHeader = GetJPnandFileHeader(_sourceFilePath);
                    _sizeOnePortionData = fileHeader.sizeOnePortionData;
                    _getDataFileStream = new FileStream(_sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.None);
                    _getDataFileStream.Position = FileHeaderOffset(fileHeader);
                }

                if (verifiedOperation == Chip.instance.GetReadOperation())
                {
                    _getDataHandler = GetDataWithoutRemap; // не требует мапинга, данных в запоминающем устройстве не изменяются 
                    JPnandFileHeader fileHeader = GetJPnandFileHeader(_targetFilePath);
                    _sizeOnePortionData = fileHeader.sizeOnePortionData;
                    _getDataFileStream = new FileStream(_targetFilePath, FileMode.Open, FileAccess.Read, FileShare.None);
                    _getDataFileStream.Position = FileHeaderOffset(fileHeader);
                }
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// 28 = 12 one-byte ASCII characters + two 8-byte Int64 fields. Any version other than
        /// "jpnand.ver01" throws.
        /// </summary>
        public short FileHeaderOffset(JPnandFileHeader fileHeader)
        {
            string s = new string(fileHeader.ver);
            short result;
            if (s == "jpnand.ver01")
                result = 28;
            else
                throw new Exception("Not supported file");

            return result;
        }
        #endregion
        #region EventHandlers

        private void OnCreateContextMenu(object sender, OperationEventArgs args)
        {
            (sender as ChipProvider).GetContextMenu().Items.AddRange(GetMenuItem(args));
        }

        /// <summary>
        /// Items depend on the first selected part. A Register gets Save, plus Open when the part
        /// supports programming. Other parts get a disabled collection export and the two
        /// converters.
        /// </summary>
        internal ToolStripItem[] GetMenuItem(OperationEventArgs args)
        {
            var pr = args.selectedParts[0];
            List<ToolStripItem> menuItems = new List<ToolStripItem>();
            menuItems.Add(new ToolStripSeparator());

            if (pr is Register)
            {
                var tsmi_SaveRegister =
                            new ToolStripMenuItem("Save");
                tsmi_SaveRegister.Tag = pr;
                tsmi_SaveRegister.Click += SaveRegisterOperationEventHandler;
                tsmi_SaveRegister.Enabled = true;
                menuItems.Add(tsmi_SaveRegister);

                try
                {
                    // The result is discarded; this only tests whether the call throws, and if it
                    // does, Open is left out.
                    pr.GetProgrammOperation();
                    var tsmi_OpenRegister =
                            new ToolStripMenuItem("Open");
                    tsmi_OpenRegister.Tag = pr;
                    tsmi_OpenRegister.Click += OpenRegisterOperationEventHandler;
                    tsmi_OpenRegister.Enabled = true;
                    menuItems.Add(tsmi_OpenRegister);
                }
                catch { }
            }
            else
            {
                var tsmi_SaveToPacked =
                    new ToolStripMenuItem("Save as a collection of files");
                tsmi_SaveToPacked.Tag = pr;
                tsmi_SaveToPacked.Enabled = false;
                menuItems.Add(tsmi_SaveToPacked);

                var tsmi_Convert_JPnand_To_Bin =
                    new ToolStripMenuItem("Convert *.jpnand to *.bin");
                tsmi_Convert_JPnand_To_Bin.Click += JPnandToBinEventHandler;
                tsmi_Convert_JPnand_To_Bin.Enabled = true;
                menuItems.Add(tsmi_Convert_JPnand_To_Bin);

                var tsmi_Convert_Bin_To_JPnand =
                    new ToolStripMenuItem("Convert *.bin to *.jpnand");
                tsmi_Convert_Bin_To_JPnand.Click += BinToJPnandEventHandler;
                tsmi_Convert_Bin_To_JPnand.Enabled = true;
                menuItems.Add(tsmi_Convert_Bin_To_JPnand);
            }
            return menuItems.ToArray();
        }

        /// <summary>
        /// Passes the current source and target paths to FirmwareAnalizer, asks for a file, then
        /// awaits the conversion with the chip view disabled. Because the method is async void,
        /// every exception is handled here, and the finally block restores the UI even on cancel or
        /// error.
        /// </summary>
        public async void JPnandToBinEventHandler(object sender, EventArgs e)
        {
            try
            {
                FirmwareAnalizer fwAnalizer = new FirmwareAnalizer(this._sourceFilePath, this._targetFilePath);
                fwAnalizer.GetFileNameToBin();
                LogHelper.Log("Convert jpnand to bin     ...wait");
                Chip.chipprovider.GetMainForm().Cursor = Cursors.WaitCursor;
                Chip.chipprovider.chipView.Enabled = false;
                LogHelper.Status(true);
                await fwAnalizer.ConvertToBin(fwAnalizer._selectedFileName);
                LogHelper.Log("OK");
            }
            catch (OperationCanceledException)
            {
                LogHelper.Log("Operation canceled" + Environment.NewLine);
            }
            catch (Exception ex)
            {
                LogHelper.Log("Operation canceled" + Environment.NewLine);
                LogHelper.LogError(ex.Message);
            }
            finally
            {
                Chip.chipprovider.GetMainForm().Cursor = Cursors.Default;
                Chip.chipprovider.chipView.Enabled = true;
                LogHelper.Status(false);
            }
        }

        /// <summary>
        /// Same flow as JPnandToBinEventHandler, in the opposite direction.
        /// </summary>
        public async void BinToJPnandEventHandler(object sender, EventArgs e)
        {
            try
            {
                FirmwareAnalizer fwAnalizer = new FirmwareAnalizer(this._sourceFilePath, this._targetFilePath);
                fwAnalizer.GetFileNameToJPnand();
                LogHelper.Log("Convert bin to jpnand     ...wait");
                Chip.chipprovider.GetMainForm().Cursor = Cursors.WaitCursor;
                Chip.chipprovider.chipView.Enabled = false;
                LogHelper.Status(true);
                await fwAnalizer.ConvertToJPnand(fwAnalizer._selectedFileName);
                LogHelper.Log("OK" + Environment.NewLine);
            }
            catch (OperationCanceledException)
            {
                LogHelper.Log("Operation canceled" + Environment.NewLine);
            }
            catch (Exception ex)
            {
                LogHelper.Log("Operation canceled" + Environment.NewLine);
                LogHelper.LogError(ex.Message);
            }
            finally
            {
                Chip.chipprovider.GetMainForm().Cursor = Cursors.Default;
                Chip.chipprovider.chipView.Enabled = true;
                LogHelper.Status(false);
            }
        }

        #endregion
        #region modifyed methode    

        /// <summary>
        /// Returns _sizeOnePortionData copies of value; it is empty if no header has set the size.
        /// </summary>
        private byte[] FillBuffer(byte value)
        {
            byte[] _buffer = new byte[_sizeOnePortionData];
            for (int i = 0; i < _buffer.Length; i++)
                _buffer[i] = value;

            return _buffer;
        }

        private byte[] GetDataWithoutRemap(ChipPart page)
        {
            return GetDataImplement(page, false);
        }

        private byte[] GetDataWithRemap(ChipPart page)
        {
            return GetDataImplement(page, true);
        }

        /// <summary>
        /// Finds the record for one page by moving from the stream's current record forward or
        /// backward, one record at a time, until the address matches or is passed. The target is
        /// the remapped page offset plus _baseOffset, or the page's own offset. On a miss it
        /// returns a 0xFF buffer and leaves the cursor on a record address. Ascending requests
        /// therefore cost one step each.
        /// </summary>
        private byte[] GetDataImplement(ChipPart page, bool remap)
        {
            long pageOffset;
            if (remap)
                pageOffset = Chip.chipprovider.badBlockProvider.ReMap(page).OffSet() + _baseOffset;
            else
                pageOffset = page.OffSet();

            long pagAddr;
            byte[] result = null;

            using (BinaryReader pageReader = new BinaryReader(_getDataFileStream, Encoding.UTF8, true))
                try
                {
                    // A cursor at the end of the stream has no record to compare, so the page is
                    // filler.
                    if (pageReader.BaseStream.Position == pageReader.BaseStream.Length)
                        return FillBuffer(_gapSymbol);

                    pagAddr = pageReader.ReadInt64();

                    if (pagAddr > pageOffset)
                    {
                        while (pagAddr > pageOffset)
                        {
                            // Stops at the first record. With a size of 2048, reading the second
                            // address leaves the position at 2092, and subtracting 2064 gives 28,
                            // the first address. At the first record the position is 36 (< 2064),
                            // so the loop breaks.
                            if (pageReader.BaseStream.Position < _sizeOnePortionData + 16)
                                break;
                            pageReader.BaseStream.Position -= _sizeOnePortionData + 16;

                            pagAddr = pageReader.ReadInt64();
                        }

                        if (pagAddr != pageOffset)
                        {
                            // Steps back over the address just read so the cursor stays on a
                            // record start.
                            pageReader.BaseStream.Position -= sizeof(long);
                            return FillBuffer(_gapSymbol);
                        }
                    }

                    if (pagAddr < pageOffset)
                    {
                        while (pagAddr < pageOffset)
                        {
                            pageReader.BaseStream.Position += _sizeOnePortionData;
                            if (pageReader.BaseStream.Position >= pageReader.BaseStream.Length)
                            {
                                pageReader.BaseStream.Position -= _sizeOnePortionData;
                                break;
                            }
                            pagAddr = pageReader.ReadInt64();
                        }

                        if (pagAddr != pageOffset)
                        {
                            pageReader.BaseStream.Position -= sizeof(long);
                            return FillBuffer(_gapSymbol);
                        }
                    }


                    if (pagAddr == pageOffset)
                    {
                        result = pageReader.ReadBytes((int)_sizeOnePortionData);

                        // After the last record, the cursor moves back to its address instead of
                        // staying at the end of the stream.
                        if (pageReader.BaseStream.Position == pageReader.BaseStream.Length)
                            pageReader.BaseStream.Position -= _sizeOnePortionData + sizeof(long);

                    }

                    // Remapped reads pass through the bad-block provider, which may alter the page
                    // data.
                    if (remap)
                        return Chip.chipprovider.badBlockProvider.PageDataModify(page, result);
                    else
                        return result;
                }
                catch (NoDataException)
                {
                    // A NoDataException raised during the lookup yields a filler page instead of
                    // an error.
                    return FillBuffer(_gapSymbol);
                }
                catch (Exception e)
                {
                    throw e;
                }
        }

        #endregion
        #region IDisposable

        /// <summary>
        /// Unsubscribes from Chip.chipprovider once; disposedValue makes later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Chip.chipprovider.CreateContextMenuEvent -= OnCreateContextMenu;
                    Chip.chipprovider.BeginOperationEvent -= OnBeginOperation;
                    Chip.chipprovider.EndOperationEvent -= OnEndOperation;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
