/*
 * Shows a moving window of rows from a paged data table in a grid, rather than the whole result.
 * SetBindingDataSource builds one grid column per table column, with a check-box column first when
 * the table asks for one, and subscribes to the table's row-inserted, row-removed and cleared
 * events. Scrolling near either end, or turning the mouse wheel, queues an update request for the
 * table on the thread pool. The changes the table reports through those events are moved onto the
 * UI thread and applied by adding or removing a row at the top or bottom. Each row keeps a
 * unique-key value in its Tag, which GetCellValue and SetCellValue use to find a row and read or
 * rewrite one cell; byte arrays are shown as images.
 */
using System;
using CG.Controls.Grid;
using CG.Controls.Grid.Data;
using System.Data;
using Logger;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using CG.Controls.Grid.Cells;
using CG.Controls.Grid.Columns;
using CG.Controls.Grid.Render;
using CG.Controls.Grid.Filter;
using System.Threading;
using System.IO;

namespace SearchGrid
{
    /// <summary>
    /// Almost every method here catches its own exceptions and passes them to
    /// SearchUserControl.LogError with the class and method name. Callers therefore get a default
    /// result, such as null, false, -1 or an empty string, instead of an exception.
    /// </summary>
    class TreeListViewWithPaging : TreeListView
    {
        /// <summary>
        /// Signature of AddRowDetails handlers; the handler receives a freshly built row whose
        /// RowDetails is still null.
        /// </summary>
        public delegate void RowDetailsHandler(TreeListRow p_treeListRow);

        /// <summary>
        /// Setting this only swaps the table reference. Unlike SetBindingDataSource, it neither
        /// subscribes to the table's events nor builds columns.
        /// </summary>
        public SelriVel.Tools.SearchUI.DataTableWithPaging DataTable
        {
            get { return this.m_objDataTableWithPaging; }
            set { this.m_objDataTableWithPaging = value; }
        }

        /// <summary>
        /// Raised from createTreeListRow for each newly built row that has no RowDetails yet, so a
        /// subscriber can fill them in. Handlers run even for a row that the insert handler then
        /// drops because the table's Stop flag is set.
        /// </summary>
        public event RowDetailsHandler AddRowDetails;

        #region variables
        /// <summary>
        /// Table whose events drive the rows. The scroll and wheel handlers also cast it to
        /// ProcessResultItem to read IsInProcess.
        /// </summary>
        SelriVel.Tools.SearchUI.DataTableWithPaging m_objDataTableWithPaging;
        /// <summary>
        /// Maps a column name to the grid position it was given when first created. It is made on
        /// first use and only ever added to, so a name keeps its first recorded index.
        /// </summary>
        Dictionary<string, int> m_columnIndexDictionary = null;
        /// <summary>
        /// Header width for columns shown as an image instead of text.
        /// </summary>
        int m_imageColumnWidth = 25;
        /// <summary>
        /// Height given to the rows and image cells this class builds.
        /// </summary>
        int m_rowHeight = 18;
        #endregion

