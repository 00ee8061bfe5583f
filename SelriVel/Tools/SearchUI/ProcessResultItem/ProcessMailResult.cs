/*
 * Handles mail search results. It provides a sender column that falls back from address to name,
 * removes temporary .eml files once a result object is fetched, and offers two check-all helpers
 * for the results grid. tryGetPropertyValue answers SENDEREMAILADDRESS itself and passes other
 * properties to the base class. The check helpers set the CheckedRows ID list of the tab's
 * TreeListViewForResults, then mark the first cell of each grid row to match.
 */
using System;
using PrinoVex.ISearch;
using TORTEZA.SysMessagingItems;
using System.Windows.Forms;
using System.IO;

namespace SelriVel.Tools.SearchUI.ProcessResultItem
{
    internal class ProcessMailResult : ProcessResultItem
    {
        #region override API

        /// <summary>
        /// The name is upper-cased, so any casing of SenderEmailAddress is handled here. A null or
        /// empty name, or an exception, yields an empty string.
        /// </summary>
        protected override object tryGetPropertyValue(object p_objectToInsert, string p_propertyName)
        {
            object strRcvValue = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(p_propertyName))
                    return strRcvValue;
                switch (p_propertyName.ToUpper())
                {
                    case "SENDEREMAILADDRESS": return GetFromValue(p_objectToInsert);
                    default: return base.tryGetPropertyValue(p_objectToInsert, p_propertyName);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ProcessMailResult", "tryGetPropertyValue", ex);
            }
            finally
            {
            }
            return strRcvValue;
        }

        /// <summary>
        /// Returns SenderEmailAddress when it has text, else SenderName, else an empty string.
        /// Anything other than a Mail also gives an empty string.
        /// </summary>
        private string GetFromValue(object p_objToAdd)
        {
            string strFrom = string.Empty;
            Mail mailItem = null;
            try
            {
                if (!(p_objToAdd is Mail))
                    return strFrom;

                mailItem = (Mail)p_objToAdd;
                if (!string.IsNullOrEmpty(mailItem.SenderEmailAddress))
                    strFrom = mailItem.SenderEmailAddress;
                else if (!string.IsNullOrEmpty(mailItem.SenderName))
                    strFrom = mailItem.SenderName;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ProcessMailResult", "GetFromValue", ex);
            }
            finally
            {
                p_objToAdd = null;
                mailItem = null;
            }
            return strFrom;
        }

        /// <summary>
        /// After the base fetch, a Mail whose .eml file sits directly in
        /// MessageClass.str_DestinationPath has that file deleted; files elsewhere are left alone.
        /// The Mail object still holds the path afterwards. If anything throws, false is returned
        /// even if the base fetch succeeded, and the out values keep whatever was assigned before
        /// the error.
        /// </summary>
        internal override bool TryFetchObject(int p_index, out object p_objResult, out object p_objToAdd)
        {
            bool blFetchObject = false;
            FileInfo fileInfo = null;
            p_objResult = null;
            p_objToAdd = null;

            try
            {
                blFetchObject = base.TryFetchObject(p_index, out p_objResult, out p_objToAdd);
                if (p_objToAdd != null && p_objToAdd is Mail)
                {
                    // delete "eml" file
                    {
                        string strEMLFile = (p_objToAdd as Mail).m_strEMLFilePath;
                        if (!string.IsNullOrEmpty(strEMLFile) && File.Exists(strEMLFile))
                        {
                            // The directory test is an exact, case-sensitive string comparison.
                            // str_DestinationPath must match the form FileInfo.DirectoryName
                            // reports, with no trailing separator, or the file is kept.
                            fileInfo = new FileInfo(strEMLFile);
                            //if current .eml is in temp search folder, then remove it.
                            if (fileInfo.DirectoryName.Equals(MessageClass.str_DestinationPath))
                                DeleteFile(strEMLFile);
                        }
                        strEMLFile = null;
                    }
                }
            }
            catch (Exception ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("ProcessMailResult", "TryFetchObject", ex);
                blFetchObject = false;
            }
            finally
            {
            }
            return blFetchObject;
        }

