/*
 * Finds out which NAND flash chip is attached and builds a working chip model for it from plug-in
 * assemblies found through MEF directory catalogs. Detection resets the chip and reads its ID,
 * then asks the chip server for matches. If none match, it reads the ONFI parameter page,
 * cross-checks three copies of each field, and after the user confirms sends the decoded geometry
 * to the server as JSON. A single match, or a row the user clicks in the search results, is
 * downloaded. ComposeChip then assembles the chip from the "ChipPart" folder plus the folder named
 * by current_catalog, and the result replaces the owner form's chip provider. Both static fields
 * are shared by all callers, and ComposeChip reads current_catalog, so it must be set before a
 * chip is assembled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using NAND_Prog.Deployers.ChipMaker;
using System.IO;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using NAND_Prog.WebAPI.Models;
using Newtonsoft.Json;
using System.Resources;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace NAND_Prog
{
    public class ChipMaker
    {
        /// <summary>
        /// Container built by the latest ComposeChip call. It stays alive so the composed parts
        /// keep their exports, and it is disposed and set to null only when composition fails.
        /// </summary>
        static private CompositionContainer _container;
        /// <summary>
        /// Folder that ComposeChip adds as a second directory catalog next to "ChipPart". It is
        /// null until someone sets it through current_catalog.
        /// </summary>
        static private string _current_catalog = null;
      
        private MainForm _owner { get; set; }
        public static CompositionContainer container
        {
            get { return _container; }
         
            
        }
   
        public static string current_catalog
        {
            get { return ChipMaker._current_catalog; }
            set { ChipMaker._current_catalog = value; }
        }      
        public static ChipMaker Instance { get; private set; }
        /// <summary>
        /// Only the first call creates the instance and wires the owner's buttons. Later calls
        /// return that same instance and ignore their owner argument, so no button ever gets a
        /// second handler.
        /// </summary>
        public static ChipMaker Instantiate(MainForm owner)
        {
            if (Instance == null)
            {
                Instance = new ChipMaker(owner);
            }
            return Instance;
        }

        /// <summary>
        /// Hooks the search and detect buttons before anything else, so both features work as soon
        /// as the instance exists. The "ChipPart" folder sits under the current working directory
        /// rather than the executable's folder. If creating it fails, the error is ignored, and the
        /// catalogs that later read the folder may then throw.
        /// </summary>
        private ChipMaker(MainForm owner)
        {
            _owner = owner;
            _owner.btnChipSearch.Click += new EventHandler(btnChipSearch_Click);
            _owner.chipDetect_button.Click += new EventHandler(chipDetect_Click);
            
            _searchResult = new searchResult(this);
            string chip_part_path = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "ChipPart");
            try
            {
                if (!Directory.Exists(chip_part_path))
                {
                    Directory.CreateDirectory(chip_part_path);
                }
            }
            catch { };


        }

        private searchResult _searchResult;

        /// <summary>
        /// Async void event handler: exceptions from the server search are caught here, because no
        /// caller could observe them. The result list goes straight to the shared searchResult
        /// view.
        /// </summary>
        public async void btnChipSearch_Click(object sender, EventArgs e)
        {
            LogHelper.Log("Search " + _owner.textBoxChipSearch.Text + "    ... wait");
            LogHelper.Log("Ok" + Environment.NewLine);
            LogHelper.Status(true);
            _owner.Cursor = Cursors.WaitCursor;
          


            try
            {
                _searchResult.Text = "Search result for " + _owner.textBoxChipSearch.Text;
                _searchResult.ViewSearchResult(await ChipServer.Instance.SearchByName(_owner.textBoxChipSearch.Text));


            }
            catch (Exception ex)
            {
                LogHelper.Log("Error:");
                LogHelper.Log(ex.Message+Environment.NewLine, 1);

                // The panel is re-enabled only on failure, because this handler never disables it
                // itself.
                _owner.ChipMakerPanel.Enabled = true;
            }

            finally
            {
                LogHelper.Status(false);
                _owner.Cursor = Cursors.Default;
                
            }

        }

        /// <summary>
        /// Detection runs in this order: check the connection, read the ID, look up the ID, and
        /// then either fall back to ONFI or load the match. The panel stays disabled for the whole
        /// sequence, and the finally block always restores it, the cursor and the status.
        /// </summary>
        private async  void chipDetect_Click(object sender, EventArgs e)
        {
            if (NANDProgDevice.Instance.IsConnected() == false)
            {
                LogHelper.Log("NAND-Flash interface is not connected");
                return;
            }

            _owner.ChipMakerPanel.Enabled = false;
            LogHelper.Status(true);
            _owner.Cursor = Cursors.WaitCursor;
            LogHelper.Log("Try read ID ... wait");
            try
            {
                Register idReg = CreateIDReg();


                await IdentChipByID(idReg);
                // The raw 15-byte ID read is trimmed by IdNormilize before it is shown, so
                // repeated bytes are not logged or sent.
                string strChipId = BitConverter.ToString(IdNormilize(idReg.GetContent()));
                LogHelper.Log("Ok . ID = " + strChipId+"\r\n");
                // Only the first four hex characters, that is the first two ID bytes, are used as
                // the database key.
                List<DBChipInfo> listById =   await ChipServer.Instance.SearchByID(strChipId.Replace("-", "").Substring(0,4));
                // With no match in the database, the chip is probed for an ONFI parameter page so
                // that a new entry can be proposed.
                if (listById.Count == 0)
                {
                    LogHelper.Log("Chip with ID = " + strChipId+" not found in database\r\n");

                    Register onfiReg = CreateONFIRegister();

                    LogHelper.Log("Try read ONFY Parameter Page ... wait");
                    await IdentChipByONFI(onfiReg);
                    
                    if (IsOnfiCompliant(onfiReg))
                    {
                        LogHelper.Log("Ok . Detect ONFY compliant chip\r\n");
                        await CreateNewChipByONFI(onfiReg,strChipId);
                    }
                    else 
                    {
                        LogHelper.Log("Chip not ONFY compliant");
                        LogHelper.Log("You may add new chip to database yourself manualy\r\n");
                    }
                       
                }
                else
                {
                    // Several matches are handed to the user to pick one in the search result
                    // view. That click later reaches dataGridView1_CellContentClick.
                    if (listById.Count > 1)
                    {
                        _searchResult.Text = "Search result for " + strChipId;
                        _searchResult.ViewSearchResult(listById);
                    }
                    if (listById.Count == 1)
                    {
                        LogHelper.Log("Detect " + listById[0].Name + "\r\n");
                        LogHelper.Log("Download chip   ...wait");
                        await ChipServer.Instance.DownloadChipFile(listById[0].Id.ToString());
                        LogHelper.Log("OK\r\n");
                        InstantiateChipFromDll(listById[0].Source.ToString());
                    }
                    
                }


            }
            catch (OperationCanceledException)
            {
                LogHelper.LogWarning("Create new chip is canceled");
            }
            catch (NoDataException)
            {
                LogHelper.LogError("Incorrect ONFY data. Please try again");
            }
            catch (DllNotFoundException)
            {
                LogHelper.LogError("Failed to download required modules from remote server.\r\nYou may have network problems");
            }
            catch (System.Net.Http.HttpRequestException)
            {
                LogHelper.LogError("The remote server did not respond to the search query.\r\nYou may have problems with the network \r\nor the server is undergoing technical work.(Please try again later)");
            }
            catch (Exception)
            {
                LogHelper.LogError("chip not responded");
            }
            finally 
            {
                _owner.Cursor = Cursors.Default;
                LogHelper.Status(false);
                _owner.ChipMakerPanel.Enabled = true;
            }
            

        }

        /// <summary>
        /// The 3 * 256 byte size holds three consecutive copies of the 256-byte parameter page.
        /// Both IsOnfiCompliant and CreateNewChipByONFI index into this buffer at offsets 0, 256
        /// and 512.
        /// </summary>
        private Register CreateONFIRegister()
        {
            Operation reset = GetCommand("Reset_FFh");
            Operation readParamPage = GetCommand("ReadParameterPage_ECh");
            Register onfiReg = new Register(0, 3 * 256, new List<Operation>() { reset, readParamPage });

            onfiReg.parent = new LUN { id = 0 };
            return onfiReg;




        }
        /// <summary>
        /// The session token comes from a new source that is not kept, so nothing here can cancel
        /// it. Reset and Read run on a worker task so the UI thread stays responsive, and the
        /// session end flag is set only after both operations have returned.
        /// </summary>
        private async Task IdentChipByONFI(Register reg)
        {
            

            NANDProgDevice.Instance.StartSession(new System.Threading.CancellationTokenSource().Token);
            Task t1 = new Task(() => 
            {
                reg.RunOperation("Reset");
                reg.RunOperation("Read");
                NANDProgDevice.Instance.usbGate.endsession = true;
                
            });
            t1.Start();
            await t1;
        }

        /// <summary>
        /// Each of the four signature letters is accepted if any of the three copies has it at that
        /// position. A damaged copy therefore does not fail the check, and the letters may come
        /// from different copies. The buffer must hold at least 516 bytes, which the 768-byte ONFI
        /// register satisfies.
        /// </summary>
        private bool IsOnfiCompliant(Register onfiReg)
        {
            byte[] buff = onfiReg.GetContent();
            //проверка 3 копий
            if ((buff[0] == 'O' || buff[256] == 'O' || buff[512] == 'O') &&
               (buff[1] == 'N' || buff[257] == 'N' || buff[513] == 'N') &&
               (buff[2] == 'F' || buff[258] == 'F' || buff[514] == 'F') &&
               (buff[3] == 'I' || buff[259] == 'I' || buff[515] == 'I'))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every field is read from all three copies and chosen with the same rule. The first copy
        /// is kept if it agrees with either of the others. Otherwise the second copy is used, but
        /// only when it equals the third; if it does not, NoDataException is thrown. For example,
        /// copies 2048/4096/4096 give 4096, while 2048/4096/8192 throw.
        /// </summary>
        private async Task CreateNewChipByONFI(Register onfiReg,string chipId)
        {
            byte[] onfi = onfiReg.GetContent();

            //Manufacturer 
            string manufacturer = Encoding.UTF8.GetString(onfi, 32, 12).Trim();
            // Bytes 32 to 43 of each copy hold the manufacturer text, and bytes 44 to 63 hold the
            // model; each is trimmed, and the model is uppercased.
            string manufacturer_t = Encoding.UTF8.GetString(onfi, 32 + 256, 12).Trim();
            string manufacturer_tt = Encoding.UTF8.GetString(onfi, 32 + 512, 12).Trim();
            if (manufacturer != manufacturer_t && manufacturer != manufacturer_tt)
            {
                manufacturer = manufacturer_t;
                if (manufacturer_t != manufacturer_tt) throw new NoDataException();
            }

            //Name
            string name = Encoding.UTF8.GetString(onfi, 32 +12, 20).Trim().ToUpper();
            string name_t = Encoding.UTF8.GetString(onfi, 32 + 256 + 12, 20).Trim().ToUpper();
            string name_tt = Encoding.UTF8.GetString(onfi, 32 + 512 + 12, 20).Trim().ToUpper();
            if (name != name_t && name != name_tt)
            {
                name = name_t;
                if (name_t != name_tt) throw new NoDataException();
            }

            //Id
            string id = chipId;


            //BusWidth
            //1 ---> 16 bit
            //0 ---> 8 bit
            string busWidth = (onfi[6] & 1) == 1 ? "x16" : "x8";
            string busWidth_t = (onfi[6 + 256] & 1) == 1 ? "x16" : "x8";
            string busWidth_tt = (onfi[6 + 512] & 1) == 1 ? "x16" : "x8";
            if (busWidth != busWidth_t && busWidth != busWidth_tt)
            {
                busWidth = busWidth_t;
                if (busWidth_t != busWidth_tt) throw new NoDataException();
            }

            //DataBytesPerPage
            int dataBytesPerPage = onfi[83];
            // Multi-byte fields are assembled little-endian, with the highest-offset byte shifted
            // in first. For example, bytes 80..83 = 00 08 00 00 give 0x00000800 = 2048.
            dataBytesPerPage <<= 8; dataBytesPerPage += onfi[82];
            dataBytesPerPage <<= 8; dataBytesPerPage += onfi[81];
            dataBytesPerPage <<= 8; dataBytesPerPage += onfi[80]; 
            int dataBytesPerPage_t = onfi[83 + 256];
            dataBytesPerPage_t <<= 8; dataBytesPerPage_t += onfi[82 + 256];
            dataBytesPerPage_t <<= 8; dataBytesPerPage_t += onfi[81 + 256];
            dataBytesPerPage_t <<= 8; dataBytesPerPage_t += onfi[80 + 256];
            int dataBytesPerPage_tt = onfi[83 + 512];
            dataBytesPerPage_tt <<= 8; dataBytesPerPage_tt += onfi[82 + 512];
            dataBytesPerPage_tt <<= 8; dataBytesPerPage_tt += onfi[81 + 512];
            dataBytesPerPage_tt <<= 8; dataBytesPerPage_tt += onfi[80 + 512];
            if (dataBytesPerPage != dataBytesPerPage_t && dataBytesPerPage != dataBytesPerPage_tt)
            {
                dataBytesPerPage = dataBytesPerPage_t;
                if (dataBytesPerPage_t != dataBytesPerPage_tt) throw new NoDataException();
            }

            //SpareBytesPerPage
            int spareBytesPerPage = onfi[85];
            // Two-byte field: bytes 85 and 84, for example 01 40, give 0x0140 = 320.
            spareBytesPerPage <<= 8; spareBytesPerPage += onfi[84];
            int spareBytesPerPage_t = onfi[85 + 256];
            spareBytesPerPage_t <<= 8; spareBytesPerPage_t += onfi[84 + 256];
            int spareBytesPerPage_tt = onfi[85 + 512];
            spareBytesPerPage_tt <<= 8; spareBytesPerPage_tt += onfi[84 + 512];
            if (spareBytesPerPage != spareBytesPerPage_t && spareBytesPerPage != spareBytesPerPage_tt)
            {
                spareBytesPerPage = spareBytesPerPage_t;
                if (spareBytesPerPage_t != spareBytesPerPage_tt) throw new NoDataException();
            }

            //PagesPerBlock  
            int pagesPerBlock = onfi[95];
            pagesPerBlock <<= 8; pagesPerBlock += onfi[94];
            pagesPerBlock <<= 8; pagesPerBlock += onfi[93];
            pagesPerBlock <<= 8; pagesPerBlock += onfi[92];
            int pagesPerBlock_t = onfi[95 + 256];
            pagesPerBlock_t <<= 8; pagesPerBlock_t += onfi[94 + 256];
            pagesPerBlock_t <<= 8; pagesPerBlock_t += onfi[93 + 256];
            pagesPerBlock_t <<= 8; pagesPerBlock_t += onfi[92 + 256];
            int pagesPerBlock_tt = onfi[95 + 512];
            pagesPerBlock_tt <<= 8; pagesPerBlock_tt += onfi[94 + 512];
            pagesPerBlock_tt <<= 8; pagesPerBlock_tt += onfi[93 + 512];
            pagesPerBlock_tt <<= 8; pagesPerBlock_tt += onfi[92 + 512];
            if (pagesPerBlock != pagesPerBlock_t && pagesPerBlock != pagesPerBlock_tt)
            {
                pagesPerBlock = pagesPerBlock_t;
                if (pagesPerBlock_t != pagesPerBlock_tt) throw new NoDataException();
            }

            //BlocksperLUN
            int blocksPerLUN = onfi[99];
            blocksPerLUN <<= 8; blocksPerLUN += onfi[98];
            blocksPerLUN <<= 8; blocksPerLUN += onfi[97];
            blocksPerLUN <<= 8; blocksPerLUN += onfi[96];
            int blocksPerLUN_t = onfi[99 + 256];
            blocksPerLUN_t <<= 8; blocksPerLUN_t += onfi[98 + 256];
            blocksPerLUN_t <<= 8; blocksPerLUN_t += onfi[97 + 256];
            blocksPerLUN_t <<= 8; blocksPerLUN_t += onfi[96 + 256];
            int blocksPerLUN_tt =  onfi[99 + 512];
            blocksPerLUN_tt <<= 8; blocksPerLUN_tt += onfi[98 + 512];
            blocksPerLUN_tt <<= 8; blocksPerLUN_tt += onfi[97 + 512];
            blocksPerLUN_tt <<= 8; blocksPerLUN_tt += onfi[96 + 512];
            if (blocksPerLUN != blocksPerLUN_t && blocksPerLUN != blocksPerLUN_tt)
            {
                blocksPerLUN = blocksPerLUN_t;
                if (blocksPerLUN_t != blocksPerLUN_tt) throw new NoDataException();
            }
            
            //LUNs
            int lunCount = onfi[100];
            int lunCount_t = onfi[100 + 256];
            int lunCount_tt =  onfi[100 + 512];
            if (lunCount != lunCount_t && lunCount != lunCount_tt)
            {
                lunCount = lunCount_t;
                if (lunCount_t != lunCount_tt) throw new NoDataException();
            }

            //ColumnAddressCycles
            int columnAdCycles = onfi[101] >> 4;
            int columnAdCycles_t = onfi[101 + 256] >> 4;
            int columnAdCycles_tt =  onfi[101 + 512] >> 4;
            if (columnAdCycles != columnAdCycles_t && columnAdCycles != columnAdCycles_tt)
            {
                columnAdCycles = columnAdCycles_t;
                if (columnAdCycles_t != columnAdCycles_tt) throw new NoDataException();
            }

            //RowAddressCycles
            int rowAdCycles = onfi[101] << 4; rowAdCycles = (byte)rowAdCycles >> 4;
            int rowAdCycles_t = onfi[101 + 256] << 4; rowAdCycles_t = (byte)rowAdCycles_t >> 4;
            int rowAdCycles_tt = onfi[101 + 512] << 4; rowAdCycles_tt = (byte)rowAdCycles_tt >> 4;
            if (rowAdCycles != rowAdCycles_t && rowAdCycles != rowAdCycles_tt)
            {
                rowAdCycles = rowAdCycles_t;
                if (rowAdCycles_t != rowAdCycles_tt) throw new NoDataException();
            }
 
            //ECC bits
            int eccBits = onfi[112]; //512 bytes
            int eccBits_t = onfi[112 + 256]; //512 bytes
            int eccBits_tt = onfi[112 + 512]; //512 bytes
            if (eccBits != eccBits_t && eccBits != eccBits_tt)
            {
                eccBits = eccBits_t;
                if (eccBits_t != eccBits_tt) throw new NoDataException();
            }

            // The voltage is not read from the page; every chip added through ONFI is reported as
            // 3.3 V.
            float voltage = 3.3f;

            string resString = "\r\nDetect ONFY compliant chip :";
            resString+= "\r\n==============================================\r\n";
            resString += "\r\nDevice manufacturer                   - " + manufacturer;
            resString += "\r\nDevice model                          - " + name;
            resString += "\r\nID                                    - " + id;
            resString += "\r\nBus width                             - " + busWidth;
            resString += "\r\nNumber of data bytes per page         - " + dataBytesPerPage;
            resString += "\r\nNumber of spare bytes per page        - " + spareBytesPerPage;
            resString += "\r\nNumber of pages per block             - " + pagesPerBlock;
            resString += "\r\nNumber of blocks per logical unit     - " + blocksPerLUN;
            resString += "\r\nNumber of logical units (LUNs)        - " + lunCount;
            resString += "\r\nNumber of column address cycles       - " + columnAdCycles;
            resString += "\r\nNumber of row address cycles          - " + rowAdCycles;
            resString += "\r\nNumber of bits ECC per each 512 bytes - " + eccBits;
            resString += "\r\n==============================================\r\n";
            resString += "\r\nIf the data is correct, click OK.\r\nWithin 5 minutes a new chip will be automatically added to the database\r\n";

            MyMessageBox mbox = new MyMessageBox();
            // Anything other than OK aborts the whole addition. The caller catches the exception
            // and logs it as a cancelled chip creation.
            if (mbox.ShowDialog(resString) != DialogResult.OK)
                throw new OperationCanceledException();

            // The property names of this anonymous object become the JSON keys sent to the server,
            // so renaming one changes the request. The ID is sent as plain hex without dashes.
            var p = new {manufactory = manufacturer, chipName = name , chipId = id.Replace("-",""),  busWidth = busWidth,
                dataBytesPerPage = dataBytesPerPage, sparsBytesPerPage = spareBytesPerPage, pagesPerBlock = pagesPerBlock,
                blocksPerLun = blocksPerLUN,logicalUnits = lunCount,columnAdCycles = columnAdCycles, rowAdCycles =  rowAdCycles,
                voltage = voltage, eccBits = eccBits };
            string chipString = JsonConvert.SerializeObject(p);
            
           string addResult =  await ChipServer.Instance.AddONFI_compliantChipToDB(name, chipString);
                // The search box is prefilled with the new model name, so the user can search for
                // it once the server has added it.
                _owner.textBoxChipSearch.Text = name;
                LogHelper.Log("After 5 minutes, the chip will be available for use. Wait\r\n");
                // The parsed object is discarded. A reply that is not valid JSON makes Parse
                // throw, and chipDetect_Click reports that through its general catch.
                JObject.Parse(addResult);


        }


        /// <summary>
        /// The 15-byte register holds the reset-plus-read-ID result, and IdNormilize later shortens
        /// it to the meaningful prefix.
        /// </summary>
        public Register CreateIDReg()
        {
            Operation reset = GetCommand("Reset_FFh");
            Operation readId = GetCommand("ReadId_90h");
            Register idReg = new Register(0, 15, new List<Operation>() { reset, readId });

            idReg.parent = new LUN { id = 0 };
            return idReg;



        }

        /// <summary>
        /// Uses the same session and worker-task pattern as IdentChipByONFI, and it is public so
        /// other callers can reuse the ID read.
        /// </summary>
        public async Task IdentChipByID(Register reg)
        {
            NANDProgDevice.Instance.StartSession(new System.Threading.CancellationTokenSource().Token);
            Task t1 = new Task(() =>
            {
                reg.RunOperation("Reset");
                reg.RunOperation("Read");
                NANDProgDevice.Instance.usbGate.endsession = true;

            });
            t1.Start();
            
            await t1;


        }

        /// <summary>
        /// Finds where the first two ID bytes repeat and keeps only the bytes before that point. In
        /// the dashless hex string, the search starts at character 4, and a match only counts at an
        /// even character position, so it lines up with a byte boundary. For example, 2C DA 90 95
        /// 06 2C DA … matches at character 10, which keeps 5 bytes. No match, or an odd match,
        /// falls back to 10, which also keeps 5 bytes. The input must have at least two bytes.
        /// </summary>
        public byte[] IdNormilize(byte[] id)
        {
            string pattern = BitConverter.ToString(new byte[] { id[0], id[1]}).Replace("-", "");

            int pos = BitConverter.ToString(id).Replace("-", "").IndexOf(pattern, 4);

            if (pos == -1 || pos % 2 == 1) pos = 10;

            byte[] res = new byte[pos / 2];

            Array.Copy(id, res, pos / 2);
            return res;

        }

        /// <summary>
        /// Row index -1 is the header row and is ignored. A link-column cell opens its value with
        /// the shell. A ChipName cell downloads the chip by the Id column and instantiates it using
        /// the Source column of the same row. The method returns a Task rather than void, so a
        /// caller can await it.
        /// </summary>
        public async Task dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if ( (sender as DataGridView).Columns[e.ColumnIndex] is DataGridViewLinkColumn && e.RowIndex != -1)
            {
                System.Diagnostics.Process.Start((sender as DataGridView).Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
                return;
            }

            if ((sender as DataGridView).Columns[e.ColumnIndex].Name  == "ChipName" && e.RowIndex != -1)
            {
                try
                {

                    LogHelper.Status(true);
                    _owner.Cursor = Cursors.WaitCursor;
                    _owner.ChipMakerPanel.Enabled = false;
                    LogHelper.Log("Download chip   ...wait");
                    await ChipServer.Instance.DownloadChipFile((sender as DataGridView).Rows[e.RowIndex].Cells[(sender as DataGridView).Columns["Id"].Index].Value.ToString());
                    LogHelper.Log("Ok" + Environment.NewLine);
                    InstantiateChipFromDll((sender as DataGridView).Rows[e.RowIndex].Cells[(sender as DataGridView).Columns["Source"].Index].Value.ToString());

                }
                catch (Exception ex)
                {
                    // Errors are only logged here, and the finally block always restores the
                    // cursor, the status and the panel.
                    LogHelper.Log("Error:");
                    LogHelper.Log(ex.Message + Environment.NewLine, 1);
                }

                finally
                {

                    _owner.Cursor = Cursors.Default;
                    LogHelper.Status(false);
                    _owner.ChipMakerPanel.Enabled = true;
                }
            }
        }

               

        /// <summary>
        /// The new chip comes from ComposeChip, so current_catalog must already point at the
        /// downloaded chip's folder. The previous provider is disposed before it is replaced.
        /// chipSource is used only as the provider's ChipSource and the link label text. The
        /// bad-block implementer is chosen by matching the prototype's InitialInvalidBlock name
        /// against the loaded extensions; it is null if none matches. Binding and the chip reset
        /// run last, after the provider is fully set up.
        /// </summary>
        private void InstantiateChipFromDll(string chipSource)
        {

            Chip mychip;
            ChipPrototype chipPrto = ComposeChip(out mychip);
            if (_owner.chip_provider != null)
            {
                _owner.chip_provider.Dispose();
            }

            _owner.chip_provider = new ChipProvider(_owner.treeChipview, mychip);

            _owner.chip_provider.badBlockProvider.SetImplementer((IBBImplementer)InstantiateChipExtension(chipPrto.InitialInvalidBlock, chipPrto.all_extension));
            _owner.chip_provider.ChipSource = chipSource;
            _owner.chipSorce_linkLabel.Enabled = true;
            _owner.chipSorce_linkLabel.Text = chipSource;
            _owner.EmployersBinding();
            Chip.chipprovider.DoChipReset();
        }



        /// <summary>
        /// Returns the first extension whose metadata name matches. Reading Value is what creates
        /// the export, so non-matching extensions are never created. A null extensionName throws
        /// when Equals is called on it.
        /// </summary>
        private object InstantiateChipExtension(string extensionName, IEnumerable<Lazy<ChipExtension, IChipPartMetadata>> allPossibleExtesion)
        {
            foreach (var extention in allPossibleExtesion)
            {
                if (extensionName.Equals(extention.Metadata.Name))
                {
                    return extention.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// A new container over "ChipPart" is built on every call, so assemblies that
        /// LoadDependency has just downloaded are seen on the retry. When the command is missing,
        /// it asks the server for it and recurses with one fewer attempt. With the default of 3,
        /// there are three lookups and three downloads before the call with 0 throws
        /// DllNotFoundException.
        /// </summary>
        private Operation GetCommand(string command, int attempt = 3)
        {
            if (attempt == 0) throw new System.DllNotFoundException();
           

            AggregateCatalog catalog = new AggregateCatalog();
            DirectoryCatalog chip_part_catalog = new DirectoryCatalog(System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "ChipPart"));
            catalog.Catalogs.Add(chip_part_catalog);
            CompositionContainer container = new CompositionContainer(catalog);

            Operation opCommand =
              container.GetExports<Operation, IChipPartMetadata>()
              .Where<Lazy<Operation, IChipPartMetadata>>(e => e.Metadata.Name.Equals(command))
              .Select(e => e.Value).FirstOrDefault();

            if (opCommand == null)
            {
                List<string> dependency = new List<string> { command };
                ChipServer.Instance.LoadDependency(dependency);

                return GetCommand(command, --attempt);
            }


            return opCommand;
        }


        /// <summary>
        /// Directory order: "ChipPart" is added first, then current_catalog. A missing
        /// current_catalog folder is logged, and the exception is rethrown with myChip set to null.
        /// </summary>
        public ChipPrototype ComposeChip(out Chip myChip)
        {

            AggregateCatalog catalog = new AggregateCatalog();
            DirectoryCatalog chip_part_catalog = new DirectoryCatalog(System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "ChipPart"));
            catalog.Catalogs.Add(chip_part_catalog);
            try
            {
                catalog.Catalogs.Add(new DirectoryCatalog(current_catalog));
            }
            catch (DirectoryNotFoundException)
            {
                LogHelper.Log("Error:");
                LogHelper.Log("Loaded chip not found.Try load again" + Environment.NewLine, 1);
                myChip = null;
                throw;
            }
            
            _container = new CompositionContainer(catalog);

            try
            {
                TemplateChip templ_chip = new TemplateChip();

                // Dependency resolution runs in order: find the names that no loaded part exports,
                // ask the server for them, and refresh the "ChipPart" catalog so the downloaded
                // assemblies join the container. Whatever the server returns is treated as still
                // unresolved; it is passed to the template and logged as a warning, but it does
                // not stop assembly.
                List<string> unresolved_depentency = ProbeResolveDependency(templ_chip);
                unresolved_depentency = ChipServer.Instance.LoadDependency(unresolved_depentency);
                chip_part_catalog.Refresh();
                templ_chip.UpdateDependency(unresolved_depentency);
                if (unresolved_depentency.Count > 0)
                {
                    LogHelper.Log("Warning:");
                    foreach (string unresDep in unresolved_depentency)
                    {
                        LogHelper.Log("Unable to satisfy dependency " + unresDep, 1);
                    }
                }


                myChip = new Chip();
                LogHelper.Log("The chip assembled   ...wait");
                myChip.ChipComposition(templ_chip);
                LogHelper.Log("Ok" + Environment.NewLine);
                return templ_chip.GetChipPrototype();
            }
            catch (Exception ex)
            {
                LogHelper.Log("Error:");
                LogHelper.Log(ex.Message, 1);
                LogHelper.Log("The chip assembled - fail" + Environment.NewLine, 1);
                myChip = null;
                _container.Catalog.Dispose();
                _container.Dispose();
                _container = null;
                throw;
            }
            

        }


        /// <summary>
        /// Collects the metadata names of every operation, function and extension the template
        /// prototype exports. It then returns, in order, each name in chip_dep that is not among
        /// them. Duplicates in chip_dep are kept, and an empty chip_dep yields an empty list.
        /// </summary>
        private List<string> ProbeResolveDependency(TemplateChip templ_chip)
        {
            List<string> unresolved_dependency = new List<string>();
            
            List<string> all_exist_static_apiitem = new List<string>();
            try
            {
                //fill list exist operation 
                foreach (Lazy<Operation, IChipPartMetadata> operation in templ_chip.GetChipPrototype().all_operations)
                {

                    all_exist_static_apiitem.Add(operation.Metadata.Name);
                }

                //fill list exist functions
                foreach (Lazy<Function, IChipPartMetadata> function in templ_chip.GetChipPrototype().all_methods)
                {

                    all_exist_static_apiitem.Add(function.Metadata.Name);
                }

                foreach (var extension in templ_chip.GetChipPrototype().all_extension)
                {
                    all_exist_static_apiitem.Add(extension.Metadata.Name);
                }

                //trying to find all demand dependency
                foreach (string dependency in templ_chip.chip_dep)
                {

                    if (!all_exist_static_apiitem.Contains(dependency))
                        unresolved_dependency.Add(dependency);
                }

                return unresolved_dependency;
            }
            catch (Exception e)
            {

                throw e;
            }


        }

       

    }
}
