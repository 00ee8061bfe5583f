/*
 * Shows a two-column list of saved result names and their notes, built from the given dictionary,
 * with the first row preselected. The Open button, Enter and a double click all run btnOpen_Click,
 * which raises OpenResultClickEvent with the selected row's name. Cancel and Escape raise
 * CancelButtonClickEvent. Neither path closes the form or sets a DialogResult, so the subscribers
 * decide what happens next.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SysFramework.Tools;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Lists the saved results (name and note); Open, or a double click, raises
    /// OpenResultClickEvent with the chosen name.
    /// </summary>
    public class SavedSearchResultsForm : Form
    {
        public delegate void OnOpenResultClick(string name);
        public delegate void OnCancelClick();

        /// <summary>
        /// Either event may have no subscriber, so each raise checks for null first.
        /// </summary>
        public event OnOpenResultClick OpenResultClickEvent;
        public event OnCancelClick CancelButtonClickEvent;

        readonly ListView m_list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };

        public SavedSearchResultsForm(Dictionary<string, string> nameToNote)
        {
            Text = MessageClass.PRODUCT_NAME;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(460, 300);

            m_list.Columns.Add("Name", 160);
            m_list.Columns.Add("Note", 280);
            // Rows follow the dictionary's enumeration order, and a null note is shown as an empty
            // cell.
            foreach (KeyValuePair<string, string> pair in nameToNote)
                m_list.Items.Add(new ListViewItem(new string[] { pair.Key, pair.Value ?? "" }));
            // Preselecting the first row lets Open work at once. With an empty dictionary nothing
            // is selected, and Open shows the no-saved-results alert instead.
            if (m_list.Items.Count > 0)
                m_list.Items[0].Selected = true;
            m_list.DoubleClick += btnOpen_Click;

            Button btnOpen = new Button { Text = "Open", AutoSize = true };
            Button btnCancel = new Button { Text = "Cancel", AutoSize = true };
            btnOpen.Click += btnOpen_Click;
            btnCancel.Click += (s, e) => { if (CancelButtonClickEvent != null) CancelButtonClickEvent(); };
            // Enter and Escape go to these buttons, and their handlers only raise events.
            AcceptButton = btnOpen;
            CancelButton = btnCancel;

            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOpen);
            // The list is added before the bottom panel so that docking places the buttons first
            // and lets the list fill the rest. In the other order the list would cover the
            // buttons.
            Controls.Add(m_list);
            Controls.Add(buttons);
        }

        void btnOpen_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one row is selected, and its Text is the first
            // column, the name.
            if (m_list.SelectedItems.Count == 0)
                SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.NO_SAVED_RESULTS_FOUND, Choice.OK, IconType.Information);
            else if (OpenResultClickEvent != null)
                OpenResultClickEvent(m_list.SelectedItems[0].Text);
        }
    }
}
