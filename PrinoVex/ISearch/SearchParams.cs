/*
 * Holds the plain parameter and result objects that pass between the UI and the search engine,
 * plus one static setting shared by both. The types hold data only; the engine reads and fills
 * their fields. The only setup is WorkerCounter's completion event, which starts signaled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace PrinoVex.ISearch
{
    /// <summary>
    /// SearchEML copies this field by field into a new object, so engine-side mapping never changes
    /// the caller's object.
    /// </summary>
    public class SearchParams
    {
        public string IndexPath;
        public Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> DicFilterObj;
        public ISearch.SearchMode objSearchMode;
        public ISearch.MessagingItemType itemType;
        public bool RemoveDuplicateResults;
        public bool ThreadSafe;
    }

    /// <summary>
    /// TotalHits can exceed Results.Count when results are paged.
    /// </summary>
    public class SearchReturnTypeParams
    {
        public List<ISearch.Result> Results;
        public int TotalHits;
    }

    public class GetResultsParams
    {
        public ISearch.MessagingItemType itemType;
        /// <summary>1-based position of the first result wanted.</summary>
        public int StartCount;
        public bool ConsiderPaging;
    }

    /// <summary>
    /// The event starts signaled, so waiting on it before any worker has started returns at once.
    /// </summary>
    public class WorkerCounter
    {
        public int ActiveWorkerCount;
        public bool StopIndex;
        public ManualResetEvent AllWorkerCompletedEvent = new ManualResetEvent(true);
    }

    public class AttachmentCreatedParam
    {
        public string p_AttachFilePath;
        public string p_UniqAttachId;
        public bool IsIndexed;
    }

    /// <summary>
    /// Its field tables and flags take the same shapes IndexClass.IndexDocument reads.
    /// </summary>
    public class IndexParams
    {
        public string FilePath;
        public Hashtable Fields;
        public Hashtable DateFields;
        public object Id;
        public ISearch.AttachField[] AttachmentObj;
        public WorkerCounter objWorkerCount;
        public string FolderID;
        public Dictionary<string, ISearch.IndexType> FieldAndItsIndexType;
        public bool IsDeleteAttachFile;
        public bool IsCreate_Unsupported_Attach;
        public bool ConcatAllSearchableFieldsIntoNewField;
        public List<string> SearchableFieldNames;
        public string AttachFolderPath;
    }

    public static class Common
    {
        /// <summary>The global conjunction chosen in the UI, read by the engine.</summary>
        public static ISearch.Conjuntions globalConjunction;
    }
}
