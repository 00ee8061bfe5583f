/*
 * Turns search-engine hits of one item kind into rows of a paged grid table, and keeps per-kind
 * lists of item IDs that count as checked. ProcessResult takes a batch of hits and sorts each
 * hit's ID into the mail, attachment or calendar list. It then loads the first page through
 * startProcessingResultArray, which gets each hit's row object from the OnGetResultObject
 * subscriber, builds the table lazily and adds rows. TryFetchObject asks the
 * OnGetSearchResultsEvent subscriber for more hits when an index runs past those loaded.
 * RemoveDuplicates keeps one hit per key value on the thread pool and ShowDuplicates switches
 * back; the m_isDuplicatesRemoved flag decides which hit list later fetches, the count text and
 * GetCheckedItems use.
 */
using TORTEZA.SysMessagingItems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI.ProcessResultItem
{
    /// <summary>
    /// Subclasses supply only the item kind through GetType; the loading, paging, duplicate and
    /// checked-row handling here is shared by every kind.
    /// </summary>
    public abstract class ProcessResultItem : DataTableWithPaging
    {
        #region Variables

        /// <summary>
        /// Source name passed to every log call. It starts as the class name and, once the table is
        /// first built, becomes the item kind plus the type name of the row object.
        /// </summary>
        string CLASS_NAME;

        /// <summary>
        /// Created unset by the constructor and made unset again by Reset. It is set at the end of
        /// every ProcessResult call, after success or failure, so a waiter learns that a batch has
        /// been handled.
        /// </summary>
        ManualResetEvent m_StopSearchManualResetEvent;

        /// <summary>
        /// Hits loaded so far, in the order the engine returned them. TryFetchObject and
        /// removeDuplicates append further hits to it, and Reset drops it to null.
        /// </summary>
        protected internal List<PrinoVex.ISearch.ISearch.Result> m_ResultArray;

        /// <summary>
        /// First hit for each distinct key value, built by removeDuplicates. It is read instead of
        /// m_ResultArray while m_isDuplicatesRemoved is true.
        /// </summary>
        protected ArrayList m_deduplicateResultArray;

        /// <summary>
        /// True from the start of removeDuplicates until ShowDuplicates or Reset. It selects the
        /// list that TryFetchObject and GetCheckedItems read, and it adds the removed count to the
        /// found-count text.
        /// </summary>
        protected bool m_isDuplicatesRemoved;

        /// <summary>
        /// IDs of mail hits tracked as checked. ProcessResult appends the ID of every mail hit it
        /// receives, GetCheckedItems appends the rest, and removeDuplicates drops the IDs of
        /// duplicate hits. The list is null until the first ProcessResult call.
        /// </summary>
        internal ArrayList m_CheckRowIDForMail;

        /// <summary>
        /// Same role as the mail list, for hits whose ID is an AttachmentID.
        /// </summary>
        internal ArrayList m_CheckRowIDForAttachment;

        /// <summary>
        /// Same role as the mail list, for hits whose ID is an AppointmentID; the CALENDAR item
        /// type selects this list.
        /// </summary>
        internal ArrayList m_CheckRowIDForCalendar;

        internal ArrayList m_CheckRowIDForDocument;

        /// <summary>
        /// Busy flag, true while startProcessingResultArray or removeDuplicates runs. While it is
        /// true, UpdateDataTable returns without refreshing.
        /// </summary>
        private bool m_isInProcess;

        /// <summary>
        /// Name of the result field whose value identifies duplicates in removeDuplicates;
        /// HashCodeColumnName reads and writes it.
        /// </summary>
        protected string m_uniqueColumnName;

        /// <summary>
        /// True only while ProcessResult is running; its finally block clears the flag again.
        /// </summary>
        private bool m_isItemFound;

        #endregion Variables

        #region Events

        /// <summary>
        /// Raised once the table is built, with the visible columns. It is raised with null when a
        /// table already existed at the start of a batch.
        /// </summary>
        internal event DataTableCreated OnDataTableCreated;

        /// <summary>
        /// Maps a hit's ItemID to the object that fills its row. Without a subscriber, no hit
        /// yields a row.
        /// </summary>
        internal event GetResultObject OnGetResultObject;

        /// <summary>
        /// Raised with TableName before rows are loaded or refreshed.
        /// </summary>
        internal event ShowProcessing OnShowProcessing;

        /// <summary>
        /// Raised with TableName when UpdateDataTable or removeDuplicates finishes, including after
        /// their early exits.
        /// </summary>
        internal event HideProcessing OnHideProcessing;

        /// <summary>
        ///  Event to get the search results
        /// </summary>
        internal event GetSearchResultsDelegate OnGetSearchResultsEvent;

        #endregion Events

        #region Properties

        public bool IsInProcess
        {
            get { return m_isInProcess; }
            set { m_isInProcess = value; }
        }

        public string HashCodeColumnName
        {
            get { return m_uniqueColumnName; }
            set { m_uniqueColumnName = value; }
        }

        public bool isItemFound
        {
            get { return m_isItemFound; }
            set { m_isItemFound = value; }
        }

        /// <summary>
        /// Replacing the event changes which object Reset clears and ProcessResult signals.
        /// </summary>
        public ManualResetEvent StopSearchManualResetEvent
        {
            get { return m_StopSearchManualResetEvent; }
            set { m_StopSearchManualResetEvent = value; }
        }

        #endregion Properties

        #region Abstarct Methods

        /// <summary>
        /// Hides object.GetType, so unqualified GetType() calls in this class return the item kind.
        /// That kind names the log source and, converted by MessageClass.GetMessagingTypeOfISearch,
        /// selects the hits requested from the engine.
        /// </summary>
        internal abstract MessagingItemType GetType();

        #endregion

        #region Methods

        /// <summary>
        /// Builds the found-count label. Normally it is TotalItemsFoundCount in grouped form. With
        /// duplicates removed, a localized label follows, then the dropped count (loaded hits minus
        /// unique hits) and a closing bracket: 120 loaded and 100 unique gives 100, the label, 20
        /// and the bracket. Errors are logged and the text built so far is returned.
        /// </summary>
        protected override string GetFoundCountString()
        {
            string foundCount = string.Empty;

            try
            {
                foundCount = Convert.ToString(TotalItemsFoundCount);

                foundCount = GetNumberInFormat(TotalItemsFoundCount);

                if (m_isDuplicatesRemoved)
                {
                    foundCount = foundCount + " " + MessageClass.m_objLocalLibrary.GetString("SEARCHUSERCONTROL_LABEL_FORMATEDSTRING", MessageClass.SELECTED_LANGUAGE) + GetNumberInFormat(Convert.ToInt64(m_ResultArray.Count - TotalItemsFoundCount)) + "]";
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetFoundCountString", ex);
            }

            return foundCount;
        }
        
        /// <summary>
        /// Returns the item to its empty state before a new search. Rows, loaded hits and flags are
        /// cleared, the stop event is made unset and CheckedRows is emptied before base.Reset runs.
        /// The tracked ID lists and the unique-hit list are left as they are. An exception skips
        /// the remaining steps and is only logged.
        /// </summary>
        internal override void Reset()
        {
            try
            {
                SearchUserControl.LogInfo(CLASS_NAME, "Reset", "Start");

                if (m_dataTable != null && m_dataTable.Rows != null)
                {
                    m_dataTable.Rows.Clear();
                }

                m_ResultArray = null;
                m_isItemFound = false;
                m_isInProcess = false;
                m_isDuplicatesRemoved = false;

                m_StopSearchManualResetEvent.Reset();
                if (CheckedRows != null) CheckedRows.Clear();

                base.Reset();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "Reset", ex);
            }
            finally
            {
                SearchUserControl.LogInfo(CLASS_NAME, "Reset", "End");
            }
        }

        private void GetDataRow(int p_index, bool p_success)
        {
            PrinoVex.ISearch.ISearch.Result result = null;

            try
            {
                #region Get row from index

                if (m_ResultArray.Count > p_index)
                {
                    result = (PrinoVex.ISearch.ISearch.Result)m_ResultArray[p_index];

                    if (result.ItemID != null)
                    {
                    }
                }

                #endregion Get row from index
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetDataRow: fire event OnRequestResultItemObject()", ex);
            }
            finally
            {
                result = null;
            }
        }

        /// <summary>
        /// Entry point for a batch of hits. The object parameter lets the method serve as a thread
        /// or thread-pool callback. It must hold a ProcessResultParams whose ResultArray is a List
        /// of results, or the cast fails and is logged. The list becomes m_ResultArray, each hit's
        /// ID goes into the tracked list for its kind, and the first page is loaded with
        /// ResultsCount as the total found.
        /// </summary>
        public void ProcessResult(object p_processResultParams)
        {
            List<PrinoVex.ISearch.ISearch.Result> resultArray = null;

            try
            {
                ProcessResultParams processResultParams = (ProcessResultParams)p_processResultParams;
                m_isItemFound = true;

                resultArray = (List<PrinoVex.ISearch.ISearch.Result>)processResultParams.ResultArray;
                // A null list leaves the earlier m_ResultArray in place; the finally block still
                // runs and signals.
                if (resultArray == null) return;

                m_ResultArray = resultArray;

                for (int i = 0; i < resultArray.Count; i++)
                {
                    try
                    {
                        PrinoVex.ISearch.ISearch.Result result = (PrinoVex.ISearch.ISearch.Result)resultArray[i];

                        // The lists are created on first use only. IDs from a later batch are
                        // therefore appended to those already tracked, until ClearAllCheckedEntry
                        // or removeDuplicates changes the lists.
                        if (m_CheckRowIDForMail == null)
                        {
                            m_CheckRowIDForMail = new ArrayList();
                        }
                        if (m_CheckRowIDForAttachment == null)
                        {
                            m_CheckRowIDForAttachment = new ArrayList();
                        }
                        if (m_CheckRowIDForCalendar == null)
                        {
                            m_CheckRowIDForCalendar = new ArrayList();
                        }

                        // IDs of any other type stay in m_ResultArray but are tracked in none of
                        // the three lists.
                        if (result.ItemID is MailID)
                        {
                            m_CheckRowIDForMail.Add(result.ItemID);
                        }
                        else if (result.ItemID is AttachmentID)
                        {
                            m_CheckRowIDForAttachment.Add(result.ItemID);
                        }
                        else if (result.ItemID is AppointmentID)
                        {
                            m_CheckRowIDForCalendar.Add(result.ItemID);
                        }
                    }
                    catch (Exception exc)
                    {
                        // A failure on one hit is logged and the loop goes on with the next hit.
                        SearchUserControl.LogError(CLASS_NAME, "ProcessResult", exc);
                    }
                }

                startProcessingResultArray(processResultParams.ResultsCount);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "ProcessResult", ex);
            }
            finally
            {
                // These steps also run after an early return or an error, so waiters on the stop
                // event and on the keyword load count are released.
                m_isItemFound = false;

                m_StopSearchManualResetEvent.Set();

                // KeywordLoadCount is shared across batches, and the atomic decrement keeps
                // concurrent batches from losing a count. The batch that brings it to zero or
                // below resets it to zero and sets KeywordLoadEvwnt, so a negative value does not
                // carry over.
                if (Interlocked.Decrement(ref MessageClass.KeywordLoadCount) <= 0)
                {
                    MessageClass.KeywordLoadCount = 0;
                    MessageClass.KeywordLoadEvwnt.Set();
                }

                resultArray = null;
            }
        }

        /// <summary>
        /// Replaces the tracked list for the given kind with a new empty list rather than clearing
        /// it. A list already returned by GetCheckedItems therefore keeps its contents. Kinds other
        /// than mail, attachment and calendar are ignored.
        /// </summary>
        internal void ClearAllCheckedEntry(MessagingItemType p_MsgType)
        {
            string METHOD_NAME = "ClearAllCheckedEntry";

            try
            {
                if (p_MsgType == MessagingItemType.MAIL)
                {
                    m_CheckRowIDForMail = new ArrayList();
                }
                else if(p_MsgType == MessagingItemType.ATTACHMENT)
                {
                    m_CheckRowIDForAttachment = new ArrayList();
                }
                else if(p_MsgType == MessagingItemType.CALENDAR)
                {
                    m_CheckRowIDForCalendar = new ArrayList();
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, METHOD_NAME, exc);
            }
        }

        /// <summary>
        /// To process the ResultArray and populate data table with required data. 
        /// </summary>
        private void startProcessingResultArray(int ResultCount)
        {
            List<PrinoVex.ISearch.ISearch.Result> resultArray = null;
            SearchUserControl.LogInfo(CLASS_NAME, "startProcessingResultArray" , "Start");

            // Counts rows actually added, not hits visited, so hits without a row object do not
            // use up the page.
            int ctrForPaging = 0;

            try
            {
                // A null m_ResultArray returns at once, but the finally block still resets the
                // flags and raises the table-update completion.
                if (m_ResultArray == null) return;
                IsInProcess = true;

                resultArray = m_ResultArray;
                // ResultCount is the engine's total, which can exceed the hits loaded so far. The
                // found-count label and removeDuplicates compare against it.
                TotalItemsFoundCount = ResultCount;

                // When the table exists from an earlier batch, the subscriber is told with no
                // column list; without a subscriber, CreateDataTable runs with no objects. The
                // processing indicator is shown in both cases.
                if (m_dataTable != null)
                {
                    if (null != OnDataTableCreated)
                    {
                        OnDataTableCreated(this, null);
                    }
                    else
                    {
                        Dictionary<string, GridViewHeaderDetails> visibleColumnsDictionary = null;
                        CreateDataTable(null, null, out visibleColumnsDictionary);
                        visibleColumnsDictionary = null;
                    }
                    if (null != OnShowProcessing) OnShowProcessing(TableName);
                }

                // Visits hits until the page is full or the loaded hits run out; a negative
                // PagingSize means no page limit. With PagingSize 50 and three of the first 53
                // hits giving no row object, the loop stops after index 52 with 50 rows.
                for (int index = 0; (PagingSize < 0 || ctrForPaging < PagingSize) && index < m_ResultArray.Count; index++)
                {
                    object mailDetails = null;
                    object objDataTable = null;

                    try
                    {
                        // Stop is checked before and after the fetch, and again before the table
                        // is built and before the row is added. A stop request therefore ends
                        // loading between any two of these steps.
                        if (Stop)
                        {
                            break;
                        }

                        // For an index beyond the loaded hits, this call also asks the engine for
                        // the next page.
                        TryFetchObject(index, out mailDetails, out objDataTable);

                        if (Stop)
                        {
                            break;
                        }

                        // Hits that give no row object are skipped and do not count toward the
                        // page.
                        if (mailDetails == null || objDataTable == null)
                        {
                            continue;
                        }

                        // The table is built lazily from the first hit that yields a row object.
                        // That hit's public field names become ColumnsToHide, and the hit with its
                        // row object decides the columns.
                        if (m_dataTable == null)
                        {
                            Dictionary<string, GridViewHeaderDetails> visibleColumnsDictionary = null;
                            ColumnsToHide = getAllFieldNames(mailDetails);

                            if (Stop)
                            {
                                break;
                            }

                            m_dataTable = CreateDataTable(mailDetails, objDataTable, out visibleColumnsDictionary);
                            CLASS_NAME = Convert.ToString(GetType().ToString()) + ", Table Name: " + objDataTable.GetType().Name;

                            if (null != OnDataTableCreated)
                            {
                                SearchUserControl.LogInfo(CLASS_NAME, "startProcessingResultArray", "OnDataTableCreated,  tableName:" + m_dataTable.TableName);
                                OnDataTableCreated(this, visibleColumnsDictionary);
                                visibleColumnsDictionary = null;
                            }
                            if (null != OnShowProcessing) OnShowProcessing(TableName);
                        }

                        if (Stop)
                        {
                            break;
                        }

                        if (objDataTable != null)
                        {
                            AddDataTableRow(mailDetails, objDataTable, ctrForPaging);
                            ctrForPaging++;
                        }
                    }
                    catch (Exception exc)
                    {
                        // A failing hit is logged and loading goes on with the next index.
                        SearchUserControl.LogError(CLASS_NAME, "startProcessingResultArray", exc);
                    }
                    finally
                    {
                        mailDetails = null;
                        objDataTable = null;
                    }
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError(CLASS_NAME, "startProcessingResultArray", exc);
            }
            finally
            {
                resultArray = null;

                // ColumnsToHide is needed only while the table is built, so it is cleared here
                // before the grid is told the update is complete.
                IsInProcess = false;
                ColumnsToHide = null;

                //Update Datagrid
                m_OnDataTableUpdateComplete();

                SearchUserControl.LogInfo(CLASS_NAME, "startProcessingResultArray", "End");
            }
        }

        /// <summary>
        /// Decides a row's initial check box state. It returns true when CheckAll is set, or when
        /// the object is a result whose ItemID is in CheckedRows. Any other object type, or any
        /// error, gives false.
        /// </summary>
        protected override bool getCheckBoxValue(object p_objToInsertWithAllValues)
        {
            try
            {
                #region Check in checkedRow IDs

                object itemID = null;

                try
                {
                    if (CheckAll == true) return true;

                    if (p_objToInsertWithAllValues is PrinoVex.ISearch.ISearch.Result)
                    {
                        itemID = (p_objToInsertWithAllValues as PrinoVex.ISearch.ISearch.Result).ItemID;

                        if (CheckedRows != null && CheckedRows.Contains(itemID)) return true;
                    }
                }
                catch (Exception ex)
                {
                    SearchUserControl.LogError(CLASS_NAME, "getCheckBoxValue", ex);
                }
                finally
                {
                    itemID = null;
                }

                #endregion Check in checkedRow IDs
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "getCheckBoxValue", ex);
            }
            finally
            {
                p_objToInsertWithAllValues = null;
            }

            return false;
        }

        /// <summary>
        /// Asks the OnGetResultObject subscriber for the row object of an item ID. The result is
        /// null when there is no subscriber, it returns null or it throws. Nulling obj in the
        /// finally block does not change the value already returned.
        /// </summary>
        private object GetItem(object p_ItemId)
        {
            object obj = null;

            try
            {
                if (OnGetResultObject != null)
                {
                    obj = OnGetResultObject(p_ItemId);
                }

                return obj;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetItem", ex);
                return obj;
            }
            finally
            {
                obj = null;
                p_ItemId = null;
            }
        }

        /// <summary>
        /// Returns the names of the object's public fields through reflection; they serve as the
        /// columns to hide while the table is built. A null object or a reflection error is logged
        /// and gives an empty array.
        /// </summary>
        protected string[] getAllFieldNames(object result)
        {
            List<string> columnNames = new List<string>();

            try
            {
                FieldInfo[] fields = result.GetType().GetFields();
                foreach (FieldInfo field in fields)
                {
                    columnNames.Add(field.Name);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "getAllFieldNames", ex);
            }

            return columnNames.ToArray();
        }

        /// <summary>
        /// Refreshes the table through the base class unless a load or duplicate removal is
        /// running. The early return also passes through the finally block, so OnHideProcessing is
        /// raised even though OnShowProcessing was not.
        /// </summary>
        public override void UpdateDataTable(object p_dataTableUpdateEventArgs)
        {
            try
            {
                if (IsInProcess) return;
                IsInProcess = true;

                if (null != OnShowProcessing) OnShowProcessing(TableName);

                base.UpdateDataTable(p_dataTableUpdateEventArgs);
                IsInProcess = false;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "UpdateDataTable", ex);
            }
            finally
            {
                p_dataTableUpdateEventArgs = null;

                if (null != OnHideProcessing) OnHideProcessing(TableName);
            }
        }

        /// <summary>
        /// Gets the respective datarow for Email Details/Email Contents/Attachment Details
        /// </summary>
        /// <param name="p_index"></param>
        /// <returns></returns>
        internal override bool TryFetchObject(int p_index, out object p_objResult, out object p_objToAdd)
        {
            // Both outputs start null. The finally block sets p_objResult to any hit found, even
            // when no row object exists and false is returned.
            p_objResult = null;
            p_objToAdd = null;

            PrinoVex.ISearch.ISearch.Result resultToReturn = null;

            try
            {
                // With duplicates removed, the window runs over the unique hits.
                IList shownResults = m_isDuplicatesRemoved ? (IList)m_deduplicateResultArray : m_ResultArray;
                if (shownResults.Count > p_index)
                {
                    resultToReturn = (PrinoVex.ISearch.ISearch.Result)shownResults[p_index];
                }
                else
                {
                    // The requested index lies beyond the hits loaded so far. The next page is
                    // requested from the search engine with paging on and appended, and then the
                    // index is tried again. The engine counts hits from 1.
                    if (OnGetSearchResultsEvent != null)
                    {
                        // With 100 hits loaded, index 100 becomes start 101, and the returned page
                        // is appended to m_ResultArray.
                        List<PrinoVex.ISearch.ISearch.Result> resultArray = OnGetSearchResultsEvent(MessageClass.GetMessagingTypeOfISearch(GetType()), p_index + 1, true);

                        if (resultArray != null && resultArray.Count > 0)
                        {
                            m_ResultArray.AddRange(resultArray);
                        }

                        // If the engine returns no hits, the index stays out of range and false is
                        // returned.
                        if (m_ResultArray.Count > p_index)
                        {
                            resultToReturn = (PrinoVex.ISearch.ISearch.Result)m_ResultArray[p_index];
                        }
                    }
                }

                // A row object is fetched only when the hit has an ItemID, and true is returned
                // only when the subscriber maps that ID to an object.
                if (resultToReturn != null && resultToReturn.ItemID != null)
                {
                    p_objToAdd = GetItem(resultToReturn.ItemID);
                }

                if (p_objToAdd == null)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "TryFetchObject", ex);
                return false;
            }
            finally
            {
                if (resultToReturn != null) p_objResult = resultToReturn;
                resultToReturn = null;
            }
        }

        /// <summary>
        /// Returns the full tracked ID list for a kind. Hits beyond those already tracked are
        /// fetched and their IDs appended, and the list itself is returned, not a copy. With 50
        /// mail IDs tracked, results are requested from 51; a reply of 30 leaves 80 IDs. Null comes
        /// back when the kind has no list, or on error.
        /// </summary>
        internal ArrayList GetCheckedItems(PrinoVex.ISearch.ISearch.MessagingItemType messagingItemType)
        {
            try
            {
                int StartIndex = 0;

                StartIndex = GetCheckedRowIDCount(messagingItemType);
                // With nothing tracked, the start stays 0 rather than becoming 1.
                if (StartIndex > 0)
                {
                    StartIndex++;   //Since we need to fetch results starting from next index.
                }

                // The start index, and below it the fetched count, are written through the error
                // log by wrapping them in Exception objects that are never thrown.
                Exception strtIndex = new Exception(CLASS_NAME + "->GetCheckedItems :: StartIndex for fetching results from searchEngine: " + StartIndex.ToString() + "' ::");
                SearchUserControl.LogError(CLASS_NAME, "GetCheckedItems", strtIndex);

                // Paging is off here, so the search engine is asked for all remaining hits rather
                // than one page. With duplicates removed, the tracked IDs are the first unique hits
                // (removeDuplicates loaded them all), so the rest come from the unique hits.
                List<PrinoVex.ISearch.ISearch.Result> Results = m_isDuplicatesRemoved
                    ? m_deduplicateResultArray.Cast<PrinoVex.ISearch.ISearch.Result>().Skip(GetCheckedRowIDCount(messagingItemType)).ToList()
                    : FetchResultsFromSearchEngine(messagingItemType, StartIndex);

                int iCount = 0;
                if (Results != null)
                {
                    iCount = Results.Count;
                }
                Exception resultsCount = new Exception(CLASS_NAME + "->GetCheckedItems :: Results fetched count from searchEngine: " + iCount.ToString() + "' ::");
                SearchUserControl.LogError(CLASS_NAME, "GetCheckedItems", resultsCount);

                return MergeResults(messagingItemType, Results);
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "GetCheckedItems", ex);
            }

            return null;
        }

        /// <summary>
        /// Number of IDs tracked for the kind. It is 0 for a missing list or for any kind other
        /// than mail, attachment or calendar.
        /// </summary>
        private int GetCheckedRowIDCount(PrinoVex.ISearch.ISearch.MessagingItemType messagingItemType)
        {
            int count = 0;

            if(messagingItemType == PrinoVex.ISearch.ISearch.MessagingItemType.MAIL)
            {
                if(m_CheckRowIDForMail != null)
                {
                    count = m_CheckRowIDForMail.Count;
                }
            }
            else if (messagingItemType == PrinoVex.ISearch.ISearch.MessagingItemType.ATTACHMENT)
            {
                if (m_CheckRowIDForAttachment != null)
                {
                    count = m_CheckRowIDForAttachment.Count;
                }
            }
            else if (messagingItemType == PrinoVex.ISearch.ISearch.MessagingItemType.CALENDAR)
            {
                if (m_CheckRowIDForCalendar != null)
                {
                    count = m_CheckRowIDForCalendar.Count;
                }
            }

            return count;
        }

        /// <summary>
        /// Asks the OnGetSearchResultsEvent subscriber for all hits from StartIndex with paging
        /// off. The result is null when there is no subscriber or when it throws.
        /// </summary>
        private List<PrinoVex.ISearch.ISearch.Result> FetchResultsFromSearchEngine(PrinoVex.ISearch.ISearch.MessagingItemType messagingItem, int StartIndex)
        {
            List<PrinoVex.ISearch.ISearch.Result> Results = null;
            
            try
            {
                if(OnGetSearchResultsEvent != null)
                {
                    Results = OnGetSearchResultsEvent(messagingItem , StartIndex , false);
                }
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "FetchResultsFromSearchEngine", ex);
            }

            return Results;
        }

        /// <summary>
        /// Appends the ItemID of each given result to the tracked list for the kind, logs the new
        /// count through the error log and returns that list. A null or empty result list returns
        /// the list unchanged. A kind with no list, or any other kind, gives null.
        /// </summary>
        private ArrayList MergeResults(PrinoVex.ISearch.ISearch.MessagingItemType messagingItemType, List<PrinoVex.ISearch.ISearch.Result> Results)
        {
            try
            {
                if(messagingItemType == PrinoVex.ISearch.ISearch.MessagingItemType.MAIL)
                {
                    if (m_CheckRowIDForMail != null)
                    {
                        if (Results != null && Results.Count > 0)
                        {
                            foreach (PrinoVex.ISearch.ISearch.Result result in Results)
                            {
                                m_CheckRowIDForMail.Add(result.ItemID);
                            }
                        }
                        int iCount = 0;
                        if (m_CheckRowIDForMail != null)
                        {
                            iCount = m_CheckRowIDForMail.Count;
                        }
                        Exception resultsCount = new Exception(CLASS_NAME + "->MergeResults :: m_CheckRowIDForMail count after merging: " + iCount.ToString() + "' ::");
                        SearchUserControl.LogError(CLASS_NAME, "MergeResults", resultsCount);
                        return (m_CheckRowIDForMail);
                    }
                }
                else if(messagingItemType == PrinoVex.ISearch.ISearch.MessagingItemType.CALENDAR)
                {
                    if (m_CheckRowIDForCalendar != null)
                    {
                        if (Results != null && Results.Count > 0)
                        {
                            foreach (PrinoVex.ISearch.ISearch.Result result in Results)
                            {
                                m_CheckRowIDForCalendar.Add(result.ItemID);
                            }
                        }
                        int iCount = 0;
                        if (m_CheckRowIDForCalendar != null)
                        {
                            iCount = m_CheckRowIDForCalendar.Count;
                        }
                        Exception resultsCount = new Exception(CLASS_NAME + "->MergeResults :: m_CheckRowIDForCalendar count after merging: " + iCount.ToString() + "' ::");
                        SearchUserControl.LogError(CLASS_NAME, "MergeResults", resultsCount);
                        return (m_CheckRowIDForCalendar);
                    }
                }
                else if(messagingItemType == PrinoVex.ISearch.ISearch.MessagingItemType.ATTACHMENT)
                {
                    if (m_CheckRowIDForAttachment != null)
                    {
                        if (Results != null && Results.Count > 0)
                        {
                            foreach (PrinoVex.ISearch.ISearch.Result result in Results)
                            {
                                m_CheckRowIDForAttachment.Add(result.ItemID);
                            }
                        }
                        int iCount = 0;
                        if (m_CheckRowIDForAttachment != null)
                        {
                            iCount = m_CheckRowIDForAttachment.Count;
                        }
                        Exception resultsCount = new Exception(CLASS_NAME + "->MergeResults :: m_CheckRowIDForAttachment count after merging: " + iCount.ToString() + "' ::");
                        SearchUserControl.LogError(CLASS_NAME, "MergeResults", resultsCount);
                        return (m_CheckRowIDForAttachment);
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "MergeResults", ex);
            }

            return null;
        }

        /// <summary>
        /// Adds each source result not already present in the destination, comparing with Contains.
        /// A null or empty source is logged as an error and nothing is added.
        /// </summary>
        private void MergeResult(List<PrinoVex.ISearch.ISearch.Result> SourceResults, List<PrinoVex.ISearch.ISearch.Result> DestinationResults)
        {
            try
            {
                if (SourceResults != null && SourceResults.Count > 0)
                {
                    if(DestinationResults == null)
                    {
                        DestinationResults = new List<PrinoVex.ISearch.ISearch.Result>();
                    }

                    foreach(PrinoVex.ISearch.ISearch.Result result in SourceResults)
                    {
                        if(!DestinationResults.Contains(result))
                        {
                            DestinationResults.Add(result);
                        }
                    }
                }
                else
                {
                    throw new Exception("SourceResults is either null or there are no entries.");
                }
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "MergeResult", ex);
            }
        }

        /// <summary>
        /// Queues the duplicate removal on the thread pool and returns at once. IsInProcess turning
        /// false and OnHideProcessing mark the end of that work.
        /// </summary>
        internal void RemoveDuplicates()
        {
            try
            {
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(removeDuplicates), null);
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "RemoveDuplicates", ex);
            }
        }
        
        /// <summary>
        /// Keeps the first hit for each key value, rebuilds the first page from those hits and sets
        /// the found count to their number. Five hits with keys A, B, A, C, B keep three, so
        /// TotalItemsFoundCount becomes 3, and the IDs of the second A and second B leave the
        /// tracked lists. Hits whose key value is null are neither kept nor counted.
        /// </summary>
        protected virtual void removeDuplicates(object sender)
        {
            List<object> duplicateCheckWithGUIDArray = new List<object>();

            try
            {
                m_isInProcess = true;
                // The flag is set before the loop so that TryFetchObject below reads from the
                // unique-hit list.
                m_isDuplicatesRemoved = true;

                m_deduplicateResultArray = new ArrayList();

                // With no hits loaded, the method returns early; the finally block still clears
                // the busy flag and raises OnHideProcessing.
                if (m_ResultArray == null) return;

                // The hits not loaded yet are fetched first, so the unique hits and their count
                // cover the whole result.
                if (m_ResultArray.Count < TotalItemsFoundCount)
                {
                    // The start is the loaded count plus one in the engine's numbering: with 200
                    // of 530 loaded, hits from 201 onward are requested with paging off.
                    List<PrinoVex.ISearch.ISearch.Result> remainingResults = FetchResultsFromSearchEngine(MessageClass.GetMessagingTypeOfISearch(GetType()), m_ResultArray.Count + 1);
                    if (remainingResults != null) m_ResultArray.AddRange(remainingResults);
                }

                // The table is emptied so that it can be refilled from the unique hits only.
                ClearDataTable();
                for (int i = 0; i < m_ResultArray.Count; i++)
                {
                    object columnValue = null;

                    // Any error for a single hit, including a failed row fetch, is swallowed
                    // without logging and the next hit is processed.
                    try
                    {
                        // tryGetFieldValue reads the field named by m_uniqueColumnName from the
                        // hit; that value is the duplicate key.
                        columnValue = tryGetFieldValue(m_ResultArray[i], m_uniqueColumnName);

                        if (columnValue != null)
                        {
                            // Keys are compared with List.Contains, so equality follows the key
                            // value's Equals.
                            if (!duplicateCheckWithGUIDArray.Contains(columnValue))
                            {
                                duplicateCheckWithGUIDArray.Add(columnValue);
                                m_deduplicateResultArray.Add(m_ResultArray[i]);

                                // Rows are added only while the table holds fewer than PagingSize
                                // rows, a negative size meaning no limit. Later unique hits are
                                // still collected for paging.
                                if (PagingSize < 0 || m_dataTable.Rows.Count < PagingSize)
                                {
                                    object mailDetails = null;
                                    object objDataTable = null;

                                    try
                                    {
                                        // This is the index of the unique hit just added. Because
                                        // the flag set above is already true, TryFetchObject reads
                                        // it from m_deduplicateResultArray.
                                        TryFetchObject(m_deduplicateResultArray.Count - 1, out mailDetails, out objDataTable);
                                        AddDataTableRow(mailDetails, objDataTable, i);
                                    }
                                    finally
                                    {
                                        mailDetails = null;
                                        objDataTable = null;
                                    }
                                }
                            }
                            else
                            {
                                // A duplicate hit's ID is removed from the tracked list of its
                                // kind when it is present there.
                                if (m_CheckRowIDForMail != null && ((PrinoVex.ISearch.ISearch.Result)m_ResultArray[i]).ItemID is MailID && m_CheckRowIDForMail.Contains(((PrinoVex.ISearch.ISearch.Result)m_ResultArray[i]).ItemID))
                                {
                                    m_CheckRowIDForMail.Remove(((PrinoVex.ISearch.ISearch.Result)m_ResultArray[i]).ItemID);
                                }
                                if (m_CheckRowIDForCalendar != null && ((PrinoVex.ISearch.ISearch.Result)m_ResultArray[i]).ItemID is AppointmentID && m_CheckRowIDForCalendar.Contains(((PrinoVex.ISearch.ISearch.Result)m_ResultArray[i]).ItemID))
                                {
                                    m_CheckRowIDForCalendar.Remove(((PrinoVex.ISearch.ISearch.Result)m_ResultArray[i]).ItemID);
                                }
                                if (m_CheckRowIDForAttachment != null && ((PrinoVex.ISearch.ISearch.Result)m_ResultArray[i]).ItemID is AttachmentID && m_CheckRowIDForAttachment.Contains(((PrinoVex.ISearch.ISearch.Result)m_ResultArray[i]).ItemID))
                                {
                                    m_CheckRowIDForAttachment.Remove(((PrinoVex.ISearch.ISearch.Result)m_ResultArray[i]).ItemID);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        columnValue = null;
                    }
                }

                // From here on, the found count is the number of unique hits. GetFoundCountString
                // shows the loaded hits minus this number as removed.
                TotalItemsFoundCount = m_deduplicateResultArray.Count;
                
                #region Update checked Row IDs
                
                // CheckedRows is rebuilt from the tracked lists in the order mail, calendar,
                // attachment. Each non-empty list clears it first, so it ends up holding the IDs
                // of the last non-empty list, and it keeps its old contents when all three lists
                // are empty.
                if (CheckedRows == null) CheckedRows = new ArrayList();
                if (m_CheckRowIDForMail.Count > 0) CheckedRows.Clear();
                for (int i = 0; i < m_CheckRowIDForMail.Count; i++)
                {
                    try
                    {
                        if (!CheckedRows.Contains(m_CheckRowIDForMail[i]))
                        {
                            CheckedRows.Add(m_CheckRowIDForMail[i]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                if (m_CheckRowIDForCalendar.Count > 0) CheckedRows.Clear();
                for (int i = 0; i < m_CheckRowIDForCalendar.Count; i++)
                {
                    try
                    {
                        if (!CheckedRows.Contains(m_CheckRowIDForCalendar[i]))
                        {
                            CheckedRows.Add(m_CheckRowIDForCalendar[i]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                if (m_CheckRowIDForAttachment.Count > 0) CheckedRows.Clear();
                for (int i = 0; i < m_CheckRowIDForAttachment.Count; i++)
                {
                    try
                    {
                        if (!CheckedRows.Contains(m_CheckRowIDForAttachment[i]))
                        {
                            CheckedRows.Add(m_CheckRowIDForAttachment[i]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                #endregion Update checked Row IDs
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "RemoveDuplicates", ex);
            }
            finally
            {
                duplicateCheckWithGUIDArray = null;

                m_isInProcess = false;
                if (null != OnHideProcessing) OnHideProcessing(TableName);
            }
        }

        /// <summary>
        /// Runs on the caller's thread, unlike RemoveDuplicates, and does nothing when no hits are
        /// loaded. The tracked ID lists keep the removals made by removeDuplicates.
        /// </summary>
        internal void ShowDuplicates()
        {
            try
            {
                // The table, the flag and the found count (every hit, which removeDuplicates
                // loaded) are reset here. Re-filling the rows is left to a later update.
                if (m_ResultArray == null) return;

                ClearDataTable();
                m_isDuplicatesRemoved = false;
                TotalItemsFoundCount = m_ResultArray.Count;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, "RemoveDuplicates", ex);
            }
            finally
            {
            }
        }

        /// <summary>
        /// To display numbers in # of #,##,### comma seperated format.
        /// </summary>
        /// <param name="Number"></param>
        /// <returns></returns>
        internal string GetNumberInFormat(long Number)
        {
            string MethodName = "GetNumberInFormat";
            string foundCount = null;
            NumberFormatInfo nfi = null;

            try
            {
                // Currency format with an empty symbol and no decimals gives plain grouped digits.
                // Group sizes 3 then 2 group the last three digits and every two after that, so
                // 1234567 becomes 12,34,567 and 999 stays 999. Null is returned if formatting
                // fails.
                nfi = new NumberFormatInfo();
                nfi.CurrencyGroupSeparator = ",";
                nfi.CurrencyGroupSizes = new int[] { 3, 2 };
                nfi.CurrencySymbol = "";
                foundCount = Number.ToString("c0", nfi);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError(CLASS_NAME, MethodName, ex);
            }
            nfi = null;
            return foundCount;
        }

        #endregion Methods

        #region CTor

        /// <summary>
        /// Starts with an unset stop event, no tracked ID lists, duplicates shown and no key field;
        /// ProcessResult creates the lists. HashCodeColumnName sets the key field used by duplicate
        /// removal.
        /// </summary>
        protected ProcessResultItem()
        {
            CLASS_NAME = "ProcessResultItem";
            m_StopSearchManualResetEvent = new ManualResetEvent(false);

            m_CheckRowIDForMail = null;
            m_CheckRowIDForAttachment = null;
            m_CheckRowIDForCalendar = null;

            m_isDuplicatesRemoved = false;

            m_uniqueColumnName = string.Empty;
        }

        #endregion CTor

        #region Delegates

        /// <summary>
        /// Implemented by the OnGetResultObject subscriber; a null return means the hit gets no
        /// row.
        /// </summary>
        internal delegate object GetResultObject(object p_ID);

        /// <summary>
        /// visibleColumnsDictionary is null when the table already existed before the batch.
        /// </summary>
        internal delegate void DataTableCreated(DataTableWithPaging p_dataTableWithPaging, Dictionary<string, GridViewHeaderDetails> visibleColumnsDictionary);

        internal delegate void ShowProcessing(string p_tableName);

        internal delegate void HideProcessing(string p_tableName);

        /// <summary>
        /// Get search results delegate
        /// </summary>
        internal delegate List<PrinoVex.ISearch.ISearch.Result> GetSearchResultsDelegate(PrinoVex.ISearch.ISearch.MessagingItemType p_ItemType, int StartIndex, bool ConsiderPaging);
        #endregion Delegates

        /// <summary>
        /// Argument bundle for ProcessResult. ResultArray must be a List of search results, and
        /// ResultsCount is the engine's total, which becomes TotalItemsFoundCount.
        /// </summary>
        internal class ProcessResultParams
        {
            internal object ResultArray;
            internal int ResultsCount;
        }
    }
}
