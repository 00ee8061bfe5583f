/*
 * Builds full-text indexes for mail, calendar and attachment content, with one set of three
 * indexes for each configured language. CreateIndex must run first. It loads the language list,
 * opens the three IndexClass instances for each language, and prepares the extension lists that
 * attachments are checked against. Index then queues one thread-pool work item per language for
 * each item. IndexExecution hashes the item, indexes it into the matching index, and passes each
 * attachment to storeAttachment, which writes the attachment to disk and indexes it under the
 * item's hash. A shared WorkerCounter counts outstanding work. CloseIndex waits for that counter
 * to reach zero, then commits and closes every index.
 */
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using log4net;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using PrinoVex.ISearch;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using static PrinoVex.ISearch.ISearch;

namespace PrinoVex.ISearch.EMLSearch
{
    internal class IndexEML
    {
        /// <summary>
        /// Prefix put in front of every log message this class writes.
        /// </summary>
        string m_ClassName = "IndexEML";
        /// <summary>
        /// CreateIndex sets m_IndexFolderPath, and the folder-path helpers read it as the root of
        /// every language's index folders; ID and FilePath keep the arguments of the latest
        /// CreateIndex call.
        /// </summary>
        string m_IndexFolderPath = null, ID, FilePath;
        public delegate void PauseIndex();
        /// <summary>
        /// Raised whenever the worker counter has reached MessageClass.PAUSE_COUNT or more. Both
        /// Index and every worker's finally block check this, so a handler can be called many times
        /// in a row.
        /// </summary>
        public event PauseIndex eventPauseIndex;

        public delegate void ResumeIndex();
        /// <summary>
        /// Raised whenever the worker counter is at or below MessageClass.RESUME_COUNT. It is
        /// checked at the same points as the pause event, so both can fire in one pass if the two
        /// thresholds overlap.
        /// </summary>
        public event ResumeIndex eventResumeIndex;

        public delegate void IndexComplete(string f_ID, string f_FilePath);
        /// <summary>
        /// CloseIndex raises this with the folder ID and file path it was given, after every
        /// language index has been committed and closed.
        /// </summary>
        public event IndexComplete eventIndexComplete;

        public delegate object GetIndexAttachmentData(object SelectedAttachmentTag);
        /// <summary>
        /// storeAttachment calls this with an attachment's AttachID and casts the result to
        /// Attachment. With no handler, or a null result, the attachment is neither written nor
        /// indexed.
        /// </summary>
        public event GetIndexAttachmentData EventGetIndexAttachmentData;

        public delegate void ReadytToIndex();
        /// <summary>
        /// Raised from a worker's finally block once the count of queued item work falls to one or
        /// less.
        /// </summary>
        public event ReadytToIndex eventReadytToIndex;

        public delegate void AttachmentCreated(AttachmentCreatedParam p_objParam);
        /// <summary>
        /// Reports each attachment file written, with its unique ID and whether IndexDocument
        /// returned true for it.
        /// </summary>
        public event AttachmentCreated eventAttachmentCreated;

        /// <summary>
        /// Extensions that have a registered content handler, or the IndexClass fallback list;
        /// indexAttachment looks up each lowercased attachment extension here.
        /// </summary>
        ArrayList m_SupportedFilterList = null;
        /// <summary>
        /// Extensions that are indexed even when the registry list or the image-extension check
        /// would exclude them.
        /// </summary>
        private ArrayList m_CustomSupportedExtensionList = null;
        /// <summary>
        /// Keyed by language name and filled by GetLanguageList. Each Language value holds that
        /// language's three IndexClass instances, which Index, IndexExecution, storeAttachment and
        /// CloseIndex all use.
        /// </summary>
        private Dictionary<string, MessageClass.Language> LanguageDictionary = null;
        /// <summary>
        /// Serializes calls to saveEmbeddedObj, so only one embedded message is converted to a file
        /// at a time.
        /// </summary>
        private object obj1 = new object();
        private int m_threadCnt;
        /// <summary>
        /// Counts queued IndexExecution items that have not finished. It drives eventReadytToIndex,
        /// separately from the WorkerCounter that CloseIndex waits on.
        /// </summary>
        private int m_MailThreadPoolCnt;
        private object m_AttachmentLock = new object();
        private int m_AttachmentThCount = 0;
        private int m_MaxAttachmetsToProcess = 5;
        private ManualResetEvent m_ReadyToQueueAttachment = new ManualResetEvent(false);
        private object m_AttachmentResetEventLock = new object();
        private string IndexFolderPath = "D:\\";
        /// <summary>
        /// Held while a free file name is chosen and the file is written, so two workers cannot
        /// settle on the same "(n)" name.
        /// </summary>
        private object m_writeAttachmentLock = new object();
        private int TotalCount = 0;

