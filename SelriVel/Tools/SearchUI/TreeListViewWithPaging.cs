/*
 * Shows the rows of a paged DataTableWithPaging in a flat, single-select grid, and asks that table
 * for the next or previous page when the user scrolls or turns the mouse wheel.
 * SetBindingDataSource builds one header column per data column, with a checkbox column taking the
 * place of the first when the table asks for one, and subscribes to the table's insert, remove and
 * clear events. Those handlers check InvokeRequired and re-invoke themselves on the control's
 * thread. Only then do they turn a DataRow into a TreeListRow and insert it at the top or bottom,
 * or remove the first or last row. Scroll and wheel handlers hand page requests to the thread pool
 * through RaiseEventUpdateDataTable, and rows are found again by their Tag, taken from the
 * unique-key cell, in GetCellValue and SetCellValue.
 */
#region Library Includes
using System;
using System.Data;
using CG.Controls.Grid;
using System.Windows.Forms;
using PrinoVex.ISearch;
using System.Collections.Generic;
using log4net;
using SelriVel.Tools.SearchUI;
using SelriVel.Tools.SearchUI.ProcessResultItem;
using System.IO;
using System.Drawing;
using CG.Controls.Grid.Data;
using System.Threading;
using CG.Controls.Grid.Render;
using CG.Controls.Grid.Cells;
using CG.Controls.Grid.Columns;
using CG.Controls.Grid.Filter;
using Logger;


