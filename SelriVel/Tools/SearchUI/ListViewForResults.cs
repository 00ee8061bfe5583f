/*
 * Shows search results for one paging data table: a top strip holds a found-count header label,
 * the count label, and Remove-duplicates and Export buttons, above a panel left empty for the
 * results. The constructor subscribes to the table's found-count and update-complete events. Count
 * updates are moved to the UI thread, and update completion hides the processing indicator and
 * enables the buttons. The Remove-duplicates button's Name doubles as state: a click queues
 * duplicate removal on the thread pool and renames the button, which keeps both buttons disabled
 * until Reset restores the name. Preview, context-menu, result-object and processing requests go
 * out through events.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Base control for a result view; the selection methods below return empty results here and
    /// are virtual so subclasses can supply real selections.
    /// </summary>
    public class ListViewForResults :  UserControl
    {
        #region properties

        /// <summary>
        /// Set only by the constructor that takes a table; it stays null after the parameterless
        /// constructor or a null argument, which is why most methods test it first.
        /// </summary>
        internal DataTableWithPaging m_DataTableWithPaging;
        private Label m_lblFoundCount;
        private Label m_lblFoundCountHeader;
        /// <summary>
        /// Its Name is compared against ControlNames.btnRemoveDuplicates to tell whether duplicate
        /// removal is still available, so code that renames it changes the enabling logic.
        /// </summary>
        internal Button m_btnRemoveDuplicates;
        internal Button m_btnExportSelected;
        /// <summary>
        /// Not set anywhere in this class; menus are obtained on demand through
        /// m_OnGettingContextMenu instead.
        /// </summary>
        internal ContextMenuStrip m_GridViewContextMenu { get; set; }

        #endregion

        #region designer fields

        /// <summary>
        /// Never filled by InitializeComponent, so Dispose normally skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Panel pnlControls;
        private TableLayoutPanel tblLayoutPnlMain;
        internal Panel panelListView;

        #endregion

        #region constructor

        /// <summary>
        /// Does not call InitializeComponent, so the panels stay null as well as the buttons and
        /// labels; only null-checking members are usable on such an instance.
        /// </summary>
        public ListViewForResults()
        {
            m_lblFoundCount = null;
            m_lblFoundCountHeader = null;
            m_btnRemoveDuplicates = null;
            m_btnExportSelected = null;
        }

        /// <summary>
        /// Builds the designer layout first, then, only when a table is supplied, wires its events
        /// and creates the buttons and labels in the top strip; any exception is logged and leaves
        /// a partly built control.
        /// </summary>
        public ListViewForResults(DataTableWithPaging p_dataTableWithPaging)
        {
            m_lblFoundCount = null;
            m_lblFoundCountHeader = null;
            m_btnRemoveDuplicates = null;
            m_btnExportSelected = null;
            try
            {
               
                InitializeComponent();
                // With a null table the designer panels exist but the buttons and labels stay
                // null.
                if (p_dataTableWithPaging == null) return;
                        m_DataTableWithPaging = p_dataTableWithPaging;
                        m_DataTableWithPaging.OnUpdateFoundCountString += DataTableWithPaging_OnUpdateFoundCount;
                        m_DataTableWithPaging.OnDataTableUpdateComplete += m_DataTableWithPaging_OnDataTableUpdateComplete;
                        String tablename =m_DataTableWithPaging.TableName;
                        // Right-to-left on the strip is undone on the two labels further down.
                        pnlControls.RightToLeft =RightToLeft.Yes;
                        pnlControls.Dock = DockStyle.Top;
                        // Suffixing the table name keeps panel names distinct when several result
                        // views exist.
                        pnlControls.Name = ControlNames.@panel.ToString() + tablename;
                        m_btnRemoveDuplicates = new Button();
                        // The button is still created and wired when hidden, so Reset and
                        // enableBtnRemoveDuplicates can treat it the same either way.
                        if (!MessageClass.ShowRemoveDuplicatesButton)
                        {
                            m_btnRemoveDuplicates.Visible = false;
                        }
                        // This Name is the "removal available" state tested by
                        // btnDeDuplicate_Click and enableBtnRemoveDuplicates.
                        m_btnRemoveDuplicates.Name = Convert.ToString( ControlNames.btnRemoveDuplicates);
                        setText_btnRemoveDuplicates();
                        m_btnRemoveDuplicates.AutoSize = true;
                        m_btnRemoveDuplicates.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
                        m_btnRemoveDuplicates.AutoEllipsis = true;
                        m_btnRemoveDuplicates.FlatStyle = FlatStyle.Flat; 
                        // Both buttons start disabled; they are enabled only through
                        // enableBtnRemoveDuplicates after the table reports its update is
                        // complete.
                        m_btnRemoveDuplicates.Enabled = false;
                        m_btnRemoveDuplicates.Dock = DockStyle.Right;
                        m_btnRemoveDuplicates.Margin = new Padding(5,5,5,5);
                        m_btnRemoveDuplicates.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                        pnlControls.Controls.Add(m_btnRemoveDuplicates);
                        // Subscribed after the button is added to the strip; the handler checks
                        // the sender's Name rather than which button it is.
                        m_btnRemoveDuplicates.Click += new System.EventHandler(btnDeDuplicate_Click); 
                        
                        // Add Export Button
                        //
                        m_btnExportSelected = new Button();
                        if (!MessageClass.ShowExportSelectedButton)
                        {
                            m_btnExportSelected.Visible = false;
                        }
                        m_btnExportSelected.Name = Convert.ToString(ControlNames.btnExportSelected);
                        setText_btnExportSelected();
                        m_btnExportSelected.AutoSize = true;
                        m_btnExportSelected.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
                        m_btnExportSelected.FlatStyle = FlatStyle.Flat; 
                        m_btnExportSelected.ForeColor = Color.Black;
                        m_btnExportSelected.Enabled = false;
                        m_btnExportSelected.Dock = DockStyle.Right;
                        m_btnExportSelected.Margin = new Padding(5,5,5,5);
                        m_btnExportSelected.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                        m_btnExportSelected.UseVisualStyleBackColor = true ;
                        pnlControls.Controls.Add(m_btnExportSelected);
                        m_btnExportSelected.Click += new System.EventHandler(btnExportSelcted_Click); 
                        
                        // Add FoundCount
                        // 
                        m_lblFoundCount = new Label();
                        m_lblFoundCount.TextAlign =System.Drawing.ContentAlignment.MiddleCenter;
                        m_lblFoundCount.Name = ControlNames.lblFoundCount.ToString();
                        // Shows the table's count at construction; later values arrive as strings
                        // through DataTableWithPaging_OnUpdateFoundCount.
                        m_lblFoundCount.Text = m_DataTableWithPaging.TotalItemsFoundCount.ToString();
                        m_lblFoundCount.Margin = new Padding(5,5,5,5);
                        m_lblFoundCount.AutoSize = true;
                        m_lblFoundCount.RightToLeft = RightToLeft.No;
                        m_lblFoundCount.TextAlign = System.Drawing.ContentAlignment.TopLeft;
                        // A shared font from MessageClass takes precedence; otherwise the
                        // control's own font is used, bold in both cases.
                        if(MessageClass.m_font!= null)
                            m_lblFoundCount.Font = new System.Drawing.Font(MessageClass.m_font, System.Drawing.FontStyle.Bold);
                        else
                            m_lblFoundCount.Font = new Font(Font, FontStyle.Bold);
                        m_lblFoundCount.Dock = DockStyle.Left;
                        pnlControls.Controls.Add(m_lblFoundCount);
                        
                        // Add FoundCount header label
                        // 
                        m_lblFoundCountHeader = new Label();
                        m_lblFoundCountHeader.TextAlign =System.Drawing.ContentAlignment.MiddleCenter;
                        // The table name suffix keeps this name distinct from the count label,
                        // which uses the bare lblFoundCount name.
                        m_lblFoundCountHeader.Name = ControlNames.lblFoundCount.ToString()+"_" + tablename;
                        setText_FoundCountHeader();
                        m_lblFoundCountHeader.RightToLeft = RightToLeft.No;
                        m_lblFoundCountHeader.AutoSize = true;
                        m_lblFoundCountHeader.Margin = new Padding(5,5,5,5);
                        m_lblFoundCountHeader.TextAlign = System.Drawing.ContentAlignment.TopLeft;
                        if (MessageClass.m_font != null)
                            m_lblFoundCountHeader.Font = new System.Drawing.Font(MessageClass.m_font, System.Drawing.FontStyle.Bold);
                        else
                            m_lblFoundCountHeader.Font = new Font(Font, FontStyle.Bold); 
                        m_lblFoundCountHeader.Dock = DockStyle.Left;
                        pnlControls.Controls.Add(m_lblFoundCountHeader);
                        // The strip height is the filters control's default height plus 5; for a
                        // default height of 20 the strip is 25 pixels, matching the designer's
                        // absolute first row. The width of 0 is replaced by docking.
                        Int32 height =5;
                        height+= FiltersUserControl.m_defaultSize.Height;
                        pnlControls.Size = new System.Drawing.Size(0,height);
                        this.Dock= DockStyle.Fill;
               }
            catch (Exception exp)
            {
                // Exceptions are logged and not rethrown, so a caller always receives a control
                // even if setup stopped partway.
                SearchUserControl.LogError("ListViewForResults", "ListViewForResults", exp);
            }
            finally
            {
                p_dataTableWithPaging = null;
            }
  
        }
        #endregion

        #region events

        /// <summary>
        /// Static: an Export click on any instance raises the same event, and the handler has no
        /// arguments, so subscribers cannot tell which instance or table was clicked.
        /// </summary>
        public delegate void ExportSelectedBtnClick();
        public static event ExportSelectedBtnClick EventExportBtnClick;

        /// <summary>
        /// Raised through m_OnStartItemPreview, which lets subclasses trigger a preview of an item.
        /// </summary>
        internal delegate void StartItemPreview(object f_item);
        internal  event StartItemPreview OnStartItemPreview;

        /// <summary>
        /// Raised with the table name before duplicate removal is queued; OnHideProcessing is
        /// raised when the table reports its update is complete.
        /// </summary>
        internal delegate void ShowProcessing(String p_tableName);
        internal event ShowProcessing OnShowProcessing;

        internal delegate void HideProcessing(String p_tableName);
        internal event HideProcessing OnHideProcessing;

        /// <summary>
        /// Lets the host turn an ID into a result object; see m_OnResultRequest for how the out
        /// value is defaulted.
        /// </summary>
        public delegate void requestResultObjectEventHandler(object p_ID, out object p_resultItem);
        public event requestResultObjectEventHandler OnResultRequest;

        /// <summary>
        /// Lets the host supply the context menu when a subclass needs one; with no subscriber the
        /// request yields null.
        /// </summary>
        public delegate ContextMenuStrip requestContextMenuObjEventHandler();
        public event requestContextMenuObjEventHandler OnContextMenuRequest;

        internal delegate void delegate_LanguageChanged(String p_language);
        /// <summary>
        /// Delegate types used with Control.Invoke to move table callbacks onto the UI thread.
        /// </summary>
        private delegate void delegate_UpdateFoundCountLabel(string p_strFoundCount);
        private delegate void delegate_UpdateUI();
        /// <summary>
        /// Called by the table when an update finishes, possibly from another thread. It hides the
        /// processing indicator and then tries to enable the buttons.
        /// </summary>
        private void m_DataTableWithPaging_OnDataTableUpdateComplete()
        {
            try
            {
                // Re-enters itself on the UI thread through the synchronous Invoke, so the work
                // below runs only on that thread.
                if (this.InvokeRequired)
                {
                    this.Invoke(new delegate_UpdateUI(m_DataTableWithPaging_OnDataTableUpdateComplete));
                    return;
                }
                if(m_DataTableWithPaging!=null)
                    m_OnHideProcessing(m_DataTableWithPaging.TableName);
                // Passing true enables the buttons only while removal is still available; after a
                // removal has been started the rename keeps both disabled.
                enableBtnRemoveDuplicates(true);
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "m_DataTableWithPaging_OnDataTableUpdateComplete", exp);
            }
        }

        /// <summary>
        /// Looks up the header text with a key built from the table name; for table "Mail" the key
        /// is "SEARCHUSERCONTROL_LBLFOUNDCOUNT_MAIL".
        /// </summary>
        private void setText_FoundCountHeader()
        {
            String tablename = String.Empty;
            String strKey= String.Empty;
            try
            {
                // Without a table or header the name stays empty and the key ends in an
                // underscore; if the header is null the assignment below throws and the exception
                // is logged.
                if (m_DataTableWithPaging != null && m_lblFoundCountHeader != null)
                    tablename = m_DataTableWithPaging.TableName;
                strKey = "SEARCHUSERCONTROL_LBLFOUNDCOUNT_" + tablename;
                strKey = strKey.ToUpper();
                m_lblFoundCountHeader.Text = ResourceFetcher.GetStringValue(strKey);
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "setText_FoundCountHeader", exp);
            }
        }

        /// <summary>
        /// Resource text for the button; any exception from the lookup or a null button is logged.
        /// </summary>
        private void setText_btnRemoveDuplicates()
        {
            try
            {
                m_btnRemoveDuplicates.Text = ResourceFetcher.GetString("COMMON_ACTION_REMOVEDUPLICATE");
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "setText_btnRemoveDuplicates", exp);
            }
        }

        private void setText_btnExportSelected()
        {
            try
            {
                m_btnExportSelected.Text = ResourceFetcher.GetString("OUTLOOKVIEWFORM_TOOLSTRIPMENUBUTTON_EXPORT");
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "setText_btnRemoveDuplicates", exp);
            }
        }

        /// <summary>
        /// Returns the strip to its starting state for a new search: clears the count and restores
        /// the remove button's Name so that removal becomes available again, with both buttons
        /// disabled until the next update completes.
        /// </summary>
        virtual internal void Reset()
        {
            try
            {
                if (m_lblFoundCount != null)
                    m_lblFoundCount.Text = String.Empty;

                // The export button is reset inside this check as well, since both buttons are
                // created together in the constructor.
                if (m_btnRemoveDuplicates != null)
                {
                    setText_btnRemoveDuplicates();
                    m_btnRemoveDuplicates.Name = ControlNames.btnRemoveDuplicates.ToString();
                    m_btnRemoveDuplicates.Enabled = false;
                    setText_btnExportSelected();
                    m_btnExportSelected.Name = ControlNames.btnExportSelected.ToString();
                    m_btnExportSelected.Enabled = false;
                }
            }
            catch (Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "Reset", exp);
            }
        }

        /// <summary>
        /// Refreshes the localized texts for the current language and then asks the table to update
        /// its count.
        /// </summary>
        virtual internal void OnLanguageChanged(String p_language)
        {
            try
            {
                // Returns before the control has a window handle, because Invoke would fail
                // without one; texts are not refreshed in that case.
                if (!this.IsHandleCreated)
                    return;

                // Repeats the call on the UI thread and returns, so the text updates below always
                // run there.
                if (this.InvokeRequired)
                {
                    this.Invoke(new delegate_LanguageChanged(OnLanguageChanged), new object[] { p_language });
                    return;
                }

                // The inner handler logs failures in the text updates, while the outer catch drops
                // exceptions from the handle check or Invoke without logging.
                try
                {
                    if (m_lblFoundCountHeader != null)
                    {
                        setText_FoundCountHeader();
                    }

                    if (m_btnRemoveDuplicates != null)
                    {
                        setText_btnRemoveDuplicates();
                    }

                    if (m_btnExportSelected != null)
                    {
                        setText_btnExportSelected();
                    }

                    // Runs after the texts are set, so the count refresh follows the new header
                    // text.
                    if (m_DataTableWithPaging != null)
                    {
                        m_DataTableWithPaging.UpdateCount();
                    }
                }
                catch (System.Exception exp)
                {
                    SearchUserControl.LogError("ListViewForResults", "OnLanguageChanged", exp);
                }
            }
            catch (Exception )
            {
            }
            finally
            {
                p_language = null;
            }

        }

        /// <summary>
        /// Receives the formatted count string from the table; see the existing comment for how the
        /// missing-handle case is handled.
        /// </summary>
        private void DataTableWithPaging_OnUpdateFoundCount(string p_strFoundCount)
        {
            try
            {
                // Without a handle (a hidden or detached tab) Invoke would throw, so the label is
                // set directly. It is skipped once the table reports Stop, so a stopped search
                // does not overwrite the label.
                if (this.IsHandleCreated)
                {
                    if (m_DataTableWithPaging != null)
                    {
                        if (!m_DataTableWithPaging.Stop)
                            this.Invoke(new delegate_UpdateFoundCountLabel(upadateFoundCountLabel), new object[] { p_strFoundCount });
                    }
                }
                else if (m_DataTableWithPaging != null && !m_DataTableWithPaging.Stop)
                    upadateFoundCountLabel(p_strFoundCount);
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "DataTableWithPaging_OnUpdateFoundCount", exp);
            }

        }

        /// <summary>
        /// Sets the label only when it exists, so a view built without a table ignores count
        /// updates.
        /// </summary>
        private void upadateFoundCountLabel(string p_strFoundCount)
        {
            try
            {
                if(m_lblFoundCount != null)
                    m_lblFoundCount.Text = p_strFoundCount;
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "upadateFoundCountLabel", exp);
            }
        }

        /// <summary>
        /// Starts duplicate removal once. The Name check lets only a button still named
        /// btnRemoveDuplicates act, and the processing indicator is shown before the work is
        /// queued.
        /// </summary>
        private void btnDeDuplicate_Click(object sender, EventArgs e)
        {
            try
            {
                Button sen = sender as Button;
                if (m_DataTableWithPaging == null) return;
                if (sen.Name == ControlNames.btnRemoveDuplicates.ToString())
                {
                    m_OnShowProcessing(m_DataTableWithPaging.TableName);
                    // The paging table itself is passed as the work item state, and
                    // RemoveDuplicates runs on a thread-pool thread while the UI stays responsive.
                    System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(RemoveDuplicates), m_DataTableWithPaging);
                    sen.Enabled = false;
                    // Disabling and renaming together make further clicks do nothing, and make
                    // enableBtnRemoveDuplicates keep both buttons disabled until Reset restores
                    // the name.
                    sen.Name = ControlNames.btnAddduplicates.ToString();
                }
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "btnDeDuplicate_Click", exp);
            }
        }

        /// <summary>
        /// Forwards the click to the static export event; it has no try block, so an exception from
        /// a subscriber propagates into the click handling.
        /// </summary>
        private void btnExportSelcted_Click(object sender, EventArgs e)
        {
            if(EventExportBtnClick!= null)
                EventExportBtnClick();
        }

        /// <summary>
        /// Enables or disables both buttons only while the remove button still holds its original
        /// Name; otherwise it forces both off whatever enable is. For example, after a removal
        /// click, a completed update calling this with true still leaves both disabled.
        /// </summary>
        internal void enableBtnRemoveDuplicates(bool enable)
        {
            try
            {
                if (m_btnRemoveDuplicates == null) return;
                if (m_btnRemoveDuplicates.Name == ControlNames.btnRemoveDuplicates.ToString())
                {
                    m_btnRemoveDuplicates.Enabled = enable;
                    m_btnExportSelected.Enabled = enable;
                }
                else
                {
                    m_btnRemoveDuplicates.Enabled = false;
                    m_btnExportSelected.Enabled = false;
                }
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "enableBtnRemoveDuplicates", exp);
            }
        }

        /// <summary>
        /// Casts the given object and asks it to show duplicates; any exception, including one from
        /// a null cast result, is logged.
        /// </summary>
        private void addDuplicates(object sender)
        {
            try
            {
                (sender as ProcessResultItem.ProcessResultItem).ShowDuplicates();
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "addDuplicates", exp);
            }
            finally
            {
                sender = null;
            }
        }

        /// <summary>
        /// Work item queued by btnDeDuplicate_Click. It runs on a thread-pool thread, and
        /// exceptions are logged rather than rethrown, so a failure does not end the process
        /// through the pool.
        /// </summary>
        private void RemoveDuplicates(object sender)
        {
            try
            {
                (sender as ProcessResultItem.ProcessResultItem).RemoveDuplicates();
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "addDuplicates", exp);
            }
            finally
            {
                sender = null;
            }
        }

        /// <summary>
        /// Base version reports no selection; subclasses with real item lists override it.
        /// </summary>
        virtual internal ArrayList GetSelectedItemObjects()
        {
            return new ArrayList();
        }

        /// <summary>
        /// Both out lists are created empty before returning, so callers of the base version can
        /// always enumerate them.
        /// </summary>
        virtual internal ArrayList GetSelectedItemObjectsAndIndexList(out List<int> p_ItemIndexList,out List<int> p_ItemIndexList_Cal)
        {
            p_ItemIndexList = new List<int>();
            p_ItemIndexList_Cal = new List<int>();

            return new ArrayList();
        }

        virtual internal ArrayList GetCurrentSelectedItemObject()
        {
            return new ArrayList();
        }

        /// <summary>
        /// Raises OnStartItemPreview when it has subscribers; handler exceptions are logged and not
        /// passed back to the caller.
        /// </summary>
        protected void m_OnStartItemPreview(object p_item)
        {
            try
            {
                if (OnStartItemPreview != null)
                    OnStartItemPreview(p_item);
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "m_OnShowProcessing", exp);
            }
            finally
            {
                p_item = null;
            }
        }

        /// <summary>
        /// Raises OnShowProcessing when it has subscribers; handler exceptions are logged and not
        /// passed back to the caller.
        /// </summary>
        protected void m_OnShowProcessing(string p_tableName)
        {
            try
            {
                if (OnShowProcessing != null)
                    OnShowProcessing(p_tableName);
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "m_OnShowProcessing", exp);
            }
            finally
            {
                p_tableName = null;
            }
        }

        protected void m_OnHideProcessing(string p_tableName)
        {
            try
            {
                if (OnHideProcessing != null)
                    OnHideProcessing(p_tableName);
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "m_OnHideProcessing", exp);
            }
            finally
            {
                p_tableName = null;
            }
        }

        /// <summary>
        /// Returns null when no handler is attached or when the handler throws, so callers must
        /// handle a missing menu.
        /// </summary>
        protected ContextMenuStrip m_OnGettingContextMenu()
        {
            ContextMenuStrip p_contextMenu = null;

            try
            {
                if (OnContextMenuRequest != null)
                {
                    p_contextMenu = OnContextMenuRequest();
                }

            }
            catch (Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "m_OnGettingContextMenu", exp);
            }

            return p_contextMenu;
        }

        /// <summary>
        /// Asks the host for the result object matching p_ID.
        /// </summary>
        protected void m_OnResultRequest(object p_ID, out object p_resultItem)
        {
            // Assigned first so the out value is defined even with no subscriber or when a handler
            // throws.
            p_resultItem = null;

            try
            {
                if (OnResultRequest != null)
                {
                    // With several subscribers, the out value left by the last handler called is
                    // the one returned.
                    OnResultRequest(p_ID, out p_resultItem);
                }
            }
            catch (System.Exception exp)
            {
                SearchUserControl.LogError("ListViewForResults", "m_OnResultRequest", exp);
            }
            finally
            {
                p_ID = null;
            }
        }

        #endregion

        #region designer

        /// <summary>
        /// Releases the components container if one exists; base.Dispose also disposes the child
        /// controls, including the buttons and labels added in the constructor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a one-column table layout with two rows. Row 0 is a fixed 25-pixel row holding
        /// pnlControls, and row 1 takes the remaining height and holds panelListView, which is left
        /// empty here.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlControls = new Panel();
            this.tblLayoutPnlMain = new TableLayoutPanel();
            this.panelListView = new Panel();
            this.tblLayoutPnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlControls
            // 
            this.pnlControls.Dock = DockStyle.Fill;
            this.pnlControls.Location = new Point(0, 0);
            this.pnlControls.Margin = new Padding(0);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new Size(305, 25);
            this.pnlControls.TabIndex = 0;
            // 
            // tblLayoutPnlMain
            // 
            this.tblLayoutPnlMain.ColumnCount = 1;
            this.tblLayoutPnlMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblLayoutPnlMain.Controls.Add(this.pnlControls, 0, 0);
            this.tblLayoutPnlMain.Controls.Add(this.panelListView, 0, 1);
            this.tblLayoutPnlMain.Dock = DockStyle.Fill;
            this.tblLayoutPnlMain.Location = new Point(0, 0);
            this.tblLayoutPnlMain.Margin = new Padding(0);
            this.tblLayoutPnlMain.Name = "tblLayoutPnlMain";
            this.tblLayoutPnlMain.RowCount = 2;
            this.tblLayoutPnlMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tblLayoutPnlMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tblLayoutPnlMain.Size = new Size(305, 253);
            this.tblLayoutPnlMain.TabIndex = 1;
            // 
            // panelListView
            // 
            this.panelListView.Dock = DockStyle.Fill;
            this.panelListView.Location = new Point(0, 25);
            this.panelListView.Margin = new Padding(0);
            this.panelListView.Name = "panelListView";
            this.panelListView.Size = new Size(305, 228);
            this.panelListView.TabIndex = 1;
            // 
            // ListViewForResults
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tblLayoutPnlMain);
            this.Margin = new Padding(0);
            this.Name = "ListViewForResults";
            this.Size = new Size(305, 253);
            this.tblLayoutPnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
