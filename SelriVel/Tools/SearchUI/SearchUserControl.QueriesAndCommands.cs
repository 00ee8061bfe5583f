/*
 * Builds search queries from the active search tab, locks and unlocks the search panels around a
 * run, applies display options and localized text, and connects the business-logic layer's events
 * to this control. Each query-generation method starts a thread running GetFolderIDArray while the
 * tab's own sub-control builds its query. It joins that thread before m_folderIdArray and
 * m_ReaderIdArray are read into folder and reader filters. Setup starts in init(string, ...),
 * which sets MessageClass values, builds the components, creates the BusinessLogic instance,
 * subscribes to its events, then calls init() and initLocalizationStrings. Most methods catch and
 * log exceptions rather than rethrow, so callers see null, empty or default results on failure.
 * Methods that touch controls re-invoke themselves on the UI thread when called from another
 * thread.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.ComponentModel;
using SysFramework.Tools.SysMVPCommon;
using SYSLocalLibrary;
using SelriVel.UI.MailPreview;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;
using CG.Controls.Grid;
using PrinoVex.ISearch;
using System.Collections.Concurrent;
using System.IO.Compression;
using TORTEZA.MailExaminerCommon;
using SelriVel.Tools.SearchUI.UserControls;



namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl : MVPUserControlView
    {
        #region private methods

        /// <summary>
        /// Disables the panels that do not belong to the search being started. Advance disables the
        /// predefined control and both filter panels; PreDefined disables the advanced control and
        /// both filter panels; General disables both sub-controls but leaves the filter panels
        /// usable. Proximity or any other value changes nothing.
        /// </summary>
        private void DisableControlsOnStartSearch(SearchType searchType)
        {
            try
            {
                // Invoke is synchronous, so a worker thread calling this waits until the UI thread
                // has applied the changes before it continues.
                if (this.InvokeRequired)
                {
                    base.Invoke(new DisableControlsOnStartSearchDelegate(this.DisableControlsOnStartSearch), new object[] { searchType });
                }
                else
                {
                    if (searchType == SearchType.Advance)
                    {
                        if (PreDefinedSearchUserControl != null)
                        {
                            PreDefinedSearchUserControl.Enabled = false;
                        }
                        pnlFilter.Enabled = false;
                        pnlGlobalFilter.Enabled = false;
                    }
                    else if (searchType == SearchType.PreDefined)
                    {
                        if (AdvanceSearchUserControl != null)
                        {
                            AdvanceSearchUserControl.Enabled = false;
                        }
                        pnlFilter.Enabled = false;
                        pnlGlobalFilter.Enabled = false;
                    }
                    else if (searchType == SearchType.General)
                    {
                        if (PreDefinedSearchUserControl != null)
                        {
                            PreDefinedSearchUserControl.Enabled = false;
                        }
                        if (AdvanceSearchUserControl != null)
                        {
                            AdvanceSearchUserControl.Enabled = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "DisableControlsOnStartSearch", ex);
            }
        }

        /// <summary>
        /// Re-enables every panel and sub-control whatever search type was started, so it undoes
        /// any branch of DisableControlsOnStartSearch. It also marshals to the UI thread when
        /// needed.
        /// </summary>
        private void EnableControlsOnStopSearch()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    base.Invoke(new NoParamDelegate(this.EnableControlsOnStopSearch));
                }
                else
                {
                    if (PreDefinedSearchUserControl != null)
                    {
                        PreDefinedSearchUserControl.Enabled = true;
                    }
                    pnlFilter.Enabled = true;
                    pnlGlobalFilter.Enabled = true;
                    if (AdvanceSearchUserControl != null)
                    {
                        AdvanceSearchUserControl.Enabled = true;
                    }
                    pnlFilter.Enabled = true;
                    pnlGlobalFilter.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "EnableControlsOnStopSearch", ex);
            }
        }


        /// <summary>
        /// Runs on the BackgroundWorker's thread, not the UI thread. Clearing the saved-result name
        /// first means the stopped run is no longer tied to a previously opened saved result.
        /// </summary>
        private void m_AdvanceSearchBackGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                this.m_savedResult_name = string.Empty;
                this.StopSearch(false);
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "m_AdvanceSearchBackGroundWorker_DoWork", ex);
            }
        }




        /// <summary>
        /// Returns the advanced control's list of query entries, or null when that control is
        /// missing or generation throws. Folder and reader filters are not added here; the
        /// ArrayList overload of AddFolderAndReaderFiltersToFiltersList below does that for each
        /// entry of such a list.
        /// </summary>
        private ArrayList GenerateQueryBuilderForAdvanceSearch(out List<string> RegexFieldNames)
        {
            ArrayList alAdvanceSearchDetails = null;
            // The out parameter is assigned before the try, so it has a defined null value even
            // when the advanced control is missing or an exception is caught.
            RegexFieldNames = null;
            try
            {
                LogInfo("SearchUserControl", "GenerateQueryBuilderForAdvanceSearch", "Start");

                // The folder-ID lookup runs on its own thread, in parallel with the sub-control's
                // query generation, to shorten the wait before the search starts.
                Thread FolderIDThread = new Thread(GetFolderIDArray);
                FolderIDThread.Name = "ThreadGetFolderId";
                FolderIDThread.Start();

                if (AdvanceSearchUserControl != null)
                {
                    alAdvanceSearchDetails = AdvanceSearchUserControl.GenerateQueryBuilderClass(out RegexFieldNames);
                }
                // Join waits until the folder-ID thread finishes. If GenerateQueryBuilderClass
                // throws, this join is skipped and the thread can still be running when the method
                // returns.
                if (FolderIDThread.IsAlive)
                {
                    FolderIDThread.Join();
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "GenerateQueryBuilderForAdvanceSearch", ex);
            }
            return alAdvanceSearchDetails;
        }

        /// <summary>
        /// Returns the predefined control's query builder with folder, reader and filter criteria
        /// added. It returns null when the control is missing or generation throws.
        /// </summary>
        private QueryBuilderClass GenerateQueryBuilderForPreDefinedSearch()
        {
            QueryBuilderClass objQueryBuilder = null;
            try
            {
                LogInfo("SearchUserControl", "GenerateQueryBuilderForPreDefinedSearch", "Start");
                Thread FolderIDThread = new Thread(GetFolderIDArray);
                FolderIDThread.Name = "ThreadGetFolderId";
                FolderIDThread.Start();
                if (PreDefinedSearchUserControl != null)
                {
                    objQueryBuilder = PreDefinedSearchUserControl.GenerateQueryBuilderClass();
                }
                // This join must come before AddFolderAndReaderFiltersToFiltersList, which reads
                // m_folderIdArray as filled in by the folder-ID thread.
                if (FolderIDThread.IsAlive)
                {
                    FolderIDThread.Join();
                }
                // Folder and reader filters, and the item types' fields the global filter is
                // searched in (attachments, calendar items), are added here because the query
                // builder from the predefined control does not include them.
                if (objQueryBuilder != null)
                {
                    objQueryBuilder.AddFolderAndReaderFiltersToFiltersList(m_folderIdArray, m_ReaderIdArray);
                    // If m_filterUserControl is null, this line throws and the exception is
                    // logged. The builder is still returned, with folder and reader filters but
                    // without the criteria dictionary.
                    objQueryBuilder.m_FilterCriteriaMainDictionary = m_filterUserControl.m_FilterCriteriaMainDictionary;
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "GenerateQueryBuilderForPreDefinedSearch", ex);
            }
            return objQueryBuilder;
        }

        /// <summary>
        /// Follows the same steps as the predefined version, but asks proximitySearch1 for the
        /// builder. The result is null when proximitySearch1 is missing or generation throws.
        /// </summary>
        private QueryBuilderClass GenerateQueryBuilderForProximitySearch()
        {
            QueryBuilderClass objQueryBuilder = null;
            try
            {
                LogInfo("SearchUserControl", "GenerateQueryBuilderForProximitySearch", "Start");
                Thread FolderIDThread = new Thread(GetFolderIDArray);
                FolderIDThread.Name = "ThreadGetFolderId";
                FolderIDThread.Start();
                if (proximitySearch1 != null)
                {
                    objQueryBuilder = proximitySearch1.GenerateQueryBuilderClass();
                }
                if (FolderIDThread.IsAlive)
                {
                    FolderIDThread.Join();
                }
                // Folder filters are added only after the join above, so m_folderIdArray holds the
                // result of this run's lookup.
                if (objQueryBuilder != null)
                {
                    objQueryBuilder.AddFolderAndReaderFiltersToFiltersList(m_folderIdArray, m_ReaderIdArray);
                    objQueryBuilder.m_FilterCriteriaMainDictionary = m_filterUserControl.m_FilterCriteriaMainDictionary;
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "GenerateQueryBuilderForProximitySearch", ex);
            }
            return objQueryBuilder;
        }

        /// <summary>
        /// Adds the given folder IDs and the current m_ReaderIdArray to each query builder in the
        /// list, modifying the entries in place. Each entry must be a QueryDetails whose
        /// objQueryBuilder is a QueryBuilderClass. A null or empty list does nothing.
        /// </summary>
        private void AddFolderAndReaderFiltersToFiltersList
            (ref ArrayList QueryBuilders, List<object> p_folderIdArray)
        {
            try
            {
                if (QueryBuilders != null && QueryBuilders.Count > 0)
                {
                    for (int iCount = 0; iCount < QueryBuilders.Count; iCount++)
                    {
                        // The per-entry try means a bad entry is logged and skipped, and the loop
                        // goes on. For example, with three entries where the second holds the
                        // wrong builder type, the first and third still get their filters.
                        try
                        {
                            (((QueryDetails)QueryBuilders[iCount]).objQueryBuilder as QueryBuilderClass).
                                AddFolderAndReaderFiltersToFiltersList(p_folderIdArray, m_ReaderIdArray);
                        }
                        catch (Exception ex)
                        {
                            LogError("SearchUserControl", "AddFolderAndReaderFiltersToFiltersList", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "AddFolderAndReaderFiltersToFiltersList", ex);
            }
            finally
            {
                // This assignment clears only the local parameter. The caller's list is left as it
                // was.
                p_folderIdArray = null;
            }
        }


        /// <summary>
        /// Maps each display-option flag to a toolbar item's visibility. If the options object is
        /// null, the first access throws and is logged, and every visibility stays unchanged.
        /// </summary>
        private void setDisplayOptions(SearchUserControlDisplayOptions searchUserControlDisplayOptions)
        {
            try
            {
                #region OpenSavedSearchResult
                if (searchUserControlDisplayOptions.btnOpenSearchSavedResult)
                    this.btnOpenSavedSearchResults.Visible = true;
                else
                    this.btnOpenSavedSearchResults.Visible = false;
                #endregion /*OpenSavedSearchResult*/

                #region Save Search Results
                if (searchUserControlDisplayOptions.btnSaveSearchResult)
                    this.btnSaveSearchResult.Visible = true;
                else
                    this.btnSaveSearchResult.Visible = false;
                #endregion /*Save Search Results*/

                #region Close Search Results
                if (searchUserControlDisplayOptions.btnCloseSearchResult)
                    this.btnCloseSearchResults.Visible = true;
                else
                    this.btnCloseSearchResults.Visible = false;
                #endregion /*Close Search Results*/

                #region AutoPreview
                // The auto-preview, look-for and add-keyword buttons are each shown or hidden
                // together with their separator, so no separator is left standing alone in the
                // toolbar.
                if (searchUserControlDisplayOptions.btnAutoPreview)
                {
                    this.toolStripSeparator2.Visible = true;
                    this.toolStripButtonAutoPreview.Visible = true;
                }
                else
                {
                    this.toolStripSeparator2.Visible = false;
                    this.toolStripButtonAutoPreview.Visible = false;
                }
                #endregion /*AutoPreview*/

                #region Look For
                if (searchUserControlDisplayOptions.btnLookFor)
                {
                    this.toolStripSeparator3.Visible = true;
                    this.toolStripButtonSearchSettings.Visible = true;
                }
                else
                {
                    this.toolStripSeparator3.Visible = false;
                    this.toolStripButtonSearchSettings.Visible = false;
                }
                #endregion /*Look For*/

                #region Add Keywords
                if (searchUserControlDisplayOptions.btnAddKeywords)
                {
                    this.toolStripSeparator4.Visible = true;
                    this.toolStripBtn_AddKeywords.Visible = true;
                }
                else
                {
                    this.toolStripSeparator4.Visible = false;
                    this.toolStripBtn_AddKeywords.Visible = false;
                }
                #endregion /*Add Keywords*/

                #region Remove Duplicates
                // This flag is stored on MessageClass rather than on a control here, so it only
                // takes effect where MessageClass.ShowRemoveDuplicatesButton is read.
                if (searchUserControlDisplayOptions.btnRemoveDuplicates)
                    MessageClass.ShowRemoveDuplicatesButton = true;
                else
                    MessageClass.ShowRemoveDuplicatesButton = false;
                #endregion /*Remove Duplicates*/
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "setDisplayOptions", ex);
            }
        }

        /// <summary>
        /// Hides the filter area by collapsing row 3 (pnlFilter) of the left layout panel to zero
        /// height. Passing true does nothing; the row is never restored here. Any exception, such
        /// as a layout with fewer rows, is silently ignored.
        /// </summary>
        private void visibleFilterControl(bool p)
        {
            try
            {
                if (!p)
                {
                    this.tableLayoutLeftPanel.RowStyles[3].Height = (float)0;
                }
            }
            catch (Exception) { }
        }
        #endregion


        #region Public methods

        /// <summary>
        /// Get Property value from TreeListView based TagValue.
        /// </summary>
        /// <param name="TagValue">Value with which Tag property is match.</param>
        /// <param name="ColumnName">Column name of TreeListView.</param>
        /// <returns>return column value.</returns>
        public object GetCellValue(object TagValue, string ColumnName)
        {
            // Asks each result tab's grid for the cell in turn, and stops once a grid reports
            // through blnGridChecked that it handled the tag. Say pages 0, 1 and 2 hold grids and
            // the tag matches in page 1: the loop breaks at page 2 without querying it, and
            // returns page 1's value. If no grid matches, the value comes from the last grid
            // queried.
            string strFunctionName = "GetCellValue";
            object objReturn = null;
            bool blnGridChecked = false;
            try
            {
                if (this.CustomTabSearchResult != null && CustomTabSearchResult.TabPages.Count > 0)
                {
                    for (int i = 0; i < this.CustomTabSearchResult.TabPages.Count; i++)
                    {
                        if (CustomTabSearchResult.TabPages[i].Controls.Count > 0)
                        {
                            // The flag is tested before the next grid is queried, so a match in
                            // the last page ends the loop naturally without a break.
                            if (blnGridChecked)
                            {
                                break;
                            }
                            // Only the first control of each page is used, and the cast expects a
                            // TreeListViewForResults. Any other control type throws, which ends
                            // the search; the value found so far is still returned.
                            Control ctrlResult = CustomTabSearchResult.TabPages[i].Controls[0];
                            TreeListViewForResults treeListMsg = (TreeListViewForResults)ctrlResult;
                            objReturn = treeListMsg.GetCellValue(TagValue, ColumnName, out blnGridChecked);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", strFunctionName, ex);
            }
            finally
            {
                TagValue = null;
                ColumnName = null;
                strFunctionName = null;
            }
            return objReturn;
        }

        /// <summary>
        /// Set particular TreeListView cell value.
        /// </summary>
        /// <param name="TagValue">TagValue to match.</param>
        /// <param name="ColumnName">Columnname in which value need to change.</param>
        /// <param name="ColumnValue">Value to changes</param>
        public void SetCellValue(object TagValue, string ColumnName, object ColumnValue)
        {
            // Unlike GetCellValue, this visits every result page without stopping. A tag that
            // appears in several grids is updated in each one. A first control that is not a
            // TreeListViewForResults throws, and the remaining pages are skipped.
            try
            {
                if (this.CustomTabSearchResult != null && CustomTabSearchResult.TabPages.Count > 0)
                {
                    for (int i = 0; i < this.CustomTabSearchResult.TabPages.Count; i++)
                    {
                        if (CustomTabSearchResult.TabPages[i].Controls.Count > 0)
                        {
                            Control ctrlResult = CustomTabSearchResult.TabPages[i].Controls[0];
                            TreeListViewForResults treeListMsg = (TreeListViewForResults)ctrlResult;
                            treeListMsg.SetCellValue(TagValue, ColumnName, ColumnValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "SetCellValue", ex);
            }
        }

        /// <summary>
        /// Check if Simple Search Results is available.
        /// </summary>
        /// <returns>Return true if avaiable.</returns>
        public bool CheckIfSearchResultsArePresent()
        {
            // Returns true as soon as at least one result tab page exists, even if that page shows
            // no rows. It returns false when there is no tab control, no pages, or an exception.
            bool blnReturn = false;
            try
            {
                if (this.CustomTabSearchResult != null && CustomTabSearchResult.TabPages.Count > 0)
                {
                    blnReturn = true;
                }
                else
                {
                    blnReturn = false;
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "CheckIfSearchResultsArePresent", ex);
            }
            return blnReturn;
        }
        #endregion /*Public methods*/


        #region Localization
        /// <summary>
        /// Relabels this control, its sub-controls, preview tabs and result pages in the selected
        /// language. Passing false for p_bLangChanged returns at once and changes nothing, so
        /// callers that need the labels applied must pass true.
        /// </summary>
        public void initLocalizationStrings(string m_strSelectedLang, bool p_bLangChanged)
        {
            try
            {
                if (!p_bLangChanged)
                    return;

                // The language is stored first because the preview tab controls and result lists
                // below are given MessageClass.SELECTED_LANGUAGE, not the parameter.
                MessageClass.SELECTED_LANGUAGE = m_strSelectedLang;
                MessageClass.m_objToolTip = this.toolTip;

                this.lblSearch.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_SEARCH");
                this.lblResult.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_RESULT");
                this.lblFoundItems_.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_FOUNDITEMS");
                this.lblLoadingResultCount.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_LOADING");
                this.lblProcessing.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_PROCESSING");
                this.lblNoResult.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_NORESULTFOUND");
                this.tabPage_GeneralSearch.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TABCONTROL_GENERAL_SEARCH");
                this.tabPage_AdvanceSearch.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TABCONTROL_ADVANCE_SEARCH");
                this.tabPage_PreDefined.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TABCONTROL_PREDEFINED_SEARCH");
                this.tabPage_Proximity.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TABCONTROL_PROXIMITY_SEARCH");
                this.btnOpenSavedSearchResults.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_OPENSAVESEARCHRESULT");
                this.btnSaveSearchResult.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_SAVESEARCHRESULT");
                this.checkAllItem.Text = ResourceFetcher.GetString("CHECKBOX_SELECT_ALL");

                // The cast assumes the button's Tag holds an enumOnOffState. If it does not, the
                // exception skips every label set after this line.
                setState_toolStripButtonAutoPreview((enumOnOffState)this.toolStripButtonAutoPreview.Tag);

                this.btnCloseSearchResults.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_CLOSESEARCHRESULT");
                this.toolStripButtonSearchSettings.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_LOOKFOR");
                this.toolStripBtn_AddKeywords.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_ADD_KEYWORD");
                // Tag is typed object, so == compares references. The expand or minimize tooltip
                // is set only when Tag holds the very MessageClass object, as init() assigns; an
                // equal but separate value matches neither branch.
                if (this.btnExpandQueryBuilder.Tag == MessageClass.m_expandQueryBuilder)
                {
                    this.toolTip.SetToolTip(this.btnExpandQueryBuilder, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_EXPANDQUERYBUILDER"));
                }
                else if (this.btnExpandQueryBuilder.Tag == MessageClass.m_minimizeQueryBuilder)
                {
                    this.toolTip.SetToolTip(this.btnExpandQueryBuilder, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_MINMIZEQUERYBUILDER"));
                }
                this.toolTip.SetToolTip(this.btnSearch, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_STARTSEARCH"));
                this.startSearchToolStripMenuItem.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLSTRIPBUTTON_SEARCH");
                this.stopSearchToolStripMenuItem.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLSTRIPMENUITEM_STOPSEARCH");
                this.closeSearchResultsToolStripMenuItem.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLSTRIPMENUITEM_CLOSESEARCHRESULT");
                this.openSavedSearchResultsToolStripMenuItem.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLSTRIPMENUITEM_OPENSAVERESULT");
                this.saveSearchResultToolStripMenuItem.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_SAVESEARCHRESULT");

                // WinForms does not allow Items to be modified while DataSource is set, so
                // DataSource is cleared before Items.Clear and assigned again afterwards.
                this.Combx_GlobalConjection.DataSource = null;
                this.Combx_GlobalConjection.Items.Clear();
                this.Combx_GlobalConjection.DataSource = this.m_filterUserControl.GetConjunctionList();



                if (m_filterUserControl != null)
                {
                    m_filterUserControl.initLocalizationStrings();
                }
                if (this.m_MailPreviewTabControl != null)
                    ((SysPreviewTabControl)this.m_MailPreviewTabControl).OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);

                if (this.m_CalendarPreviewTabControl != null)
                    ((SysPreviewTabControl)this.m_CalendarPreviewTabControl).OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);

                if (this.m_AttachmentPreviewTabControl != null)
                    ((SysPreviewTabControl)this.m_AttachmentPreviewTabControl).OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);

                if (this.m_ContactPreviewTabControl != null)
                    ((SysPreviewTabControl)this.m_ContactPreviewTabControl).OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);


                // Each result page's title is rebuilt from its name with the tabPage prefix
                // removed. For example, a page named "tabPageMail" becomes the key "Mail" for
                // GetTabPageText.
                if (this.m_resultTabPages != null && this.m_resultTabPages.Count > 0)
                {
                    foreach (TabPage tpResult in this.m_resultTabPages.Values)
                    {
                        // The nested empty catches let one failing page or control be skipped
                        // while the rest are still relabeled.
                        try
                        {
                            tpResult.Text = GetTabPageText(tpResult.Name.Replace(ControlNames.tabPage.ToString(), ""));

                            foreach (Control ctrl in tpResult.Controls)
                            {
                                try
                                {
                                    if (ctrl is ListViewForResults)
                                    {
                                        ((ctrl) as ListViewForResults).OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
                                    }
                                }
                                catch { }
                            }
                        }
                        catch { }
                    }
                }

                // The search sub-controls relabel themselves. Each one is skipped when it was
                // never created.
                if (this.AdvanceSearchUserControl != null)
                {
                    AdvanceSearchUserControl.ChangeLanguage();
                }
                if (this.PreDefinedSearchUserControl != null)
                {
                    PreDefinedSearchUserControl.ChangeLanguage();
                }
                if (this.proximitySearch1 != null)
                {
                    proximitySearch1.InitializeLocalStrings();
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "initLocalizationStrings", ex);
            }
        }

        /// <summary>
        /// Returns true when the directory already exists or has been created. It returns false
        /// only when an exception is thrown, for example by CreateDirectory on a null path, an
        /// invalid path or a denied location.
        /// </summary>
        public bool CreateFolderForPreView(string Path)
        {
            try
            {
                if (!Directory.Exists(Path))
                {
                    Directory.CreateDirectory(Path);
                    return true;
                }
            }
            catch (Exception ex)
            { return false; }
            return true;
        }

        /// <summary>
        /// Order matters here. The language and resource manager go on MessageClass before
        /// InitializeComponent; the BusinessLogic instance exists before its events are subscribed;
        /// and the filter control is added before init() and the localization call, which both read
        /// it.
        /// </summary>
        private void init(string p_Index_XMLFileName, string p_GridViewHeaders_XMLFileName, string p_savedResultFileName, ClassResourceManager p_objLocalLibrary, string p_strSelectedLang)
        {
            try
            {
                MessageClass.SELECTED_LANGUAGE = p_strSelectedLang;
                MessageClass.m_objLocalLibrary = p_objLocalLibrary;

                InitializeComponent();
                MessageClass.str_DestinationPath = AppStoragePath;
                // log4net is configured from the application's configuration file before the
                // header lines below are written.
                log4net.Config.XmlConfigurator.Configure();

                try
                {
                    // A missing or empty DateTimeFormat setting keeps MessageClass's existing
                    // format, and any error while reading the configuration is ignored.
                    var DatetimeFormat = System.Configuration.ConfigurationSettings.AppSettings["DateTimeFormat"];
                    if (!string.IsNullOrEmpty(DatetimeFormat))
                        MessageClass.DateTimeFormat = DatetimeFormat;
                }
                catch
                { }

                // The header lines are written only when a log object already exists on
                // MessageClass.
                if (MessageClass.m_objLogFile != null)
                {
                    MessageClass.m_objLogFile.Info("=======================================================");
                    MessageClass.m_objLogFile.Info("Machine Name:" + Environment.MachineName);
                    MessageClass.m_objLogFile.Info("Date Of Execution:" + System.DateTime.Now.ToString());
                    MessageClass.m_objLogFile.Info("Search UI Instance Created.");
                }

                //Set The Filter Customized XML File.
                if (!string.IsNullOrEmpty(p_Index_XMLFileName))
                    MessageClass.m_FiltersXMLFileName = p_Index_XMLFileName;

                //Set The GridView Customized XML File.
                if (!string.IsNullOrEmpty(p_GridViewHeaders_XMLFileName))
                    MessageClass.m_gridViewHeadersXMLFileName = p_GridViewHeaders_XMLFileName;

                MessageClass.SELECTED_LANGUAGE = p_strSelectedLang;

                this.setState_toolStripButtonAutoPreview(enumOnOffState.ON);

                SetDefaultColors();

                // An empty or null saved-result file name creates the default BusinessLogic.
                // Otherwise the name is passed to its constructor.
                if (string.IsNullOrEmpty(p_savedResultFileName))
                {
                    m_objBusinessLogicLayer = new BusinessLogic();
                }
                else
                {
                    m_objBusinessLogicLayer = new BusinessLogic(p_savedResultFileName);
                }

                RegisterBusinessLogicEvents();

                //Intialize the FilterControl.
                AddFilterUserControl(null, null);
                init();

                // Passing true forces the full relabeling, because initLocalizationStrings does
                // nothing when its second argument is false.
                initLocalizationStrings(MessageClass.SELECTED_LANGUAGE, true);
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "init", ex);
            }
        }

        /// <summary>
        /// Sets the first UI state: the query builder starts in its minimized state, and the save
        /// and auto-preview buttons start disabled. It then subscribes the child controls' events.
        /// </summary>
        private void init()
        {
            try
            {
                this.Name = "SearchUserControl";
                this.btnExpandQueryBuilder.Tag = MessageClass.m_minimizeQueryBuilder;
                // The Tag is set before displayQueryBuilder because its string form selects the
                // layout, and initLocalizationStrings later compares the same Tag to choose the
                // tooltip.
                displayQueryBuilder(this.btnExpandQueryBuilder.Tag.ToString());
                this.txtSearchString.Focus();
                this.btnSaveSearchResult.Enabled = false;

                this.toolStripButtonAutoPreview.Enabled = false;

                /*Register controls events here.*/
                this.RegisterControlEvents(this.Controls);
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "init", ex);
            }
        }



        /// <summary>
        /// Subscribes this control's handlers to every BusinessLogic event it uses. Call it only
        /// once for each BusinessLogic instance, because a second += would make each handler run
        /// twice.
        /// </summary>
        private void RegisterBusinessLogicEvents()
        {
            try
            {
                m_objBusinessLogicLayer.OnSearchClick += new BusinessLogic.StartSearchButtonClick(StartSearch_Click);
                m_objBusinessLogicLayer.OnLoadFilters += new BusinessLogic.LoadFilters(LoadFilters);
                m_objBusinessLogicLayer.LoadAdvanceSearchFiltersEvent += new BusinessLogic.LoadAdvanceSearchFiltersDelegate(m_objBusinessLogicLayer_LoadAdvanceSearchFiltersEvent);
                m_objBusinessLogicLayer.LoadPreDefinedSearchFiltersEvent += new BusinessLogic.LoadPreDefinedSearchFiltersDelegate(m_objBusinessLogicLayer_LoadPreDefinedSearchFiltersEvent);
                m_objBusinessLogicLayer.GetDynamicFilterDetailsEvent += new BusinessLogic.GetDynamicFilterDetailsDelegate(m_objBusinessLogicLayer_GetDynamicFilterDetailsEvent);
                m_objBusinessLogicLayer.OnShowDataTableProcessing += new BusinessLogic.ShowDataTableProcessing(BusinessLogic_OnShowProcessing);
                m_objBusinessLogicLayer.OnHideDataTableProcessing += new BusinessLogic.HideDataTableProcessing(BusinessLogic_OnHideProcessing);
                m_objBusinessLogicLayer.OnEnableResultSet += new BusinessLogic.delegate_enableResultSet(EnableResultSet);
                m_objBusinessLogicLayer.OnDataTableUpdated += new BusinessLogic.DataTableUpdated(DataTableUpdated);
                m_objBusinessLogicLayer.OnStopSearchEngine += new BusinessLogic.StopSearchEngine(BusinessLogicLayer_OnStopSearchEngine);
                m_objBusinessLogicLayer.GetPreDefinedFilterDetailsEvent += new BusinessLogic.GetPreDefinedFilterDetailsDelegate(m_objBusinessLogicLayer_GetPreDefinedFilterDetailsEvent);
                m_objBusinessLogicLayer.GetActualFieldNameEvent += new BusinessLogic.GetActualFieldNameDelegate(m_objBusinessLogicLayer_GetActualFieldNameEvent);
                m_objBusinessLogicLayer.ShowOrHideTopCheckBoxEvent += new BusinessLogic.ShowOrHideTopCheckBoxDelegate(m_objBusinessLogicLayer_ShowOrHideTopCheckBoxEvent);
                m_objBusinessLogicLayer.GetRegexColNamesForAdvanceSearchEvent += new BusinessLogic.GetRegexColNamesForAdvanceSearchDelegate(m_objBusinessLogicLayer_GetRegexColNamesForAdvanceSearchEvent);
                m_objBusinessLogicLayer.SetRegexColNamesOnOpenSearchResultsForAdvanceSearchEvent += new BusinessLogic.SetRegexColNamesOnOpenSearchResultsForAdvanceSearchDelegate(m_objBusinessLogicLayer_SetRegexColNamesOnOpenSearchResultsForAdvanceSearchEvent);
                m_objBusinessLogicLayer.GetRegexTemplateObjectEvent += new BusinessLogic.GetRegexTemplateObjectDelegate(m_objBusinessLogicLayer_GetRegexTemplateObjectEvent);

                m_objBusinessLogicLayer.OnGetSearchResults += new BusinessLogic.OnGetSearchResultsDelegate(m_objBusinessLogicLayer_OnGetSearchResults);
                m_objBusinessLogicLayer.StartSearchEvent += new BusinessLogic.StartSearchDelegate(m_objBusinessLogicLayer_StartSearchEvent);
                m_objBusinessLogicLayer.OnGetHighlightedTokenEvent += new BusinessLogic.GetHighlightedToken(
                    m_objBusinessLogicLayer_GetHighlightedTokenEvent);

                RegisterBusinessLogicEvents(true);
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "RegisterBusinessLogicEvents", ex);
            }
        }

        /// <summary>
        /// Starts the search that BusinessLogic asks for. General goes through the search button's
        /// click handler with null sender and arguments, so that handler has to accept nulls. Any
        /// SearchType not listed here is ignored.
        /// </summary>
        private void m_objBusinessLogicLayer_StartSearchEvent(SearchType p_SearchType)
        {
            if (p_SearchType == SearchType.General)
            {
                this.btnSearch_Click(null, null);
            }
            else if (p_SearchType == SearchType.PreDefined)
            {
                StartPreDefinedSearch();
            }
            else if (p_SearchType == SearchType.Advance)
            {
                StartAdvanceSearch();
            }
            else if (p_SearchType == SearchType.Proximity)
            {
                StartProximitySearch();
            }
        }

        private string m_objBusinessLogicLayer_GetHighlightedTokenEvent(string p_body, ISearch.MessagingItemType p_MessagingItemType)
        {
            // OnGetHighlightedTokenEvent is invoked without a null check, so a subscriber must be
            // attached before BusinessLogic asks for highlighting.
            return OnGetHighlightedTokenEvent.Invoke(p_body, p_MessagingItemType);
        }


        /// <summary>
        /// Passes the request to this control's own OnGetSearchResults subscriber. With no
        /// subscriber, the thrown exception is caught and logged, so BusinessLogic gets null both
        /// when nobody subscribes and when the subscriber throws.
        /// </summary>
        private System.Collections.Generic.List<ISearch.Result> m_objBusinessLogicLayer_OnGetSearchResults(GetResultsParams objGetResultsParams)
        {
            try
            {
                if (OnGetSearchResults != null)
                {
                    return OnGetSearchResults.Invoke(objGetResultsParams);
                }
                else { throw new Exception("event OnGetSearchResults is not registered."); }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "m_objBusinessLogicLayer_OnGetSearchResults", ex);
            }
            return null;
        }

        /// <summary>
        /// Falls back to RegularExpressionTemplate.Research when no subscriber is attached, so
        /// BusinessLogic always receives a template value.
        /// </summary>
        private RegularExpressionTemplate m_objBusinessLogicLayer_GetRegexTemplateObjectEvent(string RegexTemplate)
        {
            if (GetRegexTemplateObjectEvent != null)
            {
                return GetRegexTemplateObjectEvent.Invoke(RegexTemplate);
            }
            return RegularExpressionTemplate.Research;
        }

        /// <summary>
        /// Passes the regex column names stored with a saved advanced search back to the advanced
        /// control. Nothing happens when that control is missing.
        /// </summary>
        private void m_objBusinessLogicLayer_SetRegexColNamesOnOpenSearchResultsForAdvanceSearchEvent(List<string> RegexFieldNames)
        {
            string strFunctionName = "m_objBusinessLogicLayer_SetRegexColNamesOnOpenSearchResultsForAdvanceSearchEvent";
            try
            {
                if (AdvanceSearchUserControl != null)
                {
                    AdvanceSearchUserControl.SetRegexColNames(RegexFieldNames);
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", strFunctionName, ex);
            }
            finally
            {
                RegexFieldNames = null;
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when there is no advanced control, so callers must
        /// check for null.
        /// </summary>
        private List<string> m_objBusinessLogicLayer_GetRegexColNamesForAdvanceSearchEvent()
        {
            if (AdvanceSearchUserControl != null)
            {
                return AdvanceSearchUserControl.GetRegexFieldNames();
            }
            else
            {
                return null;
            }
        }

        private void m_objBusinessLogicLayer_ShowOrHideTopCheckBoxEvent(bool Visible)
        {
            this.ShowOrHideTopCheckBox(Visible);
        }

        /// <summary>
        /// Returns null when nothing subscribes to GetOriginalFieldNameEvent, so the caller must
        /// handle a missing mapping.
        /// </summary>
        private string m_objBusinessLogicLayer_GetActualFieldNameEvent(string FieldName)
        {
            if (GetOriginalFieldNameEvent != null)
            {
                return GetOriginalFieldNameEvent.Invoke(FieldName);
            }
            return null;
        }

        /// <summary>
        /// Restores a saved predefined search: it selects the tab, loads the filters, queues folder
        /// selection on the thread pool, then marks the state as Saved. Folder selection runs
        /// asynchronously and may finish after this method returns. Unlike the advanced
        /// counterpart, this handler has no try/catch, so exceptions reach the caller.
        /// </summary>
        private void m_objBusinessLogicLayer_LoadPreDefinedSearchFiltersEvent(string SavedResultName, List<ISearch.Filter> FolderFilters, ArrayList FilterDetails)
        {
            this.SelectSearchTab(tabPage_PreDefined);
            this.LoadSavedFilters(FilterDetails, SearchType.PreDefined);
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.RaiseEventToSelectFolders), FolderFilters);
            this.m_searchState = enumSearchState.Saved;
            this.m_savedResult_name = SavedResultName;
        }

        /// <summary>
        /// Builds a one-element list from the predefined control's filter details, with FolderIDs
        /// converted from the current m_folderIdArray and m_ReaderIdArray. These arrays come from
        /// the most recent GetFolderIDArray run.
        /// </summary>
        private ArrayList m_objBusinessLogicLayer_GetPreDefinedFilterDetailsEvent()
        {
            ArrayList alFilterDetails = new ArrayList();
            PreDefinedSearch.PreDefinedFilterDetails objPreDefinedFilterDetails = null;
            // A fresh builder is used only to convert the folder and reader ID arrays into
            // m_FolderFilters. Nothing else is kept from it.
            QueryBuilderClass builder = new QueryBuilderClass();
            try
            {
                if (PreDefinedSearchUserControl != null)
                {
                    objPreDefinedFilterDetails = PreDefinedSearchUserControl.GetPreDefinedFilterDetails();
                    if (objPreDefinedFilterDetails != null)
                    {
                        builder.AddFolderAndReaderFiltersToFiltersList(this.m_folderIdArray, m_ReaderIdArray);
                        objPreDefinedFilterDetails.FolderIDs = builder.m_FolderFilters;
                    }
                    // When the details are null, a null element is still added. The list is empty
                    // only when the predefined control is missing or an exception occurs before
                    // this line; such exceptions are not logged.
                    alFilterDetails.Add(objPreDefinedFilterDetails);
                }
            }
            catch (Exception ex)
            {
                objPreDefinedFilterDetails = null;
            }
            finally
            {
                objPreDefinedFilterDetails = null;
                builder = null;
            }
            return alFilterDetails;
        }

        /// <summary>
        /// Returns the advanced control's filter details. Only the first entry receives folder
        /// filters built from the current folder and reader ID arrays. The result is null when the
        /// control is missing or an exception is logged.
        /// </summary>
        private ArrayList m_objBusinessLogicLayer_GetDynamicFilterDetailsEvent()
        {
            ArrayList alAdvanceSearchDetails = null;
            QueryBuilderClass builder = new QueryBuilderClass();
            try
            {
                if (AdvanceSearchUserControl != null)
                {
                    alAdvanceSearchDetails = AdvanceSearchUserControl.GetDynamicFilterDetails();
                    if (alAdvanceSearchDetails != null && alAdvanceSearchDetails.Count > 0)
                    {
                        AdvanceSearch.DynamicFilterDetails obj;
                        obj = (AdvanceSearch.DynamicFilterDetails)alAdvanceSearchDetails[0];
                        builder.AddFolderAndReaderFiltersToFiltersList(this.m_folderIdArray, m_ReaderIdArray);
                        obj.FolderFilters = builder.m_FolderFilters;
                        // Writing obj back matters if DynamicFilterDetails is a value type,
                        // because the cast above would then produce a copy and the folder filters
                        // would otherwise be lost.
                        alAdvanceSearchDetails[0] = obj;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "m_objBusinessLogicLayer_GetDynamicFilterDetailsEvent", ex);
            }
            finally
            {
                builder = null;
            }
            return alAdvanceSearchDetails;
        }

        /// <summary>
        /// Mirrors the predefined loader for the advanced tab. Here any exception is caught and
        /// logged, and the state and saved-result name are left unchanged if it happens before they
        /// are set.
        /// </summary>
        private void m_objBusinessLogicLayer_LoadAdvanceSearchFiltersEvent(string SavedResultName, List<ISearch.Filter> FolderFilters, ArrayList FilterDetails)
        {
            try
            {
                SelectSearchTab(tabPage_AdvanceSearch);
                LoadSavedFilters(FilterDetails, SearchType.Advance);
                // Folder selection is queued on the thread pool, so it runs apart from this call
                // and can finish after the state below has been set.
                ThreadPool.QueueUserWorkItem(new WaitCallback(RaiseEventToSelectFolders), FolderFilters);
                this.m_searchState = enumSearchState.Saved;
                this.m_savedResult_name = SavedResultName;
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "m_objBusinessLogicLayer_LoadAdvanceSearchFiltersEvent", ex);
            }
        }



        /// <summary>
        /// Gives the saved filters to the sub-control that matches the search type. General,
        /// Proximity and any other type are ignored, and so is a missing sub-control.
        /// </summary>
        private void LoadSavedFilters(ArrayList Filters, SearchType p_SearchType)
        {
            try
            {
                if (p_SearchType == SearchType.Advance)
                {
                    if (AdvanceSearchUserControl != null)
                    {
                        AdvanceSearchUserControl.LoadGivenFilters(Filters);
                    }
                }
                else if (p_SearchType == SearchType.PreDefined)
                {
                    if (PreDefinedSearchUserControl != null)
                    {
                        PreDefinedSearchUserControl.LoadGivenFilters(Filters);
                    }
                }

            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "LoadSavedFilters", ex);
            }
        }

        /// <summary>
        /// Switches the visible search tab. Calls from other threads, such as the BusinessLogic
        /// event handlers above, are marshaled synchronously to the UI thread.
        /// </summary>
        private void SelectSearchTab(TabPage p_TabPage)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    base.Invoke(new SelectSearchTabDelegate(this.SelectSearchTab), new object[] { p_TabPage });
                }
                else
                {
                    this.tabControl_Search.SelectedTab = p_TabPage;
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "SelectSearchTab", ex);
            }
        }

        #endregion /*Localization*/
    }
}
