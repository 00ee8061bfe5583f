using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using PrinoVex.ISearch;
using SelriVel.Tools.SearchUI;
using SelriVel.UI.MailPreview;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace SelriVel.SearchUI.Tests
{
    /// <summary>
    /// Drives BusinessLogic only through its events, against a real index built in a temp folder,
    /// so search, stop, save, reopen and highlight run end to end.
    /// </summary>
    public class BusinessLogicTests
    {
        [Fact]
        public void BusinessLogic_SearchesStopsSavesOpensAndHighlights_ThroughItsEvents()
        {
            // A fresh folder per run keeps this run's index and saved-results file apart from any
            // other run's; it is deleted at the end.
            string root = Path.Combine(Path.GetTempPath(), "bl-" + Guid.NewGuid().ToString("N"));
            var store = new MailStore(EngineTestMails.Write(Path.Combine(root, "mails")), Path.Combine(root, "storage"));
            store.IndexAll();
            // These MessageClass members are static and shared by every test in the process, so
            // this test sets each one it relies on before building BusinessLogic.
            MessageClass.m_SavedResultsFileName = Path.Combine(root, "searchResults.txt");
            MessageClass.str_DestinationPath = root;
            MessageClass.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.General;
            MessageClass.m_strSearchMode = ISearch.SearchMode.GeneralSearch;
            MessageClass.ShowAttachments = MessageClass.ShowCalendar = MessageClass.ShowContacts = false;

            // The file-path constructor is the one the control takes when a results archive is set.
            var bl = new BusinessLogic(MessageClass.m_SavedResultsFileName);
            // Whatever path the query carries, the search is pointed at this store's index.
            bl.OnSearchClick += (SearchParams p, out SearchReturnTypeParams r) => { p.IndexPath = store.IndexRoot; r = store.Engine.Search(p); };
            bl.OnGetResultObject += id => store.LoadItem(id);
            bl.OnGetHighlightedTokenEvent += (body, type) => store.Engine.GetHighlightedToken(body, type);
            var created = new ManualResetEvent(false);
            DataTableWithPaging table = null;
            // The result table may arrive after StartSearch returns, so it is signalled and waited
            // for, while the count and completion are checked at once.
            bl.OnDataTableCreated += (t, columns) => { table = t; created.Set(); };
            int found = -1, completed = 0;
            bl.OnUpdateFoundResultItemCount += n => found = n;
            bl.OnSearchCompleted += () => completed++;
            bool engineStopped = false, stopped = false;
            bl.OnStopSearchEngine += () => engineStopped = true;
            bl.OnSearchStoped += () => stopped = true;

            // The filter panel hands the builder the fields the global text is searched in; the control adds the readers.
            var fields = new Dictionary<string, FilterCriteria> { { "Subject", new FilterCriteria { Name = "Subject", FieldType = "Text", ItemType = MessagingItemType.MAIL } } };
            var builder = new QueryBuilderClass { m_globalFilter = "invoice", m_FilterCriteriaMainDictionary = new Dictionary<MessagingItemType, Dictionary<string, FilterCriteria>> { { MessagingItemType.MAIL, fields } } };
            // The reader filters keep the search to this store's readers; the folder list is
            // empty.
            builder.AddFolderAndReaderFiltersToFiltersList(new List<object>(), store.ReaderIDs);
            bl.StartSearch(new SearchUserControl.StartSearchParams { objQueryBuilders = new ArrayList { builder }, searchType = SearchUserControl.SearchType.General, objSearchMode = ISearch.SearchMode.GeneralSearch });

            Assert.Equal(1, found);
            Assert.Equal(1, completed);
            Assert.True(created.WaitOne(10000), "no result table");
            Assert.Equal(1, table.TotalItemsFoundCount);
            // The body says "Invoice" and the term is "invoice", so the highlighter must match
            // regardless of case.
            Assert.Contains(">invoice</span>", bl.displayHtmlBodyForEmailPreview("<p>Please find the Invoice attached.</p>"), StringComparison.OrdinalIgnoreCase);

            bl.StopSearch();
            Assert.True(engineStopped);
            Assert.True(stopped);

            Assert.True(bl.SaveSearchResult(new SaveOpenResultParams { name = "invoices", Note = "note", SelectedSearchSubtype = "General Search" }));
            // A second instance on the same file lists the saved name, so the save reached the
            // file and not only memory.
            var reopened = new BusinessLogic(MessageClass.m_SavedResultsFileName);
            Assert.Equal(new[] { "invoices" }, reopened.getSavedResultsNameList());
            QueryBuilderClass loaded = null;
            bool shown = false;
            reopened.OnLoadFilters += (name, qb, type, subType) => loaded = qb;
            reopened.OnSearchCompleted += () => shown = true;
            Assert.True(reopened.OpenSearchResult("invoices"));
            Assert.Equal("invoice", loaded.m_globalFilter);
            Assert.True(shown);
            store.Engine.ResetSearch();
            Directory.Delete(root, true);
        }

        [Fact]
        public void Highlighters_WrapEveryMatchIgnoringCase_AndGoOnAfterAnAnchoredToken()
        {
            var bl = new BusinessLogic();
            MessageClass.m_textHighlightColor = Color.Yellow;

            // Each match keeps its own casing inside the span: "Hello" and "hello" are both
            // wrapped as written.
            string text = bl.HighlightTokensForRegEx("Hello World, hello", new[] { new HighlightTokens("hello", Color.Yellow, RegularExpressionTemplate.None, SearchMode.Dynamic) });
            Assert.Equal("<span style=background-color:Yellow>Hello</span> World, <span style=background-color:Yellow>hello</span>", text);

            // Pre-defined searches send REGEX patterns; a StartsWith token before them must not end the pass.
            string html = bl.FindAndHighlightTokens("<p>Dear John, send money</p>", new[]
            {
                new HighlightTokens("Dear", Color.Yellow, RegularExpressionTemplate.StartsWith, SearchMode.Dynamic),
                new HighlightTokens("mon.y", Color.Yellow, RegularExpressionTemplate.REGEX, SearchMode.Regex)
            });
            // The StartsWith token matches first; the REGEX token "mon.y" must still be applied
            // and match "money".
            Assert.Contains("<span style=background-color:Yellow>Dear</span>", html);
            Assert.Contains("<span style=background-color:Yellow>money</span>", html);

            // Terms the index marked are matched as text in the preview.
            Assert.Equal("<p><span style=background-color:Yellow>C++</span> or C</p>", bl.HighlightTokens("<p>C++ or C</p>", new List<string> { "C++" }));
        }
    }
}
