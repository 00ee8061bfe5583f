/*
 * xUnit tests that drive a SearchUserControl inside a real WinForms form, as a user would. Each
 * test writes generated .eml files into a fresh temp folder, indexes them with MailStore and
 * builds the control through Program.CreateSearchControl. It then sets private fields and clicks
 * buttons, pumping the message loop until a condition holds. Private members are reached by
 * reflection through Field. Modal dialogs are answered by OnDialog, which must be armed before the
 * click that opens the dialog, because that click does not return until the dialog closes. Hit
 * counts are read from the static MessageClass.m_intFoundCount only after a search has completed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
            // The GUID in "N" format (32 hex digits, no dashes) gives each run its own folder, so
            // an index from an earlier run is never picked up.
            string dir = Path.Combine(Path.GetTempPath(), "suc-" + Guid.NewGuid().ToString("N"));
            string mails = Path.Combine(dir, "mails"), storage = Path.Combine(dir, "storage");
            Directory.CreateDirectory(mails);
            Directory.CreateDirectory(storage);
            // Only the first subject contains "budget", in both its subject and its lower-cased
            // body text, so a search for "budget" should match exactly one of the two mails.
            string[] subjects = { "Budget meeting", "Holiday plans" };
            for (int i = 0; i < subjects.Length; i++)
                File.WriteAllText(Path.Combine(mails, i + ".eml"), "From: a@example.com\r\nTo: b@example.com\r\nSubject: " + subjects[i] +
                    "\r\nDate: Mon, 1 Jan 2024 10:00:00 +0000\r\nMessage-ID: <" + i + "@example.com>\r\nContent-Type: text/plain\r\n\r\nAbout the " + subjects[i].ToLower() + ".\r\n");

            var store = new MailStore(mails, storage);
            store.IndexAll();
            SearchUserControl control = Program.CreateSearchControl(store, storage);
            // Counts OnSearchCompleted raises; the wait loop below also needs the result tab,
            // because completion alone does not mean the tab is there yet.
            int completed = 0;
            control.OnSearchCompleted += () => completed++;
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
                // Showing the form and pumping once lets the control create its handles and lay
                // out before its text box is filled and its button clicked.
                form.Show();
                Application.DoEvents();
                Field<TextBox>(control, "txtSearchString").Text = "budget";
                Field<Button>(control, "btnSearch").PerformClick();
                var watch = Stopwatch.StartNew();
                // Stops as soon as the search has completed and a result tab exists, or after 60
                // seconds; the asserts below then report which of the two was missing.
                while ((completed == 0 || !control.CheckIfSearchResultsArePresent()) && watch.Elapsed < TimeSpan.FromSeconds(60))
                    Application.DoEvents();

                Assert.True(completed > 0, "the search did not complete");
                // 1 is the "Budget meeting" mail; the "Holiday plans" mail contains no "budget".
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
                // The event starts unset, so hold blocks the search inside gate.Wait until
                // gate.Set runs after the stop click.
                var gate = new System.Threading.ManualResetEventSlim();
                // Holds the search in the engine until Stop has been clicked.
                SearchUserControl.StartSearchEventHandler hold = (PrinoVex.ISearch.SearchParams sp, out PrinoVex.ISearch.SearchReturnTypeParams r) => { gate.Wait(); r = store.Engine.Search(sp); };
                // Added to OnSearchClick so the engine call goes through hold; r is only assigned
                // once the gate opens.
                control.OnSearchClick += hold;
                int completed = 0;
                control.OnSearchCompleted += () => completed++;
                Field<TextBox>(control, "txtSearchString").Text = "budget";
                Field<Button>(control, "btnSearch").PerformClick();
                // Reads the private m_searchState by reflection; Running means the search has
                // reached hold and is blocked there.
                Pump(() => Field<enumSearchState>(control, "m_searchState") == enumSearchState.Running);
                // Discards any completion raised while the search was starting, so the wait below
                // counts only completions after the stop.
                completed = 0;
                // Armed before the click because the stop asks for confirmation in a modal box;
                // Yes confirms, and PerformClick would not return without an answer.
                OnDialog(f => f.DialogResult = DialogResult.Yes);
                Field<ToolStripButton>(control, "btnStopSearch").PerformClick();
                // Opened only after the stop click, so the held search ends after the stop was
                // requested, which is the case under test.
                gate.Set();
                Pump(() => completed >= 2); // the held search's end and the stop's
                Assert.False(control.CheckIfSearchResultsArePresent(), "the stopped search still shows its results");
                Assert.True(Field<Button>(control, "btnSearch").Enabled, "inputs stay locked after the stop");
                // Unhooks hold so the searches later in this test run without it.
                control.OnSearchClick -= hold;

                Search(control, "budget");
                Assert.True(control.CheckIfSearchResultsArePresent(), "no result tab");
                OnDialog(f => f.DialogResult = DialogResult.No); // "save the results first?"
                Field<ToolStripButton>(control, "btnCloseSearchResults").PerformClick();
                Pump(() => !control.CheckIfSearchResultsArePresent());
                Assert.False(control.CheckIfSearchResultsArePresent(), "the result tabs stay");
                // Closing the results also empties the search text box, not only the result tabs.
                Assert.Equal("", Field<TextBox>(control, "txtSearchString").Text);
            }
        }

        [Fact]
        public void LookForSettings_WithoutMail_TheSearchFindsNoMail()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                SearchUserControl control = Start(form, 3, out _);
                // The outer handler acts on the settings form. It arms a second OnDialog before
                // clicking Save, because Save opens a modal message box and PerformClick would
                // block until that box is answered.
                OnDialog(settings =>
                {
                    OnDialog(f => f.DialogResult = DialogResult.OK); // "settings saved"
                    // Find matches on the control's Text, so this is the check box labelled
                    // "Mail", wherever it sits in the settings form.
                    Find<CheckBox>(settings, "Mail").Checked = false;
                    Find<Button>(settings, "Save").PerformClick();
                });
                // Opens the settings form modally; the click returns only after the handlers above
                // have saved and closed it.
                Field<ToolStripButton>(control, "toolStripButtonSearchSettings").PerformClick();
                Search(control, "budget");
                // All three mails contain "budget", so 0 shows the saved setting kept mail out of
                // the search.
                Assert.Equal(0, MessageClass.m_intFoundCount);
            }
        }

        [Fact]
        public void CheckAllAndRowCheckBox_GetSelectedItemsCoversAllPages()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                MailStore store;
                // 252 mails: subjects 0 to 249, then 250 and 251 repeat subjects 0 and 1 because
                // Start uses i % 250.
                SearchUserControl control = Start(form, 252, out store);
                Search(control, "budget");
                Assert.Equal(252, MessageClass.m_intFoundCount);
                control.checkAllItem.Checked = true;
                // All 252 are selected, though the pages read below hold 100 items each (starts 1,
                // 101, 201).
                Assert.Equal(252, control.GetSelectedItems().Count);
                // A click on the first row's check box (the grid's first column) unchecks it.
                var list = (TreeListViewForResults)Field<TabControl>(control, "CustomTabSearchResult").TabPages[0].Controls[0];
                // m_treeListView is private in TreeListViewForResults, so it is read by reflection
                // to get the grid that takes the mouse events.
                var grid = (Control)typeof(TreeListViewForResults).GetField("m_treeListView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
                // The protected OnMouseDown is invoked directly with a left click at x = 5, y =
                // font height + 12, a point the test takes to lie in the first row's check box,
                // just under the header.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, grid.Font.Height + 12, 0) });
                // 252 minus the one unchecked row.
                Assert.Equal(251, control.GetSelectedItems().Count);
                control.checkAllItem.Checked = false;
                Assert.Empty(control.GetSelectedItems());
                // Remove duplicates (mails 250, 251 repeat 0, 1), then select all: each item once.
                Pump(() => list.m_btnRemoveDuplicates.Enabled);
                list.m_btnRemoveDuplicates.PerformClick();
                var rows = (SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem)list.m_DataTableWithPaging;
                // Waits until the removal has cut the count from 252 to 250 and the row source is
                // no longer busy.
                Pump(() => rows.TotalItemsFoundCount == 250 && !rows.IsInProcess);
                control.checkAllItem.Checked = true;
                var selected = control.GetSelectedItems();
                Assert.Equal(250, selected.Count);
                // Distinct uses the items' own equality, so 250 means no item was returned twice
                // across the pages.
                Assert.Equal(250, selected.Cast<object>().Distinct().Count());

                // The engine's own duplicate removal holds on the later pages too: 250.eml and
                // 251.eml repeat 0.eml and 1.eml.
                PrinoVex.ISearch.SearchReturnTypeParams mails = null;
                // Forces the engine's own duplicate removal and keeps the MAIL result so its later
                // pages can be fetched below.
                SearchUserControl.StartSearchEventHandler unique = (PrinoVex.ISearch.SearchParams sp, out PrinoVex.ISearch.SearchReturnTypeParams r) =>
                {
                    sp.RemoveDuplicateResults = true;
                    r = store.Engine.Search(sp);
                    // Only the call for MAIL items is kept; a call for any other item type leaves
                    // mails unchanged.
                    if (sp.itemType == PrinoVex.ISearch.ISearch.MessagingItemType.MAIL) mails = r;
                };
                control.OnSearchClick += unique;
                // Results from the earlier search are still shown, so the control asks to save
                // them first; No discards them.
                OnDialog(f => f.DialogResult = DialogResult.No); // "save the results first?"
                Search(control, "budget");
                control.OnSearchClick -= unique;
                var found = mails.Results.ToList();
                // Fetches the pages starting at 101 and 201, adding to the first page already held
                // in mails.Results.
                for (int start = 101; start <= 201; start += 100)
                    found.AddRange(store.Engine.GetResult(new PrinoVex.ISearch.GetResultsParams { itemType = PrinoVex.ISearch.ISearch.MessagingItemType.MAIL, StartCount = start, ConsiderPaging = true }));
                // File names map through % 250, so 250.eml maps to 0 and 251.eml to 1. 250
                // distinct keys with 250 items in all means one mail of each repeated pair was
                // dropped and no other mail was lost.
                Assert.Equal(250, found.Select(r => int.Parse(Path.GetFileNameWithoutExtension(r.FilePath)) % 250).Distinct().Count());
                Assert.Equal(250, found.Count);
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
                // Blanks the three texts so the asserts below prove initLocalizationStrings wrote
                // them, rather than the designer defaults.
                close.Text = stopItem.Text = control.checkAllItem.Text = "";
                control.initLocalizationStrings("English", true);
                // A separate ClassResourceManager supplies the expected strings for the same keys
                // and language.
                var library = new SYSLocalLibrary.ClassResourceManager();
                Assert.Equal(library.GetString("SEARCHUSERCONTROL_TOOLTIP_CLOSESEARCHRESULT", "English"), close.Text);
                Assert.Equal(library.GetString("CHECKBOX_SELECT_ALL", "English"), control.checkAllItem.Text);
                Assert.Equal(library.GetString("SEARCHUSERCONTROL_TOOLSTRIPMENUITEM_STOPSEARCH", "English"), stopItem.Text);
                // Guards against the localized string and the label both being empty, which would
                // also pass the equality above.
                Assert.NotEqual("", stopItem.Text);
            }
        }

        [Theory, InlineData(false), InlineData(true)]
        public void SelectingAMailRow_ShowsItInThePreview_WithTheSearchTermMarked(bool advance)
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                SearchUserControl control = Start(form, 2, out _);
                // The advanced-search criteria are filled in both cases; only with advance set
                // does the advanced tab's own button run them.
                var tab = Field<SelriVel.Tools.SearchUI.UserControls.AdvanceSearch>(control, "AdvanceSearchUserControl");
                // The first criteria row's controls are named with the suffix _1.
                Control criteria = tab.flowLayoutPnl_AdvanceSearch.Controls["pnl_CriteriaPanel_1"];
                var field = (ComboBox)criteria.Controls["comboBox_SearchFields_1"];
                field.SelectedItem = field.Items.Cast<SelriVel.Tools.SearchUI.Classes.ComboBoxItem>().First(i => i.ItemName == "Body");
                criteria.Controls["txt_Val_1"].Text = "budget";
                // With advance, the general text stays empty and the advanced tab's btnSearch,
                // found by a recursive name search, runs the Body criterion. Otherwise the general
                // search runs "budget".
                Search(control, advance ? "" : "budget", advance ? tab.Controls.Find("btnSearch", true)[0] : null);
                var grid = ((TreeListViewForResults)Field<TabControl>(control, "CustomTabSearchResult").TabPages["tabPageMail"].Controls[0]).m_treeListView;
                // Both mails match; row 1 must also have been laid out, because the click below is
                // placed from its Bounds.
                Pump(() => grid.Rows.Count == 2 && !grid.Rows[1].Bounds.IsEmpty);
                var row = grid.Rows[1];
                // A left click 100 px right of and 2 px below row 1's top-left corner, inside the
                // row.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, row.Bounds.X + 100, row.Bounds.Y + 2, 0) });
                // The preview is expected to show a "Subject: " line with the clicked row's
                // subject, which tells it apart from the other mail.
                string subject = "Subject: " + row.Cells["Subject"].Value;
                var view = (RichTextBox)Field<Control>(control, "m_MailPreviewTabControl").Controls[0];
                Pump(() => view.Text.Contains(subject));
                Assert.Contains(subject, view.Text);
                // IndexOf is case-sensitive, so this finds the lower-case "budget" of the body,
                // not the "Budget" of the subject.
                view.Select(view.Text.IndexOf("budget"), 6);
                // The hit is marked by a bold font in the rich text box.
                Assert.True(view.SelectionFont.Bold, "the search term is not marked");
            }
        }

        [Fact]
        public void ProximitySearch_DoesNotRunFromOneValueIntoTheNext()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                SearchUserControl control = Start(form, 1, out _); // subject "Budget meeting 0", to b@example.com, body "About the budget."
                var tab = Field<SelriVel.Tools.SearchUI.UserControls.ProximitySearch>(control, "proximitySearch1");
                // Sets the words and distance, dismisses the save prompt when earlier results are
                // still shown, runs the proximity tab's search and returns the hit count.
                Func<string, int, int> found = (words, distance) =>
                {
                    tab.textBox_ProximityGlobalSearch.Text = words;
                    tab.numericUpDown_Distance.Value = distance;
                    if (control.CheckIfSearchResultsArePresent())
                        OnDialog(f => f.DialogResult = DialogResult.No); // "save the results first?"
                    Search(control, "", tab.Controls.Find("btnSearch", true)[0]);
                    return MessageClass.m_intFoundCount;
                };
                // In the body "About the budget." the two words have one word between them, so
                // distance 1 reaches.
                Assert.Equal(1, found("about budget", 1));
                // "meeting" ends the subject value and "about" starts the body; 0 hits means the
                // distance is not counted across the end of one value into the next.
                Assert.Equal(0, found("meeting about", 1));
                // The To address and the body are separate values too, so even distance 0 must not
                // join them.
                Assert.Equal(0, found("b@example.com about", 0));
            }
        }

        [Fact]
        public void PreDefinedSearch_FindsTheTemplateInsideAnAttachment()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                MailStore store;
                SearchUserControl control = Start(form, 1, out store);
                // Writes a second mail next to the first indexed file. Its multipart body has a
                // plain-text part and a contacts.txt attachment, and the template is expected to
                // match in that attachment.
                File.WriteAllText(Path.Combine(Path.GetDirectoryName(store.IndexedFiles[0]), "list.eml"), "From: a@example.com\r\nSubject: List\r\nContent-Type: multipart/mixed; boundary=b\r\n\r\n--b\r\n" +
                    "Content-Type: text/plain\r\n\r\nSee the list.\r\n--b\r\nContent-Type: text/plain\r\nContent-Disposition: attachment; filename=contacts.txt\r\n\r\nBob 303-555-0142\r\n--b--\r\n");
                // Indexes again so the mail added after the first indexing is searchable.
                store.IndexAll();
                var tab = Field<SelriVel.Tools.SearchUI.UserControls.PreDefinedSearch>(control, "PreDefinedSearchUserControl");
                tab.comboBox_Category.SelectedItem = tab.comboBox_Category.Items.Cast<SelriVel.Tools.SearchUI.Classes.ComboBoxItem>().First(i => i.ItemName == "Contact Details");
                tab.comboBox_ExpressionTemplate.SelectedItem = tab.comboBox_ExpressionTemplate.Items.Cast<SelriVel.Tools.SearchUI.Classes.ComboBoxItem>().First(i => i.ItemName == "Phone Number");
                Search(control, "", tab.Controls.Find("btnSearch", true)[0]);
                // 1 hit, reported under the attachment tab checked next.
                Assert.Equal(1, MessageClass.m_intFoundCount);
                Assert.NotNull(Field<TabControl>(control, "CustomTabSearchResult").TabPages["tabPageAttachment"]);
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
                // The test takes auto preview as on at this point, so this click turns it off and
                // every row's detail height drops to 0.
                button.PerformClick(); // off
                foreach (CG.Controls.Grid.Data.TreeListRow row in grid.Rows)
                    Assert.Equal(0, row.RowDetails.Height);
                button.PerformClick(); // on
                // Turning the preview back on keeps the same two rows.
                Assert.Equal(2, grid.Rows.Count);
                foreach (CG.Controls.Grid.Data.TreeListRow row in grid.Rows)
                {
                    Assert.True(row.RowDetails.Height > 0, "no snippet line");
                    // Each snippet's TokenArray must hold a highlighted token whose value is
                    // exactly "budget".
                    Assert.Contains((Tokens[])row.RowDetails.Data["TokenArray"], t => t.IsHighlighted && t.value == "budget");
                }
            }
        }

        [Fact]
        public void AddKeywords_TheStartSearchesEveryKeyword_AndLoadKeywordResultsShowsAllTheirResults()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                SearchUserControl control = Start(form, 3, out _);
                Search(control, "2"); // one mail; the keyword's results then reuse this mail tab
                int done = 0;
                // Counts completions of keyword processing; the wait below depends on it.
                control.OnProcessKeywordComplete += () => done++;
                // The Add keywords dialog's OK raises this event with its CSV file name and keyword list.
                var handler = (Delegate)typeof(SearchUserControl).GetField("KeywordCSVNameAndKeywordList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
                // A new GUID name, so the path does not exist until the file is written further
                // down.
                string csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv"), told = null;
                // Records the dialog's title bar text; the asserts expect
                // MessageClass.PRODUCT_NAME there.
                OnDialog(d => { told = d.Text; d.DialogResult = DialogResult.OK; });
                handler.DynamicInvoke(csv, "0"); // no such file: told, and the program goes on
                Pump(() => told != null);
                Assert.Equal(MessageClass.PRODUCT_NAME, told);
                told = null;
                OnDialog(d => { told = d.Text; d.DialogResult = DialogResult.OK; });
                // The temp folder path exists but is not a file, and it must produce the same
                // message box.
                handler.DynamicInvoke(Path.GetTempPath(), "0"); // a folder: told the same way
                Pump(() => told != null);
                Assert.Equal(MessageClass.PRODUCT_NAME, told);
                // The file now exists with one line, "2".
                File.WriteAllText(csv, "2\r\n");
                // Keywords "0" and "1" hit "Budget meeting 0" and "Budget meeting 1"; with mail 2
                // already in the tab, that makes 3 rows.
                handler.DynamicInvoke(csv, "0, 1"); // each keyword hits one mail
                Pump(() => done > 0);
                var list = (TreeListViewForResults)Field<TabControl>(control, "CustomTabSearchResult").TabPages["tabPageMail"].Controls[0];
                Assert.Equal(3, list.m_treeListView.Rows.Count);
                // The found-count label shows the same total of 3.
                Assert.Equal("3", list.Controls.Find("lblFoundCount", true)[0].Text);
                var view = (RichTextBox)Field<Control>(control, "m_MailPreviewTabControl").Controls[0];
                Pump(() => view.Text.Contains("About the budget"));
                // "Subject: " is 9 characters and "Budget meeting " is 15, so +24 selects the one
                // character after them, the keyword digit.
                view.Select(view.Text.IndexOf("Subject: Budget meeting ") + 24, 1);
                Assert.True(view.SelectionFont.Bold, "the keyword is not marked in the preview");
            }
        }

        [Fact]
        public void ExportSelected_WritesTheCheckedMailsAndAttachments_WithoutOverwritingASharedName()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                string target = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(target);
                MailStore store;
                // Each mail carries one attachment, and both attachments are named notes.txt, so
                // the export must resolve the name clash.
                SearchUserControl control = Start(form, 2, out store, text: i => "From: a@example.com\r\nSubject: Budget " + i + "\r\nMIME-Version: 1.0\r\n" +
                    "Content-Type: multipart/mixed; boundary=b\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\nAbout the budget.\r\n--b\r\n" +
                    "Content-Type: text/plain\r\nContent-Disposition: attachment; filename=notes.txt\r\n\r\nbudget notes " + i + "\r\n--b--\r\n"); // both attachments are notes.txt
                Search(control, "budget");
                control.checkAllItem.Checked = true;
                // 4 = two mails plus their two attachments, all checked by checkAllItem.
                Assert.Equal(4, Program.ExportItems(store, control.GetSelectedItems(), target));
                foreach (string mail in store.IndexedFiles)
                    Assert.Equal(File.ReadAllBytes(mail), File.ReadAllBytes(Path.Combine(target, Path.GetFileName(mail))));
                // Which attachment gets the "(1)" name is left open; the texts are sorted, so the
                // test only requires that neither copy was overwritten.
                Assert.Equal(new[] { "budget notes 0", "budget notes 1" },
                    new[] { "notes.txt", "notes(1).txt" }.Select(f => File.ReadAllText(Path.Combine(target, f)).Trim()).OrderBy(t => t));
            }
        }

        [Fact]
        public void LoadWordsFromFile_PutsTheFilesWordsInTheSearchInput_AndSearchesThem()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                SearchUserControl control = Start(form, 2, out _);
                string words = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
                // Two lines, one ending in CRLF and one in LF, so both line endings must be split.
                File.WriteAllText(words, "budget\r\nmeeting\n");
                int completed = 0;
                control.OnSearchCompleted += () => completed++;
                // Types the file's path into the dialog's combo box with empty text and clicks its
                // Open button.
                OnDialog(d => { Find<ComboBox>(d, "").Text = words; Find<Button>(d, "Open").PerformClick(); });
                Field<Button>(control, "btnLoadWordsFromFile").PerformClick();
                Pump(() => completed > 0 && control.CheckIfSearchResultsArePresent());
                // The file's words are joined with a single space, whatever the line ending.
                Assert.Equal("budget meeting", Field<TextBox>(control, "txtSearchString").Text);
                // Both generated subjects contain "budget" and "meeting", so both mails match.
                Assert.Equal(2, MessageClass.m_intFoundCount);
            }
        }

        [Fact]
        public void CalendarSubjectRow_FindsTheMeeting()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                // The meeting argument adds meeting.eml, a text/calendar item with the same
                // subject.
                SearchUserControl control = Start(form, 2, out _, "Project kickoff");
                // The CALENDAR submenu of the filter control's Add Criteria drop-down adds
                // calendar filter rows; its Subject item adds one.
                var calendar = (ToolStripMenuItem)Field<FiltersUserControl>(control, "m_filterUserControl").BtnAddCriteria.DropDownItems["CALENDAR"];
                calendar.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "Subject").PerformClick();
                Control rows = control.Controls.Find("flowLayoutPanelFilters", true)[0];
                // The newly added filter row is the last control in flowLayoutPanelFilters; its
                // SearchWord box takes the value.
                rows.Controls[rows.Controls.Count - 1].Controls["SearchWord"].Text = "kickoff";
                // Empty general text, so only the filter row decides the result.
                Search(control, "");
                Assert.Equal(1, MessageClass.m_intFoundCount);
                // The hit is shown under the appointment tab, not the mail tab.
                Assert.NotNull(Field<TabControl>(control, "CustomTabSearchResult").TabPages["tabPageAppointmentItem"]);
            }
        }

        [Fact]
        public void AttachmentRowWithAMailRow_KeepsEveryAttachmentWhoseMailMatches()
        {
            using (var form = new Form { Width = 1200, Height = 800 })
            {
                // 120 mails, each with one attachment; the subject repeats "budget" i % 7 times, so the
                // mails rank in another order than the attachments.
                SearchUserControl control = Start(form, 120, out _, null, i => "From: a@example.com\r\nSubject: Budget " + string.Concat(Enumerable.Repeat("budget ", i % 7)) +
                    "\r\nMessage-ID: <" + i + "@example.com>\r\nContent-Type: multipart/mixed; boundary=b\r\n\r\n--b\r\nContent-Type: text/plain\r\n\r\nHello\r\n--b\r\n" +
                    "Content-Type: text/plain\r\nContent-Disposition: attachment; filename=notes" + i + ".txt\r\n\r\nNotes\r\n--b--\r\n");
                // One MAIL row and one ATTACHMENT row are added through the same drop-down, each
                // filled in as soon as it is added.
                var add = Field<FiltersUserControl>(control, "m_filterUserControl").BtnAddCriteria;
                Control rows = control.Controls.Find("flowLayoutPanelFilters", true)[0];
                foreach (var row in new[] { new[] { "MAIL", "Subject", "budget" }, new[] { "ATTACHMENT", "Extension", "txt" } })
                {
                    ((ToolStripMenuItem)add.DropDownItems[row[0]]).DropDownItems[row[1]].PerformClick();
                    rows.Controls[rows.Controls.Count - 1].Controls["SearchWord"].Text = row[2];
                }
                // Empty general text, so the two filter rows alone decide the result.
                Search(control, "");
                // The first page of attachments (100), none dropped for a mail beyond the first page of mails.
                Assert.Equal(100, MessageClass.m_intFoundCount);
            }
        }

        // Indexes `count` generated mails ("Budget meeting i", from 250 on repeating 0, 1, ...; or text(i) when given), and a
        // meeting request when given, and shows the control as the start wires it.
        static SearchUserControl Start(Form form, int count, out MailStore store, string meeting = null, Func<int, string> text = null)
        {
            // Same layout as the first test: a unique temp folder with mails and storage
            // subfolders.
            string dir = Path.Combine(Path.GetTempPath(), "suc-" + Guid.NewGuid().ToString("N"));
            string mails = Path.Combine(dir, "mails"), storage = Path.Combine(dir, "storage");
            Directory.CreateDirectory(mails);
            Directory.CreateDirectory(storage);
            // Message-ID uses i, not i % 250, so mails 250 and 251 are separate messages that only
            // repeat subjects 0 and 1.
            for (int i = 0; i < count; i++)
                File.WriteAllText(Path.Combine(mails, i + ".eml"), text != null ? text(i) : "From: a@example.com\r\nTo: b@example.com\r\nSubject: Budget meeting " + i % 250 +
                    "\r\nDate: Mon, 1 Jan 2024 10:00:00 +0000\r\nMessage-ID: <" + i + "@example.com>\r\nContent-Type: text/plain\r\n\r\nAbout the budget.\r\n");
            if (meeting != null)
                File.WriteAllText(Path.Combine(mails, "meeting.eml"), "From: a@example.com\r\nSubject: " + meeting + "\r\nContent-Type: text/calendar\r\n\r\n" +
                    "BEGIN:VCALENDAR\r\nBEGIN:VEVENT\r\nSUMMARY:" + meeting + "\r\nDTSTART:20240102T100000Z\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n");
            store = new MailStore(mails, storage);
            store.IndexAll();
            // Same wiring as the first test, then filled into the form and shown before the
            // control is returned.
            SearchUserControl control = Program.CreateSearchControl(store, storage);
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return control;
        }

        /// <summary>
        /// Runs one search and waits for it. It counts only completions raised after
        /// OnSearchStarted, and then for the result tab unless the search found nothing.
        /// </summary>
        static void Search(SearchUserControl control, string text, Control button = null)
        {
            int completed = 0;
            bool started = false;
            // A completion that fires before this search has started is not counted, so a late
            // event from an earlier search cannot end the wait.
            SearchUserControl.SearchProcessStarted start = () => started = true;
            SearchUserControl.SearchProcessCompleted done = () => { if (started) completed++; };
            control.OnSearchStarted += start;
            control.OnSearchCompleted += done;
            Field<TextBox>(control, "txtSearchString").Text = text;
            // The protected OnClick raises Click directly. Button.PerformClick does nothing when
            // the button can't be selected, as with a button on a tab page that isn't showing,
            // like a search tab's own button.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button ?? Field<Button>(control, "btnSearch"), new object[] { EventArgs.Empty });
            // The result tab comes a moment after the completion.
            Pump(() => completed > 0 && (MessageClass.m_intFoundCount == 0 || control.CheckIfSearchResultsArePresent()));
            // Unhooked so a later search does not raise events into this call's counters.
            control.OnSearchStarted -= start;
            control.OnSearchCompleted -= done;
            // Reached also when the 60-second wait ran out; this assert turns a timeout into a
            // failure.
            Assert.True(completed > 0, "the search did not complete");
        }

        /// <summary>
        /// Pumps messages until done returns true or 60 seconds pass; it returns quietly on
        /// timeout, so callers assert afterwards.
        /// </summary>
        static void Pump(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(60))
                Application.DoEvents();
        }

        // Runs act on the next modal dialog (message box or ShowDialog form) once it is open.
        static void OnDialog(Action<Form> act)
        {
            // A WinForms timer ticks on the UI thread. It keeps ticking while a modal dialog runs
            // its own message loop, which is why it can reach the dialog.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = null;
                // Takes the last modal, visible form in OpenForms; until one is open, each 50 ms
                // tick just returns.
                foreach (Form f in Application.OpenForms)
                    if (f.Modal && f.Visible)
                        dialog = f;
                if (dialog == null)
                    return;
                // Disposed before act, so it fires only once. Act may itself open another dialog
                // and block, as the settings test does, and the timer must not tick again
                // meanwhile.
                timer.Dispose();
                act(dialog);
            };
            timer.Start();
        }

        /// <summary>
        /// Searches depth-first, checking each child before its descendants, and returns the first
        /// control of type T whose Text equals text, or null.
        /// </summary>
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
            // Looks up public and non-public instance fields by exact name; if no field has that
            // name, GetField returns null and GetValue then throws.
            return (T)typeof(SearchUserControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(control);
        }
    }
}
