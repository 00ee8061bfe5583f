using PrinoVex.ISearch;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace SelriVel.SearchUI.Tests
{
    public class EngineContractTests
    {
        [Fact]
        public void ExactQuotedSearch_MatchesThePhraseAsWholeWords()
        {
            Assert.True(QueryParserHelpers.IsExactQuery("  \"send  money\" "));
            Assert.Equal("send money", QueryParserHelpers.StripOuterQuotes("\"send   money\""));
            ExactQuotedSearch.ExactQuery query;
            Assert.True(ExactQuotedSearch.TryCreate("\"Send money.\"", out query));
            Assert.Equal("Send money.", query.InnerText);
            Assert.True(query.Matcher.IsMatch("please send   money. now"));
            Assert.False(query.Matcher.IsMatch("please send moneyx"));
            Assert.False(ExactQuotedSearch.TryCreate("send money", out query));
            Assert.Equal("abc", ExactQuotedSearch.TrimSingleLeadingUnbalancedQuote("\"abc"));
            Assert.Equal("'abc'", ExactQuotedSearch.TrimSingleLeadingUnbalancedQuote("'abc'"));
        }

        [Fact]
        public void ValidateBooleanQuery_NeedsATermOnBothSidesOfAnOperator()
        {
            string error;
            Assert.True(QueryParserHelpers.ValidateBooleanQuery("invoice AND NOT (paid OR overdue)", out error));
            Assert.Null(error);
            Assert.False(QueryParserHelpers.ValidateBooleanQuery("invoice AND OR paid", out error));
            Assert.Contains("position 13", error);
            Assert.False(QueryParserHelpers.ValidateBooleanQuery("(invoice", out error));
        }

        [Fact]
        public void BookmarkRecordKey_KeysAnAttachmentApartFromItsMail()
        {
            var mailbox = new MailboxID { m_strReaderID = "r1", m_strMailboxID = "m1" };
            var mail = new MailID { m_objFolderID = new FolderID { m_objMailboxId = mailbox, m_strFolderID = "f" }, m_strMailID = "a.eml" };
            var same = new MailID { m_objFolderID = new FolderID { m_objMailboxId = mailbox, m_strFolderID = "f" }, m_strMailID = "a.eml" };
            var attachment = new AttachmentID { m_objItemID = mail, m_strAttachmentID = "1" };
            string key = BookmarkRecordKey.Create(mail);
            Assert.NotNull(key);
            Assert.Equal(key, BookmarkRecordKey.Create(same));
            Assert.NotEqual(key, BookmarkRecordKey.Create(attachment));
            Assert.Null(BookmarkRecordKey.Create(null));
        }
    }
}
