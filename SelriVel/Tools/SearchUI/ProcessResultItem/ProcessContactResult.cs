/*
 * Builds the data table and rows for contact search results. CreateDataTable creates the class's
 * own table once, named after the runtime type of the partial-values object, and raises
 * OnCreateView on every call. On the first call only, an OnCreateDataTable subscriber may supply
 * the table to return instead. AddDataTableRow gathers the fields of a result into a name-to-value
 * dictionary and hands it to m_OnAddDataTableRow, which decides whether the row is added.
 */
using System;
using System.Collections.Generic;
using PrinoVex.ISearch;
using TORTEZA.SysMessagingItems;
using System.Data;

namespace SelriVel.Tools.SearchUI.ProcessResultItem
{
    /// <summary>
    /// Turns contact search results into rows for the contact list; the table comes from the
    /// OnCreateDataTable subscriber when there is one, else from this class.
    /// </summary>
    class ProcessContactResult : ProcessResultItem
    {
        

        internal delegate DataTable EventCreateDataTable(object p_objWithPartialValues);
        internal delegate void CreateView(DataTableWithPaging p_dataTableWithPaging);
        internal event EventCreateDataTable OnCreateDataTable;
        internal event CreateView OnCreateView;
        

        /// <summary>
        /// p_dictionary is always returned as null. A subscriber's table is requested only while
        /// m_dataTable is null and is not kept, so later calls return m_dataTable. A null
        /// p_objWithPartialValues makes GetType throw; the error is logged, and null is returned.
        /// </summary>
        internal override DataTable CreateDataTable(object p_objWithAllValues, object p_objWithPartialValues, out Dictionary<string, GridViewHeaderDetails> p_dictionary)
        {
            DataTable table = null;
            p_dictionary = null;
            try
            {
                if (m_dataTable == null)
                {
                    string name = p_objWithPartialValues.GetType().Name;
                    m_dataTable = new DataTable(name);
                    m_dataTable.TableName = name;
                    // OnCreateView receives this processor as its DataTableWithPaging argument.
                    if (OnCreateView != null)
                        OnCreateView(this);
                    if (OnCreateDataTable != null)
                        table = OnCreateDataTable(p_objWithPartialValues);
                    if (table != null)
                        table.TableName = name;
                }
                else
                {
                    if (OnCreateView != null)
                        OnCreateView(this);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ProcessContactResult", "CreateDataTable", ex);
            }
            finally
            {
                p_objWithAllValues = null;
                p_objWithPartialValues = null;
            }
            // Without a subscriber's table, the contact table built here is kept.
            return table != null ? table : m_dataTable;
        }
        /// <summary>
        /// Field names come from the first result and are not refilled here once ColumnsToHide is
        /// set, so every later row uses the first result's columns. A field that cannot be read, or
        /// a repeated name that makes Add throw, is logged and left out while the others are still
        /// added. An outer exception returns false.
        /// </summary>
        protected override bool AddDataTableRow(object p_objResult, object p_objToAdd, int p_index)
        {
            bool blAdded = false;
            Dictionary<string, object> dictionary = null;
            string propertyName = null;
            object objValue = null;
            try
            {
                dictionary = new Dictionary<string, object>();
                //The columns to show in besides results has maped in this class variable ColumnsToHide.
                if(ColumnsToHide == null)
                    ColumnsToHide = getAllFieldNames(p_objResult);
                foreach (string name in ColumnsToHide)
                {
                    try
                    {
                        propertyName = name;
                        objValue = tryGetFieldValue(p_objResult, name);
                        dictionary.Add(propertyName, objValue);
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("ProcessContactResult", "AddDataTableRow, adding extraColumns.", ex);
                    }
                    finally
                    {
                        propertyName = null;
                        objValue = null;
                    }
                }
                blAdded = m_OnAddDataTableRow(p_objToAdd, dictionary, p_index);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ProcessContactResult", "AddDataTableRow", ex);
                blAdded = false;
            }
            finally
            {
                p_objResult = null;
                p_objToAdd = null;
                dictionary = null;
            }
            return blAdded;
        }

        /// <summary>
        /// Reports CONTACTITEM as the kind of item handled.
        /// </summary>
        internal override MessagingItemType GetType()
        {
            return MessagingItemType.CONTACTITEM;
        }
    }
}
