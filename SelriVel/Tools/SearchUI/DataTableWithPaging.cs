/*
 * Keeps a fixed-size window of rows from a larger search result in a DataTable and slides it as
 * the user scrolls. Items are fetched one at a time by absolute index through the abstract
 * TryFetchObject. AddDataTableRow appends rows while the first page fills. UpdateDataTable later
 * shifts the window by removing a row at one edge and inserting the neighbouring item at the
 * other. m_startIndex and m_endIndex hold the inclusive result indices of the first and last shown
 * rows, with -1 meaning nothing is shown, and changes are published through events. Stop
 * suppresses index-change notifications and halts the fetch loops, and Reset and ClearDataTable
 * return the window to its empty state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace SelriVel.Tools.SearchUI
{
    public abstract class DataTableWithPaging : ClassDataTable
    {
        /// <summary>
        /// Receives the inclusive start and end result indices of the displayed window after it
        /// changes.
        /// </summary>
        internal delegate void DataTableUpdated(int p_start, int p_end);

        /// <summary>
        /// The position tells the subscriber whether the row went in at the top (Start, when
        /// scrolling back) or was appended (End, when filling or scrolling forward).
        /// </summary>
        internal delegate void RowInserted(UpdatePosition p_updatePosition, System.Data.DataRow p_dataRow);

        internal delegate void InsertRow(System.Data.DataRow p_dataRow, int p_index);

        /// <summary>
        /// The position names the edge whose row was dropped: End when scrolling back, Start when
        /// scrolling forward.
        /// </summary>
        internal delegate void RowRemoved(UpdatePosition p_updatePosition);

        internal delegate void DataTableCleared();

        internal delegate void DataTableUpdateComplete();

        internal delegate void UpdateFoundCountString(string p_strFoundCount);

        internal delegate bool EventAddDataTableRow(object p_objToAdd, Dictionary<string, object> p_extraColumns, int p_index);

        internal delegate void BindDataTable();

        internal delegate void UnbindDataTable();

        /// <summary>
        /// Maps each row's MessageClass.m_uniqueKey value to the object it was built from; filled
        /// only when the table is the auto-preview table and emptied by Reset and ClearDataTable.
        /// </summary>
        internal Dictionary<object, object> m_objectsForAutoPreview;

        /// <summary>
        /// Inclusive index in the full result set of the last displayed row; -1 while the window is
        /// empty.
        /// </summary>
        private int m_endIndex;
        /// <summary>
        /// Inclusive index in the full result set of the first displayed row; -1 until the first
        /// row is added.
        /// </summary>
        private int m_startIndex;
        private ArrayList m_checkedRows;
        /// <summary>
        /// When true, the StartIndex and EndIndex setters raise no update and the fetch loops in
        /// TryInsertPreviousRow and TryInsertNextRow give up; Reset clears it.
        /// </summary>
        private bool m_Stop;
        /// <summary>
        /// Page size, 20 by default; UpdateDataTable only scrolls once at least PagingSize - 1 rows
        /// are loaded.
        /// </summary>
        private int m_MAXItemPerPage;
        /// <summary>
        /// Total number of matching items; TryInsertNextRow only fetches while the end index is
        /// below this count minus one.
        /// </summary>
        private long m_totalItemsFoundCount;
        private string[] m_columnsToHide;



        #region Events
        internal event DataTableUpdateComplete OnDataTableUpdateComplete;
        internal event EventAddDataTableRow OnAddDataTableRow;
        internal event DataTableUpdated OnDataTableUpdated;
        internal event BindDataTable OnBindDataTable;
        internal event UnbindDataTable OnUnbindDataTable;
        internal event RowInserted OnRowInserted;
        internal event InsertRow OnInsertRow;
        internal event RowRemoved OnRowRemoved;
        internal event DataTableCleared OnDataTableCleared;
        internal event UpdateFoundCountString OnUpdateFoundCountString;
        #endregion

        /// <summary>
        /// Derived from the table name on each read, so a name that is not a MessagingItemType
        /// member logs an error and yields NONE every time it is read.
        /// </summary>
        public MessagingItemType ResultItemType
        {
            get
            {
                if (m_dataTable != null)
                    return ConvertStringToMessagingItemType(m_dataTable.TableName);

                return MessagingItemType.NONE;
            }
        }
        public string TableName
        {
            get
            {
                if (m_dataTable != null)
                    return m_dataTable.TableName;

                return string.Empty;
            }
        }
        /// <summary>
        /// Null when no table is attached, so callers have to check before enumerating.
        /// </summary>
        public DataColumnCollection Columns
        {
            get
            {
                if (m_dataTable != null)
                    return m_dataTable.Columns;

                return null;
            }
        }

        /// <summary>
        /// Setting this raises OnDataTableUpdated unless Stop is set. The scrolling code writes
        /// m_endIndex directly and then raises the update once through StartIndex or EndIndex.
        /// </summary>
        protected int EndIndex
        {
            set
            {
                m_endIndex = value;
                if (!Stop)
                {
                    if (OnDataTableUpdated != null)
                        OnDataTableUpdated(m_startIndex, m_endIndex);
                }
            }
            get { return m_endIndex; }
        }

        /// <summary>
        /// Same notification rule as EndIndex; UpdateDataTable assigns it to itself after scrolling
        /// to publish the final window once.
        /// </summary>
        protected int StartIndex
        {
            set
            {
                m_startIndex = value;
                if (!Stop)
                {
                    if (OnDataTableUpdated != null)
                        OnDataTableUpdated(m_startIndex, m_endIndex);
                }
            }
            get { return m_startIndex; }
        }

        public ArrayList CheckedRows
        {
            get { return m_checkedRows; }
            set { m_checkedRows = value; }
        }

        public bool Stop
        {
            set { m_Stop = value; }
            get { return m_Stop; }
        }

        public int PagingSize
        {
            get { return m_MAXItemPerPage; }
            set { m_MAXItemPerPage = value; }
        }

        /// <summary>
        /// Setting this pushes the new count text to OnUpdateFoundCountString subscribers at once.
        /// </summary>
        public long TotalItemsFoundCount
        {
            get { return m_totalItemsFoundCount; }

            set
            {
                m_totalItemsFoundCount = value;
                UpdateCount();
            }
        }
        public string[] ColumnsToHide
        {
            get
            {
                return m_columnsToHide;
            }

            set
            {
                m_columnsToHide = value;
            }
        }

        /// <summary>
        /// Both indices start at -1 so the first AddDataTableRow call can tell the window is empty
        /// and set each to 0.
        /// </summary>
        protected DataTableWithPaging()
        {
            m_objectsForAutoPreview = new Dictionary<object, object>();
            m_endIndex = -1;
            m_startIndex = -1;
            m_MAXItemPerPage = 20;
        }

        /// <summary>
        /// Returns false when the item at the absolute result index cannot be fetched; the
        /// scrolling helpers then step past that index. While scrolling, a row is inserted only
        /// when p_objToAdd comes back non-null.
        /// </summary>
        internal abstract bool TryFetchObject(int p_index, out object p_objResult, out object p_objToAdd);

        /// <summary>
        /// Overridable so subclasses can format the count differently; the base returns the plain
        /// decimal text of the total, e.g. 1500 gives "1500", and an empty string if conversion
        /// throws.
        /// </summary>
        protected virtual string GetFoundCountString()
        {
            string totalItemsFoundCount = string.Empty;
            try
            {
                totalItemsFoundCount = Convert.ToString(m_totalItemsFoundCount);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("DataTableWithPaging", "GetFoundCountString", ex);
            }
            return totalItemsFoundCount;
        }

        /// <summary>
        /// Unlike Reset, this brackets the clear with unbind and bind events so a bound view is
        /// detached while rows are removed, and it zeroes the count field directly, so no count
        /// text is pushed. If the table is null, the exception is logged after the unbind event and
        /// OnBindDataTable is never raised.
        /// </summary>
        internal void ClearDataTable()
        {
            try
            {
                if (OnUnbindDataTable != null)
                    OnUnbindDataTable();
                m_dataTable.Rows.Clear();
                m_startIndex = -1;
                m_endIndex = -1;
                m_totalItemsFoundCount = 0;
                m_objectsForAutoPreview.Clear();
                if (OnDataTableCleared != null)
                    OnDataTableCleared();

                if (OnBindDataTable != null)
                    OnBindDataTable();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("DataTableWithPaging", "ClearDataTable", ex);
            }
        }

        /// <summary>
        /// Tolerates a null table, raises no bind or clear events, and clears Stop; the count goes
        /// through TotalItemsFoundCount so subscribers receive the text for 0.
        /// </summary>
        internal virtual void Reset()
        {
            try
            {
                if (m_dataTable != null && m_dataTable.Rows != null)
                {
                    m_dataTable.Rows.Clear();
                }

                m_startIndex = -1;
                m_endIndex = -1;
                m_objectsForAutoPreview.Clear();
                Stop = false;
                TotalItemsFoundCount = 0;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("DataTableWithPaging", "Reset", ex);
            }
        }

        /// <summary>
        /// The count string is built only when someone is listening.
        /// </summary>
        internal void UpdateCount()
        {
            try
            {
                string foundCountString = string.Empty;
                if (OnUpdateFoundCountString != null)
                {
                    foundCountString = GetFoundCountString();
                    OnUpdateFoundCountString(foundCountString);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("DataTableWithPaging", "UpdateCount", ex);
            }
        }

        /// <summary>
        /// Used while filling the first page: each call appends one row and grows the window by one
        /// at the end. From the reset state (-1, -1), the first call sets both indices to 0, the
        /// second makes the end 1, and so on. Returns false without touching the table when both
        /// objects are null or when a step throws.
        /// </summary>
        protected virtual bool AddDataTableRow(object p_objResult, object p_objToAdd, int p_index)
        {
            bool result = false;

            try
            {
                try
                {
                    if (0 > m_startIndex)
                        m_startIndex = 0;

                    if (p_objResult != null || p_objToAdd != null)
                    {

                        DataRow dataRow = null;

                        try
                        {
                            dataRow = createDataRow(p_objResult, p_objToAdd);

                            raiseEventInsertRow(p_objResult, p_objToAdd, p_index, dataRow);

                            if (OnRowInserted != null)
                            {
                                OnRowInserted(UpdatePosition.End, dataRow);
                            }

                            // An end of -1 means the window was empty, so the first row becomes
                            // index 0 instead of being incremented.
                            if (0 > m_endIndex)
                                m_endIndex = 0;
                            else
                                Interlocked.Increment(ref m_endIndex);
                            // Assigning through the property raises OnDataTableUpdated for the new
                            // range unless Stop is set.
                            EndIndex = m_endIndex;

                            return result = true;
                        }
                        finally
                        {
                            dataRow = null;
                        }

                    }
                }
                catch (Exception ex)
                {
                    SearchUserControl.LogError("DataTableWithPaging", "AddDataTableRow", ex);
                    result = false;
                }
            }
            finally
            {
                p_objResult = null;
                p_objToAdd = null;
            }

            return result;
        }

        /// <summary>
        /// Records the preview mapping first, then inserts the row either through the OnInsertRow
        /// subscriber or, when there is none, through InsertRowAt. Dictionary.Add throws on a key
        /// already present or a null key; that exception is logged here and the insertion below is
        /// skipped for that row.
        /// </summary>
        void raiseEventInsertRow(object p_objResult, object p_objToAdd, int p_index, DataRow f_dataRow)
        {
            try
            {
                if (TableName.Equals(MessageClass.m_AutoPreviewTableName))
                    m_objectsForAutoPreview.Add(f_dataRow[MessageClass.m_uniqueKey], p_objToAdd);

                if (OnInsertRow != null)
                    OnInsertRow(f_dataRow, p_index);
                else
                    InsertRowAt(p_objResult, p_objToAdd, p_index);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("DataTableWithPaging", "raiseEventInsertRow", ex);
            }
        }

        /// <summary>
        /// Expects a DataTableUpdateEventArgs whose UpdateType value is the number of rows to
        /// shift: SmallChange moves up to 3, LargeChange 6, VeryLargeChange 10. Shifting stops at
        /// the first step that cannot insert a row. Any other argument type leaves the cast null,
        /// and the resulting exception is logged.
        /// </summary>
        public virtual void UpdateDataTable(Object p_dataTableUpdateEventArgs)
        {
            DataTableUpdateEventArgs dataTableUpdateEventArgs = null;

            try
            {
                dataTableUpdateEventArgs = p_dataTableUpdateEventArgs as DataTableUpdateEventArgs;

                int count = (int)dataTableUpdateEventArgs.DataTableUpdateType;

                // With PagingSize 20, a table holding fewer than 19 rows is treated as not full
                // and is left unchanged.
                if (m_dataTable.Rows.Count < PagingSize - 1)
                    return;

                for (int i = 0; i < count; i++)
                {
                    if (dataTableUpdateEventArgs.DataTableUpdatePosition == UpdatePosition.Start)
                    {
                        if (!TryInsertPreviousRow())
                        {
                            break;
                        }
                    }
                    else if (UpdatePosition.End == dataTableUpdateEventArgs.DataTableUpdatePosition)
                    {
                        if (!TryInsertNextRow())
                        {
                            break;
                        }
                    }
                }
                // Self-assignment through the property raises one OnDataTableUpdated for the final
                // range instead of one per shifted row.
                StartIndex = m_startIndex;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("DataTableWithPaging", "UpdateDataTable", ex);
            }
            finally
            {
                p_dataTableUpdateEventArgs = null;
                dataTableUpdateEventArgs = null;
            }
        }

        /// <summary>
        /// Scrolls back one row: drops the last displayed row and inserts the item before
        /// m_startIndex at row 0. For a window 10..29, a successful fetch of item 9 removes the row
        /// for 29, giving end 28, inserts item 9 at the top and sets start to 9. Returns false at
        /// the top of the results, when Stop is set, or when nothing could be fetched.
        /// </summary>
        bool TryInsertPreviousRow()
        {
            bool result = false;

            try
            {
                if (m_startIndex > 0)
                {
                    Object objResult = null;
                    Object objToAdd = null;
                    // Items that cannot be fetched are skipped by moving m_startIndex down one at
                    // a time, so the next attempt targets the item before them.
                    while (false == TryFetchObject(m_startIndex - 1, out objResult, out objToAdd))
                    {
                        if (Stop)
                        {
                            break;
                        }
                        Interlocked.Decrement(ref m_startIndex);

                        if (m_startIndex < 0)
                        {
                            break;
                        }
                    }

                    if (objToAdd != null)
                    {
                        // If Stop was set during the fetch loop, the step ends here before any row
                        // is removed.
                        if (Stop)
                            return false;

                        //delete last row before inserting new row at index 0...
                        if (RemoveRowAt(m_dataTable.Rows.Count - 1))
                        {
                            //this will be the end
                            if (OnRowRemoved != null)
                                OnRowRemoved(UpdatePosition.End);

                            // The last row is gone, so the window's end moves back by one before
                            // the new first row is added.
                            Interlocked.Decrement(ref m_endIndex);

                            DataRow dataRow = createDataRow(objResult, objToAdd);

                            raiseEventInsertRow(objResult, objToAdd, 0,dataRow);

                            //insert row to datatable
                            if (OnRowInserted != null)
                                OnRowInserted(UpdatePosition.Start, dataRow);

                            Interlocked.Decrement(ref m_startIndex);
                            result = true;
                            dataRow = null;
                        }
                    }
                    objResult = null;
                    objToAdd = null;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("DataTableWithPaging", "TryInsertPreviousRow", ex);
            }
            return result;
        }

        /// <summary>
        /// Scrolls forward one row: drops row 0 and appends the item after m_endIndex. For a window
        /// 0..19 of 100 results, fetching item 20 removes the row for 0, sets start to 1, appends
        /// item 20 and sets end to 20. Returns false once the end reaches TotalItemsFoundCount - 1
        /// or nothing could be fetched.
        /// </summary>
        bool TryInsertNextRow()
        {
            bool result = false;

            try
            {
                if (m_endIndex < m_totalItemsFoundCount - 1)
                {
                    Object objResult = null;
                    Object objToAdd = null;
                    // Unfetchable items are skipped by advancing m_endIndex, stopping once it
                    // passes the last result index.
                    while (false == TryFetchObject(m_endIndex + 1, out objResult, out objToAdd))
                    {
                        if (Stop)
                        {
                            break;
                        }
                        Interlocked.Increment(ref m_endIndex);

                        if (m_endIndex > m_totalItemsFoundCount - 1)
                        {
                            break;
                        }
                    }

                    if (objToAdd != null)
                    {
                        //delete first row before inserting new row at end index...
                        if (RemoveRowAt(0))
                        {
                            //this will be the start
                            if (OnRowRemoved != null)
                                OnRowRemoved(UpdatePosition.Start);

                            Interlocked.Increment(ref m_startIndex);

                            DataRow dataRow = createDataRow(objResult, objToAdd);

                            // Rows.Count is read after the removal, so this index is one past the
                            // last remaining row and the new row is appended.
                            raiseEventInsertRow(objResult, objToAdd, m_dataTable.Rows.Count, dataRow);

                            //insert row to datatable
                            if (OnRowInserted != null)
                                OnRowInserted(UpdatePosition.End, dataRow);

                            Interlocked.Increment(ref m_endIndex);
                            result = true;
                            dataRow = null;
                        }
                    }
                    objResult = null;
                    objToAdd = null;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("DataTableWithPaging", "TryInsertNextRow", ex);
            }
            return result;
        }

        /// <summary>
        /// Upper-cases the name and parses it as a MessagingItemType member name. Null or empty
        /// input gives NONE. A name that matches no member throws inside Enum.Parse; that exception
        /// is logged before NONE is returned.
        /// </summary>
        internal MessagingItemType ConvertStringToMessagingItemType(string p_itemType)
        {
            try
            {
                if (!string.IsNullOrEmpty(p_itemType))
                {
                    p_itemType = p_itemType.ToUpper();
                    return (MessagingItemType)Enum.Parse(typeof(MessagingItemType), p_itemType);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("DataTableWithPaging", "ConvertStringToMessagingItemType", ex);
            }
            return MessagingItemType.NONE;
        }

        /// <summary>
        /// Returns true whenever a handler is attached, whatever the handler returns; returns false
        /// when none is attached or a handler throws.
        /// </summary>
        protected virtual bool m_OnAddDataTableRow(object p_objToAdd, Dictionary<string, object> p_extraColumns, int p_index)
        {
            try
            {
                if (OnAddDataTableRow != null)
                {
                    OnAddDataTableRow(p_objToAdd, p_extraColumns, p_index);

                    return true;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("DataTableWithPaging", "m_OnAddDataTableRow", ex);
            }
            finally
            {
                p_objToAdd = null;
                p_extraColumns = null;
            }

            return false;
        }

        /// <summary>
        /// Raises OnDataTableUpdateComplete if anyone is listening; handler exceptions are logged
        /// and not rethrown.
        /// </summary>
        protected virtual void m_OnDataTableUpdateComplete()
        {
            try
            {
                if (OnDataTableUpdateComplete != null)
                {
                    OnDataTableUpdateComplete();
                    return;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("DataTableWithPaging", "m_OnDataTableUpdateComplete", ex);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Enum to indentify whether the update datatable happens at the start or at the end of the range displayed in UI
        /// </summary>
        public enum UpdatePosition
        {
            Start,
            End
        }

        /// <summary>
        /// The numeric values are row counts: UpdateDataTable casts them to int to decide how many
        /// rows one scroll step shifts.
        /// </summary>
        public enum UpdateType
        {
            SmallChange = 3,
            LargeChange = 6,
            VeryLargeChange = 10
        }

        /// <summary>
        /// The DataTableUpdateEventArgs is the paylod passed to the control delegate
        /// </summary>
        public class DataTableUpdateEventArgs
        {
            /// <summary>
            /// Both values are fixed by the constructor; the class exposes no setters.
            /// </summary>
            private UpdatePosition m_dataTableUpdatePosition;
            private UpdateType m_dataTableUpdateType;

            /// <summary>
            /// Update Position start or end
            /// </summary>
            public UpdatePosition DataTableUpdatePosition
            {
                get { return m_dataTableUpdatePosition; }
            }

            /// <summary>
            /// Application update type i.e small change, large change, very large change
            /// </summary>
            public UpdateType DataTableUpdateType
            {
                get { return m_dataTableUpdateType; }
            }

            /// <summary>
            /// Construct an object of this class
            /// </summary>
            /// <param name="p_updatePosition">update position</param>
            /// <param name="p_updateType">update type</param>
            public DataTableUpdateEventArgs(UpdatePosition p_updatePosition, UpdateType p_updateType)
            {
                m_dataTableUpdatePosition = p_updatePosition;
                m_dataTableUpdateType = p_updateType;
            }
        }
    }
}
