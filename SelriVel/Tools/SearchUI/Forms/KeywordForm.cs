/*
 * Collects search keywords in a modal dialog: a multiline box for typed keywords and a path box
 * for a CSV file, which the browse button can fill. OK copies both boxes, trimmed, into the public
 * properties before the dialog closes. Cancel or Escape closes it without touching them. The
 * controls sit in a three-by-three table: keywords on top, the CSV path with its browse button
 * below, and the buttons on the last row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Asks keywords to search: typed, one per line (KeywordList), and/or a CSV file of keywords
    /// (CSVFileName). Both stay null unless OK is pressed.
    /// </summary>
    public class KeywordForm : Form
    {
        /// <summary>
        /// Once OK has been pressed, a box left blank gives an empty string rather than null, so
        /// callers must check for both.
        /// </summary>
        public string CSVFileName { get; private set; }
        public string KeywordList { get; private set; }

        readonly TextBox m_txtKeywords = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };
        readonly TextBox m_txtCSV = new TextBox { Dock = DockStyle.Fill };

        public KeywordForm()
        {
            Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_ADD_KEYWORD");
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 260);

            Button btnBrowse = new Button { Text = "...", AutoSize = true };
            btnBrowse.Click += (s, e) =>
            {
                // The path box changes only when the file dialog returns OK. A path typed by hand
                // is kept as typed, and nothing here checks that the file exists.
                using (OpenFileDialog dialog = new OpenFileDialog { Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*" })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        m_txtCSV.Text = dialog.FileName;
            };
            // The button's DialogResult makes the modal form close with OK, and the Click handler
            // below still fills the properties.
            Button btnOk = new Button { Text = "OK", AutoSize = true, DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };
            // The boxes are read only at this moment, so the properties hold whatever the boxes
            // show when OK is pressed.
            btnOk.Click += (s, e) =>
            {
                CSVFileName = m_txtCSV.Text.Trim();
                KeywordList = m_txtKeywords.Text.Trim();
            };
            // Escape triggers Cancel, which closes with DialogResult.Cancel and leaves both
            // properties unset.
            CancelButton = btnCancel;

            // With right-to-left flow, Cancel, added first, ends up rightmost and OK sits to its
            // left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);

            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 3, Padding = new Padding(8) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.Controls.Add(new Label { Text = "Keywords:", AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top }, 0, 0);
            layout.Controls.Add(m_txtKeywords, 1, 0);
            // Spanning columns 1 and 2 makes the keyword box as wide as the CSV box and the browse
            // button together.
            layout.SetColumnSpan(m_txtKeywords, 2);
            layout.Controls.Add(new Label { Text = "CSV file:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            layout.Controls.Add(m_txtCSV, 1, 1);
            layout.Controls.Add(btnBrowse, 2, 1);
            layout.Controls.Add(buttons, 0, 2);
            layout.SetColumnSpan(buttons, 3);
            Controls.Add(layout);
        }
    }
}
