/*
 * Runs the search-engine queries for BusinessLogic and merges what comes back. Four Start methods
 * read a QueryBuilderClass and the selected item types in m_selectedMessagingItemType, build
 * filter dictionaries, and pass them to bc. The first of these methods returns attachment hits,
 * item hits, or both, and the attachment variant can also drop attachments whose parent mail is
 * not among the mail matches. Each Start method brackets its bc calls with an increment and a
 * decrement of m_searchEngineQueryCount, compares p_searchID with m_searchID to give up on a
 * superseded search, and signals isSearchEngineBusy once the count reaches zero. The merge helpers
 * flatten result lists and highlighting tokens across queries, and they use MD5 as the identity
 * when removing duplicates.
 */
#define TRACE
using System;
using System.Threading;
using PrinoVex.ISearch;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelriVel.Tools.SearchUI.ProcessResultItem;
using SelriVel.Tools.SearchUI;
using System.Reflection;

namespace SelriVel.Tools.SearchUI
{
    //28166 -->
    /// <summary>
    /// Contains all the query building and querying specific functions
    /// </summary>
    internal partial class BusinessLogic
    {
        /// <summary>
        /// Merges the Highlighting tokens for normal and Advanced Search - Start
        /// </summary>
        /// <param name="HighlightingTokens">Contains Highlighting tokens</param>
        /// <returns>Returns Highlighting tokens</returns>
        private Dictionary<MessagingItemType,MultimapDictionary> MergeHighlightingTokensForAdvancdSearch(ArrayList HighlightingTokens)
        {
            // Result map keyed by item type. The method returns it even when nothing could be
            // merged, so callers get an empty dictionary rather than null.
            Dictionary<MessagingItemType, MultimapDictionary> HighlightingTokensDic = new Dictionary<MessagingItemType, MultimapDictionary>();
            Dictionary<MessagingItemType, MultimapDictionary> objMultimapDic = new Dictionary<MessagingItemType, MultimapDictionary>();
            MultimapDictionary objMultiMap = new MultimapDictionary();
            try
            {
                // A null or empty input list skips the loop and returns the empty dictionary.
                if (HighlightingTokens != null && HighlightingTokens.Count > 0)
                {
                    MessagingItemType objKey = MessagingItemType.MAIL;
                    for (int k = 0; k < HighlightingTokens.Count; k++)
                    {
                        // If an entry is not this dictionary type, the cast throws to the outer
                        // catch. That ends the whole merge, and the method returns only what the
                        // earlier entries added.
                        objMultimapDic = (Dictionary<MessagingItemType, MultimapDictionary>)HighlightingTokens[k];
                        foreach (KeyValuePair<MessagingItemType, MultimapDictionary> kvp in objMultimapDic)
                        {
                            // Each item type's tokens are merged into the multimap kept under
                            // that type.
                            objKey = kvp.Key;
                            // The multimap for a type is created before its value is checked. A
                            // type whose incoming multimap is null or empty therefore still
                            // appears in the result, with an empty multimap.
                            if (!HighlightingTokensDic.TryGetValue(objKey, out objMultiMap))
                                HighlightingTokensDic.Add(objKey, objMultiMap = new MultimapDictionary());
                            MultimapDictionary objValue = kvp.Value;
                            if (objValue != null && objValue.Count > 0)
                            {
                                if (objValue.ObjMultimapDictionary != null && objValue.ObjMultimapDictionary.Count > 0)
                                {
                                    foreach (KeyValuePair<string, ArrayList> MapKVp in objValue.ObjMultimapDictionary)
                                    {
                                        // This try covers one key only. If a token fails the cast,
                                        // that key is logged and skipped, and the other keys and
                                        // types still merge.
                                        try
                                        {
                                            ArrayList objList = new ArrayList();
                                            // Tokens are copied into a new list. The list is added
                                            // only when the last index is reached, so a key with
                                            // an empty ArrayList never reaches the add and is left
                                            // out. For example, three tokens are added together as
                                            // one list when i is 2.
                                            for (int i = 0; i < MapKVp.Value.Count; i++)
                                            {
                                                SelriVel.UI.MailPreview.HighlightTokens objHighlightTokens = (SelriVel.UI.MailPreview.HighlightTokens)MapKVp.Value[i];
                                                objList.Add(objHighlightTokens);
                                                if (i == MapKVp.Value.Count - 1)
                                                {
                                                    // The whole ArrayList goes to the multimap as one
                                                    // value. When the same key comes from a second
                                                    // entry, MultimapDictionary.Add decides how the
                                                    // repeat is stored.
                                                    AddEntryToMultiMapDictionary(MapKVp.Key, objList, ref objMultiMap);
                                                }
                                            }
                                        }
                                        catch (Exception ex1) { SearchUserControl.LogError("BusinessLogic", "MergeHighlightingTokens", ex1); }
                                    }
                                }
                            }
                        }                        
                    }
                }
            }
            catch (Exception ex) { SearchUserControl.LogError("BusinessLogic", "MergeHighlightingTokens", ex); }
            // Returned even after a logged exception, holding whatever was merged up to that
            // point.
            return HighlightingTokensDic;
        }

        /// <summary>
        /// Adds entries into Multimap Dictionary
        /// </summary>
        /// <param name="Key">Entry Key</param>
        /// <param name="Value">Entry Value</param>
        /// <param name="p_MultimapDictionary">Multimap dictionary in which entry will added</param>
        private void AddEntryToMultiMapDictionary(string Key, object Value, ref MultimapDictionary p_MultimapDictionary)
        {
            // Wraps the multimap's Add so that a failure, including a null p_MultimapDictionary,
            // is logged instead of stopping the merge loop that calls it.
            try
            {
                p_MultimapDictionary.Add(Key, Value);
            }
            catch (Exception ex) { SearchUserControl.LogError("BusinessLogic", "AddEntryToMultiMapDictionary", ex); }
        }


