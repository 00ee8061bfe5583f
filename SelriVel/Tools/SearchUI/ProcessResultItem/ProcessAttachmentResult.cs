/*
 * Supplies attachment-specific cell values for search results and manages the check state of
 * attachment rows in the results grid. tryGetPropertyValue answers the FILENAME and FILESIZE
 * columns itself and passes every other property to the base class. File names pass through
 * InitializeFileName and RemoveInvalidCharsFromFileName, and embedded messages get an .eml name.
 * The check helpers keep the CheckedRows ID list of the tab's TreeListViewForResults in step with
 * the checkbox in the first cell of each grid row. Most methods catch their exceptions, log them
 * through SearchUserControl.LogError and return a fallback value rather than throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrinoVex.ISearch;
using TORTEZA.SysMessagingItems;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI.ProcessResultItem
{
    public class ProcessAttachmentResult : ProcessResultItem
    {
        #region Override API

        /// <summary>
        /// Property names are upper-cased before matching, so "FileName" and "filename" both reach
        /// the file-name logic. A null or empty name, or an exception here, yields null.
        /// </summary>
        protected override object tryGetPropertyValue(object p_objectToInsert, string p_propertyName)
        {
            object RcvValue = null;
            try
            {
                if (string.IsNullOrEmpty(p_propertyName))
                    return RcvValue;
                switch (p_propertyName.ToUpper())
                {
                    case "FILENAME": return GetFileNameForEmbededFile(p_objectToInsert);
                    case "FILESIZE": return CalCulateSizeOfAttachment(p_objectToInsert);
                    default: return base.tryGetPropertyValue(p_objectToInsert, p_propertyName);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ProcessAttachmentResult", "tryGetPropertyValue", ex);
            }
            finally
            {
            }
            return RcvValue;
        }

        /// <summary>
        /// Returns the attachment size in whole kilobytes as text. Anything that is not an
        /// Attachment, an embedded item that is not a Mail, a zero-byte file, or an exception gives
        /// "0".
        /// </summary>
        private string CalCulateSizeOfAttachment(object p_objToAdd)
        {
            Attachment attachmentItem = null;
            string strValueSize = "0";
            try
            {
                if (!(p_objToAdd is Attachment))
                    return strValueSize;
                    attachmentItem = (Attachment)p_objToAdd;
                    if (attachmentItem.IsEmbeded)
                    {
                        Mail objOutlookMail = null;
                        try
                        {
                            if (attachmentItem.EmbeddedMessage is Mail)
                            {
                                objOutlookMail = (Mail)attachmentItem.EmbeddedMessage;
                                if (objOutlookMail != null)
                                {
                                    // This branch is not raised to 1 the way the file branch below
                                    // is, so with an integer size an embedded mail under 1024
                                    // bytes shows "0".
                                    return Convert.ToString(objOutlookMail.Size / 1024); //Converted to Kb 
                                }
                            }
                            return strValueSize;
                        }
                        finally
                        {
                            objOutlookMail = null;
                        }
                    }
                    else
                    {
                        if (attachmentItem.FileSize == 0)
                        {
                            return strValueSize;
                        }
                        else
                        {
                            // A file that has bytes is never shown as "0". With an integer size,
                            // 500 bytes divides to 0 and is shown as "1", and 3000 bytes shows as
                            // "2".
                            return Convert.ToString(attachmentItem.FileSize / 1024) == "0" ? "1" : Convert.ToString(attachmentItem.FileSize / 1024);
                        }
                    }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ProcessAttachmentResult", "CalCllateSizeOfAttachment", ex);
            }
            finally
            {
                p_objToAdd = null;
                attachmentItem = null;
            }
            return strValueSize;
        }
        
        /// <summary>
        /// Builds the display name for an attachment. A missing FileName becomes "Untitled". A
        /// plain attachment keeps its name unchanged, while an embedded one is cleaned and given an
        /// .eml suffix. Null input quietly returns an empty string, and an object that is not an
        /// Attachment is logged and also returns an empty string.
        /// </summary>
        private string GetFileNameForEmbededFile(object p_objToAdd)
        {
            string RcvValue = string.Empty;
            Attachment attachmentItem = null;
            try
            {
                if (p_objToAdd == null)
                    return RcvValue;
                if (!(p_objToAdd is Attachment))
                {
                    string message = "Can not handle attachment of type : " + p_objToAdd.GetType()?.ToString();
                    SearchUserControl.LogError("ProcessAttachmentResult", "GetFileNameForEmbededFile", new Exception(message));
                    message = null;
                    return RcvValue;
                }

                attachmentItem = (Attachment)p_objToAdd;
                RcvValue = attachmentItem.FileName;
                if (string.IsNullOrEmpty(RcvValue))
                    RcvValue = "Untitled";
                if (attachmentItem.IsEmbeded)
                {
                    // REPLACE_ANY_WAY keeps the whole cleaned name, extension included, and
                    // appends .eml. "Quarterly report.msg" becomes "Quarterly report.msg.eml", and
                    // "Untitled" becomes "Untitled.eml".
                    RcvValue = InitializeFileName(RcvValue, enum_AddExtensionType.REPLACE_ANY_WAY);
                    if (string.IsNullOrEmpty(RcvValue))
                    {
                        // If the cleaned name comes back empty, the embedded message's Subject is
                        // used instead, with .eml added only when that subject has no extension.
                        // The cast expects a Mail; any other type throws, and the catch below logs
                        // it.
                        Mail objOutlookMail = (Mail)attachmentItem.EmbeddedMessage;
                        RcvValue = objOutlookMail.Subject;
                        RcvValue = InitializeFileName(RcvValue, enum_AddExtensionType.CHECK_AND_ADD_DEFAULT);
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ProcessAttachmentResult", "GetFileNameForEmbededFile", ex);
            }
            finally
            {
                p_objToAdd = null;
                attachmentItem = null;
            }
            return RcvValue;
        }

        /// <summary>
        /// Trims trailing NUL characters, replaces invalid characters, caps the length at 250, then
        /// applies the extension rule chosen by p_addExtensionType. A null or empty name is
        /// returned as given. If a step throws, the error is logged and the name as processed so
        /// far is returned.
        /// </summary>
        private string InitializeFileName(string p_fileName, enum_AddExtensionType p_addExtensionType)
        {
            try
            {
                if (!string.IsNullOrEmpty(p_fileName))
                {
                    // The NULs are trimmed first because GetInvalidFileNameChars includes '\0';
                    // otherwise padding would turn into trailing underscores.
                    p_fileName = p_fileName.TrimEnd('\0');
                    p_fileName = RemoveInvalidCharsFromFileName(p_fileName);
                    switch (p_addExtensionType)
                    {
                        case enum_AddExtensionType.CHECK_AND_ADD_DEFAULT:
                            //check for proper extension
                            string strFileExtension = string.Empty;
                            // GetExtension looks only at the text after the last dot. A subject
                            // "Re: Budget", cleaned to "Re_ Budget", has no extension and becomes
                            // "Re_ Budget.eml", while "Minutes v1.2" counts ".2" as its extension
                            // and gets no suffix.
                            strFileExtension = System.IO.Path.GetExtension(p_fileName);
                            //Checking for empty extension.
                            if (string.IsNullOrEmpty(strFileExtension))
                            {
                                p_fileName = p_fileName + ".eml";
                            }
                            strFileExtension = null;
                            break;
                        case enum_AddExtensionType.REPLACE_ANY_WAY:
                            string strFileNameWithoutExtension = string.Empty;
                            // GetFileName drops only a directory part, so the existing extension
                            // stays in front of the appended .eml.
                            strFileNameWithoutExtension = System.IO.Path.GetFileName(p_fileName);
                            p_fileName = strFileNameWithoutExtension + ".eml";
                            strFileNameWithoutExtension = null;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ProcessAttachmentResult", "InitializeFileName", ex);
            }
            return p_fileName;
        }

        /// <summary>
        /// Replaces illegal file name characters with '_' and limits the length to 250 characters.
        /// </summary>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // filename must not be null, since Replace is called on it; InitializeFileName passes
            // only non-empty names.
            string result = filename;
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                result = result.Replace(c, '_');
            }
            // The cap applies before InitializeFileName appends ".eml", so names built there can
            // reach 254 characters.
            if (result.Length > 250)
            {
                result = result.Substring(0, 250);
            }
            return result;
        }

        /// <summary>
        /// CHECK_AND_ADD_DEFAULT adds .eml only when the name has no extension; REPLACE_ANY_WAY
        /// always appends it.
        /// </summary>
        enum enum_AddExtensionType
        {
            CHECK_AND_ADD_DEFAULT,
            REPLACE_ANY_WAY
        }
        #endregion
        /// <summary>
        /// This function is used to chk/unchk all the results displayed
        /// in the grid tree
        /// </summary>
        /// <param name="p_TabPage">
        /// Tabpage that has the grid and results
        /// </param>
        /// <param name="p_CheckState">
        /// Checkbox state: true - Checked
        /// </param>
        internal void CheckOrUncheckAll(TabPage p_TabPage, bool p_CheckState)
        {
            try
            {
                #region Internal Veriables
                int l_intResultArrayCount = m_ResultArray.Count;
                // If the tab's first control is not a TreeListViewForResults, the cast yields null
                // and the next member access throws. The catch then logs it, and nothing is
                // changed.
                Control l_ctlTabControl = p_TabPage.Controls[0];
                TreeListViewForResults l_objTreeListViewForResults
                    = l_ctlTabControl as TreeListViewForResults;
                #endregion
                //First time no result is checked, therefore initialize it with new array list
                if (l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows == null)
                {
                    // The first check-all seeds the list from GetCheckedItems for attachments.
                    // Later check-alls copy m_CheckRowIDForAttachment instead, so after the first
                    // call the result depends on what that field holds.
                    if (p_CheckState)
                    {
                        l_objTreeListViewForResults.m_DataTableWithPaging
                            .CheckedRows = new System.Collections.ArrayList
                                (GetCheckedItems(ISearch.MessagingItemType.ATTACHMENT));
                    }
                    else
                    {
                        l_objTreeListViewForResults.m_DataTableWithPaging
                            .CheckedRows = new System.Collections.ArrayList();
                    }
                    //uncheck (remove) all the results from the array list if m_DataTableWithPaging.CheckedRows != null
                }
                else
                {
                    if (p_CheckState)
                    {
                        // Clear empties the old list object itself before it is replaced, so any
                        // other holder of that reference also sees it empty.
                        l_objTreeListViewForResults.m_DataTableWithPaging
                            .CheckedRows.Clear();
                        l_objTreeListViewForResults.m_DataTableWithPaging
                            .CheckedRows = new System.Collections.ArrayList
                            (m_CheckRowIDForAttachment);
                    }
                    else
                    {
                        l_objTreeListViewForResults.m_DataTableWithPaging
                            .CheckedRows.Clear();
                    }
                }

                #region Check/Uncheck All the rows with in tree/grid view
                //Select all the rows from the grid by setting a "checked" icon in the first 
                //cell of each row
                for (int i = 0; i < l_objTreeListViewForResults.m_treeListView.Rows.Count; i++)
                {
                    // Only rows now in m_treeListView are touched; CheckedRows was set on its own
                    // above.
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
                // Update paints pending regions, and Refresh then repaints the whole control, so
                // the new checkbox values show at once.
                l_objTreeListViewForResults.m_treeListView.Update();
                l_objTreeListViewForResults.m_treeListView.Refresh();
                #endregion
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ProcessAttachmentResult", "CheckOrUncheckAll", ex);
            }
        }
        /// <summary>
        /// Toggles the ids of all results in the result array in the checked rows:
        /// if the first result is checked, all are removed, otherwise all are added.
        /// </summary>
        /// <param name="p_TabPage">
        /// Tabpage that has the grid and results
        /// </param>
        internal void CheckOrUncheckAllResultArray(TabPage p_TabPage)
        {
            System.Collections.ArrayList l_objRowIDList = null;
            bool blFlag = false;
            try
            {
                TreeListViewForResults l_objTreeListViewForResults
                   = p_TabPage.Controls[0] as TreeListViewForResults;
                // A missing list is created and stored first, so the toggle below always changes
                // the same object the grid holds.
                if (l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows == null)
                    l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows
                        = new System.Collections.ArrayList();
                l_objRowIDList = l_objTreeListViewForResults.m_DataTableWithPaging.CheckedRows;
                if (l_objRowIDList.Count != 0)
                {
                    // Only the first result decides the direction. With result IDs 1, 2, 3 and
                    // CheckedRows {1, 5}, 1 is present, so the IDs are removed, leaving {5}. With
                    // CheckedRows {2}, 1 is absent, so 1 and 3 are added, giving {2, 1, 3}. An
                    // empty list skips this lookup, and every ID is added.
                    ISearch.Result l_objResult = m_ResultArray[0];
                    if (l_objRowIDList.Contains(l_objResult.ItemID))
                        blFlag = true;
                    else
                        blFlag = false;
                }
                if (blFlag)
                {
                    foreach (ISearch.Result l_objResult in m_ResultArray)
                    {
                        try
                        {
                            // Contains guards each Remove and Add, so this method never adds an ID
                            // twice. A failure on one item is swallowed, and the loop goes on.
                            if (l_objRowIDList.Contains(l_objResult.ItemID))
                                l_objRowIDList.Remove(l_objResult.ItemID);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    foreach (ISearch.Result l_objResult in m_ResultArray)
                    {
                        try
                        {
                            if (!l_objRowIDList.Contains(l_objResult.ItemID))
                                l_objRowIDList.Add(l_objResult.ItemID);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Reports ATTACHMENT as the kind of item this processor handles.
        /// </summary>
        internal override MessagingItemType GetType()
        {
            return MessagingItemType.ATTACHMENT;
        }
    }
}
