/*
 * Binds a chip's part hierarchy to a WinForms TreeView and runs chip operations from it. The tree
 * is filled lazily, one level per expand, and each node and part point at each other through their
 * Tag fields. Right-clicking a node builds a context menu from the part's operations, and
 * subscribers to CreateContextMenuEvent can add their own items. The constructor registers helper
 * deployers, four of them connected to this provider's events with ConnectTo. RunOperation asks
 * the operation for its options and marks the selected parts, then calls StartTask. StartTask
 * makes a new cancellation source and raises BeginOperationEvent, runs the work as a background
 * task under a cancel dialog, and raises EndOperationEvent when it finishes.
 */
using CyUSB;
using NAND_Prog.Deployers;
using NAND_Prog.Utility.UI;
using NAND_Prog.UILib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web.UI;
using System.Windows.Forms;


namespace NAND_Prog
{
    public class ChipProvider : IDisposable
    {
        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check even
        /// when nothing has subscribed.
        /// </summary>
        public event EventHandler<OperationEventArgs> BeginOperationEvent = (object e, OperationEventArgs s) => { };
        public event EventHandler<OperationEventArgs> EndOperationEvent = (object e, OperationEventArgs s) => { };
        public event EventHandler<OperationEventArgs> CreateContextMenuEvent = (object e, OperationEventArgs s) => { };

        private TreeView _chipView;

        public TreeView chipView {
            get { return _chipView; }
            set { _chipView = value; }
        }

        public string ChipSource { get; internal set; }

        /// <summary>
        /// Each deployer property searches _employers by exact type on every read, so it returns
        /// null until the constructor has filled the list. The private setter discards its value.
        /// </summary>
        public BadBlockProvider badBlockProvider { 
            get { return (BadBlockProvider)GetDeployer(typeof(BadBlockProvider)); } 
            private set { } 
        }
        public Verifycator verifycator { 
            get { return (Verifycator)GetDeployer(typeof(Verifycator)); } 
            private set { } 
        }
        public DataProvider dataProvider { 
            get { return (DataProvider)GetDeployer(typeof(DataProvider)); } 
            private set { } 
        }
        public Viewer viewer {
            get { return (Viewer)GetDeployer(typeof(Viewer)); }   
            private set { } 
        }
        public DataAnalizer dataAnalizer {
            get { return (DataAnalizer)GetDeployer(typeof(DataAnalizer)); }
            private set { }
        }

        /// <summary>
        /// StartTask replaces this source at the start of every operation, so GetCancelToken and
        /// ThrowOperationException always act on the latest one. Before the first operation it is
        /// null.
        /// </summary>
        private CancellationTokenSource _cancelTokenSource;
        private List<IEmploy> _employers;
        public Operation lastOperation { get; private set; }
        public List<ChipPart> lastSelectedChipParts { get; private set; } = new List<ChipPart>();
        private Chip _chip;

        /// <summary>
        /// _chip must be set before ConnectToChipView, because CreateNode builds the root node from
        /// it. The deployers must exist before the expand calls below, because BeforeExpand uses
        /// verifycator.
        /// </summary>
        public ChipProvider(TreeView chipView, Chip chip)
        {
            _chip = chip;
            ConnectToChipView(chipView);
            _chip.LinkToProvider(this);
            _employers = new List<IEmploy>();
            _employers.Add(new DataProvider().ConnectTo(this));
            _employers.Add(new BadBlockProvider().ConnectTo(this));
            _employers.Add(new Verifycator().ConnectTo(this));
            _employers.Add(new Viewer().ConnectTo(this));
            _employers.Add(new DataAnalizer());
            // The handler is called directly to swap the placeholder for real children. When
            // Expand then raises BeforeExpand, the first child already has a Tag, so nothing is
            // rebuilt. The root part and its first sub-part both need at least one sub-part, or
            // Nodes[0] throws.
            chipView_BeforeExpand(null, new TreeViewCancelEventArgs(chipView.Nodes[0], false, TreeViewAction.Expand));
            _chipView.Nodes[0].Expand();
            chipView_BeforeExpand(null, new TreeViewCancelEventArgs(chipView.Nodes[0].Nodes[0], false, TreeViewAction.Expand));
            _chipView.Nodes[0].Nodes[0].Expand();
        }

