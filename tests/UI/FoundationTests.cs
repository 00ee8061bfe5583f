/*
 * Checks two foundations of the UI: that messages, labels and images load from the shipped
 * resources, and that the index-status form shows each selected file with its own status. The
 * second test serializes a DataTable of scanned files into a temporary database folder, points
 * UserInput and ViewManager at it, and reads the status column of the form's grid. A file with no
 * row in the table, or with an empty status, shows as "Not Indexed".
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using SelriVel.Tools.SearchUI;
using SelriVel.Tools.SearchUI.Forms;
using Xunit;

namespace SelriVel.SearchUI.Tests.UI
{
    public class FoundationTests
    {
        [Fact]
        public void MessagesLabelsAndImages_LoadFromTheShippedResources()
        {
            // A resource manager and a language are set before any message property is read.
            MessageClass.m_objLocalLibrary = new SYSLocalLibrary.ClassResourceManager();
            MessageClass.SELECTED_LANGUAGE = "English";
            Assert.Equal("The search results could not be saved.", MessageClass.SAVE_FAIL);
            Assert.Equal("Settings saved successfully.", MessageClass.UTIL_MSG_SAVED_SUCCESSFULLY);
            Assert.Equal("Search", ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_SEARCH"));
            Assert.Equal("Credit Card", ResourceFetcher.GetStringValue("PREDEFINED_TEMPLATES_CREDITCARD"));
            // With a language name that has no resources, the lookup still returns the English
            // caption.
            MessageClass.SELECTED_LANGUAGE = "Klingon";
            Assert.Equal("Add criteria", ResourceFetcher.GetString("COMMON_ACTION_ADDCRITERIA"));
            Assert.Equal(16, MessageClass.m_mailIconImage.Width);
            Assert.NotNull(MessageClass.m_minimizeQueryBuilderImage);
            Assert.NotEmpty(MessageClass.NoPreviewAvailableBytes);
        }

        [Fact]
        public void IndexStatus_ShowsEachFileWithItsOwnStatus()
        {
            // The path ends in a separator because the scanned-file name is appended to it by
            // plain concatenation.
            string root = Path.Combine(Path.GetTempPath(), "found-isf-" + Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Path.Combine(root, "idx"));
            DataTable table = new DataTable("Scanned");
            table.Columns.Add("FilePath");
            table.Columns.Add("IndexStatus");
            table.Columns.Add("IndexStoragePath");
            table.Rows.Add("a.eml", "Indexed", Path.Combine(root, "idx"));
            table.Rows.Add("b.eml", "", Path.Combine(root, "idx"));
            using (FileStream stream = File.Create(root + UserInput.ScannedFileName))
                new BinaryFormatter().Serialize(stream, table);
            UserInput.DatabaseFolderPath = root;
            // c.eml has no row in the table, and b.eml has an empty status.
            ViewManager.SelectedFilesFromSearchTreeView = new System.Collections.Generic.List<string> { "a.eml", "b.eml", "c.eml" };

            using (IndexStatusForm form = new IndexStatusForm())
            {
                // The grid is the first TableLayoutPanel with 8 controls: a header row plus three
                // file rows, two cells each.
                TableLayoutPanel grid = All(form).OfType<TableLayoutPanel>().First(t => t.Controls.Count == 8);
                // Column 1 below the header holds the statuses, read top to bottom.
                Assert.Equal(new[] { "Indexed", "Not Indexed", "Not Indexed" }, grid.Controls.Cast<Control>()
                    .Where(c => grid.GetCellPosition(c).Column == 1 && grid.GetCellPosition(c).Row > 0)
                    .OrderBy(c => grid.GetCellPosition(c).Row).Select(c => c.Text).ToArray());
            }
        }

        /// <summary>
        /// Walks depth first, yielding each control before its descendants.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }
    }
}