        /// <summary>
        /// Failures such as a locked file are ignored, so callers cannot tell whether the file was
        /// removed.
        /// </summary>
        internal void DeleteFile(string FilePath)
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    File.Delete(FilePath);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Internal APIs
        /// <summary>
        /// This function is called when you the Check All Checkbox
        /// for PST/OST results
        /// </summary>
        /// <param name="p_TabPage">
        /// Reference of the tabpage object to chk/uncheck the checkboxes
        /// in the .NET grid inside the tabpage
        /// </param>
        /// <param name="p_CheckState">
        /// Checkbox state. true-Checked.
        /// </param>
        internal void CheckOrUncheckAll(TabPage p_TabPage, bool p_CheckState)
        {
            try
            {
                // If the first control is not a TreeListViewForResults, the next line throws; the
                // outer catch logs it, and nothing is changed.
                TreeListViewForResults l_objTreeListViewForResults = p_TabPage.Controls[0] as TreeListViewForResults;
                if (l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows == null)
                {
                    if (p_CheckState)
                    {
                        l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows
                            = new System.Collections.ArrayList(GetCheckedItems(ISearch.MessagingItemType.MAIL));
                    }
                    else
                    {
                        l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows
                            = new System.Collections.ArrayList();
                    }
                }
                else
                {
                    // Checking with an existing list rebuilds it from GetCheckedItems for mail,
                    // not from a stored ID list.
                    if (p_CheckState)
                    {
                        // Clear empties the old list object before the new one replaces it, so
                        // other holders of that reference see it empty.
                        l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows.Clear();
                        l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows
                            = new System.Collections.ArrayList(GetCheckedItems(ISearch.MessagingItemType.MAIL));
                    }
                    else
                    {
                        l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows.Clear();
                    }
                }

                for (int i = 0; i < l_objTreeListViewForResults.m_treeListView.Rows.Count; i++)
                {
                    // Each row is set inside its own try, so a failing row is logged and the
                    // remaining rows are still updated.
                    try
                    {
                        if (p_CheckState)
                        {
                            l_objTreeListViewForResults.m_treeListView.Rows[i].Cells[0].Value =
                                CheckState.Checked;
                        }
                        else
                        {
                            l_objTreeListViewForResults.m_treeListView.Rows[i].Cells[0].Value =
                                CheckState.Unchecked;
                        }
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("ProcessMailResult", "CheckOrUncheckAll", ex);
                    }
                }
                // Update then Refresh repaints the grid so the new checkbox values show at once.
                l_objTreeListViewForResults.m_treeListView.Update();
                l_objTreeListViewForResults.m_treeListView.Refresh();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ProcessMailResult", "CheckOrUncheckAll", ex);
            }
        }
        #region Added to chk/unchk if multiselect do we need to select all

        /// <summary>
        /// Works like CheckOrUncheckAll, except that checking with an existing list copies
        /// m_CheckRowIDForMail instead of calling GetCheckedItems again; the first check still
        /// seeds from GetCheckedItems. Its errors are logged under the name CheckOrUncheckAll.
        /// </summary>
        internal void CheckAllMultiSelected(TabPage p_TabPage, bool p_CheckState)
        {
            try
            {
                TreeListViewForResults l_objTreeListViewForResults = p_TabPage.Controls[0] as TreeListViewForResults;
                if (l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows == null)
                {
                    if (p_CheckState)
                    {
                        l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows
                            = new System.Collections.ArrayList(GetCheckedItems(ISearch.MessagingItemType.MAIL));
                    }
                    else
                    {
                        l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows
                            = new System.Collections.ArrayList();
                    }
                }
                else
                {
                    if (p_CheckState)
                    {
                        l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows.Clear();
                        l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows
                            = new System.Collections.ArrayList(m_CheckRowIDForMail);
                    }
                    else
                    {
                        l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows.Clear();
                    }
                }

                for (int i = 0; i < l_objTreeListViewForResults.m_treeListView.Rows.Count; i++)
                {
                    try
                    {
                        if (p_CheckState)
                        {
                            l_objTreeListViewForResults.m_treeListView.Rows[i].Cells[0].Value =
                                CheckState.Checked;
                        }
                        else
                        {
                            l_objTreeListViewForResults.m_treeListView.Rows[i].Cells[0].Value =
                                CheckState.Unchecked;
                        }
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("ProcessMailResult", "CheckOrUncheckAll", ex);
                    }
                }
                l_objTreeListViewForResults.m_treeListView.Update();
                l_objTreeListViewForResults.m_treeListView.Refresh();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ProcessMailResult", "CheckOrUncheckAll", ex);
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Reports MAIL as the kind of item handled.
        /// </summary>
        internal override MessagingItemType GetType()
        {
            return MessagingItemType.MAIL;
        }
    }
}