        /// <summary>
        /// Removes any existing nodes and attaches the tree handlers, then adds only the root node
        /// inside BeginUpdate/EndUpdate.
        /// </summary>
        private void ConnectToChipView(TreeView chipView)
        {
            this.chipView = chipView;
            this.chipView.Nodes.Clear();
            this.chipView.Visible = true;

            _chipView.BeforeExpand += chipView_BeforeExpand;
            _chipView.NodeMouseClick += chipView_NodeMouseClick;
            _chipView.NodeMouseDoubleClick += _chipView_NodeMouseDoubleClick;
            _chipView.AfterSelect += NodeSelect;

            _chipView.BeginUpdate();
            CreateNode(_chipView.Nodes, _chip);
            _chipView.EndUpdate();
        }

        internal ContextMenuStrip GetContextMenu()
        {
            return chipView.ContextMenuStrip;
        }

        internal Chip GetChip()
        {
            return _chip;
        }

        internal CancellationToken GetCancelToken()
        {
            return _cancelTokenSource.Token;
        }

        /// <summary>
        /// The label is the part name padded to 25 characters, then the address as 10 uppercase hex
        /// digits: address 0x1F00 becomes "( 0x0000001F00 )". A Block shows the address of its
        /// first page.
        /// </summary>
        private void CreateNode(TreeNodeCollection node_collection, ChipPart root)
        {
            string address = string.Empty;
            try
            {
                if (root is Block)
                    address = "( 0x" + (root as Block).Page(0).GetAddress().ToString("X10")+" )";
                else
                    address = "( 0x" + (root as IAddresable).GetAddress().ToString("X10") + " )";
            }
            catch
            { }
            finally
            {
               
                TreeNode node = new TreeNode(root.name.PadRight(25) + address);
                MyBinding(root, node);
                node_collection.Add(node);
                // A part with sub-parts gets one empty child with no Tag, which makes the tree
                // show an expand glyph. BeforeExpand recognises this placeholder by its null Tag.
                if (root.GetSubPart().Count > 0)
                    node.Nodes.Add(new TreeNode());
            }
        }

        

        /// <summary>
        /// Links both ways: the node's Tag holds the part and the part's Tag holds the node.
        /// </summary>
        private void MyBinding(ChipPart root, TreeNode rootNode)
        { 
            rootNode.Tag = root;
            root.Tag = rootNode;
        }

        internal Form GetMainForm()
        {
            return chipView.FindForm();
        }

        /// <summary>
        /// Children are built only while the first child is the untagged placeholder, so each node
        /// is filled once. Later expands find tagged children and do nothing. Verifycator then
        /// updates the new nodes.
        /// </summary>
        private void chipView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            

            if (e.Node.Nodes[0].Tag == null)
            {
                ChipPart part = e.Node.Tag as ChipPart;
                e.Node.Nodes.RemoveAt(0);
                foreach(ChipPart sp in part.GetSubPart())
                {
                    CreateNode(e.Node.Nodes, sp);
                }
                verifycator.UpdateUI(e.Node.Nodes);
            }
        }

        /// <summary>
        /// Runs only on a right-click. The shared ContextMenuStrip is cleared and rebuilt for the
        /// clicked part every time.
        /// </summary>
        private void chipView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeView tv = sender as TreeView;
            ChipPart selectedChipPart = e.Node.Tag as ChipPart;

