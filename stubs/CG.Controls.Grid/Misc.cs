// Stand-in for the third-party grid library CG.Controls.Grid, which cannot be had: enums, column
// types, filters, renderer, event arguments and helpers, with only the members this program uses.
using System;
using System.Drawing;
using CG.Controls.Grid.Data;
using CG.Controls.Grid.Filter;

namespace CG.Controls.Grid
{
    public enum ColumnAdjustMode { None }

    public enum SelectionType { FullRowSelect }

    public enum GridLines { None, Horizontal }

    public class TreeListColumn
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public bool WordWrap { get; set; }
        public Image ColumnImage { get; set; }
        public int Width { get; set; } = 120;
        public bool AllowResize { get; set; } = true;
        public bool AllowEdit { get; set; }
        public bool Visible { get; set; } = true;
    }
}

namespace CG.Controls.Grid.Columns
{
    public class TreeListCheckBoxColumn : TreeListColumn
    {
        public FilterBase Filter { get; set; }
        public StringAlignment AlignCellHorizontal { get; set; }
        public StringAlignment AlignHeaderHorizontal { get; set; }
    }
}

namespace CG.Controls.Grid.Filter
{
    public enum EnFiltermode { None, Custom }

    public class FilterTraceSettings
    {
        public Color BackColor1 { get; set; }
        public Color BackColor2 { get; set; }
    }

    /// <summary>Column filter settings; the stand-in keeps them but filters nothing.</summary>
    public class FilterBase
    {
        public bool HasUI { get; set; }
        public EnFiltermode FilterMode { get; set; }
        public FilterTraceSettings TraceSettings { get; } = new FilterTraceSettings();
    }

    public class CheckBoxColumnFilter : FilterBase
    {
        public CheckBoxColumnFilter(TreeListView p_treeListView) { }
    }
}

namespace CG.Controls.Grid.Render
{
    /// <summary>Marker for the Office 2007 look; the stand-in has one look.</summary>
    public class Office2007TreeListRenderer { }
}

namespace CG.Controls.Grid.Util
{
    public static class GraphicUtil
    {
        public static Rectangle GetRectangle(Rectangle p_rect, int p_inset)
        {
            return new Rectangle(p_rect.X + p_inset, p_rect.Y + p_inset, Math.Max(0, p_rect.Width - 2 * p_inset), Math.Max(0, p_rect.Height - 2 * p_inset));
        }
    }
}

namespace CG.Controls.Grid.Events
{
    public class RowEventArgs : EventArgs
    {
        public RowEventArgs(TreeListRow p_row) { Row = p_row; }
        public TreeListRow Row { get; private set; }
    }

    public class RowCancelEventArgs : RowEventArgs
    {
        public RowCancelEventArgs(TreeListRow p_row) : base(p_row) { }
        public bool Cancel { get; set; }
    }

    public class RowDetailsEventArgs : RowEventArgs
    {
        public RowDetailsEventArgs(TreeListRow p_row, Rectangle p_bounds, Graphics p_graphics) : base(p_row)
        {
            Bounds = p_bounds;
            Graphics = p_graphics;
        }
        public Rectangle Bounds { get; private set; }
        public Graphics Graphics { get; private set; }
    }

    public class TreeListElementEventArgs : EventArgs
    {
        public TreeListElementEventArgs(TreeListView p_treeListView, TreeListElement p_element)
        {
            TreeListView = p_treeListView;
            RelatedElement = p_element;
        }
        public TreeListView TreeListView { get; private set; }
        public TreeListElement RelatedElement { get; private set; }
    }
}
