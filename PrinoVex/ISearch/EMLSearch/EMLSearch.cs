/*
 * Implements the ISearch contract for EML mail data by delegating indexing to an IndexEML instance
 * and searching to a SearchEML instance. The constructor sets up log4net and copies element names
 * from IndexAttribute.xml into static MessageClass fields that the indexing and search code
 * shares. CreateIndex must run first: it stores IndexPath, builds the IndexEML and forwards its
 * events to the base class. Index and CloseIndex then use that same IndexEML. Search either reuses
 * one cached SearchEML or creates a private one, and GetResult, GetHighlightedToken and
 * ResetSearch work only on the cached one. Exceptions are logged rather than thrown, so failures
 * show up to callers as null or empty results.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.Collections;
using PrinoVex.ISearch.EMLSearch;
using System.Diagnostics;
using Lucene.Net.Search;
using Lucene.Net.Index;
using System.Security.Cryptography.X509Certificates;
using Lucene.Net.Documents;

namespace PrinoVex.ISearch.EMLSearch
{
    public class EMLSearch : ISearch
    {
        #region "members"
        /// <summary>
        /// Prefix used in every log message from this class.
        /// </summary>
        private string m_ClassName;

        //to index data
        private IndexEML ObjIndexEML;

        //to search data
        private SearchEML m_SearchEML;

        /// <summary>
        /// Static, so one flag is shared by every EMLSearch instance: StopSearch sets it and each
        /// Search clears it. It is internal, so other types in this assembly can read it.
        /// </summary>
        internal static bool m_StopSearch;
        #endregion
        #region "Constructor"
        public EMLSearch()
        {
            m_ClassName = "EMLSearch";
            m_SearchEML = null;
            try
            {
                // If configuration or ReadAttribute throws, the rest of the try block is skipped
                // and the error is only logged, leaving MessageClass field names unchanged.
                log4net.Config.XmlConfigurator.Configure();
                ReadAttribute();                
                m_StopSearch = false;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "EMLSearch" + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #region"ISearch Overridden members"
        /// <summary>
        /// This method will create Index files of type.eml
        /// </summary>
        /// <param name="f_IndexPath">String</param>
        /// <param name="f_ID">String</param>
        /// <param name="f_FilePath">String</param>
        public override void CreateIndex(string f_IndexPath, string f_ID, string f_FilePath, out WorkerCounter f_objWorkerCount, string FolderID)
        {
            // Assigned first so the out parameter has a value on every path; callers get null if a
            // failure occurs before IndexEML sets it.
            f_objWorkerCount = null;
            try
            {
                // Index checks this value later and refuses to index while it is null or empty.
                IndexPath = f_IndexPath;
                // Each call replaces the previous IndexEML, so later Index and CloseIndex calls
                // act on the newest one.
                ObjIndexEML = new IndexEML();
                //Issue :1192:Tool crashes during indexing PST file has huge number of MIME files
                //Why issue was there:To check and attache Event once
                //How Fix:Before attach event UnAttach it
                ObjIndexEML.eventPauseIndex -= new IndexEML.PauseIndex(ObjIndexEML_eventPauseIndex);
                ObjIndexEML.eventResumeIndex -= new IndexEML.ResumeIndex(ObjIndexEML_eventResumeIndex);
                ObjIndexEML.eventIndexComplete -= new IndexEML.IndexComplete(ObjIndexEML_eventIndexComplete);
                ObjIndexEML.EventGetIndexAttachmentData -= new IndexEML.GetIndexAttachmentData(ObjIndexEML_EventGetIndexAttachmentData);
                ObjIndexEML.eventReadytToIndex -= new IndexEML.ReadytToIndex(ObjIndexEML_eventRaiseReadyToIndex);
                ObjIndexEML.eventAttachmentCreated -= new IndexEML.AttachmentCreated(ObjIndexEML_eventAttachmentCreated);
                                
                // Subscribed before IndexEML.CreateIndex runs, so any of these events raised
                // during that call already reaches the base-class subscribers.
                ObjIndexEML.EventGetIndexAttachmentData += new IndexEML.GetIndexAttachmentData(ObjIndexEML_EventGetIndexAttachmentData);
                ObjIndexEML.eventPauseIndex += new IndexEML.PauseIndex(ObjIndexEML_eventPauseIndex);
                ObjIndexEML.eventResumeIndex += new IndexEML.ResumeIndex(ObjIndexEML_eventResumeIndex);
                ObjIndexEML.eventIndexComplete += new IndexEML.IndexComplete(ObjIndexEML_eventIndexComplete);
                ObjIndexEML.eventReadytToIndex += new IndexEML.ReadytToIndex(ObjIndexEML_eventRaiseReadyToIndex);
                ObjIndexEML.eventAttachmentCreated += new IndexEML.AttachmentCreated(ObjIndexEML_eventAttachmentCreated);
                ObjIndexEML.CreateIndex(f_IndexPath, f_ID, f_FilePath, out f_objWorkerCount,FolderID);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "CreateIndex" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Each handler below passes IndexEML's event arguments unchanged to the matching base
        /// ISearch raise method.
        /// </summary>
        private void ObjIndexEML_eventAttachmentCreated(AttachmentCreatedParam p_objParam)
        {
            base.RaiseAttachmentCreatedEvent(p_objParam);
        }

        private object ObjIndexEML_EventGetIndexAttachmentData(object SelectedAttachmentTag)
        {
            // The attachment data returned by the base-class handler goes back to IndexEML as this
            // event's result.
            return base.RaiseEventGetIndexAttachmentData(SelectedAttachmentTag);
        }

        private void ObjIndexEML_eventIndexComplete(string f_ID, string f_FilePath)
        {
            base.RaiseIndexCompleteEvent(f_ID, f_FilePath);
        }

        private void ObjIndexEML_eventResumeIndex()
        {
            base.RaiseResumeIndexEvent();
        }

        private void ObjIndexEML_eventRaiseReadyToIndex()
        {
            base.RaiseReadyToIndex();
        }

        private void ObjIndexEML_eventPauseIndex()
        {
            base.RaisePauseIndexEvent();
        }

        /// <summary>
        /// Depends on the IndexEML built by CreateIndex; if CreateIndex was never called, the
        /// resulting NullReferenceException is caught and logged.
        /// </summary>
        public override void CloseIndex(WorkerCounter f_objWorkerCount, string FolderID, string filePath)
        {
            try
            {
                ObjIndexEML.CloseIndex(f_objWorkerCount, FolderID, filePath);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "CloseIndex" + ex.Message + ex.StackTrace);
            }
            finally
            {
                // The parameter is passed by value, so this clears only this method's copy and not
                // the caller's reference.
                f_objWorkerCount = null;
            }
        }
        /// <summary>
        /// This method will index EML's into indexes 
        /// </summary>
        /// <param name="FilePath">String</param>
        /// <param name="Fields">Hhashtable</param>
        /// <param name="DateFields">Hhashtable</param>
        /// <param name="ID">Object</param>
        /// <param name="AttachmentObj">ISearch.AttachField</param>
        public override void Index(string FilePath, Hashtable Fields, Hashtable DateFields, Object ID, ISearch.AttachField[] AttachmentObj, WorkerCounter f_objWorkerCount, string FolderID)
        {
            // Packs the positional arguments into IndexParams; any property not set here keeps its
            // IndexParams default, and FieldAndItsIndexType is explicitly null.
            IndexParams objIndexParams = new IndexParams();

            objIndexParams.FilePath = FilePath;
            objIndexParams.Fields = Fields;
            objIndexParams.DateFields = DateFields;
            objIndexParams.Id = ID;
            objIndexParams.AttachmentObj = AttachmentObj;
            objIndexParams.objWorkerCount = f_objWorkerCount;
            objIndexParams.FolderID = FolderID;
            objIndexParams.FieldAndItsIndexType = null;
            Index(objIndexParams);
        }
        public override void Index(IndexParams p_IndexParams)
        {
            try
            {

                MessageClass.ObjLogger.Info("---In Index Method");
                // Null when CreateIndex was never called, or when it failed before creating
                // IndexEML.
                if (ObjIndexEML == null)
                {
                    MessageClass.ObjLogger.Error(m_ClassName + " -> Create Index fails");
                    return;
                }
                // Empty when CreateIndex was never called on this instance; nothing is indexed in
                // that case.
                if (!String.IsNullOrEmpty(IndexPath))
                {
                    try
                    {
                        // These are static MessageClass settings, so each call overwrites them for
                        // all code that reads them, not just for this file.
                        MessageClass.IsDeleteAttachFile = p_IndexParams.IsDeleteAttachFile;
                        MessageClass.IsCreateUnsupported_Attach = p_IndexParams.IsCreate_Unsupported_Attach;
                        // IndexEML takes the Id argument before DateFields, which is a different
                        // order from this class's positional Index overload.
                        ObjIndexEML.Index(p_IndexParams.FilePath, p_IndexParams.Fields, p_IndexParams.Id, p_IndexParams.DateFields, p_IndexParams.AttachmentObj, p_IndexParams.objWorkerCount, p_IndexParams.FolderID, p_IndexParams.ConcatAllSearchableFieldsIntoNewField, p_IndexParams.SearchableFieldNames, p_IndexParams.AttachFolderPath, p_IndexParams.FieldAndItsIndexType);             
                        p_IndexParams = null;
                    }
                    catch (Exception ex)
                    {
                        MessageClass.ObjLogger.Error(m_ClassName + " -> IndexEml ->" + ex.StackTrace + ex.Message);
                    }

                    finally
                    {
                    }
                }
                else
                {
                    MessageClass.ObjLogger.Error(m_ClassName + "Index Folder Path is Empty");
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "Index" + ex.Message + ex.StackTrace);
            }
            finally
            {
                p_IndexParams = null;
            }
            // Not logged when the early return for a missing IndexEML is taken, because that
            // return leaves the method before this line.
            MessageClass.ObjLogger.Info("---Out Index Method");
        }


        /// <summary>
        /// This method will return Search Results from indexes.
        /// </summary>
        /// <param name="p_GetResultParams">GetResultsParams which consists of parameter required to get result</param>
        /// <returns>Collection of result.</returns>
        public override List<ISearch.Result> GetResult(GetResultsParams p_GetResultParams)
        {
            // Stays null when the parameters are null, no cached searcher exists, or the searcher
            // throws.
            List<ISearch.Result> listOfResult = null;
            try
            {
                if (p_GetResultParams != null)
                {
                    // The cached searcher is set only by a non-thread-safe Search, so results from
                    // thread-safe searches cannot be fetched here.
                    if (m_SearchEML != null)
                    {
                        listOfResult = m_SearchEML.GetResults(p_GetResultParams);
                                                                       
                    }
                    else
                    {
                        MessageClass.ObjLogger.Error(m_ClassName + "->GetResult ErrorMessage: m_SearchEML object is null.");
                    }
                }
                else
                {
                    MessageClass.ObjLogger.Error(m_ClassName + "->GetResult ErrorMessage: p_GetResultParams object is null.");
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> GetResult Message:'" + ex.Message);
                MessageClass.ObjLogger.Error(m_ClassName + " -> GetResult StackTrace:'" + ex.StackTrace);
            }
            return listOfResult;
        }

        /// <summary>
        /// This method will search given query in given indexpath.
        /// </summary>
        /// <param name="p_SearchParams">SearchParams</param>
        /// <returns>SearchReturnTypeParams search result</returns>
        public override SearchReturnTypeParams Search(SearchParams p_SearchParams)
        {
            SearchReturnTypeParams objSearchReturnTypeParams = null;
            try
            {
              
                // A null p_SearchParams throws here; the exception is caught and null is returned.
                if (!String.IsNullOrEmpty(p_SearchParams.IndexPath))
                {
                    // Cleared at the start of each search so that a StopSearch aimed at an earlier
                    // search does not cancel this one.
                    m_StopSearch = false;
                    SearchEML objSearchEML;
                    // Non-thread-safe searches share one cached SearchEML across calls.
                    // Thread-safe searches get a fresh instance that is not stored, so GetResult,
                    // GetHighlightedToken and ResetSearch never see it.
                    if (!p_SearchParams.ThreadSafe)
                    {
                        if (m_SearchEML == null)
                        {
                            objSearchEML = new SearchEML();
                            m_SearchEML = objSearchEML;
                        }
                        else
                        {
                            objSearchEML = m_SearchEML;
                        }
                    }
                    else
                    {
                        objSearchEML = new SearchEML();
                    }
                    objSearchReturnTypeParams = objSearchEML.Search(p_SearchParams);
                }
                else
                {
                    MessageClass.ObjLogger.Error(m_ClassName + "Index Folder Path is Empty");
                }

            }
            catch (Exception ex)
            {             
                MessageClass.ObjLogger.Error(ex.StackTrace);
                MessageClass.ObjLogger.Error(ex.Message);
            }
            finally
            {                
            }
      

            return objSearchReturnTypeParams;
        }
        /// <summary>
        /// This method will stop the searching.
        /// </summary>
        public override void StopSearch()
        {
            // Only sets the shared static flag; the running search reads it to stop.
            m_StopSearch = true;
        }
        /// <summary>
        /// This method will read "IndexAttribute.xml" and will get all element values.
        /// </summary>
        private void ReadAttribute()
        {
            try
            {
                string path;
                // The XML file is looked up in the folder of the executing assembly, not in the
                // current working directory.
                string strPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                path = @Path.Combine(strPath, "IndexAttribute.xml");
                // When the file is absent, the MessageClass fields keep their current values and
                // nothing is logged.
                if (File.Exists(path))
                {
                    XmlTextReader reader = new XmlTextReader(path);
                    // With no resolver, external DTDs or entities named in the file are not
                    // fetched.
                    reader.XmlResolver = null;
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(reader);
                    if (reader != null)
                        reader.Close();
                    // SelectSingleNode returns null for a missing element, and the next InnerText
                    // access throws. The catch then logs it, so fields assigned before the missing
                    // one get new values and the later ones keep their old values.
                    MessageClass.DocID = xmlDoc.SelectSingleNode("Attributes/Common/DocID").InnerText.ToString();
                    MessageClass.DocIndex = xmlDoc.SelectSingleNode("Attributes/Common/DocIndex").InnerText.ToString();
                    MessageClass.FilePath = xmlDoc.SelectSingleNode("Attributes/Common/FilePath").InnerText.ToString();
                    MessageClass.EMLHashCode= xmlDoc.SelectSingleNode("Attributes/Common/EMLHashCode").InnerText.ToString();
                    MessageClass.DocContent = xmlDoc.SelectSingleNode("Attributes/EML/Content").InnerText.ToString();
                    MessageClass.AttachmentContent = xmlDoc.SelectSingleNode("Attributes/Attachment/Content").InnerText.ToString();
                    MessageClass.AttachmentExt = xmlDoc.SelectSingleNode("Attributes/Attachment/Extention").InnerText.ToString();
                    MessageClass.FileMetaData = xmlDoc.SelectSingleNode("Attributes/Attachment/FileMetaData").InnerText.ToString();
                    MessageClass.LocalDate = xmlDoc.SelectSingleNode("Attributes/EML/Date").InnerText.ToString();
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> ReadAttribute ->" + ex.StackTrace + ex.Message);
            }

        }

        public override void ResetSearch()
        {
            try
            {
               // The searcher's readers are closed before the reference is dropped. The next
               // non-thread-safe Search creates a new SearchEML.
               if (m_SearchEML != null)
                   m_SearchEML.CloseReaders();
               m_SearchEML = null;
                // Forces a collection right after the searcher reference is released.
                GC.Collect();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> ReadAttribute ->" + ex.StackTrace + ex.Message);
            }
        }

        public override string GetHighlightedToken(string body, ISearch.MessagingItemType ItemType)
        {
            string result = "";
            try
            {
               // Uses only the cached searcher. If no non-thread-safe search has run since the
               // last ResetSearch, the NullReferenceException is caught and an empty string is
               // returned.
               result = m_SearchEML.GetHighlightedToken(body, ItemType);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->GetHighlightedToken" + ex.StackTrace + ex.Message);
               
            }
            return result;
        }
        #endregion

        #region "ISearch Custom members"
        #endregion  
    }
}
