/*
 * Exercises three search tabs and checks the query filters each one builds. AdvanceSearch turns
 * its criteria rows into anchored patterns on their fields, skipping a deleted row;
 * PreDefinedSearch puts a category template's expression on the text fields of the mail;
 * ProximitySearch sends its words and distance and raises start and stop events. Each test sets
 * the static MessageClass settings it needs, such as the resource library, language and filters
 * XML, before building its tab. Small helpers find rows by ID, choose combo items by name and
 * raise protected clicks by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PrinoVex.ISearch;
using SelriVel.Tools.SearchUI;
using SelriVel.Tools.SearchUI.Classes;
using SelriVel.Tools.SearchUI.UserControls;
using Xunit;

namespace SelriVel.SearchUI.Tests
{
    public class TabsTests
    {
        [Fact]
        public void AdvanceSearch_RowsBecomeAnchoredPatternsOnTheirFieldsWithTheirConjunctions()
        {
            MessageClass.m_objLocalLibrary = new SYSLocalLibrary.ClassResourceManager();
            MessageClass.SELECTED_LANGUAGE = "English";
            MessageClass.m_FiltersXMLFileName = ShippedXml("IndexAttribute.xml");
            var tab = new AdvanceSearch();
            // The handler returns the field name unchanged, so filters keep the names chosen in
            // the combos.
            tab.GetProperFieldNameEvent += (field, template) => field;
            // ResetValues sets up the first criteria row before it is looked up.
            tab.ResetValues();
            Control row1 = Row(tab, 1);
            Select(row1, "comboBox_SearchFields_1", "Subject");
            Select(row1, "comboBox_RegExpTemplates_1", "StartsWith");
            // "Ab c" comes back as "^abc": StartsWith adds the ^ anchor, and the value is
            // lowercased with its space removed.
            row1.Controls["txt_Val_1"].Text = "Ab c";
            Select(row1, "comboBox_Conjunction_1", "AND");
            Click(row1.Controls["pict_AddCriteria_1"]);
            Click(Row(tab, 2).Controls["pict_AddCriteria_2"]);
            Click(Row(tab, 2).Controls["pict_DeleteCriteria_2"]); // leaves row ID 2 empty
            // Row 3 never gets a field chosen here, so it keeps the field it was given when added.
            Control row3 = Row(tab, 3);
            Select(row3, "comboBox_RegExpTemplates_3", "EndsWith");
            row3.Controls["txt_Val_3"].Text = "xyz";
            Select(row3, "comboBox_Conjunction_3", "AND");

            List<string> regexFields;
            // One query builder is expected, and regexFields receives the fields of the rows, in
            // row order.
            var builder = (QueryBuilderClass)tab.GenerateQueryBuilderClass(out regexFields).Cast<object>().Single();
            var filters = builder.m_filtersFromUI[MessagingItemType.MAIL][FilterType.None].Cast<ISearch.Filter>().ToList();

            // Two filters: the deleted row 2 adds none.
            Assert.Equal(2, filters.Count);
            Assert.Equal("Subject", filters[0].Operand1);
            Assert.Equal("^abc", filters[0].Operand2);
            Assert.Equal(ISearch.Conjuntions.AND, filters[0].Conjuntion);
            Assert.NotEqual("Subject", filters[1].Operand1); // a new row takes a field no other row uses
            // EndsWith puts the $ anchor after the value.
            Assert.Equal("xyz$", filters[1].Operand2);
            Assert.Equal(ISearch.Conjuntions.OR, filters[1].Conjuntion); // the last row joins nothing
            Assert.Equal(new[] { "Subject", filters[1].Operand1 }, regexFields);
            // The saved search details hold one entry per remaining row.
            Assert.Equal(2, tab.GetSearchDetails().objDictFilterDetails.Count);
        }

        [Fact]
        public void PreDefinedSearch_PutsTheTemplateExpressionOnEveryTextFieldOfTheMail()
        {
            MessageClass.m_FiltersXMLFileName = ShippedXml("IndexAttribute.xml");
            var tab = new PreDefinedSearch();
            RegularExpressionDetails asked = null;
            tab.GetFieldsToSearchInEvent += d => { asked = d; return null; }; // the host names no fields
            // ChangeLanguage fills the category combo, which has to happen before a category can
            // be chosen.
            tab.ChangeLanguage();
            Assert.Contains("Credit Card", tab.comboBox_Category.Items.Cast<ComboBoxItem>().Select(i => i.ItemName));
            tab.comboBox_Category.SelectedItem = tab.comboBox_Category.Items.Cast<ComboBoxItem>().First(i => i.ItemName == "Credit Card");
            Assert.NotEmpty(tab.comboBox_ExpressionTemplate.Items);

            QueryBuilderClass builder = tab.GenerateQueryBuilderClass();
            var filters = builder.m_filtersFromUI[MessagingItemType.MAIL][FilterType.None].Cast<ISearch.Filter>().ToList();

            // The details passed to the callback carry the chosen category and template.
            Assert.Equal("Credit Card", asked.Category);
            Assert.Equal(((ComboBoxItem)tab.comboBox_ExpressionTemplate.SelectedItem).ItemName, asked.TemplateName);
            // With the callback returning null, the tab uses the mail's text fields, among them
            // Subject and Body.
            Assert.Contains("Subject", filters.Select(f => f.Operand1));
            Assert.Contains("Body", filters.Select(f => f.Operand1));
            Assert.DoesNotContain("ReceivedDateTime", filters.Select(f => f.Operand1)); // dates hold digits, not text
            Assert.DoesNotContain("HasAttachment", filters.Select(f => f.Operand1));
            // Every filter carries the one expression that was passed to the callback.
            Assert.All(filters, f => Assert.Equal(asked.Expression, f.Operand2));
            Assert.All(filters, f => Assert.Equal(ISearch.Conjuntions.OR, f.Conjuntion));
            // The expression matches a 16-digit card number inside ordinary text.
            Assert.Matches(asked.Expression, "card 4111111111111111");
            Assert.Equal("Credit Card", tab.GetPreDefinedFilterDetails().Category);
        }

        [Fact]
        public void ProximitySearch_SendsTheWordsAndTheDistanceAndItsStopButtonStops()
        {
            var tab = new ProximitySearch();
            int started = 0, stopped = 0;
            tab.StartSearchClickedEvent += () => started++;
            tab.StopSearchClickedEvent += () => stopped++;
            tab.textBox_ProximityGlobalSearch.Text = "tax invoice";
            tab.numericUpDown_Distance.Value = 5;
            // Clicking the search button raises StartSearchClickedEvent once.
            Click(tab.Controls.Find("btnSearch", true)[0]);

            // The proximity search yields one filter on "All": the words in Operand2 and the
            // distance, as text, in Operand3.
            ISearch.Filter filter = tab.GenerateQueryBuilderClass().m_filtersFromUI[MessagingItemType.MAIL][FilterType.None].Cast<ISearch.Filter>().Single();
            Assert.Equal(1, started);
            Assert.Equal("All", filter.Operand1);
            Assert.Equal("tax invoice", filter.Operand2);
            Assert.Equal("5", filter.Operand3);
            // The saved search string is the words and the distance joined by a space.
            Assert.Equal("tax invoice 5", tab.GetSearchDetails().objDictFilterDetails["All"].SearchString);

            Control stop = tab.Controls.Find("btnStopProximitySearch", true)[0];
            // The stop button is visible after the search is started, and clicking it raises
            // StopSearchClickedEvent.
            Assert.True(stop.Visible);
            Click(stop);
            Assert.Equal(1, stopped);
        }

        static Control Row(AdvanceSearch tab, int id)
        {
            // Rows are found by the name pnl_CriteriaPanel_ plus their ID; after a delete the
            // other rows keep their IDs, so the third row is still ID 3.
            return tab.flowLayoutPnl_AdvanceSearch.Controls["pnl_CriteriaPanel_" + id];
        }

        static void Select(Control row, string comboName, string itemName)
        {
            var combo = (ComboBox)row.Controls[comboName];
            // The items are ComboBoxItem objects matched by ItemName; First throws if no item has
            // that name.
            combo.SelectedItem = combo.Items.Cast<ComboBoxItem>().First(i => i.ItemName == itemName);
        }

        static void Click(Control control)
        {
            // OnClick is protected, so it is called by reflection to raise Click as a user's click
            // would.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        // The data file as shipped beside the program (XML folder or the program's own).
        static string ShippedXml(string name)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string path = Path.Combine(dir, "XML", name);
            // Falls back to the program folder when the XML folder holds no copy.
            return File.Exists(path) ? path : Path.Combine(dir, name);
        }
    }
}