        #region Constructor
        /// <summary>
        /// If applying the default look or hooking the scroll handlers fails, the error is logged
        /// and the control is still created.
        /// </summary>
        public TreeListViewWithPaging()
        {
            try
            {
                SetProperties();
            }
            catch (Exception ae)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "SysTreeListView", ae);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Moves the probe point upward one pixel at a time from p_point until the hit test finds
        /// an element. A point in empty space below or between elements therefore resolves to the
        /// nearest element above it. The result is whatever the last hit test returned, or null if
        /// the first one fails.
        /// </summary>
        internal new HitTestData GetChildAtPoint(Point p_point)
        {
            HitTestData HitTestData = null;
            try
            {
                HitTestData = HitTest(p_point.X, p_point.Y);
                int y = p_point.Y;
                while (HitTestData.Element == null)
                {
                    y = y - 1;
                    HitTestData = HitTest(p_point.X, y);
                }
            }
            catch (Exception ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "GetChildAtPointtt", ex);
            }
            return HitTestData;
        }
        /// <summary>
        /// Clears only the rows. Columns, the column index map and the table subscription stay as
        /// they are.
        /// </summary>
        internal void Reset()
        {
            try
            {
                if (Rows != null)
                    Rows.Clear();
            }
            catch (Exception ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "Reset", ex);
            }
        }

        /// <summary>
        /// Does nothing before the window handle exists, since Invoke needs one. A call from
        /// another thread is re-run on the UI thread through Invoke before any header is touched.
        /// </summary>
        internal void OnLanguageChanged(string p_language)
        {
            try
            {
                if (!IsHandleCreated)
                    return;

                if (InvokeRequired)
                {
                    Invoke(new LanguageChangedDelegate(OnLanguageChanged), new object[] { p_language });
                    return;
                }

                try
                {
                    if (Columns != null)
                    {
                        // Each column is relabelled on its own, so a failure on one column is
                        // swallowed and the rest are still updated. An empty lookup result leaves
                        // the current header text in place.
                        foreach (TreeListColumn col in Columns)
                        {
                            try
                            {
                                string displayName = getColumnDisplayName(col.Name);
                                if (!string.IsNullOrEmpty(displayName))
                                    col.Text = displayName;
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "OnLanguageChanged", ex);
                }
            }
            catch (Exception ex)
            {
            }
        }

        #region Other Methods
        /// <summary>
        /// Fixes the look and behaviour: single cell selection, no sorting, no row headers,
        /// horizontal grid lines only and a flat list instead of a tree. The scroll bar and mouse
        /// wheel handlers hooked at the end are what ask the paged table for more data.
        /// </summary>
        private void SetProperties()
        {
            try
            {
                ShowSelectionBorder = true;
                ColumnAdjustMode = ColumnAdjustMode.NoAdjust;
                SelectionType = SelectionType.CellSelect;
                ShowRowHeaders = false;
                ShowHeaderSelection = false;
                AllowSort = false;
                Renderer = new Office2007TreeListRenderer();
                MultiSelect = false;
                TreeMode = false;
                GridLineColorHorizontal = Color.FromArgb(200, 220, 255);
                GridLines = GridLines.Horizontal;

                this.VerticalScrollBar.Scroll += new ScrollEventHandler(VerticalScrollBar_Scroll);
                this.MouseWheel += new MouseEventHandler(TreeListViewWithPaging_MouseWheel);
            }
            catch (Exception ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "SetProperties", ex);
            }
        }
        /// <summary>
        /// Builds a resource key from a fixed prefix and the upper-cased column name, so a column
        /// named Size gives a key ending in _SIZE. If building the key or the lookup throws, the
        /// result is an empty string, which OnLanguageChanged treats as no translation.
        /// </summary>
        private string getColumnDisplayName(string p_name)
        {
            string resourceString = "";
            string displayName = "";
            try
            {
                resourceString = "SEARSEARCHUSERCONTROL_TREEVIEWCOLUMN_" + p_name.ToUpper();
                displayName = SelriVel.Tools.SearchUI.ResourceFetcher.GetStringValue(resourceString);
            }
            catch (Exception ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "getColumnDisplayName", ex);
            }
            return displayName;
        }
        /// <summary>
        /// Stores the table, subscribes to its row events, then adds one grid column per table
        /// column in table order. The header text comes from p_visibleColumnsDictionary when it
        /// holds the column name; otherwise the column name itself is shown. Columns already in the
        /// grid are kept, so new ones go after them. If one column fails, the error is logged and
        /// that column is skipped.
        /// </summary>
        public void SetBindingDataSource(SelriVel.Tools.SearchUI.DataTableWithPaging p_objDataTableWithPaging, Dictionary<string, SelriVel.Tools.SearchUI.ClassDataTable.GridViewHeaderDetails> p_visibleColumnsDictionary)
        {
            try
            {
                m_objDataTableWithPaging = p_objDataTableWithPaging;
                RegisterDataTableEvents(true);
                foreach (DataColumn dc in m_objDataTableWithPaging.Columns)
                {
                    // When the table asks for a check-box column, its first table column becomes
                    // the Select check-box column instead of a normal one. createTreeListRow fills
                    // that column from the same first item of each row.
                    if (m_objDataTableWithPaging.AddCheckBoxColumn && m_objDataTableWithPaging.Columns[0] == dc)
                    {
                        string checkBoxName = "Select";
                        addCheckBoxColumn(checkBoxName);

                        continue;
                    }

                    object oKey = dc.ColumnName;
                    string displayName = dc.ColumnName;
                    try
                    {
                        int columnIndex = m_objDataTableWithPaging.Columns.IndexOf(dc);

                        if (p_visibleColumnsDictionary != null && p_visibleColumnsDictionary.ContainsKey((string)oKey))
                            displayName = p_visibleColumnsDictionary[(string)oKey].ColumnDispName;

                        // The stored index is the grid position the column takes, which is the
                        // current column count.
                        TreeListColumn tlc = createTreeListColumn(oKey.ToString(), displayName, Columns.Count);

                        // Only the number of entries in ColumnsToHide matters here. Table columns
                        // 1 through ColumnsToHide.Length are hidden, and column 0 never is. With
                        // three entries, columns 1, 2 and 3 are hidden whatever the entries hold.
                        if (0 < columnIndex && m_objDataTableWithPaging.ColumnsToHide != null && columnIndex <= m_objDataTableWithPaging.ColumnsToHide.Length)
                        {
                            tlc.Visible = false;
                        }

                        Columns.Add(tlc);
                    }
                    catch (Exception ex)
                    {
                        SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "SetBindingDataSource", ex);
                    }
                }
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "SetBindingDataSource", Ex);
            }
        }

        /// <summary>
        /// Adds or removes this control's three handlers on the current table, and does nothing
        /// when no table is set. SetBindingDataSource overwrites the field before subscribing.
        /// Handlers on a previous table therefore stay attached unless this is called with false
        /// before the table is replaced.
        /// </summary>
        internal void RegisterDataTableEvents(bool p_register)
        {
            try
            {
                if (this.m_objDataTableWithPaging != null)
                {
                    if (p_register)
                    {
                        this.m_objDataTableWithPaging.add_OnRowRemoved(m_objDataTableWithPaging_OnRowRemoved);
                        this.m_objDataTableWithPaging.add_OnRowInserted(m_objDataTableWithPaging_OnRowInserted);
                        this.m_objDataTableWithPaging.add_OnDataTableCleared(m_objDataTableWithPaging_OnDataTableCleared);
                    }
                    else
                    {
                        this.m_objDataTableWithPaging.remove_OnRowRemoved(m_objDataTableWithPaging_OnRowRemoved);
                        this.m_objDataTableWithPaging.remove_OnRowInserted(m_objDataTableWithPaging_OnRowInserted);
                        this.m_objDataTableWithPaging.remove_OnDataTableCleared(m_objDataTableWithPaging_OnDataTableCleared);
                    }
                }
            }
            catch (Exception ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "RegisterDataTableEvents", ex);
            }
        }
        private void m_objDataTableWithPaging_OnUnbindDataTable()
        {
            try
            {
                if (this.m_objDataTableWithPaging.Stop == false)
                    base.Invoke(new VoidDelegate(unbindDataTable));
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "m_objDataTableWithPaging_OnUnbindDataTable", Ex);
            }
        }
        private void unbindDataTable()
        {
            try
            {
                this.DataSource = null;
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "unbindDataTable", Ex);
            }
        }
        /// <summary>
        /// this method used for get cell value from the Tagvalue(unique Key Value)...
        /// and col name
        /// </summary>
        /// <param name="TagValue"></param>
        /// <param name="ColumnName"></param>
        /// <param name="MatchFound"></param>
        /// <returns></returns>
        internal object GetCellValue(object TagValue, string ColumnName, out bool MatchFound)
        {
            string API = "GetCellValue";
            object COlVal = null;
            MatchFound = false;
            try
            {
                // Searches the rows in order, comparing each Tag with Equals, and stops at the
                // first match. MatchFound can be true while the result is null: either the cell
                // holds null, or looking up ColumnName failed after the match and the error was
                // logged.
                if (this.Rows != null && this.Rows.Count > 0)
                {
                    for (int i = 0; i < this.Rows.Count; i++)
                    {
                        // Tags hold the unique-key cell value set in createTreeListRow. TagValue
                        // must have the same type for Equals to match; for example, a boxed int 5
                        // does not equal a boxed long 5.
                        if (this.Rows[i].Tag.Equals(TagValue))
                        {
                            MatchFound = true;
                            COlVal = this.Rows[i].Cells[ColumnName].Value;
                            break;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", API, Ex);
            }
            return COlVal;
        }
        /// <summary>
        /// this method used for Setting cell valu in TreeListView based on Name..
        /// </summary>
        /// <param name="TagValue"></param>
        /// <param name="ColumnName"></param>
        /// <param name="ColumnValue"></param>
        internal void SetCellValue(object TagValue, string ColumnName, object ColumnValue)
        {
            try
            {
                if (this.Rows != null && this.Rows.Count > 0)
                {
                    for (int i = 0; i < this.Rows.Count; i++)
                    {
                        if (this.Rows[i].Tag.Equals(TagValue))
                        {
                            // If the rebuild throws, p_row is null and the original row is kept.
                            TreeListRow p_row = SetCellValueToTreeListRow(Rows[i], ColumnName, ColumnValue);
                            if (p_row == null)
                                break;
                            // The old row is swapped for the rebuilt one at the same index, so row
                            // order is kept. The control is then repainted so the new cell shows
                            // at once. Only the first row with a matching Tag is changed.
                            this.Rows.Remove(this.Rows[i]);
                            this.Rows.Insert(i, p_row);
                            this.Update();
                            RefreshTreeListRow();
                            break;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "SetCellValue", Ex);
            }
        }
        #region Private Method
        /// <summary>
        /// this method used for Add/Remove col in TreeListRow..
        /// </summary>
        /// <param name="p_row"> TreeListRow</param>
        /// <param name="ColumnName"> Column Name</param>
        /// <param name="ColumnValue"> Column Value Based on ColumnName</param>
        private TreeListRow SetCellValueToTreeListRow(TreeListRow p_row, string ColumnName, object ColumnValue)
        {
            TreeListRow row = null;
            try
            {
                // Builds a new row with the same cells in the same order, replacing only the cell
                // whose column is named ColumnName. The other cells are added to the new row as
                // they are, and Tag and RowDetails are carried over.
                if (p_row != null)
                {
                    if (p_row.Cells.Count > 0)
                    {
                        row = new TreeListRow(p_row.TreeListView);
                        row.Height = m_rowHeight;
                        for (int j = 0; j < p_row.Cells.Count; j++)
                        {
                            if (p_row.Cells[j].ParentColumn.Name == ColumnName)
                            {
                                // An existing image cell is replaced by a new ImageCell.
                                // ColumnValue must then be a byte array; null gives a cell with no
                                // image.
                                if (p_row.Cells[j].GetType() == typeof(ImageCell))
                                {
                                    ImageCell col = new ImageCell();
                                    Image img = null;
                                    if (ColumnValue != null)
                                    {
                                        img = GetImageFromByteArray((byte[])ColumnValue);
                                    }
                                    col.CellImage = img;
                                    col.Height = m_rowHeight;
                                    row.Cells.Add(col);
                                }
                                else
                                {
                                    //here we need to check where normal cell is having Image Column at colum index         
                                    int m_colIndex = GetColumnIndexFromColName(ColumnName);
                                    // A column whose header has an image is treated like an image
                                    // column even when its current cell is not an ImageCell. The
                                    // column position is found through the name-to-index map
                                    // filled by createTreeListColumn.
                                    bool IsImgCol = IsImageColumn(m_colIndex);
                                    if (!IsImgCol)
                                    {
                                        // For a normal cell the value is written onto the existing
                                        // cell, which is then added to the new row.
                                        var m_Cell = p_row.Cells[j];
                                        m_Cell.Value = ColumnValue;
                                        row.Cells.Add(m_Cell);
                                    }
                                    else
                                    {
                                        ImageCell col = new ImageCell();
                                        Image img = null;
                                        if (ColumnValue != null)
                                        {
                                            img = GetImageFromByteArray((byte[])ColumnValue);
                                        }
                                        col.CellImage = img;
                                        col.Height = m_rowHeight;
                                        row.Cells.Add(col);
                                    }
                                }
                            }
                            else
                            {
                                row.Cells.Add(p_row.Cells[j]);
                            }
                        }
                        row.Tag = p_row.Tag;
                        row.RowDetails = p_row.RowDetails;
                    }
                    else
                    {
                        // A row without cells is rebuilt empty. Only its Tag is kept; its height
                        // and RowDetails are not set here.
                        row = new TreeListRow(p_row.TreeListView);
                        row.Tag = p_row.Tag;
                    }
                }
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "SetCellValueToTreeListRow", Ex);
            }
            return row;
        }
        /// <summary>
        /// Takes the grid column at that position and reports whether its header carries an image.
        /// A failed lookup is logged and gives false.
        /// </summary>
        private bool IsImageColumn(int ColIndex)
        {
            string API = "IsImageColumn";
            bool isImgeCol = false;
            try
            {
                if (this.Columns.Count > 0)
                {
                    TreeListColumn tlc = this.Columns[ColIndex];
                    if (tlc.ColumnImage != null)
                    {
                        isImgeCol = true;
                    }
                }
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", API, Ex);
            }
            return isImgeCol;
        }
        /// <summary>
        /// Creates a TreeList Column
        /// </summary>
        /// <param name="p_name">Name of the Column</param>
        /// <param name="p_displayName">Diplayname of the column</param>
        private TreeListColumn createTreeListColumn(string p_name, string p_displayName, int ColumnIndex)
        {
            string resourceString = "";
            string displayName = "";
            TreeListColumn col = new TreeListColumn();
            Image colImage = null;
            try
            {
                // Header text wraps. The name-to-index entry is recorded here so that SetCellValue
                // can later find this column's position through IsImageColumn.
                col.WordWrap = true;
                resourceString = getColumnDisplayName(p_name);

                // Save Column Name adn Its Index in Dictionary..
                SaveColumnNameAndItsIndex(p_name, ColumnIndex);

                // Get Column Images
                colImage = GetHeaderColumnImage(p_name);

                if (displayName != "")
                    col.Text = displayName;              // show display name
                else
                {
                    // A column with a configured header image shows only the image, in a fixed
                    // 25-pixel column that cannot be resized. Any other column shows p_displayName
                    // as its header.
                    if (colImage == null)
                    {
                        col.Text = p_displayName;
                    }
                    else // add Image column on header.
                    {
                        col.Text = "";
                        col.ColumnImage = colImage;
                        col.Width = m_imageColumnWidth;
                        col.AllowResize = false;
                    }
                }

                // Name is the key that SetCellValue and OnLanguageChanged match on; the header
                // text can differ from it. Columns created here cannot be edited in the grid.
                col.Name = p_name;
                col.AllowEdit = false;
            }
            catch (Exception ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "createTreeListColumn", ex);
            }
            return col;
        }

        /// <summary>
        /// This method get the Image from Dictionary based On Colun Name..
        /// </summary>
        /// <param name="ColumnName"></param>
        /// <returns></returns>
        private Image GetHeaderColumnImage(string ColumnName)
        {
            Image ColImage = null;
            try
            {
                // Returns null when the settings map is missing or empty, or does not contain this
                // column name.
                if (AppSettings.SearchSettings.m_HeaderColNamesAndTheirImages != null && AppSettings.SearchSettings.m_HeaderColNamesAndTheirImages.Count > 0)
                {
                    if (AppSettings.SearchSettings.m_HeaderColNamesAndTheirImages.ContainsKey((string)ColumnName))
                    {
                        ColImage = AppSettings.SearchSettings.m_HeaderColNamesAndTheirImages[(string)ColumnName];
                    }
                }
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "GetHeaderColumnImage", Ex);
            }
            return ColImage;
        }
        /// <summary>
        /// Records only the first index seen for a name. A later call with the same name, for
        /// example from a second binding, leaves the old index in place.
        /// </summary>
        private void SaveColumnNameAndItsIndex(string ColumnName, int ColumnIndex)
        {
            try
            {
                if (m_columnIndexDictionary == null)
                {
                    m_columnIndexDictionary = new System.Collections.Generic.Dictionary<string, int>();
                }
                if (!m_columnIndexDictionary.ContainsKey((string)ColumnName))
                {
                    m_columnIndexDictionary.Add((string)ColumnName, (int)ColumnIndex);
                }
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "SaveColumnNameAndItsIndex", Ex);
            }
        }
        /// <summary>
        /// This method Get the ColumnIndex from Dictionary..According to COlumnName...
        /// </summary>
        /// <param name="COlumnName"></param>
        /// <returns></returns>
        private int GetColumnIndexFromColName(string COlumnName)
        {
            // Returns -1 when the map has not been created, is empty, or does not contain the
            // name.
            string API = "GetColumnIndexFromColName";
            int ColumnIndex = -1;
            try
            {
                if (m_columnIndexDictionary != null && m_columnIndexDictionary.Count > 0)
                {
                    if (m_columnIndexDictionary.ContainsKey((string)COlumnName))
                    {
                        ColumnIndex = m_columnIndexDictionary[(string)COlumnName];
                    }
                }
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", API, Ex);
            }
            return ColumnIndex;
        }

        /// <summary>
        /// Adds a narrow, fixed-width, centred check-box column with a custom filter that shows no
        /// UI. The column cannot be edited or resized through the grid. Its cells get their state
        /// from the table row's first item when createTreeListRow builds each row.
        /// </summary>
        private void addCheckBoxColumn(string checkBoxName)
        {
            try
            {
                TreeListCheckBoxColumn checkBoxCol = new TreeListCheckBoxColumn();
                checkBoxCol.Name = checkBoxName;
                checkBoxCol.Filter = new CheckBoxColumnFilter(this);
                checkBoxCol.Filter.HasUI = false;
                checkBoxCol.Filter.FilterMode = EnFiltermode.Custom;
                checkBoxCol.AlignCellHorizontal = StringAlignment.Center;
                checkBoxCol.AlignHeaderHorizontal = StringAlignment.Center;
                checkBoxCol.Width = 22;
                checkBoxCol.AllowEdit = false;
                checkBoxCol.AllowResize = false;
                this.Columns.Add(checkBoxCol);
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "addCheckBoxColumn", Ex);
            }
        }
        #endregion

        #endregion

        #endregion

        #region private event
        /// <summary>
        /// Clears every grid row when the table is cleared. A call from another thread is passed
        /// to the UI thread.
        /// </summary>
        private void m_objDataTableWithPaging_OnDataTableCleared()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new VoidDelegate(m_objDataTableWithPaging_OnDataTableCleared));
                    return;
                }
                this.Rows.Clear();
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "m_objDataTableWithPaging_OnDataTableCleared", Ex);
            }
        }

        private void m_objDataTableWithPaging_OnRowInserted(SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition p_updatePosition, DataRow p_dataRow)
        {
            TreeListRow tlr = null;
            try
            {
                // Both arguments are passed along when the call is re-run on the UI thread.
                if (InvokeRequired)
                {
                    Invoke(new RowInsertedDelegate(m_objDataTableWithPaging_OnRowInserted), new object[] { p_updatePosition, p_dataRow });
                    return;
                }
                tlr = createTreeListRow(p_dataRow);
                // Once the table's Stop flag is set, the new row is dropped and no refresh is
                // made.
                if (this.m_objDataTableWithPaging.Stop == true)
                    return;
                // Start puts the row at the top and End at the bottom. Any other position builds
                // the row without adding it.
                switch (p_updatePosition)
                {
                    case SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.Start:
                        this.Rows.Insert(0, tlr);
                        break;
                    case SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.End:
                        this.Rows.Insert(this.Rows.Count, tlr);
                        break;
                }
                if (this.m_objDataTableWithPaging.Stop == false)
                {
                    // The code is already on the UI thread here, so Invoke runs the refresh at
                    // once. The handle check keeps Invoke from being called before the control has
                    // a window.
                    if (this.IsHandleCreated == true)
                        this.Invoke(new VoidDelegate(this.RefreshTreeListRow));
                }
            }
            catch (Exception ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "m_objDataTableWithPaging_OnRowInserted", ex);
            }
            finally
            {
                tlr = null;
                p_dataRow = null;
            }
        }

        private void m_objDataTableWithPaging_OnRowRemoved(SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition p_updatePosition)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new RowRemovedDelegate(m_objDataTableWithPaging_OnRowRemoved), new object[] { p_updatePosition });
                    return;
                }
                // Mirrors the insert handler: Start drops the top row and End drops the bottom
                // row. Adding at one end while removing at the other shifts the visible window by
                // one row. An out-of-range index, as on an empty grid, is handled inside
                // removeTreeListRowAt.
                switch (p_updatePosition)
                {
                    case SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.Start:
                        removeTreeListRowAt(0);
                        break;
                    case SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.End:
                        // The last row is at Count - 1.
                        removeTreeListRowAt(this.Rows.Count - 1);
                        break;
                }
            }
            catch (Exception ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "m_objDataTableWithPaging_OnRowRemoved", ex);
            }
        }
        /// <summary>
        /// Repaints the whole control on the UI thread and skips a disposed control. A
        /// ThreadAbortException during the call is ignored without logging.
        /// </summary>
        private void RefreshTreeListRow()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new VoidDelegate(RefreshTreeListRow));
                    return;
                }

                if (!IsDisposed)
                    Refresh();
            }
            catch (ThreadAbortException Ex)
            { }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "RefreshTreeListRow", Ex);
            }
        }
        /// <summary>
        /// Builds one grid row from a table row, with one cell per item in the same order as the
        /// columns made by SetBindingDataSource. With the check-box column, the first item becomes
        /// a check-box cell; byte arrays become image cells; any other value is stored as a plain
        /// cell value.
        /// </summary>
        private TreeListRow createTreeListRow(DataRow p_dataRow)
        {
            TreeListRow tlr = null;
            try
            {
                tlr = base.CreateRow();
                tlr.Height = m_rowHeight;

                int Index = -1;
                foreach (Object obj in p_dataRow.ItemArray)
                {
                    // A failing item still adds an empty cell, so later cells keep the same
                    // position as their columns. For example, with the check-box column a DBNull
                    // first item makes Convert.ToBoolean throw, and that position gets a null cell
                    // instead of a check box.
                    try
                    {
                        Index += 1;
                        if (m_objDataTableWithPaging.AddCheckBoxColumn && Index == 0)
                        {
                            if (Convert.ToBoolean(p_dataRow.ItemArray[0]))
                                tlr.Cells.Add(new CheckBoxCell(System.Windows.Forms.CheckState.Checked));
                            else
                                tlr.Cells.Add(new CheckBoxCell(System.Windows.Forms.CheckState.Unchecked));

                            continue;
                        }

                        if (obj.GetType() == typeof(byte[]))
                        {
                            Image img = GetImageFromByteArray((byte[])obj);
                            ImageCell col = new ImageCell();
                            col.CellImage = img;
                            col.Height = m_rowHeight;
                            tlr.Cells.Add(col);
                        }
                        else
                        {
                            object obj1 = obj;
                            tlr.Cells.Add(new TreeListCell(obj1));
                        }

                    }
                    catch (Exception Ex)
                    { tlr.Cells.Add(new TreeListCell(null)); }
                }
                // Tag takes the value of the cell that AppSettings.SearchSettings.m_uniqueKey
                // selects; GetCellValue and SetCellValue find rows by it. If that cell cannot be
                // found, the out-of-range exception is swallowed without logging. The row is then
                // returned with no Tag, and AddRowDetails is not raised for it.
                tlr.Tag = tlr.Cells[AppSettings.SearchSettings.m_uniqueKey].Value;
                RaiseEventAddRowDetails(tlr);

            }
            catch (IndexOutOfRangeException Ex)
            { }
            catch (ArgumentOutOfRangeException Ex)
            { }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "createTreeListRow", Ex);
            }
            finally
            {
                p_dataRow = null;
            }
            return tlr;
        }

        /// <summary>
        /// Decodes the bytes with Image.FromStream and leaves the stream open, since GDI+ needs an
        /// image's source stream for as long as the image is used. Bytes that are not a readable
        /// image are logged and give null.
        /// </summary>
        private Image GetImageFromByteArray(byte[] imageBytes)
        {
            Image returnImage = null;
            try
            {
                MemoryStream ms = new System.IO.MemoryStream(imageBytes);
                returnImage = Image.FromStream(ms);
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "GetImageFromByteArray", Ex);
            }
            return returnImage;
        }
        /// <summary>
        /// Raises AddRowDetails only when there is a subscriber and the row has no RowDetails yet,
        /// so a row that already has details is left alone.
        /// </summary>
        private void RaiseEventAddRowDetails(object p_objTreeListRow)
        {
            try
            {
                TreeListRow oTreeListRow = (TreeListRow)p_objTreeListRow;
                if (this.AddRowDetails != null)
                {
                    if (oTreeListRow.RowDetails == null)
                    {
                        this.AddRowDetails(oTreeListRow);
                    }
                }
            }
            catch (Exception ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "RaiseEventAddRowDetails", ex);
            }
        }
        /// <summary>
        /// Removes a row from the TreeListView.
        /// </summary>
        /// <param name="p_index">The index of the row.</param>
        private void removeTreeListRowAt(int p_index)
        {
            // Out-of-range indexes are ignored silently; only other failures are logged.
            try
            {
                this.Rows.RemoveAt(p_index);
            }
            catch (IndexOutOfRangeException Ex)
            { }
            catch (ArgumentOutOfRangeException Ex)
            { }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "removeTreeListRowAt", Ex);
            }
            finally
            {
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Turns a vertical scroll into a paging request. The direction picks which end of the
        /// table to extend: moving down means End and moving up means Start. A thumb drag or a page
        /// click asks for a very large change instead of a small one.
        /// </summary>
        private void VerticalScrollBar_Scroll(Object sender, ScrollEventArgs e)
        {
            int ScrollMaximum;
            int ScrollMinimum;
            SelriVel.Tools.SearchUI.DataTableWithPaging.UpdateType enumUpdateType;
            SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition enumUpdatePosition;
            int ScrollChange;

            try
            {
                ScrollMaximum = this.VerticalScrollBar.Maximum;
                ScrollMinimum = this.VerticalScrollBar.Minimum;

                // While the table is still processing, the scroll is undone by putting the bar
                // back at its old value, so the view does not move while IsInProcess is true.
                if (e.OldValue > 0)
                {
                    if ((this.m_objDataTableWithPaging as SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem).IsInProcess == true)
                    {
                        this.VerticalScrollBar.Value = e.OldValue;
                        return;
                    }

                    enumUpdatePosition = SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.End;
                    enumUpdateType = SelriVel.Tools.SearchUI.DataTableWithPaging.UpdateType.SmallChange;
                    ScrollChange = e.NewValue - e.OldValue;

                    // The direction comes from the sign and the size from the absolute value. For
                    // example, old 150 and new 90 give -60, which becomes 60 with position Start.
                    if (ScrollChange < 0)
                    {
                        ScrollChange *= -1;
                        enumUpdatePosition = SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.Start;
                    }

                    if (e.Type == ScrollEventType.ThumbTrack || e.Type == ScrollEventType.LargeDecrement || e.Type == ScrollEventType.LargeIncrement)
                    {
                        enumUpdateType = SelriVel.Tools.SearchUI.DataTableWithPaging.UpdateType.VeryLargeChange;
                    }

                    // A request is sent when the jump is more than a third of the range, when
                    // moving up into the top third, or when moving down into the bottom third.
                    // With Maximum 300 the cut-offs are 100 and 200: 150 to 160 sends nothing, 190
                    // to 210 asks for End, and 150 to 90 asks for Start. Integer division gives
                    // Maximum 301 the same cut-offs.
                    if (ScrollChange > ScrollMaximum / 3
                        || ((e.NewValue <= ScrollMaximum / 3 && 0 <= e.NewValue) && enumUpdatePosition == SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.Start)
                        || (((ScrollMaximum / 3) * 2) <= e.NewValue && ScrollMaximum >= e.NewValue && SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.End == enumUpdatePosition))
                    {
                        RaiseEventUpdateDataTable(enumUpdatePosition, enumUpdateType);
                    }
                    else
                    {
                        // When none of those tests holds, reaching either extreme, or a First or
                        // Last scroll, still asks for a very large change at that end.
                        if (e.NewValue == ScrollMaximum || e.Type == ScrollEventType.Last)
                        {
                            RaiseEventUpdateDataTable(
                                SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.End,
                                SelriVel.Tools.SearchUI.DataTableWithPaging.UpdateType.VeryLargeChange
                                );
                        }
                        if (e.NewValue == 0 || e.Type == ScrollEventType.First)
                        {
                            RaiseEventUpdateDataTable(
                                SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.Start,
                                SelriVel.Tools.SearchUI.DataTableWithPaging.UpdateType.VeryLargeChange
                                );
                        }
                    }
                }
                else
                {
                    if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
                    {
                        if (e.NewValue == 0)
                        {
                            RaiseEventUpdateDataTable(
                                SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.Start,
                                SelriVel.Tools.SearchUI.DataTableWithPaging.UpdateType.VeryLargeChange
                                );
                        }
                        else if (e.NewValue == this.VerticalScrollBar.Maximum)
                        {
                            RaiseEventUpdateDataTable(
                                SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.End,
                                SelriVel.Tools.SearchUI.DataTableWithPaging.UpdateType.VeryLargeChange
                                );
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "VerticalScrollBar_Scroll", Ex);
            }
        }

        private void TreeListViewWithPaging_MouseWheel(object sender, MouseEventArgs e)
        {
            int ScrollDirection;
            int NewValue;

            try
            {
                // Each wheel movement queues one request, whatever the scroll position, unless the
                // table is busy. A negative Delta, from turning the wheel toward the user, extends
                // the End; a positive one extends the Start. A Delta of zero sends nothing.
                ScrollDirection = e.Delta;
                NewValue = this.VerticalScrollBar.Value - ScrollDirection;

                if (ScrollDirection < 0)
                {
                    if ((this.m_objDataTableWithPaging as SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem).IsInProcess == false)
                        RaiseEventUpdateDataTable(
                            SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.End,
                            SelriVel.Tools.SearchUI.DataTableWithPaging.UpdateType.LargeChange
                            );
                }
                else if (ScrollDirection > 0)
                {
                    if ((this.m_objDataTableWithPaging as SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem).IsInProcess == false)
                        RaiseEventUpdateDataTable(
                            SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition.Start,
                            SelriVel.Tools.SearchUI.DataTableWithPaging.UpdateType.LargeChange
                            );
                }
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "TreeListViewWithPaging_MouseWheel", Ex);
            }
        }

        /// <summary>
        /// Queues the table's UpdateDataTable on the thread pool with the position and size of the
        /// change, so the UI thread does not wait for it. Changes the table then reports can arrive
        /// off the UI thread, and the row handlers move such calls onto it with Invoke.
        /// </summary>
        private void RaiseEventUpdateDataTable(SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition f_updatePosition, SelriVel.Tools.SearchUI.DataTableWithPaging.UpdateType f_updateType)
        {
            try
            {
                object DataTableUpdateEventArgs = new SelriVel.Tools.SearchUI.DataTableWithPaging.DataTableUpdateEventArgs(f_updatePosition, f_updateType);
                ThreadPool.QueueUserWorkItem(m_objDataTableWithPaging.UpdateDataTable, DataTableUpdateEventArgs);
            }
            catch (Exception Ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("TreeListViewWithPaging", "RaiseEventUpdateDataTable", Ex);
            }
        }

        #endregion //Events
        /// <summary>
        /// Signature used with Invoke to re-run the parameterless handlers on the UI thread.
        /// </summary>
        private delegate void VoidDelegate();

        private delegate void RowInsertedDelegate(SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition p_updatePosition, DataRow p_dataRow);

        private delegate void RowRemovedDelegate(SelriVel.Tools.SearchUI.DataTableWithPaging.UpdatePosition p_updatePosition);

        private delegate void RowDataDelegate(DataRow p_dataRow, int p_index);

        internal delegate void LanguageChangedDelegate(string p_language);


    }
}