        /// <summary>
        /// Merges result for normal and Advanced Search.
        /// </summary>
        /// <param name="TotalMailResults">Contains Result</param>
        /// <param name="RemoveDuplicates">Specifies whether to Remove duplicates or not</param>
        /// <param name="IsAttachmentResult">Specifies whether mergning results for Attachment Search or not</param>
        /// <returns>Returns the Search Results</returns>
        //28166 -->
        private List<PrinoVex.ISearch.ISearch.Result> MergeResults(ArrayList TotalMailResults, bool RemoveDuplicates, bool IsAttachmentResult)
        {
            // MD5 values already kept. List.Contains on a string list accepts null, so the first
            // result with a null MD5 is kept and any later ones are treated as duplicates.
            System.Collections.Generic.List<string> objUniqueIDs = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Result> ReturnMailResults = new System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Result>();
            try
            {
                #region //fetch real total result array
                // A null or empty outer list returns an empty list, never null.
                if(TotalMailResults != null && TotalMailResults.Count > 0)
                {
                    for(int Counter = 0; Counter < TotalMailResults.Count; Counter++)
                    {
                        try
                        {
                            // Each outer entry is expected to be one query's result list. A
                            // wrongly typed entry throws to the per-entry catch, which logs it and
                            // moves on to the next entry.
                            System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Result> result = (System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Result>)TotalMailResults[Counter];
                            // A null result list throws into the same per-entry catch, so it is
                            // logged and skipped.
                            if (result != null)
                            {
                                foreach (PrinoVex.ISearch.ISearch.Result item in result)
                                {
                                    try
                                    {
                                        // A null item is turned into an exception so the per-item
                                        // catch logs it. The remaining items of the list are still
                                        // processed.
                                        if (item == null)
                                            throw new Exception("Result object is null.");
                                        // MD5 is the identity used for duplicate detection here,
                                        // not the value GetItemID would return.
                                        string ItemID = item.MD5;
                                        // Attachment results are kept in full whatever
                                        // RemoveDuplicates says. Duplicate removal applies only to
                                        // item results.
                                        if (!IsAttachmentResult)
                                        {
                                            if (RemoveDuplicates)
                                            {
                                                // The first occurrence wins and order is kept. For
                                                // example, lists [A(x), B(y)] and [C(x)] give [A, B]
                                                // with RemoveDuplicates and [A, B, C] without it.
                                                if (!objUniqueIDs.Contains(ItemID))
                                                {
                                                    objUniqueIDs.Add(ItemID);
                                                    ReturnMailResults.Add(item);
                                                }
                                            }
                                            else
                                            {
                                                ReturnMailResults.Add(item);
                                            }
                                        }
                                        else
                                        {
                                            ReturnMailResults.Add(item);
                                        }
                                    }
                                    catch (Exception ex1) { SearchUserControl.LogError("BusinessLogic", "MergeResults->foreach", ex1); }
                                }
                            }
                            else
                                throw new Exception("results object is null.");
                        }
                        catch (Exception ex1) { SearchUserControl.LogError("BusinessLogic", "MergeResults->for", ex1); }
                    }
                }
            }
            #endregion
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "MergeResults", ex);
            }
            finally
            {
                objUniqueIDs = null;
            }
            // Returns what was gathered even if some entries failed and were logged.
            return ReturnMailResults;
        }

        /// <summary>
        /// Removes duplicate results normal and Advanced Search
        /// </summary>
        /// <param name="TotalResults">Contains Result</param>
        /// <returns>Returns the Search Results</returns>
        private PrinoVex.ISearch.ISearch.Result[] RemoveDuplicateResults(PrinoVex.ISearch.ISearch.Result[] TotalResults)
        {
            // Keeps the first result for each MD5 and preserves input order. Unlike MergeResults,
            // it works on a single array.
            System.Collections.Generic.List<string> objUniqueIDs = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Result> ReturnMailResults = new System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Result>();
            PrinoVex.ISearch.ISearch.Result[] objReturnResults = null;
            try
            {
                // A null array or a null element throws inside this loop. The catch then leaves
                // objReturnResults null, so the caller gets null rather than the items that were
                // deduplicated before the failure.
                foreach (PrinoVex.ISearch.ISearch.Result item in TotalResults)
                {
                    string ItemID = item.MD5;
                    if (!objUniqueIDs.Contains(ItemID))
                    {
                        objUniqueIDs.Add(ItemID);
                        ReturnMailResults.Add(item);
                    }
                }

                // An empty input yields null, not an empty array, so callers must check for null.
                if (ReturnMailResults != null && ReturnMailResults.Count > 0)
                {
                    // The array is sized to the number of unique results. For example, five inputs
                    // with two repeated MD5s give an array of three.
                    objReturnResults = new PrinoVex.ISearch.ISearch.Result[ReturnMailResults.Count]; //Resolved Earlier
                    ReturnMailResults.CopyTo(objReturnResults, 0);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "MergeResults", ex);
            }
            finally
            {
                objUniqueIDs = null;
                ReturnMailResults = null;
            }
            return objReturnResults;
        }

        /// <summary>
        /// Gets the UniqueID of the item
        /// </summary>
        /// <param name="Item">Contains Item Result</param>
        /// <returns>Returns the Item's UniqueID</returns>
        private string GetItemID(PrinoVex.ISearch.ISearch.Result Item)
        {
            string itemId = null;
            try
            {
                // The type is compared exactly with GetType, so a subclass of these ID types does
                // not match any branch and the result stays null.
                if (Item.ItemID.GetType() == typeof(TORTEZA.SysMessagingItems.MailID))
                {
                    itemId = ((TORTEZA.SysMessagingItems.MailID)Item.ItemID).GetUniqueID();
                }
                else if (Item.ItemID.GetType() == typeof(TORTEZA.SysMessagingItems.AttachmentID))
                {
                    itemId = ((TORTEZA.SysMessagingItems.AttachmentID)Item.ItemID).GetUniqueID();
                }
                else if (Item.ItemID.GetType() == typeof(TORTEZA.SysMessagingItems.ContactID))
                {
                    itemId = ((TORTEZA.SysMessagingItems.ContactID)Item.ItemID).GetUniqueID();
                }
            }
            catch (Exception ex) { SearchUserControl.LogError("BusinessLogic", "GetItemID", ex); }
            finally
            {
                // Clearing the parameter only affects the local copy. The caller's result object
                // is untouched.
                Item = null;
            }
            // Returns null for an unrecognised ID type, and also when Item or its ItemID is null,
            // because the dereference throws and the exception is logged.
            return itemId;
        }


        #region Prevent parent mail framing when searching by attachment extension (many attachments).

        /// <summary>
        /// Detects whether the UI query builder contains an attachment filter on extension/filename fields.
        /// When true, attachment results are rendered in a separate Attachment tab and should not "frame" parent mails.
        /// </summary>
        private static bool IsAttachmentResultMode(QueryBuilderClass p_objQueryBuilder)
        {
            try
            {
                // The m_onlyAttachments flag wins before any filter is inspected. The null test on
                // the builder here also keeps the next line from dereferencing null.
                if (p_objQueryBuilder != null && p_objQueryBuilder.m_onlyAttachments) return true;
                // Without UI filters, or without an ATTACHMENT entry among them, there is no
                // attachment-field filter to detect.
                if (p_objQueryBuilder == null || p_objQueryBuilder.m_filtersFromUI == null) return false;
                if (!p_objQueryBuilder.m_filtersFromUI.ContainsKey(MessagingItemType.ATTACHMENT)) return false;

                var attachmentFilters = p_objQueryBuilder.m_filtersFromUI[MessagingItemType.ATTACHMENT];
                if (attachmentFilters == null || attachmentFilters.Count == 0) return false;

                // Filters are grouped by FilterType. Every group except Global is scanned, and the
                // first qualifying filter ends the search.
                foreach (var kvp in attachmentFilters)
                {
                    // The global search box's filters on these fields are not an attachment filter.
                    if (kvp.Key == FilterType.Global) continue;
                    var arr = kvp.Value;
                    if (arr == null || arr.Count == 0) continue;
                    for (int i = 0; i < arr.Count; i++)
                    {
                        var f = arr[i] as PrinoVex.ISearch.ISearch.Filter;
                        if (f == null) continue;
                        // A filter counts only if it has both a field name in Operand1 and a value
                        // in Operand2, so a field chosen with an empty value does not switch on
                        // attachment mode.
                        if (string.IsNullOrWhiteSpace(f.Operand2) || string.IsNullOrWhiteSpace(f.Operand1)) continue;

                        // Operand1 is the field name in attachment filters (e.g. Extension, AttachmentName).
                        string op1 = f.Operand1.Trim();
                        // Field names are trimmed and compared case-insensitively. For example,
                        // Operand1 " extension " with Operand2 "pdf" matches and returns true,
                        // while Operand1 "Subject" does not.
                        bool isTargetAttachmentField =
                            string.Equals(op1, "Extention", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(op1, "Extension", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(op1, "ATTACHMENT_EXT", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(op1, "AttachmentName", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(op1, "Attachment_Name", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(op1, "ATTACHMENT_NAME", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(op1, "Name", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(op1, "FileName", StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(op1, "Filename", StringComparison.OrdinalIgnoreCase);

                        if (isTargetAttachmentField) return true;
                    }
                }
            }
            catch {}
            // Reached when nothing matched, or after any exception was swallowed by the empty
            // catch. Both cases read as "not attachment mode".
            return false;
        }

        /// <summary>
        /// Attempts to resolve the parent MailID unique key from an AttachmentID instance without
        /// depending on a specific SysMessagingItems API surface.
        /// </summary>
        private static string TryGetParentMailUniqueIdFromAttachmentId(TORTEZA.SysMessagingItems.AttachmentID attachmentID)
        {
            // A null ID yields null, so the caller treats the attachment as having no known
            // parent.
            if (attachmentID == null) return null;

            try
            {
                // Fields are looked up by name on the runtime type. GetField does not return
                // private fields that are declared only on a base class, so such a field is found
                // only if it is declared on this type or is public.
                var t = attachmentID.GetType();

                // MailID stored in a field.
                FieldInfo fInner = t.GetField("m_objItemID", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                // The first field that holds a MailID wins. A field that is missing, null, or of
                // another type falls through to the next lookup.
                object innerObj = fInner != null ? fInner.GetValue(attachmentID) : null;
                TORTEZA.SysMessagingItems.MailID innerMailId = innerObj as TORTEZA.SysMessagingItems.MailID;
                if (innerMailId != null) return innerMailId.GetUniqueID();

                // Second field name tried with the same rule, before falling back to parsing the
                // attachment's unique ID string.
                FieldInfo fMail = t.GetField("m_objMailID", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                object mailObj = fMail != null ? fMail.GetValue(attachmentID) : null;
                TORTEZA.SysMessagingItems.MailID mailId = mailObj as TORTEZA.SysMessagingItems.MailID;
                if (mailId != null) return mailId.GetUniqueID();
            }
            catch {}

            // Fallback: derive from UniqueID format "<ParentMailUniqueID>_<attachmentIndex>".
            try
            {
                // Reflection failures are swallowed, so this parse runs whenever neither field
                // gave a MailID.
                string uid = attachmentID.GetUniqueID();
                if (string.IsNullOrEmpty(uid)) return null;

                int idx = uid.LastIndexOf('_');
                // Only the text before the last underscore is taken. For example, "ABC_12_3" gives
                // "ABC_12". A string with no underscore, or one that starts with its only
                // underscore such as "_5", gives null.
                if (idx > 0) return uid.Substring(0, idx);
            }
            catch {}

            // Null tells the caller the parent could not be determined, and that attachment is
            // then dropped by the parent filter.
            return null;
        }
        #endregion

        /// <summary>
        /// Starts item search for normal and Adavnced search
        /// </summary>
        /// <param name="p_searchID">Contains search ID</param>
        /// <param name="p_objQueryBuilder">Contains QueryBuilderClass Object</param>
        /// <param name="p_messagingItemType">Contains MessagingItem Type</param>
        /// <param name="startSearchParam">Contains the search start parameters</param>
        /// <param name="p_ItemsResultArray">Results array which contains the search results</param>
        private int StartItemSearch(
            string p_searchID,
            QueryBuilderClass p_objQueryBuilder,
            MessagingItemType p_messagingItemType,
            SearchUserControl.StartSearchParams startSearchParam,
            out System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Result> p_ItemsResultArray,
            out System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Result> p_AttachmentResultArray,
            out int MailsTotalHist,
            out int AttachmentTotalHits)
        {
            int returnCount = 0;

            System.Collections.Generic.Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> objFilter = null;
            System.Collections.Generic.Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> objMessageFilter = null;

            // Out values are set first. Any exception, or an early return of -1, then leaves them
            // at null or zero unless a query already filled them.
            p_ItemsResultArray = null;
            p_AttachmentResultArray = null;

            int CalTotalHist = 0;
            MailsTotalHist = 0;
            AttachmentTotalHits = 0;

            try
            {
                // The attachment query runs only when there is a global search text and
                // attachments are selected. Attachment filters coming only from the UI do not
                // trigger it here, unlike in StartAttachmentSearch.
                if (!string.IsNullOrEmpty(p_objQueryBuilder.m_globalFilter) &&
                    (m_selectedMessagingItemType.ContainsKey(MessagingItemType.ATTACHMENT) && m_selectedMessagingItemType[MessagingItemType.ATTACHMENT]))
                {
                    // Attachment filters come from the attachment-specific builder and take the
                    // search mode, whereas the item phase uses BuildItemQueryForSearchEngine.
                    objFilter = BuildAttachmentQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType, startSearchParam.objSearchMode);

                    if (startSearchParam.objSearchMode == PrinoVex.ISearch.ISearch.SearchMode.Append)
                    {
                        // This writes to the caller's query builder. A later call with the same
                        // builder will then fail the check above and skip the attachment query.
                        p_objQueryBuilder.m_globalFilter = null;
                    }

                    // The counter is raised only when this search is still current, which keeps
                    // the finally decrement paired with it.
                    if (p_searchID == m_searchID)
                    {
                        Interlocked.Increment(ref m_searchEngineQueryCount);
                        try
                        {

                        // The engine gets the filter dictionary directly here, while the item
                        // phase below passes a CloneSearchQuery copy. Duplicate removal follows
                        // MessageClass.ShowUniqueResults.
                        var SearchParams = new PrinoVex.ISearch.SearchParams();
                        SearchParams.DicFilterObj = objFilter;
                        SearchParams.objSearchMode = startSearchParam.objSearchMode;
                        SearchParams.RemoveDuplicateResults = MessageClass.ShowUniqueResults;
                        SearchParams.itemType = PrinoVex.ISearch.ISearch.MessagingItemType.ATTACHMENT;
                        SearchParams.ThreadSafe = false;
                        PrinoVex.ISearch.SearchReturnTypeParams returnValue = null;
                        // The decrement runs in finally, so the count is lowered even if the
                        // engine call throws.
                        bc(SearchParams, out returnValue);

                        // A null value from bc is treated as no results with zero hits.
                        if (returnValue != null)
                        {
                            p_AttachmentResultArray = returnValue.Results;
                            AttachmentTotalHits = returnValue.TotalHits;
                        }
                        else
                        {
                            p_AttachmentResultArray = null;
                            AttachmentTotalHits = 0;
                        }

                        // The total starts from the attachment hits reported by the engine, not
                        // from the length of the returned list.
                        CalTotalHist = AttachmentTotalHits;
                        }
                        finally
                        {
                            Interlocked.Decrement(ref m_searchEngineQueryCount);
                        }
                    }

                    // A different m_searchID means a newer search has started. -1 tells the caller
                    // to discard these results. The outer finally still runs and may signal
                    // isSearchEngineBusy.
                    if (p_searchID != m_searchID)
                    {
                        return -1;
                    }

                    // Any exception in this phase has no inner catch. It goes to the outer catch,
                    // which skips the item phase and returns 0.
                    if (p_AttachmentResultArray != null)
                    {
                        returnCount = p_AttachmentResultArray.Count;
                    }
                }
                else
                {
                    // With no attachment query, attachment results held from an earlier search are
                    // dropped so they are not shown with this one.
                    if (m_ProcessAttachmentResult != null)
                        m_ProcessAttachmentResult.m_ResultArray = null;
                }

                // The item query runs only for a selected item type, and independently of whether
                // the attachment query ran.
                if (m_selectedMessagingItemType.ContainsKey(p_messagingItemType) && m_selectedMessagingItemType[p_messagingItemType])
                {
                    objMessageFilter = BuildItemQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType);

                    // An empty or null filter skips the item query, and the method returns just
                    // the attachment hits.
                    if (objMessageFilter != null && 0 < objMessageFilter.Count)
                    {
                        System.Collections.Generic.Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> objClonedFilter = null;
                        try
                        {
                            // The increment comes before the ID check. The finally decrement runs
                            // even when the check fails, so the counter stays balanced.
                            Interlocked.Increment(ref m_searchEngineQueryCount);

                            // The ID is checked before cloning and again before the call, so a
                            // search superseded in between makes no engine call and leaves the
                            // results null.
                            if (p_searchID == m_searchID)
                                objClonedFilter = CloneSearchQuery(objMessageFilter);

                            if (p_searchID == m_searchID)
                            {
                                var SearchParams = new PrinoVex.ISearch.SearchParams();
                                SearchParams.DicFilterObj = objClonedFilter;
                                SearchParams.objSearchMode = startSearchParam.objSearchMode;
                                SearchParams.RemoveDuplicateResults = MessageClass.ShowUniqueResults;
                                // Maps the UI's item type to the engine's item-type enum.
                                SearchParams.itemType = MessageClass.GetMessagingTypeOfISearch(p_messagingItemType);
                                SearchParams.ThreadSafe = false;
                                PrinoVex.ISearch.SearchReturnTypeParams returnValue = null;
                                bc(SearchParams, out returnValue);

                                if (returnValue != null)
                                {
                                    p_ItemsResultArray = returnValue.Results;
                                    MailsTotalHist = returnValue.TotalHits;
                                }
                                else
                                {
                                    p_ItemsResultArray = null;
                                    MailsTotalHist = 0;
                                }

                                // The returned total adds both phases. For example, 30 mail hits
                                // and 12 attachment hits give 42, whatever the lengths of the
                                // returned lists.
                                CalTotalHist = MailsTotalHist + AttachmentTotalHits;
                            }
                        }
                        catch (Exception ex) { SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex); }
                        finally
                        {
                            Interlocked.Decrement(ref m_searchEngineQueryCount);
                            objClonedFilter = null;
                        }

                        // Checked after the query finished, so results obtained for a superseded
                        // search are reported as -1 even though the out lists hold them.
                        if (p_searchID != m_searchID)
                        {
                            return -1;
                        }

                        if (p_ItemsResultArray != null)
                            returnCount += p_ItemsResultArray.Count;
                    }
                }
            }
            catch (Exception ex) { SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex); }
            finally
            {
                p_searchID = null;
                p_objQueryBuilder = null;
                objFilter = null;
                objMessageFilter = null;
                // Signals isSearchEngineBusy only when no other query is counted. While another
                // search is still between its increment and decrement, the count stays positive
                // and no signal is sent here.
                if (0 >= m_searchEngineQueryCount)
                    isSearchEngineBusy.Set();
            }

            // Returns the hit total, or 0 when nothing ran or the attachment phase threw.
            return CalTotalHist;
        }




        /// <summary>
        /// Starts item search for normal and Adavnced search for Fail Fast.
        /// </summary>
        /// <param name="p_searchID">Contains search ID</param>
        /// <param name="p_objQueryBuilder">Contains QueryBuilderClass Object</param>
        /// <param name="p_messagingItemType">Contains MessagingItem Type</param>
        /// <param name="p_ItemsResultArray">Results array which contains the search results</param>
        /// <param name="CalTotalHist">Returns total number of records</param>
        /// <returns>Returns the total Hits.</returns>
        private int StartItemSearchWithoutAttachment(string p_searchID, QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messagingItemType, SearchUserControl.StartSearchParams startSearchParam, out System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Result> p_ItemsResultArray, out int CalTotalHist)
        {
            int returnCount = 0;
            System.Collections.Generic.Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> objMessageFilter = null;

            p_ItemsResultArray = null;

            // TotalHits becomes the return value and CalTotalHist is the out copy. Both stay 0
            // unless the query actually runs.
            int TotalHits = 0;
            CalTotalHist = 0;

            try
            {
                // Item-only variant. It never touches attachment state or
                // m_ProcessAttachmentResult.
                if (m_selectedMessagingItemType.ContainsKey(p_messagingItemType) && m_selectedMessagingItemType[p_messagingItemType])
                {
                    objMessageFilter = BuildItemQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType);
                    if (objMessageFilter != null && 0 < objMessageFilter.Count)
                    {
                        System.Collections.Generic.Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> objClonedFilter = null;
                        try
                        {
                            Interlocked.Increment(ref m_searchEngineQueryCount);
                            // The ID is checked before cloning and again before the call,
                            // mirroring StartItemSearch.
                            if (p_searchID == m_searchID)
                                objClonedFilter = CloneSearchQuery(objMessageFilter);

                            if (p_searchID == m_searchID)
                            {
                                var SearchParams = new PrinoVex.ISearch.SearchParams();
                                SearchParams.DicFilterObj = objClonedFilter;
                                SearchParams.objSearchMode = startSearchParam.objSearchMode;
                                SearchParams.RemoveDuplicateResults = MessageClass.ShowUniqueResults;
                                SearchParams.itemType = MessageClass.GetMessagingTypeOfISearch(p_messagingItemType);
                                SearchParams.ThreadSafe = false;
                                PrinoVex.ISearch.SearchReturnTypeParams returnValue = null;
                                bc(SearchParams, out returnValue);
                                if (returnValue != null)
                                {
                                    p_ItemsResultArray = returnValue.Results;
                                    CalTotalHist = returnValue.TotalHits;
                                }
                                else
                                {
                                    p_ItemsResultArray = null;
                                    CalTotalHist = 0;
                                }
                                // Return value and out value agree whenever the search is still
                                // current.
                                TotalHits = CalTotalHist;
                            }
                        }
                        catch (Exception ex) { SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex); }
                        finally
                        {
                            Interlocked.Decrement(ref m_searchEngineQueryCount);
                            objClonedFilter = null;
                        }
                        // A superseded search returns -1, but CalTotalHist keeps the hits if the
                        // query had already completed.
                        if (p_searchID != m_searchID)
                            return -1;

                        if (p_ItemsResultArray != null)
                            returnCount += p_ItemsResultArray.Count;
                    }
                }
            }
            catch (Exception ex) { SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex); }
            finally
            {
                p_searchID = null;
                p_objQueryBuilder = null;
                objMessageFilter = null;
                if (0 >= m_searchEngineQueryCount)
                    isSearchEngineBusy.Set();
            }
            // Returns 0 when the type is not selected or the filter is empty.
            return TotalHits;
        }

        /// <summary>
        /// Starts attachment item search for normal and Advanced search for Fail Fast.
        /// </summary>
        /// <param name="p_searchID">Contains search ID</param>
        /// <param name="p_objQueryBuilder">Contains QueryBuilderClass Object</param>
        /// <param name="p_messagingItemType">Contains MessagingItem Type</param>
        /// <param name="p_AttachmentResultArray">Results array which contains the Attachment search results</param>
        /// <param name="AttachmentTotalHits">Returns the total hits of the attachement.</param>
        /// <returns>Returns the total Hits.</returns>
        private int StartAttachmentSearch(string p_searchID, QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messagingItemType, SearchUserControl.StartSearchParams startSearchParam, out System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Result> p_AttachmentResultArray, out int AttachmentTotalHits)
        {
            int returnCount = 0;
            System.Collections.Generic.Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> objFilter = null;


            p_AttachmentResultArray = null;

            int CalTotalHist = 0;
            AttachmentTotalHits = 0;

            try
            {
                // Runs if either a global text or UI filters for attachments exist, as long as
                // attachments are selected. This is broader than the global-text-only test in
                // StartItemSearch.
                if ((!string.IsNullOrEmpty(p_objQueryBuilder.m_globalFilter) || (p_objQueryBuilder.m_filtersFromUI != null && p_objQueryBuilder.m_filtersFromUI.ContainsKey(MessagingItemType.ATTACHMENT))) && (m_selectedMessagingItemType.ContainsKey(MessagingItemType.ATTACHMENT) && m_selectedMessagingItemType[MessagingItemType.ATTACHMENT]))
                {
                    // The filter comes from BuildItemQueryForSearchEngine with the caller's item
                    // type, not from BuildAttachmentQueryForSearchEngine.
                    objFilter = BuildItemQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType);
                    if (objFilter != null && 0 < objFilter.Count)
                    {
                        System.Collections.Generic.Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> objClonedFilter = null;                        try
                        {
                            Interlocked.Increment(ref m_searchEngineQueryCount);
                            if (p_searchID == m_searchID)
                                objClonedFilter = CloneSearchQuery(objFilter);

                            if (p_searchID == m_searchID)
                            {
                                var SearchParams = new PrinoVex.ISearch.SearchParams();
                                SearchParams.DicFilterObj = objClonedFilter;
                                SearchParams.objSearchMode = startSearchParam.objSearchMode;
                                SearchParams.RemoveDuplicateResults = MessageClass.ShowUniqueResults;
                                SearchParams.itemType = MessageClass.GetMessagingTypeOfISearch(p_messagingItemType);
                                SearchParams.ThreadSafe = false;
                                PrinoVex.ISearch.SearchReturnTypeParams returnValue = null;
                                bc(SearchParams, out returnValue);
                                if (returnValue != null)
                                {
                                    p_AttachmentResultArray = returnValue.Results;
                                    AttachmentTotalHits = returnValue.TotalHits;
                                }
                                else
                                {
                                    p_AttachmentResultArray = null;
                                    AttachmentTotalHits = 0;
                                }

                                #region Filter MAIL-result-linked attachments when user is searching by attachment extension/filename
                                // Parent filtering applies only in attachment-field mode, when
                                // there are attachments to filter and the UI also holds mail
                                // filters to match parents against.
                                if (IsAttachmentResultMode(p_objQueryBuilder) &&
                                    p_AttachmentResultArray != null && p_AttachmentResultArray.Count > 0 &&
                                    p_objQueryBuilder.m_filtersFromUI != null &&
                                    p_objQueryBuilder.m_filtersFromUI.ContainsKey(MessagingItemType.MAIL))
                                {
                                    // Null means "do not filter". It stays null if the mail
                                    // filters are empty or if the mail query throws before the set
                                    // is created.
                                    HashSet<string> mailUniqueIdSet = null;
                                    try
                                    {
                                        // Do NOT reuse attachment filters for the MAIL query.
                                        // Build a proper MAIL filter set from the same UI query builder.
                                        var mailFilters = BuildItemQueryForSearchEngine(p_objQueryBuilder, MessagingItemType.MAIL);
                                        // With no mail filter entries, the set is never created
                                        // and the attachments pass through unfiltered.
                                        if (mailFilters != null && mailFilters.Count > 0)
                                        {
                                            var mailClonedFilter = CloneSearchQuery(mailFilters);

                                            var mailSearchParams = new PrinoVex.ISearch.SearchParams();
                                            mailSearchParams.DicFilterObj = mailClonedFilter;
                                            mailSearchParams.objSearchMode = startSearchParam.objSearchMode;
                                            mailSearchParams.RemoveDuplicateResults = MessageClass.ShowUniqueResults;
                                            // Item type fixed to MESSAGE for the parent lookup,
                                            // independent of p_messagingItemType.
                                            mailSearchParams.itemType = PrinoVex.ISearch.ISearch.MessagingItemType.MESSAGE; // MAIL
                                            mailSearchParams.ThreadSafe = false;

                                            PrinoVex.ISearch.SearchReturnTypeParams mailReturnValue = null;
                                            // This extra engine call has no search-ID check of its
                                            // own. The ID is rechecked only after the attachment
                                            // phase ends.
                                            bc(mailSearchParams, out mailReturnValue);
                                            // The search hands back one page of mails; the rest of
                                            // the matching mails are fetched too, so no attachment
                                            // loses a parent that lies on a later page.
                                            if (mailReturnValue != null && mailReturnValue.Results != null && mailReturnValue.TotalHits > mailReturnValue.Results.Count && bz != null)
                                            {
                                                // Fetching continues right after the first page. For
                                                // example, 100 of 340 mails gives StartCount 101,
                                                // and the extra results are appended to the same
                                                // Results list.
                                                var moreMails = bz(new PrinoVex.ISearch.GetResultsParams { itemType = mailSearchParams.itemType, StartCount = mailReturnValue.Results.Count + 1, ConsiderPaging = false });
                                                if (moreMails != null) mailReturnValue.Results.AddRange(moreMails);
                                            }

                                            // Created even when the mail query returned nothing.
                                            // An empty set then removes every attachment, while a
                                            // null set removes none.
                                            mailUniqueIdSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                                            if (mailReturnValue != null && mailReturnValue.Results != null && mailReturnValue.Results.Count > 0)
                                            {
                                                for (int i = 0; i < mailReturnValue.Results.Count; i++)
                                                {
                                                    var mailResult = mailReturnValue.Results[i];
                                                    if (mailResult == null) continue;
                                                    // Only MailID item IDs count as parents. Other
                                                    // results and empty unique IDs are ignored.
                                                    var mailId = mailResult.ItemID as TORTEZA.SysMessagingItems.MailID;
                                                    if (mailId == null) continue;
                                                    var uid = mailId.GetUniqueID();
                                                    if (!string.IsNullOrEmpty(uid))
                                                    {
                                                        mailUniqueIdSet.Add(uid);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch { }

                                    // If an exception came after the set was created, filtering
                                    // uses the partial set gathered so far.
                                    if (mailUniqueIdSet != null)
                                    {
                                        List<PrinoVex.ISearch.ISearch.Result> filteredAttachments = new List<PrinoVex.ISearch.ISearch.Result>();
                                        for (int i = 0; i < p_AttachmentResultArray.Count; i++)
                                        {
                                            var att = p_AttachmentResultArray[i];
                                            if (att == null) continue;
                                            // Attachments that are null, lack an AttachmentID, or
                                            // have no resolvable parent are dropped.
                                            var attId = att.ItemID as TORTEZA.SysMessagingItems.AttachmentID;
                                            if (attId == null) { continue; }

                                            string parentUid = TryGetParentMailUniqueIdFromAttachmentId(attId);
                                            if (!string.IsNullOrEmpty(parentUid) && mailUniqueIdSet.Contains(parentUid))
                                            {
                                                filteredAttachments.Add(att);
                                            }
                                        }

                                        p_AttachmentResultArray = filteredAttachments;
                                        // The hit count is replaced by the number kept, so it no
                                        // longer reflects the engine's total. For example, 50
                                        // returned of 200 hits with 12 kept gives 12.
                                        AttachmentTotalHits = (filteredAttachments != null) ? filteredAttachments.Count : 0;
                                    }
                                }
                                #endregion

                                // Returned total equals the attachment hits after any parent
                                // filtering.
                                CalTotalHist = AttachmentTotalHits;
                            }
                        }
                        catch (Exception ex) { SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex); }
                        finally
                        {
                            Interlocked.Decrement(ref m_searchEngineQueryCount);
                            objClonedFilter = null;
                        }

                        // As in the other methods, -1 marks a superseded search even if results
                        // were already set.
                        if (p_searchID != m_searchID)
                            return -1;

                        if (p_AttachmentResultArray != null)
                            returnCount += p_AttachmentResultArray.Count;
                    }
                }
                else
                {
                    // With no attachment criteria or attachments not selected, the previous
                    // attachment results are cleared.
                    if (m_ProcessAttachmentResult != null)
                        m_ProcessAttachmentResult.m_ResultArray = null;
                }


            }
            catch (Exception ex) { SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex); }
            finally
            {
                p_searchID = null;
                p_objQueryBuilder = null;
                objFilter = null;
                if (0 >= m_searchEngineQueryCount)
                    isSearchEngineBusy.Set();
            }

            // Returns 0 when no query ran or when the query threw.
            return CalTotalHist;
        }

        /// <summary>
        /// Starts item search for normal and Adavnced search for regex.
        /// </summary>
        /// <param name="p_searchID">Contains search ID</param>
        /// <param name="p_objQueryBuilder">Contains QueryBuilderClass Object</param>
        /// <param name="p_messagingItemType">Contains MessagingItem Type</param>
        /// <param name="p_AttachmentResultArray">Results array which contains the search results</param>
        /// <returns>Returns the total Hits.</returns>
        private int StartItemSearchForRegex(string p_searchID, QueryBuilderClass p_objQueryBuilder, MessagingItemType p_messagingItemType, PrinoVex.ISearch.ISearch.SearchMode p_SearchMode, out System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Result> p_AttachmentResultArray, out System.Collections.Generic.List<PrinoVex.ISearch.ISearch.Result> f_ItemsResultArray, out int TotalMailsHits, out int TotalAttachmentHits)
        {
            int returnCount = 0;
            System.Collections.Generic.Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> objFilter = null;
            System.Collections.Generic.Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> objMessageFilter = null;

            p_AttachmentResultArray = null;

            f_ItemsResultArray = null;
            int CalTotalHist = 0;
            TotalMailsHits = 0;
            TotalAttachmentHits = 0;

            try
            {
                // Same trigger as StartItemSearch: global text present and attachments selected.
                // Unlike StartItemSearch, m_globalFilter is left untouched in Append mode.
                if (!string.IsNullOrEmpty(p_objQueryBuilder.m_globalFilter) && (m_selectedMessagingItemType.ContainsKey(MessagingItemType.ATTACHMENT) && m_selectedMessagingItemType[MessagingItemType.ATTACHMENT]))
                {
                    // The search mode is passed in directly instead of being read from
                    // StartSearchParams.
                    objFilter = BuildAttachmentQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType, p_SearchMode);
                    // Counter raised only when this search is current, pairing with the finally
                    // decrement below.
                    if (p_searchID == m_searchID)
                    {
                        Interlocked.Increment(ref m_searchEngineQueryCount);
                        try
                        {
                        var SearchParams = new PrinoVex.ISearch.SearchParams();
                        SearchParams.DicFilterObj = objFilter;
                        SearchParams.objSearchMode = p_SearchMode;
                        SearchParams.RemoveDuplicateResults = MessageClass.ShowUniqueResults;
                        SearchParams.ThreadSafe = false;
                        SearchParams.itemType = PrinoVex.ISearch.ISearch.MessagingItemType.ATTACHMENT;
                        PrinoVex.ISearch.SearchReturnTypeParams returnValue = null;
                        bc(SearchParams, out returnValue);
                        if (returnValue != null)
                        {
                            p_AttachmentResultArray = returnValue.Results;
                            TotalAttachmentHits = returnValue.TotalHits;
                        }
                        else
                        {
                            p_AttachmentResultArray = null;
                            TotalAttachmentHits = 0;
                        }
                        // The total starts as the attachment hits and is overwritten with the sum
                        // if the item query runs.
                        CalTotalHist = TotalAttachmentHits;
                        }
                        finally
                        {
                            // This decrement sits in finally, so an exception from the engine
                            // call still lowers the query count.
                            Interlocked.Decrement(ref m_searchEngineQueryCount);
                        }
                    }
                    // A superseded search returns -1 before the item query. The outer finally
                    // still runs its busy check.
                    if (p_searchID != m_searchID)
                        return -1;
                }
                else
                {
                    // Clears attachment results kept from an earlier search when no attachment
                    // query runs.
                    if (m_ProcessAttachmentResult != null)
                        m_ProcessAttachmentResult.m_ResultArray = null;
                }

                /***************************************************************************************/

                if (m_selectedMessagingItemType.ContainsKey(p_messagingItemType) && m_selectedMessagingItemType[p_messagingItemType])
                {
                    // The item query is independent of the attachment branch and runs whenever its
                    // type is selected.
                    objMessageFilter = BuildItemQueryForSearchEngine(p_objQueryBuilder, p_messagingItemType);
                    if (objMessageFilter != null && 0 < objMessageFilter.Count)
                    {
                        System.Collections.Generic.Dictionary<PrinoVex.ISearch.ISearch.SearchFilterItem, PrinoVex.ISearch.ISearch.Filter[]> objClonedFilter = null;
                        try
                        {
                            Interlocked.Increment(ref m_searchEngineQueryCount);
                            if (p_searchID == m_searchID)
                                objClonedFilter = CloneSearchQuery(objMessageFilter);

                            if (p_searchID == m_searchID)
                            {
                                var SearchParams = new PrinoVex.ISearch.SearchParams();
                                SearchParams.DicFilterObj = objClonedFilter;
                                SearchParams.objSearchMode = p_SearchMode;
                                SearchParams.RemoveDuplicateResults = MessageClass.ShowUniqueResults;
                                SearchParams.itemType = MessageClass.GetMessagingTypeOfISearch(p_messagingItemType);
                                SearchParams.ThreadSafe = false;
                                PrinoVex.ISearch.SearchReturnTypeParams returnValue = null;
                                bc(SearchParams, out returnValue);
                                if (returnValue != null)
                                {
                                    f_ItemsResultArray = returnValue.Results;
                                    TotalMailsHits = returnValue.TotalHits;                                    
                                }
                                else
                                {
                                    f_ItemsResultArray = null;
                                    TotalMailsHits = 0;
                                }
                                // Returned total adds both phases. For example, 7 mail hits and 3
                                // attachment hits give 10.
                                CalTotalHist = TotalMailsHits + TotalAttachmentHits;
                            }
                        }
                        catch (Exception ex) { SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex); }
                        finally
                        {
                            Interlocked.Decrement(ref m_searchEngineQueryCount);
                            objClonedFilter = null;
                        }
                        // Checked after the item query, so completed results of a superseded
                        // search are reported as -1.
                        if (p_searchID != m_searchID)
                            return -1;
                    }
                }
            }
            catch (Exception ex) { SearchUserControl.LogError("BusinessLogic", "StartItemSearch", ex); }
            finally
            {
                p_searchID = null;
                p_objQueryBuilder = null;
                objFilter = null;
                objMessageFilter = null;
                // Signals isSearchEngineBusy only when the query count is zero or below.
                if (0 >= m_searchEngineQueryCount)
                    isSearchEngineBusy.Set();
            }
            // Returns the combined hits, the attachment hits alone, or 0 after a failure in the
            // attachment phase.
            return CalTotalHist;
        }
    }
}
