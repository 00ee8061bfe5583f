/*
 * Searches the content index for attachments and for one messaging item type, then merges or
 * deduplicates what the searches return. Each search method builds a filter dictionary from the
 * query builder and wraps it in SearchParams. Item filters are first copied by CloneSearchQuery.
 * The method hands the SearchParams to beginSearchHandler and copies the returned results and hit
 * count into its out parameters. The shared pageIndex counter is raised with Interlocked around
 * each engine call and lowered in a finally block, and idleEvent is signalled at the end of a
 * method when the counter is not above zero. The search methods compare the caller's search id
 * with activeSearchId, return -1 once a newer search has replaced it, and log and swallow errors
 * through SearchUserControl.LogError, so callers receive whatever was built before a failure.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using PrinoVex.ISearch;
using SelriVel.UI.MailPreview;
using TORTEZA.SysMessagingItems;
using SelriVel.Tools.SearchUI;

namespace App.MailPreview
{
	/// <summary>
	/// Runs content searches and merges their results.
	/// </summary>
	internal partial class EventHub
	{
		#region private methods.

		/// <summary>
		/// Merge all the mail results from each data sources.
		/// </summary>
		/// <param name="TotalMailResults">Search result.</param>
		/// <returns>Return combined result of search.</returns>
		private Dictionary<MessagingItemType, HighlightGroup> MergeHighlightingTokens(ArrayList TotalMailResults)
		{
			// The output holds at most one entry. Its key is the item type of the last pair read,
			// and its value is the single group that collects every term from every source. It
			// stays empty when the input is null or empty, or when a source fails its cast.
			Dictionary<MessagingItemType, HighlightGroup> MergedMultiMapDictionary = new Dictionary<MessagingItemType, HighlightGroup>();
			Dictionary<MessagingItemType, HighlightGroup> TempMultiMapDictionary = new Dictionary<MessagingItemType, HighlightGroup>();
			// The one group that all sources feed into. AddEntryToMultiMapDictionary adds every
			// term into this same object, so terms from different sources and item types end up
			// together.
			HighlightGroup ResultMultiMapDictionary = new HighlightGroup();
			try
			{
				if (TotalMailResults != null && TotalMailResults.Count > 0)
				{
					// Starts as MAIL, so when every source dictionary is empty the result still
					// gets a MAIL entry holding an empty group.
					MessagingItemType itemtype = MessagingItemType.MAIL;
					for (int i = 0; i < TotalMailResults.Count; i++)
					{
						// Each element must be a Dictionary<MessagingItemType, HighlightGroup>.
						// Any other element throws InvalidCastException and the outer catch logs
						// it. The final Add is then skipped, so the method returns an empty
						// dictionary.
						TempMultiMapDictionary = (Dictionary<MessagingItemType, HighlightGroup>)TotalMailResults[i];
						foreach (KeyValuePair<MessagingItemType, HighlightGroup> result in TempMultiMapDictionary)
						{
							// Overwritten for every pair, so the key of the final entry is
							// whichever type was read last. For example, sources yielding MAIL and
							// then ATTACHMENT give one ATTACHMENT entry that holds the terms of
							// both.
							itemtype = result.Key;
							HighlightGroup singleitemresult = result.Value;
							// Null groups and groups whose GetCount is zero contribute nothing.
							// The original collection is then checked separately before it is
							// walked.
							if (singleitemresult != null && singleitemresult.GetCount() > 0)
							{
								if (singleitemresult.GetOriginalCollection() != null && singleitemresult.GetOriginalCollection().Count > 0)
								{
									// Each entry maps a highlight term to an ArrayList of token
									// objects, and each term is copied in its own try so that one
									// bad term does not stop the rest.
									foreach (KeyValuePair<string, ArrayList> hightlightingterm in singleitemresult.GetOriginalCollection())
									{
										try
										{
											// A fresh list for each term, so tokens of different
											// terms are never mixed into one value.
											ArrayList HighlightTokensArray = new ArrayList();
											for (int counter1 = 0; counter1 < hightlightingterm.Value.Count; counter1++)
											{
												// An element that is not HighlightTokens throws
												// here, and the term-level catch logs it. The term
												// is dropped entirely, because the add happens only
												// after the last element has been copied.
												HighlightTokens tokenitems = (HighlightTokens)hightlightingterm.Value[counter1];
												HighlightTokensArray.Add(tokenitems);
												// The term is added once, after its last token has
												// been copied. A term with an empty token list never
												// enters this loop, so it is not added at all.
												if (counter1 == hightlightingterm.Value.Count - 1)
												{
													AddEntryToMultiMapDictionary(hightlightingterm.Key,HighlightTokensArray,ref ResultMultiMapDictionary);
												}
											}
										}
										catch(Exception ex1)
										{
											SearchUserControl.LogError("BusinessLogic", "MergeHighlightingTokens", ex1);
										}
									}
								}
							}
						}
					}
					
					// Runs once, after all sources have been read, which is why only one item-type
					// key ever appears in the result.
					MergedMultiMapDictionary.Add(itemtype, ResultMultiMapDictionary);
				}
			}
			catch (Exception ex)
			{
				SearchUserControl.LogError("BusinessLogic", "MergeHighlightingTokens", ex);
			}
			return MergedMultiMapDictionary;
		}

		/// <summary>
		/// Add the Key-Value pair to the MultiMapDictionary
		/// </summary>
		/// <param name="Key">Key to the result</param>
		/// <param name="Value">Resutl ArrayList(Document List)</param>
		/// <param name="p_MultimapDictionary">MultiMapDictionary</param>
		private void AddEntryToMultiMapDictionary(string Key,object Value,ref HighlightGroup p_MultimapDictionary)
		{
			try
			{
				// Whatever HighlightGroup.Add throws is logged and swallowed, so the merge goes on
				// with the next term.
				p_MultimapDictionary.Add(Key, Value);
			}
			catch (Exception ex)
			{
				SearchUserControl.LogError("BusinessLogic", "AddEntryToMultiMapDictionary", ex);
			}  
		}

		/// <summary>
		/// Merge all the mail results from each data sources.
		/// </summary>
		/// <param name="TotalMailResults">Search result.</param>
		/// <param name="RemoveDuplicates">Whether duplicate results are removed.</param>
		/// <param name="IsAttachmentResult">Whether the results are attachment results.</param>
		/// <returns>Return combined result of search.</returns>
		private List<PrinoVex.ISearch.ISearch.Result> MergeResults(ArrayList TotalMailResults, bool RemoveDuplicates, bool IsAttachmentResult)
		{
			// Holds the MD5 values already emitted. List.Contains scans the list, so each
			// duplicate check costs time in proportion to how many results have been kept so far.
			List<string> MD5List = new List<string>();
			List<PrinoVex.ISearch.ISearch.Result> FinalResultSet = new List<PrinoVex.ISearch.ISearch.Result>();
			try
			{
				// A null or empty input returns an empty list, never null.
				if (TotalMailResults != null && TotalMailResults.Count > 0)
				{
					for (int i = 0; i < TotalMailResults.Count; i++)
					{
						try
						{
							// Each source must be a List of Result. A failed cast is logged by the
							// per-source catch and only that source is skipped.
							List<PrinoVex.ISearch.ISearch.Result> results = (List<PrinoVex.ISearch.ISearch.Result>)TotalMailResults[i];

							if (results != null)
							{
								foreach (PrinoVex.ISearch.ISearch.Result result in results)
								{
									try
									{
										// The cast to object makes this a reference null check
										// that ignores any == operator Result may define.
										if ((object)result == null)
										{
											// Thrown only to reach the catch below, which logs it
											// and moves on to the next result of the same source.
											throw new Exception("Result object is null.");
										}
										else
										{
											string MD5 = result.MD5;
											// Attachment results are never deduplicated, whatever
											// RemoveDuplicates says, so every attachment result is
											// kept.
											if (IsAttachmentResult == false)
											{
												if (RemoveDuplicates)
												{
													// The first occurrence wins and source order is
													// kept. With sources [A(m1), B(m2)] and [C(m1)], the
													// output is [A, B]. A null MD5 is compared like any
													// other value, so only the first result with a null
													// MD5 is kept.
													if (!MD5List.Contains(MD5))
													{
														MD5List.Add(MD5);
														FinalResultSet.Add(result);
													}
												}
												else
												{
													FinalResultSet.Add(result);
												}
											}
											else
											{
												FinalResultSet.Add(result);
											}
										}
									}
									catch (Exception ex1)
									{
										SearchUserControl.LogError("BusinessLogic", "MergeResults->foreach", ex1);
									}
								}
							}
							else
							{
								// Thrown so that the per-source catch logs the null list. The
								// remaining sources are still merged.
								throw new Exception("results object is null.");
							}
						}
						catch (Exception ex1)
						{
							SearchUserControl.LogError("BusinessLogic", "MergeResults->for", ex1);
						}
					}
				}
			}
			catch (Exception ex)
			{
				SearchUserControl.LogError("BusinessLogic", "MergeResults", ex);
			}
			finally
			{
				MD5List = null;
			}
			// Results appear in source order and then in order within each source.
			return FinalResultSet;
		}

		/// <summary>
		/// Remove the duplicate results.
		/// </summary>
		/// <param name="results">Search result.</param>
		/// <returns>Return the results without duplicates.</returns>
		private PrinoVex.ISearch.ISearch.Result[] DeduplicateResults(PrinoVex.ISearch.ISearch.Result[] results)
		{
			// Unlike MergeResults, deduplication here is unconditional and works on an array.
			List<string> MD5List = new List<string>();
            List<PrinoVex.ISearch.ISearch.Result> FinalResultSetList = new List<PrinoVex.ISearch.ISearch.Result>();

            PrinoVex.ISearch.ISearch.Result[] FinalResultSetArray = null;			
			try
			{
				// A null array throws on the foreach. The catch logs it and the method returns
				// null.
				foreach (PrinoVex.ISearch.ISearch.Result result in results)
				{
					// A null element throws here and ends the loop. The array is built only after
					// the loop, so the method then returns null even if earlier results were kept.
					string MD5 = result.MD5;
					if (!MD5List.Contains(MD5))
					{
						MD5List.Add(MD5);
						FinalResultSetList.Add(result);
					}
				}
				// Returns null rather than an empty array when nothing was kept, for example for
				// an empty input array.
				if (FinalResultSetList != null && FinalResultSetList.Count > 0)
				{
                    // Sized exactly to the kept results. For input MD5s [m1, m2, m1], this is a
                    // two-element array in first-seen order.
                    FinalResultSetArray = new PrinoVex.ISearch.ISearch.Result[FinalResultSetList.Count];
					FinalResultSetList.CopyTo(FinalResultSetArray, 0);
				}
			}
			catch (Exception ex)
			{
				SearchUserControl.LogError("BusinessLogic", "MergeResults", ex);
			}
			finally
			{
				MD5List = null;
				FinalResultSetList = null;
			}
			return  FinalResultSetArray;
		}

		/// <summary>
		/// Get the DBMail ID
		/// </summary>
		/// <param name="Item">Result item</param>
		/// <returns></returns>
		private string GetItemID(PrinoVex.ISearch.ISearch.Result Item)
		{
			string itemid = null;
			try
			{
				// The match is on the exact type through GetType, so a subclass of MailID,
				// AttachmentID or ContactID falls through and null is returned. A null ItemID
				// throws NullReferenceException, which is logged, and null is returned.
				if (Item.ItemID.GetType() == typeof(MailID))
				{
					itemid = ((MailID)Item.ItemID).GetUniqueID();
				}
				else if (Item.ItemID.GetType() == typeof(AttachmentID))
				{ 
					itemid = ((AttachmentID)Item.ItemID).GetUniqueID();
				}
				else if (Item.ItemID.GetType() == typeof(ContactID))
				{ 
					itemid = ((ContactID)Item.ItemID).GetUniqueID();
				}
			}
			catch (Exception ex)
			{
				SearchUserControl.LogError("BusinessLogic", "GetItemID", ex);
			}
			finally
			{
				// Clears only the local parameter. The caller's reference is unchanged.
				Item = null;
			}
			return itemid;
		}

		/// <summary>
		/// Start search for each message source with specified search criteria in dictionary object.
		/// </summary>
		/// <param name="p_searchID">search id of the search</param>
		/// <param name="p_objQueryBuilder">QueryBuilder object from query builder.</param>
		/// <param name="p_messagingItemType">Search type mail,contact,appointment,notes etc.</param>
		/// <param name="startSearchParam">Search options holding the search mode.</param>
		/// <param name="p_ItemsResultArray">Item Search result.</param>
		/// <param name="p_AttachmentResultArray">Attachment Search result.</param>
		/// <returns></returns>
		private int StartItemSearch(string p_searchID, QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messagingItemType, SearchUserControl.SearchOptions startSearchParam, out List<PrinoVex.ISearch.ISearch.Result> p_ItemsResultArray, out List<PrinoVex.ISearch.ISearch.Result> p_AttachmentResultArray,out int MailsTotalHist, out int AttachmentTotalHits)
		{
			int	TotalMatchingItems = 0;
            Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> AttachmentfilterArray = null;
            Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> MailfilterArray = null;
            p_ItemsResultArray = null;
            p_AttachmentResultArray = null;
            // The return value. It holds the attachment hits, and then the attachment hits plus
            // the item hits once the item search has run.
            int TotalHits = 0;	
			MailsTotalHist = 0;
            AttachmentTotalHits = 0;

            try
            {
                // The attachment search runs only when the query carries attachment content and
                // ATTACHMENT is present and true in the visibility map. A missing key counts as
                // hidden.
                if (!string.IsNullOrEmpty(p_objQueryBuilder.GetAttachmentContent())
				&& (this.GetTypeVisibility().ContainsKey(MessagingItemType.ATTACHMENT) == true && this.GetTypeVisibility()[MessagingItemType.ATTACHMENT] == true))
                {
                    // Built before the search string is cleared, so the attachment filters are
                    // built from the builder with its search string still in place.
                    AttachmentfilterArray = BuildAttachmentQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType, startSearchParam.SearchMode);
                    // In ContentOnly mode the search string on the shared builder is set to null.
                    // BuildItemQueryForSearchEngine therefore later receives the builder without
                    // it.
                    if (startSearchParam.SearchMode == PrinoVex.ISearch.ISearch.SearchMode.ContentOnly)
                    {
                        p_objQueryBuilder.SetSearchString(null);
                    }
                    if (p_searchID == this.activeSearchId)
                    {
                        // This is raised only inside the active-id check and lowered at the end of
                        // the same block, so a stale search never changes the count. The decrement
                        // is in a finally block, so the count is lowered even if the engine call
                        // throws.
                        Interlocked.Increment(ref this.pageIndex);
                        try
                        {

                        SearchReturnTypeParams searchReturnParams = null;

                        SearchParams objSearchRequestParam = new SearchParams();
                        // The attachment filters go to the engine as built. They are not cloned,
                        // unlike the item filters below.
                        objSearchRequestParam.DicFilterObj = AttachmentfilterArray;
                        objSearchRequestParam.objSearchMode = startSearchParam.SearchMode;
                        objSearchRequestParam.RemoveDuplicateResults = AppSettings.SearchSettings.RemoveDuplicateItemResult;
                        objSearchRequestParam.itemType = PrinoVex.ISearch.ISearch.MessagingItemType.ATTACHMENT;
                        objSearchRequestParam.ThreadSafe = false;

                        // A synchronous call through the handler that returns results and hit
                        // count through the out parameter. A null return is treated as no results
                        // and zero hits.
                        this.beginSearchHandler.Invoke(objSearchRequestParam, out searchReturnParams);
                        if (searchReturnParams != null)
                        {
                            p_AttachmentResultArray = searchReturnParams.Results;
                            AttachmentTotalHits = searchReturnParams.TotalHits;
                        }
                        else
                        {
                            p_AttachmentResultArray = null;
                            AttachmentTotalHits = 0;
                        }

                        // This value is kept even if the item step later fails, since the item
                        // step has its own catch.
                        TotalHits = AttachmentTotalHits;
                        }
                        finally
                        {
                        Interlocked.Decrement(ref this.pageIndex);
                        }
                    }
                    // Checked even when the engine was not called, so a search replaced during
                    // filter building returns -1 before the item step begins.
                    if (p_searchID != this.activeSearchId)
                        return -1;
                    if (p_AttachmentResultArray != null)
                        TotalMatchingItems = p_AttachmentResultArray.Count;
                }
                else
                {
                    // When there is no attachment search, the processor's attachment results from
                    // an earlier search are cleared.
                    if (attachmentProcessor != null)
                        attachmentProcessor.m_ResultArray = null;
                }
                if (GetTypeVisibility().ContainsKey(p_messagingItemType) == true && GetTypeVisibility()[p_messagingItemType] == true)
                {
                    // A null or empty filter set skips the engine call, leaving the item results
                    // null and the return value at the attachment hits.
                    MailfilterArray = BuildItemQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType);
                    if (MailfilterArray != null && MailfilterArray.Count > 0)
                    {
                        Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> DupMailFilterArray = null;
                        try
                        {
                            // Raised before the id check, unlike in the attachment step, so the
                            // finally below lowers it on every path, including a replaced id.
                            Interlocked.Increment(ref this.pageIndex);
                            if (p_searchID == this.activeSearchId)
                            {
                                // The engine receives a copy made of new Filter objects, so
                                // MailfilterArray itself is never handed to it.
                                DupMailFilterArray = this.CloneSearchQuery(MailfilterArray);
                            }
                            // Checked again after cloning. If the id changed in between, no search
                            // runs and the check after the finally returns -1.
                            if (p_searchID == this.activeSearchId)
                            {
                                SearchReturnTypeParams searchReturnParams = null;
                                SearchParams objSearchRequestParam = new SearchParams();
                                objSearchRequestParam.DicFilterObj = DupMailFilterArray;
                                objSearchRequestParam.objSearchMode = startSearchParam.SearchMode;
                                objSearchRequestParam.RemoveDuplicateResults = AppSettings.SearchSettings.RemoveDuplicateItemResult;
                                objSearchRequestParam.itemType = AppSettings.SearchSettings.GetSearchItemTypeFromMessagingItemType(p_messagingItemType);
                                objSearchRequestParam.ThreadSafe = false;
                                this.beginSearchHandler.Invoke(objSearchRequestParam, out searchReturnParams);

                                if (searchReturnParams != null)
                                {
                                    p_ItemsResultArray = searchReturnParams.Results;
                                    MailsTotalHist = searchReturnParams.TotalHits;
                                }
                                else
                                {
                                    p_ItemsResultArray = null;
                                    MailsTotalHist = 0;
                                }

                                // For example, 12 attachment hits and 30 item hits give 42. If the
                                // engine call throws, the local catch logs it and TotalHits keeps
                                // the attachment count.
                                TotalHits = MailsTotalHist + AttachmentTotalHits;
                            }
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex);
                        }
                        finally
                        {
                            Interlocked.Decrement(ref this.pageIndex);
                            DupMailFilterArray = null;
                        }
                        // Both result lists may already be filled, but a replaced search reports
                        // -1 instead of its hits.
                        if (p_searchID != this.activeSearchId)
                            return -1;
                        if (p_ItemsResultArray != null)
                            TotalMatchingItems += p_ItemsResultArray.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex);
            }
            finally
            {
                // Clearing these parameters only drops local references and has no effect on the
                // caller's objects.
                p_searchID = null;
                p_objQueryBuilder = null;
                AttachmentfilterArray = null;
                MailfilterArray = null;

                // Set only when no engine call is counted as running. If another search is still
                // inside its call, the counter stays positive and the event stays unset.
                if (!(0 < this.pageIndex))
                    this.idleEvent.Set();
            }
			// Returns a hit total from the engine rather than the number of results received, or
			// -1 from the early returns above.
			return TotalHits;
		}

		/// <summary>
		/// Start the item search for the given messaging item type.
		/// </summary>
		/// <param name="p_searchID"></param>
		/// <param name="p_objQueryBuilder"></param>
		/// <param name="p_messagingItemType"></param>
		/// <param name="startSearchParam"></param>
		/// <param name="p_ItemResultArray"></param>
		/// <returns></returns>
		private int SearchItems(string p_searchID, QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messagingItemType, SearchUserControl.SearchOptions startSearchParam, out List<PrinoVex.ISearch.ISearch.Result> p_ItemResultArray, out int MailsTotalHist)
		{
			int	TotalMatchingItems = 0;
            Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> AttachmentfilterArray = null;
			p_ItemResultArray = null;
            int TotalHits = 0;
			MailsTotalHist = 0;

            try
            {
                // Only the item search runs here. Attachment results and the attachment processor
                // are left as they are, unlike in the other search methods.
                if (this.GetTypeVisibility().ContainsKey(p_messagingItemType) == true && this.GetTypeVisibility()[p_messagingItemType] == true)
                {
                    // Despite its name, this variable holds the item query built by
                    // BuildItemQueryForSearchEngine for the caller's type.
                    AttachmentfilterArray = BuildItemQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType);
                    if (AttachmentfilterArray != null && AttachmentfilterArray.Count > 0)
                    {
                        Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> DupMailFilterArray = null;
                        try
                        {
                            // Raised before the id check so that the decrement in the finally
                            // block balances it on every path.
                            Interlocked.Increment(ref this.pageIndex);
                            if (p_searchID == this.activeSearchId)
                            {
                                // As in StartItemSearch, the engine receives a copy of the filters
                                // rather than the built dictionary.
                                DupMailFilterArray = this.CloneSearchQuery(AttachmentfilterArray);
                            }
                            if (p_searchID == this.activeSearchId)
                            {
                                SearchReturnTypeParams searchReturnParams = null;
                                SearchParams objSearchRequestParam = new SearchParams();
                                objSearchRequestParam.DicFilterObj = DupMailFilterArray;
                                objSearchRequestParam.objSearchMode = startSearchParam.SearchMode;
                                objSearchRequestParam.RemoveDuplicateResults = AppSettings.SearchSettings.RemoveDuplicateItemResult;
                                objSearchRequestParam.itemType = AppSettings.SearchSettings.GetSearchItemTypeFromMessagingItemType(p_messagingItemType);
                                objSearchRequestParam.ThreadSafe = false;
                                // Both results and hits come back through searchReturnParams, and
                                // a null return is treated as zero hits.
                                this.beginSearchHandler.Invoke(objSearchRequestParam, out searchReturnParams);

                                if (searchReturnParams != null)
                                {
                                    p_ItemResultArray = searchReturnParams.Results;
                                    MailsTotalHist = searchReturnParams.TotalHits;
                                }
                                else
                                {
                                    p_ItemResultArray = null;
                                    MailsTotalHist = 0;
                                }
                                // Only item hits count here, so the return value equals
                                // MailsTotalHist unless the search was replaced.
                                TotalHits = MailsTotalHist;
                            }
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex);
                        }
                        finally
                        {
                            Interlocked.Decrement(ref this.pageIndex);
                            DupMailFilterArray = null;
                        }
                        // Takes priority over any results already received and makes the method
                        // return -1.
                        if (p_searchID != this.activeSearchId)
                            return -1;
                        if (p_ItemResultArray != null)
                            TotalMatchingItems += p_ItemResultArray.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex);
            }
            finally
            {
                p_searchID = null;
                p_objQueryBuilder = null;
                AttachmentfilterArray = null;

                // The idle signal uses the same rule as the other search methods, so this method
                // can end the idle wait on its own.
                if (!(0 < this.pageIndex))
                    this.idleEvent.Set();
            }
			return TotalHits;
		}

		/// <summary>
		/// Start the attachment search for the attachment type messaging item.
		/// </summary>
		/// <param name="p_searchID"></param>
		/// <param name="p_objQueryBuilder"></param>
		/// <param name="p_messagingItemType"></param>
		/// <param name="startSearchParam"></param>
		/// <param name="p_ItemResultArray"></param>
		/// <returns></returns>
		private int SearchItemsAfterAttachments(string p_searchID, QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messagingItemType, SearchUserControl.SearchOptions startSearchParam, out List<PrinoVex.ISearch.ISearch.Result> p_ItemResultArray, out int AttachmentTotalHits)
		{
			int	TotalMatchingItems = 0;
            Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem,PrinoVex.ISearch.ISearch.Filter[]> AttachmentfilterArray = null;
			p_ItemResultArray = null;
            int TotalHits = 0;
			AttachmentTotalHits = 0;
			
            try
            {
                // Runs when attachment content is present or the attachment mismatch conditions
                // have an ATTACHMENT entry, and in either case only when ATTACHMENT is visible. A
                // query with only a mismatch condition therefore searches here, whereas
                // StartItemSearch would skip it.
                if ((!string.IsNullOrEmpty(p_objQueryBuilder.GetAttachmentContent()) || (p_objQueryBuilder.GetAttachmentMismatchConditions() != null && p_objQueryBuilder.GetAttachmentMismatchConditions().ContainsKey(MessagingItemType.ATTACHMENT))) && (this.GetTypeVisibility().ContainsKey(MessagingItemType.ATTACHMENT) == true && this.GetTypeVisibility()[MessagingItemType.ATTACHMENT] == true))
                {
                    // Uses the item query builder with the caller's type rather than
                    // BuildAttachmentQueryForSearchEngine. The engine item type is mapped from
                    // that same type instead of being fixed to ATTACHMENT.
                    AttachmentfilterArray = BuildItemQueryForSearchEngine(p_objQueryBuilder,p_messagingItemType);
                    if (AttachmentfilterArray != null && AttachmentfilterArray.Count > 0)
                    {
                        Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> DupAttachmentFilterArray = null;
                        try
                        {
                            // Raised before the id check so that the finally block lowers it on
                            // every path.
                            Interlocked.Increment(ref this.pageIndex);
                            if (p_searchID == this.activeSearchId)
                            {
                                DupAttachmentFilterArray = this.CloneSearchQuery(AttachmentfilterArray);
                            }
                            if (p_searchID == this.activeSearchId)
                            {
                                SearchParams objSearchRequestParam = new SearchParams();
                                objSearchRequestParam.DicFilterObj = DupAttachmentFilterArray;
                                objSearchRequestParam.objSearchMode = startSearchParam.SearchMode;
                                objSearchRequestParam.RemoveDuplicateResults = AppSettings.SearchSettings.RemoveDuplicateItemResult;
                                // The engine type comes from
                                // GetSearchItemTypeFromMessagingItemType, so passing ATTACHMENT as
                                // the type is what makes this an attachment search.
                                objSearchRequestParam.itemType = AppSettings.SearchSettings.GetSearchItemTypeFromMessagingItemType(p_messagingItemType);
                                objSearchRequestParam.ThreadSafe = false;
                                SearchReturnTypeParams searchReturnParams = null;
                                this.beginSearchHandler.Invoke(objSearchRequestParam, out searchReturnParams);

                                if (searchReturnParams != null)
                                {
                                    p_ItemResultArray = searchReturnParams.Results;
                                    AttachmentTotalHits = searchReturnParams.TotalHits;
                                }
                                else
                                {
                                    p_ItemResultArray = null;
                                    AttachmentTotalHits = 0;
                                }
                                // The hits of this one search are both the out value and the
                                // return value.
                                TotalHits = AttachmentTotalHits;
                            }
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex);
                        }
                        finally
                        {
                            Interlocked.Decrement(ref this.pageIndex);
                            DupAttachmentFilterArray = null;
                        }
                        // A replaced search returns -1 even though the out list may already hold
                        // results.
                        if (p_searchID != this.activeSearchId)
                            return -1;
                        if (p_ItemResultArray != null)
                            TotalMatchingItems += p_ItemResultArray.Count;
                    }
                }
                else
                {
                    // When the gating condition fails, attachment results from an earlier search
                    // are cleared.
                    if (attachmentProcessor != null)
                        attachmentProcessor.m_ResultArray = null;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex);
            }
            finally
            {
                p_searchID = null;
                p_objQueryBuilder = null;
                AttachmentfilterArray = null;

                // The same idle rule as the other search methods: the event is set only when the
                // counter is not above zero.
                if (!(0 < this.pageIndex))
                    this.idleEvent.Set();
            }
			return TotalHits;
		}

		/// <summary>
		/// Start the attachment search and then the item search with the given search mode.
		/// </summary>
		/// <param name="p_searchID">search id of the search</param>
		/// <param name="p_objQueryBuilder">QueryBuilder object from query builder.</param>
		/// <param name="p_messagingItemType">Search type mail,contact,appointment,notes etc.</param>
		/// <param name="p_objSearchMode">Search mode.</param>
		/// <param name="p_AttachmentResultArray">Attachment Search result.</param>
		/// <param name="p_ItemsResultArray">Item Search result.</param>
		/// <returns></returns>
		private int SearchAttachmentsThenItems(string p_searchID, QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messagingItemType, PrinoVex.ISearch.ISearch.SearchMode p_objSearchMode, out List<PrinoVex.ISearch.ISearch.Result> p_AttachmentResultArray, out List<PrinoVex.ISearch.ISearch.Result> p_ItemsResultArray, out int MailsTotalHist, out int AttachmentTotalHits)
		{
            p_ItemsResultArray = null;
            Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> AttachmentfilterArray = null;
            Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> MailfilterArray = null;
            p_AttachmentResultArray = null;
            int TotalHits = 0;
			MailsTotalHist = 0;
            AttachmentTotalHits = 0;

            try
            {
                // Uses the same gating as StartItemSearch: attachment content must be present and
                // ATTACHMENT must be visible.
                if (!string.IsNullOrEmpty(p_objQueryBuilder.GetAttachmentContent())
				&& (this.GetTypeVisibility().ContainsKey(MessagingItemType.ATTACHMENT) == true && this.GetTypeVisibility()[MessagingItemType.ATTACHMENT] == true))
                {
                    // The search mode is passed in directly. Unlike StartItemSearch, this method
                    // never clears the search string, so ContentOnly mode leaves the item query
                    // built below unchanged.
                    AttachmentfilterArray = BuildAttachmentQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType, p_objSearchMode);
                    if (p_searchID == this.activeSearchId)
                    {
                        // Raised only after the active-id check, so a replaced search skips both
                        // the increment and the engine call.
                        Interlocked.Increment(ref this.pageIndex);
                        try
                        {

                        SearchParams objSearchRequestParam = new SearchParams();
                        objSearchRequestParam.DicFilterObj = AttachmentfilterArray;
                        objSearchRequestParam.objSearchMode = p_objSearchMode;
                        objSearchRequestParam.RemoveDuplicateResults = AppSettings.SearchSettings.RemoveDuplicateItemResult;
                        objSearchRequestParam.ThreadSafe = false;
                        // The attachment step always queries the ATTACHMENT type, whatever item
                        // type the caller passed.
                        objSearchRequestParam.itemType = PrinoVex.ISearch.ISearch.MessagingItemType.ATTACHMENT;
                        SearchReturnTypeParams searchReturnParams = null;
                        this.beginSearchHandler.Invoke(objSearchRequestParam, out searchReturnParams);

                        if (searchReturnParams != null)
                        {
                            p_AttachmentResultArray = searchReturnParams.Results;
                            AttachmentTotalHits = searchReturnParams.TotalHits;
                        }
                        else
                        {
                            p_AttachmentResultArray = null;
                            AttachmentTotalHits = 0;
                        }

                        TotalHits = AttachmentTotalHits;

                        }
                        finally
                        {
                        // Like the attachment step in StartItemSearch, this decrement runs even
                        // if the engine call throws.
                        Interlocked.Decrement(ref this.pageIndex);
                        }
                    }
                    // Checked even when the engine was not called, so a search replaced during
                    // filter building stops here and returns -1.
                    if (p_searchID != this.activeSearchId)
                        return -1;
                }
                else
                {
                    if (attachmentProcessor != null)
                        attachmentProcessor.m_ResultArray = null;
                }
                if (GetTypeVisibility().ContainsKey(p_messagingItemType) == true && GetTypeVisibility()[p_messagingItemType] == true)
                {
                    // A null or empty item query skips the engine call, and the return value stays
                    // at the attachment hits.
                    MailfilterArray = BuildItemQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType);
                    if (MailfilterArray != null && MailfilterArray.Count > 0)
                    {
                        Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> DupMailFilterArray = null;
                        try
                        {
                            // Raised before the id checks so that the finally below balances it on
                            // every path.
                            Interlocked.Increment(ref this.pageIndex);
                            if (p_searchID == this.activeSearchId)
                            {
                                // The engine receives a clone made of new Filter objects instead
                                // of MailfilterArray.
                                DupMailFilterArray = this.CloneSearchQuery(MailfilterArray);
                            }
                            if (p_searchID == this.activeSearchId)
                            {
                                SearchParams objSearchRequestParam = new SearchParams();
                                objSearchRequestParam.DicFilterObj = DupMailFilterArray;
                                objSearchRequestParam.objSearchMode = p_objSearchMode;
                                objSearchRequestParam.RemoveDuplicateResults = AppSettings.SearchSettings.RemoveDuplicateItemResult;
                                objSearchRequestParam.itemType = AppSettings.SearchSettings.GetSearchItemTypeFromMessagingItemType(p_messagingItemType);
                                objSearchRequestParam.ThreadSafe = false;
                                SearchReturnTypeParams searchReturnParams = null;
                                this.beginSearchHandler.Invoke(objSearchRequestParam, out searchReturnParams);

                                if (searchReturnParams != null)
                                {
                                    p_ItemsResultArray = searchReturnParams.Results;
                                    MailsTotalHist = searchReturnParams.TotalHits;
                                }
                                else
                                {
                                    p_ItemsResultArray = null;
                                    MailsTotalHist = 0;
                                }

                                // The sum works as in StartItemSearch. For example, 5 attachment
                                // hits and 20 item hits return 25.
                                TotalHits = MailsTotalHist + AttachmentTotalHits;
                            }
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex);
                        }
                        finally
                        {
                            Interlocked.Decrement(ref this.pageIndex);
                            DupMailFilterArray = null;
                        }
                        // Returns -1 even if both out lists were already filled by this call.
                        if (p_searchID != this.activeSearchId)
                            return -1;
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex);
            }
            finally
            {
                p_searchID = null;
                p_objQueryBuilder = null;
                AttachmentfilterArray = null;
                MailfilterArray = null;

                // Set only when no engine call is counted as running on the shared counter.
                if (!(0 < this.pageIndex))
                    this.idleEvent.Set();
            }
			// Returns the hit total, or -1 from the early returns above.
			return TotalHits;
		}

		/// <summary>
		/// Clone the query
		/// </summary>
		/// <param name="p_ItemFilters"></param>
		/// <returns>Cloned query</returns>
		private Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> CloneSearchQuery(Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> p_ItemFilters)
		{
			Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> ClonePairArray = null;
			ArrayList FilterContainer = null;
			try
			{
				// Created before the loop, so a failure while walking the input returns an empty
				// or partial dictionary, never null.
				ClonePairArray = new Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]>();
                // A null input throws here. The catch logs it and an empty dictionary is returned.
                foreach (KeyValuePair<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> Item in p_ItemFilters)
				{
					try
					{
						// A new container for each key, so each key receives its own array.
						FilterContainer = new ArrayList();
                        // A null Filter[] value throws on this foreach. The key-level catch logs
                        // it and that key is left out of the clone.
                        foreach (PrinoVex.ISearch.ISearch.Filter FilterItem in Item.Value)
						{
							// New Filter objects mean the copy shares no Filter instance with the
							// input. Only the six assigned fields carry over, and the dictionary
							// keys are reused as they are.
							PrinoVex.ISearch.ISearch.Filter a_objFilter = new PrinoVex.ISearch.ISearch.Filter();
							try
							{
								a_objFilter.Operand1 = FilterItem.Operand1;
								a_objFilter.Operand2 = FilterItem.Operand2;
								a_objFilter.Operand3 = FilterItem.Operand3;
								a_objFilter.Type = FilterItem.Type;
								a_objFilter.Conjuntion = FilterItem.Conjuntion;
								a_objFilter.SeqNo = FilterItem.SeqNo;
								// A filter whose copy fails is logged and left out, so its array
								// in the clone is one element shorter than in the input.
								FilterContainer.Add(a_objFilter);
							}
							catch (Exception ex)
							{
								SearchUserControl.LogError("BusinessLogic", "CloneSearchQuery", ex);
							}
							finally
							{
								a_objFilter = null;
							}
						}
						// ToArray with a type argument builds an array of that element type, which
						// the cast then turns into Filter[]. The order of filters within each key
						// is preserved.
						ClonePairArray.Add(Item.Key, (PrinoVex.ISearch.ISearch.Filter[])FilterContainer.ToArray(typeof(PrinoVex.ISearch.ISearch.Filter)));
					}
					catch(Exception ex)
					{
						SearchUserControl.LogError("BusinessLogic", "CloneSearchQuery", ex);
					}
					finally
					{
						FilterContainer = null;
					}
				}
			}
			catch (Exception ex)
			{
				SearchUserControl.LogError("BusinessLogic", "CloneSearchQuery", ex);
			}
			finally
			{
				p_ItemFilters = null;
				FilterContainer = null;
			}
			// Keys appear in the order of the input dictionary's enumeration, minus any key whose
			// copy failed.
			return ClonePairArray;
		}

        #endregion private methods.
    }
}
