/*
 * Shows a code-built dialog that asks for a name and a note under which the current results are
 * saved. A two-column table holds the labels, the text boxes and a right-aligned button row. OK
 * checks the trimmed name against the existing names and either shows a warning or raises
 * OkButtonClickEvent. Neither button closes the form itself, so closing is left to the
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SysFramework.Tools;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Asks the name and note under which the current results are saved. OK raises
    /// OkButtonClickEvent only for a name that is not empty and not among the existing names.
    /// </summary>
    public class AcceptSearchResultName : Form
    {
        /// <summary>
        /// Receives the trimmed name and the note exactly as typed.
        /// </summary>
        public delegate void OnOkClick(string name, string note);
        public delegate void OnCancelClick();

        public event OnOkClick OkButtonClickEvent;
        public event OnCancelClick CancelButtonClickEvent;

        /// <summary>
        /// A null list is replaced by an empty one. List.Contains compares exactly and
        /// case-sensitively, so "Q1" blocks "Q1" but allows "q1".
        /// </summary>
        readonly List<string> m_existingNames;
        readonly TextBox m_txtName = new TextBox { Dock = DockStyle.Fill };
        readonly TextBox m_txtNote = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };

        public AcceptSearchResultName(List<string> existingNames)
        {
            m_existingNames = existingNames ?? new List<string>();

            Text = MessageClass.PRODUCT_NAME;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(380, 180);

            Button btnOk = new Button { Text = "OK", AutoSize = true };
            Button btnCancel = new Button { Text = "Cancel", AutoSize = true };
            btnOk.Click += btnOk_Click;
            // Only raises the event; nothing happens when no handler is attached.
            btnCancel.Click += (s, e) => { if (CancelButtonClickEvent != null) CancelButtonClickEvent(); };
            // Enter runs the same validation as clicking OK, and Escape clicks Cancel.
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            // A right-to-left flow puts the first added control (Cancel) rightmost, with OK to its
            // left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);

            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3, Padding = new Padding(8) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // The middle row takes all spare height, so only the multiline note box grows.
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.Controls.Add(new Label { Text = "Name:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            layout.Controls.Add(m_txtName, 1, 0);
            layout.Controls.Add(new Label { Text = "Note:", AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top }, 0, 1);
            layout.Controls.Add(m_txtNote, 1, 1);
            layout.Controls.Add(buttons, 0, 2);
            // Spanning both columns lets the right-to-left flow push the buttons to the dialog's
            // right edge.
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);
        }

        void btnOk_Click(object sender, EventArgs e)
        {
            // Trimming makes " Q1 " a duplicate of "Q1" and makes a blank name count as empty.
            string name = m_txtName.Text.Trim();
            if (name.Length == 0)
                SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.ENTER_RESULT_NAME, Choice.OK, IconType.Warning);
            else if (m_existingNames.Contains(name))
                SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.DUPLICATE_RESULT_NAME, Choice.OK, IconType.Warning);
            else if (OkButtonClickEvent != null)
                OkButtonClickEvent(name, m_txtNote.Text);
        }
    }
}
