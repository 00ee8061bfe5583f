/*
 * Routes batches of search results to a processor for each item type, builds the filter
 * dictionaries sent to the search engine, and produces highlighted HTML for the mail preview.
 * Start_ProcessingResult first creates or resets the processor for the batch's item type. Then,
 * for the active search id only, it queues that processor's ProcessResult on a thread-pool thread.
 * Each processor is wired once, through initCommon_ProcessResultItem and an
 * initProcessResultItemObject overload, to this class's handlers so it can pull more results,
 * report table updates and show or hide progress. displayHtmlBodyForEmailPreview picks a
 * highlighting path from the current search mode and search type.
 */
namespace App.MailPreview
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using App.MailPreview;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Timers;
    using System.Windows.Forms;
    using SelriVel.Tools.SearchUI;
    using SelriVel.Tools.SearchUI.ProcessResultItem;
    using PrinoVex.ISearch;
    using SelriVel.UI.MailPreview;
    using System.Drawing;
    using System.Diagnostics;
    using Result = PrinoVex.ISearch.ISearch.Result;
    using Filter = PrinoVex.ISearch.ISearch.Filter;
    using SearchFilterItem = PrinoVex.ISearch.ISearch.SearchFilterItem;
    using SearchMode = PrinoVex.ISearch.ISearch.SearchMode;

    internal partial class EventHub
    {
        /// <summary>
        /// Does nothing when p_searchID is not activeSearchId. Otherwise it prepares the processor
        /// for the item type and, for a non-empty list, hands the list and TotalHitsCount to that
        /// processor without waiting for it. Item types not named in the switches are ignored.
        /// </summary>
        private void Start_ProcessingResult(string p_searchID, System.Collections.Generic.List<Result> p_ResultArray, int TotalHitsCount, MessagingItemType p_messagingItemType)
        {
            System.Collections.Generic.Dictionary<object, Result> dictionaryResultArray = null;
            Object oResultArray = null;
            ProcessResultItem.ProcessResultPayload objParams = null;

            try
            {
                // The id is checked before the Init calls, so a batch from a superseded search
                // cannot reset the processors the active search is using.
                if (p_searchID != activeSearchId)
                    return;
                // The processor is created or reset even when the batch is null or empty, so an
                // empty batch still leaves it in its reset state.
                switch (p_messagingItemType)
                {
                    case MessagingItemType.ATTACHMENT:
                        InitAttachmentProcessor();
                        break;
                    case MessagingItemType.MAIL:
                        InitMailProcessor();
                        break;
                    case MessagingItemType.CALENDAR:
                        InitCalendarProcessor();
                        break;
                    case MessagingItemType.CONTACTITEM:
                        InitContactProcessor();
                        break;
                }

                // A null or empty list ends the method here and nothing is queued.
                if (p_ResultArray != null && 0 < p_ResultArray.Count)
                {
                    dictionaryResultArray = createUniqueResultDictionary(p_ResultArray);
                    oResultArray = (System.Collections.Generic.List<Result>)p_ResultArray;
                    #region Per Search Dependancy
                    // Results from a search that is no longer the active one are dropped here. They
                    // are also dropped before the processor is reset above.
                    if (p_searchID != activeSearchId)
                        return;
                    #endregion
                    // Each case clears the processor's checked entries and then queues
                    // ProcessResult with a payload holding the list and the total hit count.
                    // QueueUserWorkItem returns at once, so the same list instance is shared with
                    // the worker thread.
                    switch (p_messagingItemType)
                    {
                        case MessagingItemType.ATTACHMENT:
                            {
                                attachmentProcessor.ClearAllCheckedEntry(MessagingItemType.ATTACHMENT);
                                objParams = new ProcessResultItem.ProcessResultPayload();
                                objParams.p_ListResult = (System.Collections.Generic.List<Result>)oResultArray;
                                objParams.p_TotalHitsCount = TotalHitsCount;
                                ThreadPool.QueueUserWorkItem(new WaitCallback(attachmentProcessor.ProcessResult), (Object)objParams);
                                break;
                            }
                        case MessagingItemType.MAIL:
                            {
                                currentOperation.ClearAllCheckedEntry(MessagingItemType.MAIL);
                                objParams = new ProcessResultItem.ProcessResultPayload();
                                objParams.p_ListResult = (System.Collections.Generic.List<Result>)oResultArray;
                                objParams.p_TotalHitsCount = TotalHitsCount;
                                ThreadPool.QueueUserWorkItem(new WaitCallback(currentOperation.ProcessResult), (Object)objParams);
                                break;
                            }
                        case MessagingItemType.CALENDAR:
                            {
                                appointmentResultsHandler.ClearAllCheckedEntry(MessagingItemType.CALENDAR);
                                objParams = new ProcessResultItem.ProcessResultPayload();
                                objParams.p_ListResult = (System.Collections.Generic.List<Result>)oResultArray;
                                objParams.p_TotalHitsCount = TotalHitsCount;
                                ThreadPool.QueueUserWorkItem(new WaitCallback(appointmentResultsHandler.ProcessResult), (Object)objParams);
                                break;
                            }
                        // The CONTACTITEM case uses calendarSearchProcess, the field that
                        // InitContactProcessor sets up.
                        case MessagingItemType.CONTACTITEM:
                            {
                                calendarSearchProcess.ClearAllCheckedEntry(MessagingItemType.CONTACTITEM);
                                objParams = new ProcessResultItem.ProcessResultPayload();
                                objParams.p_ListResult = (System.Collections.Generic.List<Result>)oResultArray;
                                objParams.p_TotalHitsCount = TotalHitsCount;
                                ThreadPool.QueueUserWorkItem(new WaitCallback(calendarSearchProcess.ProcessResult), (Object)objParams);
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown. Exceptions raised inside the queued
                // ProcessResult occur on a pool thread and are not caught here.
                SearchUserControl.LogError("BusinessLogic", "Start_ProcessingResult", ex);
            }
            finally
            {

            }
        }

        #region Process

        /// <summary>
        /// Creates and wires the processor on first use. Later calls only Reset it, because
        /// initProcessResultItemObject subscribes handlers with += and running it again would
        /// subscribe them twice.
        /// </summary>
        private void InitAttachmentProcessor()
        {
            if (attachmentProcessor == null)
            {
                attachmentProcessor = new ProcessAttachmentResult();
                attachmentProcessor = (ProcessAttachmentResult)initProcessResultItemObject(attachmentProcessor);
            }
            else
                attachmentProcessor.Reset();
        }

        /// <summary>
        /// The field is declared as CalendarSearchProcess, so the CalendarSearchProcess overload of
        /// initProcessResultItemObject is chosen: paging disabled and OnCreateView wired instead of
        /// the data-table events.
        /// </summary>
        private void InitContactProcessor()
        {
            if (calendarSearchProcess == null)
            {
                calendarSearchProcess = new CalendarSearchProcess();
                calendarSearchProcess = initProcessResultItemObject(calendarSearchProcess);
            }
            else
                calendarSearchProcess.Reset();
        }

        /// <summary>
        /// Same create-once, reset-later pattern for the calendar item type.
        /// </summary>
        private void InitCalendarProcessor()
        {
            if (appointmentResultsHandler == null)
            {
                appointmentResultsHandler = new AppointmentResultProcessor();
                appointmentResultsHandler = (AppointmentResultProcessor)initProcessResultItemObject(appointmentResultsHandler);
            }
            else
                appointmentResultsHandler.Reset();
        }

        /// <summary>
        /// Same create-once, reset-later pattern for mail. The instance is kept in
        /// currentOperation.
        /// </summary>
        private void InitMailProcessor()
        {
            if (currentOperation == null)
            {
                currentOperation = new MailResultProcessor();
                currentOperation = (MailResultProcessor)initProcessResultItemObject(currentOperation);
            }
            else
                currentOperation.Reset();
        }

        /// <summary>
        /// Maps each result's ItemID to the first result that carries it. Null results are skipped.
        /// For ItemIDs A, B, A the result has two entries, with A mapped to the first result.
        /// </summary>
        private System.Collections.Generic.Dictionary<object, Result> createUniqueResultDictionary(System.Collections.Generic.List<Result> p_ResultArray)
        {
            System.Collections.Generic.Dictionary<object, Result> objDictionary = new System.Collections.Generic.Dictionary<object, Result>();
            try
            {
                foreach (Result objResult in p_ResultArray)
                {
                    try
                    {
                        // Dictionary.ContainsKey throws ArgumentNullException for a null ItemID.
                        // The inner catch logs it and moves on to the next result.
                        if (objResult != null && !objDictionary.ContainsKey(objResult.ItemID))
                            objDictionary.Add(objResult.ItemID, objResult);
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("BusinessLogic",
                            "createUniqueResultDictionaryError while counting Attachment results", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "createUniqueResultDictionary", ex);
            }
            finally
            {
                // Clearing the parameter only affects this method's copy of the reference; the
                // caller's list is unchanged.
                p_ResultArray = null;
            }
            return objDictionary;
        }

        #endregion Process

        /// <summary>
        /// Returns null for a null builder. Otherwise the dictionary gets GlobalFilter from the
        /// attachment filters for the search mode and ItemTypeFilter for the item type, each only
        /// when its list is non-null, plus sender and receiver filters when present. After an
        /// exception, the entries added so far are returned.
        /// </summary>
        private System.Collections.Generic.Dictionary<SearchFilterItem, Filter[]> BuildAttachmentQueryForSearchEngine(QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messaingItemType, SearchMode p_SearchMode)
        {
            System.Collections.Generic.Dictionary<SearchFilterItem, Filter[]> objReturnEngineDictionary = null;
            System.Collections.ArrayList objListFilter = null;
            try
            {
                if (p_objQueryBuilder == null)
                    return objReturnEngineDictionary;
                objReturnEngineDictionary =
                        new System.Collections.Generic.Dictionary<SearchFilterItem, Filter[]>();
                /*Get Attachment Filter*/
                objListFilter = p_objQueryBuilder.GetAttachmentFilters(p_SearchMode);
                // ToArray(typeof(Filter)) throws InvalidCastException if any element is not a
                // Filter. That exception is logged, and the dictionary built up to that point is
                // returned.
                if (objListFilter != null)
                    objReturnEngineDictionary.Add(SearchFilterItem.GlobalFilter,
                    (Filter[])objListFilter.ToArray(typeof(Filter)));
                objListFilter = null;

                objListFilter = p_objQueryBuilder.GetItemTypeFilter(p_messaingItemType);
                if (objListFilter != null)
                    objReturnEngineDictionary.Add(SearchFilterItem.ItemTypeFilter,
                    (Filter[])objListFilter.ToArray(typeof(Filter)));
                objListFilter = null;
                // GetSenderFilters is called once for the null check and again to read the values.
                // The same holds for GetReceiverFilters below.
                if (p_objQueryBuilder.GetSenderFilters() != null)
                {

                    objReturnEngineDictionary.Add(SearchFilterItem.SenderFilter,
                        p_objQueryBuilder.GetSenderFilters().ToArray());
                }
                if (p_objQueryBuilder.GetReceiverFilters() != null)
                {

                    objReturnEngineDictionary.Add(SearchFilterItem.ReceiverFilter,
                        p_objQueryBuilder.GetReceiverFilters().ToArray());
                }

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "BuildAttachmentQueryForSearchEngine", ex);
            }
            finally
            {
                objListFilter = null;
                p_objQueryBuilder = null;
            }
            return objReturnEngineDictionary;
        }

        /// <summary>
        /// Returns null when the builder is null, when its filter map is null, or when the map has
        /// neither the item type nor ATTACHMENT. Otherwise it fills GlobalFilter and ItemTypeFilter
        /// from the item type's entry, or from the ATTACHMENT entry when the item type has none,
        /// and adds sender and receiver filters.
        /// </summary>
        private System.Collections.Generic.Dictionary<SearchFilterItem, Filter[]> BuildItemQueryForSearchEngine(QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messaingItemType)
        {
            System.Collections.Generic.Dictionary<SearchFilterItem, Filter[]> objReturnEngineDictionary = null;
            System.Collections.ArrayList objListFilter = null;
            try
            {
                if (p_objQueryBuilder == null)
                    return objReturnEngineDictionary;


                // Runs before GetFilterMap is read, so anything it adds for this item type is seen
                // by the checks below.
                p_objQueryBuilder.AddGolobalFilter(p_messaingItemType);
                if (p_objQueryBuilder.GetFilterMap() != null &&
                (p_objQueryBuilder.GetFilterMap().ContainsKey(p_messaingItemType) ||
                p_objQueryBuilder.GetFilterMap().ContainsKey(MessagingItemType.ATTACHMENT)
                ))
                {

                    objReturnEngineDictionary =
                        new System.Collections.Generic.Dictionary<SearchFilterItem, Filter[]>();

                    objListFilter = new ArrayList();
                    // Global filters come before None filters in the merged list. For example,
                    // map[MAIL] holding Global [g1] and None [n1, n2] gives GlobalFilter = [g1,
                    // n1, n2].
                    if (p_objQueryBuilder.GetFilterMap().ContainsKey(p_messaingItemType))
                    {
                        if (p_objQueryBuilder.GetFilterMap()[p_messaingItemType].ContainsKey
                                                    (FilterType.Global))
                            objListFilter.AddRange(
                                p_objQueryBuilder.GetFilterMap()[p_messaingItemType][FilterType.Global]);
                        if (p_objQueryBuilder.GetFilterMap()[p_messaingItemType].ContainsKey
                                                    (FilterType.None))
                            objListFilter.AddRange(
                                p_objQueryBuilder.GetFilterMap()[p_messaingItemType][FilterType.None]);

                        objReturnEngineDictionary.Add(SearchFilterItem.GlobalFilter,
                        (Filter[])objListFilter.ToArray(typeof(Filter)));
                        objListFilter = null;

                        // In this branch ItemTypeFilter uses the requested item type. The fallback
                        // branch uses the ATTACHMENT type instead.
                        objListFilter = p_objQueryBuilder.GetItemTypeFilter(p_messaingItemType);
                        objReturnEngineDictionary.Add(SearchFilterItem.ItemTypeFilter,
                        (Filter[])objListFilter.ToArray(typeof(Filter)));
                        objListFilter = null;

                    }
                    else if (p_objQueryBuilder.GetFilterMap().ContainsKey(MessagingItemType.ATTACHMENT))
                    {

                        // Reached only when the item type has no map entry but ATTACHMENT does.
                        if (p_objQueryBuilder.GetFilterMap()[MessagingItemType.ATTACHMENT].ContainsKey(FilterType.Global))
                            objListFilter.AddRange(p_objQueryBuilder.GetFilterMap()[MessagingItemType.ATTACHMENT][FilterType.Global]);
                        if (p_objQueryBuilder.GetFilterMap()[MessagingItemType.ATTACHMENT].ContainsKey(FilterType.None))
                            objListFilter.AddRange(p_objQueryBuilder.GetFilterMap()[MessagingItemType.ATTACHMENT][FilterType.None]);

                        objReturnEngineDictionary.Add(SearchFilterItem.GlobalFilter,
                        (Filter[])objListFilter.ToArray(typeof(Filter)));
                        objListFilter = null;



                        objListFilter = p_objQueryBuilder.GetItemTypeFilter(MessagingItemType.ATTACHMENT);
                        objReturnEngineDictionary.Add(SearchFilterItem.ItemTypeFilter,
                        (Filter[])objListFilter.ToArray(typeof(Filter)));
                        objListFilter = null;

                    }

                    // Sender and receiver filters are added in either branch, each only when the
                    // builder returns a non-null list.
                    if (p_objQueryBuilder.GetSenderFilters() != null)
                    {

                        objReturnEngineDictionary.Add(SearchFilterItem.SenderFilter,
                            p_objQueryBuilder.GetSenderFilters().ToArray());
                    }
                    if (p_objQueryBuilder.GetReceiverFilters() != null)
                    {

                        objReturnEngineDictionary.Add(SearchFilterItem.ReceiverFilter,
                            p_objQueryBuilder.GetReceiverFilters().ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception leaves the partly filled dictionary, or null if nothing was created
                // yet, as the return value.
                SearchUserControl.LogError("BusinessLogic", "BuildItemQueryForSearchEngine", ex);
            }
            finally
            {
                p_objQueryBuilder = null;
                objListFilter = null;
            }
            return objReturnEngineDictionary;
        }

        #region Dependancy Supporting Methods

        /// <summary>
        /// Builds the body text shown in the e-mail preview with the search hits highlighted.
        /// </summary>
        internal string displayHtmlBodyForEmailPreview(string p_bodyContent)
        {
            // Starts empty, so an exception before the first assignment makes the method return an
            // empty string.
            string htmlText = "";
            HighlightTokens[] tokenArray = null;
            try
            {
                // True for RegExSearch, RegAndFuzzy and FuzzySearch modes, which take the
                // span-token path. The other modes go to the regex method for PreDefined and
                // Advance search types, and to the token-replacement path for everything else.
                if (!(AppSettings.SearchSettings.CurrentSearchMode != SearchMode.RegExSearch &&
                    AppSettings.SearchSettings.CurrentSearchMode != SearchMode.RegAndFuzzy) ||
                    AppSettings.SearchSettings.CurrentSearchMode == SearchMode.FuzzySearch)
                {
                    // The output of SearchStatusChanged is used only to collect the text inside
                    // its span elements. Those texts are then applied as regex patterns to the
                    // original body.
                    htmlText = SearchStatusChanged(p_bodyContent, PrinoVex.ISearch.ISearch.MessagingItemType.MAIL);
                    List<string> tokens = ExtractSpanTokens(htmlText);
                    htmlText = HighlightTokens(p_bodyContent, tokens);
                }
                else if(AppSettings.SearchSettings.CurrentSearchType == SearchUserControl.SearchType.PreDefined||
                    AppSettings.SearchSettings.CurrentSearchType == SearchUserControl.SearchType.Advance)
                {
                    htmlText = displayHtmlBodyForEmailPreview_ForRegexSearch(p_bodyContent);
                }
                else
                {
                    tokenArray = getTokenArray("Body", MessagingItemType.MAIL);
                    string pattern = "</?[a-z][a-z0-9]*[^<>]*>";
                    Regex objHTMLRegEx = null;
                    objHTMLRegEx = new Regex(pattern, RegexOptions.IgnoreCase);

                    if (!string.IsNullOrEmpty(p_bodyContent))
                    {
                        htmlText = p_bodyContent;
                        int start_index = 0;
                        if (start_index != -1)
                            htmlText = htmlText.Substring(start_index, htmlText.Length - start_index);
                        // Line breaks are removed and non-breaking spaces become the &nbsp; entity
                        // before highlighting, so the output differs in these characters from the
                        // body passed to GetMatchedStrings.
                        htmlText = htmlText.Replace("\r\n", "");
                        htmlText = htmlText.Replace("\u00A0", "&nbsp;");

                        if (tokenArray != null)
                        {
                            string strRep;
                            string[] arrFoundTokens = null;

                            // Without UseHighlightReplacer, each matched string becomes an escaped
                            // regex and every occurrence in htmlText is wrapped in a coloured
                            // span. With it, ReplaceHighlightMatches works on the original body
                            // instead.
                            if (!AppSettings.SearchSettings.UseHighlightReplacer)
                            {
                                arrFoundTokens = GetMatchedStrings(p_bodyContent, tokenArray);
                                foreach (string token in arrFoundTokens)
                                {
                                    // Doubled single quotes collapse to one and angle brackets are
                                    // dropped. Backslashes are doubled before
                                    // espaceSpecialCharacters runs, so the backslashes it adds are
                                    // not doubled again. For example, token a+b becomes pattern
                                    // a\+b.
                                    strRep = token.Replace("''", "'");
                                    strRep = strRep.Replace("<", "");
                                    strRep = strRep.Replace(">", "");
                                    pattern = strRep.Replace("\\", "\\\\");
                                    pattern = espaceSpecialCharacters(pattern);

                                    try
                                    {
                                        // Every match is replaced by the cleaned token text, not
                                        // by the text that matched, inside a span whose style is
                                        // the configured highlight colour in HTML notation.
                                        string replace = @"<span style=background-color:" + System.Drawing.ColorTranslator.ToHtml(AppSettings.SearchSettings.HighlightColor) + ">" + strRep + "</span>";
                                        // The lookbehinds sit after the pattern, so they test the
                                        // text ending at the match end. (?<!<[^>]*) rejects
                                        // matches inside an open tag and (?<!&[^;]*) rejects
                                        // matches inside an entity such as &nbsp;. In <a
                                        // href=x>x</a> with token x, only the second x is wrapped.
                                        htmlText = Regex.Replace(htmlText, @pattern + @"(?<!<[^>]*)" + @"(?<!&[^;]*)" + @"(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)", replace);
                                    }
                                    catch (Exception ex)
                                    {
                                        // A token whose replacement fails is logged, and the
                                        // remaining tokens are still applied.
                                        SearchUserControl.LogError("BusinessLogic", "displayHtmlBodyForEmailPreview",
                                            ex);
                                    }
                                }
                            }
                            else
                            {
                                // This branch works on p_bodyContent, so the line-break and
                                // non-breaking-space changes made to htmlText above do not reach
                                // its result.
                                htmlText = ReplaceHighlightMatches(p_bodyContent, tokenArray);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and whatever htmlText holds at that moment is returned.
                SearchUserControl.LogError("BusinessLogic", "displayHtmlBodyForEmailPreview", ex);
            }
            finally
            {
                tokenArray = null;
                p_bodyContent = null;
            }
            return htmlText;
        }

        /// <summary>
        /// Returns the distinct inner texts of span elements, in the order first seen. The lazy
        /// groups pair each opening span with the nearest closing tag, and the dot does not cross
        /// newlines, so a span that spans a line break is not found. "&lt;span
        /// a&gt;foo&lt;/span&gt;&lt;span b&gt;foo&lt;/span&gt;" gives ["foo"].
        /// </summary>
        internal List<string> ExtractSpanTokens(string inputstring)
        {
            string pattern = "<span.*?>(.*?)<\\/span>";
            MatchCollection matches = Regex.Matches(inputstring, pattern);
            List<string> lstTokens = new List<string>();
            if (matches.Count > 0)
            {
                foreach (Match item in matches)
                {
                    if (!lstTokens.Contains(item.Groups[1].ToString()))
                        lstTokens.Add(item.Groups[1].ToString());
                }
            }
            return lstTokens;
        }

        /// <summary>
        /// Each token is used as a raw, unescaped regex with the same tag and entity lookbehinds,
        /// and each match is rewritten by WrapHighlight. The try surrounds the whole loop, so an
        /// invalid token stops the remaining ones and the partly highlighted string is returned.
        /// </summary>
        internal string HighlightTokens(string str, List<string> Tokens)
        {
            string strReturn = str;
            string strNoHTMLMatch = @"(?<!<[^>]*)";
            string strNoHTMLCharacterCode = @"(?<!&[^;]*)";
            string strHEADExclusion = @"(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";
            try
            {
                if (Tokens != null && Tokens.Count > 0)
                {
                    foreach (string Token in Tokens)
                    {

                        strReturn = Regex.Replace(strReturn, Token + strNoHTMLMatch + strNoHTMLCharacterCode + strHEADExclusion, (MatchEvaluator)((Match m) =>
                        {
                            return AppSettings.SearchSettings.WrapHighlight(m);
                        }));

                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "HighlightTokens", ex);
            }
            return strReturn;
        }

        /// <summary>
        /// Returns true when the string has no word character (letter, digit or underscore). "?!*"
        /// gives true, "a?" gives false, and an empty string gives true. A null string makes
        /// Regex.Match throw; the exception is logged and false is returned.
        /// </summary>
        internal bool CheckWhetherStringContainsOnlySpecialChars(string searchString)
        {
            string SourceFunc = "CheckWhetherStringContainsOnlySpecialChars";
            string pattern = @"\w";
            bool returnValue = false;
            try
            {
                Match objMatch = Regex.Match(searchString, pattern, RegexOptions.IgnoreCase);
                if (objMatch.Success)
                {
                    returnValue = false;
                }
                else
                {
                    returnValue = true;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", SourceFunc, ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Only the first token's value is used as the pattern. If the array is empty or the
        /// pattern is invalid, the exception skips the fallback below and the method returns an
        /// empty string.
        /// </summary>
        internal string displayHtmlBodyForEmailPreview_ForRegexSearch(string p_bodyContent)
        {

            string htmlText = "";
            HighlightTokens[] tokenArray = null;

            try
            {
                tokenArray = getTokenArray("Body", MessagingItemType.MAIL);

                if (tokenArray != null)
                {
                    string pattern = tokenArray[0].value;
                    Regex objHTMLRegEx = null;
                    objHTMLRegEx = new Regex(pattern, RegexOptions.IgnoreCase);

                    if (!string.IsNullOrEmpty(p_bodyContent))
                    {
                        htmlText = p_bodyContent;
                        int start_index = 0;
                        if (start_index != -1)
                            htmlText = htmlText.Substring(start_index, htmlText.Length - start_index);
                        htmlText = htmlText.Replace("\r\n", "");
                        htmlText = htmlText.Replace("\u00A0", "&nbsp;");

                        if (tokenArray != null)
                        {
                            // FindAndHighlightTokens receives the original body, so the normalised
                            // htmlText built just above is replaced.
                            htmlText = FindAndHighlightTokens(p_bodyContent, tokenArray);
                        }
                    }

                }

                // When there are no tokens or highlighting yields nothing, the unhighlighted body
                // is returned.
                if (string.IsNullOrEmpty(htmlText))
                    htmlText = p_bodyContent;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "displayHtmlBodyForEmailPreview_ForRegexSearch", ex);
            }
            finally
            {
                tokenArray = null;
                p_bodyContent = null;
            }
            return htmlText;
        }

        /// <summary>
        /// Prefixes each listed character with a backslash so it matches literally in a regex.
        /// "a+(b)" becomes "a\+\(b\)". Backslash is not in the list, so callers double existing
        /// backslashes first.
        /// </summary>
        private string espaceSpecialCharacters(string text)
        {
            try
            {
                char[] ar = new char[] { '?', '[', ']', '{', '}', '|', '&', '^', '%', '$', '+', '*', '(', ')', '<', '>' };
                for (int i = 0; i < ar.Length; i++)
                    text = text.Replace(ar[i].ToString(), "\\" + ar[i].ToString());
                return text;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "espaceSpecialCharacters", ex);
                return text;
            }
        }

        #endregion

        #region ProcessResult

        /// <summary>
        /// Wiring for list processors: common setup, then a checkbox column, the configured paging
        /// size, and the create-table and table-updated handlers. If the common setup throws, the
        /// failure is logged and null is returned.
        /// </summary>
        private ProcessResultItem initProcessResultItemObject(Object p_object)
        {
            ProcessResultItem objProcessResult = null;
            try
            {
                objProcessResult = initCommon_ProcessResultItem(p_object);
                objProcessResult.AddCheckBoxColumn = true;
                objProcessResult.PagingSize = AppSettings.SearchSettings.PagingSize;
                objProcessResult.OnCreateDataTable_EventHandler +=
                    new ProcessResultItem.OnCreateDataTableEventHandler(ProcessResultItem_EventCreateDataTable);
                objProcessResult.OnDataTableUpdated_EventHandler +=
                    new DataTableWithPaging.OnDataTableUpdatedEventHandler(ProcessResult_OnDataTableUpdated);
                return objProcessResult;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "initProcessResultItemObject", ex);
            }
            finally
            {
                p_object = null;
            }
            return objProcessResult;
        }

        /// <summary>
        /// Chosen over the object overload whenever the argument's static type is
        /// CalendarSearchProcess. Paging is turned off with -1 and OnCreateView is wired in place
        /// of the checkbox column and data-table handlers.
        /// </summary>
        private CalendarSearchProcess initProcessResultItemObject(CalendarSearchProcess p_object)
        {
            CalendarSearchProcess objProcessResult = null;
            try
            {
                objProcessResult = (CalendarSearchProcess)initCommon_ProcessResultItem(p_object);
                objProcessResult.PagingSize = -1;
                objProcessResult.OnCreateView_EventHandler +=
                    new CalendarSearchProcess.OnCreateViewEventHandler(ProcessResult_OnCreateView);
                return objProcessResult;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "initProcessResultItemObject", ex);
            }
            finally
            {
                p_object = null;
            }
            return objProcessResult;
        }

        /// <summary>
        /// Adapts OnCreateView to the shared create-table handler by passing null as the second
        /// argument.
        /// </summary>
        private void ProcessResult_OnCreateView(DataTableWithPaging p_dataTableWithPaging)
        {
            try
            {
                ProcessResultItem_EventCreateDataTable(p_dataTableWithPaging, null);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "ProcessResult_OnCreateView", ex);
            }
        }

        /// <summary>
        /// The cast runs outside the try, so an object that is not a ProcessResultItem throws to
        /// the caller, where initProcessResultItemObject logs it. Stop flags are cleared and the
        /// stop event is reset before the four handlers are subscribed.
        /// </summary>
        private ProcessResultItem initCommon_ProcessResultItem(Object p_object)
        {
            ProcessResultItem objProcessResult = (ProcessResultItem)p_object;

            try
            {
                objProcessResult.isItemFound = false;
                objProcessResult.Stop = false;
                objProcessResult.HashCodeColumnName = AppSettings.SearchSettings.HashCodeColumnName;
                objProcessResult.StopSearchManualResetEvent.Reset();
                objProcessResult.OnRequestResultItem_EventHandler +=
                    new ProcessResultItem.OnRequestResultItemEventHandler(RequestResultItem);
                objProcessResult.OnGetSearchResults_EventHandler +=
                    new ProcessResultItem.OnGetSearchResultsEventHandler(p_objProcessResult_OnGetSearchResultsEvent);
                objProcessResult.OnShowProcessing_EventHandler +=
                    new ProcessResultItem.OnShowProcessingEventHandler(ProcessResultItem_OnShowProcessing);
                objProcessResult.OnHideProcessing_EventHandler +=
                    new ProcessResultItem.OnHideProcessingEventHandler(ProcessResultItem_OnHideProcessing);
                return objProcessResult;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "initCommon_ProcessResultItem", ex);
            }
            finally
            {
                p_object = null;
            }
            return objProcessResult;
        }

        /// <summary>
        /// Forwards a processor's request for results to ProgressChanged, packing the item type,
        /// start index and paging flag into GetResultsParams. With no handler it throws, catches
        /// and logs its own exception, and returns null to the processor.
        /// </summary>
        private System.Collections.Generic.List<Result>
                            p_objProcessResult_OnGetSearchResultsEvent(
            PrinoVex.ISearch.ISearch.MessagingItemType p_ItemType,
            int StartIndex,
            bool ConsiderPaging)
        {
            try
            {
                if (ProgressChanged != null)
                {
                    GetResultsParams objParams = new GetResultsParams();
                    objParams.itemType = p_ItemType;
                    objParams.StartCount = StartIndex;
                    objParams.ConsiderPaging = ConsiderPaging;
                    return ProgressChanged(objParams);
                }
                throw new Exception("Event OnGetSearchResults is not registered.");
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "p_objProcessResult_OnGetSearchResultsEvent", ex);
            }
            return null;
        }

        /// <summary>
        /// Forwards the updated row range to connectionOpened when it has subscribers.
        /// </summary>
        private void ProcessResult_OnDataTableUpdated(int p_start, int p_end)
        {
            try
            {
                if (connectionOpened != null)
                    connectionOpened(p_start, p_end);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "ProcessResult_OnDataTableUpdated", ex);
            }
        }

        /// <summary>
        /// Calls beforeHideProcessing, logs the table name, and then calls afterHideProcessing. An
        /// exception in the first handler skips the log and the second handler.
        /// </summary>
        private void ProcessResultItem_OnHideProcessing(string p_tableName)
        {
            try
            {
                if (beforeHideProcessing != null)
                    beforeHideProcessing(p_tableName);

                SearchUserControl.LogInfo("BusinessLogic",
                    "ProcessResultItem_OnHideProcessing", "p_tableName = : " + p_tableName);

                if (afterHideProcessing != null)
                    afterHideProcessing(p_tableName);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "ProcessResultItem_OnHideProcessing", ex);
            }
        }

        #endregion ProcessResult
    }

}
