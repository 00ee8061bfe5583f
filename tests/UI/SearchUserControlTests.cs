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

        static T Field<T>(SearchUserControl control, string name)
        {
            return (T)typeof(SearchUserControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(control);
        }
    }
}
