/*
 * Feeds 60 fake mail hits through ProcessMailResult into a paged results grid and checks what the
 * grid shows while paging forward, scrolling back, ticking check boxes and removing duplicates.
 * The processor pulls pages through OnGetSearchResultsEvent, builds Mail objects through
 * OnGetResultObject and passes its table to the TreeListViewForResults made in OnDataTableCreated,
 * so every handler is attached before ProcessResult. After scrolling and duplicate removal the
 * test polls with WaitFor until IsInProcess is false. The protected OnScroll and OnMouseDown are
 * called by reflection in place of user input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CG.Controls.Grid.Data;
using PrinoVex.ISearch;
using SelriVel.Tools.SearchUI;
using SelriVel.Tools.SearchUI.ProcessResultItem;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace SelriVel.SearchUI.Tests
{
    public class GridTests
    {
        // 60 hits; hits 20..29 are copies (same EMLHashCode) of hits 10..19.
        static readonly List<ISearch.Result> Hits = Enumerable.Range(0, 60).Select(i => new ISearch.Result
        {
            ItemID = new MailID { m_strMailID = "m" + i },
            EMLHashCode = "h" + (i >= 20 && i < 30 ? i - 10 : i)
        }).ToList();

        // Like the engine's GetResult: StartCount counts from 1, a page holds at most 25 hits.
        static List<ISearch.Result> GetResult(ISearch.MessagingItemType type, int startCount, bool paging)
        {
            // Example: startCount 21 with paging skips 20 hits and returns m20..m44; a startCount
            // of 0 is treated like 1.
            return Hits.Skip(startCount > 0 ? startCount - 1 : 0).Take(paging ? 25 : int.MaxValue).ToList();
        }

        static void WaitFor(Func<bool> condition)
        {
            // Polls up to 500 times at 10 ms, about five seconds, then asserts once more so that a
            // timeout fails the test.
            for (int i = 0; i < 500 && !condition(); i++) Thread.Sleep(10);
            Assert.True(condition());
        }

        [Fact]
        public void MailResults_PageScrollDedupeAndCheck_ShowEachHitOnce()
        {
            // Twenty rows are shown at a time, and copies are recognised by the EMLHashCode
            // column.
            var processor = new ProcessMailResult { AddCheckBoxColumn = true, PagingSize = 20, HashCodeColumnName = "EMLHashCode" };
            TreeListViewForResults view = null;
            string countText = null;
            processor.OnGetSearchResultsEvent += GetResult;
            processor.OnGetResultObject += id => new Mail { ItemID = (MailID)id, Subject = "Subject " + id };
            processor.OnUpdateFoundCountString += text => countText = text;
            processor.OnDataTableCreated += (table, columns) =>
            {
                view = new TreeListViewForResults(table);
                view.SetBindingDataSource(columns);
            };

            processor.ProcessResult(new ProcessResultItem.ProcessResultParams { ResultArray = GetResult(ISearch.MessagingItemType.MAIL, 1, true), ResultsCount = Hits.Count });
            TreeListViewWithPaging grid = view.m_treeListView;
            Func<string[]> shown = () => grid.Rows.Select(r => r.Tag.ToString()).ToArray();
            Func<int, int, string[]> ids = (from, count) => Enumerable.Range(from, count).Select(i => "m" + i).ToArray();
            Assert.Equal(ids(0, 20), shown());

            for (int i = 0; i < 5; i++)
                processor.UpdateDataTable(new DataTableWithPaging.DataTableUpdateEventArgs(DataTableWithPaging.UpdatePosition.End, DataTableWithPaging.UpdateType.VeryLargeChange));
            Assert.Equal(ids(40, 20), shown());

            // Back up through the scroll bar standing at the top.
            MethodInfo onScroll = typeof(ScrollBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance);
            // Each small decrement at the top moves the window back by 10, so the first row
            // becomes m30, m20, m10 and then m0.
            for (int first = 30; first >= 0; first -= 10)
            {
                onScroll.Invoke(grid.VerticalScrollBar, new object[] { new ScrollEventArgs(ScrollEventType.SmallDecrement, 0, 0, ScrollOrientation.VerticalScroll) });
                WaitFor(() => !processor.IsInProcess && shown()[0] == "m" + first);
            }
            Assert.Equal(ids(0, 20), shown());

            // Click the check boxes of rows 1 and 3, then row 1 again.
            MethodInfo onMouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (int row in new[] { 1, 3, 1 })
            {
                // Scans down from y 0 until a hit test at x 5 lands on the wanted row, and clicks
                // there.
                int y = Enumerable.Range(0, 1000).First(p => grid.HitTest(5, p).RowIndex == row);
                onMouseDown.Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, y, 0) });
            }
            // Row 1 was clicked twice and row 3 once, so only m3 stays checked.
            Assert.Equal(new[] { "m3" }, processor.CheckedRows.Cast<object>().Select(o => o.ToString()).ToArray());

            processor.RemoveDuplicates();
            // Dropping the ten copies, hits 20..29, leaves 50.
            WaitFor(() => processor.TotalItemsFoundCount == 50 && !processor.IsInProcess);
            Assert.StartsWith("50", countText);
            Assert.Equal(ids(0, 20), shown());
            processor.UpdateDataTable(new DataTableWithPaging.DataTableUpdateEventArgs(DataTableWithPaging.UpdatePosition.End, DataTableWithPaging.UpdateType.VeryLargeChange));
            // After removal the hits run m0..m19 then m30..m59; one move forward shows positions
            // 10 to 29 of that list, m10..m19 followed by m30..m39.
            Assert.Equal(ids(10, 10).Concat(ids(30, 10)), shown());
        }
    }
}
