/*
 * Builds a temporary folder of mail files, adds a forwarded message that carries another message
 * as an attachment, indexes everything through MailStore and checks that a search hit of each item
 * type loads back as the right object. The test runs in a fixed order: write files, call IndexAll,
 * then search through the store's own engine. The Find helper turns one word into a global filter
 * on the fields of the wanted type, limited to the store's reader IDs, and expects exactly one
 * hit. The temporary root is deleted at the end.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using PrinoVex.ISearch;
using SelriVel.Tools.SearchUI;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace SelriVel.SearchUI.Tests
{
    public class EngineMailStoreTests
    {
        [Fact]
        public void MailStore_IndexesTheFolderAndLoadsEachKindOfHit()
        {
            // A GUID-named root keeps separate runs from sharing mail or index files; format "N"
            // gives the GUID without hyphens.
            string root = Path.Combine(Path.GetTempPath(), "mailstore-" + System.Guid.NewGuid().ToString("N"));
            string folder = EngineTestMails.Write(Path.Combine(root, "mails"));
            var inner = new MimeMessage { Subject = "Forwarded note" };
            inner.From.Add(new MailboxAddress("Cy", "cy@example.com"));
            inner.Body = new TextPart("plain") { Text = "The pelican report." };
            var outer = new MimeMessage { Subject = "Fwd" };
            outer.From.Add(new MailboxAddress("Ann", "ann@example.com"));
            // The inner message is attached as a MessagePart named note.eml, so the "pelican"
            // search below finds it as an embedded attachment, not as a mail.
            outer.Body = new Multipart("mixed") { new TextPart("plain") { Text = "See below." }, new MessagePart { Message = inner, ContentDisposition = new ContentDisposition(ContentDisposition.Attachment) { FileName = "note.eml" } } };
            outer.WriteTo(Path.Combine(folder, "fwd.eml"));

            var store = new MailStore(folder, Path.Combine(root, "storage"));
            store.IndexAll();
            // The count of five includes fwd.eml along with the files written by
            // EngineTestMails.Write.
            Assert.Equal(5, store.IndexedFiles.Count);

            var mail = (Mail)store.LoadItem(Find(store, ISearch.MessagingItemType.MAIL, "invoice"));
            Assert.Equal("Quarterly invoice", mail.Subject);
            // The stored path is compared with the full path of the folder, not the path as given.
            Assert.Equal(Path.Combine(Path.GetFullPath(folder), "mail1.eml"), mail.m_strEMLFilePath);
            var pdf = (Attachment)store.LoadItem(Find(store, ISearch.MessagingItemType.ATTACHMENT, "zebra"));
            Assert.Equal("contract.pdf", pdf.FileName);
            Assert.NotEmpty(pdf.AsArray);
            var embedded = (Attachment)store.LoadItem(Find(store, ISearch.MessagingItemType.ATTACHMENT, "pelican"));
            Assert.True(embedded.IsEmbeded);
            Assert.Equal("Forwarded note", ((Mail)embedded.EmbeddedMessage).Subject);
            var meeting = (AppointmentItem)store.LoadItem(Find(store, ISearch.MessagingItemType.APPOINTMENT, "boardroom"));
            Assert.Equal("Boardroom", meeting.Location);
            // The engine is reset before the whole root, storage included, is deleted recursively.
            store.Engine.ResetSearch();
            Directory.Delete(root, true);
        }

        private static object Find(MailStore store, ISearch.MessagingItemType type, string text)
        {
            // Attachment hits are searched in the single ATTACHMENT field; other types search
            // Subject, Body and Location, which is how "boardroom" reaches an appointment's
            // Location.
            string[] fields = type == ISearch.MessagingItemType.ATTACHMENT ? new[] { "ATTACHMENT" } : new[] { "Subject", "Body", "Location" };
            var query = new Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]>
            {
                { ISearch.SearchFilterItem.Global, fields.Select(f => new ISearch.Filter { Operand1 = f, Operand2 = text }).ToArray() },
                { ISearch.SearchFilterItem.PSTPaths, store.ReaderIDs.Select(r => new ISearch.Filter { Operand1 = "m_strFolderID", Operand2 = r }).ToArray() }
            };
            // Single throws on zero or several hits, so each lookup also checks that the word
            // matches one item only.
            var result = store.Engine.Search(new SearchParams { IndexPath = store.IndexRoot, DicFilterObj = query, objSearchMode = ISearch.SearchMode.GeneralSearch, itemType = type });
            return result.Results.Single().ItemID;
        }
    }
}
