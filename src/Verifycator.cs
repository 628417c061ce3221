/*
 * Checks chip parts after a read, program or erase by reading them back and judging each received
 * page, and can repeat the original operation on pages that fail. ConnectTo wires up the context
 * menu and the operation begin and end events. RunVerifiyed marks the chosen parts, runs the
 * chip's read operation and, while activ is true, attaches OnReceiveDataEventHandler to each data
 * manager as it becomes ready. That handler judges the bytes according to _verifyMode and collects
 * failing parts in _unverifiedChipParts, which VerifyReport turns into tree colours and a logged
 * report. With autofix on, OnEndOperation drives FixerProvider through alternating repair and
 * re-verify rounds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing;
using NAND_Prog.Utilyte;
using NAND_Prog.UILib;
using NAND_Prog.Utility;



namespace NAND_Prog
{
    public class Verifycator : IEmploy, IDisposable
    {
        /// <summary>
        /// How each received page is judged: against the prepared buffer, against all-0xFF, or by
        /// the LUN status register. DirectVerify picks between the buffer and 0xFF from the type of
        /// the last operation.
        /// </summary>
        enum VerifyMode { DirectVerify, CompareWithSource, CompareWithFF, VerifyBySR, undefined };
        /// <summary>
        /// Shared by the receive handler and the report builders, so it must be set before
        /// RunVerifiyed starts and must not change until VerifyReport has run.
        /// </summary>
        VerifyMode _verifyMode;

        /// <summary>
        /// Turns the repair loop in OnEndOperation on; an operation whose option has ignoreAutofix
        /// set skips that loop.
        /// </summary>
        public bool autofix { get; set; }
        Color _failStatusColor = Color.Red;
        Color _passStatusColor = Color.Green;
        /// <summary>
        /// Color.Empty makes a tree node fall back to the tree view's own fore colour, so parts
        /// never judged look unmarked.
        /// </summary>
        Color _undefinedStatusColor = Color.Empty;

        /// <summary>
        /// Captured when the object is built, so construction must happen on the UI thread;
        /// FromCurrentSynchronizationContext throws when that thread has no synchronization
        /// context. UpdateUI schedules its tree work here.
        /// </summary>
        TaskScheduler _UIContext = TaskScheduler.FromCurrentSynchronizationContext();

        /// <summary>
        /// Parts whose last judgement was Fail, in the order their data arrived. RunVerifiyed and
        /// OnBeginOperation clear it; the report, ReportFormatter and the repair step read it.
        /// </summary>
        List<ChipPart> _unverifiedChipParts = new List<ChipPart>();

        /// <summary>
        /// The greatest number of repair rounds; with 3, rounds 1 to 3 run and a fourth round with
        /// failures left ends the loop as badFixed.
        /// </summary>
        public int fixingSteps { get; set; } = 3;
        /// <summary>
        /// Starts with processing false, so the first end of an autofix-enabled operation creates a
        /// fresh provider at step 0 instead of repairing.
        /// </summary>
        private FixerProvider fixer = new FixerProvider();
        bool _activ = false;
        /// <summary>
        /// Setting this subscribes to or unsubscribes from ConfigMG.MgIsReady. Pages from data
        /// managers that become ready while it is false are never judged.
        /// </summary>
        bool activ
        {
            get { return _activ; }
            set
            {
                _activ = value;
                if (_activ)
                    ConfigMG.MgIsReady += OnMgIsReady;
                else
                    ConfigMG.MgIsReady -= OnMgIsReady;
            }
        }

        /// <summary>
        /// Result of one FixerProvider.Fix call: runFixing means a repair operation was just
        /// started and another verification will follow.
        /// </summary>
        enum FixingStatus { runFixing, goodFixed, badFixed };



        #region  ~~~~~~~~~~     Interface IEmploy     ~~~~~~~~~~

        /// <summary>
        /// Subscribes this object to the three events of the given provider and returns it. Dispose
        /// later removes the same handlers from Chip.chipprovider.
        /// </summary>
        public IEmploy ConnectTo(ChipProvider owner)
        {
            owner.CreateContextMenuEvent += OnCreateContextMenu;
            owner.BeginOperationEvent += OnBeginOperation;
            owner.EndOperationEvent += OnEndOperation;
            return this;
        }

        #endregion


        #region   ~~~~~~~~~~     EventHandlers     ~~~~~~~~~~~~

        /// <summary>
        /// Appends this object's verification entries to the provider's context menu each time that
        /// menu is built.
        /// </summary>
        void OnCreateContextMenu(object sender, OperationEventArgs args)
        {
            (sender as ChipProvider).GetContextMenu().Items.AddRange(GetMenuItem(args));
        }

        /// <summary>
        /// Builds the verification menu entries for the current selection; args.selectedParts must
        /// hold at least one part, because the first one names the items and is the one checked for
        /// eligibility.
        /// </summary>
        internal ToolStripItem[] GetMenuItem(OperationEventArgs args)
        {
            ChipPart part = args.selectedParts[0];
            List<ToolStripItem> toolStrip = new List<ToolStripItem>();

            // Separates these entries from the ones other subscribers add to the same menu.
            toolStrip.Add(new ToolStripSeparator());

            // Used when no operation has run yet, so the label still reads sensibly.
            string opName = "last operation";
            if (Chip.chipprovider.lastOperation != null)
                opName = Chip.chipprovider.lastOperation.name;
            // Starts disabled; it is enabled further down only when the first selected part can be
            // checked against the last operation.
            MyToolStripMenuItem toolStripItemVerify = new MyToolStripMenuItem("Verify the accuracy of the " + opName);
            toolStripItemVerify.operationArgs = args;
            toolStripItemVerify.Click += VerifyLastOperation;
            toolStripItemVerify.Enabled = false;
            toolStrip.Add(toolStripItemVerify);

            ToolStripMenuItem toolStripItemVerifyWithSource = new ToolStripMenuItem("Compare " + part.name + " with source");
            // Sets the mode before the read so each arriving page is compared with the buffer,
            // then reports once the read task has finished.
            toolStripItemVerifyWithSource.Click += async (sender, e) => 
            {
                _verifyMode = VerifyMode.CompareWithSource;
                await RunVerifiyed(args.selectedParts, true);
                VerifyReport(args.selectedParts);
            };
            toolStripItemVerifyWithSource.Enabled = false;
            toolStripItemVerifyWithSource.ToolTipText = "Direct comparison of the contents of the file and the corresponding contents of the chip";
            toolStrip.Add(toolStripItemVerifyWithSource);

            ToolStripMenuItem verifyWithFF = new ToolStripMenuItem("Compare " + part.name + " with 0xFF");
            verifyWithFF.Click += async (sender, e) =>
            {
                _verifyMode = VerifyMode.CompareWithFF;
                await RunVerifiyed(args.selectedParts, true);
                VerifyReport(args.selectedParts);
            };
            // Always enabled, because checking for erased content needs no record of an earlier
            // operation.
            verifyWithFF.Enabled = true;
            verifyWithFF.ToolTipText = "Direct comparison of the contents of the chip and the value of 0xFF. That is, checking the correct erasure of the chip";
            toolStrip.Add(verifyWithFF);

            // Only read, program and erase have a defined check; for any other last operation both
            // buffer-based items stay disabled.
            if (Chip.chipprovider.lastOperation is AbstractRead
                || Chip.chipprovider.lastOperation is AbstractProgramm || Chip.chipprovider.lastOperation is AbstractErase)
            {
               // A part qualifies only if it lies inside what the last operation touched and,
               // after an erase or program, outside every bad block.
               if(ChipPartHaveBeenRecorded(part))
               {
                    // Verification reads the part back, so a part with no read operation cannot be
                    // checked.
                    if (part.GetReadOperation() != null)
                    {
                        toolStripItemVerify.Tag = part;
                        toolStripItemVerify.Enabled = true;
                        toolStripItemVerifyWithSource.Enabled = true;
                    }
                    else
                    {
                        toolStripItemVerify.ToolTipText = part.name + "  must implement a READ operation";
                    }
                }
            }
            else
            {
                toolStripItemVerify.ToolTipText = "It is not defined how to check the correctness of the previous operation";
            }
            return toolStrip.ToArray();
        }

        /// <summary>
        /// When the starting operation has the status-register option checked, pages are judged
        /// while that operation itself runs, so the list is cleared and the handler attached at its
        /// start.
        /// </summary>
        public void OnBeginOperation(object sender, OperationEventArgs args)
        {
            if (args.operation.optBox.IsCheckedOption(typeof(VerifyBySR)))
            {
                activ = true;
                _verifyMode = VerifyMode.VerifyBySR;
                _unverifiedChipParts.Clear();
            }
        }

        /// <summary>
        /// Runs at the end of every operation, including this object's own verification reads and
        /// the repair operations started by a Fixer.
        /// </summary>
        public void OnEndOperation(object sender, OperationEventArgs args)
        {     
            // Always detaches the receive hook first, so no data from later operations reaches the
            // handler.
            if (activ == true)
            {
                activ = false; // отписка от события
            }

            // A cancelled operation gets no report and no repair round.
            if (args.token.IsCancellationRequested == true) return;
            // With the status-register option, the pages were already judged during the operation,
            // so only the report remains.
            if (args.operation.optBox.IsCheckedOption(typeof(VerifyBySR)))
            {
                VerifyReport(args.selectedParts);
                return;
            }

            // Repair loop: after the user's operation ends, step 0 runs a verification read; when
            // that read ends (sender is this object) Fix repeats the operation on failed parts;
            // when the repair ends, another verification read follows, until nothing fails or the
            // step limit is exceeded.
            if (autofix == true && args.option.ignoreAutofix == false)
            {
                try
                {
                    // Runs off the calling thread, so the one-second pause and the repair
                    // decisions do not block the caller.
                    Task verifyPartTask = Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(1000); //free HW queue

                        //if job is done
                        if (!fixer.processing)
                        {  // Step 0
                            // A new provider remembers the operation, its parts and the step
                            // limit, and sets processing true so later calls take the repair
                            // branches.
                            fixer = new FixerProvider(args.operation, args.selectedParts, fixingSteps);

                            LogHelper.Log("Auto verifi and fix . Step 0");
                            LogHelper.Log("Onli verifi", 1);
                        }
                        else if (sender == this)// current object called
                        {// Fix
                            // NextStep throws when the step limit is exceeded; that ends the loop
                            // here with an error log and a final report.
                            try
                            {
                                // The repair gets its own copy, because the next verification read
                                // clears the shared list while the repair operation may still be
                                // using its parts.
                                List<ChipPart> _newUnverifiedChipParts = new List<ChipPart>(_unverifiedChipParts);
                                // Returns goodFixed at once when nothing failed; otherwise starts
                                // a repair and returns runFixing.
                                var status = fixer.Fix(_newUnverifiedChipParts);
                                // Only a finished loop is reported; during runFixing the next
                                // verification read is still to come.
                                if (status != FixingStatus.runFixing)
                                    VerifyReport(fixer.fixParts);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Log("Error:");
                                LogHelper.Log("The " + fixer.fixOperation.name + " operation could not be corrected automatically", 1);
                                LogHelper.Log("Exception : " + ex.Message + "\r\n", 2);
                                VerifyReport(fixer.fixParts);
                            }
                            // Keeps the branch below from starting a verification read right after
                            // a repair was requested.
                            return;
                        }

                        //RUN
                        if (args.operation is AbstractRead) _verifyMode = VerifyMode.DirectVerify;
                        else if (args.operation is AbstractProgramm) _verifyMode = VerifyMode.CompareWithSource;
                        else if (args.operation is AbstractErase) _verifyMode = VerifyMode.CompareWithFF;
                        else return;

                        // Not awaited: the verification read's own end event brings control back
                        // to OnEndOperation with this object as sender.
                        RunVerifiyed(args.selectedParts);

                    });
                }
                catch (Exception ex)
                {
                    // Logs the failure and reports on the parts of the current provider.
                    LogHelper.Log("Error:");
                    LogHelper.Log("The " + args.operation + " operation could not be corrected automatically" + Environment.NewLine, 1);
                    LogHelper.Log("Exception : " + ex.Message + Environment.NewLine, 2);
                    VerifyReport(fixer.fixParts);
                }
            }
            else
            if(sender == this)
            {
                // Without autofix, a report is written only for this object's own verification
                // reads.
                VerifyReport(args.selectedParts);
            }
        }
        #endregion

        #region   ~~~~~~~~~~     Methods     ~~~~~~~~~~~~~~~

        /// <summary>
        /// True when the part lies inside one of the parts selected for the last operation. After
        /// an erase or program, a part inside a bad block gives false, because bad blocks are left
        /// out of those operations.
        /// </summary>
        bool ChipPartHaveBeenRecorded(ChipPart part)
        {
            if (Chip.chipprovider.lastOperation == Chip.instance.GetEraseOperation() || Chip.chipprovider.lastOperation == Chip.instance.GetProgrammOperation())
            {
                foreach (Block block in Chip.chipprovider.badBlockProvider.badBlocksTable)
                {
                    if (block.Contained(part))
                        return false;
                }
            }
            foreach (ChipPart recordedPart in Chip.chipprovider.lastSelectedChipParts)
            {
                if (recordedPart.Contained(part))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each data manager that becomes ready while activ is true gets the receive handler
        /// attached.
        /// </summary>
        private void OnMgIsReady(object sender, ConfigMGEventArgs e)
        {
            (e.mg as DataMG).RecieveData += OnReceiveDataEventHandler;
        }

        /// <summary>
        /// Judges one page of received data and records the result on its chip part. It detaches
        /// itself first, so each data manager reports to it once per subscription.
        /// </summary>
        internal void OnReceiveDataEventHandler(object sender, DataMGEventArgs e)
        {
            DataMG dataMG = sender as DataMG;
            dataMG.RecieveData -= OnReceiveDataEventHandler;
            // Stays NoteUse when no branch below sets a result, for example DirectVerify after an
            // operation that is neither erase, read nor program.
            VerifyResult pag_verifyRes = VerifyResult.NoteUse;

            switch (_verifyMode)
            {
                // The result goes on inDataReportRecipient rather than owner. Any exception is
                // swallowed, leaving that page out of the failure list, and the early return skips
                // the shared failure collection below.
                case VerifyMode.VerifyBySR:
                    try
                    {
                        pag_verifyRes = VerifyBySR(dataMG, e.data);
                        dataMG.inDataReportRecipient.SetStatus(pag_verifyRes);
                        if (pag_verifyRes == VerifyResult.Fail)
                            _unverifiedChipParts.Add(dataMG.inDataReportRecipient);
                    }
                    catch { }
                    return;
                case VerifyMode.DirectVerify:
                    // DirectVerify picks the check from the last operation: after an erase the
                    // page must be all 0xFF; after a read or program it must equal the prepared
                    // buffer data.
                    if (Chip.chipprovider.lastOperation == Chip.instance.GetEraseOperation())
                    {
                        pag_verifyRes = CompareWithFF(e.data); 
                    }
                    if (Chip.chipprovider.lastOperation == Chip.instance.GetReadOperation())
                    {
                        pag_verifyRes = CompareWithBuffer(dataMG.GetData(), e.data);
                    }
                    if (Chip.chipprovider.lastOperation == Chip.instance.GetProgrammOperation())
                    {
                        pag_verifyRes = CompareWithBuffer(dataMG.GetData(), e.data);
                    }
                    dataMG.owner.SetStatus(pag_verifyRes);
                    break;
                case VerifyMode.CompareWithSource:
                    pag_verifyRes = CompareWithBuffer(dataMG.GetData(), e.data);
                    dataMG.owner.SetStatus(pag_verifyRes);
                    break;
                case VerifyMode.CompareWithFF:
                    pag_verifyRes = CompareWithFF(e.data);
                    dataMG.owner.SetStatus(pag_verifyRes);
                    break;
            }

            // Every mode except VerifyBySR ends here, so a failing page's owner joins the list
            // used by the report and by repair.
            if (pag_verifyRes == VerifyResult.Fail)
                _unverifiedChipParts.Add(dataMG.owner);
        }

        /// <summary>
        /// Colours the tree from the parts' statuses, then logs a text report built from
        /// _unverifiedChipParts and the current mode.
        /// </summary>
        void VerifyReport(List<ChipPart> inspectedPart)
        {
            ViewStatus();
            LogHelper.Log(CreateReport(inspectedPart));
        }

        public void ViewStatus()
        {
            UpdateUI(Chip.chipprovider.chipView.Nodes);
        }

        /// <summary>
        /// async void: callers cannot await the recolouring. The work runs on _UIContext, and
        /// BeginUpdate and EndUpdate keep the tree from repainting for each node.
        /// </summary>
        public async void UpdateUI(TreeNodeCollection nodes)
        {
            await Task.Factory.StartNew(() =>
            {
                Chip.chipprovider.chipView.BeginUpdate();
                UpdateStatusToUI(nodes);
                Chip.chipprovider.chipView.EndUpdate();
            }, CancellationToken.None, TaskCreationOptions.AttachedToParent, _UIContext);
        }

        /// <summary>
        /// Walks the tree recursively, setting each node's colour from the nullable status of the
        /// ChipPart in its Tag: false red, true green, null default.
        /// </summary>
        void UpdateStatusToUI(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if ((node.Tag as ChipPart).status == false)
                    node.ForeColor = _failStatusColor;
                if ((node.Tag as ChipPart).status == true)
                    node.ForeColor = _passStatusColor;
                if ((node.Tag as ChipPart).status == null)
                    node.ForeColor = _undefinedStatusColor;


                // Descends only when the first child carries a Tag, so child lists without chip
                // parts are not walked.
                if (node.Nodes.Count > 0 && node.Nodes[0].Tag != null)
                    UpdateStatusToUI(node.Nodes);
            }
        }

        /// <summary>
        /// Counts every inspected part as a page in the heading, then adds mode-specific text; the
        /// undefined mode gives an empty report.
        /// </summary>
        private string CreateReport(List<ChipPart> inspectedPart)
        {
            string report = "---------------- Verifi report ------------------" + Environment.NewLine + Environment.NewLine;
            report += inspectedPart.Count + " pages was checked " + Environment.NewLine + Environment.NewLine;

            if (_verifyMode == VerifyMode.CompareWithFF)
            {
                return CompareFFReport(report) + "\r\n\r\n------------------------------------------------------\r\n";
            }
            else if (_verifyMode == VerifyMode.CompareWithSource)
            {
                return CompareBufferReport(report) + "\r\n\r\n------------------------------------------------------\r\n";
            }
            else if (_verifyMode == VerifyMode.DirectVerify || _verifyMode == VerifyMode.VerifyBySR)
            {
                return DirectVerifyReport(report) + "\r\n\r\n------------------------------------------------------\r\n";
            }
            return string.Empty;
        }

        /// <summary>
        /// An empty failure list means every byte read was 0xFF; otherwise the failing parts are
        /// listed.
        /// </summary>
        private string CompareFFReport(string blank)
        {
            if (_unverifiedChipParts.Count == 0)
                blank += "Verified objects are empty (all values is 0xFF)";
            else
            {
                blank += "Verified objects are not empty" + Environment.NewLine + Environment.NewLine;
                blank = ReportFormatter(blank);
            }
            return blank;
        }



        /// <summary>
        /// An empty failure list means every page equalled its buffer data.
        /// </summary>
        private string CompareBufferReport(string blank)
        {
            if (_unverifiedChipParts.Count == 0)
                blank += "Verified objects are equal to the buffer";
            else
            {
                blank += "Verified objects are not equal to the buffer" + Environment.NewLine + Environment.NewLine;
                blank = ReportFormatter(blank);
            }
            return blank;
        }



        /// <summary>
        /// Used for DirectVerify and VerifyBySR, and names the last operation in the summary line.
        /// </summary>
        private string DirectVerifyReport(string blank)
        {
            if (_unverifiedChipParts.Count == 0)
                blank += "The " + Chip.chipprovider.lastOperation.name + " operation was successful";
            else
            {
                blank += "The " + Chip.chipprovider.lastOperation.name + " operation was performed with errors"
                                + Environment.NewLine + Environment.NewLine;
                blank = ReportFormatter(blank);
            }
            return blank;
        }

        /// <summary>
        /// Lists the failing parts, joining runs of consecutive ids under one path into a single
        /// line. The list must not be empty. Example: same-path parts A(id 4), B(5), C(6), D(9)
        /// give "pathA...C uncorrect" and "pathD uncorrect".
        /// </summary>
        private string ReportFormatter(string blank)
        {
            var iterCP = _unverifiedChipParts[0];

            string path = iterCP.Path();
            blank += path + iterCP.name;

            int i = 1;
            // Marks that the current line has grown into a run and must end with "..." plus the
            // name of its last part.
            bool inRange = false;
            for (; i < _unverifiedChipParts.Count; i++)
            {
                iterCP = _unverifiedChipParts[i];

                // A run continues only while both the path and the previous id plus one match;
                // either change closes the current line and starts a new one.
                if (iterCP.Path() == path && iterCP.id == _unverifiedChipParts[i - 1].id + 1)
                {
                    inRange = true;
                }
                else
                {
                    if (inRange)
                        blank += "..." + _unverifiedChipParts[i - 1].name + " uncorrect" + Environment.NewLine;
                    else
                        blank += " uncorrect" + Environment.NewLine;
                    path = iterCP.Path();
                    blank += path + iterCP.name;
                    inRange = false;
                }
            }

            // Closes the final line after the loop, when i equals the list count, so i - 1 is the
            // last part.
            if (inRange)
                blank += "..." + _unverifiedChipParts[i - 1].name + " uncorrect" + Environment.NewLine;
            else
                blank += " uncorrect" + Environment.NewLine;
            return blank;
        }

        void UnverifiedChipPartsToUI(TreeNodeCollection nodes)
        {
            foreach (var node in _unverifiedChipParts)
            {
                

            }
        }

        /// <summary>
        /// Saves the received data, then asks the LUN's active status register for the result of
        /// the last operation. The owner must have a LUN ancestor; pages owned by anything other
        /// than the active status register give NoteUse.
        /// </summary>
        VerifyResult VerifyBySR(DataMG dataMG, byte[] newData)
        {
            dataMG.SaveData(newData);
            var par = dataMG.owner as ChipPart;
            while (!(par is LUN)) par = par.parent;
            LUN lun = par as LUN;
            if (dataMG.owner == lun.activeSR)
                return lun.activeSR.OperationStatus(Chip.chipprovider.lastOperation);
            else
                return VerifyResult.NoteUse;
        }

        /// <summary>
        /// Pass only when both arrays have equal length and identical bytes.
        /// </summary>
        VerifyResult CompareWithBuffer(byte[] old_data, byte[] new_data)
        {
            if (ArrayCompare.CompareByFor(old_data, new_data))
                return VerifyResult.Pass;
            else
                return VerifyResult.Fail;
        }

        /// <summary>
        /// Pass when every byte is 0xFF; an empty page passes.
        /// </summary>
        VerifyResult CompareWithFF(byte[] new_data)
        {
            foreach (var item in new_data)
            {
                if (item != 0xFF)
                    return VerifyResult.Fail;
            }
            return VerifyResult.Pass;
        }


        /// <summary>
        /// Handler for the direct-verify menu item. It logs which parts are being checked (the
        /// first name, plus a note when more are selected), reads them back and reports; any
        /// failure or cancellation is logged instead of a report.
        /// </summary>
        private async void VerifyLastOperation(object sender, OperationEventArgs e)
        {
            _verifyMode = VerifyMode.DirectVerify;
            string msg = string.Empty;
            if (e.selectedParts.Count == 1) msg = e.selectedParts[0].name;
            if (e.selectedParts.Count > 1)  msg = e.selectedParts[0].name + "and more ...";
            LogHelper.Log(Environment.NewLine + msg + " direct verify  ... Wait");
            try
            {
                await RunVerifiyed(e.selectedParts, true);
                VerifyReport(e.selectedParts);
                LogHelper.Log("Operation completed " + LogHelper.separator);
            }
            catch 
            {
                LogHelper.Log("Failed to verify  \r\n");
                LogHelper.Log("Operation is canceled " + LogHelper.separator);
            } 

        }

        /// <summary>
        /// Reads the given parts back so the receive handler can judge each page by _verifyMode.
        /// The caller must set the mode first; the handler stays attached only until the read task
        /// ends.
        /// </summary>
        async Task RunVerifiyed(List<ChipPart> selectedChipParts, bool ignoreAutoFix = false)
        {
            Operation read=null;
            try
            {
                read = Chip.instance.GetReadOperation();
                // The spare area is always read for the 0xFF check, so spare bytes must be erased
                // too; otherwise the read includes the spare area only when the last operation
                // did, matching what was recorded.
                if (_verifyMode == VerifyMode.CompareWithFF)
                {
                    read.optBox.CheckOption(typeof(UseSpareArea));
                }
                else

             if (Chip.chipprovider.lastOperation.optBox.IsCheckedOption(typeof(UseSpareArea)))
                    read.optBox.CheckOption(typeof(UseSpareArea));
                else
                    read.optBox.UnCheckOption(typeof(UseSpareArea));
            }
              
            catch { throw; }
            try
            {
                /* подписка*/ activ = true;

                // Results from an earlier verification must not mix into this one.
                _unverifiedChipParts.Clear();
                // Prepares the last operation's data for comparison before any page arrives; the
                // finally block pairs it with EndOperation even when the read fails.
                Chip.chipprovider.dataProvider.PrepaireOldDataToVerified(Chip.chipprovider.lastOperation);
                Task read_for_verify = new Task(() =>
                {
                    Chip.instance.RunOperation(read, Chip.chipprovider.GetCancelToken());
                    NANDProgDevice.Instance.usbGate.endsession = true;
                });
                // The read operation takes no list of parts, so the selection is set through check
                // marks: everything is unchecked and only the parts to verify are checked.
                Chip.instance.UnCheck();
                foreach (var item in selectedChipParts)
                {
                    item.Check();
                }
                // Bad blocks were skipped by erase and program, so they are unchecked to keep them
                // out of the read-back.
                if (Chip.chipprovider.lastOperation == Chip.instance.GetEraseOperation() || Chip.chipprovider.lastOperation == Chip.instance.GetProgrammOperation())
                {
                    Chip.chipprovider.badBlockProvider.UnCheckBadBloks();
                }
                // Started with this object as sender, which OnEndOperation uses to recognise the
                // end of its own verification read.
                await Chip.chipprovider.StartTask(read_for_verify, new OperationEventArgs(selectedChipParts, read), this);
            }
            finally
            {
                Chip.chipprovider.dataProvider.EndOperation();
                activ = false;//отписка от события 
            }
        }
        #endregion

        #region ~~~~~~~~~~~~~   IDisposable Support  ~~~~~~~~~~~~~~

        bool disposedValue = false; // Для определения избыточных вызовов

        /// <summary>
        /// Detaches the three provider handlers once; later calls do nothing.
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


        // Этот код добавлен для правильной реализации шаблона высвобождаемого класса.
        public void Dispose()
        {
            // Не изменяйте этот код. Разместите код очистки выше, в методе Dispose(bool disposing).
            Dispose(true);
        }
        #endregion


        #region ~~~~~~~ Nested Classes ~~~~~~~~
        /// <summary>
        /// Tracks one repair loop: which operation to repeat, on which parts, how many steps have
        /// run, and whether it is still going.
        /// </summary>
        private class FixerProvider
        {
            int _fixedSteps;
            Fixer _fixHandler;
            /// <summary>
            /// The parts of the operation that started the loop; the report after the loop is built
            /// for these.
            /// </summary>
            public List<ChipPart> fixParts { get; private set; }
            /// <summary>
            /// True from creation until the loop ends as goodFixed or badFixed; OnEndOperation uses
            /// it to choose between starting a loop and continuing one.
            /// </summary>
            public bool processing { get;  private set; }
            public int step { get; private set; } 
            public FixingStatus status { get; private set; }
            public Operation fixOperation { get; private set; }
            public FixerProvider()
            {
                processing = false;
            }


            /// <summary>
            /// Picks the repair strategy from the operation type. For an operation that is none of
            /// read, erase or program no handler is set.
            /// </summary>
            public FixerProvider(Operation fixOperation, List<ChipPart> fixParts, int fixSteps)
            {
                try
                {
                    if (fixOperation is AbstractRead)
                    {
                        _fixHandler = new ReadFixer(fixOperation);
                    }
                    if (fixOperation is AbstractErase)
                    {
                        _fixHandler = new EraseFixer(fixOperation);
                    }
                    if (fixOperation is AbstractProgramm)
                    {
                        _fixHandler = new ProgrammFixer(fixOperation);
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
                this.fixOperation = fixOperation;
                this.fixParts = fixParts;
                _fixedSteps = fixSteps;
                processing = true;
            }

            /// <summary>
            /// Counts one repair round; when the count passes the limit it ends the loop as
            /// badFixed and throws, for the caller to report.
            /// </summary>
            void NextStep()
            {
                step++;
                if (step > _fixedSteps)
                {
                    processing = false;
                    status = FixingStatus.badFixed;
                    throw new IndexOutOfRangeException("In " + _fixedSteps + " steps, the last operation could not be performed correctly");
                }
            }


            /// <summary>
            /// One repair round: an empty failure list ends the loop as goodFixed; otherwise it
            /// logs the step and the pages, then starts the repeated operation and returns
            /// runFixing.
            /// </summary>
            internal FixingStatus Fix(List<ChipPart> unverifiedChipParts)
            {
                if (unverifiedChipParts.Count == 0)
                {
                    processing = false;
                    return status = FixingStatus.goodFixed;
                }
                try
                {
                    NextStep();

                    LogHelper.Log("Auto verifi and fix . Step " + step + "\r\n");
                    LogHelper.Log(GetMessage(unverifiedChipParts), 1);
                
                    _fixHandler.Fixing(unverifiedChipParts);

                    return status = FixingStatus.runFixing;
                }
                catch (IndexOutOfRangeException ex)
                {
                    status = FixingStatus.badFixed;
                    throw ex;
                }
            }
            internal string GetMessage(List<ChipPart> _unverifiedChipParts)
            {
                return _fixHandler.FormatMessage(_unverifiedChipParts);
            }
        }

        /// <summary>
        /// Repeats an operation on failed parts. Each repair is started with the Fixer as sender,
        /// so its end event sends OnEndOperation into a fresh verification read.
        /// </summary>
        public abstract class Fixer
        {
            protected Operation _fixOperation;
            public Fixer(Operation fixOperation)
            {
                _fixOperation = fixOperation;
                
            }
            internal abstract string FormatMessage(List<ChipPart> _unverifiedChipParts);

            /// <summary>
            /// Checks only the failed parts and starts the operation on them without awaiting it;
            /// the third argument of OperationEventArgs is false here.
            /// </summary>
            internal virtual void Fixing(List<ChipPart> unverifiedChipParts)
            {
                Chip.instance.UnCheck();
                foreach (var part in unverifiedChipParts)
                {
                    part.Check();
                }

                Chip.chipprovider.StartTask(new Task(() =>
                {
                    Chip.instance.RunOperation(_fixOperation, Chip.chipprovider.GetCancelToken());
                })
                , new OperationEventArgs(unverifiedChipParts, _fixOperation, false), this);
            }
        }

        /// <summary>
        /// Repeats a read on failed pages; its message lists them.
        /// </summary>
        public class ReadFixer : Fixer
        {
            public ReadFixer(Operation fixOperation) : base(fixOperation)
            {

            }
            /// <summary>
            /// Lists at most six parts: at i == 5, with more than six failures, it adds "... and
            /// more pages" and stops. With exactly six, all are listed.
            /// </summary>
            internal override string FormatMessage(List<ChipPart> _unverifiedChipParts)
            {
                string message = string.Empty;

                if (_unverifiedChipParts.Count == 0) return message;

                message += "There are " + _unverifiedChipParts.Count + " unverified page(s) : \r\n ";

                for (int i = 0; i < _unverifiedChipParts.Count; i++)
                {
                    message += "[ " + _unverifiedChipParts[i].Path() + "." + _unverifiedChipParts[i].name + " ] \r\n ";

                    if (i == 5 && _unverifiedChipParts.Count > 6)
                    {
                        message += "... and more pages";
                        break;
                    }
                }

                message += "\r\n";
                message += "Unverified pages will be read again   ... Wait";

                return message;
            }
        }
        /// <summary>
        /// Erase works on whole blocks, so the repair erases the blocks holding the failed pages.
        /// </summary>
        public class EraseFixer : Fixer
        {
            public EraseFixer(Operation fixOperation) : base(fixOperation)
            {

            }
            /// <summary>
            /// Checks each distinct parent once and passes the parents as the operation's parts.
            /// Example: pages 3 and 7 of block B and page 1 of block C lead to erasing B and C.
            /// </summary>
            internal override void Fixing(List<ChipPart> unverifiedChipParts)
            {
                Chip.instance.UnCheck();
                List<ChipPart> parents = new List<ChipPart>();
                foreach (var part in unverifiedChipParts)
                {
                    if (!parents.Contains(part.parent))
                    {
                        parents.Add(part.parent);
                        part.parent.Check();
                    }
                }

                Chip.chipprovider.StartTask(
                    new Task(() =>
                    {
                        Chip.instance.RunOperation(_fixOperation, Chip.chipprovider.GetCancelToken());
                    }),
                new OperationEventArgs(parents, _fixOperation, false), this);
            }

            /// <summary>
            /// Counts and lists distinct parent blocks instead of pages, with the same six-entry
            /// cap as the page lists.
            /// </summary>
            internal override string FormatMessage(List<ChipPart> _unverifiedChipParts)
            {

                string message = string.Empty;

                if (_unverifiedChipParts.Count == 0) return message;

                List<ChipPart> parts = new List<ChipPart>();

                foreach (var part in _unverifiedChipParts)
                {
                    if (!parts.Contains(part.parent))
                        parts.Add(part.parent);
                }

                message += "There are " + parts.Count + " unverified block(s) : \r\n ";

                for (int i = 0; i < parts.Count; i++)
                {
                    message += "[ " + parts[i].Path() + "." + parts[i].name + " ] \r\n ";

                    if (i == 5 && parts.Count > 6)
                    {
                        message += "... and more blocks";
                        break;
                    }
                }

                message += "\r\n";
                message += "Unverified block(s) will be erase again   ... Wait";

                return message;
            }
        }
        /// <summary>
        /// Repeats programming on failed pages; its message is the read fixer's page list with a
        /// different closing line.
        /// </summary>
        public class ProgrammFixer : Fixer
        {
            public ProgrammFixer(Operation fixOperation) : base(fixOperation)
            {

            }
            internal override string FormatMessage(List<ChipPart> _unverifiedChipParts)
            {

                string message = string.Empty;

                if (_unverifiedChipParts.Count == 0) return message;

                message += "There are " + _unverifiedChipParts.Count + " unverified page(s) : \r\n ";

                for (int i = 0; i < _unverifiedChipParts.Count; i++)
                {
                    message += "[ " + _unverifiedChipParts[i].Path() + "." + _unverifiedChipParts[i].name + " ] \r\n ";

                    if (i == 5 && _unverifiedChipParts.Count > 6)
                    {
                        message += "... and more pages";
                        break;
                    }
                }

                message += "\r\n";
                message += "Unverified pages will be programm again   ... Wait";

                return message;
            }
        }

        #endregion
    }
}
