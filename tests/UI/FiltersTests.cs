/*
 * Drives the filter panel as a user would: checks that the Add-criteria menu offers captioned
 * fields for all four item types, adds mail rows by clicking menu fields, fills them, and reads
 * the filters that StartQueryBuilding returns. The static MessageClass settings are set first,
 * before the panel is built. The assertions show that a date range runs from midnight of the first
 * day to the last second of the last, that an untouched date row sends nothing, and that the
 * yes/no row, whose conjunction is never set, carries OR.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PrinoVex.ISearch;
using SelriVel.Tools.SearchUI;
using Xunit;

namespace SelriVel.SearchUI.Tests
{
    public class FiltersTests
    {
        [Fact]
        public void StartQueryBuilding_SendsTheRowsWithTheirFieldsValuesAndConjunctions()
        {
            // The menu fields come from IndexAttribute.xml in the XML folder beside the test
            // binaries; attachments, calendar and contacts are switched on so their menus are
            // built.
            MessageClass.m_FiltersXMLFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", "IndexAttribute.xml");
            MessageClass.ShowAttachments = MessageClass.ShowCalendar = MessageClass.ShowContacts = true;
            var panel = new FiltersUserControl(null);
            // The handler returns false for every string it is given.
            panel.IsInValidStringEvent += s => false;

            // The Add-criteria menu lists the fields of all four item types, each with a caption.
            foreach (string type in new[] { "MAIL", "CALENDAR", "ATTACHMENT", "CONTACT" })
            {
                // Each type's menu entry is found by its name, and its sub-items are that type's
                // fields.
                var items = ((ToolStripMenuItem)panel.BtnAddCriteria.DropDownItems[type]).DropDownItems.Cast<ToolStripItem>().ToList();
                Assert.NotEmpty(items);
                Assert.All(items, i => Assert.False(string.IsNullOrEmpty(i.Text)));
            }

            var mail = (ToolStripMenuItem)panel.BtnAddCriteria.DropDownItems["MAIL"];
            Control text = AddRow(panel, mail, "Subject");
            text.Controls["SearchWord"].Text = "invoice";
            SetConjunction(text, "OR");
            Control date = AddRow(panel, mail, "ReceivedDateTime");
            ((DateTimePicker)date.Controls["StartDate"]).Value = new DateTime(2024, 1, 1);
            ((DateTimePicker)date.Controls["EndDate"]).Value = new DateTime(2024, 1, 31);
            SetConjunction(date, "AND");
            AddRow(panel, mail, "ReceivedDateTime"); // left untouched: not sent
            Control yesNo = AddRow(panel, mail, "HasAttachment");
            ((ComboBox)yesNo.Controls["comboBox_HasAttachment"]).SelectedIndex = 0; // "No"

            // Only MAIL filters of FilterType.None are read, since all four rows are mail rows.
            var filters = panel.StartQueryBuilding().m_filtersFromUI[MessagingItemType.MAIL][FilterType.None].Cast<ISearch.Filter>().ToList();

            ISearch.Filter t = filters.Single(f => f.Operand1 == "Subject");
            Assert.Equal("invoice", t.Operand2);
            Assert.Equal(ISearch.Conjuntions.OR, t.Conjuntion);
            ISearch.Filter d = filters.Single(f => f.Operand1 == "ReceivedDateTime");
            Assert.Equal(ISearch.SearchType.Date, d.Type);
            // Date bounds are sent as text: the short date with " 12:00:00 AM" for the start and "
            // 11:59:59 PM" for the end, so 31 January is covered in full.
            Assert.Equal(new DateTime(2024, 1, 1).ToShortDateString() + " 12:00:00 AM", d.Operand2);
            Assert.Equal(new DateTime(2024, 1, 31).ToShortDateString() + " 11:59:59 PM", d.Operand3);
            Assert.Equal(ISearch.Conjuntions.AND, d.Conjuntion);
            ISearch.Filter y = filters.Single(f => f.Operand1 == "HasAttachment");
            // Index 0 of the combo is sent as the value NoAttachment.
            Assert.Equal("NoAttachment", y.Operand2);
            Assert.Equal(ISearch.Conjuntions.OR, y.Conjuntion);
        }

        // Clicks the field in the Add-criteria menu and returns the row it added.
        static Control AddRow(FiltersUserControl panel, ToolStripMenuItem menu, string field)
        {
            // PerformClick on the field's menu item makes the panel add a row, which is then taken
            // as the last child of flowLayoutPanelFilters, found by a recursive search.
            menu.DropDownItems[field].PerformClick();
            Control rows = panel.Controls.Find("flowLayoutPanelFilters", true)[0];
            return rows.Controls[rows.Controls.Count - 1];
        }

        static void SetConjunction(Control row, string conjunction)
        {
            ((ComboBox)row.Controls["Conjunction"]).SelectedIndex = FiltersUserControl.m_ConjunctionList.IndexOf(conjunction);
        }
    }
}
