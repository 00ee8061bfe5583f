using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SelriVel.Tools.SearchUI;
using Xunit;

namespace SelriVel.SearchUI.Tests
{
    public class SearchUserControlTests
    {
        [Fact]
        public void Start_WiresTheControlToTheEngine_AndAGeneralSearchShowsTheMatchingMail()
        {
            string dir = Path.Combine(Path.GetTempPath(), "suc-" + Guid.NewGuid().ToString("N"));
            string mails = Path.Combine(dir, "mails"), storage = Path.Combine(dir, "storage");
            Directory.CreateDirectory(mails);
            Directory.CreateDirectory(storage);
            string[] subjects = { "Budget meeting", "Holiday plans" };
            for (int i = 0; i < subjects.Length; i++)
                File.WriteAllText(Path.Combine(mails, i + ".eml"), "From: a@example.com\r\nTo: b@example.com\r\nSubject: " + subjects[i] +
                    "\r\nDate: Mon, 1 Jan 2024 10:00:00 +0000\r\nMessage-ID: <" + i + "@example.com>\r\nContent-Type: text/plain\r\n\r\nAbout the " + subjects[i].ToLower() + ".\r\n");

            var store = new MailStore(mails, storage);
            store.IndexAll();
            SearchUserControl control = Program.CreateSearchControl(store, storage);
            int completed = 0;
            control.OnSearchCompleted += () => completed++;
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
                form.Show();
                Application.DoEvents();
                Field<TextBox>(control, "txtSearchString").Text = "budget";
                Field<Button>(control, "btnSearch").PerformClick();
                var watch = Stopwatch.StartNew();
                while ((completed == 0 || !control.CheckIfSearchResultsArePresent()) && watch.Elapsed < TimeSpan.FromSeconds(60))
                    Application.DoEvents();

                Assert.True(completed > 0, "the search did not complete");
                Assert.Equal(1, MessageClass.m_intFoundCount);
                Assert.True(control.CheckIfSearchResultsArePresent(), "no result tab");
            }
        }

        [Fact]
        public void Stop_StopsTheRunningSearch_AndCloseResultsClearsTabsAndInput()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                MailStore store;
                SearchUserControl control = Start(form, 3, out store);
                var gate = new System.Threading.ManualResetEventSlim();
                // Holds the search in the engine until Stop has been clicked.
                SearchUserControl.StartSearchEventHandler hold = (PrinoVex.ISearch.SearchParams sp, out PrinoVex.ISearch.SearchReturnTypeParams r) => { gate.Wait(); r = store.Engine.Search(sp); };
                control.OnSearchClick += hold;
                int completed = 0;
                control.OnSearchCompleted += () => completed++;
                Field<TextBox>(control, "txtSearchString").Text = "budget";
                Field<Button>(control, "btnSearch").PerformClick();
                Pump(() => Field<enumSearchState>(control, "m_searchState") == enumSearchState.Running);
                completed = 0;
                OnDialog(f => f.DialogResult = DialogResult.Yes);
                Field<ToolStripButton>(control, "btnStopSearch").PerformClick();
                gate.Set();
                Pump(() => completed >= 2); // the held search's end and the stop's
                Assert.False(control.CheckIfSearchResultsArePresent(), "the stopped search still shows its results");
                Assert.True(Field<Button>(control, "btnSearch").Enabled, "inputs stay locked after the stop");
                control.OnSearchClick -= hold;

