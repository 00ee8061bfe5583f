/*
 * Connects the search control to its business logic layer and to its filters control, loads saved
 * filters back into the UI, resets the UI, and starts a general search. A search click validates
 * the date filters, checks the indexing status of the selected files by reading a serialized table
 * of scanned files, and offers to save an open unsaved result. It then runs a background worker:
 * its DoWork stops any earlier search, and its completion handler builds the query and passes it
 * to the business logic on a thread pool thread. The methods share the fields m_searchState,
 * m_savedResult_name, m_folderIdArray and m_ReaderIdArray; a helper thread fills the two arrays
 * and query building clears them. Several methods move themselves onto the UI thread with Invoke
 * before touching controls, and most errors are logged through LogError rather than rethrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using log4net;

using SysFramework.Tools;
using SysFramework.Tools.SysMVPCommon;
using SysFramework.Widgets.SysMessagingPreviewList;
using PrinoVex.ISearch;
using System.Windows.Forms.VisualStyles;
using CG.Controls.Grid;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl : MVPUserControlView
    {
        #region Events
        /// <summary>
        /// Subscribes this control's handlers to the business logic events when p_register is true
        /// and unsubscribes them when it is false. Removal works with fresh delegate instances
        /// because delegates compare equal by target and method. Two calls with true attach every
        /// handler twice, so each event would then run its handler twice; calls must come in pairs.
        /// </summary>
        private void RegisterBusinessLogicEvents(bool p_register)
        {
            try
            {
                if (p_register)
                {
                    m_objBusinessLogicLayer.OnGetResultObject += new BusinessLogic.GetResultObject(Request_SearchResult);
                    m_objBusinessLogicLayer.OnDataTableCreated += new BusinessLogic.DataTableCreated(CreateDataTable);
                    m_objBusinessLogicLayer.OnSearchCompleted += new BusinessLogic.searchCompleted(SearchCompleted);
                    m_objBusinessLogicLayer.OnUpdateFoundResultItemCount += new BusinessLogic.UpdateFoundResultItemCount(UpdateFoundResultItemCount);
                    m_objBusinessLogicLayer.OnSearchStoped += new BusinessLogic.searchStoped(SearchStopped);
                }
                else
                {
                    m_objBusinessLogicLayer.OnGetResultObject -= new BusinessLogic.GetResultObject(Request_SearchResult);
                    m_objBusinessLogicLayer.OnDataTableCreated -= new BusinessLogic.DataTableCreated(CreateDataTable);
                    m_objBusinessLogicLayer.OnSearchCompleted -= new BusinessLogic.searchCompleted(SearchCompleted);
                    m_objBusinessLogicLayer.OnUpdateFoundResultItemCount -= new BusinessLogic.UpdateFoundResultItemCount(UpdateFoundResultItemCount);
                    m_objBusinessLogicLayer.OnSearchStoped -= new BusinessLogic.searchStoped(SearchStopped);
                }
            }
            catch (Exception ex)
            {
                // If m_objBusinessLogicLayer is null, the first += throws, no events are attached,
                // and the failure is only logged.
                LogError("SearchUserControl", "RegisterBusinessLogicEvents(bool)", ex);
            }

        }
        #endregion Events

        #region Search
        /// <summary>
        /// Function to load the search filters into Search UI,
        /// on clicking saved searchResults.
        /// </summary>
        private void LoadFilters(string p_name, QueryBuilderClass p_objQueryBuilder, SearchType p_searchType, string p_strSearchSubType)
        {
            // Invoke runs the same method again on the UI thread and blocks the caller until it
            // finishes, so the else branch always executes on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new delegate_LoadFilters(LoadFilters), new object[] { p_name, p_objQueryBuilder, p_searchType, p_strSearchSubType });
            }
            else
            {
                try
                {
                    if (p_searchType == SearchType.General)
                    {
                        SelectSearchTab(this.tabPage_GeneralSearch);

                        // For a saved regular expression search, the pattern is read from the
                        // first filter under MAIL and FilterType.None. The Count test only checks
                        // that the outer dictionary has entries.
                        if (p_strSearchSubType == "Regular Expression Search")
                        {
                            if (p_objQueryBuilder.m_filtersFromUI.Count > 0)
                            {
                                this.txtSearchString.Text = ((PrinoVex.ISearch.ISearch.Filter)p_objQueryBuilder.m_filtersFromUI[MessagingItemType.MAIL][FilterType.None][0]).Operand2;
                            }
                            else
                            {
                                this.txtSearchString.Text = string.Empty;
                            }
                        }
                        else
                        {
                            // Other general sub-types restore the plain global filter text, and
                            // show an empty box when none was saved.
                            if (!string.IsNullOrEmpty(p_objQueryBuilder.m_globalFilter))
                            {
                                this.txtSearchString.Text = p_objQueryBuilder.m_globalFilter;
                            }
                            else
                            {
                                this.txtSearchString.Text = string.Empty;
                            }
                        }
                        // The saved conjunction is shown as its enum name and the combo box is
                        // disabled, so a loaded saved search cannot change it here.
                        this.Combx_GlobalConjection.Text = p_objQueryBuilder.m_globalFilterConjection.ToString();
                        this.Combx_GlobalConjection.Enabled = false;
                    }

                    if (p_searchType == SearchType.General)
                    {
                        // This builds the UI from the query builder held by the business logic
                        // layer, not from the p_objQueryBuilder argument; the argument is used
                        // here only for text, conjunction and folder filters.
                        AddFilterUserControl(m_objBusinessLogicLayer.m_objQueryBuilder, p_strSearchSubType);
                    }
                    else if (p_searchType == SearchType.Proximity)
                    {
                        AssignValuesToProximityControl(m_objBusinessLogicLayer.m_objQueryBuilder);
                    }

                    // Folder selection is raised from a thread pool thread, so handlers of
                    // OnSelectFolders do not run on the UI thread.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(RaiseEventToSelectFolders), p_objQueryBuilder.m_FolderFilters);
                    // Marking the state Saved together with a non-empty name is what lets
                    // SaveSearchBeforeNewSearch and CheckSearchState skip the prompt to save the
                    // open result.
                    m_searchState = enumSearchState.Saved;
                    m_savedResult_name = p_name;
                }
                catch (Exception ex)
                {
                    LogError("SearchUserControl", "m_objBusinessLogicLayer_OnLoadFilters", ex);
                }
            }
        }

        /// <summary>
        /// Does nothing when the proximity control does not exist; otherwise it switches to the
        /// proximity tab before pushing the query values into that control.
        /// </summary>
        private void AssignValuesToProximityControl(QueryBuilderClass p_objQueryBuilder)
        {
            try
            {
                if (proximitySearch1 != null)
                {
                    SelectSearchTab(this.tabPage_Proximity);
                    proximitySearch1.AssignValuesControl(p_objQueryBuilder);
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "AssignValuesToProximityControl", ex);
            }

        }
        /// <summary>
        /// With a non-null query builder, any existing filters control is taken off pnlFilter,
        /// unsubscribed and replaced by a new one built from that builder. With a null builder, an
        /// existing control is kept and a new one is built only if none exists. The new control is
        /// docked and subscribed here but not added to pnlFilter.
        /// </summary>
        private void CreateFiltersUserControl(QueryBuilderClass p_objQueryBuilder)
        {
            try
            {
                if (p_objQueryBuilder != null)
                {
                    if (m_filterUserControl != null)
                    {
                        if (pnlFilter.Controls.Contains(m_filterUserControl))
                            pnlFilter.Controls.Remove(m_filterUserControl);
                        // Unsubscribing before the reference is dropped stops the old control's
                        // events from still calling into this control.
                        RegisterEvents_FiltersUserControl(false);
                        m_filterUserControl = null;
                    }
                }
                if (m_filterUserControl == null)
                {
                    m_filterUserControl = new FiltersUserControl(p_objQueryBuilder);
                    m_filterUserControl.Dock = DockStyle.Fill;
                    RegisterEvents_FiltersUserControl(true);
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "CreateFiltersUserControl", ex);
            }
        }
        /// <summary>
        /// Same pairing rule as RegisterBusinessLogicEvents. m_filterUserControl must be set first;
        /// otherwise the null reference exception is only logged and nothing is subscribed.
        /// </summary>
        private void RegisterEvents_FiltersUserControl(bool p_register)
        {
            try
            {
                if (p_register)
                {
                    m_filterUserControl.OnEnterKeyPressed += new FiltersUserControl.EnterKeyPressed(txtSearchString_KeyPress);
                    m_filterUserControl.OnSearchPanel_Select += new FiltersUserControl.PanelSelected(SearchPanel_Select);
                    m_filterUserControl.OnRegisterControlEvents += new FiltersUserControl.RegisterControlEvents(RegisterControlEvents);
                    m_filterUserControl.IsInValidStringEvent += new FiltersUserControl.IsInValidStringDelegate(m_filterUserControl_IsInValidStringEvent);
                    m_filterUserControl.SearchModeChangedEvent += new FiltersUserControl.SearchModeChangedDelegate(m_filterUserControl_SearchModeChangedEvent);
                    m_filterUserControl.GetProperFieldNameEvent += new FiltersUserControl.GetProperFieldNameDelegate(m_filterUserControl_GetProperFieldNameEvent);
                }
                else
                {
                    m_filterUserControl.OnEnterKeyPressed -= new FiltersUserControl.EnterKeyPressed(txtSearchString_KeyPress);
                    m_filterUserControl.OnSearchPanel_Select -= new FiltersUserControl.PanelSelected(SearchPanel_Select);
                    m_filterUserControl.OnRegisterControlEvents -= new FiltersUserControl.RegisterControlEvents(RegisterControlEvents);
                    m_filterUserControl.IsInValidStringEvent -= new FiltersUserControl.IsInValidStringDelegate(m_filterUserControl_IsInValidStringEvent);
                    m_filterUserControl.SearchModeChangedEvent -= new FiltersUserControl.SearchModeChangedDelegate(m_filterUserControl_SearchModeChangedEvent);
                    m_filterUserControl.GetProperFieldNameEvent -= new FiltersUserControl.GetProperFieldNameDelegate(m_filterUserControl_GetProperFieldNameEvent);

                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "RegisterEvents_FiltersUserControl", ex);
            }
        }

        /// <summary>
        /// Passes the filters control's request through to this control's own
        /// GetProperFieldNameEvent and returns that subscriber's answer. With no subscriber, or
        /// when the subscriber throws, the error is logged and null is returned.
        /// </summary>
        private object m_filterUserControl_GetProperFieldNameEvent(object FieldName, object SelectedTemplate)
        {
            try
            {
                if (GetProperFieldNameEvent != null)
                {
                    return GetProperFieldNameEvent(FieldName, SelectedTemplate);
                }
                else
                    throw new Exception("GetProperFieldNameEvent is not registered.");
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "m_filterUserControl_GetProperFieldNameEvent", ex);
            }
            return null;
        }

        private void m_filterUserControl_SearchModeChangedEvent(string p_SearchMode)
        {
            if (m_filterUserControl != null)
            {
                // Only the exact text "Regular Expression Search" disables the filter flow panel;
                // any other mode enables it again.
                if (p_SearchMode == "Regular Expression Search")
                {
                    m_filterUserControl.EnableOrDisableFlowLayoutPanelFilters(false);
                }
                else
                {
                    m_filterUserControl.EnableOrDisableFlowLayoutPanelFilters(true);
                }
            }
        }

        /// <summary>
        /// Returns true when the business logic reports that the string holds only special
        /// characters. Without a business logic layer it returns false, so the string counts as
        /// valid.
        /// </summary>
        private bool m_filterUserControl_IsInValidStringEvent(string SearchString)
        {
            bool IsInvalid = false;
            if (m_objBusinessLogicLayer != null)
            {
                IsInvalid = m_objBusinessLogicLayer.CheckWhetherStringContainsOnlySpecialChars(SearchString);
            }
            return IsInvalid;
        }

        /// <summary>
        /// function raises the event that selects and expands folders specified in filters, from DBList treeview
        /// </summary>
        /// <param name="p_ObjFolderIdFilterList"></param>
        private void RaiseEventToSelectFolders(object p_ObjFolderIdFilterList)
        {
            // Runs on a thread pool thread when queued from LoadFilters, so OnSelectFolders
            // subscribers are called off the UI thread. The argument must be a List of
            // ISearch.Filter: any other type fails the cast, which is logged, and the event is not
            // raised.
            List<string> p_folderIds = new List<string>();
            List<ISearch.Filter> p_objFolderIdFilterList = null;
            try
            {
                p_objFolderIdFilterList = (List<ISearch.Filter>)p_ObjFolderIdFilterList;
                if (p_objFolderIdFilterList != null)
                {
                    // Each filter's Operand2 is taken as a folder id. A failure on one filter is
                    // logged and skipped, so the remaining ids are still collected.
                    foreach (ISearch.Filter filter in p_objFolderIdFilterList)
                    {
                        try
                        {

                            p_folderIds.Add(filter.Operand2);
                        }
                        catch (Exception ex)
                        {
                            LogError("SearchUserControl", "RaiseEventToSelectFolders, inside foreach", ex);
                        }
                    }
                }
                // A null filter list still raises the event, with an empty list, for example for a
                // saved search that has no folder filters.
                if (OnSelectFolders != null)
                {
                    OnSelectFolders(p_folderIds);
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "RaiseEventToSelectFolders", ex);
            }
            finally
            {
                // Clearing the local variable does not affect the list already handed to
                // subscribers; they keep their own reference to it.
                p_folderIds = null;
            }
        }

        /// <summary>
        /// Get the active search tab
        /// </summary>
        /// <returns></returns>
        public string GetActiveTab()
        {
            // Returns the caption of the selected result tab. It returns null when no tab is
            // selected or when reading the tab fails.
            string tab_name = null;
            try
            {
                if (CustomTabSearchResult.SelectedTab != null)
                {
                    tab_name = CustomTabSearchResult.SelectedTab.Text;
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "GetActiveTab", ex);
            }
            return tab_name;
        }

        /// <summary>
        /// Applies the shared theme values held in MessageClass statics; only the search result
        /// panel uses a fixed color, white.
        /// </summary>
        private void SetDefaultColors()
        {
            try
            {
                this.BackColor = MessageClass.m_HeaderBackColor;
                this.lblSearch.BackgroundImage = MessageClass.m_HeaderBackImage;
                this.lblSearch.BackgroundImageLayout = ImageLayout.Stretch;
                this.tableLayoutLeftPanel.BackColor = MessageClass.m_formBackColor;
                this.pnlSearchResult.BackColor = Color.White;
                this.splitContainer1.Panel2.BackColor = MessageClass.m_formBackColor;
                this.lblFoundItems.Font = MessageClass.m_font;
                this.lblFoundItems_.Font = MessageClass.m_font;
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "SetDefaultColors", ex);
            }
        }

        /// <summary>
        /// Searching stopped
        /// </summary>
        private void SearchStopped()
        {
            // Handler for the business logic's stop event: the UI is reset first and the
            // completion steps run afterwards, so the controls end in the same state as after a
            // finished search.
            try
            {
                LogInfo("SearchUserControl", "SearchStopped", "##########");

                ResetAll();
                SearchCompleted();
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "SearchStopped", ex);
            }
        }

        /// <summary>
        /// Function to clear search filters and EmailResults listview
        /// </summary>
        /// 
        private void ResetAll()
        {
            try
            {
                // InvokeRequired is tested on the panel but Invoke is made on this control; the
                // return keeps the body from running a second time on the calling thread after the
                // blocking Invoke.
                if (this.tableLayoutLeftPanel.InvokeRequired)
                {
                    this.Invoke(new delegate_update(ResetAll));
                    return;
                }
                LogInfo("SearchUserControl", "ResetAll", "Start");

                // The shared found-item counter is cleared before subscribers of OnResetSearch
                // run.
                MessageClass.m_intFoundCount = 0;
                // When no subscriber is registered, the missing handler is logged but the reset
                // continues.
                if (OnResetSearch != null)
                {
                    OnResetSearch();
                }
                else
                {
                    Exception exp = new Exception("Event OnResetSearch is not registered.");
                    LogError("SearchUserControl", "ResetAll", exp);
                }

                this.txtSearchString.Focus();
                // Saving is disabled because no result exists after a reset, while closing results
                // stays available.
                this.btnSaveSearchResult.Enabled = false;
                this.btnCloseSearchResults.Enabled = true;
                this.toolStripButtonAutoPreview.Enabled = false;
                this.lblFoundItems.Text = string.Empty;
                this.lblProcessing.Visible = false;

                lblLoadingResultCount.Visible = false;
                lblFoundItems_.Visible = false;
                lblFoundItems.Visible = false;


                // Dropping the id arrays keeps an earlier selection from reaching the next query
                // built.
                m_ReaderIdArray = null;
                m_folderIdArray = null;
                // Every result list view is reset before the tabs are removed. Errors on a single
                // control or tab are swallowed so the others still reset. The tab pages are
                // cleared only when m_resultTabPages has entries, and the dictionary itself is
                // left as it is.
                if (m_resultTabPages != null && m_resultTabPages.Count > 0)
                {

                    foreach (TabPage tab in m_resultTabPages.Values)
                    {
                        try
                        {
                            foreach (Control control in tab.Controls)
                            {
                                try
                                {
                                    if (control is ListViewForResults)
                                    {
                                        (control as ListViewForResults).Reset();
                                    }
                                }
                                catch { }
                            }
                        }
                        catch
                        { }
                    }
                    CustomTabSearchResult.TabPages.Clear();
                }

                // The preview area is emptied, and then each existing preview control is told to
                // show nothing.
                this.splitContainer1.Panel2.Controls.Clear();
                if (m_MailPreviewTabControl != null)
                    m_MailPreviewTabControl.SetObjectToView(null);
                if (m_CalendarPreviewTabControl != null)
                    m_CalendarPreviewTabControl.SetObjectToView(null);
                if (m_AttachmentPreviewTabControl != null)
                    m_AttachmentPreviewTabControl.SetObjectToView(null);
                if (m_ContactPreviewTabControl != null)
                    m_ContactPreviewTabControl.SetObjectToView(null);
                // Inputs are enabled again and the state returns to Ready before the business
                // logic layer resets its own data.
                enableSearchInputControls(true);
                m_searchState = enumSearchState.Ready;

                if (m_objBusinessLogicLayer != null)
                    m_objBusinessLogicLayer.ResetAll();
                LogInfo("SearchUserControl", "ResetAll", "End");
                // The select-all checkbox is unchecked and then hidden, so it starts unchecked
                // when shown again.
                CheckOrUncheckTopCheckBox(false);
                ShowOrHideTopCheckBox(false);
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "ResetAll", ex);
            }
        }

        /// <summary>
        /// Marshals to the UI thread through ShowOrHideTopCheckBoxDelegate, which is used here only
        /// for its matching bool signature.
        /// </summary>
        private void CheckOrUncheckTopCheckBox(bool Checked)
        {
            string objFunctionName = "CheckOrUncheckTopCheckBox";

            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new ShowOrHideTopCheckBoxDelegate(CheckOrUncheckTopCheckBox), new object[] { Checked });
                    return;
                }
                else
                    checkAllItem.Checked = Checked;
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", objFunctionName, ex);
            }
        }
        /// <summary>
        /// Reset filter values in Filters, AdvancedSearch, Predefined Search UI 
        /// </summary>
        public void ResetValues()
        {
            // Resets each sub-control that exists. An exception in one of them is logged and skips
            // the resets that follow it.
            try
            {
                if (m_filterUserControl != null)
                {
                    m_filterUserControl.ResetValues();
                }
                if (AdvanceSearchUserControl != null)
                {
                    AdvanceSearchUserControl.ResetValues();
                }
                if (PreDefinedSearchUserControl != null)
                {
                    PreDefinedSearchUserControl.ResetValues();
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "ResetValues", ex);
            }
        }

        #endregion Search

        #region Log

        /// <summary>
        /// Writes one error entry as five Error lines: a header, the class and function, the
        /// message, the stack trace and a closing rule. Nothing is written when no log file is set,
        /// and ex must not be null because its Message is read.
        /// </summary>
        public static void LogError(string className, string functionName, Exception ex)
        {
            if (MessageClass.m_objLogFile != null)
            {
                MessageClass.m_objLogFile.Error("----------Search UI------------" + Environment.NewLine);
                MessageClass.m_objLogFile.Error("Function:: " + className + " -> " + functionName + "()");
                MessageClass.m_objLogFile.Error("Message: " + ex.Message);
                MessageClass.m_objLogFile.Error("StackTrace : " + Environment.NewLine + ex.StackTrace);
                MessageClass.m_objLogFile.Error("-------------------------------" + Environment.NewLine);
            }
        }
        /// <summary>
        /// Writes a three-line Info entry; nothing is written when no log file is set.
        /// </summary>
        public static void LogInfo(string className, string functionName, string msg)
        {
            if (MessageClass.m_objLogFile != null)
            {
                MessageClass.m_objLogFile.Info("Search UI --------Info---------" + Environment.NewLine);
                MessageClass.m_objLogFile.Info(className + "->" + functionName + "()");
                MessageClass.m_objLogFile.Info(msg + Environment.NewLine);
            }
        }

        #endregion Log

        /// <summary>
        /// Event of load word from file .Search in opened tab.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLoadWordsFromFile_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog result is not checked. A fresh dialog's FileName stays empty when the
                // user cancels, so the empty test below is what stops a cancelled pick.
                OpenFileDialog objOpenFileDialogForWordMatch = new OpenFileDialog();
                objOpenFileDialogForWordMatch.Filter = "text files (*.txt) |*.txt;";
                objOpenFileDialogForWordMatch.ShowDialog();
                string FilePath = objOpenFileDialogForWordMatch.FileName;
                if (!string.IsNullOrEmpty(FilePath))
                {
                    // Splitting with a null separator splits on any whitespace, and
                    // RemoveEmptyEntries drops the runs between words. For example "alpha\r\n
                    // beta\tgamma" becomes "alpha beta gamma", which is then searched at once.
                    txtSearchString.Text = string.Join(" ", File.ReadAllText(FilePath).Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                    btnSearch_Click(sender, e);
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "btnLoadWordsFromFile_Click", ex);
            }
        }

        /// <summary>
        /// Calling of search from search button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Three gates run in order, and each one can stop the search: date filter validation,
            // the indexing check, then the offer to save the open result. m_filterUserControl must
            // exist at this point.
            try
            {
                //This function validates the date filters.
                bool value = m_filterUserControl.ValidateDateFilters();

                if (!value)
                {
                    return;
                }
                if(CheckingIndexingIsInProgressOrNotIndexed())
                {
                    return;
                }
               
                // DoEvents lets pending messages, such as repaints after the dialog, run before
                // the worker starts. Calling RunWorkerAsync while the worker is still busy throws
                // InvalidOperationException, which is caught and logged below.
                if (SaveSearchBeforeNewSearch())
                {
                    //To speed up UI and fix Search button stuck and not responding,
                    //SaveSearchBeforeNewSearch() called from if condition.
                    Application.DoEvents();
                    backgroundWorkerStartSearch.RunWorkerAsync();

                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "btnSearch_Click", ex);
            }
        }

        /// <summary>
        /// Checks whether indexing of the selected files is still in progress,
        /// and collects the selected files that have no usable index.
        /// </summary>
        /// <returns>true if the search should not be started</returns>
        private bool CheckingIndexingIsInProgressOrNotIndexed()
        {
            // Returns true only when the user confirms the indexing-in-progress warning; every
            // other path returns false and the search goes ahead. Nothing is checked when no files
            // are selected in the tree.
            if (ViewManager.SelectedFilesFromSearchTreeView != null && ViewManager.SelectedFilesFromSearchTreeView.Count > 0)
            {
                List<string> filesWithoutIndex = new List<string>();
                // If the database folder is missing, no file is collected; only the indexing queue
                // check below can still stop the search.
                if (Directory.Exists(UserInput.DatabaseFolderPath))
                {
                    // The scanned file path is built by plain concatenation, so DatabaseFolderPath
                    // must end with a directory separator for the file to be found.
                    FileInfo scannedFileInfo = new FileInfo(UserInput.DatabaseFolderPath + UserInput.ScannedFileName);
                    if (scannedFileInfo.Exists)
                    {
                        // The file is opened for reading only and shared for reading and writing,
                        // so another writer holding the file open does not block this open;
                        // an exception from the open is not caught here.
                        using (FileStream stream = new FileStream(scannedFileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            // The binder is set before Deserialize, so every type named in the
                            // stream passes through ScannedFilesBinder. A type it rejects raises a
                            // SerializationException that is not caught here; btnSearch_Click logs
                            // it and the search does not start.
                            BinaryFormatter formatter = new BinaryFormatter();
                            formatter.Binder = new ScannedFilesBinder();
                            DataTable scannedFilesTable = (DataTable)formatter.Deserialize(stream);
                            // The rows are scanned linearly once for each selected file, through
                            // FirstOrDefault.
                            IEnumerable<DataRow> rows = scannedFilesTable.Rows.Cast<DataRow>();
                            foreach (string filePath in ViewManager.SelectedFilesFromSearchTreeView)
                            {
                                // Files that are currently queued for indexing are neither checked
                                // nor reported.
                                if (ViewManager.m_IndexInQueue != null && ViewManager.m_IndexInQueue.Contains(filePath))
                                {
                                    continue;
                                }
                                DataRow row = rows.FirstOrDefault(r => IsRowOfFile(r, filePath));
                                if (row != null)
                                {
                                    // A file counts as having no index when its status equals "Not
                                    // Indexed", ignoring case, or when its index storage directory
                                    // does not exist. Directory.Exists returns false for a null or
                                    // empty path.
                                    string indexStatus = row["IndexStatus"]?.ToString();
                                    bool isNotIndexed = string.Equals(indexStatus, "Not Indexed", StringComparison.OrdinalIgnoreCase);
                                    string indexStoragePath = row["IndexStoragePath"]?.ToString();
                                    bool indexExists = Directory.Exists(indexStoragePath);
                                    if (isNotIndexed || !indexExists)
                                    {
                                        if (!filesWithoutIndex.Contains(filePath))
                                            filesWithoutIndex.Add(filePath);
                                    }
                                }
                                else
                                {
                                    // A selected file with no row in the scanned table also counts
                                    // as having no index.
                                    if (!filesWithoutIndex.Contains(filePath))
                                        filesWithoutIndex.Add(filePath);
                                }
                            }
                        }
                    }
                    else
                    {
                        // When no scanned file exists at all, every selected file counts as having
                        // no index.
                        filesWithoutIndex.AddRange(ViewManager.SelectedFilesFromSearchTreeView);
                    }
                }
                if (ViewManager.m_IndexInQueue != null && ViewManager.m_IndexInQueue.Count > 0)
                {
                    // With files in the indexing queue, OK on the warning returns true and cancels
                    // the search; Cancel lets the check go on.
                    DialogResult result = SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.INDEXING_IS_INPROCRESS, Choice.OkCancel, IconType.Warning);
                    if (result == DialogResult.OK)
                    {
                        return true;
                    }
                }
                if (filesWithoutIndex.Count > 0)
                {
                    // The files are filtered through IsFileWithoutIndexToReport and appended to
                    // the shared list without removing duplicates already present. The flag tells
                    // other code to show the unindexed files form, and false lets the search
                    // proceed even if the filter leaves nothing to add.
                    if (ViewManager.m_FilesWithoutIndex == null)
                        ViewManager.m_FilesWithoutIndex = new List<string>();
                    filesWithoutIndex = filesWithoutIndex.Where(path => IsFileWithoutIndexToReport(path)).ToList();
                    ViewManager.m_FilesWithoutIndex.AddRange(filesWithoutIndex);
                    ViewManager.showUnindexingForm = true;
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Restricts deserialization of the scanned files list to data types.
        /// </summary>
        internal sealed class ScannedFilesBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type from its assembly-qualified name without throwing. A name that
            /// does not resolve, or a type that IsAllowedType rejects, raises a
            /// SerializationException and aborts the whole Deserialize call.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowedType(type))
                {
                    throw new SerializationException("Type is not allowed: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Arrays are judged by their element type, recursively: string[][] leads to string[],
            /// then to string, which is allowed. Primitives and enums are allowed.
            /// </summary>
            private static bool IsAllowedType(Type type)
            {
                if (type.IsArray)
                    return IsAllowedType(type.GetElementType());
                if (type.IsPrimitive || type.IsEnum)
                    return true;
                // A fixed set of framework value types, plus string, DBNull and Version, is
                // allowed.
                if (type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(DateTimeOffset)
                    || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(DBNull) || type == typeof(Version))
                    return true;
                // Only these three non-generic collections are admitted; generic collections are
                // not.
                if (type == typeof(Hashtable) || type == typeof(ArrayList) || type == typeof(BitArray))
                    return true;
                // Types from DataTable's own assembly pass only when they sit in System.Data or
                // System.Data.SqlTypes, and DataSet is excluded by name.
                if (type.Assembly == typeof(DataTable).Assembly && type != typeof(DataSet)
                    && (type.Namespace == "System.Data" || type.Namespace == "System.Data.SqlTypes"))
                    return true;
                // System.UnitySerializationHolder is the only type admitted by its name string
                // rather than by a type reference.
                return type.FullName == "System.UnitySerializationHolder";
            }
        }

        /// <summary>
        /// Returns true when a new search may start. That happens when the open result is already
        /// saved under a name, when no result tabs are open, when the user declines to save, or
        /// when the save succeeds. When the save fails it notifies the predefined search control
        /// and returns false; an exception also returns false.
        /// </summary>
        private bool SaveSearchBeforeNewSearch()
        {
            try
            {
                if (m_searchState != enumSearchState.Saved || string.IsNullOrEmpty(m_savedResult_name))
                {
                    if (CustomTabSearchResult.TabPages.Count > 0)
                    {
                        DialogResult result = SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.ANOTHER_RESULT_OPEN, Choice.YesNo, IconType.Warning);

                        if (result == DialogResult.Yes)
                        {
                            if (btnSaveResult_Click())
                            {
                                return true;
                            }
                            else
                            {
                                if (PreDefinedSearchUserControl != null)
                                {
                                    PreDefinedSearchUserControl.SearchCompleted();
                                }
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                        return true;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "SaveSearchBeforeNewSearch", ex);
                return false;
            }
            return false;
        }

        private QueryBuilderClass StartQueryBuilding()
        {
            QueryBuilderClass objQueryBuilder = null;
            bool blRegularExpression = false;
            try
            {
                LogInfo("SearchUserControl", "StartQueryBuilding", "Start");
                // The folder and reader ids are fetched on a separate thread while the filters are
                // built, and the thread is joined before the arrays are used.
                Thread threadGetFolderId = new Thread(new ThreadStart(GetFolderIDArray));
                threadGetFolderId.Name = "ThreadGetFolderId";
                threadGetFolderId.Start();

                if (m_filterUserControl != null)
                {
                    // The mode is read from the ComboBoxItem's ItemName. If the selected item is
                    // not a ComboBoxItem, Convert.ToString turns the null into an empty string and
                    // the non-regex path is taken.
                    if (Convert.ToString((m_filterUserControl.GetSelectedSearchMode() as Classes.ComboBoxItem)?.ItemName) != "Regular Expression Search")
                    {
                        objQueryBuilder = m_filterUserControl.StartQueryBuilding();
                    }
                    else
                    {
                        blRegularExpression = true;
                        // In regex mode the trimmed text is passed without the special-character
                        // check, because GetGlobalFilter skips that check when its flag is true.
                        objQueryBuilder = m_filterUserControl.startQueryBuildingForRegularExpression(GetGlobalFilter(blRegularExpression));
                    }
                }

                if (MessageClass.PerformGlobalSearchOnSingleConcatenatedField)
                {
                    // The non-regex branch below sets m_globalFilter again after the join, so this
                    // assignment stands alone only in regex mode.
                    objQueryBuilder.m_globalFilter = GetGlobalFilter(blRegularExpression);
                }

                // Join blocks until GetFolderIDArray has written both arrays; the IsAlive test
                // just skips the Join when the thread has already finished.
                if (threadGetFolderId.IsAlive) threadGetFolderId.Join();

                if (objQueryBuilder != null)
                    objQueryBuilder.AddFolderAndReaderFiltersToFiltersList(m_folderIdArray, m_ReaderIdArray);

                if (Convert.ToString((m_filterUserControl.GetSelectedSearchMode() as Classes.ComboBoxItem)?.ItemName) != "Regular Expression Search")
                {
                    objQueryBuilder.m_globalFilter = GetGlobalFilter(blRegularExpression);
                }
                // The combo box text is parsed into a Conjunction and then cast to
                // ISearch.Conjuntions by its underlying numeric value.
                objQueryBuilder.m_globalFilterConjection = (ISearch.Conjuntions)GetConjunctionObject(this.Combx_GlobalConjection.Text);
                LogInfo("SearchUserControl", "StartQueryBuilding", "End");
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "StartQueryBuilding", ex);
            }

            // The arrays are cleared after every build, even a failed one. A later build in which
            // OnGetReaderID has no handler then passes null instead of these ids.
            m_folderIdArray = null;
            m_ReaderIdArray = null;

            return objQueryBuilder;
        }

        private string GetGlobalFilter(bool f_blRegularExpression)
        {
            string strGlobalFilter = string.Empty;
            try
            {
                // The text box is read on the UI thread: the call marshals itself there and
                // returns the result of that call.
                if (this.tableLayoutLeftPanel.InvokeRequired)
                {
                    return strGlobalFilter = (string)this.Invoke(new delegate_getGlobalFilter(GetGlobalFilter), new object[] { false });
                }
                bool isSpecialChars;
                if (!f_blRegularExpression)
                {
                    isSpecialChars = m_objBusinessLogicLayer.CheckWhetherStringContainsOnlySpecialChars(this.txtSearchString.Text.Trim());
                }
                else
                {
                    isSpecialChars = false;
                }
                // Returns null when the business logic reports the text as special characters
                // only; otherwise it returns the trimmed text, so "  cat " becomes "cat".
                if (isSpecialChars)
                {
                    strGlobalFilter = null;
                }
                else
                {
                    strGlobalFilter = this.txtSearchString.Text.Trim();
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "GetGlobalFilter", ex);
            }
            return strGlobalFilter;
        }

        /// <summary>
        /// Background worker for start search
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorkerStartSearch_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs on the worker thread. Clearing the saved name means the new search is no
                // longer treated as a saved result, and StopSearch(false) runs here off the UI
                // thread before the query is built.
                m_savedResult_name = string.Empty;
                StopSearch(false);

            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "backgroundWorkerStartSearch_DoWork", ex);
            }
        }

        /// <summary>
        /// Search operation completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorkerStartSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SearchDetails objSearchDetails = null;
            try
            {
                // Runs on the UI thread once DoWork ends. Only cancellation is checked, so a
                // DoWork that failed still starts the search.
                if (!e.Cancelled)
                {
                    // Records the search type and mode in shared statics that other code reads
                    // while results arrive.
                    MessageClass.m_SearchTypeWhenSearchWasClicked = SearchType.General;
                    MessageClass.m_strSearchMode = m_filterUserControl.GetSearchMode();

                    DisableControlsOnStartSearch(SearchType.General);
                    UpdateUI_SearchStarted();

                    // The query is built here, on the UI thread, after the inputs have been
                    // disabled and the UI has been marked as searching.
                    QueryBuilderClass objQueryBuilder = StartQueryBuilding();
                    if (AddLogEvent != null)
                    {
                        // Search details are built only when a subscriber exists, and the
                        // search-in scope and type are added before logging.
                        objSearchDetails = GetSearchDetailsObject(objQueryBuilder);
                        if (objSearchDetails != null)
                        {
                            objSearchDetails.objSearchIn = GetSearchInObject();
                            objSearchDetails.objSearchType = SearchType.General;
                        }
                        // AddLogEvent can receive null when the search details could not be
                        // built.
                        AddLogEvent(objSearchDetails);
                    }
                    StartSearchParams objStartSearchParams = new StartSearchParams();

                    // A general search passes exactly one query builder in the list.
                    objStartSearchParams.objQueryBuilders = new ArrayList();
                    objStartSearchParams.objQueryBuilders.Add(objQueryBuilder);
                    objStartSearchParams.objSearchMode = m_filterUserControl.GetSearchMode();
                    objStartSearchParams.searchType = SearchType.General;

                    // The shared wildcard flag is set on every search, so a non-wildcard search
                    // clears a value left by an earlier one.
                    if (objStartSearchParams.objSearchMode == PrinoVex.ISearch.ISearch.SearchMode.WildCards)
                    {
                        MessageClass.WildCardSearch = true;

                    }
                    else
                    {
                        MessageClass.WildCardSearch = false;
                    }

                    // The business logic runs the search on a thread pool thread; its progress and
                    // end return through the events subscribed in RegisterBusinessLogicEvents.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(m_objBusinessLogicLayer.StartSearch), objStartSearchParams);
                }

            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "backgroundWorkerStartSearch_DoWork", ex);
                // A failure while starting calls SearchCompleted so the UI leaves its searching
                // state.
                SearchCompleted();
            }
            finally
            {
                objSearchDetails = null;
            }
        }

        /// <summary>
        /// Flattens every filter from the query builder into a dictionary keyed by field name
        /// (Operand1), and adds the global text under "GlobalField". A null builder gives a details
        /// object whose dictionary is null; the method never returns null.
        /// </summary>
        private SearchDetails GetSearchDetailsObject(QueryBuilderClass f_objQueryBuilder)
        {
            string objFunctioName = "GetSearchDetailsObject";
            SearchDetails objSearchDetails = new SearchDetails();
            FieldDetails objFilterDetails = null;
            try
            {
                if (f_objQueryBuilder != null)
                {
                    objSearchDetails.objDictFilterDetails = new Dictionary<string, FieldDetails>();
                    if (f_objQueryBuilder.m_filtersFromUI != null)
                    {
                        foreach (var item in f_objQueryBuilder.m_filtersFromUI)
                        {
                            Dictionary<FilterType, ArrayList> dictionry = item.Value;
                            foreach (var inner in dictionry)
                            {
                                foreach (ISearch.Filter filter in inner.Value)
                                {
                                    objFilterDetails = new FieldDetails();
                                    objFilterDetails.Category = null;
                                    objFilterDetails.SubCategory = null;
                                    objFilterDetails.FieldName = filter.Operand1;
                                    objFilterDetails.SearchString = filter.Operand2;
                                    objFilterDetails.objConjunction = GetConjunctionObject(Convert.ToString(filter.Conjuntion));

                                    // Only the first filter for each field name is kept, and later
                                    // filters on the same field are dropped. For example, two
                                    // Subject filters keep only the first one.
                                    if (!objSearchDetails.objDictFilterDetails.ContainsKey(filter.Operand1))
                                    {
                                        objSearchDetails.objDictFilterDetails.Add(filter.Operand1, objFilterDetails);
                                    }
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(f_objQueryBuilder.m_globalFilter))
                    {
                        objFilterDetails = new FieldDetails();
                        objFilterDetails.Category = null;
                        objFilterDetails.FieldName = "GlobalField";
                        objFilterDetails.objConjunction = GetConjunctionObject(Convert.ToString(Combx_GlobalConjection.Text));
                        objFilterDetails.SearchString = f_objQueryBuilder.m_globalFilter;
                        // If a filter named "GlobalField" was already added, Add throws; the error
                        // is logged and the details are returned without the global entry.
                        objSearchDetails.objDictFilterDetails.Add("GlobalField", objFilterDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", objFunctioName, ex);
            }
            finally
            {
                objFilterDetails = null;
            }
            return objSearchDetails;
        }

        /// <summary>
        /// Compares the text with the enum names, ignoring case: "Or" gives OR. Text that matches
        /// no name, for example "XOR", gives NONE. Null text throws inside ToLower, and that is
        /// logged before NONE is returned.
        /// </summary>
        private Conjunction GetConjunctionObject(string p_Conjunction)
        {
            string objFunctionName = "GetConjunctionObject";
            Conjunction objConjunction = Conjunction.NONE;
            try
            {
                if (p_Conjunction.ToLower() == Conjunction.NONE.ToString().ToLower())
                {
                    objConjunction = Conjunction.NONE;
                }
                else if (p_Conjunction.ToLower() == Conjunction.AND.ToString().ToLower())
                {
                    objConjunction = Conjunction.AND;
                }
                else if (p_Conjunction.ToLower() == Conjunction.OR.ToString().ToLower())
                {
                    objConjunction = Conjunction.OR;
                }
                else if (p_Conjunction.ToLower() == Conjunction.NOT.ToString().ToLower())
                {
                    objConjunction = Conjunction.NOT;
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", objFunctionName, ex);
            }
            return objConjunction;
        }
        /// <summary>
        /// Function to fill selected folderids in treeview
        /// </summary>
        private void GetFolderIDArray()
        {
            // Only the folder array is cleared first; if OnGetReaderID has no handler,
            // m_ReaderIdArray keeps its earlier value.
            m_folderIdArray = null;
            // Runs on the ThreadGetFolderId thread, so OnGetFolderID and OnGetReaderID subscribers
            // run off the UI thread.
            if (OnGetFolderID != null)
                OnGetFolderID(out m_folderIdArray);
            if (OnGetReaderID != null)
            {
                OnGetReaderID(out m_ReaderIdArray);
            }
        }

        /// <summary>
        /// Returns true when the caller may go on to a blank search state. When a search is running
        /// it returns false after either stopping the search or resetting everything, depending on
        /// the user's answer.
        /// </summary>
        private bool CheckSearchState()
        {
            try
            {
                switch (m_searchState)
                {
                    // Idle: any search is stopped, the filters are cleared, and the caller may go
                    // on.
                    case enumSearchState.Ready:
                        {
                            StopSearch(true);
                            ClearUserInput_filters();
                            return true;
                        }

                    case enumSearchState.Running:
                        {
                            //search is going on ask and then stop and blank
                            if (SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.SEARCH_BUSY_MESSAGE, Choice.YesNo, IconType.Warning) == DialogResult.Yes)
                            {
                                StopSearch(true);
                            }
                            else
                            {
                                // Answering No to stopping the running search still resets the
                                // whole UI.
                                ResetAll();
                            }
                            return false;
                        }

                    default:
                        {
                            // Same saved-result test as SaveSearchBeforeNewSearch: an unsaved
                            // result in open tabs triggers the save prompt.
                            if (m_searchState != enumSearchState.Saved || string.IsNullOrEmpty(m_savedResult_name))
                            {
                                if (CustomTabSearchResult.TabPages.Count > 0)
                                {
                                    //another old result is opened
                                    DialogResult result = SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.ANOTHER_RESULT_OPEN, Choice.YesNo, IconType.Warning);//YesAndNo/Warning

                                    // After Yes the method returns false whether or not the save
                                    // succeeds; only a successful save also resets the UI and the
                                    // filters. No discards the result and returns true.
                                    if (result == DialogResult.Yes)
                                    {
                                        if (btnSaveResult_Click())
                                        {
                                            ResetAll();
                                            ClearUserInput_filters();
                                        }
                                    }
                                    else if (result == DialogResult.No)
                                    {
                                        StopSearch(true);
                                        ClearUserInput_filters();
                                        return true;
                                    }
                                    return false;
                                }
                                else
                                {
                                    //just stop and blank,  there is no old result is opened!
                                    ClearUserInput_filters();
                                    StopSearch(true);
                                    return true;
                                }
                            }
                            else
                            {
                                //just stop searching and blank, old result was already saved!
                                StopSearch(true);
                                // Because the result is already saved, the filter panel is emptied
                                // and rebuilt through AddFilterUserControl with null arguments.
                                pnlFilter.Controls.Clear();
                                ClearUserInput_filters();
                                AddFilterUserControl(null, null);
                                return true;
                            }
                        }

                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "CheckSearchState", ex);
                // Any error is logged and reported as false, so the caller does not go on.
                return false;
            }
        }
    }
}
