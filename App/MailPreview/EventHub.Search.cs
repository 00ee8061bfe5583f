/*
 * Runs message searches for the mail preview. A constructor builds the per-item-type visibility
 * dictionary and may restore saved filter criteria. StartSearch handles one query builder and
 * RunAdvancedSearch loops over several. Both search methods stamp a fresh id into activeSearchId,
 * reset idleEvent while searching and set it afterwards, fill highlightTokensByType, report a
 * total through exported, hand each item type's results to Start_ProcessingResult and finish with
 * completedCallback. StopSearch clears the id, raises cancelled and blocks on idleEvent, so it
 * waits for a running search before stopping the helper processors, while ResetAll clears the
 * shared query state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using SelriVel.Tools.SearchUI;
using SelriVel.UI.MailPreview;
using PrinoVex.ISearch.XmlBindingClasses;
using PrinoVex.ISearch.ISearch;

namespace App.MailPreview
{
    internal partial class EventHub
    {
        #region Constructor
        internal EventHub(string strPath)
        {
            //Initialize the Variable
            delimiters = new List<char>(new char[] { '\t', '\n', '\r', ',', ';' });

            // The dictionary is built before BinaryDesirialize reads strPath; if building it
            // throws, deserialization is skipped, the failure is logged and the object is still
            // constructed.
            try
            {
                /* Create the Filter object dictionary */
                CreateFilterCriteriaDictionary();
                /* Descrialise the Filter Criteria for previous time */
                this.BinaryDesirialize(strPath);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "BusinessLogic", ex);
            }
        }
        /// <summary>
        /// Same setup as the path constructor but nothing is restored, so the filter state starts
        /// from the defaults that CreateFilterCriteriaDictionary sets.
        /// </summary>
        internal EventHub()
        {
            //Initialize the Variable
            delimiters = new List<char>(new char[] { '\t', '\n', '\r', ',', ';' });

            try
            {
                /* Create the Filter object dictionary */
                CreateFilterCriteriaDictionary();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "BusinessLogic", ex);
            }
        }
        /// <summary>
        /// Function Name : CreateFilterCriteriaDictionary()
        /// Brief	I/p	  : 
        /// Brief O/p	  : void
        /// </summary>
        private void CreateFilterCriteriaDictionary()
        {
            // Each call installs a new empty dictionary, so the Add calls below cannot hit a
            // duplicate key even when this runs again.
            SetTypeVisibility(new Dictionary<MessagingItemType, bool>());
            // Contact and calendar entries exist only when their indexing settings are on; with
            // both off the dictionary holds just MAIL and ATTACHMENT.
            if (AppSettings.SearchSettings.ContactSearchIndexing)
            {
                GetTypeVisibility().Add(MessagingItemType.CONTACTITEM, true);
            }
            if (AppSettings.SearchSettings.CalendarSearchIndexing)
            {
                GetTypeVisibility().Add(MessagingItemType.CALENDAR, true);
            }

            // Mail and attachment entries are always added, and every entry starts with the value
            // true.
            GetTypeVisibility().Add(MessagingItemType.MAIL, true);
            GetTypeVisibility().Add(MessagingItemType.ATTACHMENT, true);
        }

        /// <summary>
        /// Function Name : CloseOfficeProcesses()
        /// Brief	I/p	  : 
        /// Brief O/p	  : void
        /// </summary>
        public void CloseOfficeProcesses()
        {
            try
            {
                // Walks every running process and kills each whose name is exactly EXCEL, WINWORD
                // or POWERPNT, compared case-sensitively; an exception from one process, such as a
                // refused Kill, ends the loop, so later processes are not checked.
                Process[] processes = Process.GetProcesses();
                foreach (Process pr in processes)
                {

                    if (pr.ProcessName.ToString().Equals("EXCEL"))
                        pr.Kill();
                    if (pr.ProcessName.Equals("WINWORD"))
                        pr.Kill();
                    if (pr.ProcessName.Equals("POWERPNT"))
                        pr.Kill();
                }

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "ShowAttachmentPreview", ex);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Function Name : resetAll()
        /// Brief	I/p	  : 
        /// Brief O/p	  : Boolean noting whether completed successfully
        /// </summary>
        internal bool ResetAll()
        {
            // Returns true once the query text, builder, highlight tokens and pending items are
            // cleared, and false only if that block throws; afterwards highlightTokensByType stays
            // null until a search rebuilds it.
            bool success = false;
            try
            {
                queryText = "";
                queryBuilder = null;
                highlightTokensByType = null;
                pendingItems = null;
                success = true;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "ResetAll", ex);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Function Name : StopSearch()
        /// Brief	I/p	  : 
        /// Brief O/p	  : void
        /// </summary>
        internal void StopSearch()
        {
            try
            {
                SearchUserControl.LogInfo("BusinessLogic", "StopSearch", "");

                // Clearing the id first means activeSearchId no longer equals the id that the
                // running StartSearch or RunAdvancedSearch generated.
                this.activeSearchId = null;

                // cancelled is raised before the wait, so listeners hear of the stop while the
                // search may still be running.
                if (cancelled != null)
                    cancelled();

                SearchUserControl.LogInfo("BusinessLogic", "StopSearch", "Before: isSearchEngineBusy.WaitOne");

                // Blocks until the running search signals idle. StartSearch and RunAdvancedSearch
                // reset this event before searching and set it again when the search ends, whether
                // or not it threw.
                idleEvent.WaitOne();

                SearchUserControl.LogInfo("BusinessLogic", "StopSearch", "After: isSearchEngineBusy.WaitOne");

                // Each helper is stopped only when its isItemFound flag is set; the method then
                // blocks on that helper's own reset event, so the helpers are stopped one after
                // another and one that never signals holds this thread.
                if (attachmentProcessor != null && attachmentProcessor.isItemFound)
                {
                    attachmentProcessor.Stop = true;
                    attachmentProcessor.StopSearchManualResetEvent.WaitOne();
                }

                if (currentOperation != null && currentOperation.isItemFound)
                {
                    currentOperation.Stop = true;
                    currentOperation.StopSearchManualResetEvent.WaitOne();
                }

                if (calendarSearchProcess != null && calendarSearchProcess.isItemFound)
                {
                    calendarSearchProcess.Stop = true;
                    calendarSearchProcess.StopSearchManualResetEvent.WaitOne();
                }

                // Query text is cleared only after every wait has returned, and then itemSelected
                // notifies listeners.
                queryText = "";
                if (this.itemSelected != null)
                    this.itemSelected();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "StopSearch", ex);
            }

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Function Name : generateID()
        /// Brief	I/p	  : 
        /// Brief O/p	  : string - new search id
        /// </summary>
        private string generateID()
        {
            string id;
            try
            {
                // Format "N" yields 32 hex digits with no hyphens; the empty string is returned
                // only if this block throws.
                Guid gd = Guid.NewGuid();
                id = gd.ToString("N");
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "generateID", ex);
                id = string.Empty;
            }
            return id;
        }

        /// <summary>
        /// Function Name : BuildSearchQuery(QueryBuilderClass p_objQueryBuilder)
        /// Brief	I/p	  : QueryBuilderClass - p_objQueryBuilder - From query builder object
        /// Brief O/p	  : 
        /// </summary>
        internal void BuildSearchQuery(QueryBuilderClass p_objQueryBuilder)
        {
            try
            {
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "BuildSearchQuery", ex);
            }
        }

        /// <summary>
        /// Function Name : StartSearch()
        /// Brief	I/p	  : Object - p_Params - SearchUserControl.SearchOptions
        /// Brief O/p	  : 
        /// </summary>
        internal void StartSearch(object p_Params)
        {
            string searchID = string.Empty;

            SearchUserControl.SearchOptions objParameters = null;

            try
            {
                SearchUserControl.LogInfo("BusinessLogic", "StartSearch", "Start");

                // p_Params must be a SearchOptions; any other type throws InvalidCastException,
                // which the outer catch logs, and completedCallback is then not raised. Only the
                // first query builder is read here, while RunAdvancedSearch loops over all of
                // them.
                objParameters = (SearchUserControl.SearchOptions)p_Params;

                QueryBuilderClass objQueryBulder = (QueryBuilderClass)objParameters.QueryBuilders[0];
                this.queryBuilder = objQueryBulder;

                // A null builder, or one with neither item-type queries nor a query string, ends
                // the call at once: completedCallback still fires, but idleEvent is left in
                // whatever state it was.
                if (objQueryBulder == null || (objQueryBulder.GetItemTypeQueries() == null && string.IsNullOrEmpty(objQueryBulder.GetQueryString())))
                {
                    if (completedCallback != null)
                        completedCallback();

                    return;
                }

                // beginSearchHandler is only tested here, not invoked; when it is null no search
                // runs and completedCallback is not raised.
                if (beginSearchHandler != null)
                {
                    searchID = generateID();
                    this.activeSearchId = searchID;

                    int totalRowCount = 0;

                    int resultItemCount = 0;

                    List<PrinoVex.ISearch.ISearch.Result> resultMail = new List<PrinoVex.ISearch.ISearch.Result>();
                    List<PrinoVex.ISearch.ISearch.Result> lstAttachmentResults;
                    List<PrinoVex.ISearch.ISearch.Result> lstCalanderResults = null;
                    List<PrinoVex.ISearch.ISearch.Result> lstContactResults = null;
                    List<PrinoVex.ISearch.ISearch.Result> lstMailResults = null;

                    // General or Proximity searches in Stemming mode, and PreDefined searches, get
                    // tokens from BuildHighlightTokens; General or Proximity in any other mode use
                    // createHighlightingTokens as General, and other search kinds leave
                    // highlightTokensByType as it was.
                    if (objParameters.SearchKind == SearchUserControl.SearchType.General || objParameters.SearchKind == SearchUserControl.SearchType.Proximity)
                    {
                        if (objParameters.Mode == PrinoVex.ISearch.ISearch.SearchMode.Stemming)
                        {
                            highlightTokensByType = BuildHighlightTokens(objQueryBulder, objParameters.SearchKind);
                        }
                        else
                        {
                            highlightTokensByType = createHighlightingTokens(objQueryBulder, SearchUserControl.SearchType.General, objParameters.Mode, null);
                        }
                    }
                    else if (objParameters.SearchKind == SearchUserControl.SearchType.PreDefined)
                    {
                        highlightTokensByType = BuildHighlightTokens(objQueryBulder, objParameters.SearchKind);
                    }

                    try
                    {
                        // Reset before any searching so StopSearch blocks until the finally below
                        // sets it again.
                        idleEvent.Reset();

                        int rowCount = 0;
                        int resultCount = 0;
                        int resultCount1 = 0;
                        int resultCount2 = 0;
                        int resultCount3 = 0;

                        // Mail is searched whenever there is a query string or a MAIL entry in the
                        // item-type queries; unlike the types below it does not depend on an
                        // indexing setting.
                        if (!string.IsNullOrEmpty(objQueryBulder.GetQueryString()) ||
                            (objQueryBulder.GetItemTypeQueries() != null &&
                             objQueryBulder.GetItemTypeQueries().ContainsKey(MessagingItemType.MAIL)))
                        {
                            // SearchItems returns an item count that is summed into
                            // resultItemCount and sets rowCount, which is kept for this type's
                            // Start_ProcessingResult call and added to totalRowCount.
                            resultItemCount = SearchItems(searchID, objQueryBulder, MessagingItemType.MAIL,
                                                     objParameters, out lstMailResults, out rowCount);

                            resultCount1 = rowCount; ;
                            totalRowCount += rowCount;
                        }

                        // Calendar, contact and attachment searches each need their indexing
                        // setting plus either a query string or a matching item-type query;
                        // rowCount is shared, so each type's count is copied right after its own
                        // search.
                        if (AppSettings.SearchSettings.CalendarSearchIndexing)
                        {

                            if (!string.IsNullOrEmpty(objQueryBulder.GetQueryString()) ||
                                (objQueryBulder.GetItemTypeQueries() != null &&
                                    objQueryBulder.GetItemTypeQueries().ContainsKey(MessagingItemType.CALENDAR)))
                            {
                                resultItemCount = resultItemCount + SearchItems(searchID, objQueryBulder, MessagingItemType.CALENDAR,
                                                                    objParameters, out lstCalanderResults, out rowCount);

                                resultCount2 = rowCount; ;
                                totalRowCount += rowCount;
                            }
                        }

                        if (AppSettings.SearchSettings.ContactSearchIndexing)
                        {
                            if (!string.IsNullOrEmpty(objQueryBulder.GetQueryString()) ||
                                (objQueryBulder.GetItemTypeQueries() != null &&
                                    objQueryBulder.GetItemTypeQueries().ContainsKey(MessagingItemType.CONTACTITEM)))
                            {
                                resultItemCount = resultItemCount + SearchItems(searchID, objQueryBulder, MessagingItemType.CONTACTITEM,
                                                                    objParameters, out lstContactResults, out rowCount);

                                resultCount3 = rowCount; ;
                                totalRowCount += rowCount;
                            }
                        }

                        if (AppSettings.SearchSettings.ExportToolAttachmentSearchIndexing)
                        {
                            if (!string.IsNullOrEmpty(objQueryBulder.GetQueryString()) ||
                                (objQueryBulder.GetItemTypeQueries() != null &&
                                 objQueryBulder.GetItemTypeQueries().ContainsKey(MessagingItemType.ATTACHMENT)))
                            {
                                resultItemCount = resultItemCount + SearchItemsAfterAttachments(searchID, objQueryBulder,
                                                                          MessagingItemType.ATTACHMENT, objParameters,
                                                                          out lstAttachmentResults, out rowCount);

                                // Attachment results are gathered into resultMail and are later
                                // processed as the ATTACHMENT type.
                                if ((lstAttachmentResults != null) && (lstAttachmentResults.Count > 0))
                                    resultMail.AddRange(lstAttachmentResults);

                                lstAttachmentResults = null;

                                resultCount = rowCount;
                                totalRowCount += rowCount;
                            }
                        }

                        // exported receives the row total of every type searched before any
                        // results are processed; for example 10 mail rows, 3 calendar rows and 5
                        // attachment rows give 18.
                        if (exported != null)
                        {
                            exported(totalRowCount);
                        }

                        // Each type's results go to Start_ProcessingResult with the shared search
                        // id and that type's own row count; null or empty lists are skipped, and
                        // calendar and contact lists are also gated by their settings.
                        if ((lstMailResults != null) && (lstMailResults.Count > 0))
                            Start_ProcessingResult(searchID, lstMailResults, resultCount1, MessagingItemType.MAIL);

                        if (AppSettings.SearchSettings.CalendarSearchIndexing)
                        {
                            if ((lstCalanderResults != null) && (lstCalanderResults.Count > 0))
                                Start_ProcessingResult(searchID, lstCalanderResults, resultCount2, MessagingItemType.CALENDAR);
                        }

                        if (AppSettings.SearchSettings.ContactSearchIndexing)
                        {
                            if ((lstContactResults != null) && (lstContactResults.Count > 0))
                            {
                                Start_ProcessingResult(searchID, lstContactResults, resultCount3,
                                                       MessagingItemType.CONTACTITEM);
                            }
                        }

                        if (resultMail != null && resultMail.Count > 0)
                        {

                            Start_ProcessingResult(searchID, resultMail, resultCount, MessagingItemType.ATTACHMENT);
                        }

                        idleEvent.Set();

                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("BusinessLogic", "StartSearch", ex);
                    }
                    finally
                    {
                        // The finally sets idleEvent even when a search or result processing
                        // threw, so StopSearch is not left waiting after a failed search.
                        idleEvent.Set();
                        lstAttachmentResults = null;
                        resultMail = null;
                        lstContactResults = null;
                        lstCalanderResults = null;
                        lstMailResults = null;
                    }

                    // completedCallback runs after the inner finally, so it fires whether or not
                    // the inner search threw.
                    if (completedCallback != null)
                    {
                        completedCallback();
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "StartSearch", ex);
            }
            finally
            {
                SearchUserControl.LogInfo("BusinessLogic", "StartSearch", "End");

                objParameters = null;
                p_Params = null;
            }
        }



        internal void AddTokensToHighlightingTokensDictionaryForFuzzySearch(List<string> Tokens, MessagingItemType p_MessagingItemType, PrinoVex.ISearch.ISearch.SearchMode p_SearchMode)
        {
            try
            {
                // Nothing is added when Tokens is null or empty or when no highlight dictionary
                // exists yet; tokens for a type missing from the dictionary are sent to the NONE
                // entry, and if NONE is missing too, AddToken's lookup throws and AddToken logs
                // it.
                if (Tokens != null && Tokens.Count > 0)
                {
                    if (highlightTokensByType != null && highlightTokensByType.Count > 0)
                    {
                        if (highlightTokensByType.ContainsKey(p_MessagingItemType))
                        {
                            this.AddToken(Tokens, p_MessagingItemType, p_SearchMode);
                        }
                        else
                        {
                            this.AddToken(Tokens, SelriVel.Tools.SearchUI.MessagingItemType.NONE, p_SearchMode);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions here are logged at info level and not rethrown.
                SearchUserControl.LogInfo("BusinessLogic", "AddTokensToHighlightingTokensDictionaryForFuzzySearch", "End");
            }
        }

        private void AddToken(List<string> Tokens, MessagingItemType p_MessagingItemType, PrinoVex.ISearch.ISearch.SearchMode p_SearchMode)
        {
            try
            {
                // The indexer throws KeyNotFoundException for a type that is not a key; the catch
                // below logs it and no tokens are added.
                var get_Token = highlightTokensByType[p_MessagingItemType];

                if (get_Token != null)
                {
                    if (get_Token.GetHighlightToken() != null && get_Token.GetHighlightToken().Count > 0)
                    {

                        // Keys are copied into an array first so the loop can assign back into the
                        // same dictionary without enumerating it at the same time.
                        string[] keyArray = new string[get_Token.GetHighlightToken().Keys.Count];

                        get_Token.GetHighlightToken().Keys.CopyTo(keyArray, 0);

                        for (int keyArrayIndex = 0; keyArrayIndex < keyArray.Length; keyArrayIndex++)
                        {

                            ArrayList arrHighlightTokens = get_Token.GetHighlightToken()[keyArray[keyArrayIndex]];

                            // Every token is appended to every key's list as a fuzzy-search
                            // pattern with the configured highlight color and the mode mapped by
                            // GetMailPreviewSearchMode; for example 2 keys and 3 tokens add 6
                            // HighlightTokens entries.
                            foreach (string item in Tokens)
                            {
                                HighlightTokens ht = new HighlightTokens(item, AppSettings.SearchSettings.HighlightColor, RegularExpressionTemplate.FuzzySearch, GetMailPreviewSearchMode(p_SearchMode));
                                arrHighlightTokens.Add(ht);
                            }
                            get_Token.GetHighlightToken()[keyArray[keyArrayIndex]] = arrHighlightTokens;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "AddToken", ex);
            }
        }

        /// <summary>
        /// Function Name : RunAdvancedSearch()
        /// Brief	I/p	  : 
        /// Brief O/p	  : 
        /// </summary>
        internal void RunAdvancedSearch(object e)
        {
            string searchId = string.Empty;
            SearchUserControl.SearchOptions objParameters = null;
            System.Collections.ArrayList multipleResultMail = new System.Collections.ArrayList();
            System.Collections.ArrayList multipleAttachment = new System.Collections.ArrayList();
            List<PrinoVex.ISearch.ISearch.Result> resultMail = new List<PrinoVex.ISearch.ISearch.Result>();
            List<PrinoVex.ISearch.ISearch.Result> finalResultMail = null;
            List<PrinoVex.ISearch.ISearch.Result> finalResultAttachment = null;
            int resultItemCount = 0;
            System.Collections.ArrayList hltTokens = new System.Collections.ArrayList();
            int resultMailCount = 0;
            int resultAttachmentCount = 0;

            try
            {
                SearchUserControl.LogInfo("BusinessLogic", "StartSearch", "Start");

                // One search id covers every builder in the loop, so all merged results are
                // processed under that same id.
                objParameters = (SearchUserControl.SearchOptions)e;
                int totalResultCount = 0;
                searchId = generateID();
                this.activeSearchId = searchId;

                bool distinctResult;

                for (int queryCount = 0; queryCount < objParameters.QueryBuilders.Count; queryCount++)
                {
                    QueryBuilderClass objQueryBulder = (QueryBuilderClass)objParameters.QueryBuilders[queryCount];

                    // Folder and reader filters from the options are added to each builder before
                    // it is checked and searched.
                    objQueryBulder.AddFolderAndReaderFiltersToFiltersList(objParameters.FolderFilter, objParameters.ReaderFilter);
                    this.queryBuilder = objQueryBulder;

                    // An empty builder raises completedCallback and is skipped; the call still
                    // raises completedCallback again at the end, so it can fire more than once in
                    // one run.
                    if (objQueryBulder == null || (objQueryBulder.GetItemTypeQueries() == null && string.IsNullOrEmpty(objQueryBulder.GetQueryString())))
                    {
                        if (completedCallback != null)
                            completedCallback();

                        continue;
                    }

                    // As in StartSearch, a null beginSearchHandler means this builder is not
                    // searched.
                    if (beginSearchHandler != null)
                    {
                        List<PrinoVex.ISearch.ISearch.Result> lstMailResults = null;
                        List<PrinoVex.ISearch.ISearch.Result> lstAttachmentResults;
                        try
                        {
                            // Highlight tokens are built per builder as an Advance search in
                            // Stemming mode with the advanced options, and each set is kept in
                            // hltTokens for merging after the loop.
                            idleEvent.Reset();

                            //Creating highlight tokens
                            highlightTokensByType = this.createHighlightingTokens(objQueryBulder,
                                                                            SearchUserControl.SearchType.Advance,
                                                                            PrinoVex.ISearch.ISearch.SearchMode.Stemming, objParameters.AdvancedOptions);

                            hltTokens.Add(highlightTokensByType);

                            // One call searches attachments and then mail for this builder;
                            // resultMailCount and resultAttachmentCount are overwritten on each
                            // pass, so after the loop they hold the counts of the last builder
                            // searched.
                            resultItemCount = SearchAttachmentsThenItems(searchId, objQueryBulder,
                                                                      MessagingItemType.MAIL,
                                                                      objParameters.Mode,
                                                                      out lstAttachmentResults, out lstMailResults,
                                                                      out resultMailCount, out resultAttachmentCount);

                            // Mail lists are kept even when empty, attachment lists only when they
                            // hold results.
                            if (lstMailResults != null)
                            {
                                multipleResultMail.Add(lstMailResults);
                            }

                            if ((lstAttachmentResults != null) && (lstAttachmentResults.Count > 0))
                                multipleAttachment.Add(lstAttachmentResults);

                            lstAttachmentResults = null;

                            // Only positive counts add to the total; for example counts 4, 0 and 6
                            // over three builders give 10.
                            if (0 < resultItemCount)
                                totalResultCount += resultItemCount;

                            resultItemCount = 0;

                            idleEvent.Set();

                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError("BusinessLogic", "StartSearch", ex);
                        }
                        finally
                        {
                            // Setting idleEvent in finally releases a waiting StopSearch even if
                            // this builder's search threw, and the loop goes on to the next
                            // builder.
                            idleEvent.Set();
                            lstAttachmentResults = null;
                            resultMail = null;
                        }
                    }
                }

                // The same setting is passed to both merges; the last argument is false for the
                // mail lists and true for the attachment lists.
                distinctResult = AppSettings.SearchSettings.IsDistinctSearchResult;

                finalResultMail = MergeResults(multipleResultMail, distinctResult, false);
                multipleResultMail = null;

                finalResultAttachment = MergeResults(multipleAttachment, distinctResult, true);
                multipleAttachment = null;

                // Creating overall highlight tokens
                highlightTokensByType = MergeHighlightingTokens(hltTokens);

                // exported gets the summed count after highlightTokensByType has been replaced by
                // the merge of every builder's token set.
                if (exported != null)
                {
                    exported(totalResultCount);
                }

                // Unlike StartSearch, both merged lists are passed on without a null or empty
                // check, together with the last builder's counts.
                Start_ProcessingResult(searchId, finalResultMail, resultMailCount, MessagingItemType.MAIL);

                Start_ProcessingResult(searchId, finalResultAttachment, resultAttachmentCount, MessagingItemType.ATTACHMENT);

                if (completedCallback != null)
                {
                    completedCallback();
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "StartSearch", ex);
            }
            finally
            {
                SearchUserControl.LogInfo("BusinessLogic", "StartSearch", "End");

                objParameters = null;
                e = null;
            }
        }
        #endregion
    }
}
