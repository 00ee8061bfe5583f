/*
 * Handles document-type search results, checking or unchecking them as a group. Both group methods
 * take a tab page whose first control must be a TreeListViewForResults. They work on that view's
 * m_DataTableWithPaging.CheckedRows list, where null means nothing is checked. Errors are logged
 * through SearchUserControl and not rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using CheckBox = System.Windows.Forms.CheckBox;
using TabPage = System.Windows.Forms.TabPage;

using PrinoVex.ISearch;
using CG.Controls;



namespace SelriVel.Tools.SearchUI.ProcessResultItem
{
    internal class ProcessDocumentResult : ProcessResultItem
    {
        internal delegate void CreateView(DataTableWithPaging p_dataTableWithPaging);

        internal event CreateView OnCreateView;

        /// <summary>
        /// A subscriber gets an object holding partial values and returns a DataTable built from
        /// it.
        /// </summary>
        internal delegate DataTable EventCreateDataTable(object p_objWithPartialValues);

        internal event EventCreateDataTable OnCreateDataTable;

        /// <summary>
        /// Adds nothing of its own and passes straight to the base row logic.
        /// </summary>
        protected override bool AddDataTableRow(object p_objResult, object p_objToAdd, int p_index)
        {
           return base.AddDataTableRow(p_objResult, p_objToAdd, p_index);
        }

        /// <summary>
        /// Rebuilds CheckedRows and then sets the check cell of every grid row. When checking, a
        /// null list is filled from GetCheckedItems(DOCUMENTITEM); an existing list is replaced by
        /// a copy of m_CheckRowIDForDocument. When unchecking, the list always ends as null.
        /// </summary>
        internal void CheckOrUncheckAll(TabPage p_TabPage, bool p_CheckState)
        {
            try
            {
                int countResult = m_ResultArray.Count;
                // The `as` cast gives null if the first control is another type; the dereference
                // below then throws, and the catch logs it.
                Control c = p_TabPage.Controls[0];
                TreeListViewForResults treeView = c as TreeListViewForResults;

                if (null == treeView.m_DataTableWithPaging.CheckedRows)
                {
                    if (p_CheckState)
                    {
                        treeView.m_DataTableWithPaging.CheckedRows = new System.Collections.ArrayList(GetCheckedItems(ISearch.MessagingItemType.DOCUMENTITEM));
                    }
                    else
                    {
                        treeView.m_DataTableWithPaging.CheckedRows = null;
                    }
                }
                else
                {
                    if (p_CheckState )
                    {
                        // Clear empties the old list object itself, so any other holder of that
                        // same reference also sees it emptied.
                        treeView.m_DataTableWithPaging.CheckedRows.Clear();
                        treeView.m_DataTableWithPaging.CheckedRows = null;
                        treeView.m_DataTableWithPaging.CheckedRows = new System.Collections.ArrayList(m_CheckRowIDForDocument);
                    }
                    else
                    {
                        treeView.m_DataTableWithPaging.CheckedRows.Clear();
                        treeView.m_DataTableWithPaging.CheckedRows = null;
                    }
                }

              
                // Only rows loaded in the grid are changed; column 0 holds the check box state.
                for (int iCount = 0; iCount < treeView.m_treeListView.Rows.Count; iCount++)

                {
                    if (p_CheckState)
                    {
                        treeView.m_treeListView.Rows[iCount].Cells[0].Value = CheckState.Checked;
                    }
                    else
                    {
                        treeView.m_treeListView.Rows[iCount].Cells[0].Value = CheckState.Unchecked;
                    }
                }
                // Update followed by Refresh makes the grid repaint with the new check states
                // right away.
                treeView.m_treeListView.Update();
                treeView.m_treeListView.Refresh();
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("ProcessDocumentResult", "CheckOrUncheckAll", e);
            }
           
        }

        /// <summary>
        /// Toggles the IDs of all results in CheckedRows, deciding only by the first result. For
        /// example, with CheckedRows {7} and result IDs 3 and 7, ID 3 is missing, so 3 is added,
        /// giving {7, 3}. With result IDs 7 and 3, ID 7 is present, so both are removed, giving {}.
        /// </summary>
        internal void CheckOrUncheckAllResultArray(TabPage p_TabPage)
        {
         
            ArrayList cRowIds = null;
            bool existsAll = false;
            
            try
            {

                Control c = p_TabPage.Controls[0];
                TreeListViewForResults treeView = c as TreeListViewForResults;
  
                // An empty list is stored back on the paging table, so the edits made through
                // cRowIds below persist on it.
                if (null == treeView.m_DataTableWithPaging.CheckedRows) 
                    treeView.m_DataTableWithPaging.CheckedRows = new ArrayList();
                

                cRowIds = treeView.m_DataTableWithPaging.CheckedRows;

                // With an empty list the toggle always adds.
                if (cRowIds.Count != 0)
                {
                    ISearch.Result objLocalResult = (ISearch.Result)m_ResultArray[0];
                    if (cRowIds.Contains(objLocalResult.ItemID)) existsAll = true;
                    else existsAll = false;
                }

                if (existsAll)
                {
                    foreach (var item in m_ResultArray)
                    {
                        ISearch.Result objLocalResult = (ISearch.Result)item;
                        try
                        {
                           // Each item has its own try, so one failing item is logged and the loop
                           // goes on with the rest.
                           if (cRowIds.Contains(objLocalResult.ItemID)) cRowIds.Remove(objLocalResult.ItemID);
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogInfo("ProcessDocumentResult", "CheckOrUncheckAllResultArray", ex.Message);
                            SearchUserControl.LogInfo("ProcessDocumentResult", "CheckOrUncheckAllResultArray", ex.StackTrace);
                        }

                      
                    }
                }
                else
                {
                    foreach (var item in m_ResultArray)
                    {
                        ISearch.Result objLocalResult = (ISearch.Result)item;
                        try
                        {
                            // The Contains test keeps an ID from being added twice.
                            if (!cRowIds.Contains(objLocalResult.ItemID)) cRowIds.Add(objLocalResult.ItemID);
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogInfo("ProcessDocumentResult", "CheckOrUncheckAllResultArray", ex.Message);
                            SearchUserControl.LogInfo("ProcessDocumentResult", "CheckOrUncheckAllResultArray", ex.StackTrace);
                        }
                       
                    }

                }
          
            }
            catch (Exception ex)
            {
                SearchUserControl.LogInfo("ProcessDocumentResult", "CheckOrUncheckAllResultArray", ex.Message);
                SearchUserControl.LogInfo("ProcessDocumentResult", "CheckOrUncheckAllResultArray", ex.StackTrace);
            }
        }
       
        /// <summary>
        /// Marks this processor's results as document items.
        /// </summary>
        internal override MessagingItemType GetType()
        {
            return MessagingItemType.DOCUMENTITEM;
        }
    }
}