        /// <summary>
        /// Prepares indexing for one source file. Per language, it creates mail, attachment and
        /// calendar indexes under m_IndexFolderPath, and the folder IDs built here from FolderID
        /// must match the ones Index, storeAttachment and CloseIndex build later. The caller must
        /// pass the returned WorkerCounter to Index and CloseIndex.
        /// </summary>
        internal void CreateIndex(string IndexFolderPath, string f_ID, string f_FilePath, out WorkerCounter m_objWorkerCount, string FolderID)
        {
            string l_IndexFolderPath = "";
            // Assigned before the try so the out parameter is definitely set; if anything throws
            // before the next assignment, the caller gets null.
            m_objWorkerCount = null;
            try
            {
                this.ID = f_ID;
                this.FilePath = f_FilePath;
                this.m_IndexFolderPath = IndexFolderPath;

                m_objWorkerCount = new WorkerCounter();

                MessageClass.Language l_objLanguage = null;

                // With no language file, this holds a single English entry with folder "Eng"; with
                // an empty decrypted file it is empty, and then no indexes are created and Index
                // queues nothing.
                LanguageDictionary = GetLanguageList();

                //---------------Create Index Folders-------------------------------
                foreach (KeyValuePair<string, MessageClass.Language> l_Pair in LanguageDictionary)
                {
                    l_objLanguage = l_Pair.Value;

                    // Each language gets its own mail, attachment and calendar index under
                    // <index folder>/<language folder>. The folder IDs built here must match the ones
                    // CloseIndex later commits and closes.
                    l_IndexFolderPath = getEMLIndexFolderPath(l_objLanguage.m_strIndexFolderName);
                    l_objLanguage.m_objIndexMailClass = new IndexClass();
                    // All three CreateIndex calls write the same m_Analyzer field, so the value
                    // left afterwards is the one from the calendar index call.
                    l_objLanguage.m_objIndexMailClass.CreateIndex(l_IndexFolderPath, GetMailFolderID(FolderID, l_objLanguage.m_strIndexFolderName), l_objLanguage.m_strName, out l_objLanguage.m_Analyzer);

                    l_IndexFolderPath = getAttachmentIndexFolderPath(l_objLanguage.m_strIndexFolderName);
                    l_objLanguage.m_objIndexAttachClass = new IndexClass();
                    l_objLanguage.m_objIndexAttachClass.CreateIndex(l_IndexFolderPath, getAttachFolderID(FolderID, l_objLanguage.m_strIndexFolderName), l_objLanguage.m_strName, out l_objLanguage.m_Analyzer);

                    l_IndexFolderPath = GetCalendarIndexFolderPath(l_objLanguage.m_strIndexFolderName);
                    l_objLanguage.m_objIndexCalendarClass = new IndexClass();
                    l_objLanguage.m_objIndexCalendarClass.CreateIndex(l_IndexFolderPath, GetCalendarFolderID(FolderID, l_objLanguage.m_strIndexFolderName), l_objLanguage.m_strName, out l_objLanguage.m_Analyzer);
                }
                //---------------------Gets Supported List based on registry (none under Mono: the extensions IndexClass reads)------------
                m_SupportedFilterList = GetFilterList() ?? IndexClass.GetExtractableExtensionList();
                // GetFilterList returns lowercase extensions with a leading dot, such as ".docx",
                // and the custom list uses the same form, because indexAttachment compares
                // lowercased AttachExt values against both.
                m_CustomSupportedExtensionList = getCustomSupoortedExtensionList();
            }
            catch (Exception ex)
            {
                // The error is only logged. Languages after a failing one keep null index fields,
                // which CloseIndex skips through its null checks.
                MessageClass.ObjLogger.Error(m_ClassName + " -> CreateIndex ->" + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// Returns a new list holding ".pdf" and ".csv" on each call, always with the leading dot.
        /// </summary>
        private ArrayList getCustomSupoortedExtensionList()
        {
            ArrayList arrCustomSupoortedExtension = new ArrayList();
            try
            {
                arrCustomSupoortedExtension.Add(".pdf");
                arrCustomSupoortedExtension.Add(".csv");
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> getCustomSupoortedExtensionList ->" + ex.StackTrace + ex.Message);
            }
            return arrCustomSupoortedExtension;
        }

        /// <summary>
        /// Blocks until all workers for this file are done, or StopIndex is set. It then commits
        /// and closes every language's indexes using the same folder IDs CreateIndex used, and
        /// raises eventIndexComplete.
        /// </summary>
        internal void CloseIndex(WorkerCounter m_objWorkerCount, string FolderID, string filePath)
        {
            try
            {
                int MailProcessedCount = 0;
                int AttachmentCount = 0;
                int CalendarCount = 0;
                MessageClass.Language l_objLanguage = null;
                // The wait wakes at least every 100 ms and rechecks the count. Because Reset comes
                // before WaitOne, a Set from the last worker that happens just before the Reset is
                // lost, and only the timeout brings the loop back to see the zero.
                while (m_objWorkerCount.ActiveWorkerCount != 0 && m_objWorkerCount.StopIndex == false)
                {
                    m_objWorkerCount.AllWorkerCompletedEvent.Reset();
                    m_objWorkerCount.AllWorkerCompletedEvent.WaitOne(100);
                }
                #region Closing all languages Indexes
                // Each index is committed before it is closed. Null checks cover languages whose
                // CreateIndex step failed partway.
                foreach (KeyValuePair<string, MessageClass.Language> l_Pair in LanguageDictionary)
                {
                    l_objLanguage = l_Pair.Value;
                    if (l_objLanguage.m_objIndexMailClass != null)
                    {
                        l_objLanguage.m_objIndexMailClass.CommitIndex(GetMailFolderID(FolderID, l_objLanguage.m_strIndexFolderName));
                        // Every CloseIndex call overwrites all three out counts. The numbers
                        // logged below therefore come from the last non-null index closed,
                        // normally the calendar index of the last language enumerated.
                        l_objLanguage.m_objIndexMailClass.CloseIndex(GetMailFolderID(FolderID, l_objLanguage.m_strIndexFolderName), out MailProcessedCount, out AttachmentCount, out CalendarCount);
                    }
                    if (l_objLanguage.m_objIndexAttachClass != null)
                    {
                        l_objLanguage.m_objIndexAttachClass.CommitIndex(getAttachFolderID(FolderID, l_objLanguage.m_strIndexFolderName));
                        l_objLanguage.m_objIndexAttachClass.CloseIndex(getAttachFolderID(FolderID, l_objLanguage.m_strIndexFolderName), out MailProcessedCount, out AttachmentCount, out CalendarCount);
                    }
                    if (l_objLanguage.m_objIndexCalendarClass != null)
                    {
                        l_objLanguage.m_objIndexCalendarClass.CommitIndex(GetCalendarFolderID(FolderID, l_objLanguage.m_strIndexFolderName));
                        l_objLanguage.m_objIndexCalendarClass.CloseIndex(GetCalendarFolderID(FolderID, l_objLanguage.m_strIndexFolderName), out MailProcessedCount, out AttachmentCount, out CalendarCount);
                    }
                }

                MessageClass.ObjLogger.Error(m_ClassName + " -> CloseIndex ->" + "****Index Closed****");
                #endregion
                // The log line, the reset of the MessageClass counters and the completion event
                // happen only when a handler is attached.
                if (this.eventIndexComplete != null)
                {
                    MessageClass.ObjLogger.Error(m_ClassName + "Indexed files count for file:'" + filePath + "' is MailsIndexed:" + MailProcessedCount.ToString() + " AttachmentsIndexed:" + AttachmentCount.ToString() + " CalendarsIndexed :" + CalendarCount.ToString());
                    MessageClass.MailsIndexed = 0;
                    MessageClass.AttachmentsIndexed = 0;
                    MessageClass.CalendarIndexed = 0;
                    this.eventIndexComplete(FolderID, filePath);
                }
                // The finally block collects again, so on success a full garbage collection runs
                // twice.
                GC.Collect();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> CloseIndex ->" + ex.StackTrace + ex.Message);
            }
            finally
            {
                m_objWorkerCount = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Builds the mail index ID for one language. For FolderID "F1" and folder name "Eng", the
        /// result is "F1_Eng" followed by MessageClass.MailFolderID. On an exception it returns an
        /// empty string.
        /// </summary>
        private string GetMailFolderID(string FolderID, string p_strLangFolderName)
        {
            string MailFolderId = "";
            try
            {
                MailFolderId = FolderID + "_" + p_strLangFolderName + MessageClass.MailFolderID;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> GetMailFolderID ->" + ex.StackTrace + ex.Message);
            }
            return MailFolderId;
        }

        /// <summary>
        /// Same pattern as the mail ID, ending in MessageClass.CalendarFolderID instead;
        /// CreateIndex, IndexExecution and CloseIndex must all use this one helper for calendar
        /// IDs.
        /// </summary>
        private string GetCalendarFolderID(string FolderID, string p_strLangFolderName)
        {
            string MailFolderId = "";
            try
            {
                MailFolderId = FolderID + "_" + p_strLangFolderName + MessageClass.CalendarFolderID;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> GetCalendarFolderID ->" + ex.StackTrace + ex.Message);
            }
            return MailFolderId;
        }

        /// <summary>
        /// Same pattern, ending in MessageClass.AttachFolderID; storeAttachment uses it to index
        /// each attachment into its language's attachment index.
        /// </summary>
        private string getAttachFolderID(string FolderID, string p_strLangFolderName)
        {
            string AttachmentFolderID = "";
            try
            {
                AttachmentFolderID = FolderID + "_" + p_strLangFolderName + MessageClass.AttachFolderID;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> getMailFolderID ->" + ex.StackTrace + ex.Message);
            }
            return AttachmentFolderID;
        }

        /// <summary>
        /// Queues one IndexExecution work item per language for a single item. Every work item
        /// shares the same Fields table, attachment array and WorkerCounter, so workers of
        /// different languages see each other's changes to Fields.
        /// </summary>
        internal void Index(string FilePath, Hashtable Fields, object Id, Hashtable datetimeHT, AttachField[] AttachmentObj, WorkerCounter f_objWorkerCount, string FolderID,
            bool ConcatAllSearchableFieldsIntoNewField, List<string> SearchableFieldNames, string p_AttachFolderPath, Dictionary<string, ISearch.IndexType> p_FieldNamesAndItsIndexType)
        {
            MessageClass.ObjLogger.Info("---IndexEML--In Index Method");
            IndexPoolData objIndexPoolData;
            MessageClass.Language l_objLanguage = null;
            try
            {
                #region Multi Language Support----------
                // With an empty language dictionary the loop does nothing, so the counter is never
                // incremented and the item is never indexed.
                foreach (KeyValuePair<string, MessageClass.Language> l_Pair in LanguageDictionary)
                {
                    l_objLanguage = l_Pair.Value;

                    // Each pool object holds references, not copies, of the caller's tables and
                    // lists.
                    objIndexPoolData = new IndexPoolData();
                    objIndexPoolData.FilePath = FilePath;
                    objIndexPoolData.Fields = Fields;
                    objIndexPoolData.Id = Id;
                    objIndexPoolData.datetimeHT = datetimeHT;
                    objIndexPoolData.AttachmentFieldObj = AttachmentObj;
                    objIndexPoolData.objWorkerCounter = f_objWorkerCount;
                    objIndexPoolData.blDecrementWorkerCounter = true;
                    objIndexPoolData.FolderID = FolderID;
                    objIndexPoolData.ConcatAllSearchableFieldsIntoNewField = ConcatAllSearchableFieldsIntoNewField;
                    objIndexPoolData.SearchableFieldNames = SearchableFieldNames;
                    objIndexPoolData.AttachFolderPath = p_AttachFolderPath;
                    objIndexPoolData.p_FieldNamesAndItsIndexType = p_FieldNamesAndItsIndexType;
                    objIndexPoolData.m_objLanguages = l_objLanguage;

                    // The counter is raised before the work is queued. Without this, CloseIndex
                    // could see zero and close the indexes before the worker has even started.
                    Interlocked.Increment(ref f_objWorkerCount.ActiveWorkerCount);
                    //if current worker is gretaer than or equal to pause count then fire event on pause
                    if (objIndexPoolData.objWorkerCounter.ActiveWorkerCount >= MessageClass.PAUSE_COUNT)
                    {
                        if (eventPauseIndex != null)
                            eventPauseIndex();
                    }
                    //if current worker is less than or equal to resume count then fire event on resume
                    if (objIndexPoolData.objWorkerCounter.ActiveWorkerCount <= MessageClass.RESUME_COUNT)
                    {
                        if (eventResumeIndex != null)
                            eventResumeIndex();
                    }

                    // Raised here and lowered in IndexExecution's finally block, so it tracks
                    // queued item work that has not finished.
                    Interlocked.Increment(ref m_MailThreadPoolCnt);
                    // IndexExecution runs on a thread-pool thread, so Index returns before any
                    // indexing is done.
                    ThreadPool.QueueUserWorkItem(IndexExecution, objIndexPoolData);
                }
                #endregion-------------------------
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> Index->" + ex.StackTrace + ex.Message);
            }
            finally
            {
                try
                {
                    // Clearing these parameters only drops this method's own references; the
                    // queued work items still hold the objects.
                    AttachmentObj = null;
                    Fields = null;
                    SearchableFieldNames = null;
                    f_objWorkerCount = null;
                }
                catch (Exception ex)
                {
                    MessageClass.ObjLogger.Error(m_ClassName + " -> Index Finally->" + ex.StackTrace + ex.Message);
                }
            }
            MessageClass.ObjLogger.Info("---IndexEML--Out Index Method");
        }

        /// <summary>
        /// Thread-pool body for one item in one language. It adds attachment-name metadata for
        /// mail, hashes the item according to its ItemType, indexes it into that language's mail or
        /// calendar index, and then processes the attachments synchronously on this same thread.
        /// Its finally block always lowers the counters raised by Index.
        /// </summary>
        private void IndexExecution(object IndexObj)
        {
            MessageClass.ObjLogger.Info("---IndexEML--In IndexExecution Method");
            string hashCode = "";
            string FilePath;
            Hashtable Fields;
            object Id;
            Hashtable datetimeHT;
            AttachField[] AttachmentObj;
            string f_FolderID = null;
            Hashtable attachmentHT = null;
            IndexPoolData p_indexPoolData = null;
            MessageClass.Language l_objLanguage = null;
            try
            {
                // Unboxes the IndexPoolData queued by Index. A failing cast goes to the catch
                // below, and the finally block then throws on the null pool object and logs that
                // too.
                p_indexPoolData = (IndexPoolData)IndexObj;
                FilePath = (string)p_indexPoolData.FilePath;
                Fields = (Hashtable)p_indexPoolData.Fields;
                Id = (object)p_indexPoolData.Id;
                datetimeHT = (Hashtable)p_indexPoolData.datetimeHT;
                AttachmentObj = (AttachField[])p_indexPoolData.AttachmentFieldObj;
                f_FolderID = (string)p_indexPoolData.FolderID;
                l_objLanguage = p_indexPoolData.m_objLanguages;

                // The MAIL test compares case-sensitively, while Calendar and Contact compare
                // case-insensitively. Any other ItemType indexes no item document, and its
                // attachments are still processed with an empty hash.
                if (Fields["ItemType"] != null && Fields["ItemType"].ToString() == ISearch.ItemType.MAIL.ToString())
                {

// Adds two list-valued fields, the attachment extensions and names, so the mail document can be
// searched by them.
try
{
    // Items with no attachments get neither key.
    if (AttachmentObj != null && AttachmentObj.Length > 0 && Fields != null)
    {
        var l_extList = new List<string>();   // e.g. "pdf", "docx"
        var l_nameList = new List<string>();  // e.g. "Report.pdf"

        // For attachments " Report.PDF " and "notes", the name list becomes ["Report.PDF",
        // "notes"] and the extension list becomes ["pdf"], since "notes" has no extension.
        for (int i = 0; i < AttachmentObj.Length; i++)
        {
            var att = AttachmentObj[i];
            if (att == null) continue;

            string name = att.AttachName;
            if (string.IsNullOrWhiteSpace(name))
                continue;

            // The name is kept even when the extension test below skips the entry.
            l_nameList.Add(name.Trim());

            // A trailing space survives into the extension, as ".PDF " for " Report.PDF ", which
            // is why the result is trimmed before the dot is removed.
            string ext = System.IO.Path.GetExtension(name);

            if (string.IsNullOrWhiteSpace(ext))
                continue;

            // Normalize extension: trim, remove leading dot, lowercase
            ext = ext.Trim().TrimStart('.').ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(ext))
                continue;

            l_extList.Add(ext);
        }

        // Every language worker of the item shares Fields: the first one to get here adds the
        // lists, under the table's lock, before any worker reads the table to index it.
        lock (Fields.SyncRoot)
        {
            if (l_extList.Count > 0 && !Fields.ContainsKey("AttachmentExtension"))
                Fields["AttachmentExtension"] = l_extList;

            if (l_nameList.Count > 0 && !Fields.ContainsKey("AttachmentFilename"))
                Fields["AttachmentFilename"] = l_nameList;
        }
    }
}
catch
{
    // Never let synthesized metadata break the main EML index flow.
}
                //hashcode generated..
                                    hashCode = getEMLHashCode(Fields, AttachmentObj);

                                    // getEMLHashCode reads none of the attachment keys added
                                    // above, so every language worker of the same mail gets the
                                    // same hash. That hash is also passed to each of the mail's
                                    // attachments.
                                    l_objLanguage.m_objIndexMailClass.IndexDocument(FilePath, Fields, Id, datetimeHT, IndexClass.IndexFileType.Eml, hashCode, "", GetMailFolderID(f_FolderID, l_objLanguage.m_strIndexFolderName), p_indexPoolData.ConcatAllSearchableFieldsIntoNewField, p_indexPoolData.SearchableFieldNames, p_indexPoolData.p_FieldNamesAndItsIndexType);
                }
                else if (Fields["ItemType"] != null && Fields["ItemType"].ToString().ToUpper() == ISearch.ItemType.Calendar.ToString().ToUpper())
                {
                    // Calendar items go to the calendar index of this worker's language, under the
                    // calendar folder ID.
                    hashCode = GetCalendarHashCode(Fields, AttachmentObj);
                    l_objLanguage.m_objIndexCalendarClass.IndexDocument(FilePath, Fields, Id, datetimeHT, IndexClass.IndexFileType.Calendar, hashCode, "", GetCalendarFolderID(f_FolderID, l_objLanguage.m_strIndexFolderName), p_indexPoolData.ConcatAllSearchableFieldsIntoNewField, p_indexPoolData.SearchableFieldNames, p_indexPoolData.p_FieldNamesAndItsIndexType);
                }
                else if (Fields["ItemType"] != null && Fields["ItemType"].ToString().ToUpper() == ISearch.ItemType.Contact.ToString().ToUpper())
                {
                    // Contacts are hashed but not indexed themselves; the hash only tags their
                    // attachment documents.
                    hashCode = getContactHashCode(Fields, AttachmentObj);
                }
                // A new table is made for each worker. It carries the item's folder ID and
                // ItemType into every attachment document, and indexAttachment then adds and
                // replaces the name and extension keys in it for each attachment.
                attachmentHT = new Hashtable();
                if (Fields.Contains("m_strFolderID"))
                {
                    attachmentHT.Add("m_strFolderID", Fields["m_strFolderID"]);
                }
                if (Fields.Contains("ItemType"))
                {
                    attachmentHT.Add("ItemType", Fields["ItemType"]);
                }
                //Attachment parsing
                indexAttachment(FilePath, Id, AttachmentObj, hashCode, attachmentHT, p_indexPoolData.objWorkerCounter, f_FolderID, p_indexPoolData.AttachFolderPath, l_objLanguage);
            }
            catch (Exception ex)
            {
                // A null Fields table ends up here, because the ItemType test dereferences it.
                MessageClass.ObjLogger.Error(m_ClassName + " -> IndexExecution->" + ex.StackTrace + ex.Message);
            }
            finally
            {
                // The pause and resume checks use the counter before this worker's own decrement
                // below.
                try
                {
                    //if current worker is greater than or equal to pause count then fire event on pause
                    if (p_indexPoolData.objWorkerCounter.ActiveWorkerCount >= MessageClass.PAUSE_COUNT)
                    {
                        if (eventPauseIndex != null)
                            eventPauseIndex();
                    }
                    //if current worker is less than or equal to resume count then fire event on resume
                    if (p_indexPoolData.objWorkerCounter.ActiveWorkerCount <= MessageClass.RESUME_COUNT)
                    {
                        if (eventResumeIndex != null)
                            eventResumeIndex();
                    }

                    // The worker that brings the counter to zero sets the event CloseIndex is
                    // waiting on. Attachment workers share this counter, so it reaches zero only
                    // after they have finished too.
                    if (p_indexPoolData.blDecrementWorkerCounter)
                    {
                        if (Interlocked.Decrement(ref p_indexPoolData.objWorkerCounter.ActiveWorkerCount) == 0)
                        {
                            p_indexPoolData.objWorkerCounter.AllWorkerCompletedEvent.Set();
                        }
                    }
                    // With two items queued, the first one to finish leaves the count at 1 and
                    // already raises eventReadytToIndex.
                    Interlocked.Decrement(ref m_MailThreadPoolCnt);
                    if (m_MailThreadPoolCnt <= 1)
                    {
                        // Clamps a negative count to zero; this write is not atomic, unlike the
                        // decrement above.
                        if (m_MailThreadPoolCnt < 0)
                            m_MailThreadPoolCnt = 0;
                        //readytoIndex Event triggered when 1 mail is reamining in queue for index...
                        if (eventReadytToIndex != null)
                            eventReadytToIndex();
                    }

                    datetimeHT = null;
                    attachmentHT = null;
                    Fields = null;
                    AttachmentObj = null;
                    p_indexPoolData = null;
                    IndexObj = null;
                    Fields = null;
                }
                catch (Exception ex)
                {
                    MessageClass.ObjLogger.Error(m_ClassName + " -> IndexExecution into Finally->" + ex.StackTrace + ex.Message);
                }
            }
            MessageClass.ObjLogger.Info("---IndexEML--Out IndexExecution Method");
        }

        /// <summary>
        /// Hashes a calendar item into 32 uppercase hex characters. Present fields are written in a
        /// fixed order, each trimmed and followed by a comma, then the attachment part, and the
        /// whole string goes through createMD5Hash. On any exception it logs and returns an empty
        /// string.
        /// </summary>
        private string GetCalendarHashCode(Hashtable Fields, AttachField[] AttachmentObj)
        {
            string hashCode = "";
            StringBuilder sb = new StringBuilder();
            try
            {
                // With only Subject "Hi" and Location "Room 1" present, the string is "Hi,Room
                // 1,". A missing field leaves no placeholder, so the same text in different fields
                // can give the same string.
                if (Fields["Subject"] != null)
                {
                    sb.Append(Fields["Subject"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["Location"] != null)
                {
                    sb.Append(Fields["Location"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["Start"] != null)
                {
                    sb.Append(Fields["Start"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["End"] != null)
                {
                    sb.Append(Fields["End"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["Body"] != null)
                {
                    sb.Append(Fields["Body"].ToString().Trim());
                    sb.Append(",");
                }
                // The attachment part is the count, a comma, then each name followed by its
                // extension with no separator, then one comma. For "a" with ".txt" and "b.doc"
                // with no extension, it is "2,a.txtb.doc,".
                if (AttachmentObj != null && AttachmentObj.Length > 0)
                {
                    sb.Append(AttachmentObj.Length);
                    sb.Append(",");
                    AttachField attachmentObj = null;
                    for (int i = 0; i < AttachmentObj.Length; ++i)
                    {
                        attachmentObj = AttachmentObj[i];
                        // A null array element throws here, and the method then returns an empty
                        // hash.
                        if (!string.IsNullOrEmpty(attachmentObj.AttachName))
                        {
                            sb.Append(attachmentObj.AttachName.Trim());
                            if (!string.IsNullOrEmpty(attachmentObj.AttachExt))
                            {
                                sb.Append(attachmentObj.AttachExt.Trim());
                            }
                        }
                        attachmentObj = null;
                    }
                    sb.Append(",");
                }
                // Trimming only removes whitespace at the ends; the trailing comma is kept.
                hashCode = createMD5Hash(sb.ToString().Trim());
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> getHashCode->" + ex.StackTrace + ex.Message);
            }
            return hashCode;
        }

        /// <summary>
        /// Hashes a contact from fourteen name, address, phone and web fields plus the body and
        /// attachments, in the same comma-separated style as the other hash methods. It returns an
        /// empty string on any exception.
        /// </summary>
        private string getContactHashCode(Hashtable Fields, AttachField[] AttachmentObj)
        {
            string hashCode = "";
            StringBuilder sb = new StringBuilder();
            try
            {
                if (Fields["FullName"] != null)
                {
                    sb.Append(Fields["FullName"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["MailingAddress"] != null)
                {
                    sb.Append(Fields["MailingAddress"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["MobileTelephoneNumber"] != null)
                {
                    sb.Append(Fields["MobileTelephoneNumber"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["BusinessAddress"] != null)
                {
                    sb.Append(Fields["BusinessAddress"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["BusinessTelephoneNumber"] != null)
                {
                    sb.Append(Fields["BusinessTelephoneNumber"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["Categories"] != null)
                {
                    sb.Append(Fields["Categories"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["CompanyName"] != null)
                {
                    sb.Append(Fields["CompanyName"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["Department"] != null)
                {
                    sb.Append(Fields["Department"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["EmailAddress"] != null)
                {
                    sb.Append(Fields["EmailAddress"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["HomeAddress"] != null)
                {
                    sb.Append(Fields["HomeAddress"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["IMAddress"] != null)
                {
                    sb.Append(Fields["IMAddress"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["NickName"] != null)
                {
                    sb.Append(Fields["NickName"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["PrimaryTelephoneNumber"] != null)
                {
                    sb.Append(Fields["PrimaryTelephoneNumber"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["WebPage"] != null)
                {
                    sb.Append(Fields["WebPage"].ToString().Trim());
                    sb.Append(",");
                }
                string body = "";
                if (Fields["Body"] != null)
                {
                    body = Fields["Body"].ToString().Trim();
                    // The body is hashed on its own after all spaces are removed, so bodies that
                    // differ only in spaces give the same hash, while tabs and line breaks still
                    // count.
                    sb.Append(createMD5Hash(body.Replace(" ", string.Empty)));
                    sb.Append(",");
                    body = null;
                }
                // The attachment part has the same layout as in the calendar hash, and a null
                // element empties the result in the same way.
                if (AttachmentObj != null && AttachmentObj.Length > 0)
                {
                    sb.Append(AttachmentObj.Length);
                    sb.Append(",");
                    AttachField attachmentObj = null;
                    for (int i = 0; i < AttachmentObj.Length; ++i)
                    {
                        attachmentObj = AttachmentObj[i];
                        if (!string.IsNullOrEmpty(attachmentObj.AttachName))
                        {
                            sb.Append(attachmentObj.AttachName.Trim());
                            if (!string.IsNullOrEmpty(attachmentObj.AttachExt))
                            {
                                sb.Append(attachmentObj.AttachExt.Trim());
                            }
                        }
                        attachmentObj = null;
                    }
                    sb.Append(",");
                }
                hashCode = createMD5Hash(sb.ToString().Trim());
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> getHashCode->" + ex.StackTrace + ex.Message);
            }
            finally
            {
                Fields = null;
                AttachmentObj = null;
                sb = null;
            }
            return hashCode;
        }

        /// <summary>
        /// Builds the mail hash from recipients, subject, sender, sent and received times, the
        /// space-stripped body hash and the attachment names. Two copies of the same message
        /// therefore get the same hash, even when they come from different files.
        /// </summary>
        private string getEMLHashCode(Hashtable Fields, AttachField[] AttachmentObj)
        {
            MessageClass.ObjLogger.Info("---IndexEML--In getEMLHashCode Method");
            string hashCode = "";
            StringBuilder sb = new StringBuilder();
            try
            {

                if (Fields["To"] != null)
                {
                    sb.Append(Fields["To"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["CC"] != null)
                {
                    sb.Append(Fields["CC"].ToString().Trim());
                    sb.Append(",");
                }

                if (Fields["Subject"] != null)
                {
                    sb.Append(Fields["Subject"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["SenderEmailAddress"] != null)
                {
                    sb.Append(Fields["SenderEmailAddress"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["SenderName"] != null)
                {
                    sb.Append(Fields["SenderName"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["SentOn"] != null)
                {
                    sb.Append(Fields["SentOn"].ToString().Trim());
                    sb.Append(",");
                }
                if (Fields["ReceivedDateTime"] != null)
                {
                    sb.Append(Fields["ReceivedDateTime"].ToString().Trim());
                    sb.Append(",");
                }
                string body = "";
                // As in the contact hash, only the MD5 of the space-free body enters the string,
                // not the body itself.
                if (Fields["Body"] != null)
                {

                    body = Fields["Body"].ToString().Trim();
                    sb.Append(createMD5Hash(body.Replace(" ", string.Empty)));
                    sb.Append(",");
                    body = null;
                }
                if (AttachmentObj != null && AttachmentObj.Length > 0)
                {
                    sb.Append(AttachmentObj.Length);
                    sb.Append(",");
                    AttachField attachmentObj = null;
                    for (int i = 0; i < AttachmentObj.Length; ++i)
                    {
                        attachmentObj = AttachmentObj[i];
                        if (!string.IsNullOrEmpty(attachmentObj.AttachName))
                        {
                            sb.Append(attachmentObj.AttachName.Trim());
                            if (!string.IsNullOrEmpty(attachmentObj.AttachExt))
                            {
                                sb.Append(attachmentObj.AttachExt.Trim());
                            }
                        }
                        attachmentObj = null;
                    }
                    sb.Append(",");
                }
                // A null Fields table or a null attachment element makes this return an empty
                // string, which IndexExecution then passes to every attachment of the item.
                hashCode = createMD5Hash(sb.ToString().Trim());
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> getHashCode->" + ex.StackTrace + ex.Message);
            }
            finally
            {
                Fields = null;
                AttachmentObj = null;
                sb = null;
            }
            MessageClass.ObjLogger.Info("---IndexEML--Out getEMLHashCode Method");
            return hashCode;
        }

        /// <summary>
        /// Runs each attachment of one item through storeAttachment, in order, on the calling
        /// worker thread. Before each call it decides whether the file content should be indexed,
        /// rewrites the name and extension keys in the shared attachmentHT, and raises the worker
        /// counter that storeAttachment's finally block lowers.
        /// </summary>
        private void indexAttachment(string FilePath, object ItemId, AttachField[] AttachmentObj, string hashCode, Hashtable attachmentHT, WorkerCounter objWorkerCounter, string f_FolderID, string p_AttachFolderPath, MessageClass.Language p_objLanguage)
        {
            MessageClass.ObjLogger.Info("---IndexClass--In indexAttachment Method");
            string attachmentFileName = "";
            bool IsDoIndexing = true;
            ArrayList FileMetaData = new ArrayList();
            ThreadPoolData objThreadPoolData;
            AttachField attachmentFields = null;

            try
            {
                if (AttachmentObj != null && AttachmentObj.Length > 0)
                {
                    // MessageClass.FileMetaData is a comma-separated setting; it is split into a
                    // list here for the pool data.
                    string[] arrFileMetaData = MessageClass.FileMetaData.Split(',');
                    FileMetaData.AddRange(arrFileMetaData);

                    m_threadCnt = AttachmentObj.Length;

                    for (int icount = 0; icount < AttachmentObj.Length; icount++)
                    {
                        try
                        {
                            IsDoIndexing = true;
                            attachmentFileName = "";
                            attachmentFields = null;
                            // Null elements are skipped before the counter is raised, so they need
                            // no matching decrement.
                            attachmentFields = AttachmentObj[icount];
                            if (attachmentFields == null)
                                continue;
                            if (!string.IsNullOrEmpty(attachmentFields.AttachName))
                            {
                                // When AttachName is null or empty, the name starts as an empty
                                // string and can end up as just the extension.
                                attachmentFileName = attachmentFields.AttachName.Trim();
                            }
                            // Name "Report" with extension ".pdf" becomes "Report.pdf";
                            // "Report.pdf" stays as it is. The test is a case-sensitive substring
                            // check, so "Report.PDF" becomes "Report.PDF.pdf".
                            if (attachmentFields.AttachExt != null && !attachmentFileName.Contains(attachmentFields.AttachExt))
                                attachmentFileName += attachmentFields.AttachExt;

                            string strExt = attachmentFields.AttachExt;

                            if (strExt != null)
                            {
                                // An extension that appears anywhere in the ImagesExt string, or
                                // that is missing from the supported list, is indexed only if it
                                // is in the custom list or IsCreateUnsupported_Attach is set. A
                                // null extension is always indexed.
                                if ((MessageClass.ImagesExt.ToLower().Contains(strExt.ToLower())) || !m_SupportedFilterList.Contains(strExt.ToLower()))
                                {
                                    if (!m_CustomSupportedExtensionList.Contains(strExt.ToLower()))
                                    {
                                        MessageClass.ObjLogger.Info("--- IFilter not Found for FileName:: " + attachmentFileName);
                                        if (MessageClass.IsCreateUnsupported_Attach)
                                        {
                                            IsDoIndexing = true;
                                        }
                                        else
                                        {
                                            IsDoIndexing = false;
                                        }
                                    }
                                }
                            }

                            // When IsDoIndexing is false, storeAttachment still writes the file
                            // but indexes the attachment's metadata with an empty path.
                            objThreadPoolData = new ThreadPoolData();
                            objThreadPoolData.arrFileMetaData = FileMetaData;
                            objThreadPoolData.Id = attachmentFields.AttachID;
                            objThreadPoolData.attachmentFileName = attachmentFileName;
                            objThreadPoolData.hashcode = hashCode;
                            objThreadPoolData.attachmentFields = attachmentFields;
                            objThreadPoolData.attachmentHT = attachmentHT;
                            objThreadPoolData.objWorkerCounter = objWorkerCounter;
                            objThreadPoolData.blDecrementWorkerCounter = true;
                            objThreadPoolData.FolderID = f_FolderID;
                            objThreadPoolData.AttachFolderPath = p_AttachFolderPath;
                            objThreadPoolData.IsDoIndexing = IsDoIndexing;
                            objThreadPoolData.DecrementAttachmentTHCount = true;
                            // Hashtable.Add throws on a key that already exists, so each key left
                            // over from the previous attachment is removed before it is added
                            // again.
                            if (objThreadPoolData.attachmentHT.ContainsKey("Attachment_Name"))
                                objThreadPoolData.attachmentHT.Remove("Attachment_Name");
                            objThreadPoolData.attachmentHT.Add("Attachment_Name", attachmentFileName);
                            if (objThreadPoolData.attachmentHT.ContainsKey("Extension"))
                                objThreadPoolData.attachmentHT.Remove("Extension");
                            if (objThreadPoolData.attachmentHT.ContainsKey(MessageClass.AttachmentExt))
                                objThreadPoolData.attachmentHT.Remove(MessageClass.AttachmentExt);
                            objThreadPoolData.attachmentHT.Add("Extension", strExt);
                            objThreadPoolData.attachmentHT.Add(MessageClass.AttachmentExt, strExt);
                            // Matched by the decrement in storeAttachment's finally block, which
                            // runs even when storeAttachment returns early.
                            Interlocked.Increment(ref objWorkerCounter.ActiveWorkerCount);
                            // The extension is taken again from the final file name, which may
                            // differ from AttachExt.
                            string m_strExtension = GetExtension(attachmentFileName);

                            bool IsUnSupportedAttahcment = IsUnSupportedAttahchmentForIndexing(m_strExtension);
                            // Both branches store and index the attachment; for image extensions,
                            // only the DecrementAttachmentTHCount flag is cleared first.
                            if (IsUnSupportedAttahcment == false)
                            {
                                storeAttachment(objThreadPoolData, p_objLanguage);
                                FileMetaData = null;
                                attachmentFields = null;
                                objThreadPoolData = null;
                            }
                            else
                            {
                                objThreadPoolData.DecrementAttachmentTHCount = false;
                                storeAttachment(objThreadPoolData, p_objLanguage);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error(m_ClassName + " - > indexAttachment - > " + ex.StackTrace + ex.Message);
                        }
                        finally
                        {
                            FileMetaData = null;
                            attachmentFields = null;
                            objThreadPoolData = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > indexAttachment - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                objThreadPoolData = null;
                AttachmentObj = null;
                attachmentFields = null;
                objWorkerCounter = null;
            }
            MessageClass.ObjLogger.Info("---IndexClass--Out indexAttachment Method");
        }

        /// <summary>
        /// Returns everything from the last dot onward, including the dot, or null when the name is
        /// empty or has no dot.
        /// </summary>
        private string GetExtension(string FileName)
        {
            string extension = null;
            try
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    if (FileName.Contains("."))
                    {
                        // "archive.tar.gz" gives ".gz", and "file." gives ".".
                        extension = FileName.Substring(FileName.LastIndexOf("."));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Info("---IndexEML-> GetExtension-()-> ErrorMessage:'" + ex.Message + "'");
                MessageClass.ObjLogger.Info("---IndexEML-> GetExtension-()-> StackTrace:'" + ex.StackTrace + "'");
            }
            return extension;
        }


        /// <summary>
        /// Returns true when the lowercased extension appears anywhere in the
        /// MessageClass.ImagesExt string; a null or empty extension gives false.
        /// </summary>
        private bool IsUnSupportedAttahchmentForIndexing(string Ext)
        {
            bool flg = false;
            try
            {
                if (!string.IsNullOrEmpty(Ext))
                {
                    // This is substring containment on a string, not a match against a list entry,
                    // so any part of a listed extension also matches.
                    if (MessageClass.ImagesExt.Contains(Ext.ToLower()))
                    {
                        flg = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Info("---IndexEML-> IsUnSupportedAttahchmentForIndexing-()-> ErrorMessage:'" + ex.Message + "'");
                MessageClass.ObjLogger.Info("---IndexEML-> IsUnSupportedAttahchmentForIndexing-()-> StackTrace:'" + ex.StackTrace + "'");
            }
            return flg;
        }

        /// <summary>
        /// Returns the attachment ID's string field, or an empty string if reading it throws,
        /// including when the argument is null.
        /// </summary>
        private string ConvertAttachmentIDToString(AttachmentID p_objAttachmentID)
        {
            string l_AttId = "";
            try
            {
                l_AttId = p_objAttachmentID.m_strAttachmentID;
            }
            catch (Exception)
            {
                l_AttId = "";
            }

            return l_AttId;

        }
 
        /// <summary>
        /// Saves one attachment to a file and indexes it into the attachment index of the given
        /// language. An embedded message is converted to an .eml file; any other attachment has its
        /// bytes written out. The path is passed to IndexDocument, with an empty path when
        /// IsDoIndexing is false, and eventAttachmentCreated is raised with the result. The finally
        /// block always performs the counter decrement that indexAttachment's increment expects.
        /// </summary>
        private void storeAttachment(object obj, MessageClass.Language p_objLanguage)
        {
            MessageClass.ObjLogger.Info("---IndexEML--In storeAttachment Method");
            string FileName = string.Empty;
            string szFileName = "";
            string AppPath = "";
            string attachmentFileName = null;
            string f_FolderID = null;
            string hashcode = string.Empty;
            byte[] attData = null;
            object Id;
            ArrayList FileMetaData;
            System.IO.BinaryWriter binWriter = null;
            AttachField attachmentFields = null;
            Hashtable attachmentHT;
            ThreadPoolData p_objPoolData = null;
            Mail objStoreMail = null;
            Attachment objAttach = null;
            AttachmentCreatedParam p_objAttachmentCreatedParam = null;
            try
            {
                p_objPoolData = (ThreadPoolData)obj;
                attachmentFileName = p_objPoolData.attachmentFileName;
                Id = p_objPoolData.Id;
                FileMetaData = p_objPoolData.arrFileMetaData;
                hashcode = p_objPoolData.hashcode;
                attachmentFields = p_objPoolData.attachmentFields;
                attachmentHT = p_objPoolData.attachmentHT;
                f_FolderID = p_objPoolData.FolderID;

                // Replaces characters that are invalid in file names. Only the extension is kept
                // after the next step, so this matters only for that extension.
                string InvalidFileChars = new string(Path.GetInvalidFileNameChars());
                foreach (char ch in InvalidFileChars)
                {
                    attachmentFileName = attachmentFileName.Replace(ch.ToString(), "_");
                }
                Guid g = Guid.NewGuid();
                // "Q3 Report.pdf" becomes "<new guid>.pdf". The random name keeps workers from
                // colliding, and the original name survives only in attachmentHT.
                attachmentFileName = g.ToString() + Path.GetExtension(attachmentFileName);
                //    requirement to get correct attachment data for embedded attachment

                if (EventGetIndexAttachmentData != null)
                {
                    // The handler must return an Attachment or null; any other type throws here
                    // and is logged by the outer catch.
                    objAttach = (Attachment)EventGetIndexAttachmentData(attachmentFields.AttachID);
                }
                // Returning here skips writing and indexing but still runs the finally block, so
                // the worker counter stays balanced.
                if (objAttach == null)
                    return;
                // An embedded message is saved as an .eml file through saveEmbeddedObj rather than
                // written from AsArray.
                if (objAttach.IsEmbeded)
                {
                    string l_embedEML = "";
                    objStoreMail = (Mail)objAttach.EmbeddedMessage;
                    // obj1 serializes conversions, and saveEmbeddedObj also takes
                    // m_writeAttachmentLock while it chooses the file name.
                    lock (obj1)
                    {
                        l_embedEML = saveEmbeddedObj(objStoreMail, attachmentFileName, p_objPoolData.AttachFolderPath);
                    }
                    bool l_blExists = false;
                    try
                    {
                        // These keys are normally already set by indexAttachment; they are added
                        // only when missing, so Add cannot throw on a duplicate.
                        if (!attachmentHT.ContainsKey("Attachment_Name")) attachmentHT.Add("Attachment_Name", attachmentFields.AttachName);
                        if (!attachmentHT.ContainsKey("Extension")) attachmentHT.Add("Extension", attachmentFields.AttachExt);
                        if (!attachmentHT.ContainsKey(MessageClass.AttachmentExt)) attachmentHT.Add(MessageClass.AttachmentExt, attachmentFields.AttachExt);
                        // With IsDoIndexing false, only the attachment's metadata is indexed, not
                        // the file's content.
                        string l_EmlAttachPath = p_objPoolData.IsDoIndexing ? l_embedEML : string.Empty;
                        // Any exception here is swallowed without a log entry, leaving l_blExists
                        // false.
                        l_blExists = p_objLanguage.m_objIndexAttachClass.IndexDocument(l_EmlAttachPath, attachmentHT, Id, null, IndexClass.IndexFileType.Attachment, hashcode, "", getAttachFolderID(f_FolderID, p_objLanguage.m_strIndexFolderName), false, null, null);
                        if (l_blExists)
                            attachmentHT = null;
                    }
                    catch
                    { }
                    objStoreMail = null;
                    try
                    {
                        // When IsDeleteAttachFile is set, the .eml file is removed after indexing,
                        // yet the event below still reports its path.
                        if (MessageClass.IsDeleteAttachFile)
                        {
                            if (File.Exists(l_embedEML))
                                File.Delete(l_embedEML);
                        }
                    }
                    catch
                    {
                    }
                    // Id is cast to AttachmentID; a different type throws here and is logged by
                    // the outer catch.
                    if (eventAttachmentCreated != null)
                    {
                        p_objAttachmentCreatedParam = new AttachmentCreatedParam();
                        p_objAttachmentCreatedParam.p_AttachFilePath = l_embedEML;
                        p_objAttachmentCreatedParam.p_UniqAttachId = ((AttachmentID)Id).GetUniqueID();
                        p_objAttachmentCreatedParam.IsIndexed = l_blExists;
                        eventAttachmentCreated(p_objAttachmentCreatedParam);
                    }

                }
                else
                {
                    // Other attachments are written from their byte array under the chosen folder.
                    if (!attachmentHT.ContainsKey("Attachment_Name")) attachmentHT.Add("Attachment_Name", attachmentFields.AttachName);
                    if (!attachmentHT.ContainsKey("Extension")) attachmentHT.Add("Extension", attachmentFields.AttachExt);
                    if (!attachmentHT.ContainsKey(MessageClass.AttachmentExt)) attachmentHT.Add(MessageClass.AttachmentExt, attachmentFields.AttachExt);
                    // A null byte array, or an empty file name, leads to only an error log: no
                    // file is written and nothing is indexed.
                    attData = objAttach.AsArray;
                    if (attData != null && !string.IsNullOrEmpty(attachmentFileName))
                    {
                        // With no folder given, files go to MessageClass.TempFolder beside the
                        // running assembly, which is created if it does not exist.
                        if (string.IsNullOrEmpty(p_objPoolData.AttachFolderPath))
                        {
                            AppPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                            AppPath = System.IO.Path.Combine(AppPath, MessageClass.TempFolder);
                            if (!Directory.Exists(AppPath))
                            {
                                Directory.CreateDirectory(AppPath);
                            }
                        }
                        else
                        {
                            AppPath = p_objPoolData.AttachFolderPath;
                        }
                        // Choosing the free name and writing the file are done under one lock, so
                        // no other writer can take the name in between.
                        lock (m_writeAttachmentLock)
                        {
                            szFileName = attachmentFileName;
                            string l_pszFileName = string.Empty;
                            attachmentFileName = Path.Combine(AppPath, attachmentFileName);
                            // If "x.pdf" exists, "x(1).pdf", "x(2).pdf" and so on are tried until
                            // a free name is found.
                            if (File.Exists(attachmentFileName))
                            {
                                long attachcount = 1;
                                while (true)
                                {
                                    l_pszFileName = null;
                                    l_pszFileName = System.IO.Path.GetFileNameWithoutExtension(szFileName) + "(" + attachcount.ToString() + ")" + System.IO.Path.GetExtension(szFileName);
                                    attachmentFileName = Path.Combine(AppPath, l_pszFileName);
                                    if (!File.Exists(attachmentFileName))
                                    {
                                        break;
                                    }
                                    attachcount++;
                                }
                            }
                            try
                            {
                                // A write failure is only logged; the path is still indexed and
                                // reported below.
                                using (binWriter = new BinaryWriter(File.OpenWrite(attachmentFileName)))
                                {
                                    binWriter.Write(attData);
                                    binWriter.Flush();
                                    binWriter.Close();
                                }
                            }
                            catch (Exception)
                            {
                                MessageClass.ObjLogger.Error(m_ClassName + " - > storeAttachment: FAILED TO WRITE -> attachmentFileName:" + attachmentFileName);
                            }
                        }
                        bool l_blExists = false;
                        // This path is passed to IndexDocument with the item's hash and this
                        // language's attachment folder ID.
                        string l_AttachPath = p_objPoolData.IsDoIndexing ? attachmentFileName : string.Empty;
                        l_blExists = p_objLanguage.m_objIndexAttachClass.IndexDocument(l_AttachPath, attachmentHT, Id, null, IndexClass.IndexFileType.Attachment, hashcode, "", getAttachFolderID(f_FolderID, p_objLanguage.m_strIndexFolderName), false, null, null);
                        if (l_blExists)
                            attachmentHT = null;
                        if (eventAttachmentCreated != null)
                        {
                            p_objAttachmentCreatedParam = new AttachmentCreatedParam();
                            p_objAttachmentCreatedParam.p_AttachFilePath = attachmentFileName;
                            p_objAttachmentCreatedParam.p_UniqAttachId = ((AttachmentID)Id).GetUniqueID();
                            p_objAttachmentCreatedParam.IsIndexed = l_blExists;
                            eventAttachmentCreated(p_objAttachmentCreatedParam);
                        }
                    }
                    else
                        MessageClass.ObjLogger.Error("FileName::" + attachmentFileName + " Data is Null");
                }
                // Clears the byte array on the Attachment object the handler returned.
                objAttach.AsArray = null;
                p_objPoolData.attachmentFields = null;
                attachmentFileName = null;
                attData = null;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > storeAttachment - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                // Runs on every path, including the early return and exceptions, so each increment
                // made in indexAttachment is matched.
                try
                {
                    //if current worker is greater than or equal to pause count then fire event on pause
                    if (p_objPoolData.objWorkerCounter.ActiveWorkerCount >= MessageClass.PAUSE_COUNT)
                    {
                        if (eventPauseIndex != null)
                            eventPauseIndex();
                    }
                    //if current worker is less than or equal to resume count then fire event on resume
                    if (p_objPoolData.objWorkerCounter.ActiveWorkerCount <= MessageClass.RESUME_COUNT)
                    {
                        if (eventResumeIndex != null)
                            eventResumeIndex();
                    }

                    if (p_objPoolData.blDecrementWorkerCounter)
                    {
                        // The worker that brings the counter to zero signals CloseIndex.
                        if (Interlocked.Decrement(ref p_objPoolData.objWorkerCounter.ActiveWorkerCount) == 0)
                        {
                            p_objPoolData.objWorkerCounter.AllWorkerCompletedEvent.Set();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageClass.ObjLogger.Error(m_ClassName + " - > storeAttachment into Finally- > " + ex.StackTrace + ex.Message);
                }
                MessageClass.ObjLogger.Info("---IndexEML--Out storeAttachment Method");
            }
        }

        /// <summary>
        /// Writes a byte array to a file under p_AppPath, adding "(1)", "(2)" and so on to the name
        /// until it is free, and returns the final path.
        /// </summary>
        private string CreateFileFromByteArray(string p_AppPath, string p_AttachFileName, byte[] p_AttachData)
        {
            System.IO.BinaryWriter p_binWrite = null;
            string szFileName = "";
            string l_pszFileName = string.Empty;
            try
            {
                 l_pszFileName = System.IO.Path.GetFileName(p_AttachFileName);
                p_AttachFileName = Path.Combine(p_AppPath, p_AttachFileName);
                // The numbered names are built from the bare file name, so with name "a.bin" and
                // an existing "a.bin", "a(1).bin" is tried next.
                if (File.Exists(p_AttachFileName))
                {
                    Int64 attachcount = 1;
                    while (true)
                    {
                        szFileName = string.Empty;
                        szFileName = System.IO.Path.GetFileNameWithoutExtension(l_pszFileName) + "(" + attachcount.ToString() + ")" + System.IO.Path.GetExtension(l_pszFileName);
                        p_AttachFileName = Path.Combine(p_AppPath, szFileName);
                        if (!File.Exists(p_AttachFileName))
                        {
                            break;
                        }
                        attachcount++;
                    }
                }
                try
                {
                    using (p_binWrite = new BinaryWriter(File.OpenWrite(p_AttachFileName)))
                    {
                        p_binWrite.Write(p_AttachData);
                        p_binWrite.Flush();
                        p_binWrite.Close();
                    }
                }
                catch 
                {
                    MessageClass.ObjLogger.Error(m_ClassName + " - > CreateFileFromByteArray() FileName: " + p_AttachFileName);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> CreateFileFromByteArray() -> " + ex.StackTrace + ex.Message);
            }
            // The path is returned even when the write failed, since that failure is only logged.
            return p_AttachFileName;
        }

        /// <summary>
        /// Converts an embedded mail to an .eml file through MailManipulator and returns the path
        /// chosen. A name such as "&lt;guid&gt;.msg" becomes "&lt;guid&gt;.eml" in the attachment
        /// folder, or in the temp folder beside the assembly when no folder is given.
        /// </summary>
        private string saveEmbeddedObj(Mail objMail, string FileName, string p_AttachFolderPath)
        {
            MessageClass.ObjLogger.Info("---IndexEML--In saveEmbeddedObj Method");
            string szFilePath = "";
            string t_eml = "";

            MailManipulator objMailManipulator = null;
            try
            {
                objMailManipulator = new MailManipulator();
                // Unlike storeAttachment, this path does not create the temp folder when it is
                // missing.
                if (string.IsNullOrEmpty(p_AttachFolderPath))
                {
                    t_eml = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    t_eml = System.IO.Path.Combine(t_eml, MessageClass.TempFolder);
                }
                else
                {
                    t_eml = p_AttachFolderPath;
                }

                string InvalidFileChars = new string(Path.GetInvalidFileNameChars());
                foreach (char ch in InvalidFileChars)
                {
                    FileName = FileName.Replace(ch.ToString(), "_");
                }
                // Any extension is replaced with ".eml".
                FileName = System.IO.Path.GetFileNameWithoutExtension(FileName) + ".eml";
                szFilePath = System.IO.Path.Combine(t_eml, FileName);
                // Shares m_writeAttachmentLock with storeAttachment, so both choose free names one
                // at a time.
                lock (m_writeAttachmentLock)
                {
                    int counter = 0;
                    while (File.Exists(szFilePath))
                    {
                        try
                        {
                            szFilePath = System.IO.Path.Combine(t_eml, System.IO.Path.GetFileNameWithoutExtension(FileName) + "(" + (++counter) + ")" + System.IO.Path.GetExtension(FileName));
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error(m_ClassName + " - > saveEmbeddedObj() While() -> " + ex.StackTrace + ex.Message);
                        }
                    }
                    bool l_blResult = objMailManipulator.convertEmailItemToEml(ref objMail, szFilePath, t_eml);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > saveEmbeddedObj - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                objMail = null;
                objMailManipulator = null;
            }
            MessageClass.ObjLogger.Info("---IndexEML--Out saveEmbeddedObj Method");
            // The path is returned whatever convertEmailItemToEml reported; it is an empty string
            // only if something threw before the path was built.
            return szFilePath;
        }

        /// <summary>
        /// For root "C:\Idx" and language folder "Eng", the result is "C:\Idx\Eng\" followed by
        /// MessageClass.MailFolderName.
        /// </summary>
        private string getEMLIndexFolderPath(string f_strLanguageFolderName)
        {
            string l_EMLIndexFolderPath = Path.Combine(m_IndexFolderPath, f_strLanguageFolderName, MessageClass.MailFolderName);
            return l_EMLIndexFolderPath;
        }

        /// <summary>
        /// Builds the calendar index folder for a language, under the same root and language folder
        /// as the mail index.
        /// </summary>
        private string GetCalendarIndexFolderPath(string f_strLanguageFolderName)
        {
            string l_CalendarIndexFolderPath = Path.Combine(m_IndexFolderPath, f_strLanguageFolderName, MessageClass.CalendarFolderName);
            return l_CalendarIndexFolderPath;
        }

        /// <summary>
        /// Builds the attachment index folder for a language, under the same root and language
        /// folder as the mail index.
        /// </summary>
        private string getAttachmentIndexFolderPath(string f_strLanguageFolderName)
        {
            string AttachmentIndexFolderPath = Path.Combine(m_IndexFolderPath, f_strLanguageFolderName, MessageClass.AttachmentFolder);
            return AttachmentIndexFolderPath;
        }

        /// <summary>
        /// Returns the MD5 of the input as 32 uppercase hex characters. If hashing throws,
        /// including on null input, it logs and returns an empty string.
        /// </summary>
        private string createMD5Hash(string input)
        {
            System.Security.Cryptography.MD5 hasher = null;
            byte[] data = null;
            byte[] hash = null;
            StringBuilder sb = new StringBuilder();
            try
            {
                hasher = System.Security.Cryptography.MD5.Create();
                // ASCII encoding turns every non-ASCII character into '?', so strings that differ
                // only in such characters hash the same.
                data = System.Text.Encoding.ASCII.GetBytes(input);
                hash = hasher.ComputeHash(data);
                for (int i = 0; i < hash.Length; ++i)
                {
                    // "X2" formats each byte as two uppercase hex digits, such as 0x0A becoming
                    // "0A".
                    sb.Append(hash[i].ToString("X2"));
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > createMD5Hash - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                input = null;
                data = null;
                hash = null;
                hasher = null;
            }
            // The result is empty if an exception interrupted the loop.
            return sb.ToString();
        }

        /// <summary>
        /// Lists extensions under HKLM\Software\Classes whose key has a PersistentHandler default
        /// value, lowercased and de-duplicated, such as ".docx". It returns null when the Classes
        /// key cannot be opened, and CreateIndex then falls back to IndexClass's list.
        /// </summary>
        public ArrayList GetFilterList()
        {
            ArrayList Exts = new ArrayList();
            String strVal;
            RegistryKey  pKey = Registry.LocalMachine.OpenSubKey("Software\\Classes");
            // A null return tells CreateIndex to use the fallback list; an empty list is not
            // treated the same way.
            if (pKey == null) return null;
            using (RegistryKey root = pKey)
            {
                foreach (string subkeyName in pKey.GetSubKeyNames())
                {
                    //subkeys begin with a dot (".")
                    if (subkeyName[0] == '.')
                    {
                        // Extension keys without a PersistentHandler subkey are skipped.
                        using (RegistryKey subkey = Registry.LocalMachine.OpenSubKey("Software\\Classes\\" + subkeyName + "\\PersistentHandler"))
                        {
                            if (subkey == null) continue;
                            using (subkey)
                            {
                                // Reads the subkey's unnamed default value, which names the
                                // handler.
                                strVal = (String)subkey.GetValue(null);
                            }
                            if (strVal != null)
                            {
                                // Both strings built here are never null, and the query.dll test
                                // looks only at text built from the handler value. In effect, any
                                // extension with a handler value is added.
                                string clsid = "Software\\Classes\\CLSID\\" + strVal + "\\PersistentAddinsRegistered\\{89BCB740-6119-101A-BCB7-00DD010655AF}";
                                string strAddInPath = "Software\\Classes\\CLSID\\" + clsid + "\\InprocServer32";
                                if (strAddInPath != null && clsid != null && strAddInPath.IndexOf("query.dll") < 0)
                                {
                                    // The same extension can come from keys that differ only in
                                    // case, so it is lowercased before the duplicate check.
                                    if(!Exts.Contains(subkeyName.ToLower()))
                                        Exts.Add(subkeyName.ToLower());
                                }
                            }
                        }
                    }
                }
                return Exts;
            }
        }

        /// <summary>
        /// Reads the decrypted language file and returns one Language entry for each Language
        /// element whose CreateIndex attribute is "True". Entries are keyed by the Name attribute.
        /// Every error is logged, and the entries gathered so far are returned.
        /// </summary>
        private Dictionary<string, MessageClass.Language> GetLanguageList()
        {

            String language;
            String strDisplayName;
            String strIndexFolderName;
            MessageClass.Language lang = null;
            Dictionary<string, MessageClass.Language> LanguageDictionary = new Dictionary<string, MessageClass.Language>();
            try
            {
                // When the file is missing, an English entry with folder "Eng" is added, and the
                // throw below only serves to log the problem; that single entry is what gets
                // returned.
                if (!System.IO.File.Exists(MessageClass.SearchLanguages.XML_File_PATH))
                {
                    lang = new MessageClass.Language();
                    lang.m_strName = "English";
                    lang.m_strDisplayName = "English";
                    lang.m_strIndexFolderName = "Eng";
                    LanguageDictionary.Add(lang.m_strName, lang);
                    throw new Exception("Unable to find readers xml file at location:'" + MessageClass.SearchLanguages.XML_File_PATH + "'");
                }
                FileProtection l_objFileProtection = new FileProtection();
                // Decryption is done by FileProtection. An empty result skips parsing, which
                // leaves the dictionary empty.
                String Data = l_objFileProtection.DecryptXMLFile(MessageClass.SearchLanguages.XML_File_PATH);
                if (!string.IsNullOrEmpty(Data))
                {
                    XmlDocument xml = new XmlDocument();
                    xml.LoadXml(Data);
                    XmlNodeList xnl = xml.GetElementsByTagName("Language");
                    if (xnl != null && xnl.Count > 0)
                    {
                        foreach (XmlNode child in xnl)
                        {
                            if (child != null && child.Name == "Language")
                            {
                                language = null;
                                strDisplayName = null;
                                strIndexFolderName = null;
                                // The comparison is case-sensitive, so "true" does not count. A
                                // Language element without a CreateIndex attribute throws here,
                                // ending the scan with the entries added so far.
                                if (child.Attributes["CreateIndex"].Value == "True")
                                {
                                    if (child.Attributes["Name"] != null)
                                        language = child.Attributes["Name"].Value;
                                    if (child.Attributes["DisplayName"] != null)
                                        strDisplayName = child.Attributes["DisplayName"].Value;
                                    // The folder name is read from an attribute spelled
                                    // IndexFoldeName, exactly as written here.
                                    if (child.Attributes["IndexFoldeName"] != null)
                                        strIndexFolderName = child.Attributes["IndexFoldeName"].Value;
                                    lang = new MessageClass.Language();
                                    lang.m_strName = language;
                                    lang.m_strDisplayName = strDisplayName;
                                    lang.m_strIndexFolderName = strIndexFolderName;
                                    // A repeated or missing Name makes Add throw, which stops the
                                    // scan; entries added before that point are kept.
                                    LanguageDictionary.Add(lang.m_strName, lang);
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Unable to find tag 'Language' in readers xml file.");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > GetLanguageList - > " + ex.StackTrace + ex.Message);
            }
            // Index, IndexExecution and CloseIndex all iterate over this dictionary, so its
            // entries decide how many index sets are created and how many workers each item gets.
            return LanguageDictionary;
        }
    }
}