            if (e.Button == MouseButtons.Right)
            {
                tv.SelectedNode = e.Node;
                tv.ContextMenuStrip.Items.Clear();

                foreach (Operation dpart_operation in selectedChipPart.operations)
                {
                    MyToolStripMenuItem mi = new MyToolStripMenuItem(dpart_operation.name);
                    mi.operationArgs = new OperationEventArgs(new List<ChipPart>() { selectedChipPart }, dpart_operation);
                    // Each item carries its own arguments, built for this part and this operation,
                    // so a click runs exactly that operation on the clicked part.
                    mi.Click += async (object s, OperationEventArgs args) => await RunOperation(s, args);
                    tv.ContextMenuStrip.Items.Add(mi);
                }

                // Only non-root nodes also get the operations of their descendants.
                if (e.Node.Parent != null)
                    CreateContextMenuItem(selectedChipPart.GetSubPart(), selectedChipPart);

                // Subscribers add their own items here, such as the Viewer's "View" entry. So they
                // appear after the part's operations and before the fixed items.
                CreateContextMenuEvent(this, new OperationEventArgs(selectedChipPart));

                tv.ContextMenuStrip.Items.Add(new ToolStripSeparator());
                var info_mitem = new ToolStripMenuItem("Info");
                info_mitem.Click += (object s, EventArgs event_arg) => {
                    selectedChipPart.Info();
                };
                tv.ContextMenuStrip.Items.Add(info_mitem);

                var chipSource_menuItem = new ToolStripMenuItem("Chip Source");
                chipSource_menuItem.Click += (object s, EventArgs event_arg) => {
                    // ChipSource is passed to Process.Start, which opens it with its associated
                    // handler.
                    System.Diagnostics.Process.Start(ChipSource);
                };
                tv.ContextMenuStrip.Items.Add(chipSource_menuItem);

                var create_new_chip = new ToolStripMenuItem("Create new chip");
                create_new_chip.Click += (object s, EventArgs event_arg) => {
                    CreateNewChip();
                };
                tv.ContextMenuStrip.Items.Add(create_new_chip);

                // Without a connected adapter, every item, including Info, is disabled and shows a
                // tooltip.
                if (!NANDProgDevice.Instance.IsConnected())
                {
                    foreach (ToolStripItem item in chipView.ContextMenuStrip.Items) {
                        item.Enabled = false;
                        item.ToolTipText = "Need to connect the NAND-interface adapter";
                    }
                }
                else
                    chipView.ContextMenuStrip.Enabled = true;

                chipView.ContextMenuStrip.Show();
            }
        }

        /// <summary>
        /// Follows only the first-child chain. At each level it takes subPart[0], adds that child's
        /// operations, and recurses until there are no sub-parts or a Register is reached. Each
        /// item still targets the part that was right-clicked. For example, if a block's first
        /// child is a page, the page operations are listed and run with the block as the selected
        /// part.
        /// </summary>
        private void CreateContextMenuItem(List<ChipPart> subPart, ChipPart selectedChPrt)
        {
            if (subPart.Count > 0) {
                ChipPart item = subPart[0];
               
                if (item is Register)
                    return;

                foreach (Operation dpart_operation in item.operations) {
                    MyToolStripMenuItem mi = new MyToolStripMenuItem(dpart_operation.name);
                    mi.Tag = dpart_operation;
                    mi.operationArgs = new OperationEventArgs(new List<ChipPart>() { selectedChPrt }, dpart_operation);
                    mi.Click += async (object s, OperationEventArgs args) => await RunOperation(s, args);
                    chipView.ContextMenuStrip.Items.Add(mi);
                }

                CreateContextMenuItem(item.GetSubPart(), selectedChPrt);
               
            }
        }

        private void _chipView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        }

        /// <summary>
        /// Selecting a node shows its part in the viewer, then gives focus back to the tree.
        /// </summary>
        private void NodeSelect(object sender, TreeViewEventArgs e)
        {
            viewer.View(e.Node.Tag as ChipPart);
            (sender as TreeView).Focus();
        }

        private void CreateNewChip()
        {
            // The dialog receives this chip and its source as a template. It is owned by the main
            // form and disposed when closed.
            using (var newChip = new Deployers.ChipProvider.ChipProviderCreateNewChipUI()) {
                newChip.templateChip = _chip;
                newChip.templateChipSource = ChipSource;
                newChip.ShowDialog(GetMainForm());
            }
        }

        /// <summary>
        /// Matches the exact runtime type, so a subclass is not found. The first match wins, and
        /// null means no match.
        /// </summary>
        internal IEmploy GetDeployer(Type deployer_type)
        {
            if (_employers == null)
                return null;

            foreach (IEmploy emp in _employers)
            {
                if (emp.GetType() == deployer_type)
                    return emp;
            }
            return null;
        }

        /// <summary>
        /// The reset operation is found by its name "Reset" and applied to the whole chip.
        /// NotImplementedException is thrown if the chip has none.
        /// </summary>
        internal async Task DoChipReset()
        {
            Operation ro = _chip.operations.Find(x => x.name == "Reset");
            if (ro == null)
                throw new NotImplementedException();
            var oea = new OperationEventArgs(new List<ChipPart> {
                        _chip }, ro);

            await RunOperation(this, oea);
        }

        internal async Task DoReadAll()
        {
            Operation ro = _chip.GetReadOperation();
            if (ro == null)
                throw new NotImplementedException();

            var oea = new OperationEventArgs(new List<ChipPart> {
                        _chip }, ro);
            await RunOperation(this, oea);
        }

        internal async Task DoEraseAll()
        {
            Operation o = _chip.GetEraseOperation();
            if (o == null)
                throw new NotImplementedException();

            // Erase needs the bad-block table first. If its initialisation throws, the exception
            // propagates and the erase is not started.
            if (!badBlockProvider.init)
                try
                {
                    await badBlockProvider.InitialInvalidBlocksEventHandler(null, EventArgs.Empty);
                }
                catch
                { throw; }

            var oea = new OperationEventArgs(new List<ChipPart> {
                        _chip }, o);
            await RunOperation(this, oea);
        }

        internal async Task DoProgrammAll()
        {
            Operation o = _chip.GetProgrammOperation();
            if (o == null)
                throw new NotImplementedException();

            // The same bad-block initialisation as in DoEraseAll must succeed before the whole
            // chip is programmed.
            if (!badBlockProvider.init)
                try
                {
                    await badBlockProvider.InitialInvalidBlocksEventHandler(null, EventArgs.Empty);
                }
                catch
                { throw; }

            var oea = new OperationEventArgs(new List<ChipPart> {
                        _chip }, o);
            await RunOperation(this, oea);
        }

        public async Task RunOperation(object sender, OperationEventArgs operationArgs)
        {
            Operation operation = operationArgs.operation;
            string msg = string.Empty;
            // The log label is the part name for one part and "first...last" for several, for
            // example "Block 0...Block 7". At least one part is required, because the first part
            // is passed to SetOption.
            if (operationArgs.selectedParts.Count == 1)
                msg = operationArgs.selectedParts[0].name;
            if (operationArgs.selectedParts.Count > 1)
                msg = operationArgs.selectedParts[0].name + "..." + operationArgs.selectedParts.Last().name;

                operation.optBox.Owner = GetMainForm();

                // The operation runs only if the options dialog returns OK. Any other result just
                // logs the cancellation.
                if (operation.SetOption(operationArgs.selectedParts[0]) == DialogResult.OK)
                {
                    string with = string.Empty;
                    if (operation.optBox.IsCheckedOption(typeof(UILib.VerifyBySR)))
                    {
                        with += " (with verify by status register)";
                    }
                    LogHelper.Log(msg + " - " + operation.name + with);
                    // Check marks are cleared on the whole chip, then set on the selected parts
                    // only.
                    _chip.UnCheck();
                    foreach (ChipPart part in operationArgs.selectedParts)
                        part.Check();
                
            
                    try
                    {

                        lastOperation = operation;
                        lastSelectedChipParts.Clear();
                        // The caller's list is stored, not copied. So the Clear in the catch below
                        // also empties operationArgs.selectedParts.
                        lastSelectedChipParts = operationArgs.selectedParts;

                        // The work is passed as an unstarted Task. StartTask creates
                        // _cancelTokenSource before starting it, so the lambda reads the new
                        // token. endsession is set only if the chip operation returns without
                        // throwing.
                        await StartTask(new Task(() =>
                        {
                            _chip.RunOperation(operation, _cancelTokenSource.Token);
                            NANDProgDevice.Instance.usbGate.endsession = true;
                        }), operationArgs, this);

                        

                        LogHelper.Log("Operation completed "+LogHelper.separator); 
                    }
                    catch
                    {
                        lastOperation = null;
                        lastSelectedChipParts.Clear();
                        LogHelper.Log("Operation is canceled " + LogHelper.separator);
                    }
                   
                }
                else
                {
                    LogHelper.Log(msg + " " + operation.name + " is canceled" + LogHelper.separator);
                }
           
        }

        /// <summary>
        /// Only the provider itself as initiator sets the token on the arguments and raises
        /// BeginOperationEvent. If a subscriber throws, the error is logged and rethrown before the
        /// dialog is shown or the task started. EndOperationEvent is then not raised, because this
        /// first try lies outside the finally below.
        /// </summary>
        public async Task StartTask(Task task, OperationEventArgs operationArgs, object initiator)
        {
            
            
            _cancelTokenSource = new CancellationTokenSource();
            OperationCancel cancel_form = new OperationCancel(_cancelTokenSource);
            
            try
            {
                if(initiator == this)
                {
                    operationArgs.token = _cancelTokenSource.Token;
                    BeginOperationEvent(initiator, operationArgs);
                }
            }
            catch (OperationCanceledException oc)
            {
                LogHelper.LogWarning(oc.Message);
                throw;
            }

            catch (Exception e)
            {
                LogHelper.LogError(e.Message);
                throw;
            }

            try
            {

                cancel_form.Show();
                // The device session uses the same token the task reads, so cancelling from the
                // dialog reaches both.
                NANDProgDevice.Instance.StartSession(_cancelTokenSource.Token);
                
                if (operationArgs.operation is AbstractRead)
                {
                    // Reads expect part count × full size of the first part. For example, 4 pages
                    // of FullSize 2112 give 8448 bytes, which assumes the selected parts are the
                    // same size.
                    NANDProgDevice.Instance.usbGate.sheduledReceiveBytes = operationArgs.selectedParts.Count * operationArgs.selectedParts[0].FullSize();
                }
                else if (operationArgs.operation is AbstractErase)
                {
                    // Erases set the transmit count to blocks per LUN × LUNs × 10. For example,
                    // 1024 blocks and 2 LUNs give 20480.
                    NANDProgDevice.Instance.usbGate.sheduledTransmitBytes = Chip.memOrg.bloksPLUN*Chip.memOrg.LUNs*10;
                }
                else
                {
                    // Other operations, such as program, use the same part count × first-part
                    // size, counted as transmitted bytes.
                    NANDProgDevice.Instance.usbGate.sheduledTransmitBytes = operationArgs.selectedParts.Count * operationArgs.selectedParts[0].FullSize();
                }


                task.Start();



                await task;

                // A cancel requested while the task ran turns even a normal finish into
                // OperationCanceledException.
                _cancelTokenSource.Token.ThrowIfCancellationRequested();
            }
            catch (Exception e)
            {
                // A failure that is not a cancellation cancels the token source and logs each
                // flattened inner exception on its own line. Every path then waits for
                // WaitForUnPlugAdapter before rethrowing.
                if (!(e is OperationCanceledException))
                {
                    _cancelTokenSource.Cancel();

                    if (e is AggregateException)
                    {
                        AggregateException ae = e as AggregateException;
                        foreach (Exception fe in ae.Flatten().InnerExceptions)
                            LogHelper.LogError(fe.Message);
                    }
                    else
                        LogHelper.LogError(e.Message);
                }

                await cancel_form.WaitForUnPlugAdapter();
                throw;
            }

            finally
            {
                if (initiator == this)
                    EndOperationEvent(initiator, operationArgs);
                cancel_form.Close();
            }
        }

        /// <summary>
        /// Cancels the token of the operation StartTask is currently running.
        /// </summary>
        internal void ThrowOperationException(AggregateException ae)
        {
            _cancelTokenSource.Cancel();       
        }




        #region IDisposable Support
        private bool disposedValue = false; // Для определения избыточных вызовов

        /// <summary>
        /// Disposes each deployer, drops the chip, clears the tree and detaches the four tree
        /// handlers. disposedValue makes repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (IEmploy emp in _employers)
                        emp.Dispose();

                    _chip = null;

                    chipView.Nodes.Clear();
                    _chipView.BeforeExpand -= chipView_BeforeExpand;
                    _chipView.NodeMouseClick -= chipView_NodeMouseClick;
                    _chipView.NodeMouseDoubleClick -= _chipView_NodeMouseDoubleClick;
                    _chipView.AfterSelect -= NodeSelect;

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



    /// <summary>
    /// Passed to every operation event. It carries the target parts, the operation, the token set
    /// by StartTask and the per-run options.
    /// </summary>
    public class OperationEventArgs
    {
        public Operation operation { get; set; }
        public List<ChipPart> selectedParts { get; set; } = new List<ChipPart>();
        public CancellationToken token { get; set; }
        public OperationOption option { get; internal set; } = new OperationOption();

        /// <summary>
        /// The parts list is kept by reference, and ignoreAutofix defaults to false.
        /// </summary>
        public OperationEventArgs(List<ChipPart> selectedParts, Operation operation, bool ignoreAutoFix = false)
        {
            this.selectedParts = selectedParts;
            this.operation = operation;
            token = token;
            option.ignoreAutofix = ignoreAutoFix;
        }

        /// <summary>
        /// Leaves operation null. It is used where only the clicked part matters, as for
        /// CreateContextMenuEvent.
        /// </summary>
        public OperationEventArgs(ChipPart selectedPart)
        {
            selectedParts.Add(selectedPart);
        }

    }

    public class OperationOption
    {
        public  bool ignoreAutofix;
    }
}
