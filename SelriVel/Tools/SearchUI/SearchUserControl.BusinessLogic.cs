/*
 * Turns search-engine results and filters into what the search screen shows: query dictionaries,
 * result tables and highlighted mail bodies. The query builders read filters from a
 * QueryBuilderClass into dictionaries keyed by SearchFilterItem, and CloneSearchQuery can copy
 * such a dictionary filter by filter. When results arrive, Start_ProcessingResult compares their
 * search id with m_searchID, then creates or resets the processor for the item type and queues its
 * ProcessResult on the thread pool. The processor's events come back to the forwarding handlers at
 * the end, which pass them on to the delegate fields when those are set. The preview methods pick
 * a highlighting path from the MessageClass search mode and search type, then wrap matches in
 * background-colored span tags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using PrinoVex.ISearch;
using SelriVel.UI.MailPreview;
using System.Security.Cryptography;
using static PrinoVex.ISearch.ISearch;
using SearchMode = PrinoVex.ISearch.ISearch.SearchMode;
using log4net;


namespace SelriVel.Tools.SearchUI
{
    partial class BusinessLogic
    {
        #region Query Related
        /// <summary>
        /// Copies a filter query one Filter at a time, so the copy's Filter objects can be changed
        /// without touching the source's, while the keys are added as they are. Only Operand1 to
        /// Operand3, Type, Conjuntion and SeqNo are copied into each new Filter. If the source
        /// dictionary is null, the foreach throws inside the outer try, the error is logged, and
        /// the empty dictionary built below is returned.
        /// </summary>
        private Dictionary<SearchFilterItem, Filter[]> CloneSearchQuery(Dictionary<SearchFilterItem, Filter[]> p_ItemFilters)
        {
            Dictionary<SearchFilterItem, Filter[]> l_ClonedFilters = null;
            ArrayList l_Filters = null;
            Filter l_Filter = null;
            try
            {
                // The dictionary is created before the loop, so any failure after this point still
                // returns a non-null dictionary holding the keys cloned so far.
                l_ClonedFilters = new Dictionary<SearchFilterItem, Filter[]>();

                foreach (KeyValuePair<SearchFilterItem, Filter[]> l_KVPItem in p_ItemFilters)
                {
                    // A failure for one key, such as a null Filter array, is logged and leaves
                    // only that key out of the copy. The loop then goes on with the remaining
                    // keys.
                    try
                    {
                        l_Filters = new ArrayList();
                        foreach (Filter l_ClonedFilterItem in l_KVPItem.Value)
                        {
                            // Filter is a reference type, so the new instance is what keeps edits
                            // to the clone away from the source query.
                            l_Filter = new Filter();
                            try
                            {
                                l_Filter.Operand1 = l_ClonedFilterItem.Operand1;
                                l_Filter.Operand2 = l_ClonedFilterItem.Operand2;
                                l_Filter.Operand3 = l_ClonedFilterItem.Operand3;
                                l_Filter.Type = l_ClonedFilterItem.Type;
                                l_Filter.Conjuntion = l_ClonedFilterItem.Conjuntion;
                                l_Filter.SeqNo = l_ClonedFilterItem.SeqNo;
                                l_Filters.Add(l_Filter);
                            }
                            catch (Exception err)
                            {
                                SearchUserControl.LogError("BusinessLogic", "CloneSearchQuery", err);
                            }
                            finally
                            {
                                l_Filter = null;
                            }
                        }
                        // ToArray(typeof(Filter)) builds a typed Filter[] from the ArrayList. A
                        // key whose source array is empty gets an empty array in the copy rather
                        // than being left out.
                        l_ClonedFilters.Add(l_KVPItem.Key, (Filter[])l_Filters.ToArray(typeof(Filter)));
                    }
                    catch (Exception err)
                    {
                        SearchUserControl.LogError("BusinessLogic", "CloneSearchQuery", err);
                    }
                    finally
                    {
                        l_Filters = null;
                    }
                }
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "CloneSearchQuery", err);
            }
            finally
            {
                // Setting the parameter to null clears only this method's copy of the reference.
                // The caller's dictionary is not changed.
                p_ItemFilters = null;
                l_Filters = null;
            }

            return l_ClonedFilters;
        }
        #endregion

        #region Search Event

        /// <summary>
        /// Results of a search that is no longer the current one are dropped first. Otherwise the
        /// processor for the item type is created or reset before looking at the results, so a
        /// search with no hits still clears the previous table state. Processing then runs on a
        /// thread-pool thread, not on the caller's thread.
        /// </summary>
        private void Start_ProcessingResult(string p_searchID, List<Result> p_ResultArray, int TotalHitsCount, MessagingItemType p_messagingItemType)
        {
            Dictionary<object, Result> l_dicUqniue = null;
            object l_ResultObject = null;
            ProcessResultItem.ProcessResultItem.ProcessResultParams l_ProcessResultParams = null;

            try
            {

                // Results from a search that is no longer current return here, before any
                // processor is created or reset. This leaves the current search's table as it is.
                if (p_searchID != m_searchID)   // Stop previous search result processing.
                    return;

                // Only these four item types have processors. For any other value nothing is
                // created here, and the later switch queues nothing.
                switch (p_messagingItemType)
                {
                    case MessagingItemType.ATTACHMENT:
                        createObject_ProcessAttachmentResult();
                        break;
                    case MessagingItemType.MAIL:
                        createObject_ProcessMailResult();
                        break;

                    case MessagingItemType.CALENDAR:
                        createObject_ProcessCalenderResult();
                        break;

                    case MessagingItemType.CONTACTITEM:
                        createObject_ProcessContactResult();
                        break;
                }

                // A null or empty list stops after the reset above, so no work is queued and no
                // checked entries are cleared.
                if (p_ResultArray != null && 0 < p_ResultArray.Count)
                {

                    l_dicUqniue = createUniqueResultDictionary(p_ResultArray);
                    l_ResultObject = p_ResultArray;
                    // m_searchID is checked again after the pass over the list. If it changed in
                    // the meantime, the method returns before clearing checked entries or queueing
                    // any work.
                    if (p_searchID != m_searchID)   // Stop previous search result processing.
                        return;


                    switch (p_messagingItemType)
                    {
                        case MessagingItemType.ATTACHMENT:
                            {
                                // Checked entries are cleared before the new results are queued,
                                // so selections from the previous result set do not carry over.
                                // The params hold the list, typed as object, and TotalHitsCount,
                                // which is passed apart from the list's own Count.
                                m_ProcessAttachmentResult.ClearAllCheckedEntry(MessagingItemType.ATTACHMENT);

                                l_ProcessResultParams = new ProcessResultItem.ProcessResultItem.ProcessResultParams();
                                l_ProcessResultParams.ResultArray = l_ResultObject;
                                l_ProcessResultParams.ResultsCount = TotalHitsCount;
                                // QueueUserWorkItem returns at once, and ProcessResult later runs
                                // on a pool thread with the params as its state argument. This
                                // method does not wait for the table to fill, and the m_searchID
                                // checks here do not stop work that is already queued.
                                ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessAttachmentResult.ProcessResult), l_ProcessResultParams);
                            }
                            break;

                        case MessagingItemType.MAIL:
                            {
                                // The mail, calendar and contact cases follow the attachment
                                // sequence, each with its own processor field and with its own
                                // item type passed to ClearAllCheckedEntry.
                                m_ProcessMailResultItem.ClearAllCheckedEntry(MessagingItemType.MAIL);
                                l_ProcessResultParams = new ProcessResultItem.ProcessResultItem.ProcessResultParams();
                                l_ProcessResultParams.ResultArray = l_ResultObject;
                                l_ProcessResultParams.ResultsCount = TotalHitsCount;

                                ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessMailResultItem.ProcessResult), l_ProcessResultParams);
                            }
                            break;

                        case MessagingItemType.CALENDAR:
                            {
                                m_ProcessCalenderResult.ClearAllCheckedEntry(MessagingItemType.CALENDAR);
                                l_ProcessResultParams = new ProcessResultItem.ProcessResultItem.ProcessResultParams();
                                l_ProcessResultParams.ResultArray = l_ResultObject;
                                l_ProcessResultParams.ResultsCount = TotalHitsCount;

                                ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessCalenderResult.ProcessResult), l_ProcessResultParams);
                            }
                            break;

                        case MessagingItemType.CONTACTITEM:
                            {
                                m_ProcessContactResult.ClearAllCheckedEntry(MessagingItemType.CONTACTITEM);
                                l_ProcessResultParams = new ProcessResultItem.ProcessResultItem.ProcessResultParams();
                                l_ProcessResultParams.ResultArray = l_ResultObject;
                                l_ProcessResultParams.ResultsCount = TotalHitsCount;

                                ThreadPool.QueueUserWorkItem(new WaitCallback(m_ProcessContactResult.ProcessResult), l_ProcessResultParams);
                            }
                            break;
                    }
                }
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "Start_ProcessingResult", err);
            }
            finally
            {

            }
        }

        /// <summary>
        /// On the first call the attachment processor is built and passed through
        /// initProcessResultItemObject, which subscribes this class's handlers. Later calls only
        /// call Reset, so the handlers are attached once and the same instance serves every later
        /// attachment search.
        /// </summary>
        private void createObject_ProcessAttachmentResult()
        {
            if (m_ProcessAttachmentResult == null)
            {
                m_ProcessAttachmentResult = new ProcessResultItem.ProcessAttachmentResult();
                // The object overload of initProcessResultItemObject is chosen here. Its
                // ProcessResultItem return is cast back, and the field is set to whatever the
                // initializer returns.
                m_ProcessAttachmentResult = (ProcessResultItem.ProcessAttachmentResult)initProcessResultItemObject(m_ProcessAttachmentResult);

            }
            else
                m_ProcessAttachmentResult.Reset();
        }

        /// <summary>
        /// A ProcessContactResult argument matches the more specific overload of
        /// initProcessResultItemObject. Contacts therefore get PagingSize -1 and an OnCreateView
        /// subscription, in place of the check-box column, the configured paging size and the
        /// OnDataTableCreated/OnDataTableUpdated subscriptions that the other processors receive.
        /// </summary>
        private void createObject_ProcessContactResult()
        {
            if (m_ProcessContactResult == null)
            {
                m_ProcessContactResult = new ProcessResultItem.ProcessContactResult();
                m_ProcessContactResult = (ProcessResultItem.ProcessContactResult)initProcessResultItemObject(m_ProcessContactResult);
            }
            else
                m_ProcessContactResult.Reset();
        }

        /// <summary>
        /// The calendar processor uses the same create-once-then-Reset pattern and goes through the
        /// object overload of initProcessResultItemObject.
        /// </summary>
        private void createObject_ProcessCalenderResult()
        {
            if (m_ProcessCalenderResult == null)
            {
                m_ProcessCalenderResult = new ProcessResultItem.ProcessCalendarResult();
                m_ProcessCalenderResult = (ProcessResultItem.ProcessCalendarResult)initProcessResultItemObject(m_ProcessCalenderResult);
            }
            else
                m_ProcessCalenderResult.Reset();
        }

        /// <summary>
        /// The mail processor uses the same create-once-then-Reset pattern as attachments,
        /// including the check-box column and the configured paging size.
        /// </summary>
        private void createObject_ProcessMailResult()
        {
            if (m_ProcessMailResultItem == null)
            {
                m_ProcessMailResultItem = new ProcessResultItem.ProcessMailResult();
                m_ProcessMailResultItem = (ProcessResultItem.ProcessMailResult)initProcessResultItemObject(m_ProcessMailResultItem);
            }
            else
                m_ProcessMailResultItem.Reset();
        }

        /// <summary>
        /// Keeps the first Result for each ItemID and skips null entries. For example, results with
        /// ItemIDs A, B, A give two keys, A and B, with A bound to the first result. A null list
        /// throws inside the try, the error is logged, and an empty dictionary is returned.
        /// </summary>
        private Dictionary<object, Result> createUniqueResultDictionary(List<Result> p_ResultArray)
        {
            Dictionary<object, Result> l_dicUniqueList = new Dictionary<object, Result>();

            try
            {
                foreach (Result result in p_ResultArray)
                {
                    try
                    {
                        // A null ItemID makes ContainsKey throw ArgumentNullException. The inner
                        // catch logs it, that result is skipped, and the loop goes on.
                        if (result != null && !l_dicUniqueList.ContainsKey(result.ItemID))
                            l_dicUniqueList.Add(result.ItemID, result);
                    }
                    catch (Exception err)
                    {
                        SearchUserControl.LogError("BusinessLogic", "createUniqueResultDictionaryError while counting Attachment results", err);
                    }
                }
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "createUniqueResultDictionary", err);
            }
            finally
            {
                p_ResultArray = null;
            }

            return l_dicUniqueList;
        }

        /// <summary>
        /// Returns null when there is no builder. Otherwise it returns a new dictionary with up to
        /// four keys: Global from GetAttachmentFilters for the search mode, ItemType from
        /// GetItemTypeFilter, and FolderPath and PSTPaths from the builder's lists. A part that is
        /// null leaves its key out. Because the dictionary is new and each key is added once, Add
        /// cannot meet a duplicate.
        /// </summary>
        private Dictionary<SearchFilterItem, Filter[]> BuildAttachmentQueryForSearchEngine(QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messaingItemType, SearchMode p_SearchMode)
        {
            Dictionary<SearchFilterItem, Filter[]> l_SearchEngineQuery = null;
            ArrayList l_Filters = null;

            try
            {
                if (p_objQueryBuilder == null)
                    return l_SearchEngineQuery;

                l_SearchEngineQuery = new Dictionary<SearchFilterItem, Filter[]>();

                // If the ArrayList holds an element that is not a Filter, ToArray(typeof(Filter))
                // throws InvalidCastException. The catch below logs it, and the dictionary is
                // returned as filled up to that point.
                l_Filters = p_objQueryBuilder.GetAttachmentFilters(p_SearchMode);

                if (l_Filters != null)
                    l_SearchEngineQuery.Add(SearchFilterItem.Global, (Filter[])l_Filters.ToArray(typeof(Filter)));

                l_Filters = null;

                l_Filters = p_objQueryBuilder.GetItemTypeFilter(p_messaingItemType);

                if (l_Filters != null)
                    l_SearchEngineQuery.Add(SearchFilterItem.ItemType, (Filter[])l_Filters.ToArray(typeof(Filter)));

                l_Filters = null;

                // The builder's folder and reader lists are read directly from its fields. ToArray
                // makes a new array, so later changes to those lists do not alter this query,
                // although the Filter objects inside are shared with the builder.
                if (p_objQueryBuilder.m_FolderFilters != null)
                {
                    l_SearchEngineQuery.Add(SearchFilterItem.FolderPath, p_objQueryBuilder.m_FolderFilters.ToArray());
                }

                if (p_objQueryBuilder.m_ReaderFilters != null)
                {
                    l_SearchEngineQuery.Add(SearchFilterItem.PSTPaths, p_objQueryBuilder.m_ReaderFilters.ToArray());
                }
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "BuildAttachmentQueryForSearchEngine", err);
            }
            finally
            {
                l_Filters = null;
                p_objQueryBuilder = null;
            }

            return l_SearchEngineQuery;
        }

        /// <summary>
        /// Returns null when the builder is null or holds no UI filters for either the requested
        /// type or ATTACHMENT. Otherwise it builds Global from that type's filters, or from the
        /// ATTACHMENT filters as a fallback. It adds ItemType only for a type other than
        /// ATTACHMENT, then adds the FolderPath and PSTPaths lists when present.
        /// </summary>
        private Dictionary<SearchFilterItem, Filter[]> BuildItemQueryForSearchEngine(QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messaingItemType)
        {
            Dictionary<SearchFilterItem, Filter[]> l_SearchEngineQuery = null;
            ArrayList l_Filters = null;

            try
            {
                if (p_objQueryBuilder == null)
                    return l_SearchEngineQuery;

                // AddGolobalFilter runs before m_filtersFromUI is read, so whatever it changes on
                // the builder counts toward the check below and toward the filters collected.
                p_objQueryBuilder.AddGolobalFilter(p_messaingItemType);

                // A null result here gives the caller no dictionary at all, which is different
                // from an empty one.
                if (p_objQueryBuilder.m_filtersFromUI == null || (!p_objQueryBuilder.m_filtersFromUI.ContainsKey(p_messaingItemType) && !p_objQueryBuilder.m_filtersFromUI.ContainsKey(MessagingItemType.ATTACHMENT)))
                    return l_SearchEngineQuery;

                l_SearchEngineQuery = new Dictionary<SearchFilterItem, Filter[]>();
                l_Filters = new ArrayList();

                // Filters for the requested type take precedence over ATTACHMENT ones. Global
                // filters go first and None filters follow, in their stored order. For example,
                // MAIL with Global [g1] and None [n1, n2] gives Global = [g1, n1, n2].
                if (p_objQueryBuilder.m_filtersFromUI.ContainsKey(p_messaingItemType))
                {
                    if (p_objQueryBuilder.m_filtersFromUI[p_messaingItemType].ContainsKey(FilterType.Global))
                        l_Filters.AddRange(p_objQueryBuilder.m_filtersFromUI[p_messaingItemType][FilterType.Global]);

                    if (p_objQueryBuilder.m_filtersFromUI[p_messaingItemType].ContainsKey(FilterType.None))
                    {
                        l_Filters.AddRange(p_objQueryBuilder.m_filtersFromUI[p_messaingItemType][FilterType.None]);
                    }

                    l_SearchEngineQuery.Add(SearchFilterItem.Global, (Filter[])l_Filters.ToArray(typeof(Filter)));
                    l_Filters = null;

                    // The ItemType key is added only for types other than ATTACHMENT. A direct
                    // ATTACHMENT request therefore carries Global plus any folder and PST keys.
                    if (p_messaingItemType != MessagingItemType.ATTACHMENT)
                    {
                        l_Filters = p_objQueryBuilder.GetItemTypeFilter(p_messaingItemType);
                        l_SearchEngineQuery.Add(SearchFilterItem.ItemType, (Filter[])l_Filters.ToArray(typeof(Filter)));
                        l_Filters = null;
                    }
                }
                else if (p_objQueryBuilder.m_filtersFromUI.ContainsKey(MessagingItemType.ATTACHMENT))
                {

                    if (p_objQueryBuilder.m_filtersFromUI[MessagingItemType.ATTACHMENT].ContainsKey(FilterType.Global))
                        l_Filters.AddRange(p_objQueryBuilder.m_filtersFromUI[MessagingItemType.ATTACHMENT][FilterType.Global]);

                    if (p_objQueryBuilder.m_filtersFromUI[MessagingItemType.ATTACHMENT].ContainsKey(FilterType.None))
                        l_Filters.AddRange(p_objQueryBuilder.m_filtersFromUI[MessagingItemType.ATTACHMENT][FilterType.None]);

                    l_SearchEngineQuery.Add(SearchFilterItem.Global, (Filter[])l_Filters.ToArray(typeof(Filter)));
                    l_Filters = null;
                }

                // The folder and PST keys are added on either branch, after Global and ItemType.
                if (p_objQueryBuilder.m_FolderFilters != null)
                {
                    l_SearchEngineQuery.Add(SearchFilterItem.FolderPath, p_objQueryBuilder.m_FolderFilters.ToArray());
                }

                if (p_objQueryBuilder.m_ReaderFilters != null)
                {
                    l_SearchEngineQuery.Add(SearchFilterItem.PSTPaths, p_objQueryBuilder.m_ReaderFilters.ToArray());
                }

            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "BuildItemQueryForSearchEngine", err);
            }
            finally
            {
                p_objQueryBuilder = null;
                l_Filters = null;
            }

            return l_SearchEngineQuery;
        }
        #endregion

        #region Search Highlight Related
        /// <summary>
        /// The body as the index highlights it (the host answers OnGetHighlightedTokenEvent); the
        /// body unchanged when no handler is attached.
        /// </summary>
        internal string getHighlightedBodyFromIndex(string p_bodyContent, ISearch.MessagingItemType p_messagingItemType)
        {
            return cb != null ? cb(p_bodyContent, p_messagingItemType) : p_bodyContent;
        }

        /// <summary>
        /// Returns the mail body as HTML with matching terms wrapped in span tags for the preview.
        /// The path depends on MessageClass.m_strSearchMode and on
        /// m_SearchTypeWhenSearchWasClicked. An exception at any point is logged, and l_text is
        /// returned as it stood.
        /// </summary>
        internal string displayHtmlBodyForEmailPreview(string p_bodyContent)
        {
            string l_regexString;
            string l_text = "";
            HighlightTokens[] l_HighlightTokens = null;
            try
            {
                // Every mode other than the three phrase modes takes the index path. The index
                // marks the body, and the marked strings are then re-applied to the original body.
                if (MessageClass.m_strSearchMode != SearchMode.StrictPhraseWithForwardWildCardSearch &&
                    MessageClass.m_strSearchMode != SearchMode.StrictPhraseWithBothWildCardSearch &&
                    MessageClass.m_strSearchMode != SearchMode.ExactPhraseSearch)
                {
                    // When there are no body tokens, the original body is returned before the
                    // index is consulted.
                    l_HighlightTokens = GetHighlightTermsForField(SearchUserControl.g_SearchFiledMapping[SearchFieldItem.Body], MessagingItemType.MAIL);
                    if (l_HighlightTokens == null || l_HighlightTokens.Length == 0)
                    {
                        return p_bodyContent;
                    }
                    // The index-highlighted copy is used only to learn which strings it wrapped in
                    // spans. Those strings are then marked in p_bodyContent with this class's own
                    // span style, so the preview style does not depend on the index's markup.
                    l_text = getHighlightedBodyFromIndex(p_bodyContent, ISearch.MessagingItemType.MAIL);
                    List<string> l_TokensList = ExtractTokensFromHighlightedScript(l_text);
                    // Each extracted token is matched as literal text.
                    l_text = HighlightTokens(p_bodyContent, l_TokensList);
                }
                else //When Wildcard or weigtase search is performed
                {
                    // PreDefined and Advance searches use the regex path. Like the index path,
                    // they return the body unchanged when there are no body tokens.
                    if (MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.PreDefined || MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.Advance)
                    {
                        l_HighlightTokens = GetHighlightTermsForField(SearchUserControl.g_SearchFiledMapping[SearchFieldItem.Body], MessagingItemType.MAIL);
                        if (l_HighlightTokens == null || l_HighlightTokens.Length == 0)
                        {
                            return p_bodyContent;
                        }
                        l_text = displayHtmlBodyForEmailPreview_ForRegexSearch(p_bodyContent);
                    }
                    else
                    {
                        // Every other search type in the phrase modes goes through the steps
                        // below. A null or empty body leaves l_text as the empty string, and that
                        // is what gets returned.
                        l_HighlightTokens = GetHighlightTermsForField(SearchUserControl.g_SearchFiledMapping[SearchFieldItem.Body], MessagingItemType.MAIL);

                        string tag = @"</?[a-z][a-z0-9]*[^<>]*>";
                        Regex objAlphaRegex = null;
                        objAlphaRegex = new Regex(tag, RegexOptions.IgnoreCase);
                        if (!string.IsNullOrEmpty(p_bodyContent))
                        {
                            l_text = p_bodyContent;
                            int startIndex = 0;
                            if (startIndex != -1)
                                l_text = l_text.Substring(startIndex, l_text.Length - startIndex);
                            // Line breaks are removed and non-breaking spaces become the "&nbsp;"
                            // entity before matching. For example, "a\r\nb" becomes "ab".
                            l_text = l_text.Replace("\r\n", "");
                            l_text = l_text.Replace("\u00A0", "&nbsp;");
                            // With no tokens, the result is the body with line breaks removed and
                            // non-breaking spaces turned into entities.
                            if (l_HighlightTokens != null)
                            {
                                HighlightTokens[] arr_HTemp = l_HighlightTokens;
                                string replaceString;
                                string[] arr_caseSensitiveTokens = null;
                                #region APPLY EXACT PHRASE HIGHLIGHT FIRST
                                if (MessageClass.m_strSearchMode == SearchMode.ExactPhraseSearch)
                                {
                                    /// <summary>
                                    /// Why Exact Phrase highlight was being applied before Wordwheel Solid 0 tokens and the original Body Highlighting in the later phases?
                                    /// If the searched term was a subset of a word then Wordwheel Solid 0 term got highlighted or the complete word if it was part of Wordwheel Solid 0.
                                    /// If this term was a subset of a Wordwheel Solid 0 highlight term then it was never highlighted.
                                    /// So Exact Phrase Highlight was applied in mid. This left the need of Highlighting Solid 0 tokens first
                                    /// </summary>
                                    HashSet<string> l_ExactPhraseTokensSet = new HashSet<string>(StringComparer.Ordinal);
                                    // Tokens that ExactQuotedSearch turns into a matcher are used
                                    // up here. All other tokens stay in filteredTokens for the
                                    // case-sensitive or wildcard step that follows.
                                    List<HighlightTokens> filteredTokens = new List<HighlightTokens>(l_HighlightTokens.Length);
                                    for (int tokenIndex = 0; tokenIndex < l_HighlightTokens.Length; tokenIndex++)
                                    {
                                        var token = l_HighlightTokens[tokenIndex];
                                        if (token == null || string.IsNullOrWhiteSpace(token.value))
                                            continue;

                                        if (!ExactQuotedSearch.TryCreate(token.value, out ExactQuotedSearch.ExactQuery exactQuery) || exactQuery == null || exactQuery.Matcher == null)
                                        {
                                            filteredTokens.Add(token);
                                            continue;
                                        }

                                        string regExPattern = exactQuery.Matcher.ToString();
                                        // The ordinal HashSet of pattern strings makes two tokens
                                        // that yield the same pattern highlight only once. Without
                                        // it, the same text would be wrapped in nested spans.
                                        if (!l_ExactPhraseTokensSet.Add(regExPattern))
                                        {
                                            continue;
                                        }

                                        // ColorTranslator.ToHtml gives a named color such as
                                        // "Yellow" for known colors and "#RRGGBB" for others. The
                                        // style value is unquoted, as in <span
                                        // style=background-color:Yellow>.
                                        replaceString = ColorTranslator.ToHtml(MessageClass.m_textHighlightColor);
                                        // These lookbehinds sit after the pattern, so they test
                                        // the text just before the end of a match. A match ending
                                        // inside a tag, such as "test" in <a href="test">, or
                                        // inside an entity like "&amp;", is left alone.
                                        string strInverseHtmlTagChk = @"(?<!<[^>]*)";
                                        string strInverseHtmlAngleBrachet = "(?<!&[^;]*)";
                                        string strInverseHtmlHeadTag = @"(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";

                                        // The match ignores case, but the evaluator reinserts
                                        // x.Value, so the body keeps its original casing inside
                                        // the span.
                                        Regex l_regexHelper = new Regex(regExPattern + strInverseHtmlTagChk + strInverseHtmlAngleBrachet + strInverseHtmlHeadTag,
                                            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

                                        l_text = l_regexHelper.Replace(l_text, new MatchEvaluator(x =>
                                                    {
                                                        return "<span style=background-color:" + replaceString + ">" + x.Value + "</span>";
                                                    }));
                                    }

                                    // When every token was an exact phrase, the array becomes
                                    // null. The case-sensitive step below is then skipped, and the
                                    // wildcard path receives null.
                                    l_HighlightTokens = filteredTokens.Count == 0 ? null : filteredTokens.ToArray();
                                }
                                #endregion
                                // MessageClass.WildCardSearch decides between the case-sensitive
                                // loop and getHighlightedBodyForWildCardSearch.
                                if (!MessageClass.WildCardSearch)
                                {
                                    // Apply "Case Sensitive" highlighting
                                    arr_caseSensitiveTokens = l_HighlightTokens == null ? null : getCaseSensitiveHighlightTokens(p_bodyContent, l_HighlightTokens);

                                    if (arr_caseSensitiveTokens != null && arr_caseSensitiveTokens.Length > 0)
                                    {
                                        foreach (string str in arr_caseSensitiveTokens)
                                        {
                                            // Each token is cleaned before use: a doubled
                                            // apostrophe becomes one, and angle brackets are
                                            // dropped. For example, "O''Brien<b>" becomes
                                            // "O'Brienb".
                                            replaceString = str.Replace("''", "'");
                                            replaceString = replaceString.Replace("<", "");
                                            replaceString = replaceString.Replace(">", "");

                                            // Backslashes are doubled before
                                            // espaceSpecialCharacters runs, so the backslashes it
                                            // adds are not doubled again. For example, a.b\c
                                            // becomes a.b\\c and then a\.b\\c, which matches the
                                            // literal text a.b\c.
                                            l_regexString = replaceString.Replace(@"\", @"\\");
                                            l_regexString = espaceSpecialCharacters(l_regexString);
                                            try
                                            {
                                                string strInverseHtmlTagChk = @"(?<!<[^>]*)";
                                                string strInverseHtmlAngleBrachet = "(?<!&[^;]*)";
                                                string strInverseHtmlHeadTag = @"(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";
                                                string replaceString1 = "<span style=background-color:" + ColorTranslator.ToHtml(MessageClass.m_textHighlightColor) + ">" + replaceString + "</span>";
                                                // Regex.Replace without options is case-sensitive.
                                                // Only exact-case occurrences are wrapped, so the
                                                // inserted token text equals the text it replaces. A
                                                // failure for one token is logged, and the next
                                                // token is still tried.
                                                l_text = Regex.Replace(l_text, l_regexString + strInverseHtmlTagChk + strInverseHtmlAngleBrachet + strInverseHtmlHeadTag, replaceString1);
                                            }
                                            catch (Exception err)
                                            {
                                                SearchUserControl.LogError("BusinessLogic", "displayHtmlBodyForEmailPreview", err);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Wildcard highlighting is handed off with whatever tokens the
                                    // exact-phrase step left.
                                    l_text = getHighlightedBodyForWildCardSearch(p_bodyContent, l_HighlightTokens);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "displayHtmlBodyForEmailPreview", err);
            }
            finally
            {
                l_HighlightTokens = null;
                p_bodyContent = null;
            }

            return l_text;
        }

        /// <summary>
        /// Collects the distinct inner texts of span elements, in the order they first appear. For
        /// example, "&lt;span a&gt;cat&lt;/span&gt; &lt;span b&gt;cat&lt;/span&gt;
        /// &lt;span&gt;dog&lt;/span&gt;" gives ["cat", "dog"].
        /// </summary>
        internal List<string> ExtractTokensFromHighlightedScript(string p_bodyContent)
        {
            String regex = "<span.*?>(.*?)<\\/span>";

            // The pattern is case-sensitive, so "<SPAN" is not matched. Its "." does not cross
            // line breaks, so a span whose text spans lines is not captured. A null body throws
            // here, and the exception reaches the caller's catch.
            MatchCollection lstMatches = Regex.Matches(p_bodyContent, regex);

            List<string> tokenList = new List<string>();

            if (lstMatches.Count > 0)
            {

                foreach (Match m in lstMatches)
                {
                    // Groups[1] is the lazily matched text between the opening tag and the first
                    // following "</span>". List.Contains compares strings by value, which removes
                    // repeats.
                    if(!tokenList.Contains(m.Groups[1].ToString()))
                        tokenList.Add(m.Groups[1].ToString());
                }
            }

            return tokenList;
        }

        /// <summary>
        /// Tokens are applied in list order to the text left by the previous token, so a later
        /// token can match inside span markup added earlier. Each token is matched as literal text.
        /// </summary>
        internal string HighlightTokens(string str, List<string> Tokens)
        {
            string l_text = str;

            // These lookbehinds leave a match alone when its end sits inside a tag or an entity.
            // For example, with the token cat, "cat <a title=cat>" gets its first cat wrapped but
            // not the one in the attribute.
            string strInverseHtmlTagChk = @"(?<!<[^>]*)";
            string strInverseHtmlAngleBrachet = "(?<!&[^;]*)";
            string strInverseHtmlHeadTag = @"(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";

            try
            {
                if (Tokens != null && Tokens.Count > 0)
                {
                    foreach (string strTerm in Tokens)
                    {
                        // Regex.Escape makes characters such as "." or "(" in a term match
                        // literally. No options are passed, so the match is case-sensitive.
                        l_text = Regex.Replace(l_text, Regex.Escape(strTerm) + strInverseHtmlTagChk + strInverseHtmlAngleBrachet + strInverseHtmlHeadTag, m => "<span style=background-color:" + ColorTranslator.ToHtml(MessageClass.m_textHighlightColor) + ">" + m.Value + "</span>");
                    }
                }
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "HighlightTokens", err);
            }

            return l_text;
        }
        #endregion

        /// <summary>
        /// Returns true when the string has no \w character; \w covers letters, digits and
        /// underscore. For example, "!@#" gives true, "a!" gives false, "_" gives false, and the
        /// empty string gives true. A null string throws inside the try, is logged, and gives
        /// false.
        /// </summary>
        internal bool CheckWhetherStringContainsOnlySpecialChars(string searchString)
        {
            string l_testFn = "CheckWhetherStringContainsOnlySpecialChars";
            string l_stringTextExpression = @"\w";

            bool isOnlySpecial = false;
            try
            {
                Match l_objMatch = Regex.Match(searchString, l_stringTextExpression, RegexOptions.IgnoreCase);
                if (l_objMatch.Success)
                {
                    isOnlySpecial = false;

                }
                else
                {
                    //This means that none of the characters in the string is a word character (\w).
                    //Hence our search item contains only special characters.
                    isOnlySpecial = true;
                }
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", l_testFn, err);

            }
            return isOnlySpecial;
        }

        /// <summary>
        /// TO PERFORM THE REGEX SEARCH WITH THE PREDEFINED OPTIONS AND ADVANCE SEARCH
        /// </summary>
        internal string displayHtmlBodyForEmailPreview_ForRegexSearch(string p_bodyContent)
        {
            string l_text = "";
            HighlightTokens[] l_HighlightTokens = null;
            try
            {
                // Only the first token's value is compiled here. The Regex constructor throws when
                // that value is not valid pattern syntax, and the catch below logs it.
                l_HighlightTokens = GetHighlightTermsForField(SearchUserControl.g_SearchFiledMapping[SearchFieldItem.Body], MessagingItemType.MAIL);
                if (l_HighlightTokens != null)
                {
                    string searchString = l_HighlightTokens[0].value;
                    Regex objRegex = null;
                    objRegex = new Regex(searchString, RegexOptions.IgnoreCase);

                    if (!string.IsNullOrEmpty(p_bodyContent))
                    {
                        l_text = p_bodyContent;
                        int startIndex = 0;
                        if (startIndex != -1)
                            l_text = l_text.Substring(startIndex, l_text.Length - startIndex);
                        l_text = l_text.Replace("\r\n", "");
                        l_text = l_text.Replace("\u00A0", "&nbsp;");
                        if (l_HighlightTokens != null)
                        {
                            string[] arr_reqMatchedValues = null;
                            // FindAndHighlightTokens is given the original p_bodyContent and the
                            // full token array.
                            l_text = FindAndHighlightTokens(p_bodyContent, l_HighlightTokens);
                        }
                    }
                }
                // When there are no tokens or the highlight step gives an empty string, the
                // original body is returned instead of "".
                if (string.IsNullOrEmpty(l_text))
                    l_text = p_bodyContent;
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "displayHtmlBodyForEmailPreview_ForRegexSearch", err);
            }
            finally
            {
                l_HighlightTokens = null;
                p_bodyContent = null;
            }

            return l_text;
        }

        /// <summary>
        /// Puts a backslash before each listed character so the text matches literally in a
        /// pattern. For example, "1+1=2?" becomes "1\+1=2\?". A backslash is not in the list, so
        /// the callers double backslashes first. A null text throws inside the try, is logged, and
        /// null is returned.
        /// </summary>
        private string espaceSpecialCharacters(string text)
        {
            try
            {
                char[] arrAngle = new char[] { '?', '[', ']', '{', '}', '|', '&', '^', '%', '$', '+', '*', '(', ')', '<', '>', '.' };
                for (int i = 0; i < arrAngle.Length; i++)
                    text = text.Replace(arrAngle[i].ToString(), @"\" + arrAngle[i]);

                return text;
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "espaceSpecialCharacters", err);
                return text;
            }
        }
        #region GetItem/Event Register for ProcestResultItem class objects.
        /// <summary>
        /// Applies the common setup and then the table options used by mail, calendar and
        /// attachment processors: the check-box column, the configured paging size, and the
        /// created/updated table events. An exception is logged, and the object is returned as far
        /// as it was set up.
        /// </summary>
        private SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem initProcessResultItemObject(object p_object)
        {
            SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem l_object = null;
            try
            {
                l_object = initCommon_ProcessResultItem(p_object);
                l_object.AddCheckBoxColumn = true;
                // The page size is read from MessageClass.m_ItemsPerPageCount once, when the
                // processor is first created.
                l_object.PagingSize = SearchUI.MessageClass.m_ItemsPerPageCount;
                l_object.OnDataTableCreated += new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem.DataTableCreated(ProcessResultItem_EventCreateDataTable);
                l_object.OnDataTableUpdated += new DataTableWithPaging.DataTableUpdated(ProcessResult_OnDataTableUpdated);

                return l_object;
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "initProcessResultItemObject", err);
                return l_object;
            }
            finally
            {
                p_object = null;
            }
        }

        /// <summary>
        /// The contact-specific overload gets the same common setup and then its own PagingSize and
        /// view event. The compiler chooses it over the object overload whenever the argument's
        /// static type is ProcessContactResult.
        /// </summary>
        private SelriVel.Tools.SearchUI.ProcessResultItem.ProcessContactResult initProcessResultItemObject(SelriVel.Tools.SearchUI.ProcessResultItem.ProcessContactResult p_object)
        {
            SelriVel.Tools.SearchUI.ProcessResultItem.ProcessContactResult l_object = null;
            try
            {
                l_object = (SelriVel.Tools.SearchUI.ProcessResultItem.ProcessContactResult)initCommon_ProcessResultItem(p_object);
                l_object.PagingSize = -1;
                l_object.OnCreateView += new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessContactResult.CreateView(ProcessResult_OnCreateView);

                return l_object;
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "initProcessResultItemObject", err);
                return l_object;
            }
            finally
            {
                p_object = null;
            }
        }

        /// <summary>
        /// A contact view is sent to the same table-created handler as the other processors, with a
        /// null column dictionary.
        /// </summary>
        private void ProcessResult_OnCreateView(DataTableWithPaging p_dataTableWithPaging)
        {
            try
            {
                ProcessResultItem_EventCreateDataTable(p_dataTableWithPaging, null);
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "ProcessResult_OnCreateView", err);
            }
        }
        

        private SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem initCommon_ProcessResultItem(object p_object)
        {
            // The cast happens before the try. An argument that is not a ProcessResultItem throws
            // InvalidCastException to the caller without being logged here.
            SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem l_object = (SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem)p_object;
            try
            {
                // The flags and the stop event are reset before any results are processed. This
                // runs only for a newly built processor; existing ones go through Reset in the
                // createObject_ methods.
                l_object.isItemFound = false;
                l_object.Stop = false;
                l_object.HashCodeColumnName = MessageClass.HashCodeColumnName;
                l_object.StopSearchManualResetEvent.Reset();

                // These four handlers are subscribed on every processor type. Because
                // initialization runs once per object, each handler is attached only once.
                l_object.OnGetResultObject += new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem.GetResultObject(ProcessResultItem_OnGetResultObject);

                l_object.OnShowProcessing += new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem.ShowProcessing(ProcessResultItem_OnShowProcessing);
                l_object.OnHideProcessing += new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem.HideProcessing(ProcessResultItem_OnHideProcessing);
                l_object.OnGetSearchResultsEvent += new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem.GetSearchResultsDelegate(p_objProcessResult_OnGetSearchResultsEvent);

                return l_object;
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "initCommon_ProcessResultItem", err);
                return l_object;
            }
            finally
            {
                p_object = null;
            }
        }

        /// <summary>
        /// Packs the item type, start index and paging flag into GetResultsParams and returns what
        /// bz gives for them. When bz is null, the exception thrown is caught at once, so the
        /// caller gets null both when bz is unset and when it fails.
        /// </summary>
        private List<Result> p_objProcessResult_OnGetSearchResultsEvent(ISearch.MessagingItemType p_ItemType, int StartIndex, bool ConsiderPaging)
        {
            try
            {
                if (bz != null)
                {
                    GetResultsParams getResultsParams = new GetResultsParams();
                    getResultsParams.itemType = p_ItemType;
                    getResultsParams.StartCount = StartIndex;
                    getResultsParams.ConsiderPaging = ConsiderPaging;

                    return bz(getResultsParams);
                }
                else
                    throw new Exception("Event OnGetSearchResults is not registered.");
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "p_objProcessResult_OnGetSearchResultsEvent", err);

            }
            return null;
        }

        /// <summary>
        /// Passes the updated row range to bo when it is set. Errors are logged and not rethrown,
        /// so the processor that raised the event never sees them.
        /// </summary>
        private void ProcessResult_OnDataTableUpdated(int p_start, int p_end)
        {
            try
            {
                if (bo != null)
                    bo(p_start, p_end);
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "ProcessResult_OnDataTableUpdated", err);
            }
        }
        /// <summary>
        /// Calls ba and then bn with the table name, logging in between. Each is skipped when null.
        /// </summary>
        private void ProcessResultItem_OnHideProcessing(string p_tableName)
        {
            try
            {
                bool l_visible = false;
                if (ba != null)
                    ba(p_tableName);
                SearchUserControl.LogInfo("BusinessLogic", "ProcessResultItem_OnHideProcessing", "p_tableName = : " + p_tableName);
                if (bn != null)
                    bn(p_tableName);

            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "ProcessResultItem_OnHideProcessing", err);
            }
        }

        /// <summary>
        /// Logs the table name, then calls bm when it is set.
        /// </summary>
        private void ProcessResultItem_OnShowProcessing(string p_tableName)
        {
            try
            {
                SearchUserControl.LogInfo("BusinessLogic", "ProcessResultItem_OnShowProcessing", "p_tableName = : " + p_tableName);
                if (bm != null)
                    bm(p_tableName);

            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "ProcessResultItem_OnShowProcessing", err);
            }
        }

        /// <summary>
        /// Returns what bd gives for the id, or null when bd is unset or throws.
        /// </summary>
        private object ProcessResultItem_OnGetResultObject(object p_ID)
        {
            object l_result = null;
            try
            {
                if (bd != null)
                    return bd(p_ID);
                else
                    return l_result;
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "ProcessResultItem_OnResultRequest", err);
                return l_result;
            }
            finally
            {
                p_ID = null;
            }
        }

        /// <summary>
        /// Passes the table and the column dictionary to be when it is set. The column dictionary
        /// is null when the call comes from the contact view path.
        /// </summary>
        private void ProcessResultItem_EventCreateDataTable(DataTableWithPaging p_dataTableWithPaging, Dictionary<string, ClassDataTable.GridViewHeaderDetails> visibleColumnsDictionary)
        {
            try
            {
                if (be != null)
                    be(p_dataTableWithPaging, visibleColumnsDictionary);
            }
            catch (Exception err)
            {
                SearchUserControl.LogError("BusinessLogic", "ProcessResultItem_EventCreateDataTable", err);
            }
            finally
            {
                p_dataTableWithPaging = null;
                visibleColumnsDictionary = null;
            }
        }
        #endregion

    }
}
