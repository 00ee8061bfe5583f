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
    public class BusinessLogicTests
    {
        [Fact]
        public void BusinessLogic_SearchesStopsSavesOpensAndHighlights_ThroughItsEvents()
        {
            string dir = Path.Combine(Path.GetTempPath(), "bl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            MessageClass.m_SavedResultsFileName = Path.Combine(dir, "searchResults.txt");
            MessageClass.str_DestinationPath = dir;
            MessageClass.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.General;
            MessageClass.ShowAttachments = MessageClass.ShowCalendar = MessageClass.ShowContacts = false;
            var mail = new Mail { ItemID = new MailID { m_strMailID = "1.eml" }, Subject = "Budget", HTMLBody = "<p>The C++ budget</p>" };

            // The file-path constructor is the one the control takes when a results archive is set.
            var bl = new BusinessLogic(MessageClass.m_SavedResultsFileName);
            var asked = new List<SearchParams>();
            bl.OnSearchClick += (SearchParams p, out SearchReturnTypeParams r) =>
            {
                asked.Add(p);
                r = new SearchReturnTypeParams { Results = new List<ISearch.Result> { new ISearch.Result { ItemID = mail.ItemID, MD5 = "m1" } }, TotalHits = 1 };
            };
            bl.OnGetResultObject += id => mail;
            var created = new ManualResetEvent(false);
            DataTableWithPaging table = null;
            bl.OnDataTableCreated += (t, columns) => { table = t; created.Set(); };
            int found = -1, completed = 0;
            bl.OnUpdateFoundResultItemCount += n => found = n;
            bl.OnSearchCompleted += () => completed++;
            bool engineStopped = false, stopped = false;
            bl.OnStopSearchEngine += () => engineStopped = true;
            bl.OnSearchStoped += () => stopped = true;

            var builder = new QueryBuilderClass { m_globalFilter = "budget" };
            bl.StartSearch(new SearchUserControl.StartSearchParams { objQueryBuilders = new ArrayList { builder }, searchType = SearchUserControl.SearchType.General, objSearchMode = ISearch.SearchMode.GeneralSearch });

            Assert.Contains(asked, p => p.itemType == ISearch.MessagingItemType.EMAIL && p.DicFilterObj != null);
            Assert.Equal(1, found);
            Assert.Equal(1, completed);
            Assert.True(created.WaitOne(10000), "no result table");
            Assert.Equal(1, table.TotalItemsFoundCount);

            // The index marks the terms; the preview wraps the same text in the original body.
            bl.OnGetHighlightedTokenEvent += (body, type) => body.Replace("C++", "<span>C++</span>").Replace("budget", "<span>budget</span>");
            string html = bl.displayHtmlBodyForEmailPreview(mail.HTMLBody);
            Assert.Contains(">C++</span>", html);
            Assert.Contains(">budget</span>", html);

            bl.StopSearch();
            Assert.True(engineStopped);
            Assert.True(stopped);

            Assert.True(bl.SaveSearchResult(new SaveOpenResultParams { name = "budget search", Note = "note", SelectedSearchSubtype = "General Search" }));
            var reopened = new BusinessLogic(MessageClass.m_SavedResultsFileName);
            Assert.Equal(new[] { "budget search" }, reopened.getSavedResultsNameList());
            QueryBuilderClass loaded = null;
            bool shown = false;
            reopened.OnLoadFilters += (name, qb, type, subType) => loaded = qb;
            reopened.OnSearchCompleted += () => shown = true;
            Assert.True(reopened.OpenSearchResult("budget search"));
            Assert.Equal("budget", loaded.m_globalFilter);
            Assert.True(shown);
        }

        [Fact]
        public void Highlighters_WrapEveryMatchIgnoringCase_AndGoOnAfterAnAnchoredToken()
        {
            var bl = new BusinessLogic();
            MessageClass.m_textHighlightColor = Color.Yellow;

            string text = bl.HighlightTokensForRegEx("Hello World, hello", new[] { new HighlightTokens("hello", Color.Yellow, RegularExpressionTemplate.None, SearchMode.Dynamic) });
            Assert.Equal("<span style=background-color:Yellow>Hello</span> World, <span style=background-color:Yellow>hello</span>", text);

            // Pre-defined searches send REGEX patterns; a StartsWith token before them must not end the pass.
            string html = bl.FindAndHighlightTokens("<p>Dear John, send money</p>", new[]
            {
                new HighlightTokens("Dear", Color.Yellow, RegularExpressionTemplate.StartsWith, SearchMode.Dynamic),
                new HighlightTokens("mon.y", Color.Yellow, RegularExpressionTemplate.REGEX, SearchMode.Regex)
            });
            Assert.Contains("<span style=background-color:Yellow>Dear</span>", html);
            Assert.Contains("<span style=background-color:Yellow>money</span>", html);
        }
    }
}