                Search(control, "budget");
                Assert.True(control.CheckIfSearchResultsArePresent(), "no result tab");
                OnDialog(f => f.DialogResult = DialogResult.No); // "save the results first?"
                Field<ToolStripButton>(control, "btnCloseSearchResults").PerformClick();
                Pump(() => !control.CheckIfSearchResultsArePresent());
                Assert.False(control.CheckIfSearchResultsArePresent(), "the result tabs stay");
                Assert.Equal("", Field<TextBox>(control, "txtSearchString").Text);
            }
        }

        [Fact]
        public void LookForSettings_WithoutMail_TheSearchFindsNoMail()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                SearchUserControl control = Start(form, 3, out _);
                OnDialog(settings =>
                {
                    OnDialog(f => f.DialogResult = DialogResult.OK); // "settings saved"
                    Find<CheckBox>(settings, "Mail").Checked = false;
                    Find<Button>(settings, "Save").PerformClick();
                });
                Field<ToolStripButton>(control, "toolStripButtonSearchSettings").PerformClick();
                Search(control, "budget");
                Assert.Equal(0, MessageClass.m_intFoundCount);
            }
        }

        [Fact]
        public void CheckAllAndRowCheckBox_GetSelectedItemsCoversAllPages()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                SearchUserControl control = Start(form, 60, out _);
                Search(control, "budget");
                Assert.Equal(60, MessageClass.m_intFoundCount);
                control.checkAllItem.Checked = true;
                Assert.Equal(60, control.GetSelectedItems().Count);
                // A click on the first row's check box (the grid's first column) unchecks it.
                var grid = (Control)typeof(TreeListViewForResults).GetField("m_treeListView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Field<TabControl>(control, "CustomTabSearchResult").TabPages[0].Controls[0]);
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, grid.Font.Height + 12, 0) });
                Assert.Equal(59, control.GetSelectedItems().Count);
                control.checkAllItem.Checked = false;
                Assert.Empty(control.GetSelectedItems());
            }
        }

        [Fact]
        public void InitLocalizationStrings_RelabelsTheControlsFromTheResourceManager()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                SearchUserControl control = Start(form, 1, out _);
                var close = Field<ToolStripButton>(control, "btnCloseSearchResults");
                var stopItem = Field<ToolStripMenuItem>(control, "stopSearchToolStripMenuItem");
                close.Text = stopItem.Text = control.checkAllItem.Text = "";
                control.initLocalizationStrings("English", true);
                var library = new SYSLocalLibrary.ClassResourceManager();
                Assert.Equal(library.GetString("SEARCHUSERCONTROL_TOOLTIP_CLOSESEARCHRESULT", "English"), close.Text);
                Assert.Equal(library.GetString("CHECKBOX_SELECT_ALL", "English"), control.checkAllItem.Text);
                Assert.Equal(library.GetString("SEARCHUSERCONTROL_TOOLSTRIPMENUITEM_STOPSEARCH", "English"), stopItem.Text);
                Assert.NotEqual("", stopItem.Text);
            }
        }

        [Fact]
        public void SelectingAMailRow_ShowsItInThePreview_WithTheSearchTermMarked()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                SearchUserControl control = Start(form, 2, out _);
                Search(control, "budget");
                var grid = ((TreeListViewForResults)Field<TabControl>(control, "CustomTabSearchResult").TabPages["tabPageMail"].Controls[0]).m_treeListView;
                Pump(() => grid.Rows.Count == 2 && !grid.Rows[1].Bounds.IsEmpty);
                var row = grid.Rows[1];
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, row.Bounds.X + 100, row.Bounds.Y + 2, 0) });
                string subject = "Subject: " + row.Cells["Subject"].Value;
                var view = (RichTextBox)Field<Control>(control, "m_MailPreviewTabControl").Controls[0];
                Pump(() => view.Text.Contains(subject));
                Assert.Contains(subject, view.Text);
                view.Select(view.Text.IndexOf("budget"), 6);
                Assert.True(view.SelectionFont.Bold, "the search term is not marked");
            }
        }

        [Fact]
        public void AutoPreview_ShowsASnippetUnderEachMailRow_WithTheHitMarked()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                SearchUserControl control = Start(form, 2, out _);
                Search(control, "budget");
                var grid = ((TreeListViewForResults)Field<TabControl>(control, "CustomTabSearchResult").TabPages["tabPageMail"].Controls[0]).m_treeListView;
                var button = Field<ToolStripButton>(control, "toolStripButtonAutoPreview");
                button.PerformClick(); // off
                foreach (CG.Controls.Grid.Data.TreeListRow row in grid.Rows)
                    Assert.Equal(0, row.RowDetails.Height);
                button.PerformClick(); // on
                Assert.Equal(2, grid.Rows.Count);
                foreach (CG.Controls.Grid.Data.TreeListRow row in grid.Rows)
                {
                    Assert.True(row.RowDetails.Height > 0, "no snippet line");
                    Assert.Contains((Tokens[])row.RowDetails.Data["TokenArray"], t => t.IsHighlighted && t.value == "budget");
                }
            }
        }

        [Fact]
        public void AddKeywords_TheStartSearchesTheKeyword_AndLoadKeywordResultsShowsItsResults()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                SearchUserControl control = Start(form, 3, out _);
                Search(control, "2"); // one mail; the keyword's results then reuse this mail tab
                int done = 0;
                control.OnProcessKeywordComplete += () => done++;
                // The Add keywords dialog's OK raises this event with its CSV file name and keyword list.
                var handler = (Delegate)typeof(SearchUserControl).GetField("KeywordCSVNameAndKeywordList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
                handler.DynamicInvoke("", "budget");
                Pump(() => done > 0);
                var list = (TreeListViewForResults)Field<TabControl>(control, "CustomTabSearchResult").TabPages["tabPageMail"].Controls[0];
                Assert.Equal(3, list.m_treeListView.Rows.Count);
                Assert.Equal("3", list.Controls.Find("lblFoundCount", true)[0].Text);
                var view = (RichTextBox)Field<Control>(control, "m_MailPreviewTabControl").Controls[0];
                Pump(() => view.Text.Contains("About the budget"));
                view.Select(view.Text.IndexOf("About the budget") + 10, 6);
                Assert.True(view.SelectionFont.Bold, "the keyword is not marked in the preview");
            }
        }

        [Fact]
        public void LoadWordsFromFile_PutsTheFilesWordsInTheSearchInput_AndSearchesThem()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                SearchUserControl control = Start(form, 2, out _);
                string words = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
                File.WriteAllText(words, "budget\r\nmeeting\n");
                int completed = 0;
                control.OnSearchCompleted += () => completed++;
                OnDialog(d => { Find<ComboBox>(d, "").Text = words; Find<Button>(d, "Open").PerformClick(); });
                Field<Button>(control, "btnLoadWordsFromFile").PerformClick();
                Pump(() => completed > 0 && control.CheckIfSearchResultsArePresent());
                Assert.Equal("budget meeting", Field<TextBox>(control, "txtSearchString").Text);
                Assert.Equal(2, MessageClass.m_intFoundCount);
            }
        }

        // Indexes `count` generated mails ("Budget meeting i") and shows the control as the start wires it.
        static SearchUserControl Start(Form form, int count, out MailStore store)
        {
            string dir = Path.Combine(Path.GetTempPath(), "suc-" + Guid.NewGuid().ToString("N"));
            string mails = Path.Combine(dir, "mails"), storage = Path.Combine(dir, "storage");
            Directory.CreateDirectory(mails);
            Directory.CreateDirectory(storage);
            for (int i = 0; i < count; i++)
                File.WriteAllText(Path.Combine(mails, i + ".eml"), "From: a@example.com\r\nTo: b@example.com\r\nSubject: Budget meeting " + i +
                    "\r\nDate: Mon, 1 Jan 2024 10:00:00 +0000\r\nMessage-ID: <" + i + "@example.com>\r\nContent-Type: text/plain\r\n\r\nAbout the budget.\r\n");
            store = new MailStore(mails, storage);
            store.IndexAll();
            SearchUserControl control = Program.CreateSearchControl(store, storage);
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return control;
        }

        static void Search(SearchUserControl control, string text)
        {
            int completed = 0;
            bool started = false;
            SearchUserControl.SearchProcessStarted start = () => started = true;
            SearchUserControl.SearchProcessCompleted done = () => { if (started) completed++; };
            control.OnSearchStarted += start;
            control.OnSearchCompleted += done;
            Field<TextBox>(control, "txtSearchString").Text = text;
            Field<Button>(control, "btnSearch").PerformClick();
            // The result tab comes a moment after the completion.
            Pump(() => completed > 0 && (MessageClass.m_intFoundCount == 0 || control.CheckIfSearchResultsArePresent()));
            control.OnSearchStarted -= start;
            control.OnSearchCompleted -= done;
            Assert.True(completed > 0, "the search did not complete");
        }

        static void Pump(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(60))
                Application.DoEvents();
        }

        // Runs act on the next modal dialog (message box or ShowDialog form) once it is open.
        static void OnDialog(Action<Form> act)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = null;
                foreach (Form f in Application.OpenForms)
                    if (f.Modal && f.Visible)
                        dialog = f;
                if (dialog == null)
                    return;
                timer.Dispose();
                act(dialog);
            };
            timer.Start();
        }

        static T Find<T>(Control parent, string text) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T && c.Text == text)
                    return (T)c;
                T inner = Find<T>(c, text);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        static T Field<T>(SearchUserControl control, string name)
        {
            return (T)typeof(SearchUserControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(control);
        }
    }
}
