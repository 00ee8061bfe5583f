/*
 * Hosts the result-tab and search-tab handlers of the search control. On load, it moves the
 * saved-results file and preview folder under the configured storage paths and drops the search
 * tabs that are switched off. Business-layer processing events disable the list panels of one
 * result tab while work runs, then re-enable them. The same events move a shared reference count
 * up and down, and that count decides when the progress picture box is shown or hidden. The
 * advanced, proximity and pre-defined searches each start their background worker only after
 * SaveSearchBeforeNewSearch agrees. Tab highlight colours are saved by tab name, so switching
 * search tabs can restore them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;


using SysFramework.Tools.SysMVPCommon;
using PrinoVex.ISearch;

using SelriVel.Tools.SearchUI.Classes;
using SelriVel.Tools.SearchUI.UserControls;
using SelriVel.Tools.SearchUI.Forms;
using iS = SelriVel.Tools.SearchUI;
using WF = System.Windows.Forms;
using log4net;
using System.Data.Common;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl : MVPUserControlView
    {
        /// <summary>
        /// Rebuilds the preview pane when a result tab is selected. The tab's name is taken to be
        /// the ControlNames.tabPage text followed by an item type. For example, if that prefix is
        /// "tabPage", a tab named "tabPageMail" gives "Mail", then "MAIL", and is parsed as
        /// MessagingItemType.MAIL.
        /// </summary>
        private void CustomTabSearchResult_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is TabControl)
                {
                    TabControl TC = sender as TabControl;
                    string strPageType = string.Empty;
                    // With no selected tab the method returns before Panel2 is cleared, so the
                    // previous preview stays visible.
                    if (TC.SelectedTab != null)
                        strPageType = TC.SelectedTab.Name;
                    else
                        return;
                    // Cuts off as many leading characters as the prefix has, without checking that
                    // the name really starts with it. A name shorter than the prefix throws, and
                    // the catch below logs it.
                    strPageType = strPageType.Remove(0, Convert.ToString(ControlNames.tabPage).Length);
                    // Panel2 is emptied before the type is parsed. An empty, unknown or unhandled
                    // type therefore leaves the preview pane blank.
                    splitContainer1.Panel2.Controls.Clear();

                    if (String.IsNullOrEmpty(strPageType))
                        return;

                    // Enum.Parse throws for text that is not a MessagingItemType name; the error
                    // is logged and the pane stays cleared. Types without a case in the switch
                    // show nothing.
                    MessagingItemType PageType = (MessagingItemType)Enum.Parse(typeof(MessagingItemType), strPageType.ToUpper());

                    switch (PageType)
                    {
                        case MessagingItemType.ATTACHMENT:
                            // Passes null, so the attachment preview is built without a specific
                            // item.
                            ShowAttachmentPreviewTabControl(null);
                            break;
                        case MessagingItemType.MAIL:
                            ShowMailPreviewTabControl();
                            break;
                        case MessagingItemType.CONTACTITEM:
                            ShowContactPreviewTabControl();
                            break;
                        case MessagingItemType.APPOINTMENTITEM:
                            ShowCalendarPreviewTabControl();
                            break;
                    }
                    strPageType = null;
                }
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "CustomTabSearchResult_SelectedIndexChanged", exp);
            }
        }

        /// <summary>
        /// Load handler that prepares paths, tab state and filter controls. Any exception is
        /// logged, and the steps after the failing one are skipped.
        /// </summary>
        private void SearchUserControl_Load(object sender, EventArgs e)
        {
            try
            {
                // Keeps only the file name of the current saved-results path and re-roots it. For
                // example, "a\b\r.xml" with a storage path of "D:\s" becomes "D:\s\r.xml". When no
                // storage path is set, the application storage path is used instead.
                string searchResultFileName = Path.GetFileName(MessageClass.m_SavedResultsFileName);

                if (!String.IsNullOrEmpty(m_SaveSearchResultsStoragePath))
                {
                    MessageClass.m_SavedResultsFileName = Path.Combine(m_SaveSearchResultsStoragePath, searchResultFileName);
                }
                else
                {
                    MessageClass.m_SavedResultsFileName = Path.Combine(MessageClass.m_AppStoragePath, searchResultFileName);
                }

                //Creating file if it does not exist
                if (!File.Exists(MessageClass.m_SavedResultsFileName))
                {
                    // With no business layer, the missing results file is simply not created and
                    // no error is raised.
                    if (m_objBusinessLogicLayer != null)
                    {
                        m_objBusinessLogicLayer.CreateSearchResultFile(null);
                    }
                }

                // The preview path is only replaced when the folder already exists or is created
                // successfully. Otherwise MessageClass.str_AppFilePreviewPath keeps its earlier
                // value.
                if (!String.IsNullOrEmpty(m_PreviewFolderPath))
                {
                    if (System.IO.Directory.Exists(m_PreviewFolderPath))
                    {
                        MessageClass.str_AppFilePreviewPath = m_PreviewFolderPath;
                    }
                    else
                    {
                        //Creating preview folder if it does not exist
                        bool b_result = CreateFolderForPreView(m_PreviewFolderPath);
                        if (b_result)
                        {
                            //Updating the IF value if it is correctly created
                            MessageClass.str_AppFilePreviewPath = m_PreviewFolderPath;
                        }
                    }
                }

                //Setting the color of the Panels to Default
                pnlFilter.BackColor = m_Control_Default_Color;
                // Both filter panels start in the default colour; tab switching recolours them
                // later from the saved tab colours.
                pnlGlobalFilter.BackColor = m_Control_Default_Color;

                //Get Tab names and assign Colors to tab names
                m_TabPage_GeneralSearch = tabPage_GeneralSearch.Name;
                // The tab names are cached before any tab is removed below. The highlighting
                // handlers can then still save colours under these names, even for tabs that are
                // no longer shown.
                m_TabPage_AdvanceSearch = tabPage_AdvanceSearch.Name;
                m_TabPage_PreDefinedSearch = tabPage_PreDefined.Name;
                m_TabPage_Proximity = tabPage_Proximity.Name;

                //Saving Current tab color 
                SaveCurrentTabColor(tabPage_GeneralSearch.Name, m_Control_Default_Color);
                SaveCurrentTabColor(tabPage_PreDefined.Name, m_Control_Default_Color);
                SaveCurrentTabColor(tabPage_AdvanceSearch.Name, m_Control_Default_Color);

                //Remove Pre-Defined, Advance and Proximity Search Tabs when they are not shown
                if (!m_ShowPreDefinedSearch)
                {
                    // Removing a page only hides it from the tab strip. The page objects remain,
                    // so the comparisons against them elsewhere still compile and run.
                    tabControl_Search.TabPages.Remove(tabPage_PreDefined);
                }

                if (!m_ShowAdvanceSearch)
                {
                    tabControl_Search.TabPages.Remove(tabPage_AdvanceSearch);
                }
                
                if (!m_ShowProximitySearch)
                {
                    tabControl_Search.TabPages.Remove(tabPage_Proximity);
                }

                // Binds the conjunction list, then hides the check-all box until it is asked for.
                addtoCombobox();
                ShowOrHideTopCheckBox(false);

            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "SearchUserControl_Load", exp);
            }
        }

        /// <summary>
        /// Fills the global conjunction combo from the filter control's list. A fresh
        /// BindingContext gives the combo its own currency manager, so its selection is not tied to
        /// other controls bound to the same list.
        /// </summary>
        private void addtoCombobox()
        {
            try
            {
                Combx_GlobalConjection.DataSource = m_filterUserControl.GetConjunctionList();
                Combx_GlobalConjection.BindingContext = new BindingContext();
            }
            catch(Exception exp)
            {
                LogError("SearchUserControl", " addtoCombobox ", exp);
            }
        }

        /// <summary>
        /// Shows or hides the check-all box. When called off the UI thread, it calls itself again
        /// through a blocking Invoke and returns, and the UI-thread call does the actual change.
        /// </summary>
        private void ShowOrHideTopCheckBox(Boolean Visible)
        {
            string functionName = "ShowOrHideTopCheckBox";
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new ShowOrHideTopCheckBoxDelegate(ShowOrHideTopCheckBox), new object[] { Visible });
                    return;
                }

                checkAllItem.Visible = Visible;
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", functionName, exp);
            }
        }

        #region Background worker events
        /// <summary>
        /// Business-layer handler for the end of processing on one table. It raises
        /// OnHideProcessing for subscribers first, then re-enables that table's result tab.
        /// </summary>
        private void BusinessLogic_OnHideProcessing(string p_tableName)
        {
            try
            {
                if (OnHideProcessing != null)
                    OnHideProcessing();
                EnableResultSet(p_tableName);

            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "BusinessLogic_OnHideProcessing", exp);
            }
        }

        /// <summary>
        /// Queues two UI-thread calls in order: first re-enabling the result panels, then releasing
        /// one progress-indicator reference. Both are asynchronous, so the count written to the log
        /// is still the value from before the decrement.
        /// </summary>
        private void EnableResultSet(string p_tableName)
        {
            try
            {
                BeginInvoke(new delegate_enableResultSet(enableResultSet_UI), new object[] { p_tableName });
                LogInfo("SearchUserControl", "EnableResultSet", "p_tableName: " + p_tableName + ", m_referenceCountProgressIndicator = : " + m_referenceCountProgressIndicator);
                BeginInvoke(new delegate_showProgressIndicatorImage(showProgressIndicatorImage), new object[] { false });
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "EnableResultSet", exp);
            }
        }

        /// <summary>
        /// Finds the result tab by the key ControlNames.tabPage plus the table name. The TabPages
        /// string indexer gives null when no page has that key, and then nothing changes.
        /// </summary>
        private void enableResultSet_UI(string p_tableName)
        {
            try
            {

                TabPage resultTabPage = CustomTabSearchResult.TabPages[ControlNames.tabPage + p_tableName];

                if (resultTabPage != null)
                {
                    enableDisableControls(resultTabPage.Controls, true);
                }
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "enableResultSet_UI", exp);
            }
        }

        /// <summary>
        /// Enables or disables the list panel of every ListViewForResults that sits directly in the
        /// given collection. Nested controls are not visited.
        /// </summary>
        private void enableDisableControls(System.Windows.Forms.Control.ControlCollection p_controlCollection, bool p_enable)
        {
            try
            {
                foreach (System.Windows.Forms.Control control in p_controlCollection)
                {
                    // The inner catch swallows a failure on one control so that the rest are still
                    // processed.
                    try
                    {
                        if (control is ListViewForResults)
                        {
                            if ((control as ListViewForResults).panelListView != null)
                                (control as ListViewForResults).panelListView.Enabled = p_enable;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "enableDisableControls", exp);
            }
        }
        /// <summary>
        /// Keeps one progress picture box in step with several overlapping operations by reference
        /// counting. True adds a reference; false removes one. Trace: two starts go 0 to 1 (the box
        /// is shown) and then 1 to 2 (no change); two ends go 2 to 1 (no change) and then 1 to 0
        /// (the box is hidden).
        /// </summary>
        private void showProgressIndicatorImage(bool p_enable)
        {
            bool show = false;
            try
            {
                if (!p_enable)
                {
                    System.Threading.Interlocked.Decrement(ref m_referenceCountProgressIndicator);
                    // The test is true when the count is zero or below after the decrement, which
                    // is when the box should be hidden.
                    if (!(0 < m_referenceCountProgressIndicator))
                    {
                        show = true;
                        lock (m_ProgressIndicatorLock)
                        {
                            // Clamps a negative count back to zero. An extra hide at zero would
                            // reach -1, hide the box again, and then reset here, so a later show
                            // still starts from zero.
                            m_referenceCountProgressIndicator = 0;
                        }
                    }
                    else
                        show = false;
                }
                else
                {
                    // Only the first reference, when the count is zero or below, shows the box;
                    // later ones just raise the count.
                    if (!(0 < m_referenceCountProgressIndicator))
                    {
                        show = true;
                    }
                    else
                        show = false;

                    System.Threading.Interlocked.Increment(ref m_referenceCountProgressIndicator);
                }
                if (show)
                {
                    // BringToFront keeps the indicator above the result controls that share its
                    // area.
                    this.pictureBoxProgressIndicator.Visible = p_enable;
                    this.pictureBoxProgressIndicator.BringToFront();
                }
                LogInfo("SearchUserControl", "showProgressIndicatorImage", "m_referenceCountProgressIndicator = : " + m_referenceCountProgressIndicator);
                
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "showProgressIndicatorImage", exp);
            }
        }

        /// <summary>
        /// Business-layer handler for the start of processing on one table. It raises
        /// OnShowProcessing, then disables that table's result tab.
        /// </summary>
        private void BusinessLogic_OnShowProcessing(string p_tableName)
        {
            try
            {
                if (OnShowProcessing != null)
                    OnShowProcessing();
                DisableResultSet(p_tableName);

            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "BusinessLogic_OnShowProcessing", exp);
            }
        }

        /// <summary>
        /// Unlike EnableResultSet, the disable step uses a blocking Invoke, so the panels are
        /// already disabled when this returns. The progress reference is still added
        /// asynchronously.
        /// </summary>
        private void DisableResultSet(string p_tableName)
        {
            try
            {
                this.Invoke(new delegate_enableResultSet(disableResultSet_UI), new object[] { p_tableName });
                LogInfo("SearchUserControl", "DisableResultSet", "p_tableName: " + p_tableName + ", m_referenceCountProgressIndicator = : " + m_referenceCountProgressIndicator);
                BeginInvoke(new delegate_showProgressIndicatorImage(showProgressIndicatorImage), new object[] { true });
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "DisableResultSet", exp);
            }
        }

        private void disableResultSet_UI(string p_tableName)
        {
            try
            {

                TabPage resultTabPage = CustomTabSearchResult.TabPages[ControlNames.tabPage + p_tableName];
                if (resultTabPage != null)
                {
                    enableDisableControls(resultTabPage.Controls, false);
                }
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "disableResultSet_UI", exp);
            }
        }

        /// <summary>
        /// Posts the current start and end row positions of the result table to the UI thread
        /// without waiting.
        /// </summary>
        private void DataTableUpdated(int p_start, int p_end)
        {
            try
            {
                BeginInvoke(new delegate_dataTableUpdated(dataTable_UpdateIndexPositions_UI), new object[] { p_start, p_end });
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "DataTableUpdated", exp);
            }
        }

        /// <summary>
        /// Shows the row positions as plain integer text in the two index labels.
        /// </summary>
        private void dataTable_UpdateIndexPositions_UI(int p_start, int p_end)
        {
            try
            {
                lblStartIndex.Text = Convert.ToString(p_start);
                lblEndIndex.Text = Convert.ToString(p_end);
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "dataTable_UpdateIndexPositions_UI", exp);
            }
        }

        /// <summary>
        /// Loads saved keyword results. It switches the shared search mode to KEYWORD, stops any
        /// running search, and disables the add-keywords button while the business layer works.
        /// </summary>
        public void LoadKeywordResults(string keyword, string path)
        {
            try
            {
                SelriVel.Tools.SearchUI.MessageClass.m_strSearchMode = PrinoVex.ISearch.ISearch.SearchMode.KEYWORD;
                StopSearch(false);
                if (m_objBusinessLogicLayer != null)
                {
                    ControlVisibility(false);
                    m_objBusinessLogicLayer.ProcessKeyWordSearchResult(keyword, path);
                }
            }
            catch (Exception Ex)
            {
                LogError("SearchUserControl", "LoadKeywordResults", Ex);
            }
            finally
            {
                // The finally block always marks the search completed, re-enables the button and
                // raises OnProcessKeywordComplete. This happens even when there is no business
                // layer or the load threw.
                SearchCompleted();
                ControlVisibility(true);
                if (OnProcessKeywordComplete != null)
                    OnProcessKeywordComplete();
            }
        }

        /// <summary>
        /// Shows Data for a keyword in successive tabs
        /// </summary>
        public bool ProcessKeyWordSearchResult(string keyword, string path)
        {
            // Returns false when the business-layer call throws; the error is logged rather than
            // passed on.
            bool isResult = false;
            try
            {
                isResult = m_objBusinessLogicLayer.ProcessKeyWordSearchResult(keyword, path);
            }
            catch (Exception Ex)
            {
                LogError("SearchUserControl", "ProcessKeyWordSearchResult", Ex);
            }
            return isResult;
        }

        /// <summary>
        /// Enables or disables the add-keywords toolstrip button, calling itself again through
        /// Invoke when off the UI thread. Exceptions here are swallowed without logging.
        /// </summary>
        private void ControlVisibility(Boolean Visible)
        {
            try
            {
                Controlvisibility ControlVisible = new Controlvisibility(ControlVisibility);

                if (this.InvokeRequired)
                {
                    this.Invoke(ControlVisible, new object[] { Visible });
                }
                else
                toolStripBtn_AddKeywords.Enabled = Visible;
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Opens the keyword dialog modally. After it closes, the event is raised only when at
        /// least one of the CSV file name or the keyword list is non-empty and a subscriber exists.
        /// Both values are passed even if one of them is empty.
        /// </summary>
        private void toolStripBtn_AddKeywords_Click(object sender, EventArgs e)
        {
            KeywordForm frmKeyword = new KeywordForm();
            frmKeyword.ShowDialog();
            if (!string.IsNullOrEmpty(frmKeyword.CSVFileName) || !string.IsNullOrEmpty(frmKeyword.KeywordList))
                if (KeywordCSVNameAndKeywordList != null)
                    KeywordCSVNameAndKeywordList(frmKeyword.CSVFileName, frmKeyword.KeywordList);
        }

       
        
        /// <summary>
        /// Colours the search toolstrip with the highlight colour and saves it for all four search
        /// tabs, so switching tabs later restores the highlight.
        /// </summary>
        private void AdvanceSearchUserControl_SetHighlightingColorToParentControlEvent()
        {
            try
            {
                SetColorToSearchToolStrip(MessageClass.m_ControlHighlightingColor);
                SaveCurrentTabColor(m_TabPage_GeneralSearch, MessageClass.m_ControlHighlightingColor);
                SaveCurrentTabColor(m_TabPage_PreDefinedSearch, MessageClass.m_ControlHighlightingColor);
                SaveCurrentTabColor(m_TabPage_AdvanceSearch, MessageClass.m_ControlHighlightingColor);
                SaveCurrentTabColor(m_TabPage_Proximity, MessageClass.m_ControlHighlightingColor);
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "AdvanceSearchUserControl_SetHighlightingColorToParentControlEvent", exp);
            }
        }

        /// <summary>
        /// Sets the toolstrip's back colour. When needed, it marshals through the toolstrip's own
        /// Invoke and returns after the re-entered call.
        /// </summary>
        private void SetColorToSearchToolStrip(Color p_Color)
        {
            try
            {
                if (toolStripSearch.InvokeRequired)
                {
                    toolStripSearch.Invoke(new SetColorToSearchToolStripDelegate(SetColorToSearchToolStrip), new object[] { p_Color });
                    return;
                }

                toolStripSearch.BackColor = p_Color;
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "SetColorToSearchToolStrip", exp);
            }
        }

        /// <summary>
        /// Saves the current height of layout row 2 before collapsing it to the percentage given by
        /// the event. ControlExpandedEvent restores the saved value, so it only gives a meaningful
        /// height after this handler has run at least once.
        /// </summary>
        private void AdvanceSearchUserControl_ControlUnExpandedEvent(int ControlHeight)
        {
            try
            {
                m_Control_Prev_ExpansionHeight = this.tableLayoutLeftPanel.RowStyles[2].Height;
                SetHeight(ControlHeight, SizeType.Percent);
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "AdvanceSearchUserControl_ControlUnExpandedEvent", exp);
            }
        }

        private void AdvanceSearchUserControl_ControlExpandedEvent()
        {
            try
            {
                // Restores the saved height as an absolute size.
                SetHeight(m_Control_Prev_ExpansionHeight, SizeType.Absolute);
            }
            catch (Exception exp)
            {

                LogError("SearchUserControl", "AdvanceSearchUserControl_ControlExpandedEvent", exp);
            }
        }

        /// <summary>
        /// Applies one number both as the tab control's pixel height and as row 2's height.
        /// Convert.ToInt32 rounds the float to the nearest integer. For example, 40 in Percent mode
        /// makes the tab control 40 pixels tall and the row 40 percent.
        /// </summary>
        private void SetHeight(float Height, SizeType sizeType)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new SetHeightDelegate(SetHeight), new object[] { Height, sizeType });
                    return;
                }



                tabControl_Search.Height = Convert.ToInt32(Height);

                // Only Absolute and Percent change the row's SizeType; any other value keeps the
                // existing SizeType but still sets the height.
                if (sizeType == SizeType.Absolute)
                {
                    tableLayoutLeftPanel.RowStyles[2].SizeType = SizeType.Absolute;
                }
                else if (sizeType == SizeType.Percent)
                {
                    tableLayoutLeftPanel.RowStyles[2].SizeType = SizeType.Percent;
                }

                tableLayoutLeftPanel.RowStyles[2].Height = Height;
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "SetHeightToControl", exp);
            }
        }

        /// <summary>
        /// Reuses the menu item's stop handler, passing a null sender and null arguments.
        /// </summary>
        private void AdvanceSearchUserControl_StopSearchClickedEvent()
        {
            stopSearchToolStripMenuItem_Click(null, null);
        }

        private void AdvanceSearchUserControl_StartSearchClickedEvent()
        {
            try
            {
                StartAdvanceSearch();

            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "AdvanceSearchUserControl_StartSearchClickedEvent", exp);
            }
        }

        /// <summary>
        /// Starts the advanced search only if SaveSearchBeforeNewSearch returns true. DoEvents lets
        /// pending UI messages run first. RunWorkerAsync throws InvalidOperationException if the
        /// worker is still busy, and that is logged here.
        /// </summary>
        private void StartAdvanceSearch()
        {
            try
            {
                if (SaveSearchBeforeNewSearch())
                {
                    Application.DoEvents();
                    m_AdvanceSearchBackGroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "StartAdvanceSearch", exp);
            }
        }

        /// <summary>
        /// Same gate and start sequence as the advanced search, using the proximity worker.
        /// </summary>
        private void StartProximitySearch()
        {
            try
            {
                if (SaveSearchBeforeNewSearch())
                {
                    Application.DoEvents();
                    m_ProximitySearchBackgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "StartProximitySearch", exp);
            }
        }

        /// <summary>
        /// Same gate for the pre-defined worker, but with no try/catch. Exceptions, such as
        /// starting a busy worker, go back to the caller.
        /// </summary>
        private void StartPreDefinedSearch()
        {

            if (SaveSearchBeforeNewSearch())
            {
                Application.DoEvents();
                m_PreDefinedSearchBackGroundWorker.RunWorkerAsync();
            }
        }

        private void PreDefinedSearchUserControl_StartSearchClickedEvent()
        {

            StartPreDefinedSearch();
        }


        /// <summary>
        /// Builds folder and reader filters from m_folderIdArray and m_ReaderIdArray and returns
        /// the builder's folder filter list. If building throws, it returns null. Clearing the
        /// local in finally does not affect the returned list.
        /// </summary>
        private List<PrinoVex.ISearch.ISearch.Filter> PreDefinedSearchUserControl_GetSearchFolderIdsForPreDefinedSearchEvent()
        {
            QueryBuilderClass QueryBuilderObject = new QueryBuilderClass();
            List<PrinoVex.ISearch.ISearch.Filter> list = null;
            try
            {
                QueryBuilderObject.AddFolderAndReaderFiltersToFiltersList(m_folderIdArray, m_ReaderIdArray);
                list = QueryBuilderObject.m_FolderFilters;
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "PreDefinedSearchUserControl_GetSearchFolderIdsForPreDefinedSearchEvent", exp);
            }
            finally
            {
                QueryBuilderObject = null;
            }
            return list;
        }

        private void PreDefinedSearchUserControl_StopSearchClickedEvent()
        {
            stopSearchToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// Event raised for Tab Index Chanaged 
        /// for General/pre-Defined/Advacne Search 
        /// </summary>
        private void tabControl_Search_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Looks up the saved colour of the newly selected search tab by its name. A null
                // SelectedTab throws here, and the error is logged.
                Color color = GetCurrentTabColor(tabControl_Search.SelectedTab.Name);

                if (tabControl_Search.SelectedTab == tabPage_PreDefined)
                {
                    PreDefinedSearchUserControl.SetColor(color);
                }
                else if (tabControl_Search.SelectedTab == tabPage_AdvanceSearch)
                {
                    AdvanceSearchUserControl.SetColor(color);
                }
                else if (tabControl_Search.SelectedTab == tabPage_GeneralSearch)
                {
                    // For the general tab, the filter panels and the toolstrip are coloured
                    // directly.
                    this.pnlFilter.BackColor = color;
                    this.pnlGlobalFilter.BackColor = color;
                    toolStripSearch.BackColor = color;
                }
                else if (tabControl_Search.SelectedTab == tabPage_Proximity)
                {
                    proximitySearch1.SetColor(color);
                }

                // Colours the toolstrip for every tab; for the general tab this repeats the
                // assignment above.
                SetColorToSearchToolStrip(color);
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "tabControl_Search_SelectedIndexChanged", exp);
            }
        }

        /// <summary>
        /// Saves the highlight colour for the general, pre-defined and advanced tabs, but not for
        /// the proximity tab as the advanced handler does.
        /// </summary>
        private void PreDefinedSearchUserControl_SetHighlightingColorToParentControlEvent()
        {
            try
            {
                SetColorToSearchToolStrip(MessageClass.m_ControlHighlightingColor);
                SaveCurrentTabColor(m_TabPage_GeneralSearch, MessageClass.m_ControlHighlightingColor);
                SaveCurrentTabColor(m_TabPage_PreDefinedSearch, MessageClass.m_ControlHighlightingColor);
                SaveCurrentTabColor(m_TabPage_AdvanceSearch, MessageClass.m_ControlHighlightingColor);
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "PreDefinedSearchUserControl_SetHighlightingColorToParentControlEvent", exp);
            }
        }

        /// <summary>
        /// Same filter building as the pre-defined handler: null on failure, otherwise the
        /// builder's folder filters.
        /// </summary>
        private List<PrinoVex.ISearch.ISearch.Filter> AdvanceSearchUserControl_GetSearchFolderIDsEvent()
        {
            List<PrinoVex.ISearch.ISearch.Filter> list = null;
            QueryBuilderClass QueryBuilderObject = null;
            try
            {
                QueryBuilderObject = new QueryBuilderClass();
                QueryBuilderObject.AddFolderAndReaderFiltersToFiltersList(m_folderIdArray, m_ReaderIdArray);
                list = QueryBuilderObject.m_FolderFilters;
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "AdvanceSearchUserControl_GetSearchFolderIDsEvent", exp);
            }
            finally
            {
                QueryBuilderObject = null;
            }
            return list;
        }

        /// <summary>
        /// Mirrors the check-all box into m_CheckAll and applies it to the mail, appointment and
        /// attachment result tabs, looked up by fixed keys in m_resultTabPages. Keys that are
        /// missing are skipped, because TryGetValue leaves the page null. Other result tabs are not
        /// touched.
        /// </summary>
        private void checkAllItem_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (checkAllItem.Checked)
                    m_CheckAll = true;
                else
                    m_CheckAll = false;

                TabPage curTabPageMail = null;
                TabPage curTabPageAttachment = null;
                TabPage curTabPageAppointmentItem = null;

                m_resultTabPages.TryGetValue("tabPageMail", out curTabPageMail);
                if (curTabPageMail != null)
                    m_objBusinessLogicLayer.CheckOrUncheckedResults(curTabPageMail, m_CheckAll);

                m_resultTabPages.TryGetValue("tabPageAppointmentItem", out curTabPageAppointmentItem);
                if (curTabPageAppointmentItem != null)
                    m_objBusinessLogicLayer.CheckOrUncheckedResults(curTabPageAppointmentItem, m_CheckAll);

                m_resultTabPages.TryGetValue("tabPageAttachment", out curTabPageAttachment);
                if (curTabPageAttachment != null)
                    m_objBusinessLogicLayer.CheckOrUncheckedResults(curTabPageAttachment, m_CheckAll);
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "checkAllItem_CheckedChanged", exp);
            }
        }

        /// <summary>
        /// Public copy of the check-all logic that can be attached to other events. It reads the
        /// checkbox state and logs under the same name as the checkbox handler.
        /// </summary>
        public void checkAllMultiSelectedItem(object sender, EventArgs e)
        {
            try
            {

                if (checkAllItem.Checked)
                    m_CheckAll = true;
                else
                    m_CheckAll = false;

                TabPage curTabPageMail = null;
                TabPage curTabPageAttachment = null;
                TabPage curTabPageAppointmentItem = null;

                m_resultTabPages.TryGetValue("tabPageMail", out curTabPageMail);
                if (curTabPageMail != null)
                    m_objBusinessLogicLayer.CheckOrUncheckedResults(curTabPageMail, m_CheckAll);

                m_resultTabPages.TryGetValue("tabPageAppointmentItem", out curTabPageAppointmentItem);
                if (curTabPageAppointmentItem != null)
                    m_objBusinessLogicLayer.CheckOrUncheckedResults(curTabPageAppointmentItem, m_CheckAll);

                m_resultTabPages.TryGetValue("tabPageAttachment", out curTabPageAttachment);
                if (curTabPageAttachment != null)
                    m_objBusinessLogicLayer.CheckOrUncheckedResults(curTabPageAttachment, m_CheckAll);
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "checkAllItem_CheckedChanged", exp);
            }
        }

       
        /// <summary>
        /// Checks or unchecks the same three result tabs from the parameter instead of the
        /// checkbox. Neither m_CheckAll nor the checkbox changes.
        /// </summary>
        public void CheckUncheckAllItems(bool p_check)
        {
            TabPage curTabPageMail = null;
            TabPage curTabPageAttachment = null;
            TabPage curTabPageAppointmentItem = null;
            string functionName = "CheckUncheckAllItems";
            try
            {
                m_resultTabPages.TryGetValue("tabPageMail", out curTabPageMail);
                if (curTabPageMail != null)
                    m_objBusinessLogicLayer.CheckOrUncheckedResults(curTabPageMail, p_check);

                m_resultTabPages.TryGetValue("tabPageAttachment", out curTabPageAttachment);
                if (curTabPageAttachment != null)
                    m_objBusinessLogicLayer.CheckOrUncheckedResults(curTabPageAttachment, p_check);

                m_resultTabPages.TryGetValue("tabPageAppointmentItem", out curTabPageAppointmentItem);
                if (curTabPageAppointmentItem != null)
                    m_objBusinessLogicLayer.CheckOrUncheckedResults(curTabPageAppointmentItem, p_check);
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", functionName, exp);
            }
        }

        private void tabControl_Search_Resize(object sender, EventArgs e)
        {
            string functionName = "tabControl_Search_Resize";
            try
            {
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", functionName, exp);
            }
        }

        /// <summary>
        /// Passes the field-name request on to GetProperFieldNameEvent, or returns null when
        /// nothing is subscribed.
        /// </summary>
        private object AdvanceSearchUserControl_GetProperFieldNameEvent(object p_FieldName, object SelectedTemplate)
        {
            if (GetProperFieldNameEvent!=null)
            {
                return GetProperFieldNameEvent(p_FieldName, SelectedTemplate);
            }
            return null;
        }

        private void lblSearch_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Keeps the global conjunction combo in step with the search text. For "Regular Expression
        /// Search" the combo is left as it is.
        /// </summary>
        private void txtSearchString_TextChanged(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // The item name is compared as an exact string. A selection that is not a
                    // ComboBoxItem becomes null through "as", throws, and is swallowed by the
                    // inner catch.
                    if ((m_filterUserControl.m_ComboBx_SearchType.SelectedItem as ComboBoxItem).ItemName == "Regular Expression Search")
                    {

                    }
                    else
                    {
                        if (Combx_GlobalConjection != null)
                        {
                            // Text that is blank after trimming counts as empty, so spaces alone
                            // do not enable the conjunction.
                            if (!string.IsNullOrEmpty(txtSearchString.Text.Trim()))
                                Combx_GlobalConjection.Enabled = true;
                            else
                            {
                                // Clearing the text disables the combo and resets it to its first
                                // entry. An empty list makes SelectedIndex = 0 throw, which the
                                // inner catch swallows.
                                Combx_GlobalConjection.Enabled = false;
                                if (Combx_GlobalConjection != null)
                                    Combx_GlobalConjection.SelectedIndex = 0;
                            }
                        }
                    }
                }
                catch
                {
                    // no need for log since this is no effect if transaction completed succesfully
                }
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "txtSearchString_TextChanged", exp);
            }
        }

        private void btnStopProximitySearch_Click(object sender, EventArgs e)
        {
          
        }

        private void proximitySearch1_StartSearchClickedEvent()
        {
            StartProximitySearch();
        }

        private void proximitySearch1_Load(object sender, EventArgs e)
        {

        }

        private void proximitySearch1_StopSearchClickedEvent()
        {
            stopSearchToolStripMenuItem_Click(null, null);

        }

        /// <summary>
        /// Clears the proximity text and sets the distance to zero. Any exception is swallowed,
        /// including the one NumericUpDown throws when zero is below its Minimum.
        /// </summary>
        private void ResetProximitySearchTabs()
        {
            try
            {
                proximitySearch1.textBox_ProximityGlobalSearch.Text = "";
                proximitySearch1.numericUpDown_Distance.Value = 0;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the index status form as a modal dialog and logs any failure.
        /// </summary>
        private void toolStripButtonIndexStatus_Click(object sender, EventArgs e)
        {
            try
            {
                IndexStatusForm objIndexStatus = new IndexStatusForm();
                objIndexStatus.ShowDialog();
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "toolStripButtonIndexStatus_Click", exp);
            }
        }

        /// <summary>
        /// To perform search when pending search was triggered on BOT running
        /// </summary>
        public void PerformPendingSearch()
        {
            try
            {
                // Repeats the search for whichever search tab is selected. The general tab only
                // searches when the text is non-blank. The log line is written even when no search
                // was started.
                if (tabControl_Search.SelectedTab == tabPage_GeneralSearch)
                {
                    if (!string.IsNullOrEmpty(txtSearchString.Text.Trim()))
                    {
                        btnSearch_Click(null, null);
                    }
                }
                else if (tabControl_Search.SelectedTab == tabPage_PreDefined)
                {
                    StartPreDefinedSearch();
                }
                else if (tabControl_Search.SelectedTab == tabPage_AdvanceSearch)
                {
                    StartAdvanceSearch();
                }
                else if (tabControl_Search.SelectedTab == tabPage_Proximity)
                {
                    StartProximitySearch();
                }
                LogInfo("SearchUserControl", "PerformPendingSearch", "Search triggered after indexing completed.");
            }
            catch (Exception exp)
            {
                LogError("SearchUserControl", "PerformPendingSearch", exp);
            }
        }

        #region Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Standard designer cleanup: the components container is disposed only on explicit
            // disposal, and base cleanup always runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

    }
}
