/*
 * Runs searches over Lucene index folders of mail, appointment and attachment items, and returns
 * the first page of hits as result records with a hit count. SearchDocuments reloads the language
 * list, picks an analyzer and opens one IndexSearcher per matching folder under a MultiSearcher.
 * It then dispatches by search mode to a concept, regular-expression or proximity search, and each
 * of these builds a BooleanQuery from the filter dictionary. Unless the caller asks for thread
 * safety, the searcher and hits are saved per item type, so GetResults can page through them and
 * GetHighlightedToken can reuse the query. Per-search state lives in instance fields, so each new
 * search on an instance replaces what the previous one set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.ComponentModel;
using System.Xml;

using log4net;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.CJK;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers;
using Lucene.Net.Search;
using Lucene.Net.Search.Highlight;
using Contrib.Regex;

using PrinoVex.ISearch;
using ISearch = PrinoVex.ISearch.ISearch;


namespace MailSearch
{
    /// <summary>
    /// SearchDocuments must run first on an instance. GetResults and GetHighlightedToken read only
    /// the entries that a search with threadSafe false has saved, and GetResults also continues
    /// with the MD5 list that search started.
    /// </summary>
    class MailIndexSearch
    {
        /// <summary>
        /// Class name for logging purpose.
        /// </summary>
        private string m_ClassName;
        /// <summary>
        /// Index path.
        /// </summary>
        private string m_IndexPath;
        /// <summary>
        /// Lucene.Net object of Directory.
        /// </summary>
        private Lucene.Net.Store.Directory m_Directory;
        /// <summary>
        /// Lucene.Net object of Analyzer.
        /// </summary>
        private Lucene.Net.Analysis.Analyzer m_Analyzer;
        /// <summary>
        /// Lucene.Net object of MultiSearcher.
        /// </summary>
        private Lucene.Net.Search.MultiSearcher m_MultiSearcher;
        /// <summary>
        /// Indicates whether search words are matched with wildcards.
        /// </summary>
        internal Boolean useWildcards;
        /// <summary>
        /// List to store Reader IDs.
        /// </summary>
        private Dictionary<string, List<string>> m_FolderIDsByReader;
        /// <summary>
        /// Language settings used for searching.
        /// </summary>
        private Dictionary<string, SearchCommon.SearchResources.LanguageInfo> m_Languages;
        /// <summary>
        /// Field to store 'MD5' identifier of the search result item.
        /// </summary>
        private List<string> m_MD5List;
        /// <summary>
        /// Dictionary to store search related data structures.
        /// </summary>
        private Dictionary<ISearch.MessagingItemType, MailIndexSearch.SearchDataStructure> m_SearchDataStructures;

        /// <summary>
        /// Gets all the path of the all indexesd folder based on the filter.
        /// </summary>
        /// <param name="indexPath">Path of index directory belongs to the search criteria.</param>
        /// <param name="includeAttachment">Flag to indicate attachea item selected or not.</param>
        /// <param name="filters">Dictionary objectcontaining filter array to apply.</param>
        /// <param name="itemType">Item type value of Mail,Attachment or AppointmentAttachment.</param>
        /// <returns>Returns array of type string containing the folder path in which search will happen.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        string[] GetIndexFolderPaths(string indexPath, bool includeAttachment, Dictionary<
                                        ISearch.SearchFilterItem,
                                        ISearch.Filter[]> filters,
                                    ISearch.MessagingItemType itemType)
        {
            // Builds the list of index folders to open. For each FolderList filter, it looks under
            // indexPath, then the filter value, then the index folder of every language flagged
            // for searching. There it collects all subfolders, at any depth, whose name matches
            // the pattern picked from the item type. Duplicate paths are dropped, so a folder
            // reached through two filters is opened once. Without a FolderList filter the result
            // is an empty array; on any exception the error is logged and null is returned.
            string[] folderPaths = null;
            string folderPath = "";
            string searchPattern = "";
            ISearch.Filter[] folderFilters = null;
            SearchCommon.SearchResources.LanguageInfo language = null;

            try
            {
                DirectoryInfo indexDirectory = new DirectoryInfo(indexPath);
                List<String> paths = new List<String>();

                // With includeAttachment set, attachment folders are searched whatever the item
                // type. Otherwise Mail, AppointmentAttachment and Attachment each map to their own
                // folder name, and any other item type leaves the pattern empty.
                if (includeAttachment == true)
                {
                    searchPattern = SearchCommon.SearchResources.AttachmentFolder;//For Attachment
                }
                else
                {
                    switch (itemType)
                    {
                        case ISearch.MessagingItemType.Mail:
                            searchPattern = SearchCommon.SearchResources.MailFolderName;
                            break;
                        case ISearch.MessagingItemType.AppointmentAttachment:
                            searchPattern = SearchCommon.SearchResources.CalendarFolderName;
                            break;
                        case ISearch.MessagingItemType.Attachment:
                            searchPattern = SearchCommon.SearchResources.AttachmentFolder;
                            break;
                    }
                }

                if (filters != null && filters.Count > 0 && filters.ContainsKey(ISearch.SearchFilterItem.FolderList))
                {
                    folderFilters = filters[ISearch.SearchFilterItem.FolderList];
                    if (folderFilters != null && folderFilters.Length > 0)
                    {
                        for (int i = 0; i < folderFilters.Length; i++)
                        {
                            if (folderFilters[i] != null && folderFilters[i].Operand2 != null)
                            {
                                // The trimmed value is written back into the caller's filter
                                // object, so leading and trailing spaces are also gone for any
                                // later use of the same dictionary.
                                folderFilters[i].Operand2 = folderFilters[i].Operand2.Trim();

                                folderPath = Path.Combine(indexPath, folderFilters[i].Operand2);
                                foreach (KeyValuePair<string, SearchCommon.SearchResources.LanguageInfo> kvpObj in m_Languages)
                                {
                                    language = kvpObj.Value;
                                    // Only languages flagged by SearchDocuments before this call
                                    // are visited, which is why m_Languages must be filled and
                                    // flagged first. For example, with English and korean loaded
                                    // but only korean flagged, only the korean index folder under
                                    // each filter folder is scanned.
                                    if (language.m_blUseForSearching == true)
                                    {
                                        string languageFolderPath = folderPath + "\\" + language.m_strIndexFolderName;
                                        if (Directory.Exists(languageFolderPath))
                                        {
                                            DirectoryInfo languageFolder = new DirectoryInfo(languageFolderPath);
                                            // SearchOption.AllDirectories matches the pattern at
                                            // every depth below the language folder, not only
                                            // among its direct children.
                                            foreach (DirectoryInfo temp in languageFolder.GetDirectories(searchPattern, SearchOption.AllDirectories))
                                            {
                                                if (!paths.Contains(temp.FullName))
                                                {
                                                    paths.Add(temp.FullName);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Also reached when there is no FolderList filter, which gives an empty array, so
                // no index folder is opened for the search.
                folderPaths = paths.ToArray();
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> getIndexFolderPath ->" + ex.StackTrace + ex.Message);
            }
            return folderPaths;
        }

        /// <summary>
        /// Searches the indexes and gets the searches results with total hits.
        /// </summary>
        /// <param name="searchParams">Search parameters.</param>
        /// <param name="includeAttachment">Flag to indicate attachea item selected or not.</param>
        /// <returns>Returns search results for searching criteria and total hits of the searching criteria.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SearchReturnTypeParams
            SearchDocuments(SearchParams searchParams, bool includeAttachment)
        {
            // Sets up the searcher for one request and hands off to the mode-specific search. The
            // order matters. Languages are reloaded and flagged first because GetIndexFolderPaths
            // visits only flagged languages. Then the folders are opened, and the mode method
            // reads the m_MultiSearcher, m_Directory and m_Analyzer set here. Returns null when
            // the index path is missing, when the mode is none of the handled ones, or when a step
            // fails and is logged.
            DirectoryInfo indexDirectory;
            SearchReturnTypeParams searchResult = null;
            SearchCommon.SearchResources.LanguageInfo language = null;

            try
            {
                // fill paths for jobfolders(i.e Eng,ger...etc..) in search directory
                m_Languages = GetLanguageList();
                m_IndexPath = searchParams.IndexPath;
                if (Directory.Exists(m_IndexPath) == false)
                {
                    SearchCommon.SearchResources.ObjLogger.Info("Folder does not exist:: " + m_IndexPath);
                    return searchResult;
                }

                string[] folderPaths = null;

                // With a single configured language, that language is searched and GetAnalyzer
                // picks CJKAnalyzer for "korean" or StandardAnalyzer for anything else. With
                // several languages and wildcards on, only the entry named "English" is flagged,
                // with StandardAnalyzer. With wildcards off, only "korean" is flagged, with the
                // analyzer GetAnalyzer gives it. The name checks are exact and case-sensitive.
                if (m_Languages.Count == 1)
                {
                    foreach (KeyValuePair<string, SearchCommon.SearchResources.LanguageInfo> kvpObj in m_Languages)
                    {
                        language = kvpObj.Value;
                    }
                    language.m_blUseForSearching = true;
                    m_Analyzer = GetAnalyzer(language.m_strName);
                }
                else
                {
                    m_Analyzer = null;
                    foreach (KeyValuePair<string, SearchCommon.SearchResources.LanguageInfo> kvpObj in m_Languages)
                    {
                        language = kvpObj.Value;
                        if (useWildcards == true)
                        {
                            if (language.m_strName == "English")
                            {
                                language.m_blUseForSearching = true;
                                m_Analyzer = new Lucene.Net.Analysis.Standard.StandardAnalyzer(Lucene.Net.Util.Version.LUCENE_30);
                            }
                        }
                        else
                        {
                            if (language.m_strName == "korean")
                            {
                                language.m_blUseForSearching = true;

                                if (language != null)
                                {
                                    m_Analyzer = GetAnalyzer(language.m_strName);
                                }
                                else
                                {
                                    m_Analyzer = new Lucene.Net.Analysis.Standard.StandardAnalyzer(Lucene.Net.Util.Version.LUCENE_30);
                                }
                            }
                        }
                    }
                    // Reached only with several languages, wildcards off and no "korean" entry.
                    // Every language is then flagged, so GetIndexFolderPaths searches all language
                    // folders and StandardAnalyzer is used.
                    if (m_Analyzer == null && useWildcards == false)
                    {
                        foreach (KeyValuePair<string, SearchCommon.SearchResources.LanguageInfo> kvpObj in m_Languages)
                        {
                            kvpObj.Value.m_blUseForSearching = true;
                        }
                        m_Analyzer = new Lucene.Net.Analysis.Standard.StandardAnalyzer(Lucene.Net.Util.Version.LUCENE_30);
                    }
                }

                folderPaths = GetIndexFolderPaths(m_IndexPath, includeAttachment, searchParams.DicFilterObj, searchParams.itemType);
                // One slot per folder path. A folder that fails to open is logged and its slot
                // stays null, so the other folders are still searched.
                Lucene.Net.Search.Searchable[] searchables = new Lucene.Net.Search.Searchable[folderPaths.Length];

                for (int i = 0; i < folderPaths.Length; i++)
                {
                    try
                    {
                        // Blank paths are skipped, which leaves their slot null for the filter
                        // that builds the MultiSearcher.
                        if (folderPaths[i].Trim().Length > 0)
                        {
                            indexDirectory = new DirectoryInfo(folderPaths[i]);
                            // m_Directory ends up holding the last folder opened. The mode methods
                            // test it only for null, so they run their search only once some index
                            // folder has been opened on this instance.
                            m_Directory = Lucene.Net.Store.FSDirectory.Open(indexDirectory);
                            searchables[i] = new Lucene.Net.Search.IndexSearcher(m_Directory, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> SearchDocument ->" + ex.StackTrace + ex.Message);
                    }
                }
                // Null slots from failed or blank paths are filtered out before the MultiSearcher
                // is built. It combines all opened indexes, so one query and one numbering of
                // documents span every folder; the saved hits depend on that numbering.
                m_MultiSearcher = new Lucene.Net.Search.MultiSearcher(searchables.Where(s => s != null).ToArray());

                #region Switch Search Mode

                // Concept, AllWords, ExactPhrase and PartialPhrase share SearchConcept, where
                // GetBooleanQuery varies the term decoration by mode. RegularExpression and
                // ProximitySearch have their own query builders, and any other mode leaves
                // searchResult null.
                if (ISearch.SearchMode.Concept == searchParams.objSearchMode
                    || ISearch.SearchMode.AllWords == searchParams.objSearchMode
                    || ISearch.SearchMode.ExactPhrase == searchParams.objSearchMode
                    || ISearch.SearchMode.PartialPhrase == searchParams.objSearchMode)
                {
                    searchResult = SearchConcept(searchParams, includeAttachment, searchParams.RemoveDuplicateResults, searchParams.itemType, searchParams.ThreadSafe);
                }
                else if (ISearch.SearchMode.RegularExpression == searchParams.objSearchMode)
                {
                    searchResult = SearchConceptForRegularExpression(searchParams.DicFilterObj, includeAttachment, searchParams.RemoveDuplicateResults, searchParams.itemType, searchParams.ThreadSafe);
                }
                else if (ISearch.SearchMode.ProximitySearch == searchParams.objSearchMode)
                {
                    searchResult = SearchConceptForProximitySearch(searchParams, includeAttachment, searchParams.RemoveDuplicateResults, searchParams.itemType, searchParams.ThreadSafe);
                }
                #endregion
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> SearchDocument ->" + ex.StackTrace + ex.Message);
            }
            return searchResult;
        }

        /// <summary>
        /// This method is used to prepare BooleanQuery for seach filters.
        /// </summary>
        /// <param name="filters"> Contains Filter information. </param>
        /// <param name="filterItem">Filter item whose filters are added.</param>
        /// <param name="orQuery">BooleanQuery to which optional filter terms are added.</param>
        /// <param name="andQuery">BooleanQuery to which required filter terms are added.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PreparePartialQuery(
            Dictionary<
                ISearch.SearchFilterItem,
                ISearch.Filter[]> filters,
                                                    ISearch.SearchFilterItem filterItem,
                                    Lucene.Net.Search.BooleanQuery orQuery,
                                    Lucene.Net.Search.BooleanQuery andQuery)
        {
            // Turns every filter of one filter item into an exact TermQuery, taking the field from
            // Operand1 and the value from Operand2, and adds it to one of the two caller-owned
            // queries. OR and Neither filters become SHOULD clauses of orQuery, AND filters become
            // MUST clauses of andQuery, and filters with any other conjunction are left out.
            // Filters missing either operand are skipped. Nothing is returned; errors are logged
            // and the queries keep whatever was added before the failure.
            TermQuery termQuery = null;
            ISearch.Filter[] itemFilters = null;

            try
            {
                if (filters != null && filters.Count > 0 && filters.ContainsKey(filterItem) && filters[filterItem] != null)
                {
                    itemFilters = filters[filterItem];
                    if (itemFilters != null && itemFilters.Length > 0)
                    {
                        for (int i = 0; i < itemFilters.Length; i++)
                        {
                            if (itemFilters[i] != null && itemFilters[i].Operand1 != null && itemFilters[i].Operand2 != null)
                            {
                                // Whitespace is trimmed first, then colons at either end, so a
                                // value like " :abc: " becomes "abc"; the cleaned value is also
                                // written back into the caller's filter. When the query is later
                                // printed and reparsed, a colon left in the value would be read as
                                // a field separator.
                                itemFilters[i].Operand2 = itemFilters[i].Operand2.Trim();
                                itemFilters[i].Operand2 = itemFilters[i].Operand2.Trim(new char[] { ':' });
                                termQuery = new TermQuery(new Term(itemFilters[i].Operand1, itemFilters[i].Operand2));

                                if (itemFilters[i].Conjuntion == ISearch.Conjuntions.OR
                                    || itemFilters[i].Conjuntion == ISearch.Conjuntions.Neither)
                                {
                                    orQuery.Add(termQuery, Occur.SHOULD);
                                }

                                if (itemFilters[i].Conjuntion == ISearch.Conjuntions.AND)
                                {
                                    andQuery.Add(termQuery, Occur.MUST);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > preparePartialQuery - > " +
                    ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// This method is used to get the search results .
        /// </summary>
        /// <param name="searchParams"> Contains Filter(for filters like date.from,to date,folder,to,from etc).
        /// along with boolean information. </param>
        /// <param name="includeAttachment">Flag to indicate attachea item selected or not.</param>
        /// <param name="removeDuplicates">Flag to indicate whether duplicate results are removed.</param>
        /// <param name="itemType">Item type which is searched.</param>
        /// <param name="threadSafe">Flag to indicate whether search data structures are not saved.</param>
        /// <returns> Search results with TotalHits. </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SearchReturnTypeParams SearchConcept(
            SearchParams searchParams,
                                                                                    bool includeAttachment,
                                                                                    bool removeDuplicates,
                                                                                    ISearch.MessagingItemType itemType,
                                                                                    bool threadSafe)
        {
            // Runs a concept, all-words or phrase search. It builds the query with
            // GetBooleanQuery, parses its text back through QueryParser with m_Analyzer, asks
            // m_MultiSearcher for up to 1,000,000 hits, optionally saves them for paging, and
            // turns hits into results until 100 have been added. It needs SearchDocuments to have
            // set m_Directory and m_MultiSearcher; otherwise it returns a result with null results
            // and zero hits. TotalHits is the number of hits returned, so it never exceeds
            // 1,000,000.
            ISearch.Filter[] conceptFilters = null;
            // Collects multidimensional information.
            List<ISearch.Result>
                results = null;
            int totalHits = 0;
            SearchReturnTypeParams searchResult = null;

            Dictionary<
                        ISearch.SearchFilterItem,
                        ISearch.Filter[]> filters = searchParams.DicFilterObj;

            try
            {
                if (m_Directory != null
                    && m_MultiSearcher != null)
                {
                    if (filters != null
                        && filters.Count > 0
                        && filters[ISearch.SearchFilterItem.ConceptFilter] != null)
                    {
                        conceptFilters = filters[ISearch.SearchFilterItem.ConceptFilter];
                    }

                    // Creating folderwise PSTFile ID List
                    m_FolderIDsByReader = GetListOfFolderIDsAndItsReaderID(filters);

                    BooleanQuery booleanQuery = GetBooleanQuery(
                                                    filters,
                                                        conceptFilters,
                                                        searchParams.objSearchMode);

                    // The query object is printed as text and parsed again so the analyzer
                    // processes each term and the query syntax inside the term texts takes effect.
                    // A quoted term text becomes a phrase query, '*' becomes a wildcard and '~' a
                    // fuzzy match. The empty default field is never needed because every clause
                    // prints as field:text. AllowLeadingWildcard is required because Concept mode
                    // with wildcards produces terms such as *word*.
                    QueryParser queryParser = new QueryParser(Lucene.Net.Util.Version.LUCENE_30, "", m_Analyzer);
                    queryParser.AllowLeadingWildcard = true;
                    string queryText = booleanQuery.ToString();
                    Query parsedQuery = queryParser.Parse(queryText);

                    // The shared stop flag is checked once before the search and again before each
                    // hit. Returning null here gives the caller null: the finally block still
                    // builds a result object, but the return value is already fixed.
                    if (PrinoVex.ISearch.EMLSearch.EMLSearch.m_StopSearch == true)
                    {
                        return null;
                    }

                    // Lucene returns the hits ordered by score, highest first. scoreDocs holds at
                    // most 1,000,000 of them, and both the page loop and GetResults walk this same
                    // order.
                    ScoreDoc[] scoreDocs = m_MultiSearcher.Search(parsedQuery, 1000000).ScoreDocs;
                    int hitCount = scoreDocs.Length;

                    totalHits = scoreDocs.Length;

                    // When threadSafe is false, the searcher, hits, parsed query and analyzer are
                    // stored under the item type for GetResults and GetHighlightedToken. The
                    // searcher is not closed here because the saved entry keeps using it;
                    // SaveSearchDataStructures closes a replaced searcher once no entry refers to
                    // it.
                    if (threadSafe == false)
                    {
                        MailIndexSearch.SavedSearchParams savedParams
                            = new MailIndexSearch.SavedSearchParams();
                        savedParams.removeDuplicates = removeDuplicates;
                        savedParams.searcher = m_MultiSearcher;
                        savedParams.totalHits = totalHits;
                        savedParams.scoreDocs = scoreDocs;
                        savedParams.query = (Lucene.Net.Search.BooleanQuery)parsedQuery;
                        savedParams.analyzer = m_Analyzer;
                        savedParams.itemType = itemType;
                        SaveSearchDataStructures(savedParams);
                    }

                    if (hitCount > 0)
                    {
                        // m_MD5List starts empty for each new search and is kept afterwards.
                        // GetResults for later pages therefore continues to skip MD5 values
                        // already added on this first page.
                        m_MD5List = new List<string>();
                        results = new List<ISearch.Result>();
                        int addedCount = 0;

                        foreach (ScoreDoc scoreDoc in scoreDocs)
                        {
                            try
                            {
                                // addedCount counts only hits that made it into results. Hits
                                // skipped as attachments or duplicates don't count, so more than
                                // 100 hits may be read to fill one page. For example, if the first
                                // 10 hits are excluded attachments, hits 11 to 110 fill the page.
                                if (addedCount >= 100)
                                {
                                    break;
                                }

                                if (PrinoVex.ISearch.EMLSearch.EMLSearch.m_StopSearch == true)
                                {
                                    return null;
                                }

                                if (GetDocumentAndIncludeItInResult(
                                                    m_MultiSearcher,
                                                        includeAttachment,
                                                        removeDuplicates,
                                                        m_FolderIDsByReader,
                                                        results,
                                                        scoreDoc.Doc)
                                    == true)
                                {
                                    Interlocked.Increment(ref addedCount);
                                }
                            }
                            catch (Exception ex)
                            {
                                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > SearchConcept - > " +
                                    ex.StackTrace + ex.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > SearchConcept - > " +
                    ex.StackTrace + ex.Message);
            }
            finally
            {
                // The finally block always builds the return object, so after a logged failure the
                // caller still gets whatever results and totalHits had been set, e.g. null results
                // and zero hits when the failure came before the search. m_FolderIDsByReader is
                // reset so its map doesn't carry into the next request.
                conceptFilters = null;
                m_FolderIDsByReader = null;
                searchResult = new SearchReturnTypeParams();
                searchResult.Results = results;
                searchResult.TotalHits = totalHits;
            }
            return searchResult;
        }

        /// <summary>
        /// Reads the document of a hit and adds it to the results.
        /// </summary>
        /// <param name="searcher">Searcher which found the document.</param>
        /// <param name="includeAttachment">Flag to indicate attachea item selected or not.</param>
        /// <param name="removeDuplicates">Flag to indicate whether duplicate results are removed.</param>
        /// <param name="folderIDs">Folder IDs grouped by reader ID.</param>
        /// <param name="results">Results to which the document is added.</param>
        /// <param name="docId">Document number of the hit.</param>
        /// <returns>Returns true if the document was added to the results.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetDocumentAndIncludeItInResult
                        (
                                        Lucene.Net.Search.MultiSearcher searcher,
                                                                        bool includeAttachment,
                                                                        bool removeDuplicates,
                                        Dictionary<string, List<string>> folderIDs,
                                                            List<ISearch.Result> results,
                                                                        int docId)
        {
            // Loads one hit's stored document by its MultiSearcher-wide document number and passes
            // it to IncludeInResults with the shared m_MD5List. The item ID is rebuilt from the
            // binary DocID field, and attachment IDs are dropped when includeAttachment is false.
            // Returns true only when a result was actually appended, which is what the callers'
            // page counters count. Any exception is logged and yields false, so one bad document
            // doesn't stop the caller's loop.
            bool isAdded = false;
            try
            {
                Document document = searcher.Doc(docId);
                object itemId = null;
                string md5 = null;

                md5 = Convert.ToString(document.Get(SearchCommon.SearchResources.MD5));
                string folderId = document.Get(SearchCommon.SearchResources.FolderID);
                itemId = DeserializeItemID(document.GetBinaryValue(SearchCommon.SearchResources.DocID));

                if (includeAttachment == false &&
                    itemId.GetType() == typeof(TORTEZA.SysMessagingItems.AttachmentID))
                {
                    return false;
                }

                // The folder object built from the stored folder ID isn't kept. If building it
                // throws, the hit is logged and left out of the results.
                TORTEZA.SysMessagingItems.FolderID.GetFolderObject(folderId);

                isAdded = IncludeInResults(
                                    removeDuplicates,
                                        m_MD5List,
                                            ref results,
                                                document,
                                                    itemId,
                                                        md5);
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> GetDocumentAndIncludeItInResult Message:'" + ex.Message);
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> GetDocumentAndIncludeItInResult StackTrace:'" + ex.StackTrace);
            }
            return isAdded;
        }

        /// <summary>
        /// Used to store search related data structures.
        /// </summary>
        /// <param name="savedParams">Object of SavedSearchParams class containing all the parameters required to save search data structures.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveSearchDataStructures(SavedSearchParams savedParams)
        {
            // Stores one SearchDataStructure per item type for later paging and highlighting. A
            // new item type is added. An existing one is replaced, and its old MultiSearcher is
            // closed only when no other item type's entry still uses it. Example: Mail and
            // Attachment are both saved with searcher S, then a new Mail search saves S2; S stays
            // open because the Attachment entry still points at it. Null input or a missing
            // dictionary is logged and nothing is stored.
            try
            {
                if (m_SearchDataStructures != null)
                {
                    if (savedParams != null)
                    {
                        MailIndexSearch.SearchDataStructure dataStructure = new SearchDataStructure();
                        dataStructure.removeDuplicates = savedParams.removeDuplicates;
                        dataStructure.searcher = savedParams.searcher;
                        dataStructure.totalHits = savedParams.totalHits;
                        dataStructure.scoreDocs = savedParams.scoreDocs;
                        dataStructure.query = savedParams.query;
                        dataStructure.analyzer = savedParams.analyzer;

                        if (!m_SearchDataStructures.ContainsKey(savedParams.itemType))
                        {
                            m_SearchDataStructures.Add(savedParams.itemType, dataStructure);
                        }
                        else
                        {
                            SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > SaveSearchDataStructures ErrorMsg:' same key already exists in m_SearchDataStructures. So updating its value.");
                            Lucene.Net.Search.MultiSearcher oldSearcher = m_SearchDataStructures[savedParams.itemType].searcher;
                            m_SearchDataStructures[savedParams.itemType] = dataStructure;
                            // Closing only searchers that nothing refers to matters because
                            // GetResults reads documents through the saved searcher. Closing one
                            // still held by another item type would make that type's later pages
                            // fail to load documents.
                            if (oldSearcher != null && !m_SearchDataStructures.Values.Any(s => s.searcher == oldSearcher))
                                oldSearcher.Close();
                        }
                    }
                    else
                    {
                        SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > SaveSearchDataStructures ErrorMsg:'p_SaveSearchDataStructuresParams object is null.'");
                    }
                }
                else
                {
                    SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > SaveSearchDataStructures ErrorMsg:'m_SearchDataStructures object is null.'");
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> SaveSearchDataStructures Message:'" + ex.Message);
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> SaveSearchDataStructures StackTrace:'" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used to get search results for specified item ranging from startcount.
        /// </summary>
        /// <param name="getResultsParams">Object of GetResultsParams class containing all the parameters required to get search results.</param>
        /// <returns>Returns search results for specified item ranging from startcount.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal List<ISearch.Result> GetResults(GetResultsParams getResultsParams)
        {
            // Returns the next page of results from the search saved for the item type. StartCount
            // is a 1-based position in the saved hit list, not in the results already returned:
            // StartCount 101 starts at hit index 100, and 0 or 1 both start at the first hit. With
            // ConsiderPaging, reading stops after 100 results are added; without it, every
            // remaining hit is read. A list is always returned; it is empty when nothing is saved,
            // the start lies past the hits, or a failure is logged.
            List<ISearch.Result> results = null;
            bool removeDuplicates = false;
            SearchDataStructure dataStructure = null;

            try
            {
                results = new List<ISearch.Result>();
                if (getResultsParams != null)
                {
                    dataStructure = GetSavedSearchDataStructure(getResultsParams.itemType);
                    if (dataStructure != null)
                    {
                        removeDuplicates = dataStructure.removeDuplicates;
                        if (dataStructure.searcher != null)
                        {
                            int addedCount = 0;
                            int startIndex = getResultsParams.StartCount;
                            if (startIndex > 0)
                            {
                                startIndex = startIndex - 1;
                            }

                            // A start exactly at totalHits passes this check, but the loop then
                            // has no hits left to read and the list stays empty.
                            if (startIndex <= dataStructure.totalHits)
                            {
                                // Attachments are included only when paging the Attachment item
                                // type. For Mail and other types, attachment hits are skipped, as
                                // on the first page.
                                bool includeAttachment = false;
                                if (getResultsParams.itemType == ISearch.MessagingItemType.Attachment)
                                {
                                    includeAttachment = true;
                                }

                                // An empty saved hit list throws here. The outer handler catches
                                // and logs it, and the method returns the empty list.
                                if (dataStructure.scoreDocs == null || dataStructure.scoreDocs.Length == 0)
                                {
                                    throw new Exception("scoreDocs is either null or its length is 0 in SavedSearchDataStructures. Please make sure that it is saved properly.");
                                }

                                for (int i = startIndex; i < dataStructure.scoreDocs.Length; i++)
                                {
                                    try
                                    {
                                        if (getResultsParams.ConsiderPaging == true && addedCount >= 100)
                                        {
                                            break;
                                        }
                                        ScoreDoc scoreDoc = dataStructure.scoreDocs[i];

                                        // Uses the saved searcher rather than m_MultiSearcher,
                                        // because the document numbers in the saved hits belong to
                                        // the searcher that produced them. m_MD5List is also the
                                        // one the last search started, so duplicate removal
                                        // continues across pages.
                                        if (GetDocumentAndIncludeItInResult(
                                                            dataStructure.searcher,
                                                                includeAttachment,
                                                                    removeDuplicates,
                                                                    m_FolderIDsByReader,
                                                                        results,
                                                                        scoreDoc.Doc) ==
                                            true)
                                        {
                                            addedCount = addedCount + 1;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> GetResultsLocation: 'in for Loop' Message:'" + ex.Message);
                                        SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> GetResults StackTrace:'" + ex.StackTrace);
                                    }
                                }
                            }
                        }
                        else
                        {
                            SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> GetResults ErrorMessage: multiSearcher object is null in saved SearchDataStructures for itemType '" + getResultsParams.itemType.ToString() + "'");
                        }
                    } //else message already printed in the function - GetSavedSearchDataStructure.
                }
                else
                {
                    SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> GetResults ErrorMessage: getResultsParams object is null.");
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> GetResults Message:'" + ex.Message);
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> GetResults StackTrace:'" + ex.StackTrace);
            }

            return results;
        }

        /// <summary>
        /// Gets the saved search data structures of the specified item type.
        /// </summary>
        /// <param name="itemType">Item type whose saved data structures are returned.</param>
        /// <returns>Returns the saved search data structures or null.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MailIndexSearch.SearchDataStructure
            GetSavedSearchDataStructure(ISearch.MessagingItemType itemType)
        {
            // Looks up the saved entry for an item type. Returns null when nothing is saved, the
            // type is missing or its entry is null, and logs which case occurred. Callers rely on
            // this logging and do not log the null case themselves.
            SearchDataStructure dataStructure = null;
            try
            {
                if (m_SearchDataStructures != null && m_SearchDataStructures.Count > 0)
                {
                    if (m_SearchDataStructures.ContainsKey(itemType))
                    {
                        dataStructure = m_SearchDataStructures[itemType];
                        if (dataStructure == null)
                        {
                            SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> GetMultiSearcherObject ErrorMessage: saved SearchDataStructures is null for itemType '" + itemType.ToString() + "' in m_SearchDataStructures");
                        }
                    }
                    else
                    {
                        SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> GetMultiSearcherObject ErrorMessage: unable to find itemType '" + itemType.ToString() + "' in saved SearchDataStructures.");
                    }
                }
                else
                {
                    SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> GetMultiSearcherObject ErrorMessage: there are no saved SearchDataStructures.");
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> GetMultiSearcherObject Message:'" + ex.Message);
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " -> GetMultiSearcherObject StackTrace:'" + ex.StackTrace);
            }
            return dataStructure;
        }

        /// <summary>
        /// Adds the document to the results, skipping duplicates when required.
        /// </summary>
        /// <param name="removeDuplicates">Flag to indicate whether duplicate results are removed.</param>
        /// <param name="md5List">MD5 identifiers of the results added so far.</param>
        /// <param name="results">Results to which the document is added.</param>
        /// <param name="document">Document of the hit.</param>
        /// <param name="itemId">Item ID of the hit.</param>
        /// <param name="md5">MD5 identifier of the hit.</param>
        /// <returns>Returns true if the document was added.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IncludeInResults(bool removeDuplicates, List<string> md5List, ref List<ISearch.Result> results, Document document, object itemId, string md5)
        {
            // Adds the hit unless duplicate removal is on and its MD5 is already in md5List. The
            // MD5 is recorded before AddResult runs, so a hit that then fails to add still blocks
            // later hits with the same MD5. Hits with a null or empty MD5 are always added, even
            // with removeDuplicates set, because there is nothing to compare. Example: with
            // removeDuplicates on, hits with MD5 values X, X and empty add the first and the
            // third.
            bool isAdded = false;
            if (!string.IsNullOrEmpty(md5))
            {
                if (removeDuplicates)
                {
                    if (!md5List.Contains(md5))
                    {
                        md5List.Add(md5);
                        isAdded = AddResult(ref results, document, itemId, md5);
                    }
                }
                else
                {
                    isAdded = AddResult(ref results, document, itemId, md5);
                }
            }
            else
            {
                isAdded = AddResult(ref results, document, itemId, md5);
            }
            return isAdded;
        }

        /// <summary>
        /// Searches the indexes with regular expressions.
        /// </summary>
        /// <param name="filters">Filters of the search.</param>
        /// <param name="includeAttachment">Flag to indicate attachea item selected or not.</param>
        /// <param name="removeDuplicates">Flag to indicate whether duplicate results are removed.</param>
        /// <param name="itemType">Item type which is searched.</param>
        /// <param name="threadSafe">Flag to indicate whether search data structures are not saved.</param>
        /// <returns> Search results with TotalHits. </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SearchReturnTypeParams SearchConceptForRegularExpression(Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> filters, bool includeAttachment, bool removeDuplicates, ISearch.MessagingItemType itemType, bool threadSafe)
        {
            // Runs a regular-expression search. CreateBooleanQuery builds RegexQuery and
            // date-range clauses from the concept filters, and GetSearchResults runs that query on
            // m_MultiSearcher without the text round trip. The patterns therefore reach Lucene as
            // written and the analyzer isn't applied to them. m_MD5List is reset for the new
            // search. A failure is logged, and a result with whatever results and hit count had
            // been set is returned.
            List<string> md5List = new List<string>();
            List<ISearch.Result> results = null;
            BooleanQuery query = null;
            int totalHits = 0;
            try
            {
                m_MD5List = new List<string>();
                ISearch.Filter[] fieldFilters = (filters != null && filters.ContainsKey(ISearch.SearchFilterItem.FieldFilter)) ? filters[ISearch.SearchFilterItem.FieldFilter] : null;
                m_FolderIDsByReader = GetListOfFolderIDsAndItsReaderID(filters);
                query = CreateBooleanQuery(filters);
                int hits = 0;
                results = GetSearchResults(query, m_FolderIDsByReader, includeAttachment, ref md5List, removeDuplicates, itemType, threadSafe, out hits);
                totalHits = hits;
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->SearchConceptForRegularExpression:: Message:'" + ex.Message + "'");
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->SearchConceptForRegularExpression:: StackTrace:'" + ex.StackTrace + "'");
            }
            return new SearchReturnTypeParams() { Results = results, TotalHits = totalHits };
        }

        /// <summary>
        /// Groups the folder IDs of the folder filter by their reader ID.
        /// </summary>
        /// <param name="filters">Filters of the search.</param>
        /// <returns>Dictionary of folder IDs keyed by reader ID.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Dictionary<string, List<string>> GetListOfFolderIDsAndItsReaderID(Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> filters)
        {
            // Groups the values of the FolderIDList filters by the reader ID of the mailbox each
            // folder ID resolves to. Example: folder values F1 and F2 of reader R1 and F3 of
            // reader R2 give R1 mapped to [F1, F2] and R2 to [F3]; a repeated value is added once.
            // Without such filters the map is empty. If resolving a value throws, the map built so
            // far is returned after the error is logged.
            Dictionary<string, List<string>> folderIDs = null;
            try
            {
                folderIDs = new Dictionary<string, List<string>>();
                if (filters != null && filters.Count > 0 && filters.ContainsKey(ISearch.SearchFilterItem.FolderIDList))
                {
                    ISearch.Filter[] folderFilters = filters[ISearch.SearchFilterItem.FolderIDList];
                    if (folderFilters != null && folderFilters.Length > 0)
                    {
                        foreach (ISearch.Filter filter in folderFilters)
                        {
                            TORTEZA.SysMessagingItems.FolderID folderID = TORTEZA.SysMessagingItems.FolderID.GetFolderObject(filter.Operand2);
                            if (!folderIDs.ContainsKey(folderID.m_objMailboxId.m_strReaderID))
                            {
                                List<string> readerFolders = new List<string>();
                                readerFolders.Add(filter.Operand2);
                                folderIDs.Add(folderID.m_objMailboxId.m_strReaderID, readerFolders);
                            }
                            else
                            {
                                List<string> readerFolders = folderIDs[folderID.m_objMailboxId.m_strReaderID];
                                if (!readerFolders.Contains(filter.Operand2))
                                {
                                    readerFolders.Add(filter.Operand2);
                                    folderIDs[folderID.m_objMailboxId.m_strReaderID] = readerFolders;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->GetListOfFolderIDsAndItsReaderID:: Message:'" + ex.Message + "'");
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->GetListOfFolderIDsAndItsReaderID:: StackTrace:'" + ex.StackTrace + "'");
            }
            return folderIDs;
        }

        /// <summary>
        /// Runs the query and collects the first results.
        /// </summary>
        /// <param name="query">Query to run.</param>
        /// <param name="folderIDs">Folder IDs grouped by reader ID.</param>
        /// <param name="includeAttachment">Flag to indicate attachea item selected or not.</param>
        /// <param name="md5List">MD5 identifiers of the results.</param>
        /// <param name="removeDuplicates">Flag to indicate whether duplicate results are removed.</param>
        /// <param name="itemType">Item type which is searched.</param>
        /// <param name="threadSafe">Flag to indicate whether search data structures are not saved.</param>
        /// <param name="totalHits">Total hits of the query.</param>
        /// <returns>Returns the search results.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<ISearch.Result> GetSearchResults(BooleanQuery query, Dictionary<string, List<string>> folderIDs, bool includeAttachment, ref List<string> md5List, bool removeDuplicates, ISearch.MessagingItemType itemType, bool threadSafe, out int totalHits)
        {
            // Runs an already built query on m_MultiSearcher for up to 1,000,000 hits, optionally
            // saves them for paging, and collects results until 100 have been added. A null query
            // or one without clauses returns an empty list with zero total hits and saves nothing.
            // Only the searcher, hits, hit count and duplicate flag are saved here, so the saved
            // query and analyzer stay null. Returns null if the shared stop flag is raised during
            // the loop.
            totalHits = 0;
            List<ISearch.Result> results = new List<ISearch.Result>();
            try
            {
                if (query != null && query.Clauses != null && query.Clauses.Count > 0)
                {
                    if (md5List == null)
                    {
                        md5List = new List<string>();
                    }
                    ScoreDoc[] scoreDocs = m_MultiSearcher.Search(query, 1000000).ScoreDocs;
                    totalHits = scoreDocs.Length;

                    if (threadSafe == false)
                    {
                        MailIndexSearch.SavedSearchParams savedParams = new MailIndexSearch.SavedSearchParams();
                        savedParams.removeDuplicates = removeDuplicates;
                        savedParams.searcher = m_MultiSearcher;
                        savedParams.totalHits = totalHits;
                        savedParams.scoreDocs = scoreDocs;
                        savedParams.itemType = itemType;
                        SaveSearchDataStructures(savedParams);
                    }

                    if (scoreDocs != null && scoreDocs.Length > 0)
                    {
                        if (includeAttachment)
                        {
                            SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > GetSearchResults - >Attachment Total Hits:" + totalHits.ToString());
                            SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > SearchConcept - > Attachment Hits:" + totalHits.ToString());
                        }
                        else
                        {
                            SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > GetSearchResults - >Mails Total Hits:" + totalHits.ToString());
                            SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > SearchConcept - > Mails Hits:" + totalHits.ToString());
                        }
                        int addedCount = 0;
                        // As in SearchConcept, only hits actually added count toward the 100, so
                        // skipped attachments and duplicates make the loop read further into
                        // scoreDocs.
                        foreach (ScoreDoc scoreDoc in scoreDocs)
                        {
                            if (addedCount >= 100)
                            {
                                break;
                            }
                            if (PrinoVex.ISearch.EMLSearch.EMLSearch.m_StopSearch == true)
                            {
                                return null;
                            }
                            if (GetDocumentAndIncludeItInResult(m_MultiSearcher, includeAttachment, removeDuplicates, folderIDs, results, scoreDoc.Doc) == true)
                            {
                                Interlocked.Increment(ref addedCount);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->GetSearchResults:: Message:'" + ex.Message + "'");
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->GetSearchResults:: StackTrace:'" + ex.StackTrace + "'");
            }
            return results;
        }

        /// <summary>
        /// Adds a result built from the hit document.
        /// </summary>
        /// <param name="tempResults">Results to which the result is added.</param>
        /// <param name="hitDocument">Document of the hit.</param>
        /// <param name="ItemIDObj">Item ID of the hit.</param>
        /// <param name="MD5">MD5 identifier of the hit.</param>
        /// <returns>Returns true if the result was added.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AddResult(ref List<ISearch.Result> tempResults, Document hitDocument, object ItemIDObj, string MD5)
        {
            // Builds a result from the item ID, the document's stored FilePath and EMLHashCode
            // fields, and the MD5, then appends it. The list is passed by ref but is only appended
            // to, never replaced. Returns false only if building or adding throws.
            string methodName = "AddResult";
            ISearch.Result result = null;
            bool isAdded = false;
            try
            {
                result = new ISearch.Result();
                result.ItemID = ItemIDObj;
                result.FilePath = hitDocument.Get(SearchCommon.SearchResources.FilePath);
                result.EMLHashCode = hitDocument.Get(SearchCommon.SearchResources.EMLHashCode);
                result.MD5 = MD5;
                tempResults.Add(result);
                isAdded = true;
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->" + methodName + ":: Message:'" + ex.Message + "'");
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->" + methodName + ":: StackTrace:'" + ex.StackTrace + "'");
            }
            return isAdded;
        }

        /// <summary>
        /// Builds the BooleanQuery for concept, word and phrase searches.
        /// </summary>
        /// <param name="filters">Filters of the search.</param>
        /// <param name="conceptFilters">Filters holding the search words.</param>
        /// <param name="searchMode">Search mode.</param>
        /// <returns>Returns the BooleanQuery.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private BooleanQuery GetBooleanQuery(Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> filters, ISearch.Filter[] conceptFilters, ISearch.SearchMode searchMode)
        {
            // Builds the query for concept, word and phrase searches from three parts. folderQuery
            // holds OR and Neither folder-ID filters as alternatives, termsQuery holds the
            // alternative search terms, and finalQuery holds everything required or excluded. Each
            // concept filter is joined by the conjunction of the filter before it: AND makes it
            // required, NOT excludes it, anything else adds it to the alternatives. The first
            // filter is always an alternative. At the end, termsQuery (if it got any clause) and
            // folderQuery are added to finalQuery as required.
            BooleanQuery folderQuery = new BooleanQuery();
            BooleanQuery termsQuery = new BooleanQuery();
            BooleanQuery finalQuery = new BooleanQuery();
            BooleanQuery wordGroupQuery = null;
            string prefix = "";
            string suffix = "";
            Stemming.TermTransformer termTransformer = null;
            bool hasTerms = false;
            try
            {
                PreparePartialQuery(filters, ISearch.SearchFilterItem.FolderIDList, folderQuery, finalQuery);
                // The mode sets the decoration around unquoted words. Concept gives *word* with
                // wildcards on and the bare word otherwise, AllWords the bare word, ExactPhrase
                // word~ and PartialPhrase the GetStem result followed by *. Quoted tokens never
                // get a prefix or suffix. In the reparsed query syntax, '*' is a wildcard and '~'
                // after a single term asks for a fuzzy match.
                switch (searchMode)
                {
                    case ISearch.SearchMode.Concept:
                        if (useWildcards)
                        {
                            prefix = "*";
                            suffix = "*";
                        }
                        else
                        {
                            prefix = "";
                            suffix = "";
                        }
                        break;
                    case ISearch.SearchMode.AllWords:
                        prefix = "";
                        suffix = "";
                        break;
                    case ISearch.SearchMode.ExactPhrase:
                        prefix = "";
                        suffix = "~";
                        break;
                    case ISearch.SearchMode.PartialPhrase:
                        termTransformer = new Stemming.TermTransformer();
                        prefix = "";
                        suffix = "*";
                        break;
                }
                if (conceptFilters != null && conceptFilters.Length > 0)
                {
                    conceptFilters[conceptFilters.Length - 1].Conjuntion = ISearch.Conjuntions.OR;
                    for (int i = 0; i < conceptFilters.Length; i++)
                    {
                        if (conceptFilters[i] != null && conceptFilters[i].Operand1 != null && conceptFilters[i].Operand2 != null)
                        {
                            if (conceptFilters[i].Type == ISearch.SearchType.Text)
                            {
                                conceptFilters[i].Operand2 = conceptFilters[i].Operand2.Trim();
                                List<string> words = null;
                                if (useWildcards)
                                {
                                    // With wildcards on, the text is split into separate words and
                                    // each is decorated. With wildcards off, the whole text is
                                    // wrapped in quotes first, so SplitWordsBySpace normally
                                    // returns it as one quoted token. For example, hello world
                                    // becomes the single token "hello world", which is matched as
                                    // a phrase and gets no prefix or suffix.
                                    words = SplitWordsBySpace(conceptFilters[i].Operand2);
                                }
                                else
                                {
                                    words = SplitWordsBySpace("\"" + conceptFilters[i].Operand2 + "\"");
                                }
                                // A later filter that splits into several words gets its own group
                                // query. Its words act as alternatives among themselves, and the
                                // group as a whole follows the previous filter's conjunction. The
                                // first filter's words go straight into termsQuery, since the
                                // first filter is always an alternative anyway.
                                if (words.Count > 1 && i > 0)
                                {
                                    wordGroupQuery = new BooleanQuery();
                                }
                                if (words != null && words.Count > 0)
                                {
                                    int wordNumber = 1;
                                    foreach (string word in words)
                                    {
                                        string termText = "";
                                        try
                                        {
                                            termText = word;
                                            if (searchMode == ISearch.SearchMode.PartialPhrase)
                                            {
                                                // In PartialPhrase mode the term text is replaced by
                                                // GetStem of the word with its quotes and spaces
                                                // removed; the quote test below still looks at the
                                                // original word.
                                                termText = termTransformer.GetStem(word.Trim(new char[] { '"' }).Trim());
                                            }
                                            Term term = null;
                                            // Quoted tokens keep their quotes in the term text, so
                                            // once the query is printed and reparsed they become
                                            // phrase queries. The mode's prefix and suffix are
                                            // applied only to unquoted tokens.
                                            if (word.StartsWith("\"") && word.EndsWith("\""))
                                            {
                                                term = new Term(conceptFilters[i].Operand1, termText);
                                            }
                                            else
                                            {
                                                term = new Term(conceptFilters[i].Operand1, prefix + termText + suffix);
                                            }
                                            TermQuery termQuery = new TermQuery(term);
                                            // Worked example with single-word filters A (AND), B
                                            // (NOT) and C. A is first, so it goes to termsQuery. B
                                            // follows an AND, so it becomes MUST in finalQuery. C
                                            // follows a NOT, so it becomes MUST_NOT. The result
                                            // requires B, excludes C, requires termsQuery
                                            // containing A, and requires folderQuery.
                                            if (i == 0)
                                            {
                                                termsQuery.Add(termQuery, Occur.SHOULD);
                                                hasTerms = true;
                                            }
                                            else if (words.Count == 1)
                                            {
                                                if (conceptFilters[i - 1].Conjuntion == ISearch.Conjuntions.AND)
                                                {
                                                    finalQuery.Add(termQuery, Occur.MUST);
                                                }
                                                else if (conceptFilters[i - 1].Conjuntion == ISearch.Conjuntions.NOT)
                                                {
                                                    finalQuery.Add(termQuery, Occur.MUST_NOT);
                                                }
                                                else
                                                {
                                                    termsQuery.Add(termQuery, Occur.SHOULD);
                                                    hasTerms = true;
                                                }
                                            }
                                            else
                                            {
                                                wordGroupQuery.Add(termQuery, Occur.SHOULD);
                                                // The group is attached only after its last word has
                                                // been added, and the previous filter's conjunction
                                                // is applied to the whole group at that point.
                                                if (wordNumber == words.Count)
                                                {
                                                    if (conceptFilters[i - 1].Conjuntion == ISearch.Conjuntions.AND)
                                                    {
                                                        finalQuery.Add(wordGroupQuery, Occur.MUST);
                                                    }
                                                    else if (conceptFilters[i - 1].Conjuntion == ISearch.Conjuntions.NOT)
                                                    {
                                                        finalQuery.Add(wordGroupQuery, Occur.MUST_NOT);
                                                    }
                                                    else
                                                    {
                                                        termsQuery.Add(wordGroupQuery, Occur.SHOULD);
                                                        hasTerms = true;
                                                    }
                                                }
                                                wordNumber++;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failure on one word is logged at debug level and
                                            // only that word is lost. The other words and filters
                                            // still go into the query.
                                            SearchCommon.SearchResources.ObjLogger.Debug(m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
                                        }
                                    }
                                }
                            }
                            else if (conceptFilters[i].Operand3 != null && conceptFilters[i].Type == ISearch.SearchType.DateRange)
                            {
                                // Date-range filters take the from date from Operand2 and the to
                                // date from Operand3, and are joined by the same rule as text
                                // filters. A date filter without Operand3 is skipped.
                                Query dateQuery = GetDateRangeQuery(conceptFilters[i].Operand1, conceptFilters[i].Operand2, conceptFilters[i].Operand3);
                                if (i == 0)
                                {
                                    termsQuery.Add(dateQuery, Occur.SHOULD);
                                    hasTerms = true;
                                }
                                else if (conceptFilters[i - 1].Conjuntion == ISearch.Conjuntions.AND)
                                {
                                    finalQuery.Add(dateQuery, Occur.MUST);
                                }
                                else if (conceptFilters[i - 1].Conjuntion == ISearch.Conjuntions.NOT)
                                {
                                    finalQuery.Add(dateQuery, Occur.MUST_NOT);
                                }
                                else
                                {
                                    termsQuery.Add(dateQuery, Occur.SHOULD);
                                    hasTerms = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->GetBooleanQuery:: Message:'" + ex.Message + "'");
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->GetBooleanQuery:: StackTrace:'" + ex.StackTrace + "'");
            }
            // Assembly has its own try, so the parts built before a logged failure are still
            // combined and returned. termsQuery is attached only if it received a clause;
            // folderQuery is attached whether or not any folder filter reached it.
            try
            {
                if (hasTerms)
                {
                    finalQuery.Add(termsQuery, Occur.MUST);
                }
                finalQuery.Add(folderQuery, Occur.MUST);
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->GetBooleanQuery:: Message:'" + ex.Message + "'");
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->GetBooleanQuery:: StackTrace:'" + ex.StackTrace + "'");
            }
            return finalQuery;
        }

        /// <summary>
        /// Builds the BooleanQuery for proximity searches.
        /// </summary>
        /// <param name="filters">Filters of the search.</param>
        /// <param name="conceptFilters">Filters holding the search words and their distance.</param>
        /// <param name="searchMode">Search mode.</param>
        /// <returns>Returns the BooleanQuery.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private BooleanQuery GetBooleanQueryForProximitySearch(Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> filters, ISearch.Filter[] conceptFilters, ISearch.SearchMode searchMode)
        {
            // Builds the proximity query. Each text filter's words are joined into one quoted
            // phrase followed by ~ and the distance from Operand3. For example, Operand2 alpha
            // beta with Operand3 5 gives the term text "alpha beta "~5, which the parser turns
            // into a phrase query allowing that slop. Field filters and folder-ID filters go into
            // groupQuery when OR or Neither and into finalQuery as required when AND. groupQuery,
            // including those alternatives, joins finalQuery only when a concept filter added an
            // alternative to it.
            BooleanQuery groupQuery = new BooleanQuery();
            BooleanQuery finalQuery = new BooleanQuery();
            string prefix = "";
            string suffix = "";
            string proximity = "";
            bool hasTerms = false;
            try
            {
                PreparePartialQuery(filters, ISearch.SearchFilterItem.FieldFilter, groupQuery, finalQuery);
                PreparePartialQuery(filters, ISearch.SearchFilterItem.FolderIDList, groupQuery, finalQuery);
                if (searchMode == ISearch.SearchMode.ProximitySearch)
                {
                    prefix = "";
                    suffix = "";
                }
                if (conceptFilters != null && conceptFilters.Length > 0)
                {
                    // With a single filter, this makes the first-filter branch below add the
                    // phrase as an alternative even if the caller set AND, because that branch
                    // reads the filter's own conjunction. The caller's filter object is changed
                    // too.
                    conceptFilters[conceptFilters.Length - 1].Conjuntion = ISearch.Conjuntions.OR;
                    for (int i = 0; i < conceptFilters.Length; i++)
                    {
                        if (conceptFilters[i] != null && conceptFilters[i].Operand1 != null && conceptFilters[i].Operand2 != null)
                        {
                            if (conceptFilters[i].Type == ISearch.SearchType.Text)
                            {
                                conceptFilters[i].Operand2 = conceptFilters[i].Operand2.Trim();
                                proximity = conceptFilters[i].Operand3;
                                string phrase = "";
                                List<string> words = SplitWordsBySpace(conceptFilters[i].Operand2);
                                if (words != null && words.Count > 0)
                                {
                                    phrase += "\"";
                                    TermQuery phraseQuery;
                                    foreach (string word in words)
                                    {
                                        try
                                        {
                                            // Quoted tokens from SplitWordsBySpace are stripped of
                                            // quotes and spaces and dropped if nothing is left.
                                            // Plain words lose quotes at their ends only. Every
                                            // kept word is followed by a space, which is why the
                                            // phrase ends with a space before its closing quote.
                                            if (word.StartsWith("\"") && word.EndsWith("\""))
                                            {
                                                if (!string.IsNullOrEmpty(word.Trim(new char[] { '"' }).Trim()))
                                                {
                                                    phrase = phrase + prefix + word.Trim(new char[] { '"' }).Trim() + suffix + " ";
                                                }
                                            }
                                            else
                                            {
                                                phrase = phrase + prefix + word.Trim(new char[] { '"' }) + suffix + " ";
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            SearchCommon.SearchResources.ObjLogger.Debug(m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
                                        }
                                    }
                                    phrase = phrase + "\"~" + proximity;
                                    phraseQuery = new TermQuery(new Term(conceptFilters[i].Operand1, phrase));
                                    // Unlike GetBooleanQuery, the first filter reads its own
                                    // conjunction: AND makes it required, anything else makes it
                                    // an alternative. Later filters follow the previous filter's
                                    // conjunction, as in GetBooleanQuery.
                                    if (i == 0)
                                    {
                                        if (conceptFilters[i].Conjuntion == ISearch.Conjuntions.AND)
                                        {
                                            finalQuery.Add(phraseQuery, Occur.MUST);
                                        }
                                        else if (conceptFilters[i].Conjuntion == ISearch.Conjuntions.Neither)
                                        {
                                            groupQuery.Add(phraseQuery, Occur.SHOULD);
                                            hasTerms = true;
                                        }
                                        else
                                        {
                                            groupQuery.Add(phraseQuery, Occur.SHOULD);
                                            hasTerms = true;
                                        }
                                    }
                                    else if (conceptFilters[i - 1].Conjuntion == ISearch.Conjuntions.AND)
                                    {
                                        finalQuery.Add(phraseQuery, Occur.MUST);
                                    }
                                    else if (conceptFilters[i - 1].Conjuntion == ISearch.Conjuntions.NOT)
                                    {
                                        finalQuery.Add(phraseQuery, Occur.MUST_NOT);
                                    }
                                    else
                                    {
                                        groupQuery.Add(phraseQuery, Occur.SHOULD);
                                        hasTerms = true;
                                    }
                                }
                            }
                            else if (conceptFilters[i].Operand3 != null && conceptFilters[i].Type == ISearch.SearchType.DateRange)
                            {
                                // Date filters are joined by the same rules as phrase filters,
                                // including the check of the first filter's own conjunction.
                                Query dateQuery = GetDateRangeQuery(conceptFilters[i].Operand1, conceptFilters[i].Operand2, conceptFilters[i].Operand3);
                                if (i == 0)
                                {
                                    if (conceptFilters[i].Conjuntion == ISearch.Conjuntions.AND)
                                    {
                                        finalQuery.Add(dateQuery, Occur.MUST);
                                    }
                                    else if (conceptFilters[i].Conjuntion == ISearch.Conjuntions.Neither)
                                    {
                                        groupQuery.Add(dateQuery, Occur.SHOULD);
                                        hasTerms = true;
                                    }
                                    else
                                    {
                                        groupQuery.Add(dateQuery, Occur.SHOULD);
                                        hasTerms = true;
                                    }
                                }
                                else if (conceptFilters[i - 1].Conjuntion == ISearch.Conjuntions.AND)
                                {
                                    finalQuery.Add(dateQuery, Occur.MUST);
                                }
                                else if (conceptFilters[i - 1].Conjuntion == ISearch.Conjuntions.NOT)
                                {
                                    finalQuery.Add(dateQuery, Occur.MUST_NOT);
                                }
                                else
                                {
                                    groupQuery.Add(dateQuery, Occur.SHOULD);
                                    hasTerms = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->GetBooleanQueryForProximitySearch:: Message:'" + ex.Message + "'");
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->GetBooleanQueryForProximitySearch:: StackTrace:'" + ex.StackTrace + "'");
            }
            try
            {
                // groupQuery is attached as required only if some concept filter added an
                // alternative to it; otherwise finalQuery holds only the required and excluded
                // clauses.
                if (hasTerms)
                {
                    finalQuery.Add(groupQuery, Occur.MUST);
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->GetBooleanQueryForProximitySearch:: Message:'" + ex.Message + "'");
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->GetBooleanQueryForProximitySearch:: StackTrace:'" + ex.StackTrace + "'");
            }
            return finalQuery;
        }

        /// <summary>
        /// Builds the BooleanQuery for regular expression searches.
        /// </summary>
        /// <param name="ObjMultiFilter">Filters of the search.</param>
        /// <returns>Returns the BooleanQuery.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private BooleanQuery CreateBooleanQuery(Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> ObjMultiFilter)
        {
            // Builds the regular-expression query directly from the concept filters, without the
            // text round trip. Text filters become RegexQuery clauses and DateRange filters become
            // range clauses. The first filter is required if its own conjunction is AND and an
            // alternative otherwise. A later filter is required after an AND, an alternative when
            // the previous filter is Neither or it is itself OR, excluded after a NOT, and an
            // alternative in any other case. The alternatives group joins as required only if it
            // received a clause.
            BooleanQuery finalQuery = new BooleanQuery();
            BooleanQuery groupQuery = new BooleanQuery();
            string methodName = "CreateBooleanQuery";
            bool hasGroupTerms = false;
            int index = 0;
            try
            {
                if (ObjMultiFilter != null && ObjMultiFilter.Count > 0 && ObjMultiFilter.ContainsKey(ISearch.SearchFilterItem.ConceptFilter))
                {
                    ISearch.Filter[] conceptFilters = ObjMultiFilter[ISearch.SearchFilterItem.ConceptFilter];
                    if (conceptFilters != null && conceptFilters.Length > 0)
                    {
                        foreach (ISearch.Filter filter in conceptFilters)
                        {
                            Query query = null;
                            if (filter.Type == ISearch.SearchType.Text)
                            {
                                query = GetRegexQuery(filter.Operand1, filter.Operand2);
                            }
                            else if (filter.Type == ISearch.SearchType.DateRange)
                            {
                                query = GetDateRangeQuery(filter.Operand1, filter.Operand2, filter.Operand3);
                            }
                            if (index == 0)
                            {
                                if (filter.Conjuntion == ISearch.Conjuntions.AND)
                                {
                                    finalQuery.Add(query, Occur.MUST);
                                }
                                else if (filter.Conjuntion == ISearch.Conjuntions.Neither)
                                {
                                    groupQuery.Add(query, Occur.SHOULD);
                                    hasGroupTerms = true;
                                }
                                else
                                {
                                    groupQuery.Add(query, Occur.SHOULD);
                                    hasGroupTerms = true;
                                }
                            }
                            else if (conceptFilters[index - 1].Conjuntion == ISearch.Conjuntions.AND)
                            {
                                finalQuery.Add(query, Occur.MUST);
                            }
                            else if (conceptFilters[index - 1].Conjuntion == ISearch.Conjuntions.Neither || filter.Conjuntion == ISearch.Conjuntions.OR)
                            {
                                groupQuery.Add(query, Occur.SHOULD);
                                hasGroupTerms = true;
                            }
                            else if (conceptFilters[index - 1].Conjuntion == ISearch.Conjuntions.NOT)
                            {
                                finalQuery.Add(query, Occur.MUST_NOT);
                            }
                            else
                            {
                                groupQuery.Add(query, Occur.SHOULD);
                                hasGroupTerms = true;
                            }
                            // index tracks the position in conceptFilters so each filter can read
                            // the conjunction of the one before it.
                            index++;
                        }
                    }
                }
                if (hasGroupTerms)
                {
                    finalQuery.Add(groupQuery, Occur.MUST);
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->" + methodName + ":: Message:'" + ex.Message + "'");
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->" + methodName + ":: StackTrace:'" + ex.StackTrace + "'");
            }
            return finalQuery;
        }

        /// <summary>
        /// Creates a regular expression query for the field.
        /// </summary>
        /// <param name="field">Field name.</param>
        /// <param name="pattern">Regular expression.</param>
        /// <returns>Returns the query or null.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Query GetRegexQuery(string field, string pattern)
        {
            // Wraps the pattern in a RegexQuery on the field, which matches the pattern against
            // indexed terms of that field. If constructing it throws, null is returned without
            // logging.
            Query query = null;
            try
            {
                query = new RegexQuery(new Term(field, pattern));
            }
            catch (Exception)
            {
            }
            return query;
        }

        /// <summary>
        /// Deserializes the item ID stored in the index.
        /// </summary>
        /// <param name="data">Serialized item ID.</param>
        /// <returns>Returns the item ID object.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object DeserializeItemID(byte[] data)
        {
            // Copies the stored bytes into a memory stream and rewinds it, because Write leaves
            // the position at the end and Deserialize reads from the current position. The object
            // is rebuilt with BinaryFormatter, and the caller checks its runtime type to tell
            // attachment IDs apart. A null array or unreadable data throws here; the caller logs
            // that and skips the hit.
            MemoryStream stream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            stream.Write(data, 0, data.Length);
            stream.Seek(0L, SeekOrigin.Begin);
            return formatter.Deserialize(stream);
        }

        /// <summary>
        /// Splits the text into words, keeping quoted phrases together.
        /// </summary>
        /// <param name="text">Text to split.</param>
        /// <returns>Returns the words and quoted phrases.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<string> SplitWordsBySpace(string text)
        {
            // Splits text on spaces and rejoins quoted runs into single tokens that keep their
            // quotes, cleaning each piece with RemoveSpecialCharsForStandardAnalyzer. Example: foo
            // "bar baz" qux gives foo, "bar baz" and qux. Words after a quote that is never closed
            // stay in phrase, and the final block adds them as plain words without quotes. Returns
            // an empty list for empty input or after a logged failure.
            List<string> words = new List<string>();
            try
            {
                string[] parts = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                bool inQuotes = false;
                string phrase = string.Empty;
                foreach (string part in parts)
                {
                    if (!string.IsNullOrEmpty(part))
                    {
                        if (part.StartsWith("\""))
                        {
                            // A new opening quote flushes any phrase still being collected as its
                            // own quoted token before it starts a new one.
                            if (!string.IsNullOrEmpty(phrase))
                            {
                                phrase = RemoveSpecialCharsForStandardAnalyzer(phrase);
                                phrase = "\"" + phrase + "\"";
                                words.Add(phrase);
                            }
                            phrase = string.Empty;
                            inQuotes = true;
                        }
                        if (inQuotes)
                        {
                            if (!string.IsNullOrEmpty(part.Trim(new char[] { '"' })))
                            {
                                phrase = phrase + part.Trim(new char[] { '"' }) + " ";
                            }
                        }
                        else
                        {
                            // Outside quotes, the cleaned part may split further. For example, a:b
                            // yields a and b because the colon is replaced by a space.
                            phrase = RemoveSpecialCharsForStandardAnalyzer(part);
                            foreach (string word in phrase.Split(new char[] { ' ' }))
                            {
                                if (!string.IsNullOrEmpty(word))
                                {
                                    words.Add(word);
                                }
                            }
                            phrase = string.Empty;
                        }
                        if (part.EndsWith("\""))
                        {
                            // A lone quote token both starts and ends with a quote. With nothing
                            // collected yet, this check treats it as opening only, so the
                            // following words are gathered into a phrase. A token like "x" has
                            // already added x, so it opens and closes in one step.
                            if (!string.IsNullOrEmpty(phrase) || !part.StartsWith("\""))
                            {
                                if (inQuotes)
                                {
                                    inQuotes = false;
                                    phrase = phrase.TrimEnd();
                                    if (!string.IsNullOrEmpty(phrase))
                                    {
                                        phrase = RemoveSpecialCharsForStandardAnalyzer(phrase);
                                        phrase = "\"" + phrase + "\"";
                                        phrase = phrase.Trim();
                                        words.Add(phrase);
                                    }
                                    phrase = string.Empty;
                                }
                            }
                        }
                    }
                }
                // Leftover text from an unclosed quote is added word by word, without quotes.
                if (!string.IsNullOrEmpty(phrase))
                {
                    phrase = RemoveSpecialCharsForStandardAnalyzer(phrase);
                    foreach (string word in phrase.Split(new char[] { ' ' }))
                    {
                        if (!string.IsNullOrEmpty(word))
                        {
                            words.Add(word);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - >SplitWordsBySpace - > " + ex.StackTrace + ex.Message);
            }
            return words;
        }

        /// <summary>
        /// Replaces the characters the standard analyzer cannot handle with spaces.
        /// </summary>
        /// <param name="text">Text which needs to be modified.</param>
        /// <returns>Returns modified string after replacing special characters.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string RemoveSpecialCharsForStandardAnalyzer(string text)
        {
            // Replaces each listed character with a space, so a:b becomes "a b" and (x) becomes "
            // x ". Quotes, '*', '?' and '-' are not in the list and pass through, which keeps
            // phrase quotes intact for SplitWordsBySpace. Each replacement has its own try, so one
            // failing character does not stop the others.
            string result = string.Empty;
            char[] specialChars = new char[] { '\\', '+', '!', '(', ')', ':', '^', '[', ']', '{', '}', '~', '#' };
            try
            {
                result = text;
                foreach (char specialChar in specialChars)
                {
                    try
                    {
                        result = result.Replace(specialChar, ' ');
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - >removeSpecialChars_forStandardAnalyzer - > " + ex.StackTrace + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// This method is used to get the search results of a proximity search.
        /// </summary>
        /// <param name="searchParams">Search parameters.</param>
        /// <param name="includeAttachment">Flag to indicate attachea item selected or not.</param>
        /// <param name="removeDuplicates">Flag to indicate whether duplicate results are removed.</param>
        /// <param name="itemType">Item type which is searched.</param>
        /// <param name="threadSafe">Flag to indicate whether search data structures are not saved.</param>
        /// <returns> Search results with TotalHits. </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SearchReturnTypeParams SearchConceptForProximitySearch(SearchParams searchParams, bool includeAttachment, bool removeDuplicates, ISearch.MessagingItemType itemType, bool threadSafe)
        {
            // Same flow as SearchConcept, with GetBooleanQueryForProximitySearch building the
            // query. The query text is parsed with m_Analyzer, up to 1,000,000 hits are fetched
            // and optionally saved, and up to 100 results are added. Entries saved from this path
            // carry no query or analyzer. It needs m_Directory and m_MultiSearcher from
            // SearchDocuments; otherwise a result with null results and zero hits is returned.
            ISearch.Filter[] conceptFilters = null;
            List<ISearch.Result> results = null;
            int totalHits = 0;
            SearchReturnTypeParams searchResult = null;
            Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> filters = searchParams.DicFilterObj;
            try
            {
                if (m_Directory != null && m_MultiSearcher != null)
                {
                    if (filters != null && filters.Count > 0 && filters[ISearch.SearchFilterItem.ConceptFilter] != null)
                    {
                        conceptFilters = filters[ISearch.SearchFilterItem.ConceptFilter];
                    }
                    m_FolderIDsByReader = GetListOfFolderIDsAndItsReaderID(filters);
                    BooleanQuery booleanQuery = GetBooleanQueryForProximitySearch(filters, conceptFilters, searchParams.objSearchMode);
                    QueryParser queryParser = new QueryParser(Lucene.Net.Util.Version.LUCENE_30, "", m_Analyzer);
                    queryParser.AllowLeadingWildcard = true;
                    string queryText = booleanQuery.ToString();
                    Query parsedQuery = queryParser.Parse(queryText);
                    TopDocs topDocs = m_MultiSearcher.Search(parsedQuery, 1000000);
                    ScoreDoc[] scoreDocs = topDocs.ScoreDocs;
                    int hitCount = scoreDocs.Length;
                    totalHits = scoreDocs.Length;

                    if (threadSafe == false)
                    {
                        MailIndexSearch.SavedSearchParams savedParams = new MailIndexSearch.SavedSearchParams();
                        savedParams.removeDuplicates = removeDuplicates;
                        savedParams.searcher = m_MultiSearcher;
                        savedParams.totalHits = totalHits;
                        savedParams.scoreDocs = scoreDocs;
                        savedParams.itemType = itemType;
                        SaveSearchDataStructures(savedParams);
                    }

                    if (hitCount > 0)
                    {
                        if (includeAttachment)
                        {
                            // The log lines report both TotalHits, Lucene's full match count, and
                            // the number of hits actually returned, which is capped at 1,000,000.
                            // The result's TotalHits uses the capped number.
                            SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > SearchConceptForProximitySearch - >Attachment Total Hits:" + topDocs.TotalHits.ToString());
                            SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > SearchConceptForProximitySearch - > Attachment Hits:" + topDocs.ScoreDocs.Length.ToString());
                        }
                        else
                        {
                            SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > SearchConceptForProximitySearch - >Mails Total Hits:" + topDocs.TotalHits.ToString());
                            SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > SearchConceptForProximitySearch - > Mails Hits:" + topDocs.ScoreDocs.Length.ToString());
                        }
                        m_MD5List = new List<string>();
                        results = new List<ISearch.Result>();
                        int addedCount = 0;
                        foreach (ScoreDoc scoreDoc in scoreDocs)
                        {
                            try
                            {
                                if (addedCount >= 100)
                                {
                                    break;
                                }
                                if (PrinoVex.ISearch.EMLSearch.EMLSearch.m_StopSearch == true)
                                {
                                    return null;
                                }
                                if (GetDocumentAndIncludeItInResult(m_MultiSearcher, includeAttachment, removeDuplicates, m_FolderIDsByReader, results, scoreDoc.Doc) == true)
                                {
                                    Interlocked.Increment(ref addedCount);
                                }
                            }
                            catch (Exception ex)
                            {
                                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                conceptFilters = null;
                m_FolderIDsByReader = null;
                searchResult = new SearchReturnTypeParams();
                searchResult.Results = results;
                searchResult.TotalHits = totalHits;
            }
            return searchResult;
        }

        /// <summary>
        /// Creates a query for the dates between the given dates.
        /// </summary>
        /// <param name="field">Field name.</param>
        /// <param name="fromDate">Start date.</param>
        /// <param name="toDate">End date.</param>
        /// <returns>Returns the range query.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Query GetDateRangeQuery(string field, string fromDate, string toDate)
        {
            long dateValue;
            // DateTools at millisecond resolution writes each date as a fixed-width string of
            // digits. When a bound parses as a number it is moved one millisecond outward: a lower
            // term ending in 5000 becomes one ending in 4999, and an upper term ending in 5000
            // becomes one ending in 5001. Convert.ToDateTime throws on text it can't parse, and
            // the caller's handler logs that.
            string lowerTerm = DateTools.DateToString(Convert.ToDateTime(fromDate), DateTools.Resolution.MILLISECOND);
            if (long.TryParse(lowerTerm, out dateValue))
            {
                lowerTerm = Convert.ToString(dateValue - 1L);
            }
            string upperTerm = DateTools.DateToString(Convert.ToDateTime(toDate), DateTools.Resolution.MILLISECOND);
            if (long.TryParse(upperTerm, out dateValue))
            {
                upperTerm = Convert.ToString(dateValue + 1L);
            }
            // TermRangeQuery compares terms as plain strings, so the appended '*' is a character,
            // not a wildcard, and it sorts below every digit. For stored terms of the same width,
            // the lower bound then admits terms above the lowered value and the upper bound admits
            // terms up to the raised value, both inclusive.
            return new TermRangeQuery(field, lowerTerm + "*", upperTerm + "*", true, true);
        }

        /// <summary>
        /// This method is used to get the highlighted string from the search keyword.
        /// </summary>
        /// <param name="text">Text to be highlighted.</param>
        /// <param name="itemType">Item type whose saved query is used.</param>
        /// <returns>Returns highlighted mail string.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string GetHighlightedToken(string text, ISearch.MessagingItemType itemType)
        {
            // Highlights text with the analyzer and query saved for the item type by the last
            // non-thread-safe search. Returns null when nothing is saved for that type or
            // highlighting fails. Entries saved by the regular-expression and proximity paths
            // carry no query or analyzer, and those nulls are passed on to the highlighter as they
            // are.
            string highlightedText = null;
            try
            {
                SearchDataStructure dataStructure = GetSavedSearchDataStructure(itemType);
                if (dataStructure != null)
                {
                    Highlighting.TokenHighlighter highlighter
                        = new Highlighting.TokenHighlighter();
                    highlightedText = highlighter.GetHighlightedToken(
                                        text,
                                            dataStructure.analyzer,
                                                dataStructure.query);
                }
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + "->GetHighlightedToken" + ex.StackTrace + ex.Message);
            }

            return highlightedText;
        }

        /// <summary>
        /// Get list of languages for which indexes are created.
        /// </summary>
        /// <returns>Dictionary containing language settings.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Dictionary<string, SearchCommon.SearchResources.LanguageInfo>
            GetLanguageList()
        {
            // Reads the languages to search from the readers XML file. Each Language element whose
            // CreateIndex attribute is exactly "True", the text of true.ToString(), becomes a
            // LanguageInfo keyed by its Name, with DisplayName and the IndexFoldeName attribute as
            // folder name. A fresh dictionary is built on every call, so m_blUseForSearching flags
            // set during a previous search don't carry over. After a logged failure the languages
            // read so far are returned; for example, a second Language with an existing Name makes
            // Add throw and ends the scan.
            string name = "";
            string displayName = "";
            string indexFolderName = "";
            SearchCommon.SearchResources.LanguageInfo language = null;
            Dictionary<string, SearchCommon.SearchResources.LanguageInfo>
                languages = new Dictionary<string, SearchCommon.SearchResources.LanguageInfo>();
            try
            {
                // When the file is missing, the English default is added first and the throw only
                // routes to the log. The caller still receives that single entry, so
                // SearchDocuments treats it as the only language and searches its Eng folders.
                if (File.Exists(SearchCommon.SearchResources.ConfigFilePaths.XML_File_PATH) == false)
                {
                    // If readers file does not exist then set default language
                    language = new SearchCommon.SearchResources.LanguageInfo();
                    language.m_strName = "English";
                    language.m_strDisplayName = "English";
                    language.m_strIndexFolderName = "Eng";
                    languages.Add(language.m_strName, language);

                    throw new Exception("Unable to find readers xml file at location:'" +
                        SearchCommon.SearchResources.ConfigFilePaths.XML_File_PATH + "'");
                }

                // The file is read through a helper that returns its XML text. An empty text gives
                // an empty dictionary without any log entry.
                string xmlText = new TORTEZA.MailExaminerCommon.FileProtection().DecryptXMLFile(
                                    SearchCommon.SearchResources.ConfigFilePaths.XML_File_PATH);
                if (!string.IsNullOrEmpty(xmlText))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // With XmlResolver set to null, the parser doesn't resolve external resources
                    // such as DTDs or external entities while loading the text.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.LoadXml(xmlText);

                    XmlNodeList languageNodes = xmlDocument.GetElementsByTagName("Language");
                    if (languageNodes != null && languageNodes.Count > 0)
                    {
                        foreach (XmlNode item in languageNodes)
                        {
                            // If the value of CreateIndex is true for the language then get its settings
                            if (item != null && item.Name == "Language"
                                && item.Attributes["CreateIndex"].Value == true.ToString())
                            {
                                name = null;
                                displayName = null;
                                indexFolderName = null;

                                if (item.Attributes["Name"] != null)
                                {
                                    name = item.Attributes["Name"].Value;
                                }
                                if (item.Attributes["DisplayName"] != null)
                                {
                                    displayName = item.Attributes["DisplayName"].Value;
                                }
                                if (item.Attributes["IndexFoldeName"] != null)
                                {
                                    indexFolderName = item.Attributes["IndexFoldeName"].Value;
                                }

                                language = new SearchCommon.SearchResources.LanguageInfo();
                                language.m_strName = name;
                                language.m_strDisplayName = displayName;
                                language.m_strIndexFolderName = indexFolderName;
                                languages.Add(language.m_strName, language);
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
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > GetLanguageList - > " + ex.StackTrace + ex.Message);
            }

            return languages;
        }

        /// <summary>
        /// Used to get analyzer for the specified language.
        /// </summary>
        /// <param name="p_strLanName">Specified language name for which analyzer needs to be returned.</param>
        /// <returns>Returns analyzer for the specified language.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Lucene.Net.Analysis.Analyzer GetAnalyzer(string p_strLanName)
        {
            // Only the exact lowercase name "korean" gets CJKAnalyzer; every other name, including
            // null, gets StandardAnalyzer with Lucene 3.0 behaviour. The name must match the Name
            // attribute read by GetLanguageList for the choice to take effect.
            string ClassMethodName = "GetAnalyzer";
            Lucene.Net.Analysis.Analyzer Analyzer = null;
            try
            {
                if (p_strLanName != null && p_strLanName == "korean")
                {
                    Analyzer = new Lucene.Net.Analysis.CJK.CJKAnalyzer(Lucene.Net.Util.Version.LUCENE_30);
                }
                else
                    Analyzer = new Lucene.Net.Analysis.Standard.StandardAnalyzer(Lucene.Net.Util.Version.LUCENE_30);
            }
            catch (Exception ex)
            {
                SearchCommon.SearchResources.ObjLogger.Error(m_ClassName + " - > " + ClassMethodName + " - > " + ex.StackTrace + ex.Message);
            }
            return Analyzer;
        }

        /// <summary>
        /// Initializes an instance of the <see cref="MailIndexSearch"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MailIndexSearch()
        {
            // The saved-search dictionary is created here because SaveSearchDataStructures stores
            // nothing, and only logs, when it is null. m_ClassName is the prefix of every log
            // message of this class.
            m_ClassName = "SearchClass";
            m_SearchDataStructures = new Dictionary<ISearch.MessagingItemType, SearchDataStructure>();
        }

        /// <summary>
        /// Saved state of one search for one item type, kept in m_SearchDataStructures. It holds
        /// the open MultiSearcher together with its hits, because the hits' document numbers can
        /// only be read back through that searcher. The query and analyzer are kept for
        /// highlighting and are filled only by the concept search path.
        /// </summary>
        internal class SearchDataStructure
        {
            /// <summary>
            /// Object of MultiSearcher class.
            /// </summary>
            internal Lucene.Net.Search.MultiSearcher searcher;

            /// <summary>
            /// ScoreDocs object to store scoreDocs object.
            /// </summary>
            internal ScoreDoc[] scoreDocs;

            /// <summary>
            /// Total hits.
            /// </summary>
            internal int totalHits;

            /// <summary>
            /// Flag to indicate whether duplicate results are removed.
            /// </summary>
            internal Boolean removeDuplicates;
            /// <summary>
            /// Object of BooleanQuery class.
            /// </summary>
            internal Lucene.Net.Search.BooleanQuery query;

            /// <summary>
            /// Object of Analyzer class.
            /// </summary>
            internal Lucene.Net.Analysis.Analyzer analyzer;
        }

        /// <summary>
        /// Used to store parameters required to save search data structures.
        /// </summary>
        internal class SavedSearchParams
        {
            /// <summary>
            /// Item type for which search data structures needs to be stored.
            /// </summary>
            internal ISearch.MessagingItemType itemType;
            /// <summary>
            /// Object of MultiSearcher class.
            /// </summary>
            internal Lucene.Net.Search.MultiSearcher searcher;

            /// <summary>
            /// List to store scoreDocs object.
            /// </summary>
            internal ScoreDoc[] scoreDocs;
            /// <summary>
            /// Total hits.
            /// </summary>
            internal int totalHits;

            /// <summary>
            /// Flag to indicate whether duplicate results are removed.
            /// </summary>
            internal bool removeDuplicates;

            /// <summary>
            /// Object of BooleanQuery class.
            /// </summary>
            internal Lucene.Net.Search.BooleanQuery query;

            /// <summary>
            /// Object of Analyzer class.
            /// </summary>
            internal Lucene.Net.Analysis.Analyzer analyzer;
        }

    }


}
