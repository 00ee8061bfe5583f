/*
 * Handles calendar search results in a tab page, keeping the set of checked item IDs in the view's
 * paging table in step with the checkboxes in its tree list grid. CheckOrUncheckAll rebuilds or
 * clears that ID list and then sets column 0 of every grid row to match.
 * CheckOrUncheckAllResultArray toggles the IDs of the current result array in the same list. Both
 * methods read the grid from the first control of the tab page and share the paging table's
 * CheckedRows list. The two events let the owner supply a data table built from partial values and
 * build the view from a paged table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using PrinoVex.ISearch;
using SysFramework.Tools.SysDataGridView;
using Logger;
using SelriVel.Tools.SearchUI.Forms;

namespace SelriVel.Tools.SearchUI.ProcessResultItem
{
    class ProcessCalendarResult : ProcessResultItem
    {
        #region local variables

        //Delegate to fill the data table
        internal event EventCreateDataTable OnCreateDataTable;

        //Delegate to create the tree list view
        internal event CreateView OnCreateView;
        #endregion

        #region Event and Delegate

        /// <summary>
        /// Signature for a handler that builds a DataTable from an object holding partial values.
        /// </summary>
        internal delegate System.Data.DataTable EventCreateDataTable(object p_objWithPartialValues);

        /// <summary>
        /// Signature for a handler that builds the view from a paged data table.
        /// </summary>
        internal delegate void CreateView(DataTableWithPaging p_dataTableWithPaging);

        #endregion

        #region protected methods

        /// <summary>
        /// Row adding is left entirely to the base class.
        /// </summary>
        protected override bool AddDataTableRow(object p_objResult, object p_objToAdd, int p_index)
        {
            return base.AddDataTableRow(p_objResult, p_objToAdd, p_index);
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Selects all the checkbox values
        /// </summary>
        /// <param name="p_TabPage"></param>
        /// <param name="p_CheckState"></param>
        internal void CheckOrUncheckAll(TabPage p_TabPage, bool p_CheckState)
        {
            try
            {
                // The 'as' cast yields null if the first control is not a TreeListViewForResults;
                // the null access that follows is caught and logged below.
                TreeListViewForResults treeListView = p_TabPage.Controls[0] as TreeListViewForResults;

                if (treeListView.m_DataTableWithPaging.CheckedRows == null)
                {
                    if (p_CheckState)
                    {
                        // With no list yet, checking all seeds it from the base class's checked
                        // calendar items.
                        treeListView.m_DataTableWithPaging.CheckedRows = new ArrayList(GetCheckedItems(ISearch.MessagingItemType.CALENDAR));
                    }
                    else
                    {
                        treeListView.m_DataTableWithPaging.CheckedRows = new ArrayList();
                    }
                }
                else
                {
                    if (p_CheckState)
                    {
                        // Clearing before replacing also empties the old list object for any code
                        // still holding a reference to it; the new list is a separate copy of
                        // m_CheckRowIDForCalendar.
                        treeListView.m_DataTableWithPaging.CheckedRows.Clear();
                        treeListView.m_DataTableWithPaging.CheckedRows = new ArrayList(m_CheckRowIDForCalendar);
                    }
                    else
                    {
                        treeListView.m_DataTableWithPaging.CheckedRows.Clear();
                    }

                }


                // Only column 0 of each row is set. Each row has its own try, so a row that fails
                // is logged and the rest are still updated.
                for (int index = 0; index < treeListView.m_treeListView.Rows.Count; index++)
                {
                    try
                    {
                        if (p_CheckState)
                        {
                            treeListView.m_treeListView.Rows[index].Cells[0].Value = System.Windows.Forms.CheckState.Checked;
                        }
                        else
                        {
                            treeListView.m_treeListView.Rows[index].Cells[0].Value = System.Windows.Forms.CheckState.Unchecked;
                        }
                    }
                    catch (Exception ex)
                    {
                     SearchUserControl.LogError("ProcessCalendarResult", "CheckOrUncheckAll", ex);
                    }
                }
                // Update and Refresh redraw the grid so the new check states show at once.
                treeListView.m_treeListView.Update();
                treeListView.m_treeListView.Refresh();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ProcessCalendarResult", "CheckOrUncheckAll", ex);
            }
        }

        internal void CheckOrUncheckAllResultArray(TabPage p_TabPage)
        {
            ArrayList m_tempCheckedItem = null;
            bool AllcheckItem = false;
            try
            {
                TreeListViewForResults tempTreeListViewForResults = p_TabPage.Controls[0] as TreeListViewForResults;
                if (tempTreeListViewForResults.m_DataTableWithPaging.CheckedRows == null)
                    tempTreeListViewForResults.m_DataTableWithPaging.CheckedRows = new ArrayList();
                // This is the same list object held by the paging table, so the adds and removes
                // below change the view's checked rows directly.
                m_tempCheckedItem = tempTreeListViewForResults.m_DataTableWithPaging.CheckedRows;
                // The first result's ID decides the direction. For example, if the list is [7] and
                // the first result has ID 7, every result ID is removed. If the list is empty or
                // lacks that ID, every missing result ID is added.
                if (m_tempCheckedItem.Count != 0)
                {
                    // This index is read only when the list is non-empty; if the result array is
                    // empty it throws, and the outer catch ends the method with no change.
                    ISearch.Result result = m_ResultArray[0];
                    if (m_tempCheckedItem.Contains(result.ItemID))
                        AllcheckItem = true;
                    else
                        AllcheckItem = false;
                }
                if (AllcheckItem)
                {
                    foreach (ISearch.Result result in m_ResultArray)
                    {
                        try
                        {
                            if (m_tempCheckedItem.Contains(result.ItemID))
                                m_tempCheckedItem.Remove(result.ItemID);
                        }
                        catch (Exception excObj) { }
                    }
                }
                else
                {
                    foreach (ISearch.Result result in m_ResultArray)
                    {
                        try
                        {
                            if (!m_tempCheckedItem.Contains(result.ItemID))
                                m_tempCheckedItem.Add(result.ItemID);
                        }
                        catch (Exception excObj) { }
                    }
                }
            }
            catch (Exception exObj)
            {
            }

        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets the messaging item type
        /// </summary>
        /// <returns> type that which this class is supporting </returns>
        internal override MessagingItemType GetType()
        {

            // Reports CALENDAR as the item type this processor handles.
            return MessagingItemType.CALENDAR;
        }
        #endregion
    }
}
