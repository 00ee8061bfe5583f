// Stand-in for the third-party grid library CG.Controls.Grid, which cannot be had: rows, cells,
// row details and hit-test data, with only the members this program uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CG.Controls.Grid.Data
{
    /// <summary>Something in the grid that can be selected (here: a row).</summary>
    public abstract class TreeListElement
    {
        public bool IsSelected { get; set; }
        public TreeListView TreeListView { get; internal set; }
    }

    public class TreeListCell
    {
        internal TreeListRow m_row;
        internal int m_index;
        private TreeListColumn m_parentColumn;

        public TreeListCell(object p_value) { Value = p_value; }

        public object Value { get; set; }
        public Color BackColor { get; set; }

        /// <summary>The column at the cell's position in its row.</summary>
        public TreeListColumn ParentColumn
        {
            get
            {
                if (m_parentColumn != null) return m_parentColumn;
                TreeListView view = m_row != null ? m_row.TreeListView : null;
                return view != null && m_index < view.Columns.Count ? view.Columns[m_index] : null;
            }
            set { m_parentColumn = value; }
        }
    }

    public class TreeListCellCollection : IEnumerable<TreeListCell>
    {
        private readonly List<TreeListCell> m_cells = new List<TreeListCell>();
        private readonly TreeListRow m_row;

        internal TreeListCellCollection(TreeListRow p_row) { m_row = p_row; }

        public int Count { get { return m_cells.Count; } }

        public void Add(TreeListCell p_cell)
        {
            p_cell.m_row = m_row;
            p_cell.m_index = m_cells.Count;
            m_cells.Add(p_cell);
        }

        public TreeListCell this[int p_index] { get { return m_cells[p_index]; } }

        /// <summary>The cell of the column with that name, hidden columns included.</summary>
        public TreeListCell this[string p_columnName]
        {
            get
            {
                int index = m_row.TreeListView == null ? -1 : m_row.TreeListView.Columns.IndexOf(p_columnName);
                if (index < 0 || index >= m_cells.Count)
                    throw new ArgumentException("No cell for column " + p_columnName);
                return m_cells[index];
            }
        }

        public IEnumerator<TreeListCell> GetEnumerator() { return m_cells.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class TreeListRowDetails
    {
        public TreeListRowDetails()
        {
            Data = new Hashtable();
            IsExpanded = true;
        }
        public Hashtable Data { get; private set; }
        public int ExpansionIndicatorHeight { get; set; }
        public int Height { get; set; }
        public bool IsExpanded { get; set; }
    }

    public class TreeListRow : TreeListElement
    {
        public TreeListRow(TreeListView p_treeListView)
        {
            TreeListView = p_treeListView;
            Cells = new TreeListCellCollection(this);
        }

        public int Height { get; set; }
        public TreeListCellCollection Cells { get; private set; }
        public object Tag { get; set; }
        public TreeListRowDetails RowDetails { get; set; }
        public bool IsExpanded { get; set; }
        /// <summary>Where the row was last laid out, in client coordinates.</summary>
        public Rectangle Bounds { get; internal set; }
    }

    public class HitTestData
    {
        /// <summary>The row hit, or null on empty space.</summary>
        public TreeListElement Element { get; internal set; }
        public int RowIndex { get; internal set; }
    }

    /// <summary>Rows of the grid; insert, remove and clear may run on any thread.</summary>
    public class TreeListRowCollection : IEnumerable<TreeListRow>
    {
        private readonly List<TreeListRow> m_rows = new List<TreeListRow>();
        private readonly TreeListView m_owner;
        internal readonly object SyncRoot = new object();

        internal TreeListRowCollection(TreeListView p_owner) { m_owner = p_owner; }

        public int Count { get { lock (SyncRoot) return m_rows.Count; } }

        public TreeListRow this[int p_index] { get { lock (SyncRoot) return m_rows[p_index]; } }

        public void Add(TreeListRow p_row) { Insert(Count, p_row); }

        public void Insert(int p_index, TreeListRow p_row)
        {
            if (!m_owner.RaiseBeforeRowAdd(p_row))
                return;
            lock (SyncRoot)
            {
                p_row.TreeListView = m_owner;
                m_rows.Insert(Math.Min(p_index, m_rows.Count), p_row);
            }
            m_owner.RaiseRowDataBound(p_row);
            m_owner.RowsChanged(p_index, 1);
        }

        public void Remove(TreeListRow p_row)
        {
            int index;
            lock (SyncRoot) { index = m_rows.IndexOf(p_row); m_rows.Remove(p_row); }
            m_owner.RowsChanged(index, -1);
        }

        public void RemoveAt(int p_index)
        {
            lock (SyncRoot) m_rows.RemoveAt(p_index);
            m_owner.RowsChanged(p_index, -1);
        }

        public void Clear()
        {
            lock (SyncRoot) m_rows.Clear();
            m_owner.RowsChanged();
        }

        internal TreeListRow[] ToArray() { lock (SyncRoot) return m_rows.ToArray(); }

        public IEnumerator<TreeListRow> GetEnumerator() { return ((IEnumerable<TreeListRow>)ToArray()).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace CG.Controls.Grid.Cells
{
    public class ImageCell : CG.Controls.Grid.Data.TreeListCell
    {
        public ImageCell() : base(null) { }
        public Image CellImage { get; set; }
        public int Height { get; set; }
    }

    /// <summary>Its Value holds a CheckState.</summary>
    public class CheckBoxCell : CG.Controls.Grid.Data.TreeListCell
    {
        public CheckBoxCell(CheckState p_state) : base(p_state) { }
    }
}
