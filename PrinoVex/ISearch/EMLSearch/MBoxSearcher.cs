/*
 * Declares two classes that only hold internal, mutable fields and have no methods, so all
 * behaviour comes from the code that fills and reads them.
 */
using System.Collections;
using System.Collections.Generic;
using static PrinoVex.ISearch.ISearch;

namespace PrinoVex.ISearch.EMLSearch
{
    internal class ThreadPoolData
    {
        #region Global variable Declaration

        internal string attachmentFileName           = "";
        internal AttachField attachmentFields;
        internal object Id;
        /// <summary>
        /// ArrayList and Hashtable are untyped, so entries come back as object and whoever reads
        /// them must cast them.
        /// </summary>
        internal ArrayList arrFileMetaData;
        internal string hashcode = null;
        internal string embeddedFilePath = null;
        internal string FolderID = null;
        internal string AttachFolderPath = null;
        internal bool blDecrementWorkerCounter;
        internal bool isEmbedded = false;
        /// <summary>
        /// Indexing starts switched on, while the other flags in this class start false.
        /// </summary>
        internal bool IsDoIndexing = true;
        internal WorkerCounter objWorkerCounter;
        internal Hashtable attachmentHT;
        internal bool DecrementAttachmentTHCount;
        #endregion
    }

    internal class IndexPoolData
    {
        #region Global variable Declaration

        internal string FilePath;
        internal Hashtable Fields;
        internal object Id;
        internal Hashtable datetimeHT;
        internal AttachField[] AttachmentFieldObj;
        internal WorkerCounter objWorkerCounter;
        internal bool blDecrementWorkerCounter;
        internal string FolderID = null;
        internal bool ConcatAllSearchableFieldsIntoNewField = false;
        internal List<string> SearchableFieldNames = null;
        internal string AttachFolderPath = null;
        /// <summary>
        /// Maps each field name to its IndexType and stays null until a caller assigns it, so check
        /// for null before reading it.
        /// </summary>
        internal Dictionary<string, IndexType> p_FieldNamesAndItsIndexType = null;
        internal MessageClass.Language m_objLanguages;        
        #endregion
    }
}