#endregion Library Includes

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Extends TreeListView with one bound DataTableWithPaging, held in m_objDataTableWithPaging,
    /// which the row, event and scroll handlers read.
    /// </summary>
    internal class TreeListViewWithPaging : TreeListView
    {
        #region declarations

        // Members
        DataTableWithPaging m_objDataTableWithPaging;

        /// <summary>
        /// Signature for OnAddRowDetails; createTreeListRow raises it through
        /// RaiseEventAddRowDetails with a newly built row whose RowDetails is still null, so a
        /// subscriber can attach details before the row is inserted.
        /// </summary>
        public delegate void AddRowDetails(TreeListRow p_treeListRow);
        public event AddRowDetails OnAddRowDetails;

        #endregion declarations

        #region TreeListViewWithPaging

        public TreeListViewWithPaging()
        {
            // The name-to-index map starts empty and is created on the first
            // SaveColumnNameAndItsIndex call; the width and height are set before SetProperties
            // because createTreeListColumn and the row builders read them.
            m_HeaderColumnNameAndColIndex = null;
            m_ImageColumnWidth = 25;
            m_ImageCellHeight = 18;

            try
            {
                SetProperties(); // Set properties for the treelistview
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "SysTreeListView", ex);
            }
        }
        #endregion TreeListViewWithPaging

        #region PropertyDeclarations

        /// <summary>
        /// Setting the table through this property only stores it; unlike SetBindingDataSource it
        /// subscribes to no events and builds no columns.
        /// </summary>
        public DataTableWithPaging ObjDataTableWithPaging
        {
            get { return m_objDataTableWithPaging; }
            set { m_objDataTableWithPaging = value; }
        }

        #endregion PropertyDeclarations

        #region getChildAtPoint

        /// <summary>
        /// Finds the element under a point even when the point lies in blank space: if the first
        /// hit test finds no element, it steps Y up one pixel at a time and tests again until an
        /// element is hit, so a point below the last row yields the nearest element above it. If a
        /// hit test throws, the error is logged and the last result is returned, which may be null.
        /// </summary>
        internal HitTestData GetHitTestDataForAutoPreview(Point location)
        {
            HitTestData objHitTestData = null;
            
            try
            {
                objHitTestData = this.HitTest(location.X, location.Y);
                int i = location.Y;
                while (objHitTestData.Element == null)
                {
                    i--;
                    objHitTestData = this.HitTest(location.X, i);
                }
               
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "GetChildAtPointtt", ex);
            }

            return objHitTestData;
        }
        #endregion getChildAtPoint

        #region reset

        /// <summary>
        /// Clears only the displayed rows; columns, the bound table, the name-to-index map and the
        /// event subscriptions stay, so later insert events add rows into the same columns.
        /// </summary>
        internal void Reset()
        {
            try
            {
                if(this.Rows != null)
                    this.Rows.Clear();
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "Reset", ex);
            }

        }
        #endregion reset

        #region OnLanguageChanged

        internal delegate void delegate_LanguageChanged(string p_language);
        /// <summary>
        /// Re-reads every column header from the resource strings. Without a window handle it
        /// returns at once, since Invoke cannot marshal before the handle exists; from another
        /// thread it re-invokes itself on the control's thread and returns, so the header loop only
        /// runs on that thread.
        /// </summary>
        internal void OnLanguageChanged(string p_language)
        {
            try
            {
                if (!this.IsHandleCreated)
                    return;


                if (this.InvokeRequired)
                {

                    this.Invoke(new delegate_LanguageChanged(OnLanguageChanged), new object[] { p_language });
                    return;
                }

                try
                {
                    if (this.Columns != null)
                    {
                        foreach (TreeListColumn objTreeListColumn in this.Columns)
                        {
                            try
                            {
                                // A column without a localised name keeps its current header text.
                                string strText = getColumnDisplayName(objTreeListColumn.Name);
                                if (!string.IsNullOrEmpty(strText))
                                    objTreeListColumn.Text = strText;
                            }
                            catch (System.Exception)
                            {
                                //Thread was being aborted.
                                //No need to update Header Text.
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    SearchUserControl.LogError("TreeListViewWithPaging", "OnLanguageChanged", ex);
                }
            }
            catch (System.Exception)
            {
                //Thread was being aborted.
            }
        }
        #endregion OnLanguageChanged

        #region SetProperties

        /// <summary>
        /// Configures a single-select, unsorted grid with full-row selection and horizontal grid
        /// lines, then hooks the vertical scrollbar and the mouse wheel, whose handlers are what
        /// request further pages from the bound table. It runs once from the constructor; a second
        /// call would attach both handlers again.
        /// </summary>
        private void SetProperties()
        {
            try
            {
                this.ShowSelectionBorder = true;
                this.ColumnAdjustMode = ColumnAdjustMode.None;
                this.SelectionType = SelectionType.FullRowSelect;
                this.ShowRowHeaders = false;
                this.ShowHeaderSelection = false;
                this.AllowSort = false;
                this.Renderer = new Office2007TreeListRenderer();

                this.MultiSelect = false;
                this.TreeMode = false;

                this.GridLineColorHorizontal = Color.FromArgb(200, 220, 255);
                this.GridLines = GridLines.Horizontal;

                this.VerticalScrollBar.Scroll += new ScrollEventHandler(VerticalScrollBar_Scroll);

                this.MouseWheel += new MouseEventHandler(TreeListViewWithPaging_MouseWheel);
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "SetProperties", ex);
            }
        }
        #endregion SetProperties

        #region getColumnDisplayName

        /// <summary>
        /// Builds the resource key from the upper-cased name, so column Subject looks up
        /// SEARSEARCHUSERCONTROL_TREEVIEWCOLUMN_SUBJECT. When the lookup throws, including for a
        /// null name, the empty string comes back, and callers treat null or empty as no localised
        /// name.
        /// </summary>
        private string getColumnDisplayName(string p_name)
        {
            #region Variables
            string strResourceName = "";
            string strDisplayName = "";
            #endregion Variables

            try
            {
                strResourceName = "SEARSEARCHUSERCONTROL_TREEVIEWCOLUMN_" + p_name.ToUpper();
                strDisplayName = ResourceFetcher.GetStringValue(strResourceName);
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "getColumnDisplayName", ex); //return as it is
            }

            return strDisplayName;
        }

        #endregion getColumnDisplayName



        #region Public Methods

        #region SetBindingDataSource

        /// <summary>
        /// Binds a table and builds header columns from its DataColumns in order; no rows are added
        /// here, they arrive later through the OnRowInserted handler registered first. Header text
        /// is the dictionary's ColumnDispName when the column name is a key, otherwise the column
        /// name, and createTreeListColumn may still replace it with a localised name. A failure on
        /// one column is logged and the loop moves to the next.
        /// </summary>
        public void SetBindingDataSource(DataTableWithPaging p_objDataTableWithPaging, Dictionary<string, ClassDataTable.GridViewHeaderDetails> p_visibleColumnsDictionary)
        {
            try
            {
                m_objDataTableWithPaging = p_objDataTableWithPaging;
                RegisterDataTableEvents(true);

                foreach (DataColumn dtColumn in m_objDataTableWithPaging.Columns)
                {
                    // When AddCheckBoxColumn is set, the first data column is replaced by the
                    // checkbox column. This is why createTreeListRow also
                    // treats item 0 specially.
                    if (m_objDataTableWithPaging.AddCheckBoxColumn && m_objDataTableWithPaging.Columns[0] == dtColumn)
                    {
                        // Named Select, so OnLanguageChanged looks up this header under the key
                        // ending in _SELECT.
                        string checkBoxName = "Select";

                        addCheckBoxColumn(checkBoxName);

                        continue;
                    }

                    string strColumnName = dtColumn.ColumnName;
                    string strColDispName = dtColumn.ColumnName;

                    try
                    {
                        // iColIndex is the column's position in the data table and is used only by
                        // the hiding rule below.
                        int iColIndex = m_objDataTableWithPaging.Columns.IndexOf(dtColumn);
                        if (p_visibleColumnsDictionary != null && p_visibleColumnsDictionary.ContainsKey(strColumnName))
                            strColDispName = p_visibleColumnsDictionary[strColumnName].ColumnDispName;
                        // The saved index is the position the column takes in Columns, and is
                        // later passed to IsImageColumn.

                        TreeListColumn tc = createTreeListColumn(strColumnName, strColDispName, this.Columns.Count);
                        // Only the length of ColumnsToHide counts: table positions 1 through
                        // Length are hidden and position 0 stays visible. With Length 2, positions
                        // 1 and 2 are hidden and position 3 onward shows.
                        if (iColIndex > 0 && m_objDataTableWithPaging.ColumnsToHide != null && iColIndex <= m_objDataTableWithPaging.ColumnsToHide.Length)
                        {
                            tc.Visible = false;
                        }
                       
                        this.Columns.Add(tc);
                    }
                    catch (System.Exception ex)
                    {
                        SearchUserControl.LogError("TreeListViewWithPaging", "SetBindingDataSource", ex);//return as it is
                    }
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "SetBindingDataSource", ex);//return as it is
            }
        }


        #endregion SetBindingDataSource

        #region RegisterDataTableEvents

        /// <summary>
        /// Function for fetching data table event from Application Layer
        /// </summary>
        /// <param name="p_register"></param>
        internal void RegisterDataTableEvents(bool p_register)
        {
            try
            {
                // Does nothing while no table is bound. Removing with a new delegate works because
                // delegates compare equal when they wrap the same method on the same instance;
                // each true call should be matched by one false call, since two true calls attach
                // every handler twice.
                if (m_objDataTableWithPaging != null)
                {
                    if (p_register)
                    {
                        m_objDataTableWithPaging.OnRowRemoved += new DataTableWithPaging.RowRemoved(m_objDataTableWithPaging_OnRowRemoved);
                        m_objDataTableWithPaging.OnRowInserted += new DataTableWithPaging.RowInserted(m_objDataTableWithPaging_OnRowInserted);
                        m_objDataTableWithPaging.OnDataTableCleared += new DataTableWithPaging.DataTableCleared(m_objDataTableWithPaging_OnDataTableCleared);
                    }
                    else
                    {
                        m_objDataTableWithPaging.OnRowRemoved -= new DataTableWithPaging.RowRemoved(m_objDataTableWithPaging_OnRowRemoved);
                        m_objDataTableWithPaging.OnRowInserted -= new DataTableWithPaging.RowInserted(m_objDataTableWithPaging_OnRowInserted);
                        m_objDataTableWithPaging.OnDataTableCleared -= new DataTableWithPaging.DataTableCleared(m_objDataTableWithPaging_OnDataTableCleared);
                    }
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "RegisterDataTableEvents", ex);//return as it is
            }
        }

        #endregion RegisterDataTableEvents
        #endregion Public Methods

        #region Event Handlers
        private void TreeListViewWithPaging_DataSourceChanged(object sender, EventArgs e)
        {
            try
            {
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Unless the table reports Stop, runs unbindDataTable on the control's thread, where
        /// DataSource is cleared; Invoke blocks the caller until that finishes.
        /// </summary>
        private void m_objDataTableWithPaging_OnUnbindDataTable()
        {
            try
            {
                if (!m_objDataTableWithPaging.Stop)
                    this.Invoke(new delegate_RefreshTreeListView(unbindDataTable));
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "m_objDataTableWithPaging_OnUnbindDataTable", ex);
            }
        }

        private void unbindDataTable()
        {
            SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem objProcessItem = null;
            try
            {
                this.DataSource = null;
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "unbindDataTable", ex);
            }
            finally
            {
                objProcessItem = null;
            }
        }

        private void TreeListViewWithPaging_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }



        #endregion Event Handlers

        #region User Defined Methods
        /// <summary>
        /// Scans rows in display order and returns the value in column ColumnName of the first row
        /// whose Tag equals TagValue. MatchFound tells a found row holding null apart from no row
        /// at all; it is set before the cell is read, so it stays true even if reading the cell
        /// throws and null is returned.
        /// </summary>
        internal object GetCellValue(Object TagValue, string ColumnName, out bool MatchFound)
        {
            string SourceMethod = "GetCellValue";
            Object objRetVal = null;
            MatchFound = false;

            try
            {
                if (this.Rows != null && this.Rows.Count > 0)
                {
                    for (int iLoopIndex = 0; iLoopIndex < this.Rows.Count; iLoopIndex++)
                    {
                        if (this.Rows[iLoopIndex].Tag.Equals(TagValue))
                        {
                            MatchFound = true;
                            objRetVal = this.Rows[iLoopIndex].Cells[ColumnName].Value;
                            break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", SourceMethod, ex);
            }
            finally
            {
                // Clearing the parameters changes only the local copies; the caller's references
                // are untouched.
                TagValue = null;
                ColumnName = null;
            }
            return objRetVal;
        }
        /// <summary>
        /// Finds the first row whose Tag equals TagValue, builds a replacement through
        /// SetCellValueToTreeListRow and swaps it in at the same index, then Update and
        /// RefreshTreeListRow repaint. With no matching row nothing changes and the caller is not
        /// told.
        /// </summary>
        internal void SetCellValue(Object TagValue, string ColumnName, Object ColumnValue)
        {
            try
            {
                if (this.Rows != null && this.Rows.Count > 0)
                {
                    for (int iLoopIndex = 0; iLoopIndex < this.Rows.Count; iLoopIndex++)
                    {
                        if (this.Rows[iLoopIndex].Tag.Equals(TagValue))
                        {
                            TreeListRow newTreeListRow = SetCellValueToTreeListRow(this.Rows[iLoopIndex], ColumnName, ColumnValue);
                            // Remove then Insert at iLoopIndex puts the new row exactly where the
                            // old one was; with ten rows and a match at index 3, the new row is
                            // again at 3.
                            this.Rows.Remove(this.Rows[iLoopIndex]);
                            this.Rows.Insert(iLoopIndex, newTreeListRow);
                            this.Update();
                            RefreshTreeListRow();
                            break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "SetCellValue", ex);
            }
        }

        /// <summary>
        /// Copies p_row cell by cell into a new row of the same view, changing only the cell whose
        /// parent column is named ColumnName, while every other cell object is added to the new row
        /// as is. Tag and RowDetails carry over. A row with no cells yields an empty row holding
        /// only the Tag, a null row yields null, and any exception hands back p_row unchanged.
        /// </summary>
        private TreeListRow SetCellValueToTreeListRow(TreeListRow p_row, string ColumnName, Object ColumnValue)
        {

            TreeListRow newTreeListRow = null;

            try
            {
                if (p_row != null)
                {
                    if (p_row.Cells.Count > 0)
                    {
                        newTreeListRow = new TreeListRow(p_row.TreeListView);
                        newTreeListRow.Height = m_ImageCellHeight;

                        for (int iCellIndex = 0; iCellIndex < p_row.Cells.Count; iCellIndex++)
                        {
                            // If no cell's column has this name, the new row is just a copy of the
                            // old cells.
                            if (p_row.Cells[iCellIndex].ParentColumn.Name == ColumnName)
                            {
                                // The target becomes an image cell when the old cell already is
                                // one, or, below, when its column has a header image; otherwise
                                // the old cell keeps its place with a new Value.
                                if (p_row.Cells[iCellIndex].GetType() == typeof(ImageCell))
                                {
                                    ImageCell myImageCell = new ImageCell();
                                    Image image = null;
                                    // A null value gives an image cell without an image; a
                                    // non-null value must be a byte array, or the cast throws and
                                    // the catch returns the old row.
                                    if (ColumnValue != null)
                                    {
                                        image = GetImageFromByteArray((byte[])ColumnValue);
                                    }
                                    myImageCell.CellImage = image;
                                    myImageCell.Height = m_ImageCellHeight;
                                    newTreeListRow.Cells.Add(myImageCell);
                                }
                                else
                                {

                                    // The name maps to the view index saved when the header was
                                    // built; an unknown name gives -1.
                                    int iColIndex = GetColumnIndexFromColName(ColumnName);
                                    bool blIsImageColumn = IsImageColumn(iColIndex);
                                    if (!blIsImageColumn)
                                    {
                                        TreeListCell myTreeListCell = p_row.Cells[iCellIndex];
                                        myTreeListCell.Value = ColumnValue;
                                        newTreeListRow.Cells.Add(myTreeListCell);
                                    }
                                    else
                                    {
                                        ImageCell myImageCell = new ImageCell();
                                        Image image = null;
                                        if (ColumnValue != null)
                                        {
                                            image = GetImageFromByteArray((byte[])ColumnValue);
                                        }
                                        myImageCell.CellImage = image;
                                        myImageCell.Height = m_ImageCellHeight;
                                        newTreeListRow.Cells.Add(myImageCell);
                                    }
                                }
                            }
                            else
                            {
                                newTreeListRow.Cells.Add(p_row.Cells[iCellIndex]);
                            }
                        }
                        newTreeListRow.Tag = p_row.Tag;
                        newTreeListRow.RowDetails = p_row.RowDetails;
                    }
                    else
                    {
                        newTreeListRow = new TreeListRow(p_row.TreeListView);
                        newTreeListRow.Tag = p_row.Tag;

                    }
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "SetCellValueToTreeListRow", ex);
                newTreeListRow = p_row;
            }
            return newTreeListRow;
        }

        /// <summary>
        /// A column counts as an image column when its header has a ColumnImage, which
        /// createTreeListColumn sets only for a column with a registered header image and no
        /// localised name. With no columns, or when the lookup fails (logged), the result is false.
        /// </summary>
        private bool IsImageColumn(int ColIndex)
        {
            string SourceMethod = "IsImageColumn";
            bool blIsImageColumn = false;

            try
            {
                if (this.Columns.Count > 0)
                {
                    TreeListColumn columObj = this.Columns[ColIndex];
                    if (columObj.ColumnImage != null)
                    {
                        blIsImageColumn = true;
                    }

                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", SourceMethod, ex);

            }
            return blIsImageColumn;
        }
        #endregion user defined methods

        #region Private Methods

        #region Local Variables

        /// <summary>
        /// Maps a column name to the view index it took when its header was built; Reset does not
        /// clear it.
        /// </summary>
        private Dictionary<string, int> m_HeaderColumnNameAndColIndex;
        /// <summary>
        /// Width for image header columns and fixed height for every row and image cell, 25 and 18
        /// from the constructor.
        /// </summary>
        int m_ImageColumnWidth;
        int m_ImageCellHeight;
        #endregion Local Variables

        #region createTreeListColumn
        /// <summary>
        /// Function to make a header column
        /// </summary>
        /// <param name="p_name"></param>
        /// <param name="p_displayName"></param>
        /// <param name="ColumnIndex"></param>
        /// <returns></returns>
        private TreeListColumn createTreeListColumn(string p_name, string p_displayName, int ColumnIndex)
        {
            #region Variables
            string strResourceName = "";
            string strDisplayName = "";
            TreeListColumn col = new TreeListColumn();
            Image img = null;
            #endregion Variables

            // The name-to-index entry is saved before any text is set, and the column object is
            // returned even if a later step throws, carrying whatever was set before the failure.
            try
            {
                col.WordWrap = true;

                strDisplayName = getColumnDisplayName(p_name);
                SaveColumnNameAndItsIndex(p_name, ColumnIndex);
                img = GetHeaderColumnImage(p_name);
                // A localised name wins; otherwise the text comes from the passed display name,
                // or is empty for an image column.
                if (!string.IsNullOrEmpty(strDisplayName))
                    col.Text = strDisplayName;
                else
                {
                    // An image header gets the fixed width 25 and cannot be resized; the
                    // ColumnImage set here is what IsImageColumn later tests.
                    if (img == null)
                    {
                        col.Text = p_displayName;
                    }
                    else
                    {
                        col.Text = "";
                        col.ColumnImage = img;
                        col.Width = m_ImageColumnWidth;
                        col.AllowResize = false;
                    }
                }
                col.Name = p_name;
                col.AllowEdit = false;
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "createTreeListColumn", ex);//return as it is
            }

            return col;
        }

        /// <summary>
        /// Returns the image registered under the exact column name in
        /// MessageClass.m_HeaderColNamesAndTheirImages, or null when that map is null, empty or
        /// lacks the name.
        /// </summary>
        private Image GetHeaderColumnImage(string ColumnName)
        {
            Image img = null;
            try
            {
                if (MessageClass.m_HeaderColNamesAndTheirImages != null && MessageClass.m_HeaderColNamesAndTheirImages.Count > 0)
                {
                    if (MessageClass.m_HeaderColNamesAndTheirImages.ContainsKey(ColumnName))
                    {
                        img = MessageClass.m_HeaderColNamesAndTheirImages[ColumnName];
                    }
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "GetHeaderColumnImage", ex);

            }
            return img;
        }

        /// <summary>
        /// A name already present keeps the index it was first saved with, and later calls for it
        /// change nothing.
        /// </summary>
        private void SaveColumnNameAndItsIndex(string ColumnName, int ColumnIndex)
        {
            try
            {
                if (m_HeaderColumnNameAndColIndex == null)
                {
                    m_HeaderColumnNameAndColIndex = new Dictionary<string, int>();
                }
                if (!m_HeaderColumnNameAndColIndex.ContainsKey(ColumnName))
                {
                    m_HeaderColumnNameAndColIndex.Add(ColumnName, ColumnIndex);
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "SaveColumnNameAndItsIndex", ex);

            }
        }

        /// <summary>
        /// Returns the saved index, or -1 when the map is null, empty or lacks the name; the
        /// dictionary matches names exactly, case included.
        /// </summary>
        private int GetColumnIndexFromColName(string COlumnName)
        {
            string SourceMethod = "GetColumnIndexFromColName";
            int iColIndex = -1;
            try
            {
                if (m_HeaderColumnNameAndColIndex != null && m_HeaderColumnNameAndColIndex.Count > 0)
                {
                    if (m_HeaderColumnNameAndColIndex.ContainsKey(COlumnName))
                    {
                        iColIndex = m_HeaderColumnNameAndColIndex[COlumnName];
                    }
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", SourceMethod, ex);
            }
            return iColIndex;
        }


        #endregion createTreeListColumn

        #region addCheckBoxColumn

        /// <summary>
        /// Function to Add checkbox column in Tree List view.
        /// </summary>
        /// <param name="checkBoxName">Name of checkbox column.</param>
        private void addCheckBoxColumn(string checkBoxName)
        {
            try
            {
                // Builds a centred, 22-pixel, non-resizable, non-editable checkbox column whose
                // filter is a custom CheckBoxColumnFilter tied to this view and shows no filter
                // UI. SetBindingDataSource calls it for the first data column, so it is added at
                // view position 0.
                TreeListCheckBoxColumn chkColumn = new TreeListCheckBoxColumn();
                chkColumn.Name = checkBoxName;

                chkColumn.Filter = new CheckBoxColumnFilter(this);
                chkColumn.Filter.HasUI = false;
                chkColumn.Filter.FilterMode = EnFiltermode.Custom;

                chkColumn.AlignCellHorizontal = StringAlignment.Center;
                chkColumn.AlignHeaderHorizontal = StringAlignment.Center;

                chkColumn.Width = 22;

                chkColumn.AllowEdit = false;
                chkColumn.AllowResize = false;

                this.Columns.Add(chkColumn);
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "addCheckBoxColumn", ex);
            }
        }

        #endregion addCheckBoxColumn

        #region m_objDataTableWithPaging_OnDataTableCleared

        private void m_objDataTableWithPaging_OnDataTableCleared()
        {
            try
            {
                // When raised off the control's thread it re-invokes itself there and returns; on
                // the control's thread it drops every displayed row while the columns stay.
                if (this.InvokeRequired)
                {
                    this.Invoke(new DataTableWithPaging.DataTableCleared(m_objDataTableWithPaging_OnDataTableCleared));
                    return;
                }
                this.Rows.Clear();
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "m_objDataTableWithPaging_OnDataTableCleared", ex);
            }
        }

        #endregion m_objDataTableWithPaging_OnDataTableCleared

        #region m_objDataTableWithPaging_OnRowInserted

        private delegate void delegate_InsertRow(DataRow p_dataRow, int p_index);
        /// <summary>
        /// On the control's thread, turns the DataRow into a row and adds it at the top for Start
        /// or the bottom for End; any other position builds the row but adds nothing. The row is
        /// built before Stop is read, so when Stop is set the built row is dropped.
        /// </summary>
        private void m_objDataTableWithPaging_OnRowInserted(DataTableWithPaging.UpdatePosition p_updatePosition, DataRow p_dataRow)
        {
            TreeListRow tlrRow = null;

            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new DataTableWithPaging.RowInserted(m_objDataTableWithPaging_OnRowInserted), new object[] { p_updatePosition, p_dataRow });
                    return;
                }
                tlrRow = createTreeListRow(p_dataRow);

                if (m_objDataTableWithPaging.Stop)
                    return;



                switch (p_updatePosition)
                {
                    case DataTableWithPaging.UpdatePosition.Start:
                        this.Rows.Insert(0, tlrRow);
                        break;

                    case DataTableWithPaging.UpdatePosition.End:
                        // Inserting at Rows.Count appends; with 5 rows the new one lands at index
                        // 5.
                        this.Rows.Insert(this.Rows.Count, tlrRow);
                        break;
                }
                // Stop is checked again because it can change while the row is inserted.
                if (!m_objDataTableWithPaging.Stop)
                {
                    if (IsHandleCreated)
                        this.Invoke(new delegate_RefreshTreeListView(RefreshTreeListRow));
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "m_objDataTableWithPaging_OnRowInserted", ex);
            }
            finally
            {
                tlrRow = null;
                p_dataRow = null;
            }
        }

        #endregion m_objDataTableWithPaging_OnRowInserted

        #region m_objDataTableWithPaging_OnRowRemoved

        private void m_objDataTableWithPaging_OnRowRemoved(DataTableWithPaging.UpdatePosition p_updatePosition)
        {
            try
            {
                // Like the insert handler it re-invokes itself on the control's thread, then drops
                // the top row for Start or the bottom row for End; on an empty view End passes -1
                // to removeTreeListRowAt.
                if (this.InvokeRequired)
                {
                    this.Invoke(new DataTableWithPaging.RowRemoved(m_objDataTableWithPaging_OnRowRemoved), new object[] { p_updatePosition });
                    return;
                }

                switch (p_updatePosition)
                {
                    case DataTableWithPaging.UpdatePosition.Start:
                        removeTreeListRowAt(0);
                        break;

                    case DataTableWithPaging.UpdatePosition.End:
                        removeTreeListRowAt(this.Rows.Count - 1);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "m_objDataTableWithPaging_OnRowRemoved", ex);
            }
        }

        #endregion m_objDataTableWithPaging_OnRowRemoved

        #region RefreshTreeListRow

        private delegate void delegate_RefreshTreeListView();
        private void RefreshTreeListRow()
        {
            try
            {
                // Repaints the control on its own thread and skips the repaint once the control is
                // disposed; a ThreadAbortException is swallowed while other errors are logged.
                if (this.InvokeRequired)
                {
                    this.Invoke(new delegate_RefreshTreeListView(RefreshTreeListRow));
                    return;
                }
                if (!IsDisposed)
                    this.Refresh();
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "RefreshTreeListRow", ex);//return as it is
            }
        }

        #endregion RefreshTreeListRow

        #region createTreeListRow

        /// <summary>
        /// Builds one cell per ItemArray entry in table column order, so each cell lines up with
        /// the header column made from that table column in SetBindingDataSource. Byte arrays
        /// become image cells and every other value a plain cell holding it. The Tag is the value
        /// of the cell that MessageClass.m_uniqueKey selects, and GetCellValue and SetCellValue
        /// find rows by that Tag.
        /// </summary>
        private TreeListRow createTreeListRow(DataRow p_dataRow)
        {
            TreeListRow objTreeListRow = null;

            try
            {
                objTreeListRow = CreateRow();
                objTreeListRow.Height = m_ImageCellHeight;
                int i = -1;
                foreach (Object cellValue in p_dataRow.ItemArray)
                {
                    try
                    {
                        i++;

                        if (m_objDataTableWithPaging.AddCheckBoxColumn && i == 0)
                        {
                            // Convert.ToBoolean throws for DBNull, and the per-cell catch then
                            // adds an empty plain cell in place of the checkbox.
                            if (Convert.ToBoolean(p_dataRow.ItemArray[0]))
                                objTreeListRow.Cells.Add(new CheckBoxCell(CheckState.Checked));
                            else
                                objTreeListRow.Cells.Add(new CheckBoxCell(CheckState.Unchecked));

                            continue;
                        }
                        // DataRow reports missing values as DBNull rather than null, so GetType
                        // works here and DBNull falls into the plain-cell branch.
                        if (cellValue.GetType() == typeof(byte[]))
                        {
                            Image image = GetImageFromByteArray((byte[])cellValue);
                            ImageCell myImageCell = new ImageCell();
                            myImageCell.CellImage = image;
                            myImageCell.Height = m_ImageCellHeight;
                            objTreeListRow.Cells.Add(myImageCell);
                        }
                        else
                        {
                            Object obj = cellValue;

                            objTreeListRow.Cells.Add(new TreeListCell(obj));
                        }
                    }
                    catch (System.Exception)
                    {
                        // A failed cell still takes its slot, keeping later cells lined up with
                        // their columns.
                        objTreeListRow.Cells.Add(new TreeListCell(null));
                    }
                }//foreach loop end

                // If this lookup throws an out-of-range exception, the catch below ends the method
                // silently: the row comes back without a Tag and OnAddRowDetails is not raised.
                objTreeListRow.Tag = objTreeListRow.Cells[MessageClass.m_uniqueKey].Value;

                RaiseEventAddRowDetails(objTreeListRow);
            }
            catch (System.IndexOutOfRangeException)
            {
            }
            catch (System.ArgumentOutOfRangeException)
            {
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "createTreeListRow", ex);
            }
            finally
            {
                p_dataRow = null;
            }

            return objTreeListRow;
        }

        /// <summary>
        /// Decodes the bytes with Image.FromStream; bytes that cannot be decoded, or a null array,
        /// are logged and give null. The stream is not disposed, and Image.FromStream needs its
        /// stream to stay open for as long as the image is used.
        /// </summary>
        private Image GetImageFromByteArray(byte[] imageBytes)
        {
            Image img = null;
            try
            {
                MemoryStream ms = new MemoryStream(imageBytes);
                img = Image.FromStream(ms);
            }
            catch(System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "GetImageFromByteArray", ex);
            }
            return img;
        }
        #endregion createTreeListRow

        #region RaiseEventAddRowDetails
        private void RaiseEventAddRowDetails(Object p_objTreeListRow)
        {
            try
            {
                // Raises OnAddRowDetails only when there is a subscriber and the row has no
                // RowDetails yet, so a row that already carries details is passed over.
                TreeListRow objTreeListRow = (TreeListRow)p_objTreeListRow;
                if (OnAddRowDetails != null)
                {
                    if (objTreeListRow.RowDetails == null)
                    {
                        OnAddRowDetails(objTreeListRow);
                    }
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "RaiseEventAddRowDetails", ex);//return as it is
            }
        }

        #endregion RaiseEventAddRowDetails

        #region removeTreeListRowAt

        private void removeTreeListRowAt(int p_index)
        {
            try
            {
                // Out-of-range indexes, such as -1 from an empty view, are ignored without
                // logging; other failures are logged.
                this.Rows.RemoveAt(p_index);
            }
            catch (System.IndexOutOfRangeException)
            {
            }
            catch (System.ArgumentOutOfRangeException)
            {
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "addTreeListRow", ex);
            }
        }

        #endregion removeTreeListRowAt

        #region Event Handlers
        private void VerticalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                // Turns scrollbar movement into page requests once the thumb has left the top,
                // that is when OldValue is above 0. While the bound table is still processing, the
                // thumb goes back to OldValue and nothing is requested. Otherwise upward moves ask
                // for Start and downward or zero moves for End, and drags or page jumps ask for a
                // VeryLargeChange rather than a SmallChange.
                int iMaximum = VerticalScrollBar.Maximum;
                int iMinimum = VerticalScrollBar.Minimum;

                if (e.OldValue > 0)
                {
                    if ((m_objDataTableWithPaging as SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem).IsInProcess)
                    {
                        VerticalScrollBar.Value = e.OldValue;
                        return;
                    }
                    DataTableWithPaging.UpdatePosition objUpdatePosition = DataTableWithPaging.UpdatePosition.End;
                    DataTableWithPaging.UpdateType objUpdateType = DataTableWithPaging.UpdateType.SmallChange;

                    int iDiffrence = e.NewValue - e.OldValue;

                    if (iDiffrence < 0)
                    {
                        iDiffrence *= -1;
                        objUpdatePosition = DataTableWithPaging.UpdatePosition.Start;
                    }

                    //The ThumbTrack and LargeDecrement events should behave like an LargeIncrement event
                    //because we want to scroll one vertical scrollbar portion at a time.

                    if (e.Type == ScrollEventType.ThumbTrack || e.Type == ScrollEventType.LargeDecrement || e.Type == ScrollEventType.LargeIncrement)
                    {
                        objUpdateType = DataTableWithPaging.UpdateType.VeryLargeChange;
                    }

                    // A request goes out when the move is longer than a third of Maximum, when
                    // moving up lands in the top third, or when moving down lands in the bottom
                    // third. With Maximum 300: 150 to 90 asks for Start, 150 to 190 asks nothing,
                    // 150 to 210 asks for End, and 10 to 140 asks for End because the jump of 130
                    // exceeds 100.
                    if (iDiffrence > iMaximum / 3 ||
                        (!(((iMaximum / 3) < e.NewValue) || (0 > e.NewValue)) && DataTableWithPaging.UpdatePosition.Start == objUpdatePosition) ||
                        ((((iMaximum / 3) * 2) <= e.NewValue && iMaximum >= e.NewValue) && DataTableWithPaging.UpdatePosition.End == objUpdatePosition))
                    {
                        RaiseEventUpdateDataTable(objUpdatePosition, objUpdateType);
                    }
                    else
                    {
                        //This checks for the last change of event.
                        if (e.NewValue == iMaximum ||
                            e.Type == ScrollEventType.Last)
                        {
                            RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition.End, DataTableWithPaging.UpdateType.VeryLargeChange);
                        }
                        //This checks for the first event (reset of the event).
                        if (e.NewValue == 0 ||
                            e.Type == ScrollEventType.First)
                        {
                            RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition.Start, DataTableWithPaging.UpdateType.VeryLargeChange);
                        }
                    }
                }
                else
                {
                    // Scrolling that starts at the top: 0 pages back, the Maximum pages on.
                    if (e.ScrollOrientation == ScrollOrientation.VerticalScroll)
                    {
                        //Top
                        if (e.NewValue == 0)
                        {
                            RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition.Start, DataTableWithPaging.UpdateType.VeryLargeChange);
                        }
                            //Bottom
                        else if (e.NewValue == this.VerticalScrollBar.Maximum)
                        {
                            RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition.End, DataTableWithPaging.UpdateType.VeryLargeChange);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "VerticalScrollBar_Scroll", ex);//return as it is
            }
        }

        /// <summary>
        /// This event is fired when there are items beyond this pages of this Result.
        /// We use Mouse Wheel the change the Result in our UI.
        /// </summary>
        /// <param name="sender">Represents the Control responsible for the function call.</param>
        /// <param name="e">Represents the context of the Mouse wheel action.</param>
        private void TreeListViewWithPaging_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                // Each wheel event asks for one LargeChange wherever the thumb is: negative Delta,
                // the wheel turned toward the user, asks for End, positive Delta for Start, and
                // zero for nothing. Unlike the scrollbar handler, it leaves the thumb alone while
                // the table is processing and just skips the request.
                int delta = e.Delta;

                int newPosition = this.VerticalScrollBar.Value - (delta);

                //Downward
                if (delta < 0)
                {
                    if (!(m_objDataTableWithPaging as SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem).IsInProcess)
                    {
                        RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition.End, DataTableWithPaging.UpdateType.LargeChange);
                    }
                }
                //Upward
                else if (delta > 0)
                {
                    if (!(m_objDataTableWithPaging as SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem).IsInProcess)
                    {
                        RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition.Start, DataTableWithPaging.UpdateType.LargeChange);
                    }
                }
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "TreeListViewWithPaging_MouseWheel", ex);
            }
        }

        #endregion Event Handlers

        #region Raise Event - UpdateDataTable

        /// <summary>
        /// Functions which Informs Application Control to
        /// query the database to get Previous/Next set of Result Set rows
        /// </summary>
        /// <param name="f_updatePosition">Position where updation of datatable may be required </param>
        private void RaiseEventUpdateDataTable(DataTableWithPaging.UpdatePosition f_updatePosition, DataTableWithPaging.UpdateType f_updateType)
        {
            try
            {
                // Queues m_objDataTableWithPaging.UpdateDataTable on a thread-pool thread with the
                // position and size of the request and returns without waiting for it. Events
                // raised from that work would arrive off the UI thread, a case the row and clear
                // handlers cover by checking InvokeRequired.
                object objDatatablewithpagingUpdateEventArgs = new DataTableWithPaging.DataTableUpdateEventArgs(f_updatePosition, f_updateType);
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(m_objDataTableWithPaging.UpdateDataTable)
                                                                                , objDatatablewithpagingUpdateEventArgs);
            }
            catch (System.Exception ex)
            {
                SearchUserControl.LogError("TreeListViewWithPaging", "RaiseEventUpdateDataTable", ex);//return as it is
            }
        }

        #endregion Raise Event - UpdateDataTable
        #endregion  Private Methods
    }
}
