/*
 * Tracks a NAND chip's bad blocks and keeps them out of program and erase operations. ConnectTo
 * subscribes to the chip provider's context-menu, begin-operation and end-operation events. The
 * menu item runs a read of the checked pages with the spare area, asks the configured algorithm
 * whether each received page marks its block bad, and collects the flagged blocks into
 * badBlocksTable. Before a program or erase, the table must be built; bad blocks are unchecked,
 * directly or through the current remapper, and the operation's part list is rebuilt from the
 * pages still checked. Clearing init resets every listed block's bad flag and empties the table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Threading.Tasks;


namespace NAND_Prog
{
    public class BadBlockProvider : IEmploy, IDisposable
    {
        #region Public fields
        /// <summary>
        /// Blocks flagged bad by the last successful initialization; BindingList raises change
        /// notifications for any control bound to it.
        /// </summary>
        public BindingList<Block> badBlocksTable { get; set; }
            = new BindingList<Block>();
        #endregion

        #region Privat fields
        /// <summary>
        /// Decides block selection and page mapping for program operations; starts as SkipBB until
        /// ChooseRemaper replaces it.
        /// </summary>
        private IRemapper _remaper = new SkipBB();
        private bool _init;
        private bool disposedValue;
        #endregion

        #region Public properties
        public IBBImplementer initInvalidBlocksAlgo { get; private set; }

        /// <summary>
        /// True only after a table build succeeds; setting it false also clears the bad flags and
        /// the table, so program and erase refuse to run until the next initialization.
        /// </summary>
        public bool init
        {
            get { return _init; }

            private set
            {
                _init = value;
                if (!value)
                    ClearBadStatus();
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Returns this so the caller can keep the employed object; the matching unsubscribes in
        /// SetImplementer and Dispose go through Chip.chipprovider, not through owner.
        /// </summary>
        public IEmploy ConnectTo(ChipProvider owner)
        {
            owner.CreateContextMenuEvent += OnCreateContextMenu;
            owner.BeginOperationEvent += OnBeginOperation;
            owner.EndOperationEvent += OnEndOperation;

            return this;
        }

        /// <summary>
        /// When the algorithm is null, Activ throws WarningException, which is caught here: all
        /// three handlers are detached and the message logged, so operations run without any
        /// bad-block gating.
        /// </summary>
        internal void SetImplementer(IBBImplementer initInvalidBlocksAlgo)
        {
            this.initInvalidBlocksAlgo = initInvalidBlocksAlgo;
            try
            {
                Activ();                 
            }
            catch (WarningException e)
            {
                Chip.chipprovider.CreateContextMenuEvent -= OnCreateContextMenu;
                Chip.chipprovider.BeginOperationEvent -= OnBeginOperation;
                Chip.chipprovider.EndOperationEvent -= OnEndOperation;
                LogHelper.LogWarning(e.Message);
            }
        }

        internal bool Activ()
        {
            if (initInvalidBlocksAlgo == null)
                throw new WarningException("The Initial Invalid Block(s) procedure is not defined for this chip.\r\n"
                                          +" When working with the chip, the bad-status of the block will be ignored.\r\n"
                                          +" To work with bad blocks correctly, define the Initial Invalid Block (s) procedure (link to EvnoLio.Wiki)");
            return true;
        }

        /// <summary>
        /// Acts only on program and erase; every other operation passes through untouched.
        /// </summary>
        public void OnBeginOperation(object sender, OperationEventArgs e)
        {
            if (e.operation == Chip.instance.GetProgrammOperation() || e.operation == Chip.instance.GetEraseOperation())
            {
                if (!init)
                    throw new OperationCanceledException("You must Init Invalid Block(s)");  

                if (e.operation == Chip.instance.GetEraseOperation())
                {
                    // Erase normally skips bad blocks; with IgnoreBadStatus checked they stay
                    // selected and are erased as well.
                    if (!e.operation.optBox.IsCheckedOption(typeof(NAND_Prog.UILib.IgnoreBadStatus)))
                    {
                        UnCheckBadBloks();
                        LogHelper.Log("\r\nBad-block provider:");
                        LogHelper.Log("The bad-blocks will be removed from this operation\r\n", 1);
                    }
                    else
                    {
                        LogHelper.Log("\r\nBad-block provider:");
                        LogHelper.Log("Erase operation ignoring bad status\r\n",1);

                    }
                }

                if (e.operation == Chip.instance.GetProgrammOperation())
                {
                    // For program the remapper sets the selection: SkipBB unchecks bad blocks,
                    // SliceBB slides the checked pages forward past them.
                    _remaper.ChangeCheckedBloks(badBlocksTable);
                    LogHelper.Log("\r\nBad-block provider:");
                    LogHelper.Log("The bad-blocks will be removed from this operation\r\n", 1);
                }

                // Replaces the incoming selection with one entry per checked page, walking
                // NextPage from null until it throws ArgumentOutOfRangeException past the last
                // page.
                e.selectedParts = new List<ChipPart>();
                Page curentPage = null;
                while (true)
                {
                    try
                    {
                        curentPage = Chip.instance.NextPage(curentPage);
                        if (curentPage.check)
                        {
                            e.selectedParts.Add(curentPage);
                        }
                    }
                    catch (ArgumentOutOfRangeException)
                    { break; }
                }
                // Happens when every checked page lay in a bad block.
                if (e.selectedParts.Count == 0)
                    throw new OperationCanceledException("The selected blocks are not available for this operation");
            }
        }

        /// <summary>
        /// After any operation run with IgnoreBadStatus, init is cleared (wiping the table and
        /// flags) and the option is unchecked, so the next program or erase needs a fresh
        /// initialization and a fresh choice of the option.
        /// </summary>
        public void OnEndOperation(object sender, OperationEventArgs e)
        {
            if (e.operation.optBox.IsCheckedOption(typeof(NAND_Prog.UILib.IgnoreBadStatus)))
            {
                init = false;
                e.operation.optBox.UnCheckOption(typeof(NAND_Prog.UILib.IgnoreBadStatus));
                LogHelper.Log("\r\nBad-block provider:");
                LogHelper.Log("You must Init Invalid Block(s) again !!!\r\n", 1);
            }
        }
        #endregion

        #region Private methods
        private void OnCreateContextMenu(object sender, OperationEventArgs args)
        {
            (sender as ChipProvider).GetContextMenu().Items.AddRange(GetMenuItem(args));
        }

        /// <summary>
        /// Reads selectedParts[0], so the list must be non-empty; the item is enabled only when
        /// that part is the whole Chip.
        /// </summary>
        private ToolStripItem[] GetMenuItem(OperationEventArgs args)
        {
            var part = args.selectedParts[0];
            List<ToolStripItem> menuItems = new List<ToolStripItem>();
            menuItems.Add(new ToolStripSeparator());
            var badBlockSubMenu = new ToolStripMenuItem("Initiate Invalid Block(s)");
            badBlockSubMenu.Click += (s, e) => { InitialInvalidBlocksEventHandler(s, e); };
            if (part is Chip)
            {
                badBlockSubMenu.Enabled = true;
            }
            else
            {
                badBlockSubMenu.Enabled = false;
                badBlockSubMenu.ToolTipText = "Chip-based operation";
            }
            menuItems.Add(badBlockSubMenu);

            return menuItems.ToArray();
        }

        /// <summary>
        /// Any exception, including failure to find the main form's tab control or page, lands in
        /// the catch, where init = false also discards a partially filled table.
        /// </summary>
        public async Task InitialInvalidBlocksEventHandler(object sender, EventArgs e)
        {     
            LogHelper.Log("Initiation Bad Block table   ...wait\r\n");
            try
            {
                await InitBadBlockTable();
                init = true;
                LogHelper.Log("There are " + badBlocksTable.Count() + " bad blocks.\r\n" +
                                "See the BadBlock tab for details.\r\n");

                LogHelper.Log("Operation completed " + LogHelper.separator);
                var tb= (Chip.chipprovider.GetMainForm().Controls.Find("Deployers_tabControl", true)[0] as TabControl);
                tb.SelectedTab = (tb.Controls["badBlockProvider_tabPage"] as TabPage);
            }
            catch
            {
                init = false;
                LogHelper.Log("Failed to build bad-block table  \r\n");
                LogHelper.Log("Operation is canceled " + LogHelper.separator);
            }
        }

        /// <summary>
        /// Unknown values fall back to SkipBB; the new instance is both stored and returned.
        /// </summary>
        internal IRemapper ChooseRemaper(bbRemaper remapper)
        {
            switch (remapper)
            {
                case bbRemaper.skip:
                    _remaper = new SkipBB();
                    break;
                case bbRemaper.slice:
                    _remaper = new SliceBB();
                    break;
                case bbRemaper.custom:
                    _remaper = new CustomBB();
                    break;
                default:
                    _remaper = new SkipBB();
                    break;
            }
            return _remaper;
        }

        /// <summary>
        /// Casts to Page; a part that is not a Page reaches the remapper as null.
        /// </summary>
        internal ChipPart ReMap(ChipPart page)
        {
            return _remaper.ReMap(page as Page);
        }
        internal byte[] PageDataModify(ChipPart page, byte[] data)
        {
            return _remaper.PageDataModify(page as Page, data);
        }

        /// <summary>
        /// Order matters: the data-manager hook is attached first, old flags cleared, spare-area
        /// reading enabled and the algorithm's CheckPages run before the checked pages are
        /// collected; the read task is created unstarted and handed to StartTask, and only after it
        /// completes are flagged blocks gathered.
        /// </summary>
        private async Task InitBadBlockTable()
        {
            ConfigMG.MgIsReady += OnMgIsReady;
            Task task;
            try
            {
                ClearBadStatus();
                var operation = Chip.instance.GetReadOperation();
                operation.optBox.CheckOption(typeof(NAND_Prog.UILib.UseSpareArea));
                initInvalidBlocksAlgo.CheckPages(); 
                task = new Task(
                    () =>
                    {
                        Chip.instance.RunOperation(operation, Chip.chipprovider.GetCancelToken());
                        NANDProgDevice.Instance.usbGate.endsession = true;
                    });

                var selectedParts = new List<ChipPart>();
                Page curentPage = null;
                try
                {
                    while (true)
                    {
                        curentPage = Chip.instance.NextPage(curentPage);
                        if (curentPage.check)
                        {
                            selectedParts.Add(curentPage);
                        }
                    }
                }
                catch { }

                var args = new OperationEventArgs(selectedParts, operation, false);
                await Chip.chipprovider.StartTask(task, args, this);

                // Only memory area 0 of each LUN is scanned; blocks were flagged during the read
                // by OnReceiveDataEventHandler.
                foreach (var lun in Chip.instance.GetSubPart())
                {
                    foreach (Block blok in (lun as LUN).MemoryArea(0).GetSubPart())
                    {
                        if (blok.badStatus)
                        {
                            badBlocksTable.Add(blok);
                        }
                    }
                }
            }
            finally
            {
                // Detached in finally so reads started later, or after a failed build, do not run
                // the bad-block check.
                ConfigMG.MgIsReady -= OnMgIsReady;
            }
        }

        /// <summary>
        /// Only blocks listed in the table get their flag reset; the flag is cleared before the
        /// list is emptied.
        /// </summary>
        private void ClearBadStatus()
        {
            foreach (var item in badBlocksTable)
            {
                item.SetBadStatus(false);
            }
            badBlocksTable.Clear();
        }

        /// <summary>
        /// Hooks each data manager that becomes ready during initialization; e.mg is expected to be
        /// a DataMG.
        /// </summary>
        private void OnMgIsReady(object sender, ConfigMGEventArgs e)
        {
            (e.mg as DataMG).RecieveData += OnReceiveDataEventHandler;
        }

        /// <summary>
        /// Detaches itself first, so each manager reports one page; only a Bad verdict changes
        /// anything, and a block is never unflagged here.
        /// </summary>
        private void OnReceiveDataEventHandler(object sender, DataMGEventArgs e)
        {
            Page page = (sender as DataMG).owner as Page;
            (sender as DataMG).RecieveData -= OnReceiveDataEventHandler;

            if (initInvalidBlocksAlgo.BlockIsBad(page, e.data) == blockState.Bad)
            {
                (page.parent as Block).SetBadStatus(true);
            }
        }

        /// <summary>
        /// Used for erase; every block in the table is unchecked regardless of the remapper.
        /// </summary>
        internal void UnCheckBadBloks()
        {
            foreach (var badBlok in badBlocksTable)
            {
                badBlok.UnCheck();
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// disposedValue makes repeated calls harmless; handlers are detached only on the disposing
        /// path.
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
