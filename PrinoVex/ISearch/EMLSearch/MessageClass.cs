using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;
using System;
using System.IO;
using System.Reflection;

namespace PrinoVex.ISearch.EMLSearch
{
    /// <summary>
    /// The MessageClass is used to maintain the neccessary properties required for
    /// building the Merge Index.
    /// 
    /// </summary>
    internal static class MessageClass
    {
        internal static log4net.ILog ObjLogger = log4net.LogManager.GetLogger("");
        internal static long IndexFolderLen = 50;
        internal static long MergeIndexFolderLen = 900;
        internal static string IndexFolderName = "CDTIndex";
        internal static string MergedIndexFolderName = "MergedCDTIndex";


        /// <summary>
        /// Lucene field keys. Documents already indexed carry these exact names, so renaming one
        /// hides the old data from queries on the new name.
        /// </summary>
        internal static string DocContent = "EML";
        internal static string AttachmentContent = "ATTACHMENT";
        internal static string AttachmentExt = "ATTACHMENT_EXT";
        internal static string LocalDate = "LOCALDATE";
        internal static string DocID = "DocId";
        internal static string DocIndex = "IndexNo";
        internal static string FilePath = "FilePath";
        internal static string EMLHashCode = "EMLHashCode";
        internal static string MailID = "m_strMailID";
        internal static string FolderID = "m_strFolderID";
        internal static string MD5 = "MD5";
        internal static string ItemType = "ItemType";
        /// <summary>
        /// mail
        /// attachment
        /// calendar
        /// </summary>
        internal static string AttachmentFolder = "AttachmentStorage";
        internal static string MailFolderName = "MailStorage";
        internal static string CalendarFolderName = "CalendarStorage";

        internal static string TempFolder = "TempFolder";

        /// <summary>
        /// Attachment meta data
        /// </summary>
        internal static string FileMetaData = "title,author,subject,company,comments,application,version,category," +
                                               "keywords,manager,last author,word count,page count,paragraph count," +
                                               "line count,character count,character count (w/spaces),byte count,presentation format," +
                                               "slide count,note count,hidden slides,multimedia clips,date created,date last printed,date last saved," +
                   "editing time (mins),revision,isshared";

        internal static string[] EnglishStopWords = new string[] { "I", "a", "an", "and", "are", "as", "at", "be", "but", "by",
            "for", "if", "in", "into", "is", "it", "if", "no", "not", "of", "on", "or", "such", "that",
            "the", "their", "then", "there", "these", "they", "this", "to", "was", "will", "with" };

        /// <summary>
        /// Comma-separated, lower-case, each with a leading dot and no spaces. Besides images it
        /// lists audio, video and binary types.
        /// </summary>
        internal static string ImagesExt = ".jpeg,.tiff,.gif,.jpg,.png,.bmp,.jfif,.mp3,.dat,.exe,.dll,.dwg,.p7s,.wmv";

        internal class SearchLanguages
        {
            /// <summary>
            /// Set once, on first access to SearchLanguages. It points to XML/SearchLanguages.xml
            /// under the folder of the running assembly.
            /// </summary>
            internal static string XML_File_PATH = Path.Combine(Path.GetDirectoryName(
                                                                Assembly.GetExecutingAssembly().Location),
                                                                "XML", "SearchLanguages.xml");
        }

        /// <summary>
        /// One search language with its display text, its three index classes and the analyzer used
        /// to parse queries.
        /// </summary>
        internal class Language
        {
            /// <summary>
            /// Eg. English,
            /// </summary>
            internal string m_strName = "";
            /// <summary>
            /// Eg. English (US). 
            /// This diplay name will be shown on Search Page
            /// </summary>
            internal string m_strDisplayName = "";
            /// <summary>
            /// IndexFolderName Name. This vlaue musb be same as specified while Indexing
            /// </summary>
            internal string m_strIndexFolderName = "";

            internal IndexClass m_objIndexMailClass;
            internal IndexClass m_objIndexAttachClass;
            internal IndexClass m_objIndexCalendarClass;

            /// <summary>
            /// true = Use this langugae for seraching.
            /// </summary>
            internal bool m_blUseForSearching;

            /// <summary>
            /// Eg. Lucene.Net.Analysis.Standard.StandardAnalyzer
            /// </summary>
            internal Analyzer m_Analyzer;
        }

        internal class Languages
        {
        }

        /// <summary>
        /// Suffixes that begin with an underscore, one per item kind.
        /// </summary>
        internal static string MailFolderID = "_Email";
        internal static string AttachFolderID = "_Attachment";
        internal static string CalendarFolderID = "_Calendar";

        internal static bool IsDeleteAttachFile = true;
        internal static bool IsCreateUnsupported_Attach = false;

        // threading related declaration, made internal to access in all through out the dll at runtime.
        internal static int MAX_THREADS = 50;
        internal static int PAUSE_COUNT = 25;
        internal static int RESUME_COUNT = 5;
        internal static int IndexMergeCnt = 10; // merge after 10 indexes
        /// <summary>
        /// Process-wide totals that start at zero. Being static, they are shared by every thread in
        /// the dll.
        /// </summary>
        internal static int MailsIndexed = 0;
        internal static int AttachmentsIndexed = 0;
        internal static int CalendarIndexed = 0;
    }
}
