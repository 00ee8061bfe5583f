/*
 * Shows contact results in a details list docked in the base panel. The paging table pushes rows
 * through OnAddDataTableRow and clears through OnDataTableCleared; both are carried onto the UI
 * thread by RunOnUI. Columns are created once, from the public properties of the first row added,
 * leaving out the unique-key property, whose value becomes the item's Tag instead. Selecting a row
 * passes that Tag to m_OnResultRequest and previews what comes back. GetCurrentSelectedItemObject
 * returns the same Tags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Results panel for contacts: a details list filled from the rows the contact table hands out
    /// through OnAddDataTableRow (one column per public property of the contact, the result's
    /// ItemID as the item's tag).
    /// </summary>
    public class ListViewForContactResults : ListViewForResults
    {
        internal ListView m_listView;

        public ListViewForContactResults(DataTableWithPaging p_dataTableWithPaging) : base(p_dataTableWithPaging)
        {
            m_listView = new ListView();
            m_listView.View = View.Details;
            m_listView.FullRowSelect = true;
            m_listView.Dock = DockStyle.Fill;
            m_listView.SelectedIndexChanged += m_listView_SelectedIndexChanged;
            panelListView.Controls.Add(m_listView);
            // Without a paging table no events are subscribed, and the list stays empty.
            if (m_DataTableWithPaging == null) return;
            m_DataTableWithPaging.OnAddDataTableRow += m_DataTableWithPaging_OnAddDataTableRow;
            m_DataTableWithPaging.OnDataTableCleared += delegate { RunOnUI(delegate { m_listView.Items.Clear(); }); };
        }

        private void RunOnUI(MethodInvoker p_action)
        {
            // Calls from another thread are queued with BeginInvoke and do not wait, so the add
            // handler returns true before its row is inserted. Before the handle exists, the
            // action runs on the calling thread.
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(p_action);
            else
                p_action();
        }

        private bool m_DataTableWithPaging_OnAddDataTableRow(object p_objToAdd, Dictionary<string, object> p_extraColumns, int p_index)
        {
            // A null row is refused with false.
            if (p_objToAdd == null) return false;
            object itemID = null;
            // The item ID is taken from the extra columns under the unique key; it stays null if
            // the key is absent.
            if (p_extraColumns != null) p_extraColumns.TryGetValue(MessageClass.m_uniqueKey, out itemID);
            RunOnUI(delegate
            {
                var properties = p_objToAdd.GetType().GetProperties();
                // Columns are built only while the list has none, so the first row's properties,
                // in reflection order, decide the headers.
                if (m_listView.Columns.Count == 0)
                    foreach (var property in properties)
                        if (property.Name != MessageClass.m_uniqueKey)
                            m_listView.Columns.Add(property.Name, property.Name, 120);
                ListViewItem item = null;
                foreach (var property in properties)
                {
                    if (property.Name == MessageClass.m_uniqueKey) continue;
                    string text = Convert.ToString(property.GetValue(p_objToAdd, null));
                    // The first property gives the item's text and the rest become subitems, in
                    // header order.
                    if (item == null) item = new ListViewItem(text); else item.SubItems.Add(text);
                }
                item.Tag = itemID;
                // The index is clamped to the list's bounds; for example, 10 with 3 items appends
                // at 3, and -1 inserts at 0.
                m_listView.Items.Insert(Math.Max(0, Math.Min(p_index, m_listView.Items.Count)), item);
            });
            return true;
        }

        private void m_listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            object item = null;
            if (m_listView.SelectedItems.Count == 0) return;
            // The host loads the item from the Tag, and the result is previewed even when it comes
            // back null.
            m_OnResultRequest(m_listView.SelectedItems[0].Tag, out item);
            m_OnStartItemPreview(item);
        }

        internal override System.Collections.ArrayList GetCurrentSelectedItemObject()
        {
            System.Collections.ArrayList selected = new System.Collections.ArrayList();
            // The Tags, which are item IDs, are returned rather than the list items themselves.
            foreach (ListViewItem item in m_listView.SelectedItems) selected.Add(item.Tag);
            return selected;
        }

        internal override void Reset()
        {
            // Only the rows are cleared. The columns stay, so later rows must have the same
            // properties.
            m_listView.Items.Clear();
            base.Reset();
        }
    }
}
