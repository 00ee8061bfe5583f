/*
 * Declares the engine contract between the search UI and an index and search engine. Nested
 * serializable classes carry attachments, filters and results across that boundary, and enums name
 * item types, search modes, filter kinds and index types. Derived engines implement the abstract
 * index and search members and report progress through the events. C# lets only the declaring
 * class invoke an event, so derived classes raise them through the protected helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrinoVex.ISearch
{
    /// <summary>
    /// The engine contract: an index and search engine (EMLSearch) derives from it and the UI
    /// talks to it through these members and nested types.
    /// </summary>
    public abstract class ISearch
    {
        /// <summary>
        /// Identifies one attachment of an item by name, extension and id.
        /// </summary>
        [Serializable]
        public class AttachField
        {
            public string AttachName;
            public string AttachExt;
            public object AttachID;
        }

        /// <summary>
        /// One hit: the item's id, its file, and the caller's and content hashes stored when it was
        /// indexed.
        /// </summary>
        [Serializable]
        public class Result
        {
            public object ItemID;
            public string FilePath;
            public string EMLHashCode;
            public string MD5;
        }

        /// <summary>
        /// One search condition; Type selects how the engine reads the operands.
        /// </summary>
        [Serializable]
        public class Filter
        {
            public string Operand1;
            public string Operand2;
            public string Operand3;
            public Conjuntions Conjuntion;
            public SearchType Type;
            public int SeqNo;
        }

        [Serializable]
        public class KeywordSearchResult
        {
            public List<Result> MailResult;
            public List<Result> AttachmentResult;
            public int TotalMailHits;
            public int TotalAttachmentHits;
        }

        /// <summary>XOR (0) groups the global terms: any one field may match.</summary>
        public enum Conjuntions { XOR = 0, AND, OR, NOT }

        /// <summary>
        /// SearchEML turns Normal into Regex and Date into DateTime before searching.
        /// </summary>
        public enum SearchType { Normal, Date, Regex, DateTime }

        /// <summary>
        /// Each alias shares its partner's value, so a Dictionary treats Global and SEARCHWITHIN
        /// (and each other pair) as the same key.
        /// </summary>
        public enum SearchFilterItem
        {
            SEARCHWITHIN, FIELDS, FOLDER, SEARCHIN,
            Global = SEARCHWITHIN, ItemType = FIELDS, FolderPath = FOLDER, PSTPaths = SEARCHIN
        }

        /// <summary>
        /// The first five names are the engine's own; SearchEML maps MAIL and MESSAGE to EMAIL and
        /// the two appointment names to CALENDAR.
        /// </summary>
        public enum MessagingItemType
        {
            EMAIL, CALENDAR, ATTACHMENT, ENTERPRISE_VAULT, MORE,
            MAIL, MESSAGE, APPOINTMENT, APPOINTMENTITEM, CONTACT, NONE, DOCUMENTITEM
        }

        /// <summary>
        /// The engine acts on Standard, WhiteSpace, Fuzzy, Stemming, Regular and ProximitySearch;
        /// the other names are the UI's, mapped by the engine. Names of one mode share its value.
        /// </summary>
        public enum SearchMode
        {
            Standard, WhiteSpace, Fuzzy, Stemming, Regular, ProximitySearch,
            GeneralSearch, Wildcard, RegularExpression, FuzzySearch, PROXIMITY_SEARCH, BOOLEAN_SEARCH,
            Append, DatabaseSearch, MessagingQuery, KEYWORD, GLOBAL_SEARCH, RegexFullSearch,
            PURE_STANDARD_ANAYLYZER, KQL_QUERY_PARSER, COMPLEX_WILDCARD_TEXT, PartialWord, Dynamic,
            Similar, ExactWordSearch, ExactPhraseSearch, StrictPhraseWithForwardWildCardSearch,
            StrictPhraseWithBothWildCardSearch,
            /// <summary>
            /// These aliases equal their targets, so a switch cannot list both Wildcard and
            /// WILDCARD as cases; doing so is a compile-time duplicate.
            /// </summary>
            WILDCARD = Wildcard, WildCards = Wildcard, WildcardSearch = Wildcard,
            Regex = RegularExpression, RegEx = RegularExpression, Stem = Stemming
        }

        public enum ItemType { Contact, Calendar, MAIL, ATTACHMENT }

        /// <summary>
        /// IndexClass lower-cases NOTANALYZED values as single terms, stores NO values without
        /// indexing them, and indexes the other two as full text.
        /// </summary>
        public enum IndexType { ANALYZED, NOTANALYZED, ANALYZED_WITHOUT_NORMS, NO }

        public string IndexPath { get; set; }

        /// <summary>
        /// The out WorkerCounter lets the caller track and wait for the indexing workers of this
        /// index.
        /// </summary>
        public abstract void CreateIndex(string indexPath, string id, string filePath, out WorkerCounter wc, string folderID);
        public abstract void CloseIndex(WorkerCounter wc, string folderID, string filePath);
        public abstract void Index(string filePath, Hashtable fields, Hashtable dateFields, object id, AttachField[] attachments, WorkerCounter wc, string folderID);
        public abstract void Index(IndexParams p);
        public abstract List<Result> GetResult(GetResultsParams p);
        public abstract SearchReturnTypeParams Search(SearchParams p);
        public abstract void StopSearch();
        public abstract void ResetSearch();
        /// <summary>
        /// Returns the body with the last query's hits marked.
        /// </summary>
        public abstract string GetHighlightedToken(string body, MessagingItemType t);

        /// <summary>
        /// The Raise helpers below are the only way derived classes can fire the events they
        /// invoke.
        /// </summary>
        public delegate void AttachmentCreated(AttachmentCreatedParam p);
        public delegate object GetIndexAttachmentData(object tag);
        public delegate void IndexComplete(string id, string filePath);
        public delegate void IndexFlow();

        public event AttachmentCreated eventAttachmentCreated;
        /// <summary>Answered by the host with the attachment (a TORTEZA Attachment) for an AttachID; without it no attachment is indexed.</summary>
        public event GetIndexAttachmentData EventGetIndexAttachmentData;
        public event IndexComplete eventIndexComplete;
        public event IndexFlow eventResumeIndex;
        public event IndexFlow eventReadyToIndex;
        public event IndexFlow eventPauseIndex;

        /// <summary>
        /// The null-conditional call reads the delegate once, so an unsubscribe between the check
        /// and the call cannot cause a NullReferenceException.
        /// </summary>
        protected void RaiseAttachmentCreatedEvent(AttachmentCreatedParam p) { eventAttachmentCreated?.Invoke(p); }
        /// <summary>
        /// Returns null when no handler is attached.
        /// </summary>
        protected object RaiseEventGetIndexAttachmentData(object tag) { return EventGetIndexAttachmentData?.Invoke(tag); }
        protected void RaiseIndexCompleteEvent(string id, string filePath) { eventIndexComplete?.Invoke(id, filePath); }
        protected void RaiseResumeIndexEvent() { eventResumeIndex?.Invoke(); }
        protected void RaiseReadyToIndex() { eventReadyToIndex?.Invoke(); }
        protected void RaisePauseIndexEvent() { eventPauseIndex?.Invoke(); }
    }
}
