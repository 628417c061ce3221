/*
 * Shows read data in a hex byte viewer docked in the main form's "dataViewer_panel". Viewer
 * subscribes to the provider's events. When a read ends, it stores the first and last page read
 * and shows the first page's bytes. Later node selections show a page only if it falls within that
 * stored range. myByteViewer adds a no-data label and mouse-wheel scrolling, and it moves to the
 * next page when scrolled to the bottom until it reaches FinishPage.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Threading.Tasks;


namespace NAND_Prog
{
    public class Viewer : IEmploy, IDisposable
    {
        /// <summary>
        /// FromCurrentSynchronizationContext throws when the thread has no synchronization context,
        /// so Viewer must be constructed on the UI thread.
        /// </summary>
        private TaskScheduler _UIContext;

        private myByteViewer _bv;

      
        /// <summary>
        /// Bounds of the last successful page read. View refuses any page outside them, and both
        /// are null until a read succeeds.
        /// </summary>
        private Page _startPage;
        private Page _finishPage;

        /// <summary>
        /// The panel is searched by name through all descendants of the main form. cntrls[0]
        /// requires it to exist, and Chip.chipprovider must already return the main form.
        /// </summary>
        public Viewer()
        {
            _UIContext = TaskScheduler.FromCurrentSynchronizationContext();
            var cntrls = Chip.chipprovider.GetMainForm().Controls.Find("dataViewer_panel", true);

            _bv = new myByteViewer();
            _bv.Dock = DockStyle.Fill;
            cntrls[0].Controls.Add(_bv);
            _bv.Init();
          
        }

        public IEmploy ConnectTo(ChipProvider owner)
        {
            owner.CreateContextMenuEvent += OnCreateContextMenu;
            owner.BeginOperationEvent += OnBeginOperation;
            owner.EndOperationEvent += OnEndOperation;
            return this;
        }

        public void OnBeginOperation(object sender, OperationEventArgs e)
        {
          
        }

        /// <summary>
        /// Only read operations update the view. A Register read shows its content but clears the
        /// byte viewer's page range, so scrolling to the end does not change pages.
        /// </summary>
        public void OnEndOperation(object sender, OperationEventArgs e)
        {
            if (e.operation is AbstractRead)
            {
                byte[] data;
                if (e.selectedParts[0] is Register)
                {
                    _bv.StartPage = null;
                    _bv.FinishPage = null;
                    try
                    {
                        data = (e.selectedParts[0] as Register).GetContent();
                    }
                    catch { return; }
                }
                else
                {
                    Page selected_page;
                    // One page gives a range of just that page. A larger part covers the page Find
                    // returns for index 0 up to the part's LastPage.
                    if (e.selectedParts[0] is Page)
                    {
                        selected_page = e.selectedParts[0] as Page;
                        _bv.StartPage = selected_page;
                        _bv.FinishPage = selected_page;

                        _startPage = selected_page;
                        _finishPage = selected_page;
                    }
                    else
                    {
                        selected_page = e.selectedParts[0].Find(typeof(Page), 0) as Page;
                        _startPage = selected_page;
                        _finishPage = e.selectedParts[0].LastPage();
                        _bv.StartPage = _startPage;
                        _bv.FinishPage = _finishPage;
                    }
                    try
                    {
                        data = Chip.chipprovider.dataProvider.GetDataForViewer(selected_page);
                    }
                    catch
                    {
                        _startPage = null;
                        _finishPage = null;
                        _bv.NoDataMessage();
                        return;
                    }
                }
                ShowData(data);
            }
        }

        private void OnCreateContextMenu(object sender, OperationEventArgs args)
        {
            (sender as ChipProvider).GetContextMenu().Items.AddRange(GetMenuItem(args));
        }

        /// <summary>
        /// A Register gets no items. Other parts get a separator and a "View" item tagged with the
        /// part, which starts disabled, so it does nothing unless something enables it.
        /// </summary>
        internal ToolStripItem[] GetMenuItem(OperationEventArgs args)
        {
            ChipPart chp = args.selectedParts[0];
            System.Collections.Generic.List<ToolStripItem> menu_items = new System.Collections.Generic.List<ToolStripItem>();
            if (chp is Register)
                return menu_items.ToArray();


            ToolStripSeparator separator = new ToolStripSeparator();
            menu_items.Add(separator);

            ToolStripMenuItem mItem = new ToolStripMenuItem("View");
            mItem.Tag = chp;
            mItem.Click += OnShowOperationEventHandler;
            mItem.Enabled = false;
            menu_items.Add(mItem);

            return menu_items.ToArray();
        }

        private void OnShowOperationEventHandler(object sender, EventArgs e)
        {
            ChipPart chp = (sender as ToolStripMenuItem).Tag as ChipPart;
            View(chp);
        }

        /// <summary>
        /// Non-page parts are resolved to the page Find returns for index 0. That page is shown
        /// only if it lies between the stored start and finish pages, using Page's comparison
        /// operators.
        /// </summary>
        internal void View(ChipPart part)
        {
            
            if(_startPage == null || _finishPage == null || part is Register)
            {
                _bv.NoDataMessage();
                return;
            }

            Page page;

            if (part is Page)
            {
                page = part as Page;
            }
            else
            {
                page = part.Find(typeof(Page), 0) as Page;
            }

            if (page >= _startPage && page <= _finishPage)
            {
                try
                {
                    ShowData(Chip.chipprovider.dataProvider.GetDataForViewer(page));
                    // StartPage moves to the shown page, so scroll paging continues from there to
                    // the unchanged FinishPage.
                    _bv.StartPage = page;
                }
                catch 
                {
                    _bv.NoDataMessage();
                    LogHelper.LogError("Data is no longer available for viewing.\r\nThe file may have been moved, renamed, or deleted");
                    
                }
            }
            else
            {
                _bv.NoDataMessage();
                return;
            }
        }

        private void ShowData(byte[] data)
        {
            _bv.SetBytes(data);
        }

        

        #region IDisposable Support
        private bool disposedValue = false; // Для определения избыточных вызовов

        /// <summary>
        /// Removes the byte viewer from the panel and unsubscribes from Chip.chipprovider. That
        /// must be the provider passed to ConnectTo for the unsubscribe to take effect.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Chip.chipprovider.GetMainForm().Controls.Find("dataViewer_panel", true)[0].Controls.Remove(_bv);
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
        }
        #endregion
    }

    public class myByteViewer : ByteViewer
    {
        public Page FinishPage { get; internal set; }

        public Page StartPage { get; internal set; }

        private System.Windows.Forms.VScrollBar scrollBar;

        /// <summary>
        /// Reaching Maximum−14, the same limit the wheel stops at, loads the next page when the
        /// range spans more than one page. SetBytes then resets the scrollbar to the top.
        /// </summary>
        protected override void ScrollChanged(object source, EventArgs e)
        {
            if ((source as VScrollBar).Value == (source as VScrollBar).Maximum-14)
            {
                if (StartPage == FinishPage)
                {
                    base.ScrollChanged(source, e);
                }
                else
                {
                    StartPage = Chip.instance.NextPage(StartPage);
                    SetBytes(Chip.chipprovider.dataProvider.GetDataForViewer(StartPage));
                }

            }
            base.ScrollChanged(source, e);
        }

        /// <summary>
        /// Must run before SetBytes or NoDataMessage, because it finds the scrollbar they use. The
        /// viewer starts in the no-data state.
        /// </summary>
        public void Init()
        {
            // 
            // dataViewerNoData_label
            // 
            dataViewerNoData_label.Dock = System.Windows.Forms.DockStyle.Fill;
            dataViewerNoData_label.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            dataViewerNoData_label.Location = new System.Drawing.Point(0, 0);
            dataViewerNoData_label.Name = "dataViewerNoData_label";
            dataViewerNoData_label.Size = new System.Drawing.Size(230, 194);
            dataViewerNoData_label.TabIndex = 0;
            dataViewerNoData_label.Text = "Data not defined . To view, read this first";
            dataViewerNoData_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            dataViewerNoData_label.UseCompatibleTextRendering = true;
            dataViewerNoData_label.Visible = false;
            // Alpha 120 makes the label's background partly transparent over the byte grid.
            dataViewerNoData_label.BackColor = System.Drawing.Color.FromArgb(120, dataViewerNoData_label.BackColor);
            dataViewerNoData_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataViewerNoData_label.ForeColor = System.Drawing.SystemColors.ControlDarkDark;

            this.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));

            // Picks up the VScrollBar the base ByteViewer creates. If there are several, the last
            // one found is kept.
            foreach (System.Windows.Forms.Control item in this.Controls)
            {
                if (item is VScrollBar)
                    scrollBar = item as VScrollBar;
            }

            this.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.AddColumns;
            this.Controls.Add(this.dataViewerNoData_label);

            NoDataMessage();
            this.MouseWheel += this_MouseWheel;
        }

        /// <summary>
        /// Wheel up moves one step toward Minimum and wheel down one step toward Maximum−14. The
        /// wheel is ignored while the scrollbar is disabled, and errors are swallowed.
        /// </summary>
        private void this_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                if (!scrollBar.Enabled)
                    return;
                if (e.Delta > 0)
                {
                    if (scrollBar.Value > scrollBar.Minimum)
                        scrollBar.Value--;
                }
                else
                {
                    if (scrollBar.Value < scrollBar.Maximum - 14)
                        scrollBar.Value++;
                }
            }
            catch { }
        }

         /// <summary>
         /// Puts back the scrollbar that NoDataMessage removed, scrolls to the top and hides the
         /// label, then passes the bytes to ByteViewer.
         /// </summary>
         public void SetBytes(byte[] bytes)
        {
            scrollBar.Enabled = true;
            scrollBar.Value = 0;
            this.Controls.Add(scrollBar);
            dataViewerNoData_label.Visible = false;
            base.SetBytes(bytes);
        }

        /// <summary>
        /// Removes the scrollbar and shows the label over the viewer. The bytes shown before are
        /// not cleared.
        /// </summary>
        internal void NoDataMessage()
        {
            scrollBar.Enabled = false;
            this.Controls.Remove(scrollBar);
            dataViewerNoData_label.Visible = true;
        }

        private System.Windows.Forms.Label dataViewerNoData_label = new System.Windows.Forms.Label();
    }


}
