/*
 * Builds a Lucene index on disk from mails, calendar items and attachments, one Lucene document
 * per item. CreateIndex must run first: it opens or creates the folder's index with the language's
 * analyzer and hands that analyzer back for use on the search side. IndexDocument then turns each
 * item into a document and adds it, using the item's file text (PDF, .eml, HTML or plain text),
 * the caller's field and date tables and an optional combined "All" field. CommitIndex makes the
 * added documents visible, and CloseIndex reports the per-type counts and releases the writer and
 * directory. Counts are kept both per instance and in MessageClass's shared totals, and are raised
 * with Interlocked so concurrent IndexDocument calls lose none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Cjk;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Analysis.Miscellaneous;
using Lucene.Net.Analysis.Pattern;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.Util;
using MimeKit;

namespace PrinoVex.ISearch.EMLSearch
{
    /// <summary>
    /// One Lucene index (mail, attachment or calendar storage of one language) written through an
    /// IndexWriter. Term fields are lower-cased, as the search side parses its queries lower-cased.
    /// </summary>
    internal class IndexClass
    {
        /// <summary>
        /// Picks the counter IndexDocument raises and, for Attachment, the content field name and
        /// the file-based MD5.
        /// </summary>
        internal enum IndexFileType { Eml, Calendar, Attachment }

        /// <summary>Extensions whose text IndexDocument reads (PDF through PDFParser, the rest as text).</summary>
        internal static readonly string[] ExtractableExtensions = { ".pdf", ".csv", ".txt", ".text", ".log", ".xml", ".htm", ".html", ".eml", ".md", ".json", ".ics" };

        /// <summary>Fields kept whole (one lower-cased term), unless the caller names another index type.</summary>
        private static readonly string[] NotAnalyzedFields = { MessageClass.ItemType, MessageClass.FolderID, MessageClass.MailID, "Extension", MessageClass.AttachmentExt, "Attachment_Name", "AttachmentExtension", "AttachmentFilename", "HasAttachment", "Importance" };

        /// <summary>
        /// Gets each searchable value as a separate, analyzed, unstored value.
        /// </summary>
        private const string AllField = "All";
        /// <summary>
        /// Gets all searchable values joined by spaces and stored, split only on whitespace and
        /// lower-cased, so punctuation and stop words stay in its terms.
        /// </summary>
        private const string AllNotAnalyzedField = "AllNotAnalyzed";

        /// <summary>
        /// Null until CreateIndex and again after CloseIndex; an IndexDocument call at those times
        /// throws inside its try and returns false.
        /// </summary>
        private IndexWriter m_Writer;
        private Lucene.Net.Store.Directory m_Directory;
        private string m_FolderID;
        /// <summary>
        /// Documents added since this instance was made; CloseIndex reports them but does not reset
        /// them.
        /// </summary>
        private int m_Mails, m_Attachments, m_Calendars;

        internal static ArrayList GetExtractableExtensionList()
        {
            // A new ArrayList copy on each call, so a caller can change it without touching the
            // static array.
            return new ArrayList(ExtractableExtensions);
        }

        /// <summary>The analyzer documents of this language are indexed with (and highlighted by).</summary>
        internal static Analyzer NewAnalyzer(string languageName)
        {
            // Korean text goes through CJKAnalyzer, which splits CJK runs into overlapping
            // two-character terms instead of relying on spaces.
            if (string.Equals(languageName, "korean", StringComparison.OrdinalIgnoreCase))
                return new ValueGapAnalyzer(new CJKAnalyzer(LuceneVersion.LUCENE_48));
            // For every field except AllNotAnalyzed: whitespace split, lower-case, trim
            // punctuation and symbols from each end, drop tokens left empty, then drop English
            // stop words. For example "(The," becomes "the", which is then removed, and "--"
            // becomes "" and is removed by the length filter.
            Analyzer words = Analyzer.NewAnonymous((field, reader) =>
            {
                Tokenizer source = new WhitespaceTokenizer(LuceneVersion.LUCENE_48, reader);
                TokenStream filter = new LowerCaseFilter(LuceneVersion.LUCENE_48, source);
                // The pattern is anchored at the start or the end, and replace-all strips both
                // ends, so "'quoted'" becomes "quoted" while "e-mail" keeps its inner hyphen.
                filter = new PatternReplaceFilter(filter, new Regex(@"^[\p{P}\p{S}]+|[\p{P}\p{S}]+$"), "", true);
                filter = new LengthFilter(LuceneVersion.LUCENE_48, filter, 1, int.MaxValue);
                filter = new StopFilter(LuceneVersion.LUCENE_48, filter, StopAnalyzer.ENGLISH_STOP_WORDS_SET);
                return new TokenStreamComponents(source, filter);
            });
            // Lower-cases whitespace tokens and nothing more, so "Re:" stays "re:".
            Analyzer whole = Analyzer.NewAnonymous((field, reader) =>
            {
                Tokenizer source = new WhitespaceTokenizer(LuceneVersion.LUCENE_48, reader);
                return new TokenStreamComponents(source, new LowerCaseFilter(LuceneVersion.LUCENE_48, source));
            });
            // Both branches are wrapped so that even multi-valued fields such as All keep the wide
            // gap between their values.
            return new ValueGapAnalyzer(new PerFieldAnalyzerWrapper(words, new Dictionary<string, Analyzer> { { AllNotAnalyzedField, whole } }));
        }

        /// <summary>
        /// An analyzer that sets the values of one field apart by more positions than the proximity
        /// search's largest distance (10,000), so a phrase with a distance never runs from one value into the next.
        /// </summary>
        private sealed class ValueGapAnalyzer : AnalyzerWrapper
        {
            private readonly Analyzer m_Analyzer;

            /// <summary>
            /// Reuses the wrapped analyzer's reuse strategy, so token stream components are cached
            /// the same way the inner analyzer would cache them.
            /// </summary>
            internal ValueGapAnalyzer(Analyzer analyzer) : base(analyzer.Strategy)
            {
                m_Analyzer = analyzer;
            }

            protected override Analyzer GetWrappedAnalyzer(string fieldName)
            {
                return m_Analyzer;
            }

            public override int GetPositionIncrementGap(string fieldName)
            {
                // With the values "a b" and "c" in one field, "c" is placed more than 10,000
                // positions after "b".
                return 10001;
            }
        }

        /// <summary>
        /// CREATE_OR_APPEND keeps documents already in the folder, and creating a directory that
        /// already exists does nothing. The immediate Commit writes a commit point, so a reader can
        /// open even an index that has no documents yet.
        /// </summary>
        internal void CreateIndex(string folderPath, string folderID, string languageName, out Analyzer analyzer)
        {
            analyzer = NewAnalyzer(languageName);
            m_FolderID = folderID;
            System.IO.Directory.CreateDirectory(folderPath);
            m_Directory = FSDirectory.Open(new DirectoryInfo(folderPath));
            IndexWriterConfig config = new IndexWriterConfig(LuceneVersion.LUCENE_48, analyzer);
            config.OpenMode = OpenMode.CREATE_OR_APPEND;
            m_Writer = new IndexWriter(m_Directory, config);
            m_Writer.Commit();
        }

        /// <summary>
        /// Pending adds are only visible to readers opened after this call; it does nothing when no
        /// writer is open.
        /// </summary>
        internal void CommitIndex(string folderID)
        {
            if (m_Writer != null)
                m_Writer.Commit();
        }

        /// <summary>
        /// The counts are read before disposing, and the fields are nulled so that later Commit or
        /// Close calls do nothing.
        /// </summary>
        internal void CloseIndex(string folderID, out int mails, out int attachments, out int calendars)
        {
            mails = m_Mails;
            attachments = m_Attachments;
            calendars = m_Calendars;
            if (m_Writer != null)
                m_Writer.Dispose();
            if (m_Directory != null)
                m_Directory.Dispose();
            m_Writer = null;
            m_Directory = null;
        }

        /// <summary>
        /// Returns true once the document is added; any exception, including a missing writer, a
        /// failed read or a non-serializable id, is logged and gives false.
        /// </summary>
        internal bool IndexDocument(string filePath, Hashtable fields, object id, Hashtable dateFields, IndexFileType type, string md5Hash,
            string unused, string folderID, bool concatAll, List<string> searchableNames, Dictionary<string, ISearch.IndexType> fieldIndexTypes)
        {
            try
            {
                Document doc = new Document();
                // The id is stored as serialized bytes only, so it comes back with a hit but
                // cannot be searched on.
                doc.Add(new StoredField(MessageClass.DocID, ObjectToByteArray(id)));
                string content = ReadContent(filePath);
                string md5 = md5Hash ?? "";
                // An attachment with its file on disk is identified by the hash of its bytes.
                // Every other case keeps the caller's hash, or "" when it is null, while
                // EMLHashCode always keeps the caller's value.
                if (type == IndexFileType.Attachment && !string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                    md5 = ContentMD5(File.ReadAllBytes(filePath));
                doc.Add(new StringField(MessageClass.MD5, md5, Field.Store.YES));
                doc.Add(new StringField(MessageClass.EMLHashCode, md5Hash ?? "", Field.Store.YES));
                // StringField stores the path as one exact term; a null path becomes "".
                doc.Add(new StringField(MessageClass.FilePath, filePath ?? "", Field.Store.YES));

                if (fields != null)
                {
                    foreach (DictionaryEntry entry in fields)
                    {
                        string name = Convert.ToString(entry.Key);
                        ISearch.IndexType indexType;
                        // The caller's map wins; otherwise a name listed in NotAnalyzedFields
                        // (exact, case-sensitive match) is kept whole and any other name is
                        // analyzed.
                        if (fieldIndexTypes == null || !fieldIndexTypes.TryGetValue(name, out indexType))
                            indexType = Array.IndexOf(NotAnalyzedFields, name) >= 0 ? ISearch.IndexType.NOTANALYZED : ISearch.IndexType.ANALYZED;
                        // A collection value becomes one field instance per non-null item, and the
                        // analyzer's gap keeps the items apart.
                        foreach (string value in Values(entry.Value))
                            doc.Add(NewField(name, value, indexType));
                    }
                }

                if (dateFields != null)
                {
                    foreach (DictionaryEntry entry in dateFields)
                    {
                        // Only DateTime values are indexed, and other types are skipped without
                        // error. The millisecond-resolution string sorts in time order, so ranges
                        // can be compared as text.
                        if (entry.Value is DateTime)
                            doc.Add(new StringField(Convert.ToString(entry.Key), DateTools.DateToString((DateTime)entry.Value, DateResolution.MILLISECOND), Field.Store.YES));
                    }
                }

                // Mails and calendar items share DocContent; an empty or unreadable-as-empty file
                // adds no content field.
                if (!string.IsNullOrEmpty(content))
                    doc.Add(new TextField(type == IndexFileType.Attachment ? MessageClass.AttachmentContent : MessageClass.DocContent, content, Field.Store.YES));

                if (concatAll)
                {
                    // Each searchable value is a value of its own (kept apart by ValueGapAnalyzer); the
                    // content only when no field is named, as a mail's content is its subject and body again.
                    List<string> all = new List<string>();
                    // A Hashtable gives null for a missing key, and Values yields nothing for
                    // null, so a listed name the item lacks adds nothing.
                    if (searchableNames != null && fields != null)
                    {
                        foreach (string name in searchableNames)
                            all.AddRange(Values(fields[name]));
                    }
                    if (searchableNames == null || searchableNames.Count == 0)
                        all.Add(content);
                    foreach (string value in all)
                        doc.Add(new TextField(AllField, value, Field.Store.NO));
                    // With no values the field is the empty string.
                    doc.Add(new TextField(AllNotAnalyzedField, string.Join(" ", all), Field.Store.YES));
                }

                m_Writer.AddDocument(doc);
                if (type == IndexFileType.Eml)
                {
                    Interlocked.Increment(ref m_Mails);
                    Interlocked.Increment(ref MessageClass.MailsIndexed);
                }
                else if (type == IndexFileType.Calendar)
                {
                    Interlocked.Increment(ref m_Calendars);
                    Interlocked.Increment(ref MessageClass.CalendarIndexed);
                }
                else
                {
                    Interlocked.Increment(ref m_Attachments);
                    Interlocked.Increment(ref MessageClass.AttachmentsIndexed);
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("IndexClass -> IndexDocument -> " + filePath + " " + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// NOTANALYZED stores one lower-cased term ("PDF" is indexed as "pdf"), NO is stored but
        /// not searchable, and ANALYZED and ANALYZED_WITHOUT_NORMS both become full-text fields.
        /// </summary>
        private static Field NewField(string name, string value, ISearch.IndexType indexType)
        {
            switch (indexType)
            {
                case ISearch.IndexType.NOTANALYZED:
                    return new StringField(name, value.ToLowerInvariant(), Field.Store.YES);
                case ISearch.IndexType.NO:
                    return new StoredField(name, value);
                default:
                    return new TextField(name, value, Field.Store.YES);
            }
        }

        /// <summary>
        /// The string test comes first because a string is itself IEnumerable and would otherwise
        /// be split into its characters. For example 5 yields "5", and {"a", null, "b"} yields "a"
        /// and "b".
        /// </summary>
        private static IEnumerable<string> Values(object value)
        {
            if (value == null)
                yield break;
            if (value is string || !(value is IEnumerable))
            {
                yield return Convert.ToString(value);
                yield break;
            }
            foreach (object item in (IEnumerable)value)
                if (item != null)
                    yield return Convert.ToString(item);
        }

        /// <summary>The text of the file: PDF through PDFParser, .eml through MimeKit, HTML without tags, others as text; "" for no file.</summary>
        private static string ReadContent(string filePath)
        {
            // A null, empty or missing path gives "" instead of an error.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                return "";
            // Lower-casing lets ".PDF" and ".Html" take the same branches as their lower-case
            // forms.
            string ext = Path.GetExtension(filePath).ToLowerInvariant();
            if (ext == ".pdf")
                return new PDFParser().ExtractText(filePath);
            if (ext == ".eml")
            {
                // MimeKit parses the message, so the indexed text is the decoded subject and body
                // rather than the raw MIME source.
                MimeMessage message = MimeMessage.Load(filePath);
                return (message.Subject ?? "") + " " + TextOf(message);
            }
            // Any other extension, whether listed in ExtractableExtensions or not, is read whole
            // as text.
            string text = File.ReadAllText(filePath);
            return ext == ".htm" || ext == ".html" ? StripTags(text) : text;
        }

        /// <summary>The mail's text body, or its HTML body without tags.</summary>
        internal static string TextOf(MimeMessage message)
        {
            // The HTML body is used only when there is no plain-text body; with neither, the
            // result is "".
            return message.TextBody ?? StripTags(message.HtmlBody);
        }

        private static string StripTags(string html)
        {
            // Tags become spaces so that "a<br>b" yields "a b" and not "ab". Entities are decoded
            // after tag removal, so "&lt;b&gt;" remains the visible text "<b>".
            return html == null ? "" : System.Net.WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " "));
        }

        private static string ContentMD5(byte[] data)
        {
            // Gives 32 upper-case hex digits: the dashes BitConverter puts between bytes ("0A-1B")
            // are removed ("0A1B").
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "");
        }

        private static byte[] ObjectToByteArray(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Throws for an object whose type is not serializable; IndexDocument catches it
                // and returns false.
                new BinaryFormatter().Serialize(stream, obj);
                return stream.ToArray();
            }
        }
    }
}
