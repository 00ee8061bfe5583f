/*
 * Runs searches over mail, calendar, contact and attachment items through query builders, sets up
 * the highlighting tokens for each search and passes the results on to Start_ProcessingResult.
 * StartSearch uses only the first query builder, while StartRegularExprSearch runs every builder
 * and merges their results and token dictionaries. The two search methods, StopSearch and ResetAll
 * share m_searchID, m_objQueryBuilder and m_highlightingTokensDictionary. They also share
 * isSearchEngineBusy, which a search resets while engine queries run and sets in a finally block.
 * StopSearch waits on that event before it asks the result processors to stop, so the engine goes
 * idle before processing is halted.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using PrinoVex.ISearch;
using System.Collections.Generic;
using PrinoVex;
using System.Threading;

namespace SelriVel.Tools.SearchUI
{
	internal partial class BusinessLogic
	{
		/// <summary>
		/// Chains to the parameterless constructor first, so the field defaults and the filter
		/// dictionary exist before the file is read. It then rebuilds the filter dictionary and
		/// calls BinaryDesirialize on the named file. Any exception from either call is logged and
		/// not rethrown, so construction still succeeds.
		/// </summary>
		internal BusinessLogic(string p_savedResultsFileName) : this()
		{
			SearchStore searchStore = null;
			try
			{
				CreateFilterCriteriaDictionary();
				searchStore = BinaryDesirialize(p_savedResultsFileName);
			}
			catch (Exception ex)
			{
				SearchUserControl.LogError("BusinessLogic", "BusinessLogic", ex);
			}
			finally
			{
				searchStore = null;
            }
		}

		internal BusinessLogic()
		{
			this.m_currentResultName = string.Empty;
			this.m_savedResultNamesList = null;
			// m_charsToExclude always starts with exactly five characters: tab, line feed,
			// carriage return, comma and semicolon.
			this.m_charsToExclude = new List<char>();
			this.m_charsToExclude.Add('\t');
			this.m_charsToExclude.Add('\n');
			this.m_charsToExclude.Add('\r');
			this.m_charsToExclude.Add(',');
			this.m_charsToExclude.Add(';');
			this.m_FilterList = null;
			this.m_objQueryBuilder = null;
			this.m_highlightingTokensDictionary = null;
			this.m_searchEngineQueryCount = 0;
			// The event is created signalled, so a StopSearch call made before any search has
			// started returns from WaitOne at once instead of blocking.
			this.isSearchEngineBusy = new ManualResetEvent(true);
			this.m_ProcessMailResultItem = null;
			this.m_ProcessAttachmentResult = null;
			this.m_ProcessContactResult = null;
			this.m_ProcessCalenderResult = null;
			this.m_QueryBuilders = null;
			try
			{
				// A failure here is logged so that construction still completes.
				CreateFilterCriteriaDictionary();
			}
			catch (Exception ex)
			{
				SearchUserControl.LogError("BusinessLogic", "BusinessLogic", ex);
			}
		}

		/// <summary>
		/// Builds a new dictionary on each call and replaces the old one, so calling it twice
		/// cannot hit Dictionary.Add's duplicate-key exception. Contacts and calendar are added
		/// only when their MessageClass flags are on. MAIL and ATTACHMENT are always added, and
		/// every value is true.
		/// </summary>
		private void CreateFilterCriteriaDictionary()
		{
			m_selectedMessagingItemType = new Dictionary<MessagingItemType, bool>();
			if (MessageClass.ShowContacts)
			{
				m_selectedMessagingItemType.Add(MessagingItemType.CONTACTITEM, true);
            }
			if (MessageClass.ShowCalendar)
			{
				m_selectedMessagingItemType.Add(MessagingItemType.CALENDAR, true);
            }
			m_selectedMessagingItemType.Add(MessagingItemType.MAIL, true);
			m_selectedMessagingItemType.Add(MessagingItemType.ATTACHMENT, true);
		}

		/// <summary>
		/// Scans every running process and kills those whose name equals EXCEL, WINWORD or
		/// POWERPNT, using an exact, case-sensitive comparison. The try surrounds the whole loop,
		/// so the first exception ends the scan and is logged.
		/// </summary>
		public void KillAllRelatedSubProcesses()
		{
			try
			{
				Process[] processes = Process.GetProcesses();
				foreach (Process process in processes)
				{
					if (process.ProcessName.ToString().Equals("EXCEL"))
					{
						process.Kill();
                    }
					if (process.ProcessName.Equals("WINWORD"))
					{
						process.Kill();
					}
					if (process.ProcessName.Equals("POWERPNT"))
					{
						process.Kill();
					}
				}
			}
			catch (Exception ex)
			{
				SearchUserControl.LogError("BusinessLogic", "ShowAttachmentPreview", ex);
			}
		}

		/// <summary>
		/// Clears the current result name, the query builder, the highlighting dictionary and the
		/// builder list, then returns true. It returns false only if an exception is caught.
		/// m_searchID and the result processors are left as they are.
		/// </summary>
		internal bool ResetAll()
		{
			bool result;
			try
			{
				this.m_currentResultName = string.Empty;
				this.m_objQueryBuilder = null;
				this.m_highlightingTokensDictionary = null;
				this.m_QueryBuilders = null;
				result = true;
			}
			catch (Exception ex)
			{
				SearchUserControl.LogError("BusinessLogic", "ResetAll", ex);
				result = false;
			}
			return result;
		}

		internal void StopSearch()
		{
			try
			{
				SearchUserControl.LogInfo("BusinessLogic", "StopSearch", "");
				// Cleared before any waiting, so the field no longer holds the ID that StartSearch
				// or StartRegularExprSearch stored for the running search.
				this.m_searchID = null;
				bool stopSearchEngine = bg != null;
				if (stopSearchEngine)
				{
					bg();
                }
				SearchUserControl.LogInfo("BusinessLogic", "StopSearch", "Before: isSearchEngineBusy.WaitOne");
				// Blocks until isSearchEngineBusy is set, which the search methods do in their
				// finally blocks. When no search is running, the event is already signalled and
				// the call returns at once.
				isSearchEngineBusy.WaitOne();
				SearchUserControl.LogInfo("BusinessLogic", "StopSearch", "After: isSearchEngineBusy.WaitOne");
				// A processor is stopped only when it exists and its isItemFound is true. Its Stop
				// flag is set and the call then waits on its StopSearchManualResetEvent. The four
				// processors are handled one after another in the order attachments, mail,
				// contacts, calendar, so the total wait is the sum of their waits.
				bool flag2 = this.m_ProcessAttachmentResult != null && this.m_ProcessAttachmentResult.isItemFound;
				if (flag2)
				{
					this.m_ProcessAttachmentResult.Stop = true;
					this.m_ProcessAttachmentResult.StopSearchManualResetEvent.WaitOne();
				}
				bool flag3 = this.m_ProcessMailResultItem != null && this.m_ProcessMailResultItem.isItemFound;
				if (flag3)
				{
					this.m_ProcessMailResultItem.Stop = true;
					this.m_ProcessMailResultItem.StopSearchManualResetEvent.WaitOne();
				}
				bool flag4 = this.m_ProcessContactResult != null && this.m_ProcessContactResult.isItemFound;
				if (flag4)
				{
					this.m_ProcessContactResult.Stop = true;
					this.m_ProcessContactResult.StopSearchManualResetEvent.WaitOne();
				}
				if (this.m_ProcessCalenderResult != null && this.m_ProcessCalenderResult.isItemFound)
				{
					this.m_ProcessCalenderResult.Stop = true;
					this.m_ProcessCalenderResult.StopSearchManualResetEvent.WaitOne();
				}
				// The result name is cleared only after every processor that was asked to stop has
				// signalled back, and only then is bh invoked if it has a handler.
				this.m_currentResultName = string.Empty;
				bool stoped = this.bh != null;
				if (stoped)
				{
					this.bh();
				}
			}
			catch (Exception ex)
			{
				SearchUserControl.LogError("BusinessLogic", "StopSearch", ex);
			}
		}

		/// <summary>
		/// Format "N" gives 32 hexadecimal digits with no hyphens. If an exception is caught, an
		/// empty string is returned instead.
		/// </summary>
		private string generateID()
		{
			string result;
			try
			{
                Guid guid = Guid.NewGuid();
				result = guid.ToString("N");
			}
			catch (Exception ex)
			{
				SearchUserControl.LogError("BusinessLogic", "generateID", ex);
				result = string.Empty;
			}
			return result;
		}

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
        /// p_Params must be a StartSearchParams. A wrong type, or an empty objQueryBuilders list,
        /// throws inside the outer try and is only logged. Only the builder at index 0 is searched.
        /// </summary>
        internal void StartSearch(object p_Params)
        {
            string mainId = string.Empty;
            SearchUserControl.StartSearchParams objStartSearchParams = null;
            try
            {
                
                SearchUserControl.LogInfo("BusinessLogic", "StartSearch", "Start");

                objStartSearchParams = (SearchUserControl.StartSearchParams)p_Params;
                QueryBuilderClass objQueryBuilder = (QueryBuilderClass)(objStartSearchParams.objQueryBuilders[0]);
                m_objQueryBuilder = objQueryBuilder;
                // With no builder, or with neither UI filters nor a global filter, nothing is
                // searched and only bf is invoked.
                if (objQueryBuilder == null || (objQueryBuilder.m_filtersFromUI == null && string.IsNullOrEmpty(objQueryBuilder.m_globalFilter)))
                {
                    bf?.Invoke();
                }
                else
                {
                    // The whole search, including the closing bf call, runs only when bc has a
                    // handler. Otherwise the method does nothing beyond logging.
                    if (bc != null)
                    {
                        // Every search gets a new ID, which is stored in m_searchID and passed to
                        // each sub-search and processing call.
                        mainId = generateID();
                        m_searchID = mainId;
                        int total = 0;
                        int totalItemResult = 0;
                        List<ISearch.Result> attachmentResults = new List<ISearch.Result>();
                        List<ISearch.Result> attachmentResult;
                        List<ISearch.Result> mailResult = null;
                        List<ISearch.Result> contactResult = null;
                        List<ISearch.Result> calenderResult = null;
                        // General and Proximity searches use regex tokens in RegexFullSearch mode
                        // and General-type tokens in any other mode. PreDefined searches always
                        // use regex tokens. Any other search type keeps whatever dictionary a
                        // previous search left.
                        if ((objStartSearchParams.searchType == SearchUserControl.SearchType.General) || (objStartSearchParams.searchType == SearchUserControl.SearchType.Proximity))
                        {
                            if (objStartSearchParams.objSearchMode == ISearch.SearchMode.RegexFullSearch)
                            {
                                m_highlightingTokensDictionary = this.createHighlightingTokensForRegexSearch(objQueryBuilder, objStartSearchParams.searchType);
                            }
                            else
                            {
                                m_highlightingTokensDictionary = createHighlightingTokens(objQueryBuilder, SearchUserControl.SearchType.General, objStartSearchParams.objSearchMode, null);
                            }
                        }
                        else if (objStartSearchParams.searchType == SearchUserControl.SearchType.PreDefined)
                        {
                            m_highlightingTokensDictionary = this.createHighlightingTokensForRegexSearch(objQueryBuilder, objStartSearchParams.searchType);
                        }
                        try
                        {
                            // Marks the engine busy. The matching Set is in the finally block, so
                            // StopSearch is released even when a sub-search throws.
                            isSearchEngineBusy.Reset();
                            int lMainItemResult = 0;
                            int attachmentItemResult = 0;
                            int calenderItemResult = 0;
                            int contactItemResult = 0;
                            // In attachment-only mode, mail, calendar and contacts are skipped,
                            // but attachments are still searched when ShowAttachments is on.
                            bool attachmentOnly = IsAttachmentResultMode(objQueryBuilder);
                            // Each item type is searched when the global filter is non-empty or
                            // the UI filters contain that type. Example: with an empty global
                            // filter, UI filter keys MAIL and ATTACHMENT, and ShowCalendar on,
                            // mail and attachments are searched and calendar is skipped.
                            if (!attachmentOnly && (!string.IsNullOrEmpty((objQueryBuilder.m_globalFilter)) || (objQueryBuilder.m_filtersFromUI != null && objQueryBuilder.m_filtersFromUI.ContainsKey(MessagingItemType.MAIL))))
                            {
                                total = StartItemSearchWithoutAttachment(mainId, objQueryBuilder, MessagingItemType.MAIL, objStartSearchParams, out mailResult, out lMainItemResult);
                                // totalItemResult sums the per-type item counts returned through
                                // the last out parameter of each sub-search.
                                totalItemResult += lMainItemResult;
                            }
                            if (!attachmentOnly && MessageClass.ShowCalendar)
                            {
                                if ((!string.IsNullOrEmpty((objQueryBuilder.m_globalFilter)) || (objQueryBuilder.m_filtersFromUI != null && objQueryBuilder.m_filtersFromUI.ContainsKey(MessagingItemType.CALENDAR))))
                                {
                                    total += StartItemSearchWithoutAttachment(mainId, objQueryBuilder, MessagingItemType.CALENDAR, objStartSearchParams, out calenderResult, out calenderItemResult);
                                    totalItemResult += calenderItemResult;
                                }
                            }
                            if (!attachmentOnly && MessageClass.ShowContacts)
                            {
                                if ((!string.IsNullOrEmpty((objQueryBuilder.m_globalFilter)) || (objQueryBuilder.m_filtersFromUI != null && objQueryBuilder.m_filtersFromUI.ContainsKey(MessagingItemType.CONTACTITEM))))
                                {
                                    total += StartItemSearchWithoutAttachment(mainId, objQueryBuilder, MessagingItemType.CONTACTITEM, objStartSearchParams, out contactResult, out contactItemResult);
                                    totalItemResult += contactItemResult;
                                }
                            }

                            if ((MessageClass.ShowAttachments))
                            {
                                if ((!string.IsNullOrEmpty((objQueryBuilder.m_globalFilter)) || (objQueryBuilder.m_filtersFromUI != null && objQueryBuilder.m_filtersFromUI.ContainsKey(MessagingItemType.ATTACHMENT))))
                                {
                                    total += StartAttachmentSearch(mainId, objQueryBuilder, MessagingItemType.ATTACHMENT, objStartSearchParams, out attachmentResult, out attachmentItemResult);
                                    // Attachment hits are copied into attachmentResults, which is
                                    // the list handed to processing below.
                                    if (attachmentResult != null && attachmentResult.Count > 0) attachmentResults.AddRange(attachmentResult);
                                    attachmentResult = null;
                                    totalItemResult += attachmentItemResult;
                                }
                            }

                            if (bj != null)
                            {
                                // bj receives the summed item count before any processing starts.
                                // Example: 5 mail, 2 calendar and 3 attachment items give bj(10).
                                bj(totalItemResult);
                            }
                            // Processing runs in the order mail, calendar, contacts, attachments.
                            // A type is processed only when its result list is non-empty, under
                            // the same mode and visibility flags that controlled its search.
                            if (!attachmentOnly && mailResult != null && mailResult.Count > 0) Start_ProcessingResult(mainId, mailResult, lMainItemResult, MessagingItemType.MAIL);
                            if (!attachmentOnly && MessageClass.ShowCalendar && calenderResult != null && calenderResult.Count > 0)
                                Start_ProcessingResult(mainId, calenderResult, calenderItemResult, MessagingItemType.CALENDAR);
                            if (!attachmentOnly && MessageClass.ShowContacts && contactResult != null && contactResult.Count > 0)
                            {
                                Start_ProcessingResult(mainId, contactResult, contactItemResult, MessagingItemType.CONTACTITEM);
                            }
                            if (attachmentResults != null && attachmentResults.Count > 0)
                            {
                                Start_ProcessingResult(mainId, attachmentResults, attachmentItemResult, MessagingItemType.ATTACHMENT);
                            }
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError("BusinessLogic", "StartSearch", ex);
                        }
                        finally
                        {
                            // This runs after the processing calls above have returned or thrown,
                            // so the engine counts as busy until then.
                            isSearchEngineBusy.Set();
                            attachmentResult = null;
                            attachmentResults = null;
                            contactResult = null;
                            mailResult = null;
                        }

                        // Reached even when the inner try caught an exception, so bf still runs
                        // after a failed search.
                        if (bf != null)
                            bf();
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

                objStartSearchParams = null;
                p_Params = null;
            }
        }

        /// <summary>
        /// Tokens are added only when the list is non-empty and the highlighting dictionary exists
        /// and is non-empty. The item type's own entry is used if present, and the NONE entry
        /// otherwise. A missing NONE entry makes AddToken's lookup throw, which AddToken catches
        /// and logs. Exceptions caught here are logged at info level.
        /// </summary>
        internal void AddTokensToHighlightingTokensDictionaryForFuzzySearch(List<string> Tokens, MessagingItemType p_MessagingItemType, ISearch.SearchMode p_SearchMode)
        {
            try
            {
                if (Tokens != null && Tokens.Count > 0)
                {
                    if (m_highlightingTokensDictionary != null && m_highlightingTokensDictionary.Count > 0)
                    {
                        if (m_highlightingTokensDictionary.ContainsKey(p_MessagingItemType))
                        {
                            AddToken(Tokens, p_MessagingItemType, p_SearchMode);
                        }
                        else
                        {
                            AddToken(Tokens, MessagingItemType.NONE, p_SearchMode);
                        }
                    }
                }
            }
            catch (Exception)
            {
                SearchUserControl.LogInfo("BusinessLogic", "AddTokensToHighlightingTokensDictionaryForFuzzySearch", "End");
            }
        }
        /// <summary>
        /// For each key of the item type's multimap, appends one HighlightTokens per token. Each
        /// pairs the token with that key, the MessageClass highlight colour, the Plain template and
        /// the mode mapped by GetMailPreviewSearchMode. Example: keys Subject and Body with tokens
        /// a and b add two entries to each key's list, four in all.
        /// </summary>
        private void AddToken(List<string> Tokens, MessagingItemType p_MessagingItemType, ISearch.SearchMode p_SearchMode)
        {
            try
            {
                MultimapDictionary multiMapDictionaryObject = m_highlightingTokensDictionary[p_MessagingItemType];
                if (multiMapDictionaryObject != null && multiMapDictionaryObject.ObjMultimapDictionary != null && multiMapDictionaryObject.ObjMultimapDictionary.Count > 0)
                {
                    string[] Keys = new string[multiMapDictionaryObject.ObjMultimapDictionary.Keys.Count];
                    // The keys are copied to an array first, because assigning to the dictionary
                    // while enumerating its live Keys collection would invalidate the enumerator.
                    multiMapDictionaryObject.ObjMultimapDictionary.Keys.CopyTo(Keys, 0);
                    for (int i = 0; i < Keys.Length; i++)
                    {
                        ArrayList Values = multiMapDictionaryObject.ObjMultimapDictionary[Keys[i]];
                        foreach (string Token in Tokens)
                        {
                            SelriVel.UI.MailPreview.HighlightTokens HighlightToken = new SelriVel.UI.MailPreview.HighlightTokens(Token, Keys[i]
                                , MessageClass.m_textHighlightColor, SelriVel.UI.MailPreview.RegularExpressionTemplate.Plain
                                , GetMailPreviewSearchMode(p_SearchMode));
                            Values.Add(HighlightToken);
                        }
                        multiMapDictionaryObject.ObjMultimapDictionary[Keys[i]] = Values;
                    }
                }
            }
            catch (Exception Ex)
            {
                SearchUserControl.LogError("BusinessLogic", "AddToken", Ex);
            }
        }

        /// <summary>
        /// Runs every query builder in the params under one shared search ID, then merges the
        /// per-builder result lists and token dictionaries before processing. Each builder first
        /// gets the folder and reader filters added to its filter list.
        /// </summary>
        internal void StartRegularExprSearch(object p_Params)
        {
            string mainId = string.Empty;
            SearchUserControl.StartSearchParams objStartSearchParams = null;
            ArrayList mailResult = new ArrayList();
            ArrayList attachmentResults = new ArrayList();
            List<ISearch.Result> rMainaAttachResult = new List<ISearch.Result>();
            List<ISearch.Result> finalMailResult, finalAttachmentResult;
            ArrayList tmpArry = new ArrayList();
            int tmpLMainItemResult = 0;
            int tmpAttachmentItemResult = 0;
            int sumMailItemResult = 0, sumAttachmentItemResult = 0;
            try
            {
                SearchUserControl.LogInfo("BusinessLogic", "StartSearch", "Start");
                objStartSearchParams = (SearchUserControl.StartSearchParams)p_Params;
                int totalMainResult = 0;
                mainId = generateID();
                m_searchID = mainId;
                for (int j = 0; j < objStartSearchParams.objQueryBuilders.Count; j++)
                {
                    QueryBuilderClass objQueryBuilder = (QueryBuilderClass)(objStartSearchParams.objQueryBuilders[j]);
                    objQueryBuilder.AddFolderAndReaderFiltersToFiltersList(objStartSearchParams.folderIdArray, objStartSearchParams.ReaderIdArray);
                    m_objQueryBuilder = objQueryBuilder;
                    // An empty builder invokes bf right away, and bf is invoked again after the
                    // loop, so one call can raise it more than once.
                    if (objQueryBuilder == null || (objQueryBuilder.m_filtersFromUI == null && string.IsNullOrEmpty(objQueryBuilder.m_globalFilter)))
                    {
                        if (bf != null)
                            bf();
                    }
                    else
                    {
                        if (bc != null)
                        {
                            List<ISearch.Result> mailResults;
                            try
                            {
                                int tmpMainTotal = 0;
                                isSearchEngineBusy.Reset();
                                // Each builder gets an Advance-type RegexFullSearch dictionary
                                // built with the requested regex field names. It is kept in
                                // tmpArry so all dictionaries can be merged once the loop ends.
                                m_highlightingTokensDictionary = this.createHighlightingTokens(objQueryBuilder, SearchUserControl.SearchType.Advance, ISearch.SearchMode.RegexFullSearch, objStartSearchParams.RegexFieldNames);
                                tmpArry.Add(m_highlightingTokensDictionary);
                                // The sixth out argument is collected into mailResult and later
                                // merged as mail. The fifth, mailResults, is collected into
                                // attachmentResults and merged as attachments. The item counts are
                                // accumulated across builders.
                                tmpMainTotal = StartItemSearchForRegex(mainId, objQueryBuilder, MessagingItemType.MAIL, objStartSearchParams.objSearchMode, out mailResults, out var MainaAttachResult, out tmpLMainItemResult, out tmpAttachmentItemResult);
                                sumMailItemResult += tmpLMainItemResult;
                                sumAttachmentItemResult += tmpAttachmentItemResult;
                            
                                if (MainaAttachResult != null)
                                {
                                    mailResult.Add(MainaAttachResult);
                                }
                                if (mailResults != null && mailResults.Count > 0) attachmentResults.Add(mailResults);
                                mailResults = null;
                                // Only positive per-builder totals are added to totalMainResult.
                                if (0 < tmpMainTotal) totalMainResult += tmpMainTotal;
                                tmpMainTotal = 0;
                            }
                            catch (Exception ex)
                            {
                                SearchUserControl.LogError("BusinessLogic", "StartSearch", ex);

                            }
                            finally
                            {
                                // The busy event is set after each builder, so StopSearch can get
                                // through between builders.
                                isSearchEngineBusy.Set();
                                mailResults = null;
                                rMainaAttachResult = null;
                            }

                        }
                    }
                }
                // ShowUniqueResults is passed to both merges. The third argument is false for the
                // mail list and true for the attachment list.
                bool lUnique = MessageClass.ShowUniqueResults;
                finalMailResult = this.MergeResults(mailResult, lUnique, false);
                mailResult = null;
                finalAttachmentResult = this.MergeResults(attachmentResults, lUnique, true);
                attachmentResults = null;
                // The merged dictionary replaces the one left by the last builder, so highlighting
                // covers the tokens of every builder.
                m_highlightingTokensDictionary = MergeHighlightingTokensForAdvancdSearch(tmpArry);
                if (bj != null)
                {
                    // Unlike StartSearch, bj receives the summed search totals rather than the
                    // item counts. Example: builder totals 4 and 6 give bj(10).
                    bj(totalMainResult);
                }
                // The item counts are summed over all builders, as the merged lists are.
                Start_ProcessingResult(mainId, finalMailResult, sumMailItemResult, MessagingItemType.MAIL);
                Start_ProcessingResult(mainId, finalAttachmentResult, sumAttachmentItemResult, MessagingItemType.ATTACHMENT);
                // Invoked after both processing calls have returned.
                if (bf != null)
                {
                    bf();
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "StartSearch", ex);
            }
            finally
            {
                SearchUserControl.LogInfo("BusinessLogic", "StartSearch", "End");
                objStartSearchParams = null;
                p_Params = null;
            }
        }

        /// <summary>
        /// Each event here only adds or removes the handler on its private delegate field, bs
        /// through cb, and those fields are what the class invokes.
        /// </summary>
        internal event GetPreDefinedFilterDetailsDelegate GetPreDefinedFilterDetailsEvent
        {
            add { bs += value; }
            remove { bs -= value; }
        }

        internal event GetActualFieldNameDelegate GetActualFieldNameEvent
        {
            add { bt += value; }
            remove { bt -= value; }
        }

        internal event ShowOrHideTopCheckBoxDelegate ShowOrHideTopCheckBoxEvent
        {
            add { bu += value; }
            remove { bu -= value; }
        }

        internal event GetRegexColNamesForAdvanceSearchDelegate GetRegexColNamesForAdvanceSearchEvent
        {
            add { bv += value; }
            remove { bv -= value; }
        }
        internal event SetRegexColNamesOnOpenSearchResultsForAdvanceSearchDelegate SetRegexColNamesOnOpenSearchResultsForAdvanceSearchEvent
        {
            add { bw += value; }
            remove { bw -= value; }
        }
        internal event GetRegexTemplateObjectDelegate GetRegexTemplateObjectEvent
        {
            add { bx += value; }
            remove { bx -= value; }
        }

        internal event OnGetSearchResultsDelegate OnGetSearchResults
        {
            add { bz += value; }
            remove { bz -= value; }
        }

        internal event StartSearchDelegate StartSearchEvent
        {
            add { ca += value; }
            remove { ca -= value; }
        }

        internal event GetHighlightedToken OnGetHighlightedTokenEvent
        {
            add { cb += value; }
            remove { cb -= value; }
        }
    }
}
