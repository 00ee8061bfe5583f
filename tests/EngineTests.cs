/*
 * Builds a folder of sample .eml mails with MimeKit, indexes them through EMLSearch once per test
 * class, then checks the result both by reading the Lucene index folders directly and through the
 * engine's Search, GetResult and highlighting calls. EngineIndexFixture is shared by every test in
 * EngineTests, so the tests only read the index and must not change it. The search helpers set the
 * static Common.globalConjunction before each query. GetResult and GetHighlightedToken depend on
 * the last Search run, and ResetSearch clears that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lucene.Net.Index;
using Lucene.Net.Search;
using MimeKit;
using PrinoVex.ISearch;
using PrinoVex.ISearch.EMLSearch;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace SelriVel.SearchUI.Tests
{
    /// <summary>A folder of .eml files: a mail with a .txt, one with a .pdf, an invitation and a mail of 3,000 words.</summary>
    public static class EngineTestMails
    {
        public static string Write(string folder)
        {
            // The results test compares file names, so the names given here are the IDs the
            // assertions expect.
            Directory.CreateDirectory(folder);
            Save(folder, "mail1.eml", "Quarterly invoice", "Please find the invoice attached.", Part("notes.txt", Encoding.UTF8.GetBytes("The budget lists marmalade costs.")));
            Save(folder, "mail2.eml", "Contract draft", "The contract needs review by Friday.", Part("contract.pdf", Pdf("Zebra crossing agreement")));
            var calendar = new TextPart("calendar") { Text = "BEGIN:VCALENDAR\r\nBEGIN:VEVENT\r\nSUMMARY:Planning meeting\r\nLOCATION:Boardroom\r\nORGANIZER:mailto:ann@example.com\r\nDTSTART:20240301T100000Z\r\nDTEND:20240301T110000Z\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n" };
            Save(folder, "meeting.eml", "Planning meeting", "Agenda: roadmap discussion", calendar);
            // The body is 3,000 distinct terms, zq0000 to zq2999. The wildcard, fuzzy and pattern
            // searches hit its last terms, which sit far into the body.
            Save(folder, "words.eml", "Word list", string.Join(" ", Enumerable.Range(0, 3000).Select(i => "zq" + i.ToString("0000"))), null);
            return folder;
        }

        /// <summary>
        /// Every mail gets the same sender, recipient and a fixed send time. The received-date
        /// filters in the search test depend on that time.
        /// </summary>
        private static void Save(string folder, string name, string subject, string body, MimeEntity extra)
        {
            var message = new MimeMessage();
            message.From.Add(new MailboxAddress("Ann Smith", "ann@example.com"));
            message.To.Add(new MailboxAddress("Bob", "bob@example.com"));
            message.Subject = subject;
            message.Date = new DateTimeOffset(2024, 2, 1, 9, 0, 0, TimeSpan.Zero);
            var text = new TextPart("plain") { Text = body };
            // A TextPart extra (the calendar) becomes an alternative to the plain body, while a
            // file part is added as a mixed attachment. This keeps the invitation out of
            // message.Attachments, so the fixture builds no attachment entries for it.
            message.Body = extra == null ? text : extra is TextPart
                ? (MimeEntity)new MultipartAlternative { text, extra } : new Multipart("mixed") { text, extra };
            message.WriteTo(Path.Combine(folder, name));
        }

        private static MimePart Part(string fileName, byte[] data)
        {
            // The MIME type comes from the file extension. The attachment disposition puts the
            // part in MimeKit's Attachments list, which the fixture uses to build attachment IDs.
            return new MimePart(MimeTypes.GetMimeType(fileName)) { FileName = fileName, Content = new MimeContent(new MemoryStream(data)), ContentDisposition = new ContentDisposition(ContentDisposition.Attachment) };
        }

        private static byte[] Pdf(string text)
        {
            var stream = new MemoryStream();
            var document = new iTextSharp.text.Document();
            // The writer must be attached before Open. The bytes are only complete once Close has
            // flushed them, so ToArray runs after it.
            iTextSharp.text.pdf.PdfWriter.GetInstance(document, stream);
            document.Open();
            document.Add(new iTextSharp.text.Paragraph(text));
            document.Close();
            return stream.ToArray();
        }
    }

    /// <summary>Indexes the test mails through EMLSearch with the fields the host hands in (MailStore's IndexParams).</summary>
    public class EngineIndexFixture : IDisposable
    {
        /// <summary>
        /// A fresh GUID folder per fixture keeps runs apart, and Dispose deletes it as a whole.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "engine-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string IndexRoot;
        public const string Reader = "reader1";
        public readonly EMLSearch Engine = new EMLSearch();

        public EngineIndexFixture()
        {
            string folder = EngineTestMails.Write(Path.Combine(Root, "mails"));
            IndexRoot = Path.Combine(Root, "Index");
            var attachments = new Dictionary<AttachmentID, Attachment>();
            // The engine fetches attachment bytes by ID through this event while indexing. The
            // dictionary is filled for each mail before that mail's Index call, so the lookup
            // finds its entry.
            Engine.EventGetIndexAttachmentData += id => attachments[(AttachmentID)id];
            Directory.CreateDirectory(Path.Combine(Root, "attachments"));
            WorkerCounter counter;
            // CreateIndex starts the run, and the same counter goes to each Index call and to
            // CloseIndex after the loop.
            Engine.CreateIndex(Path.Combine(IndexRoot, Reader), Reader, folder, out counter, Reader);
            foreach (string file in Directory.GetFiles(folder, "*.eml").OrderBy(f => f))
            {
                MimeMessage message = MimeMessage.Load(file);
                // A mail with a text/calendar part is indexed as an appointment, with a Calendar
                // ItemType. The other three become MAIL items.
                bool calendar = message.BodyParts.Any(p => p.ContentType.IsMimeType("text", "calendar"));
                MailID id = calendar ? new AppointmentID() : new MailID();
                id.m_strMailID = Path.GetFileName(file);
                id.m_strGenericID = file;
                var fields = new Hashtable { { "ItemType", calendar ? "Calendar" : "MAIL" }, { "m_strFolderID", Reader }, { "Subject", message.Subject }, { "Body", message.TextBody } };
                // Attachment IDs are the part's position within its mail ("0", "1", …) under the
                // mail's ID.
                var parts = message.Attachments.Select((p, i) => new { Part = (MimePart)p, Id = new AttachmentID { m_objItemID = id, m_strAttachmentID = i.ToString() } }).ToList();
                foreach (var p in parts)
                {
                    var data = new MemoryStream();
                    p.Part.Content.DecodeTo(data);
                    attachments[p.Id] = new Attachment { Attachment_ID = p.Id, FileName = p.Part.FileName, AsArray = data.ToArray() };
                }
                Engine.Index(new IndexParams
                {
                    FilePath = file, Fields = fields, DateFields = new Hashtable { { "ReceivedDateTime", message.Date.LocalDateTime } }, Id = id, objWorkerCount = counter,
                    FolderID = Reader, AttachFolderPath = Path.Combine(Root, "attachments"), ConcatAllSearchableFieldsIntoNewField = true, SearchableFieldNames = new List<string> { "Subject", "Body" },
                    AttachmentObj = parts.Select(p => new ISearch.AttachField { AttachName = p.Part.FileName, AttachExt = Path.GetExtension(p.Part.FileName), AttachID = p.Id }).ToArray()
                });
            }
            Engine.CloseIndex(counter, Reader, folder);
        }

        public void Dispose()
        {
            // Search state is cleared before the folder goes. A delete that fails with IOException
            // is ignored, so cleanup never fails the test class.
            Engine.ResetSearch();
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    public class EngineTests : IClassFixture<EngineIndexFixture>
    {
        private readonly EngineIndexFixture m_Index;

        public EngineTests(EngineIndexFixture index)
        {
            m_Index = index;
        }

        [Fact]
        public void Index_WritesMailAttachmentAndCalendarWords()
        {
            string lang = Path.Combine(m_Index.IndexRoot, EngineIndexFixture.Reader, "Eng");
            // These counts come from raw term queries, so each term is given in lowercase, the
            // form the assertions expect in the index. For example, "mail" finds the three
            // non-calendar mails.
            Assert.Equal(1, Hits(Path.Combine(lang, "MailStorage"), "Body", "invoice"));
            Assert.Equal(1, Hits(Path.Combine(lang, "MailStorage"), "EML", "attached"));
            Assert.Equal(3, Hits(Path.Combine(lang, "MailStorage"), "ItemType", "mail"));
            // Attachment text goes to its own storage: "marmalade" comes from the .txt and "zebra"
            // from the PDF text.
            Assert.Equal(1, Hits(Path.Combine(lang, "AttachmentStorage"), "ATTACHMENT", "marmalade"));
            Assert.Equal(1, Hits(Path.Combine(lang, "AttachmentStorage"), "ATTACHMENT", "zebra"));
            Assert.Equal(1, Hits(Path.Combine(lang, "CalendarStorage"), "EML", "roadmap"));
        }

        [Fact]
        public void Search_FindsTheItemsInEachMode()
        {
            Assert.Equal(new[] { "mail1.eml" }, Find(ISearch.SearchMode.GeneralSearch, "invoice attached"));
            // A general search needs whole terms, so the prefix "invo" finds nothing there but
            // does match in wildcard mode.
            Assert.Empty(Find(ISearch.SearchMode.GeneralSearch, "invo"));
            Assert.Equal(new[] { "mail1.eml" }, Find(ISearch.SearchMode.Wildcard, "invo"));
            Assert.Equal(new[] { "words.eml" }, Find(ISearch.SearchMode.Wildcard, "zq2999"));
            // "zq2y99" is one character off "zq2999", so the fuzzy search still finds the
            // word-list mail.
            Assert.Equal(new[] { "words.eml" }, Find(ISearch.SearchMode.FuzzySearch, "zq2y99"));
            Assert.Equal(new[] { "mail2.eml" }, Find(ISearch.SearchMode.FuzzySearch, "contrakt"));
            Assert.Equal(new[] { "mail2.eml" }, Find(ISearch.SearchMode.Stem, "reviewing"));
            Assert.Equal(new[] { "mail2.eml" }, Find(ISearch.SearchMode.RegularExpression, "^contr", new[] { "AllNotAnalyzed" }));
            var watch = System.Diagnostics.Stopwatch.StartNew(); // a pre-defined template (Visa): matched inside terms, in well under a second
            // The pattern only matches as a substring: "q299" plus a digit appears inside terms
            // zq2990 to zq2999. The Visa alternative matches no term here.
            Assert.Equal(new[] { "words.eml" }, Find(ISearch.SearchMode.BOOLEAN_SEARCH, "(q299[0-9]|4[0-9]{12}([0-9]{3})?)"));
            Assert.InRange(watch.ElapsedMilliseconds, 0, 1000);
            // In "Please find the invoice attached" three words separate the two terms, so a
            // distance of 4 matches and 1 does not.
            Assert.Equal(new[] { "mail1.eml" }, Find(ISearch.SearchMode.PROXIMITY_SEARCH, "please attached", new[] { "All" }, "4"));
            Assert.Empty(Find(ISearch.SearchMode.PROXIMITY_SEARCH, "please attached", new[] { "All" }, "1"));
            Assert.Equal(new[] { "mail2.eml" }, Find(ISearch.SearchMode.GeneralSearch, null, null, null, ISearch.MessagingItemType.MAIL, Filter("Body", "contract", ISearch.Conjuntions.AND), Filter("Subject", "draft", ISearch.Conjuntions.AND)));
            Assert.Equal(new[] { "mail1.eml", "mail2.eml" }, Find(ISearch.SearchMode.GeneralSearch, null, null, null, ISearch.MessagingItemType.MAIL, Filter("Subject", "invoice", ISearch.Conjuntions.OR), Filter("Subject", "contract", ISearch.Conjuntions.OR)));
            // The NOT filter drops mail1, whose body has "please". The meeting is already excluded
            // by the MAIL item type.
            Assert.Equal(new[] { "mail2.eml", "words.eml" }, Find(ISearch.SearchMode.GeneralSearch, null, null, null, ISearch.MessagingItemType.MAIL, Filter("Body", "please", ISearch.Conjuntions.NOT)));
            Func<string, ISearch.Filter> received = month => new ISearch.Filter { Operand1 = "ReceivedDateTime", Operand2 = month + "/1/2024 12:00:00 AM", Operand3 = month + "/28/2024 11:59:59 PM", Conjuntion = ISearch.Conjuntions.AND, Type = ISearch.SearchType.Date };
            Assert.Equal(new[] { "mail1.eml" }, Find(ISearch.SearchMode.GeneralSearch, "invoice", null, null, ISearch.MessagingItemType.MAIL, received("2")));
            Assert.Empty(Find(ISearch.SearchMode.GeneralSearch, "invoice", null, null, ISearch.MessagingItemType.MAIL, received("3")));
            Assert.Equal(new[] { "meeting.eml" }, Find(ISearch.SearchMode.GeneralSearch, "roadmap", null, null, ISearch.MessagingItemType.APPOINTMENTITEM));
            var noGlobal = new Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> { { ISearch.SearchFilterItem.ItemType, new[] { Filter("ItemType", "Calendar", ISearch.Conjuntions.OR) } },
                { ISearch.SearchFilterItem.PSTPaths, new[] { Filter("m_strFolderID", EngineIndexFixture.Reader, ISearch.Conjuntions.AND) } } };
            // With no Global group, only the item-type and folder filters apply, which leaves the
            // single calendar item.
            Assert.Equal(1, m_Index.Engine.Search(new SearchParams { IndexPath = m_Index.IndexRoot, DicFilterObj = noGlobal, objSearchMode = ISearch.SearchMode.GeneralSearch, itemType = ISearch.MessagingItemType.APPOINTMENTITEM }).TotalHits);
            var attachment = Search(ISearch.SearchMode.GeneralSearch, ISearch.MessagingItemType.ATTACHMENT, Filter("ATTACHMENT", "zebra", ISearch.Conjuntions.AND)).Results.Single();
            // An attachment hit's ItemID is an AttachmentID, and its parent ID leads back to the
            // mail that carries the PDF.
            Assert.Equal("mail2.eml", ((AttachmentID)attachment.ItemID).m_objItemID.m_strMailID);
        }

        [Fact]
        public void GetResultPagesAndHighlights_UntilReset()
        {
            // Three MAIL subjects contain an "o", and the planning meeting is left out by its item
            // type.
            var result = Search(ISearch.SearchMode.Wildcard, ISearch.MessagingItemType.MAIL, Filter("Subject", "o", ISearch.Conjuntions.OR));
            Assert.Equal(3, result.TotalHits);
            // With paging on, StartCount 3 returns from the third hit onward. Of the three hits
            // only one is left, which must equal Results[2].
            var page = m_Index.Engine.GetResult(new GetResultsParams { itemType = ISearch.MessagingItemType.MAIL, StartCount = 3, ConsiderPaging = true });
            Assert.Single(page);
            Assert.Equal(result.Results[2].FilePath, page[0].FilePath);

            Find(ISearch.SearchMode.GeneralSearch, "invoice");
            // Highlighting uses the terms of the last search, here "invoice". It matches
            // case-insensitively, and the trailing comma stays inside the span.
            string highlighted = m_Index.Engine.GetHighlightedToken("Your Invoice, please.", ISearch.MessagingItemType.MAIL);
            Assert.Contains(">Invoice,</span>", highlighted);
            Assert.StartsWith("Your <span", highlighted);

            m_Index.Engine.StopSearch();
            // After StopSearch, a new search still runs and returns its hit.
            Assert.Single(Find(ISearch.SearchMode.GeneralSearch, "invoice"));
            m_Index.Engine.ResetSearch();
            // Once ResetSearch has run, GetResult returns null and highlighting returns an empty
            // string, because no last search is left.
            Assert.Null(m_Index.Engine.GetResult(new GetResultsParams { itemType = ISearch.MessagingItemType.MAIL, StartCount = 1 }));
            Assert.Equal("", m_Index.Engine.GetHighlightedToken("Your Invoice", ISearch.MessagingItemType.MAIL));
        }

        private static ISearch.Filter Filter(string field, string text, ISearch.Conjuntions conjunction)
        {
            return new ISearch.Filter { Operand1 = field, Operand2 = text, Conjuntion = conjunction, Type = ISearch.SearchType.Normal };
        }

        /// <summary>Searches as the UI does: the text on each field as the global (XOR) group, plus user filters.</summary>
        private string[] Find(ISearch.SearchMode mode, string text, string[] fields = null, string distance = null,
            ISearch.MessagingItemType type = ISearch.MessagingItemType.MAIL, params ISearch.Filter[] extra)
        {
            var filters = new List<ISearch.Filter>();
            // Each listed field gets the same text, with Operand3 carrying the proximity distance.
            // Subject and Body are used when no fields are given.
            if (text != null)
                filters.AddRange((fields ?? new[] { "Subject", "Body" }).Select(f => new ISearch.Filter { Operand1 = f, Operand2 = text, Operand3 = distance, Type = ISearch.SearchType.Normal }));
            filters.AddRange(extra);
            var result = Search(mode, type, filters.ToArray());
            // Results are reduced to mail file names and sorted, so assertions do not depend on
            // hit order. A null result list becomes an empty array.
            return (result.Results ?? new List<ISearch.Result>()).Select(r => ((MailID)r.ItemID).m_strMailID).OrderBy(n => n).ToArray();
        }

        private SearchReturnTypeParams Search(ISearch.SearchMode mode, ISearch.MessagingItemType type, params ISearch.Filter[] filters)
        {
            // The global conjunction is a static, so it is set on every call and shared across
            // tests. This is why the tests run one at a time.
            Common.globalConjunction = ISearch.Conjuntions.AND;
            // Attachment searches still filter on the parent's MAIL item type, since attachments
            // belong to mails.
            string itemType = type == ISearch.MessagingItemType.ATTACHMENT ? "MAIL" : type == ISearch.MessagingItemType.MAIL ? "MAIL" : "Calendar";
            var query = new Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]>
            {
                { ISearch.SearchFilterItem.Global, filters },
                { ISearch.SearchFilterItem.ItemType, new[] { Filter("ItemType", itemType, ISearch.Conjuntions.OR) } },
                { ISearch.SearchFilterItem.PSTPaths, new[] { Filter("m_strFolderID", EngineIndexFixture.Reader, ISearch.Conjuntions.AND) } }
            };
            var result = m_Index.Engine.Search(new SearchParams { IndexPath = m_Index.IndexRoot, DicFilterObj = query, objSearchMode = mode, itemType = type });
            Assert.NotNull(result);
            return result;
        }

        private static int Hits(string indexFolder, string field, string term)
        {
            using (var reader = DirectoryReader.Open(Lucene.Net.Store.FSDirectory.Open(indexFolder)))
                return new IndexSearcher(reader).Search(new TermQuery(new Term(field, term)), 10).TotalHits;
        }
    }
}
