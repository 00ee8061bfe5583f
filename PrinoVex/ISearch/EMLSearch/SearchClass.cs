/*
 * Runs Lucene.Net searches over per-language index folders of mail, calendar and attachment items
 * and turns the hits into result lists. SearchDocument loads the language list, picks an analyzer,
 * gathers the index folders under the chosen 'Search In' entries, opens them as one MultiReader,
 * and hands off by search mode to SearchConcept, SearchConceptForRegularExpression or
 * SearchConceptForProximitySearch. Each of these builds a BooleanQuery from the filter dictionary,
 * runs it for up to 1,000,000 hits, and converts hits into at most 100 accepted results; in
 * standard mode the hits are first filtered against quoted exact-match criteria kept in
 * m_exactCriteria. Unless the call is thread-safe, the searcher, hits, query and analyzer are
 * stored per item type so that GetResults can page further and GetHighlightedToken can mark
 * matches later, and CloseReaders releases them. Because these instance fields carry state from
 * one call to the next, a search has to run before paging or highlighting.
 */
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Cjk;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Analysis.En;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using static PrinoVex.ISearch.ISearch;

namespace PrinoVex.ISearch.EMLSearch
{
    class SearchClass
    {
        /// <summary>
        /// Prefix for the class's error log messages; set once in the constructor.
        /// </summary>
        string m_ClassName;
        /// <summary>
        /// Root index folder taken from SearchParams.IndexPath; set by SearchDocument before the
        /// existence check.
        /// </summary>
        string m_IndexFolderPath;
        /// <summary>
        /// Last FSDirectory opened by SearchDocument's folder loop. It is set before the
        /// IndexExists check, so it can point at a folder without an index. SearchConcept and
        /// SearchConceptForProximitySearch run only while it is non-null, and it is not cleared
        /// between searches.
        /// </summary>
        Lucene.Net.Store.Directory m_Directory;
        /// <summary>
        /// Analyzer chosen by SearchDocument. QueryParser uses it to reparse built queries, and it
        /// is saved with the hits for later highlighting.
        /// </summary>
        Analyzer m_Analyzer;
        /// <summary>
        /// Searcher over a MultiReader of every index opened by the latest SearchDocument call; all
        /// three search paths run against it. When a non-thread-safe search stores it in
        /// m_SearchDataStructures, its reader is later disposed by SaveSearchDataStructures or
        /// CloseReaders.
        /// </summary>
        IndexSearcher m_SearcherPM = null;
        /// <summary>
        /// Set by the caller. True selects the English analyzer when several languages are
        /// configured, splits search text into single words and wraps each plain term in leading
        /// and trailing '*'. False selects the korean analyzer when that language exists and treats
        /// the whole search text as one quoted phrase.
        /// </summary>
        internal bool m_blEnglishLanguageTokens;
        /// <summary>
        /// Reader ID mapped to the FOLDER filter IDs that belong to it.
        /// GetListOfFolderIDsAndItsReaderID rebuilds it at the start of each search, the finally
        /// blocks of SearchConcept and the proximity search set it to null, and in between it is
        /// handed through to GetDocumentAndIncludeItInResult.
        /// </summary>
        Dictionary<string, List<string>> m_ReaderIdAndItsFolderIDsList;
        /// <summary>
        /// Languages whose XML entry has CreateIndex="True", keyed by name and reloaded on every
        /// SearchDocument call. SearchDocument sets m_blUseForSearching on these objects, and
        /// getSearchFolderPath reads that flag to choose which language subfolders to scan.
        /// </summary>
        Dictionary<string, MessageClass.Language> LanguageDictionary;
        /// <summary>
        /// MD5 values already placed in results, used by IncludeResult to drop duplicates. A search
        /// that finds hits creates a fresh list, and GetResults keeps adding to that same list, so
        /// a duplicate is suppressed across the first page and all later pages.
        /// </summary>
        private List<string> m_SearchResultsItemIDsList = null;
        IndexSearcher indexSearcher = null;
        /// <summary>
        /// Saved state of the last non-thread-safe search per item type, read by GetResults and
        /// GetHighlightedToken. It is created in the constructor and emptied by CloseReaders; each
        /// item type has one entry, which a newer search of that type overwrites.
        /// </summary>
        Dictionary<ISearch.MessagingItemType, SearchDataStructures> m_SearchDataStructures;

        /// <summary>
        /// Snapshot of a finished search. The searcher, the filtered hits, their count and the
        /// duplicate setting serve GetResults paging, while the query and analyzer serve token
        /// highlighting.
        /// </summary>
        internal class SearchDataStructures
        {
            internal IndexSearcher objMultiSearcher;
            internal ScoreDoc[] scoreDocs;
            internal int TotalHits;
            internal bool RemoveDuplicates;
            internal BooleanQuery objBooleanQuery;
            internal Analyzer objAnalyzer;

            public SearchDataStructures()
            {
                objMultiSearcher = null;
                scoreDocs = null;
                objBooleanQuery = null;
                objAnalyzer = null;
            }
        }

       /// <summary>
       /// Carries the same values as SearchDataStructures, plus the item type that
       /// SaveSearchDataStructures uses as the dictionary key.
       /// </summary>
       internal class SaveSearchDataStructuresParams
        {
            internal ISearch.MessagingItemType ItemType;
            internal IndexSearcher objMultiSearcher;
            internal ScoreDoc[] scoreDocs;
            internal int TotalHits;
            internal bool RemoveDuplicates;
            internal BooleanQuery objBooleanQuery;
            internal Analyzer objAnalyzer;

            public SaveSearchDataStructuresParams()
            {
                objMultiSearcher = null;
                scoreDocs = null;
                objBooleanQuery = null;
                objAnalyzer = null;
            }
        }

        /// <summary>
        /// Quoted exact-match criteria taken from Regex-type filters, or null when there are none.
        /// Each search clears it first, and it is filled again only by standard-mode SearchConcept
        /// or by InitializeExactCriteriaForGeneralSearch. While it holds entries, hits are kept
        /// only if MatchesExactCriteria accepts their stored text, and GetHighlightedToken
        /// highlights with these regexes instead of the saved query.
        /// </summary>
        private List<ExactCriterion> m_exactCriteria;

        /// <summary>
        /// Immutable pairing of a stored field name, the parsed exact query whose Matcher regex is
        /// tested against that field's stored text, and the filter's conjunction.
        /// </summary>
        private sealed class ExactCriterion
        {
            private readonly string _fieldName;
            private readonly ExactQuotedSearch.ExactQuery _query;
            private readonly ISearch.Conjuntions _conjuntion;

            internal ExactCriterion(string fieldName, ExactQuotedSearch.ExactQuery query, ISearch.Conjuntions conjuntion)
            {
                _fieldName = fieldName;
                _query = query;
                _conjuntion = conjuntion;
            }

            internal string FieldName { get { return _fieldName; } }
            internal ExactQuotedSearch.ExactQuery Query { get { return _query; } }
            internal ISearch.Conjuntions Conjuntion { get { return _conjuntion; } }
        }

        /// <summary>
        /// Decides whether a hit's stored text satisfies m_exactCriteria. XOR criteria form one
        /// group that passes when any of them matches, and all others go to
        /// MatchesNonGlobalExactCriteria. Without XOR criteria that second result is returned
        /// directly; otherwise Common.globalConjunction joins the two groups. Example: XOR criteria
        /// A and B where only B matches, plus an AND criterion C that fails, under global OR: the
        /// XOR group is true, the other group false, so the result is true; under global AND the
        /// same document is rejected.
        /// </summary>
        internal bool MatchesExactCriteria(Document doc)
        {
            // A null document or an empty criteria list accepts the hit, so this filter narrows
            // results only when criteria exist.
            if (doc == null || m_exactCriteria == null || m_exactCriteria.Count == 0) return true;
            bool hasAnd = false;
            bool matchedAnd = false;
            List<ExactCriterion> orCriteria = null;
            for (int i = 0; i < m_exactCriteria.Count; i++)
            {
                ExactCriterion crit = m_exactCriteria[i];
                // Criteria without a compiled matcher are skipped entirely; they neither match nor
                // reject.
                if (crit == null || crit.Query == null || crit.Query.Matcher == null) continue;
                if (crit.Conjuntion == ISearch.Conjuntions.XOR)
                {
                    hasAnd = true;
                    // Once one XOR criterion has matched, the group result is settled, so the
                    // remaining XOR criteria skip the stored-text lookup and the regex run.
                    if (!matchedAnd)
                    {
                        string stored = GetStoredTextForExactCriterion(doc, crit.FieldName);
                        if (!string.IsNullOrEmpty(stored) && crit.Query.Matcher.IsMatch(stored))
                            matchedAnd = true;
                    }
                    continue;
                }
                if (orCriteria == null) orCriteria = new List<ExactCriterion>();
                orCriteria.Add(crit);
            }

            // orCriteria stays null when every usable criterion is XOR, and
            // MatchesNonGlobalExactCriteria returns true for null, so matchedOr is then true.
            bool matchedOr = MatchesNonGlobalExactCriteria(doc, orCriteria);
            if (!hasAnd) return matchedOr;

            switch (Common.globalConjunction)
            {
                // NOT excludes documents that match the XOR group and requires the other criteria
                // to hold.
                case ISearch.Conjuntions.NOT:
                    return (!matchedAnd) && matchedOr;
                case ISearch.Conjuntions.AND:
                    return matchedAnd && matchedOr;
                case ISearch.Conjuntions.OR:
                    // Needed because an empty non-XOR group reports true: without this check,
                    // global OR would accept every document whenever only XOR criteria exist.
                    if (orCriteria != null && orCriteria.Count > 0)
                        return matchedAnd || matchedOr;
                    return matchedAnd;
                default:
                    return matchedAnd && matchedOr;
            }
        }

        /// <summary>
        /// Rebuilds m_exactCriteria from a filter array using the same rule SearchConcept applies
        /// to SEARCHWITHIN filters. A filter qualifies when it is Regex-type, has a non-blank field
        /// and value, and ExactQuotedSearch.TryCreate accepts the value. The field is reset first,
        /// so a call with no qualifying filter clears criteria left by an earlier search. When
        /// nothing qualifies the field stays null rather than holding an empty list.
        /// </summary>
        internal void InitializeExactCriteriaForGeneralSearch(ISearch.Filter[] filters)
        {
            m_exactCriteria = null;
            if (filters == null || filters.Length == 0) return;

            List<ExactCriterion> exactCriteria = null;
            for (int i = 0; i < filters.Length; i++)
            {
                ISearch.Filter filter = filters[i];
                if (filter == null || filter.Type != ISearch.SearchType.Regex) continue;
                if (string.IsNullOrWhiteSpace(filter.Operand1) || string.IsNullOrWhiteSpace(filter.Operand2)) continue;

                ExactQuotedSearch.ExactQuery query;
                if (ExactQuotedSearch.TryCreate(filter.Operand2, out query))
                {
                    if (exactCriteria == null) exactCriteria = new List<ExactCriterion>();
                    exactCriteria.Add(new ExactCriterion(filter.Operand1, query, filter.Conjuntion));
                }
            }

            if (exactCriteria != null && exactCriteria.Count > 0)
                m_exactCriteria = exactCriteria;
        }

        /// <summary>
        /// Evaluates non-XOR criteria. Any matching NOT criterion rejects, and any failing AND
        /// criterion rejects. OR criteria need at least one match, unless an AND criterion was
        /// present, in which case they are optional. Examples: AND A matches and OR B fails gives
        /// true; OR B and OR C both failing gives false; only NOT criteria with none matching gives
        /// true.
        /// </summary>
        private bool MatchesNonGlobalExactCriteria(Document doc, List<ExactCriterion> criteria)
        {
            if (doc == null || criteria == null || criteria.Count == 0) return true;

            bool hasAnd = false;
            bool matchedAnd = false;
            bool hasOrOrXor = false;
            bool matchedOrOrXor = false;

            for (int i = 0; i < criteria.Count; i++)
            {
                ExactCriterion crit = criteria[i];
                if (crit == null || crit.Query == null || crit.Query.Matcher == null) continue;

                string stored = GetStoredTextForExactCriterion(doc, crit.FieldName);
                // Empty or missing stored text never matches, so a document without the field
                // fails AND criteria and passes NOT criteria.
                bool isMatch = !string.IsNullOrEmpty(stored) && crit.Query.Matcher.IsMatch(stored);

                if (crit.Conjuntion == ISearch.Conjuntions.NOT)
                {
                    if (isMatch) return false;
                    continue;
                }

                if (crit.Conjuntion == ISearch.Conjuntions.AND)
                {
                    hasAnd = true;
                    if (!isMatch) return false;
                    continue;
                }

                hasOrOrXor = true;
                if (isMatch) matchedOrOrXor = true;
            }

            // Reaching here means every AND criterion matched and no NOT criterion did. With an
            // AND present the OR results are ignored, the same way Lucene treats SHOULD clauses
            // that sit beside MUST clauses.
            if (hasAnd) return true;
            return !hasOrOrXor || matchedOrOrXor;
        }

        /// <summary>
        /// Reads the stored value a criterion is tested against. The pseudo-field All, in any case,
        /// prefers the stored AllNotAnalyzed copy and falls back to All; other names are read as
        /// given. Document.Get returns only stored fields, and a missing value becomes an empty
        /// string.
        /// </summary>
        private static string GetStoredTextForExactCriterion(Document doc, string fieldName)
        {
            if (doc == null) return string.Empty;
            if (string.Equals(fieldName, "All", StringComparison.OrdinalIgnoreCase))
            {
                return doc.Get("AllNotAnalyzed") ?? doc.Get("All") ?? string.Empty;
            }

            return doc.Get(fieldName) ?? string.Empty;
        }

        /// <summary>
        /// Builds a broad query that finds candidate documents for a quoted search;
        /// MatchesExactCriteria later checks the exact wording against stored text. The inner text
        /// is split on whitespace, lowercased and stripped of English stop words. Each remaining
        /// word becomes a *word* wildcard that must be present. Example: inner text 'The Quarterly
        /// Report' gives the, quarterly and report; 'the' is dropped, which yields
        /// +field:*quarterly* +field:*report*.
        /// </summary>
        private static Query BuildCandidateQueryForExactQuotedSearch(string fieldName, ExactQuotedSearch.ExactQuery exactQuery)
        {
            // A missing field or empty text falls back to matching all documents, which leaves the
            // whole decision to the exact post-filter.
            if (string.IsNullOrEmpty(fieldName) || exactQuery == null || string.IsNullOrWhiteSpace(exactQuery.InnerText))
                return new MatchAllDocsQuery();

            string[] tokens = Regex.Split(exactQuery.InnerText.Trim(), @"\s+")
                .Where(p => !string.IsNullOrEmpty(p))
                .Select(p => p.ToLowerInvariant())
                .ToArray();

            List<string> filtered = new List<string>(tokens.Length);
            for (int i = 0; i < tokens.Length; i++)
            {
                string t = tokens[i];
                if (string.IsNullOrEmpty(t)) continue;
                // Stop words are left out of the candidate query only; the stored-text regex still
                // sees them. A text made only of stop words ends up as the MatchAllDocsQuery
                // below.
                if (StopAnalyzer.ENGLISH_STOP_WORDS_SET != null && StopAnalyzer.ENGLISH_STOP_WORDS_SET.Contains(t)) continue;
                filtered.Add(t);
            }

            if (filtered.Count == 0)
                return new MatchAllDocsQuery();

            // A single word needs no BooleanQuery wrapper.
            if (filtered.Count == 1)
            {
                string wc = EscapeLuceneWildcard(filtered[0]);
                return new WildcardQuery(new Term(fieldName, "*" + wc + "*"));
            }

            BooleanQuery b = new BooleanQuery();
            for (int i = 0; i < filtered.Count; i++)
            {
                string t = EscapeLuceneWildcard(filtered[i]);
                b.Add(new WildcardQuery(new Term(fieldName, "*" + t + "*")), Occur.MUST);
            }
            return b;
        }

        /// <summary>
        /// Backslash-escapes the characters that WildcardQuery treats specially (backslash, '*' and
        /// '?') so user text matches literally; for example, a*b becomes a\*b. Null or empty input
        /// returns an empty string.
        /// </summary>
        private static string EscapeLuceneWildcard(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            StringBuilder sb = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                if (ch == '\\' || ch == '*' || ch == '?') sb.Append('\\');
                sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// getSearchFolderPath: will get folder path of all 'Search In' items to search from
        /// </summary>
        private string[] getSearchFolderPath(string rootIndexFolderPath, bool isAttachSearch, Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> ObjMultiFilter, ISearch.MessagingItemType p_ItemType)
        {
            // Collects the index folders to open. Each SEARCHIN filter's Operand2 names a
            // subfolder of the root. Beneath it, each language flagged m_blUseForSearching adds
            // its index folder name, and every nested directory named after the item-type folder
            // is gathered once. Example: root R, Operand2 X and a searched language with index
            // folder Eng give every folder under R\X\Eng that carries the mail folder name. With
            // no SEARCHIN filter the result is an empty array; after an exception it is null.
            string[] aryPaths = null;
            string strlangPath = "";
            string strAttahcmentName = "";
            ISearch.Filter[] objfilerChico = null;
            MessageClass.Language objLanguage = null;
            try
            {
                DirectoryInfo root = new DirectoryInfo(rootIndexFolderPath);
                List<string> lstPaths = new List<string>();

                // An attachment search always looks for the attachment folder name, whatever the
                // item type. Item types other than EMAIL, CALENDAR and ATTACHMENT leave the folder
                // name empty.
                if (isAttachSearch)
                    strAttahcmentName = MessageClass.AttachmentFolder;
                else
                {
                    if (p_ItemType == ISearch.MessagingItemType.EMAIL)
                        strAttahcmentName = MessageClass.MailFolderName;
                    else if (p_ItemType == ISearch.MessagingItemType.CALENDAR)
                        strAttahcmentName = MessageClass.CalendarFolderName;
                    else if (p_ItemType == ISearch.MessagingItemType.ATTACHMENT)
                        strAttahcmentName = MessageClass.AttachmentFolder;
                }

                if (ObjMultiFilter != null && ObjMultiFilter.Count > 0 && ObjMultiFilter.ContainsKey(ISearch.SearchFilterItem.SEARCHIN))
                {
                    objfilerChico = ObjMultiFilter[ISearch.SearchFilterItem.SEARCHIN];
                    if (objfilerChico != null && objfilerChico.Length > 0)
                    {
                        for (int j = 0; j < objfilerChico.Length; j++)
                        {
                            if (objfilerChico[j] != null && objfilerChico[j].Operand2 != null)
                            {
                                // Trims Operand2 in place, so the caller's filter object is
                                // changed as well.
                                objfilerChico[j].Operand2 = objfilerChico[j].Operand2.Trim();
                                strlangPath = Path.Combine(rootIndexFolderPath, objfilerChico[j].Operand2);
                                foreach (var item in LanguageDictionary)
                                {
                                    objLanguage = item.Value;
                                    if (objLanguage.m_blUseForSearching)
                                    {
                                        string strFullPath;
                                        strFullPath = Path.Combine(strlangPath, objLanguage.m_strIndexFolderName);
                                        if (System.IO.Directory.Exists(strFullPath))
                                        {
                                            DirectoryInfo objDirInfo = new DirectoryInfo(strFullPath);
                                            // AllDirectories lets the item-type folder match at
                                            // any depth below the language folder.
                                            foreach (DirectoryInfo di in objDirInfo.GetDirectories(strAttahcmentName, SearchOption.AllDirectories))
                                            {
                                                // Skips a folder already gathered through another
                                                // SEARCHIN filter, so the MultiReader does not open
                                                // the same index twice.
                                                if (!lstPaths.Contains(di.FullName))
                                                    lstPaths.Add(di.FullName);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                aryPaths = lstPaths.ToArray();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> getIndexFolderPath ->" + ex.StackTrace + ex.Message);
            }
            // A null result makes SearchDocument's loop throw when it reads Length; its outer
            // catch logs that, and the search returns null.
            return aryPaths;
        }

        /// <summary>
        /// Opens the index folders of the languages used for searching and runs the search for the selected search mode
        /// </summary>
        /// <param name="p_Params">Object with Search terms and Search Path</param>
        /// <returns>Search Results</returns>
        internal SearchReturnTypeParams SearchDocument(SearchParams p_Params, bool isAttachSearch)
        {
            // Flow: reload the languages, choose which ones to search and which analyzer to use,
            // open a reader per index folder, combine the readers into m_SearcherPM, then run the
            // search for the requested mode. Returns null when the index root is missing, when the
            // mode has no handler, or when an exception escapes.
            List<ISearch.Result> tempResults = null;
            DirectoryInfo Searcherdir;
            SearchReturnTypeParams ObjSearchReturnParams = null;
            MessageClass.Language ObjLanguage = null;
            try
            {

                // The language list is reread on each call, so the m_blUseForSearching flags set
                // below apply to these new objects and do not carry over from an earlier call.
                LanguageDictionary = GetLanguageList();
                m_IndexFolderPath = p_Params.IndexPath;
                if (!System.IO.Directory.Exists(m_IndexFolderPath))
                {
                    MessageClass.ObjLogger.Info("Folder does not exist:: " + m_IndexFolderPath);
                    return ObjSearchReturnParams;
                }

                // With one configured language, that language is searched in either token mode,
                // and GetAnalyzer picks its analyzer: CJK for 'korean', CustomAnalyzer for
                // anything else.
                if (LanguageDictionary.Count == 1)
                {
                    foreach (var lang in LanguageDictionary)
                    {
                        ObjLanguage = lang.Value;
                        ObjLanguage.m_blUseForSearching = true;
                        m_Analyzer = GetAnalyzer(ObjLanguage.m_strName);
                    }
                }
                else
                {
                    // With several languages, English-token mode searches only the language named
                    // English, with CustomAnalyzer. The other mode searches only 'korean', with
                    // the CJK analyzer. Both names are compared case-sensitively.
                    m_Analyzer = null;
                    foreach (var lang in LanguageDictionary)
                    {
                        ObjLanguage = lang.Value;
                        if (m_blEnglishLanguageTokens)
                        {
                            if (ObjLanguage.m_strName == "English")
                            {
                                ObjLanguage.m_blUseForSearching = true;
                                m_Analyzer = new CustomAnalyzer(LuceneVersion.LUCENE_48, null);
                            }
                        }
                        else
                        {
                            if (ObjLanguage.m_strName == "korean")
                            {
                                ObjLanguage.m_blUseForSearching = true;
                                if (ObjLanguage != null)
                                {
                                    m_Analyzer = GetAnalyzer(ObjLanguage.m_strName);
                                }
                                else
                                {
                                    m_Analyzer = new CustomAnalyzer(LuceneVersion.LUCENE_48, null);
                                }
                            }
                        }
                    }
                    // If non-English mode found no korean language, every language is flagged for
                    // searching and CustomAnalyzer is used.
                    if (m_Analyzer == null && !m_blEnglishLanguageTokens)
                    {
                        foreach (var lang in LanguageDictionary)
                        {
                            lang.Value.m_blUseForSearching = true;
                        }
                        m_Analyzer = new CustomAnalyzer(LuceneVersion.LUCENE_48, null);
                    }
                }

                string[] aryPaths = (getSearchFolderPath(m_IndexFolderPath, isAttachSearch, p_Params.DicFilterObj, p_Params.itemType));
                List<IndexReader> readers = new List<IndexReader>();
                for (int i = 0; i < aryPaths.Length; i++)
                {
                    try
                    {
                        // Blank paths are skipped.
                        if (aryPaths[i].Trim().Length >0)
                        { 
                            Searcherdir = new DirectoryInfo(aryPaths[i]);
                        
                            // m_Directory is reassigned for every non-blank path, so it keeps the
                            // last folder opened, whether or not that folder holds an index.
                            m_Directory = FSDirectory.Open(Searcherdir);
                            // A folder without a valid index is logged and skipped instead of
                            // failing the whole search.
                            if (!DirectoryReader.IndexExists(m_Directory))
                            {
                                MessageClass.ObjLogger.Warn(string.Format("No valid index found at: {0}", m_Directory));
                                continue;
                            }
                            DirectoryReader dirReader = DirectoryReader.Open(m_Directory);
                            readers.Add(dirReader);
                        }    
                        
                                             
                    }
                    catch (Exception ex)
                    {
                        // A folder that fails to open is logged, and the loop moves on to the next
                        // one.
                        MessageClass.ObjLogger.Error(m_ClassName + " -> SearchDocument ->" + ex.StackTrace + ex.Message);
                    }
                }
                // All opened indexes are searched as one. MultiReader numbers documents
                // consecutively across its readers, so the hit.Doc values used later address this
                // combined reader. The earlier m_SearcherPM is simply overwritten here; readers
                // saved for paging are released by SaveSearchDataStructures or CloseReaders.
                m_SearcherPM = new IndexSearcher(new MultiReader(readers.ToArray()));
                //return results based on ISearch Mode
                if (p_Params.objSearchMode == ISearch.SearchMode.Standard || p_Params.objSearchMode == ISearch.SearchMode.WhiteSpace || p_Params.objSearchMode == ISearch.SearchMode.Fuzzy || p_Params.objSearchMode == ISearch.SearchMode.Stemming)
                    ObjSearchReturnParams = SearchConcept(p_Params, isAttachSearch, p_Params.RemoveDuplicateResults, p_Params.itemType, p_Params.ThreadSafe);
                else if (p_Params.objSearchMode == ISearch.SearchMode.Regular)
                    ObjSearchReturnParams = SearchConceptForRegularExpression((p_Params.DicFilterObj), isAttachSearch, p_Params.RemoveDuplicateResults, p_Params.itemType, p_Params.ThreadSafe);
                else if (p_Params.objSearchMode == ISearch.SearchMode.ProximitySearch)
                    ObjSearchReturnParams = SearchConceptForProximitySearch(p_Params, isAttachSearch, p_Params.RemoveDuplicateResults, p_Params.itemType, p_Params.ThreadSafe);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> SearchDocument ->" + ex.StackTrace + ex.Message);
            }
            return ObjSearchReturnParams;

        }

        /// <summary>
        /// preparePartialQuery: it will prepare partial BooleanQuery which will be used to create a full BooleanQuery
        /// </summary>
        /// <param name="ObjMultiFilter"></param>
        /// <param name="filterType"></param>
        private void preparePartialQuery(Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> ObjMultiFilter, ISearch.SearchFilterItem filterType, BooleanQuery p_objORBooleanQuery, BooleanQuery p_objANDBooleanQuery)
        {
            // Turns the filters under one key into exact TermQuery clauses, with Operand1 as the
            // field. Operand2 is trimmed of whitespace and then of ':' at both ends, and the
            // result is written back into the filter. OR and XOR filters go into the first query
            // as SHOULD, AND filters into the second query as MUST, and NOT filters are ignored.
            // Example: field F with Operand2 ' :abc: ' gives F:abc. Callers pass queries whose
            // names differ from these parameter names, so go by the parameter order.
            TermQuery query = null;
            ISearch.Filter[] objFilter = null;
            try
            {
                if (ObjMultiFilter != null && ObjMultiFilter.Count > 0 && ObjMultiFilter.ContainsKey(filterType))
                {
                    if (ObjMultiFilter[filterType] != null)
                    {
                        objFilter = ObjMultiFilter[filterType];
                        if (objFilter != null && objFilter.Length > 0)
                        {
                            for (int j = 0; j < objFilter.Length; j++)
                            {
                                if (objFilter[j] != null && objFilter[j].Operand1 != null && objFilter[j].Operand2 != null)
                                {

                                    objFilter[j].Operand2 = objFilter[j].Operand2.Trim();
                                    objFilter[j].Operand2 = objFilter[j].Operand2.Trim(new char[] { ':' });
                                    Term term = new Term(objFilter[j].Operand1, objFilter[j].Operand2);
                                    query = new TermQuery(term);
                                    // filter what to do in Advance search Result
                                    if (objFilter[j].Conjuntion == ISearch.Conjuntions.XOR || objFilter[j].Conjuntion == ISearch.Conjuntions.OR)
                                    {
                                        p_objORBooleanQuery.Add(query, Occur.SHOULD);
                                    }
                                    if (objFilter[j].Conjuntion == ISearch.Conjuntions.AND)
                                    {
                                        p_objANDBooleanQuery.Add(query, Occur.MUST);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > preparePartialQuery - > " + ex.StackTrace + ex.Message);
            }
        }

        /// <summary>
        /// replaceSpecialChar: it will escape the query special characters in the text
        /// </summary>
        /// <param name="text">text whose special characters need to be escaped</param>
        /// <returns></returns>
        private string replaceSpecialChar(string text)
        {
            // Backslash-escapes classic query parser syntax characters. The backslash is handled
            // first, so backslashes added for later characters are not escaped again; for example,
            // a+b(c) becomes a\+b\(c\). A null text throws inside the try, is logged, and null is
            // returned.
            try
            {
                string[] specialChar = { "\\", "+", "-", "&", "|", "!", "(", ")", "{", "}", "[", "]", "^", "~", "*", "?", ":" };
                for (int i = 0; i < specialChar.Length; i++)
                {
                    if (text.Contains(specialChar[i]))
                        text = text.Replace(specialChar[i], ("\\" + specialChar[i]));
                }

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > replaceSpecialChar - > " + ex.StackTrace + ex.Message);
            }

            return text;
        }

        ///<summary>
        ///It calls query parser , creates boolean query and fires search
        ///create and return results object
        ///</summary>

        private SearchReturnTypeParams SearchConcept(SearchParams searchParam, bool IsAttachmentSearch, bool RemoveDuplicates, ISearch.MessagingItemType messagingItemType, bool ThreadSafe)
        {
            // Steps: read the SEARCHWITHIN filters, collect exact-quoted criteria in Standard
            // mode, build the query with GetBooleanQuery, reparse its text with m_Analyzer,
            // search, drop hits that fail the exact criteria, save the state unless ThreadSafe,
            // then convert hits to results until 100 are accepted. TotalHits reports the filtered
            // hit count, not the number of results returned.
            Result[] tempArr = null;
            ISearch.Filter[] objFilter = null;
            List<ISearch.Result> SearchResult = null;
            int TotalHits = 0;
            List<string> SearchResultsItemIDsList = null;
            SearchReturnTypeParams SearchReturnParams = null;
            Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> ObjMultiFilter = searchParam.DicFilterObj;

            try
            {
                // Cleared so that criteria from a previous search cannot filter this one; only
                // Standard mode sets them again below.
                m_exactCriteria = null;
                SearchResultsItemIDsList = new List<string>();
                // Both are set by SearchDocument. Without them, the method returns a result with
                // no list and TotalHits 0.
                if (m_Directory != null && m_SearcherPM != null)
                {
                    if (ObjMultiFilter != null && ObjMultiFilter.Count > 0)
                    {
                        // SEARCHWITHIN holds the user's search terms; the FOLDER and FIELDS
                        // entries scope the search and are handled inside the query builders.
                        ObjMultiFilter.TryGetValue(ISearch.SearchFilterItem.SEARCHWITHIN, out objFilter);
                    }

                    // Uses the same selection rule as InitializeExactCriteriaForGeneralSearch: any
                    // Regex filter whose value ExactQuotedSearch accepts becomes a post-filter
                    // criterion.
                    if (searchParam.objSearchMode == ISearch.SearchMode.Standard && objFilter != null)
                    {
                        List<ExactCriterion> exactCriteria = null;
                        for (int i = 0; i < objFilter.Length; i++)
                        {
                            ISearch.Filter filter = objFilter[i];
                            if (filter == null || filter.Type != ISearch.SearchType.Regex) continue;
                            if (string.IsNullOrWhiteSpace(filter.Operand1) || string.IsNullOrWhiteSpace(filter.Operand2)) continue;

                            ExactQuotedSearch.ExactQuery query;
                            if (ExactQuotedSearch.TryCreate(filter.Operand2, out query))
                            {
                                if (exactCriteria == null) exactCriteria = new List<ExactCriterion>();
                                exactCriteria.Add(new ExactCriterion(filter.Operand1, query, filter.Conjuntion));
                            }
                        }

                        if (exactCriteria != null && exactCriteria.Count > 0)
                            m_exactCriteria = exactCriteria;
                    }

                    m_ReaderIdAndItsFolderIDsList = GetListOfFolderIDsAndItsReaderID(ObjMultiFilter);

                    BooleanQuery objBooleanQuery = GetBooleanQuery(ObjMultiFilter, objFilter, searchParam.objSearchMode);

                    QueryParser parser = null;
                    // The default field is empty because every clause text written by the builders
                    // carries its own field prefix.
                    parser = new QueryParser(LuceneVersion.LUCENE_48, "", m_Analyzer);
                    parser.AllowLeadingWildcard = true;
                    // The built query is printed and parsed again so that term texts such as
                    // *invoice*, word~ or a quoted phrase, which the builders store as plain
                    // TermQuery text, become wildcard, fuzzy and phrase queries analyzed by
                    // m_Analyzer. AllowLeadingWildcard is required for the leading '*'. Example:
                    // TermQuery Subject:*invoice* prints as Subject:*invoice* and parses to a
                    // WildcardQuery.
                    string strQuery = objBooleanQuery.ToString();

                    Query objQuery = parser.Parse(strQuery);

                    // The copy saved for highlighting must be a BooleanQuery, so a non-Boolean
                    // parse result is wrapped as a single MUST clause. The search itself uses
                    // objQuery unchanged.
                    BooleanQuery objBooleanQuery1 = objQuery as BooleanQuery;
                    if (objBooleanQuery1 == null)
                    {
                        objBooleanQuery1 = new BooleanQuery();
                        objBooleanQuery1.Add(objQuery, Occur.MUST);
                    }

                    // A stop request returns null. The finally block still runs, but the new
                    // result object it builds is not what the caller receives.
                    if (EMLSearch.m_StopSearch)
                        return null;
                    // At most 1,000,000 top hits are collected, and GetResults can page only
                    // within these.
                    TopDocs tcollector = m_SearcherPM.Search(objQuery, 1000000);
                    ScoreDoc[] hits = tcollector.ScoreDocs;
                    ScoreDoc[] searchHits = hits;

                    // Post-filter: each hit's stored document is loaded and tested, so TotalHits
                    // and the saved hits reflect exact matches only.
                    if (m_exactCriteria != null && m_exactCriteria.Count > 0 && hits != null && hits.Length > 0)
                    {
                        List<ScoreDoc> filtered = new List<ScoreDoc>(hits.Length);
                        for (int i = 0; i < hits.Length; i++)
                        {
                            ScoreDoc sd = hits[i];
                            if (sd == null) continue;
                            Document doc = m_SearcherPM.Doc(sd.Doc);
                            if (MatchesExactCriteria(doc)) filtered.Add(sd);
                        }
                        searchHits = filtered.ToArray();
                    }

                    TotalHits = (searchHits == null) ? 0 : searchHits.Length;

                    // ThreadSafe searches leave m_SearchDataStructures untouched. Paging and
                    // highlighting for this item type then still see whatever an earlier
                    // non-thread-safe search saved.
                    if (!ThreadSafe)
                    {
                        SaveSearchDataStructuresParams objSaveSearchDataStructuresParams = new SaveSearchDataStructuresParams();
                        objSaveSearchDataStructuresParams.RemoveDuplicates = RemoveDuplicates;
                        objSaveSearchDataStructuresParams.objMultiSearcher = m_SearcherPM;
                        objSaveSearchDataStructuresParams.TotalHits = TotalHits;
                        objSaveSearchDataStructuresParams.scoreDocs = searchHits;
                        objSaveSearchDataStructuresParams.objBooleanQuery = objBooleanQuery1;
                        objSaveSearchDataStructuresParams.objAnalyzer = m_Analyzer;
                        objSaveSearchDataStructuresParams.ItemType = messagingItemType;

                        SaveSearchDataStructures(objSaveSearchDataStructuresParams);
                    }

                    var hitLength = (searchHits != null) ? searchHits.Length : 0;
                    if (hitLength > 0)
                    {
                        // Starts a fresh duplicate list for this search; GetResults continues with
                        // the same list for later pages.
                        m_SearchResultsItemIDsList = new List<string>();
                        SearchResult = new List<Result>();
                        int intCounter = 0;
                        foreach (ScoreDoc hit in searchHits)
                        {
                            try
                            {
                                // The first page stops at 100 accepted results. Hits rejected as
                                // attachments, as duplicates or by the exact-match check do not
                                // count. Example: if 10 of the first 110 hits are duplicates, 110
                                // hits are read to collect 100 results.
                                if (intCounter >= 100)
                                {
                                    break;
                                }

                                if (EMLSearch.m_StopSearch)
                                    return null;

                                bool blRetVal = GetDocumentAndIncludeItInResult(m_SearcherPM, IsAttachmentSearch, RemoveDuplicates, m_ReaderIdAndItsFolderIDsList, SearchResult, hit.Doc);
                                if (blRetVal)
                                {
                                    Interlocked.Increment(ref intCounter);
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageClass.ObjLogger.Error(m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                objFilter = null;
                m_ReaderIdAndItsFolderIDsList = null;
                SearchResultsItemIDsList = null;
                // Runs even after an exception, so the caller gets a result object holding
                // whatever results were collected and the hit count found so far.
                SearchReturnParams = new SearchReturnTypeParams();
                SearchReturnParams.Results = SearchResult;
                SearchReturnParams.TotalHits = TotalHits;
            }
            return SearchReturnParams;
        }

        /// <summary>
        /// Maps an item type name to the enum by comparing it, ignoring case, with each member's
        /// name. Unknown names give MORE, and so does null, whose ToLower throws and is caught.
        /// </summary>
        private ISearch.MessagingItemType GetMessagingItemType(string ItemType)
        {
            try
            {
                if (ItemType.ToLower() == ISearch.MessagingItemType.EMAIL.ToString().ToLower())
                {
                    return ISearch.MessagingItemType.EMAIL;
                }
                else if (ItemType.ToLower() == ISearch.MessagingItemType.CALENDAR.ToString().ToLower())
                {
                    return ISearch.MessagingItemType.CALENDAR;
                }
                else if (ItemType.ToLower() == ISearch.MessagingItemType.ATTACHMENT.ToString().ToLower())
                {
                    return ISearch.MessagingItemType.ATTACHMENT;
                }
                else if (ItemType.ToLower() == ISearch.MessagingItemType.ENTERPRISE_VAULT.ToString().ToLower())
                {
                    return ISearch.MessagingItemType.ENTERPRISE_VAULT;
                }
                else if (ItemType.ToLower() == ISearch.MessagingItemType.MORE.ToString().ToLower())
                {
                    return ISearch.MessagingItemType.MORE;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> GetItemType Message:'" + ex.Message);
                MessageClass.ObjLogger.Error(m_ClassName + " -> GetItemType StackTrace:'" + ex.StackTrace);
                return ISearch.MessagingItemType.MORE;
            }
            return ISearch.MessagingItemType.MORE;
        }

        /// <summary>
        /// Loads the stored document for a doc number of the given searcher and applies the exact
        /// criteria. It then rebuilds the item ID from the serialized DocID field, rejects
        /// attachment items when this is not an attachment search, and lets IncludeResult add the
        /// result. Returns true only when a result was appended, which is what the 100-result
        /// counters count. Any exception is logged and gives false.
        /// </summary>
        private bool GetDocumentAndIncludeItInResult(IndexSearcher multiSearcher, bool IsAttachmentSearch, bool RemoveDuplicates, Dictionary<string, List<string>> ReaderIdAndItsFolderIDsList, List<ISearch.Result> SearchResult, int DocNumber)
        {
            bool blRetval = false;

            try
            {

                Document doc = multiSearcher.Doc(DocNumber);
                // Checks m_exactCriteria as it stands at call time; when called from GetResults,
                // that is whatever the most recent search left.
                if (m_exactCriteria != null && m_exactCriteria.Count > 0)
                {
                    if (!MatchesExactCriteria(doc))
                    {
                        return false;
                    }
                }

                object objItemID = (object)null;
                string strMD5 = null;
                Object obj = doc.Get(MessageClass.MD5);
                strMD5 = Convert.ToString(obj);
                var FolderIDElements = doc.Get(MessageClass.FolderID);
                // DocID holds a BinaryFormatter-serialized ID object; its runtime type is what
                // tells an AttachmentID apart from other items.
                objItemID = ByteArrayToObject(doc.GetBinaryValue(MessageClass.DocID).Bytes);
                obj = null;

                if (!IsAttachmentSearch)
                {
                    // In a mail or calendar search, hits whose ID is an AttachmentID are dropped
                    // and do not count toward the page size.
                    if (objItemID.GetType() == typeof(TORTEZA.SysMessagingItems.AttachmentID))
                    {
                        return false;
                    }
                }
                FolderID folderID = FolderID.GetFolderObject(FolderIDElements);

                blRetval = IncludeResult(RemoveDuplicates, m_SearchResultsItemIDsList, ref SearchResult, doc, objItemID, strMD5);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> GetDocumentAndIncludeItInResult Message:'" + ex.Message);
                MessageClass.ObjLogger.Error(m_ClassName + " -> GetDocumentAndIncludeItInResult StackTrace:'" + ex.StackTrace);
            }
            return blRetval;
        }

        /// <summary>
        /// Copies the parameters into a new SearchDataStructures entry for the item type. An
        /// existing entry is replaced, and the old searcher's reader is disposed only if no
        /// remaining entry still refers to the same searcher. That check runs after the new entry
        /// is stored, so saving the same searcher again does not dispose it. A null dictionary or
        /// null parameters are only logged.
        /// </summary>
        private void SaveSearchDataStructures(SaveSearchDataStructuresParams p_SaveSearchDataStructuresParams)
        {
            try
            {
                if (m_SearchDataStructures != null)
                {
                    if (p_SaveSearchDataStructuresParams != null)
                    {
                        SearchDataStructures objSearchDataStructures = new SearchDataStructures();

                        objSearchDataStructures.RemoveDuplicates = p_SaveSearchDataStructuresParams.RemoveDuplicates;
                        objSearchDataStructures.objMultiSearcher = p_SaveSearchDataStructuresParams.objMultiSearcher;
                        objSearchDataStructures.TotalHits = p_SaveSearchDataStructuresParams.TotalHits;
                        objSearchDataStructures.scoreDocs = p_SaveSearchDataStructuresParams.scoreDocs;
                        objSearchDataStructures.objBooleanQuery = p_SaveSearchDataStructuresParams.objBooleanQuery;
                        objSearchDataStructures.objAnalyzer = p_SaveSearchDataStructuresParams.objAnalyzer;

                        if (!m_SearchDataStructures.ContainsKey(p_SaveSearchDataStructuresParams.ItemType))
                        {
                            m_SearchDataStructures.Add(p_SaveSearchDataStructuresParams.ItemType, objSearchDataStructures);
                        }
                        else
                        {
                            MessageClass.ObjLogger.Error(m_ClassName + " - > SaveSearchDataStructures ErrorMsg:' same key already exists in m_SearchDataStructures. So updating its value.");
                            IndexSearcher l_OldSearcher = m_SearchDataStructures[p_SaveSearchDataStructuresParams.ItemType].objMultiSearcher;
                            m_SearchDataStructures[p_SaveSearchDataStructuresParams.ItemType] = objSearchDataStructures;
                            if (l_OldSearcher != null && !m_SearchDataStructures.Values.Any(s => s.objMultiSearcher == l_OldSearcher))
                                l_OldSearcher.IndexReader.Dispose();
                        }
                    }
                    else
                    {
                        MessageClass.ObjLogger.Error(m_ClassName + " - > SaveSearchDataStructures ErrorMsg:'p_SaveSearchDataStructuresParams object is null.'");
                    }
                }
                else
                {
                    MessageClass.ObjLogger.Error(m_ClassName + " - > SaveSearchDataStructures ErrorMsg:'m_SearchDataStructures object is null.'");
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> SaveSearchDataStructures Message:'" + ex.Message);
                MessageClass.ObjLogger.Error(m_ClassName + " -> SaveSearchDataStructures StackTrace:'" + ex.StackTrace);
            }
        }


        /// <summary>Closes the index readers kept for paging and highlighting.</summary>
        internal void CloseReaders()
        {
            // Disposes the reader of each saved searcher and then empties the dictionary. After
            // this, GetResults and GetHighlightedToken find nothing until a non-thread-safe search
            // saves again.
            foreach (SearchDataStructures objSearchDataStructures in m_SearchDataStructures.Values)
                if (objSearchDataStructures != null && objSearchDataStructures.objMultiSearcher != null)
                    objSearchDataStructures.objMultiSearcher.IndexReader.Dispose();
            m_SearchDataStructures.Clear();
        }

        /// <summary>
        /// Returns the next page of results from the hits that a previous non-thread-safe search
        /// saved for the item type. StartCount is 1-based, so 101 starts at hit index 100. With
        /// ConsiderPaging the page stops after 100 accepted results; without it, every remaining
        /// hit is read. Returns an empty list, never null, when nothing is saved or an error
        /// occurs, and results collected before an exception are kept.
        /// </summary>
        internal List<ISearch.Result> GetResults(GetResultsParams getResultsParams)
        {
            List<ISearch.Result> tempResults = null;
            ISearch.Result[] tempArr = null;
            bool RemoveDuplicates = false;
            int TotalHits = 0;
            SearchDataStructures objSearchDataStructures = null;

            try
            {
                tempResults = new List<Result>();
                if (getResultsParams != null)
                {
                    objSearchDataStructures = GetMultiSearcherObject(getResultsParams.itemType);
                    if (objSearchDataStructures != null)
                    {
                        RemoveDuplicates = objSearchDataStructures.RemoveDuplicates;
                        if (objSearchDataStructures.objMultiSearcher != null)
                        {
                            int Counter = 0;

                            int StartCount = getResultsParams.StartCount;

                            // Zero and one both start at the first hit.
                            if (StartCount > 0)
                                StartCount--;

                            // A start past the last hit gives an empty page: TotalHits equals the
                            // saved hit count, so the loop below does not run.
                            if (StartCount <= objSearchDataStructures.TotalHits)
                            {
                                bool IsAttachmentSearch = false;
                                // Attachments are accepted only when the requested item type is
                                // ATTACHMENT, however the original search was run.
                                if (getResultsParams.itemType == ISearch.MessagingItemType.ATTACHMENT)
                                {
                                    IsAttachmentSearch = true;
                                }

                                if (objSearchDataStructures.scoreDocs == null || objSearchDataStructures.scoreDocs.Length == 0)
                                {
                                    // Thrown into the outer catch, which logs it and returns the
                                    // empty list.
                                    throw new Exception("scoreDocs is either null or its length is 0 in SavedSearchDataStructures. Please make sure that it is saved properly.");
                                }

                                // Paging change
                                for (int i = StartCount; i < objSearchDataStructures.scoreDocs.Length; i++)
                                {
                                    try
                                    {
                                        if (getResultsParams.ConsiderPaging)
                                        {
                                            if (Counter >= 100)
                                            {
                                                break;
                                            }
                                        }

                                        ScoreDoc hit = objSearchDataStructures.scoreDocs[i];
                                        // Dedupes against m_SearchResultsItemIDsList, which still
                                        // holds the MD5 values from the first page and from
                                        // earlier pages.
                                        bool blRetVal = GetDocumentAndIncludeItInResult(objSearchDataStructures.objMultiSearcher, IsAttachmentSearch, RemoveDuplicates, m_ReaderIdAndItsFolderIDsList, tempResults, hit.Doc);

                                        if (blRetVal)
                                        {
                                            Counter++;
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        MessageClass.ObjLogger.Error(m_ClassName + " -> GetResultsLocation: 'in for Loop' Message:'" + ex.Message);
                                        MessageClass.ObjLogger.Error(m_ClassName + " -> GetResults StackTrace:'" + ex.StackTrace);
                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageClass.ObjLogger.Error(m_ClassName + " -> GetResults ErrorMessage: multiSearcher object is null in saved SearchDataStructures for itemType '" + getResultsParams.itemType.ToString() + "'");
                        }
                    }
                }
                else
                {
                    MessageClass.ObjLogger.Error(m_ClassName + " -> GetResults ErrorMessage: getResultsParams object is null.");
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> GetResults Message:'" + ex.Message);
                MessageClass.ObjLogger.Error(m_ClassName + " -> GetResults StackTrace:'" + ex.StackTrace);
            }
            return tempResults;
        }

        /// <summary>
        /// Looks up the saved state for an item type, logging the reason when nothing is found.
        /// Returns null for a missing entry, an empty dictionary or a stored null.
        /// </summary>
        private SearchDataStructures GetMultiSearcherObject(ISearch.MessagingItemType ItemType)
        {
            IndexSearcher objMultiSearcher = null;
            SearchDataStructures objSearchDataStructures = null;
            try
            {
                if (m_SearchDataStructures != null && m_SearchDataStructures.Count > 0)
                {
                    if (m_SearchDataStructures.ContainsKey(ItemType))
                    {
                        objSearchDataStructures = m_SearchDataStructures[ItemType];
                        if (objSearchDataStructures == null)
                        {
                            MessageClass.ObjLogger.Error(m_ClassName + " -> GetMultiSearcherObject ErrorMessage: saved SearchDataStructures is null for itemType '" + ItemType.ToString() + "' in m_SearchDataStructures");
                        }
                    }
                    else
                    {
                        MessageClass.ObjLogger.Error(m_ClassName + " -> GetMultiSearcherObject ErrorMessage: unable to find itemType '" + ItemType.ToString() + "' in saved SearchDataStructures.");
                    }
                }
                else
                {
                    MessageClass.ObjLogger.Error(m_ClassName + " -> GetMultiSearcherObject ErrorMessage: there are no saved SearchDataStructures.");
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " -> GetMultiSearcherObject Message:'" + ex.Message);
                MessageClass.ObjLogger.Error(m_ClassName + " -> GetMultiSearcherObject StackTrace:'" + ex.StackTrace);
            }
            return objSearchDataStructures;
        }

        /// <summary>
        /// Adds a result unless duplicates are being removed and its MD5 was already seen. Results
        /// without an MD5 are always added, since there is nothing to compare. Example with
        /// RemoveDuplicates on: MD5 values x, x, y add the first x and the y; the second x returns
        /// false and does not count toward the page limit. The MD5 list is searched linearly.
        /// </summary>
        private bool IncludeResult(bool RemoveDuplicates, List<string> SearchResultsItemIDsList, ref List<ISearch.Result> SearchResult, Document doc, object objItemID, string MD5)
        {
            bool blRetval = false;
            if (!string.IsNullOrEmpty(MD5))
            {
                if (RemoveDuplicates)
                {
                    if (!SearchResultsItemIDsList.Contains(MD5))
                    {
                        SearchResultsItemIDsList.Add(MD5);
                        blRetval = AddResult(ref SearchResult, doc, objItemID, MD5);
                    }
                }
                else
                {
                    blRetval = AddResult(ref SearchResult, doc, objItemID, MD5);
                }
            }
            else
            {
                blRetval = AddResult(ref SearchResult, doc, objItemID, MD5);
            }

            return blRetval;
        }

        /// <summary>
        /// Combines the duplicate check with building the result. Before deserializing the ID, it
        /// copies exactly Length bytes starting at Offset from the DocID BytesRef, since a BytesRef
        /// can view part of a larger array. Errors are logged, and the result is then not added.
        /// </summary>
        private void AddResult(ref List<string> SearchResultsItemIDsList, ref List<ISearch.Result> SearchResult, Document doc, string MD5, bool RemoveDuplicates)
        {
            string strMethodName = "AddResult";
            ISearch.Result objResult = null;
            try
            {
                objResult = new ISearch.Result();

                if (RemoveDuplicates)
                {
                    if (!SearchResultsItemIDsList.Contains(MD5))
                    {
                        SearchResultsItemIDsList.Add(MD5);

                        var bytes = doc.GetBinaryValue(MessageClass.DocID);
                        var arr = new byte[bytes.Length];
                        Array.Copy(bytes.Bytes, bytes.Offset, arr, 0, bytes.Length);

                        objResult.ItemID = (object)(ByteArrayToObject(arr));
                        objResult.FilePath = doc.Get(MessageClass.FilePath);
                        objResult.EMLHashCode = doc.Get(MessageClass.EMLHashCode);
                        objResult.MD5 = MD5;
                        SearchResult.Add(objResult);
                    }
                }
                else
                {
                    var bytes = doc.GetBinaryValue(MessageClass.DocID);
                    var arr = new byte[bytes.Length];
                    Array.Copy(bytes.Bytes, bytes.Offset, arr, 0, bytes.Length);

                    objResult.ItemID = (object)(ByteArrayToObject(arr));
                    objResult.FilePath = doc.Get(MessageClass.FilePath);
                    objResult.EMLHashCode = doc.Get(MessageClass.EMLHashCode);
                    objResult.MD5 = MD5;
                    SearchResult.Add(objResult);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                objResult = null;
                MD5 = null;
                strMethodName = null;
            }
        }


        /// <summary>
        /// SearchConceptForRegularExpression: Used to search for regualr expression
        /// </summary>
        private SearchReturnTypeParams SearchConceptForRegularExpression(Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> ObjMultiFilter, bool IsAttachmentSearch, bool RemoveDuplicates, ISearch.MessagingItemType messagingItemType, bool ThreadSafe)
        {
            // Regular-expression search. CreateBooleanQuery builds a query of RegexQuery and
            // date-range clauses from SEARCHWITHIN, and GetSearchResults runs it without
            // reparsing, so the expressions never pass through the analyzer or query parser. Exact
            // criteria are cleared, so no stored-text post-filter runs. A result object is
            // returned even after an exception.
            List<string> SearchResultsItemIDsList = new List<string>();
            List<ISearch.Result> ScannedResults = null;
            BooleanQuery ConjunctionBooleanQuery = null;
            SearchReturnTypeParams SearchResult = null;
            int TotalHits = 0;

            try
            {
                // Starts a fresh duplicate list for this search; GetResults reuses it for later
                // pages.
                m_SearchResultsItemIDsList = new List<string>();
                m_exactCriteria = null;
                m_ReaderIdAndItsFolderIDsList = GetListOfFolderIDsAndItsReaderID(ObjMultiFilter);

                ConjunctionBooleanQuery = CreateBooleanQuery(ObjMultiFilter);
                int intTotalHits = 0;

                ScannedResults = GetSearchResults(ConjunctionBooleanQuery, m_ReaderIdAndItsFolderIDsList, IsAttachmentSearch, ref SearchResultsItemIDsList,
                                                RemoveDuplicates, messagingItemType, ThreadSafe, out intTotalHits);

                TotalHits = intTotalHits;

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->SearchConceptForRegularExpression:: Message:'" + ex.Message + "'");
                MessageClass.ObjLogger.Error(m_ClassName + "->SearchConceptForRegularExpression:: StackTrace:'" + ex.Message + "'");
            }
            ObjMultiFilter = null;
            SearchResult = new SearchReturnTypeParams();
            SearchResult.Results = ScannedResults;
            SearchResult.TotalHits = TotalHits;
            return SearchResult;
        }

        /// <summary>
        /// Same mapping as GetMessagingItemType but without a try block, so a null name throws to
        /// the caller; unknown names give MORE.
        /// </summary>
        private MessagingItemType GetItemType(string itemType)
        {

            MessagingItemType PST_EMLType = MessagingItemType.MORE;

            if (itemType.ToLower() == MessagingItemType.EMAIL.ToString().ToLower())
            {
                PST_EMLType = MessagingItemType.EMAIL;
            }
            else if (itemType.ToLower() == MessagingItemType.ENTERPRISE_VAULT.ToString().ToLower())
            {
                PST_EMLType = MessagingItemType.ENTERPRISE_VAULT;
            }
            else if (itemType.ToLower() == MessagingItemType.CALENDAR.ToString().ToLower())
            {
                PST_EMLType = MessagingItemType.CALENDAR;
            }
            else if (itemType.ToLower() == MessagingItemType.ATTACHMENT.ToString().ToLower())
            {
                PST_EMLType = MessagingItemType.ATTACHMENT;
            }
            return PST_EMLType;
        }

        /// <summary>
        /// Groups FOLDER filter values by the reader ID parsed out of each one, keeping each value
        /// once per reader. Example: values f1 and f2 from reader R1 and f3 from reader R2 give R1
        /// -&gt; [f1, f2] and R2 -&gt; [f3]. Without FOLDER filters the dictionary is empty; after
        /// an exception it holds the entries gathered before the error.
        /// </summary>
        private Dictionary<string, List<string>> GetListOfFolderIDsAndItsReaderID(Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> ObjMultiFilter)
        {
            Dictionary<string, List<string>> ReaderIdAndFolderIDsList = null;

            try
            {
                ReaderIdAndFolderIDsList = new Dictionary<string, List<string>>();
                if (ObjMultiFilter != null && ObjMultiFilter.Count > 0)
                {
                    if (ObjMultiFilter.ContainsKey(ISearch.SearchFilterItem.FOLDER))
                    {
                        ISearch.Filter[] objFilter = ObjMultiFilter[ISearch.SearchFilterItem.FOLDER];
                        if (objFilter != null && objFilter.Length > 0)
                        {
                            foreach (var filter in objFilter)
                            {
                                // FolderID.GetFolderObject parses the folder ID string, and its
                                // mailbox ID supplies the reader ID used as the key.
                                TORTEZA.SysMessagingItems.FolderID localFolderID = TORTEZA.SysMessagingItems.FolderID.GetFolderObject(filter.Operand2);
                                if (!ReaderIdAndFolderIDsList.ContainsKey(localFolderID.m_objMailboxId.m_strReaderID))
                                {
                                    List<string> tempList = new List<string>();
                                    tempList.Add(filter.Operand2);
                                    ReaderIdAndFolderIDsList.Add(localFolderID.m_objMailboxId.m_strReaderID, tempList);
                                }
                                else
                                {
                                    List<string> tempList = ReaderIdAndFolderIDsList[localFolderID.m_objMailboxId.m_strReaderID];
                                    if (!tempList.Contains(filter.Operand2))
                                    {
                                        tempList.Add(filter.Operand2);
                                        ReaderIdAndFolderIDsList[localFolderID.m_objMailboxId.m_strReaderID] = tempList;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->GetListOfFolderIDsAndItsReaderID:: Message:'" + ex.Message + "'");
                MessageClass.ObjLogger.Error(m_ClassName + "->GetListOfFolderIDsAndItsReaderID:: StackTrace:'" + ex.Message + "'");
            }

            ObjMultiFilter = null;
            return ReaderIdAndFolderIDsList;
        }

        /// <summary>
        /// Runs an already built query against m_SearcherPM and turns up to 100 accepted hits into
        /// results, the same way SearchConcept does but without reparsing. TotalHits is set to the
        /// filtered hit count. A stop request returns null while TotalHits keeps its value, so
        /// SearchConceptForRegularExpression then reports hits with no result list.
        /// </summary>
        private List<ISearch.Result> GetSearchResults(BooleanQuery ConjunctionBooleanQuery, Dictionary<string, List<string>> SearchInReaderIDAndItsFolderIDsList, bool IsAttachmentSearch, ref List<string> SearchResultsItemIDsList,
                                                bool RemoveDuplicates, MessagingItemType messagingItemType, bool ThreadSafe, out int TotalHits)
        {
            TotalHits = 0;
            List<Result> SearchResult = new List<Result>();
            try
            {
                // A query with no clauses is not run, so a regex search without SEARCHWITHIN
                // filters returns an empty list and zero hits.
                if (ConjunctionBooleanQuery != null && ConjunctionBooleanQuery.Clauses != null && ConjunctionBooleanQuery.Clauses.Count > 0)
                {
                    if (SearchResultsItemIDsList == null)
                    {
                        SearchResultsItemIDsList = new List<string>();
                    }

                    // As in SearchConcept, no more than 1,000,000 top hits are collected, and only
                    // those can be paged later.
                    TopDocs tcollector = m_SearcherPM.Search(ConjunctionBooleanQuery, 1000000);
                    ScoreDoc[] hits = tcollector.ScoreDocs;
                    ScoreDoc[] searchHits = hits;
                    // SearchConceptForRegularExpression clears m_exactCriteria before calling, so
                    // on that path this filter does not run.
                    if (m_exactCriteria != null && m_exactCriteria.Count > 0 && hits != null && hits.Length > 0)
                    {
                        List<ScoreDoc> filtered = new List<ScoreDoc>(hits.Length);
                        for (int i = 0; i < hits.Length; i++)
                        {
                            ScoreDoc sd = hits[i];
                            if (sd == null) continue;
                            Document doc = m_SearcherPM.Doc(sd.Doc);
                            if (MatchesExactCriteria(doc)) filtered.Add(sd);
                        }
                        searchHits = filtered.ToArray();
                    }
                    TotalHits = (searchHits == null) ? 0 : searchHits.Length;

                    if (!ThreadSafe)
                    {
                        SaveSearchDataStructuresParams objSaveSearchDataStructuresParams = new SaveSearchDataStructuresParams();
                        objSaveSearchDataStructuresParams.RemoveDuplicates = RemoveDuplicates;
                        objSaveSearchDataStructuresParams.objMultiSearcher = m_SearcherPM;
                        objSaveSearchDataStructuresParams.TotalHits = TotalHits;
                        objSaveSearchDataStructuresParams.scoreDocs = searchHits;
                        // The prebuilt query itself is saved for later highlighting.
                        objSaveSearchDataStructuresParams.objBooleanQuery = ConjunctionBooleanQuery;
                        objSaveSearchDataStructuresParams.objAnalyzer = m_Analyzer;
                        objSaveSearchDataStructuresParams.ItemType = messagingItemType;

                        SaveSearchDataStructures(objSaveSearchDataStructuresParams);
                    }

                    if (searchHits != null && searchHits.Length > 0)
                    {
                        if (IsAttachmentSearch)
                        {
                            MessageClass.ObjLogger.Error(m_ClassName + " - > GetSearchResults - >Attachment Total Hits:" + TotalHits.ToString());
                            MessageClass.ObjLogger.Error(m_ClassName + " - > SearchConcept - > Attachment Hits:" + TotalHits.ToString());
                        }
                        else
                        {
                            MessageClass.ObjLogger.Error(m_ClassName + " - > GetSearchResults - >Mails Total Hits:" + TotalHits.ToString());
                            MessageClass.ObjLogger.Error(m_ClassName + " - > SearchConcept - > Mails Hits:" + TotalHits.ToString());
                        }

                        int intCounter = 0;
                        foreach (ScoreDoc hit in searchHits)
                        {
                            if (intCounter >= 100)
                            {
                                break;
                            }

                            if (EMLSearch.m_StopSearch)
                                return null;

                            bool blRetVal = GetDocumentAndIncludeItInResult(m_SearcherPM, IsAttachmentSearch, RemoveDuplicates, SearchInReaderIDAndItsFolderIDsList, SearchResult, hit.Doc);

                            if (blRetVal)
                            {
                                Interlocked.Increment(ref intCounter);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->GetSearchResults:: Message:'" + ex.Message + "'");
                MessageClass.ObjLogger.Error(m_ClassName + "->GetSearchResults:: StackTrace:'" + ex.Message + "'");
            }
            ConjunctionBooleanQuery = null;
            SearchInReaderIDAndItsFolderIDsList = null;
            return SearchResult;

        }

        /// <summary>
        /// Builds a result from the already deserialized item ID, the stored FilePath and
        /// EMLHashCode fields, and the MD5. Returns true once the result is appended, and false if
        /// anything throws.
        /// </summary>
        private bool AddResult(ref List<ISearch.Result> tempResults, Document hitDocument, object ItemIDObj, string MD5)
        {
            string strMethodName = "AddResult";
            ISearch.Result objResult = null;
            bool blRetval = false;
            try
            {
                objResult = new ISearch.Result();


                objResult.ItemID = (object)ItemIDObj;
                objResult.FilePath = hitDocument.Get(MessageClass.FilePath);
                objResult.EMLHashCode = hitDocument.Get(MessageClass.EMLHashCode);
                objResult.MD5 = MD5;
                tempResults.Add(objResult);
                blRetval = true;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->" + strMethodName + ":: Message:'" + ex.Message + "'");
                MessageClass.ObjLogger.Error(m_ClassName + "->" + strMethodName + ":: StackTrace:'" + ex.Message + "'");
            }
            finally
            {
                objResult = null;
            }
            return blRetval;

        }

        /// <summary>
        /// Appends the OR results after the AND results without removing duplicates. When the AND
        /// side is empty, the OR list itself is returned rather than a copy. When the OR side is
        /// empty, the AND argument is returned as is, and it may be null.
        /// </summary>
        private List<ISearch.Result> MergeResults(List<ISearch.Result> ANDConjunctionResults, List<ISearch.Result> ORConjunctionResults)
        {
            List<Result> finalSearchResult = null;
            ArrayList dup = new ArrayList();
            int Items = 0;
            try
            {

                if (ANDConjunctionResults != null && ANDConjunctionResults.Count > 0)
                {
                    Items = ANDConjunctionResults.Count;
                }

                if (ORConjunctionResults != null && ORConjunctionResults.Count > 0)
                {
                    if (Items == 0)
                    {
                        finalSearchResult = ORConjunctionResults;
                    }
                    else
                    {
                        finalSearchResult = new List<Result>();
                        finalSearchResult.AddRange(ANDConjunctionResults);
                        finalSearchResult.AddRange(ORConjunctionResults);
                    }
                }
                else
                {
                    finalSearchResult = ANDConjunctionResults;
                }

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->MergeResults:: Message:'" + ex.Message + "'");
                MessageClass.ObjLogger.Error(m_ClassName + "->MergeResults:: StackTrace:'" + ex.Message + "'");
            }
            finally
            {
                ANDConjunctionResults = null;
                ORConjunctionResults = null;
            }
            return finalSearchResult;
        }

        /// <summary>
        /// Adds every query with the same Occur. A clause that fails to add, for example once
        /// Lucene's maximum clause count is reached, is logged and skipped, so the result can hold
        /// fewer clauses than were given.
        /// </summary>
        private BooleanQuery GetBooleanQueryObject(List<Query> ConjunctionQueries, Occur conjunctionType)
        {
            BooleanQuery ConjunctionBooleanQuery = new BooleanQuery();
            try
            {
                if (ConjunctionQueries != null && ConjunctionQueries.Count > 0)
                {
                    foreach (var conjunctionQuery in ConjunctionQueries)
                    {
                        try
                        {
                            ConjunctionBooleanQuery.Add(conjunctionQuery, conjunctionType);
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error(m_ClassName + "->GetBooleanQueryObject:: foreach:: Message:'" + ex.Message + "'");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->GetBooleanQueryObject:: Message:'" + ex.Message + "'");
                MessageClass.ObjLogger.Error(m_ClassName + "->GetBooleanQueryObject:: StackTrace:'" + ex.Message + "'");
            }
            finally
            {
                ConjunctionQueries = null;
            }
            return ConjunctionBooleanQuery;
        }

        /// <summary>
        /// Standard mode is delegated to BuildGeneralSearchBooleanQuery and reaches the code below
        /// only if that throws; WhiteSpace, Fuzzy and Stemming use the code below. Roles of the
        /// local queries: ANDBooleanQuery holds SHOULD folder clauses. ORBooleanQuery collects
        /// SHOULD search terms and is added as MUST inside XORBooleanQuery. XORBooleanQuery holds
        /// the required and excluded clauses. FolderorBooleanQuery collects the filters whose
        /// conjunction is XOR.
        /// </summary>
        private BooleanQuery GetBooleanQuery(Dictionary<SearchFilterItem, ISearch.Filter[]> ObjMultiFilter, ISearch.Filter[] ObjFilter, ISearch.SearchMode objSearchMode)
        {
            if (objSearchMode == ISearch.SearchMode.Standard)
            {
                try
                {
                    return BuildGeneralSearchBooleanQuery(ObjMultiFilter, ObjFilter);
                }
                catch (Exception ex)
                {
                    MessageClass.ObjLogger.Error(m_ClassName + "->GetBooleanQuery:: BuildGeneralSearchBooleanQuery failed: '" + ex.Message + "'");
                }
            }

            BooleanQuery ANDBooleanQuery = new BooleanQuery();
            BooleanQuery ORBooleanQuery = new BooleanQuery();
            BooleanQuery XORBooleanQuery = new BooleanQuery();
            BooleanQuery FullBooleanQuery = new BooleanQuery();
            BooleanQuery objSubQuery = null;
            BooleanQuery FolderorBooleanQuery = new BooleanQuery();
            string strPrefix = "";
            string strPostFix = "";
            CStemmer objStemmer = null;
            bool blANDClauses = false;
            bool blORClauses = false;
            bool blXORClauses = false;                      
            try
            {
                // preparePartialQuery puts OR and XOR folder filters into ANDBooleanQuery as
                // SHOULD, and AND folder filters into XORBooleanQuery as MUST.
                preparePartialQuery(ObjMultiFilter, ISearch.SearchFilterItem.FOLDER, ANDBooleanQuery, XORBooleanQuery);

                // Sets the decoration added around each plain word. Standard with English tokens
                // gives *word*, Fuzzy gives word~ and Stemming gives stem*. WhiteSpace, and
                // Standard without English tokens, leave the word bare. These texts become
                // wildcard or fuzzy queries only when SearchConcept reparses the query.
                switch (objSearchMode)
                {

                    case ISearch.SearchMode.Standard:
                        if (m_blEnglishLanguageTokens)
                        {
                            strPrefix = "*";
                            strPostFix = "*";
                        }
                        else
                        {
                            strPrefix = "";
                            strPostFix = "";

                        }


                        break;
                    case ISearch.SearchMode.WhiteSpace:
                        strPrefix = "";
                        strPostFix = "";
                        break;
                    case ISearch.SearchMode.Fuzzy:
                        strPrefix = "";
                        strPostFix = "~";
                        break;
                    case ISearch.SearchMode.Stemming:
                        objStemmer = new CStemmer();
                        strPrefix = "";
                        strPostFix = "*";
                        break;
                }


                if (ObjFilter != null && ObjFilter.Length > 0)
                {
                    bool isNeg = false;
                    for (int i = 0; i < ObjFilter.Length; i++)
                    {
                        if (ObjFilter[i] != null && ObjFilter[i].Operand1 != null && ObjFilter[i].Operand2 != null)
                        {
                            if (ObjFilter[i].Type == SearchType.Regex)
                            {
                                string[] TermarryOfWords = null;
                                ObjFilter[i].Operand2 = ObjFilter[i].Operand2.Trim();
                                int iX = 0;
                                if (i == 0)
                                    iX = i;
                                else
                                    iX = i - 1;

                                List<string> ListOfPhrases = null;
                                ExactQuotedSearch.ExactQuery discardExactQuery;
                                // How the text is cut into phrases: a Standard-mode exact-quoted
                                // value stays whole; English-token mode splits the value into
                                // words and quoted phrases; otherwise the whole value is quoted so
                                // that it becomes one phrase.
                                if (objSearchMode == ISearch.SearchMode.Standard
                                    && ExactQuotedSearch.TryCreate(ObjFilter[i].Operand2, out discardExactQuery))
                                {
                                    ListOfPhrases = new List<string>(1) { ObjFilter[i].Operand2.Trim() };
                                }
                                else if (m_blEnglishLanguageTokens)
                                    ListOfPhrases = SplitWordsBySpace(ObjFilter[i].Operand2);
                                else
                                    ListOfPhrases = SplitWordsBySpace("\"" + ObjFilter[i].Operand2 + "\"");

                                // A filter after the first that has several phrases gathers them
                                // in its own sub-query, which is placed as a unit once its last
                                // phrase has been added.
                                if (ListOfPhrases.Count > 1 && i > 0)
                                {
                                    objSubQuery = new BooleanQuery();
                                }
                                if (ListOfPhrases != null && ListOfPhrases.Count > 0)
                                {
                                    int j = 1;
                                    foreach (string strWrod in ListOfPhrases)
                                    {
                                        string strTempWord = "";
                                        Term tempTerm = null;
                                        try
                                        {
                                            strTempWord = strWrod;
                                            if (objSearchMode == ISearch.SearchMode.Stemming)
                                            {
                                                // Stemming mode replaces the word with CStemmer's
                                                // stem of the unquoted text before the '*' postfix
                                                // is added.
                                                strTempWord = objStemmer.GetStem(strWrod.Trim(new char[] { '"' }).Trim());
                                            }

                                            Query otherquery = null;
                                            ExactQuotedSearch.ExactQuery exactQuery;
                                            // Exact-quoted words get the broad candidate query.
                                            // Quoted phrases keep their quotes in the term text,
                                            // so the reparse turns them into phrase queries.
                                            if (ExactQuotedSearch.TryCreate(strWrod, out exactQuery))
                                            {
                                                otherquery = BuildCandidateQueryForExactQuotedSearch(ObjFilter[i].Operand1, exactQuery);
                                            }
                                            else
                                            {
                                                if (strWrod.StartsWith("\"") && strWrod.EndsWith("\""))
                                                {
                                                    strTempWord = strWrod.Trim(new char[] { '\"' }).Trim();
                                                    tempTerm = new Term(ObjFilter[i].Operand1, strWrod);
                                                }
                                                else
                                                {
                                                    tempTerm = new Term(ObjFilter[i].Operand1, strPrefix + strTempWord + strPostFix);
                                                }
                                                otherquery = new TermQuery(tempTerm);
                                            }
                                            // filter what to do in Advance search Result
                                            if (ObjFilter[i].Conjuntion == ISearch.Conjuntions.XOR)
                                            {
                                                // Filters whose conjunction is XOR are pooled as
                                                // alternatives in FolderorBooleanQuery and joined to
                                                // the rest below according to
                                                // Common.globalConjunction.
                                                FolderorBooleanQuery.Add(otherquery, Occur.SHOULD);
                                                blORClauses = true;
                                            }
                                            else if (i == 0)
                                            {
                                                // The first filter goes into the ORBooleanQuery
                                                // group, at least one member of which must match,
                                                // unless its conjunction is NOT, in which case it is
                                                // excluded.
                                                blXORClauses = true;
                                                if (ObjFilter[i].Conjuntion == ISearch.Conjuntions.NOT)
                                                    XORBooleanQuery.Add(otherquery, Occur.MUST_NOT);
                                                else
                                                {
                                                    ORBooleanQuery.Add(otherquery, Occur.SHOULD);
                                                    blANDClauses = true;
                                                }
                                            }
                                            else
                                            {
                                                // For a later single-phrase filter, the Occur comes
                                                // from the preceding filter's conjunction, while a
                                                // multi-phrase filter below uses its own. Example in
                                                // WhiteSpace mode: filter A with AND followed by
                                                // filter B with NOT puts A in the ORBooleanQuery
                                                // group and B in as MUST, because B takes A's AND;
                                                // B's NOT would apply to a following filter.
                                                if (ListOfPhrases.Count == 1)
                                                {
                                                    if (ObjFilter[i - 1].Conjuntion == ISearch.Conjuntions.AND)
                                                        XORBooleanQuery.Add(otherquery, Occur.MUST);
                                                    else if (ObjFilter[i - 1].Conjuntion == ISearch.Conjuntions.NOT)
                                                        XORBooleanQuery.Add(otherquery, Occur.MUST_NOT);
                                                    else
                                                    {
                                                        ORBooleanQuery.Add(otherquery, Occur.SHOULD);
                                                        blANDClauses = true;
                                                    }
                                                }
                                                else
                                                {
                                                    blXORClauses = true;
                                                    objSubQuery.Add(otherquery, Occur.SHOULD);

                                                    if (j == ListOfPhrases.Count)
                                                    {
                                                        if (ObjFilter[i].Conjuntion == ISearch.Conjuntions.AND)
                                                            XORBooleanQuery.Add(objSubQuery, Occur.MUST);
                                                        else if (ObjFilter[i].Conjuntion == ISearch.Conjuntions.NOT)
                                                            XORBooleanQuery.Add(objSubQuery, Occur.MUST_NOT);
                                                        else
                                                        {
                                                            ORBooleanQuery.Add(objSubQuery, Occur.SHOULD);
                                                            blANDClauses = true;
                                                        }

                                                    }
                                                    j++;
                                                }

                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A word that fails is logged at debug level and
                                            // skipped; the filter's other words still go in.
                                            MessageClass.ObjLogger.Debug(m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
                                        }
                                    }
                                }
                            }
                            else if (ObjFilter[i].Operand3 != null && ObjFilter[i].Type == SearchType.DateTime)
                            {
                                // Date filters are placed like text filters, except that they use
                                // their own conjunction at every position.
                                blXORClauses = true;

                                Query query = GetDateTimeQuery(ObjFilter[i].Operand1, ObjFilter[i].Operand2, ObjFilter[i].Operand3);
                                if (i == 0)
                                {
                                    if (ObjFilter[i].Conjuntion == ISearch.Conjuntions.NOT)
                                        XORBooleanQuery.Add(query, Occur.MUST_NOT);
                                    else
                                    {
                                        ORBooleanQuery.Add(query, Occur.SHOULD);
                                        blANDClauses = true;
                                    }
                                }
                                else
                                {
                                    if (ObjFilter[i].Conjuntion == ISearch.Conjuntions.AND)
                                        XORBooleanQuery.Add(query, Occur.MUST);
                                    else if (ObjFilter[i].Conjuntion == ISearch.Conjuntions.NOT)
                                        XORBooleanQuery.Add(query, Occur.MUST_NOT);
                                    else
                                    {
                                        ORBooleanQuery.Add(query, Occur.SHOULD);
                                        blANDClauses = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->GetBooleanQuery:: Message:'" + ex.Message + "'");
                MessageClass.ObjLogger.Error(m_ClassName + "->GetBooleanQuery:: StackTrace:'" + ex.Message + "'");
            }
            finally
            {

            }
            try
            {
                // Assembly: the folder SHOULD clauses become one required group, and the
                // ORBooleanQuery group becomes a required clause inside XORBooleanQuery.
                if (ANDBooleanQuery != null && ANDBooleanQuery.Clauses != null && ANDBooleanQuery.Clauses.Count > 0)
                {
                    FullBooleanQuery.Add(ANDBooleanQuery, Occur.MUST);
                }
                if (blANDClauses)
                {
                    XORBooleanQuery.Add(ORBooleanQuery, Occur.MUST);
                }

                bool blHasXORClauses = XORBooleanQuery != null && XORBooleanQuery.Clauses != null && XORBooleanQuery.Clauses.Count > 0;
                // When XOR-conjunction filters are present, Common.globalConjunction decides how
                // their pool relates to the rest. NOT excludes the pool. AND, or any conjunction
                // when blXORClauses was never set, requires both. OR requires either. Example:
                // global OR with pool P and remaining clauses X gives +(P X).
                if (blORClauses)
                {
                    if (Common.globalConjunction == ISearch.Conjuntions.NOT)
                    {
                        FullBooleanQuery.Add(FolderorBooleanQuery, Occur.MUST_NOT);
                        if (blHasXORClauses)
                        {
                            FullBooleanQuery.Add(XORBooleanQuery, Occur.MUST);
                        }
                    }
                    else if (Common.globalConjunction == ISearch.Conjuntions.AND || !blXORClauses)
                    {
                        FullBooleanQuery.Add(FolderorBooleanQuery, Occur.MUST);
                        if (blHasXORClauses)
                        {
                            FullBooleanQuery.Add(XORBooleanQuery, Occur.MUST);
                        }
                    }
                    else if (Common.globalConjunction == ISearch.Conjuntions.OR)
                    {
                        if (blHasXORClauses)
                        {
                            BooleanQuery combinedQuery = new BooleanQuery();
                            combinedQuery.Add(FolderorBooleanQuery, Occur.SHOULD);
                            combinedQuery.Add(XORBooleanQuery, Occur.SHOULD);
                            FullBooleanQuery.Add(combinedQuery, Occur.MUST);
                        }
                        else
                        {
                            FullBooleanQuery.Add(FolderorBooleanQuery, Occur.MUST);
                        }
                    }
                    else
                    {
                        FullBooleanQuery.Add(FolderorBooleanQuery, Occur.MUST);
                        if (blHasXORClauses)
                        {
                            FullBooleanQuery.Add(XORBooleanQuery, Occur.MUST);
                        }
                    }
                }
                else
                {
                    // Without XOR-conjunction filters, the remaining clauses are simply required.
                    if (blHasXORClauses)
                    {
                        FullBooleanQuery.Add(XORBooleanQuery, Occur.MUST);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->GetBooleanQuery:: Message:'" + ex.Message + "'");
                MessageClass.ObjLogger.Error(m_ClassName + "->GetBooleanQuery:: StackTrace:'" + ex.Message + "'");
            }
            finally
            {

            }

            return FullBooleanQuery;
        }

        /// <summary>
        /// Standard-mode query builder. FOLDER and FIELDS filters become a required group of SHOULD
        /// clauses, at least one of which must match, and a required group of MUST clauses.
        /// SEARCHWITHIN Regex and DateTime filters with non-blank operands are then split. XOR
        /// filters form a group where any one may match. The rest form a group where AND is
        /// required, NOT is excluded, and OR is optional beside an AND. Example under global AND: S
        /// and B with XOR plus T with AND give +(S B) +(+T).
        /// </summary>
        internal BooleanQuery BuildGeneralSearchBooleanQuery(Dictionary<SearchFilterItem, ISearch.Filter[]> objMultiFilter, ISearch.Filter[] objFilter)
        {
            BooleanQuery fullBooleanQuery = new BooleanQuery();
            BooleanQuery anyConjunctionBooleanQuery = new BooleanQuery();
            BooleanQuery andConjunctionBooleanQuery = new BooleanQuery();

            // mandatory stuff like selected PST, select account, "Mails", "Account" and "All" filters
            preparePartialQuery(objMultiFilter, SearchFilterItem.FOLDER, anyConjunctionBooleanQuery, andConjunctionBooleanQuery);
            preparePartialQuery(objMultiFilter, SearchFilterItem.FIELDS, anyConjunctionBooleanQuery, andConjunctionBooleanQuery);

            // A group is added only when it has clauses, since an empty required BooleanQuery
            // would match nothing.
            if (anyConjunctionBooleanQuery.Clauses != null && anyConjunctionBooleanQuery.Clauses.Count > 0)
            {
                fullBooleanQuery.Add(anyConjunctionBooleanQuery, Occur.MUST);
            }
            if (andConjunctionBooleanQuery.Clauses != null && andConjunctionBooleanQuery.Clauses.Count > 0)
            {
                fullBooleanQuery.Add(andConjunctionBooleanQuery, Occur.MUST);
            }

            // Without search terms, the query only scopes by folder and fields.
            if (objFilter == null || objFilter.Length == 0)
            {
                return fullBooleanQuery;
            }

            List<ISearch.Filter> andOperands = null;
            List<ISearch.Filter> orOperands = null;
            for (int i = 0; i < objFilter.Length; i++)
            {
                ISearch.Filter filter = objFilter[i];
                if (filter == null || (filter.Type != ISearch.SearchType.Regex && filter.Type != ISearch.SearchType.DateTime))
                    continue;

                if (string.IsNullOrWhiteSpace(filter.Operand1) || string.IsNullOrWhiteSpace(filter.Operand2))
                    continue;

                // Filters with conjunction XOR go into andOperands, and all other conjunctions
                // into orOperands.
                if (filter.Conjuntion == ISearch.Conjuntions.XOR)
                {
                    if (andOperands == null) andOperands = new List<ISearch.Filter>();
                    andOperands.Add(filter);
                    continue;
                }

                if (orOperands == null) orOperands = new List<ISearch.Filter>();
                orOperands.Add(filter);
            }

            BooleanQuery andGroupQuery = null;
            if (andOperands != null && andOperands.Count > 0)
            {
                andGroupQuery = new BooleanQuery();
                for (int i = 0; i < andOperands.Count; i++)
                {
                    ISearch.Filter operand = andOperands[i];
                    Query operandQuery = BuildFieldQueryForGeneralSearch(operand.Operand1, operand.Operand2);
                    if (operandQuery != null)
                    {
                        andGroupQuery.Add(operandQuery, Occur.SHOULD);
                    }
                }
                if (andGroupQuery.Clauses == null || andGroupQuery.Clauses.Count == 0)
                {
                    andGroupQuery = null;
                }
            }

            BooleanQuery orGroupQuery = null;
            if (orOperands != null && orOperands.Count > 0)
            {
                orGroupQuery = new BooleanQuery();
                int orBranchCount = 0;
                bool hasAnd = false;
                int notCount = 0;
                for (int i = 0; i < orOperands.Count; i++)
                {
                    ISearch.Filter operand = orOperands[i];
                    // DateTime filters become date ranges, and Regex filters go through the
                    // per-field builder.
                    Query operandQuery = operand.Type == ISearch.SearchType.DateTime ? GetDateTimeQuery(operand.Operand1, operand.Operand2, operand.Operand3) : BuildFieldQueryForGeneralSearch(operand.Operand1, operand.Operand2);
                    if (operandQuery == null)
                        continue;

                    if (operand.Conjuntion == ISearch.Conjuntions.NOT)
                    {
                        orGroupQuery.Add(operandQuery, Occur.MUST_NOT);
                        notCount++;
                    }
                    else if (operand.Conjuntion == ISearch.Conjuntions.AND)
                    {
                        hasAnd = true;
                        orGroupQuery.Add(operandQuery, Occur.MUST);
                    }
                    else
                    {
                        orBranchCount++;
                        orGroupQuery.Add(operandQuery, Occur.SHOULD);
                    }
                }

                // A Lucene BooleanQuery made only of MUST_NOT clauses matches nothing. A group
                // made only of NOT filters therefore gets MatchAllDocsQuery as its required
                // clause, which means every document except the excluded ones.
                if (!hasAnd && orBranchCount == 0 && notCount > 0)
                {
                    orGroupQuery.Add(new MatchAllDocsQuery(), Occur.MUST);
                }
                if (orGroupQuery.Clauses == null || orGroupQuery.Clauses.Count == 0)
                {
                    orGroupQuery = null;
                }
            }

            // When only one group exists, it is required on its own; the global conjunction
            // applies only when both groups exist.
            if (andGroupQuery == null)
            {
                if (orGroupQuery != null)
                {
                    fullBooleanQuery.Add(orGroupQuery, Occur.MUST);
                }
                return fullBooleanQuery;
            }

            if (orGroupQuery == null)
            {
                fullBooleanQuery.Add(andGroupQuery, Occur.MUST);
                return fullBooleanQuery;
            }

            // Global NOT: documents matching any XOR filter are excluded, and the other group is
            // required.
            if (Common.globalConjunction == ISearch.Conjuntions.NOT)
            {
                fullBooleanQuery.Add(andGroupQuery, Occur.MUST_NOT);
                fullBooleanQuery.Add(orGroupQuery, Occur.MUST);
                return fullBooleanQuery;
            }

            // Global OR: either group is enough, expressed as a required group of two SHOULD
            // clauses.
            if (Common.globalConjunction == ISearch.Conjuntions.OR)
            {
                BooleanQuery combinedQuery = new BooleanQuery();
                combinedQuery.Add(andGroupQuery, Occur.SHOULD);
                combinedQuery.Add(orGroupQuery, Occur.SHOULD);
                fullBooleanQuery.Add(combinedQuery, Occur.MUST);
                return fullBooleanQuery;
            }

            // AND, and any other global conjunction, require both groups.
            fullBooleanQuery.Add(andGroupQuery, Occur.MUST);
            fullBooleanQuery.Add(orGroupQuery, Occur.MUST);
            return fullBooleanQuery;
        }

        /// <summary>
        /// Builds the query for one field and value. AttachmentExtension and AttachmentFilename get
        /// dedicated handling. Other fields may fan out to several alias fields; each is built by
        /// BuildFieldQueryForGeneralSearchInternal and they are joined as alternatives. Returns
        /// null for a blank field or value, or when nothing could be built, and callers skip null.
        /// </summary>
        internal Query BuildFieldQueryForGeneralSearch(string fieldName, string rawValue)
        {
            if (string.IsNullOrWhiteSpace(fieldName) || string.IsNullOrWhiteSpace(rawValue))
                return null;

            // An extension search is an exact term. The value is trimmed, cleared of a single
            // unbalanced leading quote, stripped of leading dots and lowercased. Example: '.PDF'
            // gives AttachmentExtension:pdf.
            if (string.Equals(fieldName, "AttachmentExtension", StringComparison.OrdinalIgnoreCase))
            {
                string extension = rawValue.Trim();
                extension = ExactQuotedSearch.TrimSingleLeadingUnbalancedQuote(extension).Trim();
                extension = extension.Trim().TrimStart(new char[] { '.' }).ToLowerInvariant();
                if (string.IsNullOrWhiteSpace(extension))
                    return null;

                return new TermQuery(new Term("AttachmentExtension", extension));
            }

            if (string.Equals(fieldName, "AttachmentFilename", StringComparison.OrdinalIgnoreCase))
            {
                ExactQuotedSearch.ExactQuery fileNameExactQuery;
                // A quoted exact file name goes through the internal builder, which returns the
                // broad candidate query used together with the stored-text post-filter.
                if (ExactQuotedSearch.TryCreate(rawValue, out fileNameExactQuery))
                    return BuildFieldQueryForGeneralSearchInternal("AttachmentFilename", rawValue);

                string fileName = rawValue.Trim();
                fileName = ExactQuotedSearch.TrimSingleLeadingUnbalancedQuote(fileName).Trim();
                fileName = fileName.ToLowerInvariant();
                string[] parts = Regex.Split(fileName, @"\s+");
                if (parts == null || parts.Length == 0)
                    return null;

                List<string> fileNameTokens = new List<string>(parts.Length);
                for (int i = 0; i < parts.Length; i++)
                {
                    string part = parts[i];
                    if (!string.IsNullOrWhiteSpace(part))
                        fileNameTokens.Add(part.Trim());
                }

                if (fileNameTokens.Count == 0)
                    return null;

                // Each word becomes a *word* wildcard, and any one word is enough, unlike the
                // candidate query for quoted text, where every word is required. Example: 'q3
                // report' gives *q3* OR *report*.
                if (fileNameTokens.Count == 1)
                {
                    string wc = EscapeLuceneWildcard(fileNameTokens[0]);
                    return new WildcardQuery(new Term("AttachmentFilename", "*" + wc + "*"));
                }

                BooleanQuery fileNameQuery = new BooleanQuery();
                for (int i = 0; i < fileNameTokens.Count; i++)
                {
                    string wc = EscapeLuceneWildcard(fileNameTokens[i]);
                    fileNameQuery.Add(new WildcardQuery(new Term("AttachmentFilename", "*" + wc + "*")), Occur.SHOULD);
                }
                return fileNameQuery;
            }

            // Extension-like and attachment-name-like field names expand to several stored field
            // names; any other name maps to itself.
            string[] fieldAliases = GetFieldAliases(fieldName);
            string normalizedValue = rawValue.Trim();
            // Extension values lose a leading dot before the alias fan-out; for example, .pdf
            // becomes pdf.
            if (IsAttachmentExtensionField(fieldName))
            {
                normalizedValue = NormalizeAttachmentExtensionQuery(normalizedValue);
            }
            if (fieldAliases.Length > 1)
            {
                BooleanQuery aliasGroup = new BooleanQuery();
                for (int i = 0; i < fieldAliases.Length; i++)
                {
                    string aliasField = fieldAliases[i];
                    Query aliasQuery = BuildFieldQueryForGeneralSearchInternal(aliasField, normalizedValue);
                    if (aliasQuery != null)
                    {
                        aliasGroup.Add(aliasQuery, Occur.SHOULD);
                    }
                }

                if (aliasGroup.Clauses != null && aliasGroup.Clauses.Count > 0)
                    return aliasGroup;

                return null;
            }

            return BuildFieldQueryForGeneralSearchInternal(fieldName, normalizedValue);
        }

        /// <summary>
        /// Core per-field builder. It lowercases recipient fields, routes exact-quoted values to
        /// the candidate query, and routes extension and attachment-name fields to their own
        /// builders. Otherwise it builds TermQuery texts that SearchConcept's reparse turns into
        /// wildcard or phrase queries. Example with English tokens: Body 'quarterly report' gives
        /// Body:*quarterly* OR Body:*report*. Without English tokens, the same value becomes one
        /// quoted phrase term.
        /// </summary>
        private Query BuildFieldQueryForGeneralSearchInternal(string fieldName, string rawValue)
        {
            if (string.IsNullOrWhiteSpace(fieldName) || string.IsNullOrWhiteSpace(rawValue))
                return null;

            string normalizedValue = rawValue.Trim();
            // To, CC and BCC values are lowercased before the exact-quote check and every later
            // step.
            if (IsRecipientField(fieldName))
            {
                normalizedValue = normalizedValue.ToLowerInvariant();
            }

            ExactQuotedSearch.ExactQuery exactQuery;
            if (ExactQuotedSearch.TryCreate(normalizedValue, out exactQuery))
            {
                return BuildCandidateQueryForExactQuotedSearch(fieldName, exactQuery);
            }

            // Unquoted values lose a single unbalanced leading quote before the special-field
            // checks.
            normalizedValue = ExactQuotedSearch.TrimSingleLeadingUnbalancedQuote(normalizedValue);
            if (IsAttachmentExtensionField(fieldName))
            {
                return BuildAttachmentExtensionQuery(fieldName, normalizedValue);
            }

            if (IsAttachmentNameField(fieldName))
            {
                return BuildAttachmentNameQuery(fieldName, normalizedValue);
            }

            string strPrefix = m_blEnglishLanguageTokens ? "*" : "";
            string strPostFix = m_blEnglishLanguageTokens ? "*" : "";

            List<string> listOfPhrases = m_blEnglishLanguageTokens
                ? SplitWordsBySpace(normalizedValue)
                : SplitWordsBySpace("\"" + normalizedValue + "\"");

            if (listOfPhrases == null || listOfPhrases.Count == 0)
                return null;

            if (listOfPhrases.Count == 1)
            {
                string phrase = listOfPhrases[0];
                if (string.IsNullOrWhiteSpace(phrase))
                    return null;

                // A single quoted phrase keeps its quotes in the term text, so the reparse turns
                // it into a phrase query.
                if (phrase.StartsWith("\"") && phrase.EndsWith("\""))
                {
                    string exactPhrase = phrase.Trim(new char[] { '"' }).Trim();
                    return new TermQuery(new Term(fieldName, phrase));
                }

                return new TermQuery(new Term(fieldName, strPrefix + phrase + strPostFix));
            }

            BooleanQuery subQuery = new BooleanQuery();
            for (int i = 0; i < listOfPhrases.Count; i++)
            {
                string phrase = listOfPhrases[i];
                if (string.IsNullOrWhiteSpace(phrase))
                    continue;

                subQuery.Add(new TermQuery(new Term(fieldName, strPrefix + phrase + strPostFix)), Occur.SHOULD);
            }

            if (subQuery.Clauses != null && subQuery.Clauses.Count > 0)
                return subQuery;

            return null;
        }

        /// <summary>
        /// Case-insensitive test of the field name against To, CC and BCC.
        /// </summary>
        private static bool IsRecipientField(string fieldName)
        {
            if (string.IsNullOrWhiteSpace(fieldName)) return false;
            return string.Equals(fieldName, "To", StringComparison.OrdinalIgnoreCase)
                || string.Equals(fieldName, "CC", StringComparison.OrdinalIgnoreCase)
                || string.Equals(fieldName, "BCC", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Matches an extension three ways: bare and lowercased, with a leading dot, and as a
        /// contained substring. Example: '.PDF' gives field:pdf OR field:.pdf OR field:*pdf*. At
        /// most one leading dot is removed, and a value that is only a dot yields null.
        /// </summary>
        private static Query BuildAttachmentExtensionQuery(string fieldName, string rawValue)
        {
            if (string.IsNullOrWhiteSpace(fieldName) || string.IsNullOrWhiteSpace(rawValue))
                return null;

            string normalized = rawValue.Trim();
            if (normalized.Length == 0)
                return null;

            string unquoted = normalized.StartsWith(".") ? normalized.Substring(1) : normalized;

            if (string.IsNullOrWhiteSpace(unquoted))
                return null;

            string withDot = "." + unquoted;
            string unquotedLower = unquoted.Trim().ToLowerInvariant();
            string withDotLower = withDot.Trim().ToLowerInvariant();


            BooleanQuery extensionVariantsQuery = new BooleanQuery();
            extensionVariantsQuery.Add(new TermQuery(new Term(fieldName, unquotedLower)), Occur.SHOULD);
            extensionVariantsQuery.Add(new TermQuery(new Term(fieldName, withDotLower)), Occur.SHOULD);
            extensionVariantsQuery.Add(new WildcardQuery(new Term(fieldName, "*" + EscapeWildcardToken(unquotedLower) + "*")), Occur.SHOULD);

            return extensionVariantsQuery;
        }

        /// <summary>
        /// Turns an attachment name into one wildcard that needs its parts in order. Separators (.
        /// _ - \ /) become spaces; the parts are lowercased, escaped and joined with '*'. Example:
        /// 'Q3_Report.pdf' gives *q3*report*pdf*.
        /// </summary>
        private static Query BuildAttachmentNameQuery(string fieldName, string rawValue)
        {
            if (string.IsNullOrWhiteSpace(fieldName) || string.IsNullOrWhiteSpace(rawValue))
                return null;

            string normalized = NormalizeAttachmentNameQuery(rawValue);
            // Splitting with RemoveEmptyEntries means runs of separators produce no empty parts,
            // so the pattern never gets '**'.
            string[] tokens = normalized.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (tokens == null || tokens.Length == 0)
                return null;

            StringBuilder pattern = new StringBuilder();
            pattern.Append('*');
            for (int i = 0; i < tokens.Length; i++)
            {
                if (i > 0)
                    pattern.Append('*');
                pattern.Append(EscapeWildcardToken(tokens[i].ToLowerInvariant()));
            }
            pattern.Append('*');

            return new WildcardQuery(new Term(fieldName, pattern.ToString()));
        }

        /// <summary>
        /// Same escaping as EscapeLuceneWildcard, except that null or empty input is returned as
        /// is.
        /// </summary>
        private static string EscapeWildcardToken(string token)
        {
            if (string.IsNullOrEmpty(token))
                return token;

            StringBuilder sb = new StringBuilder(token.Length);
            for (int i = 0; i < token.Length; i++)
            {
                char ch = token[i];
                if (ch == '\\' || ch == '*' || ch == '?')
                    sb.Append('\\');
                sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the stored field names to search for a requested field.
        /// MessageClass.AttachmentExt is dropped from the list when it is blank or equal,
        /// case-sensitively, to one of the literal names, so no field is queried twice.
        /// </summary>
        private static string[] GetFieldAliases(string fieldName)
        {
            if (string.IsNullOrWhiteSpace(fieldName))
                return new string[0];

            if (IsAttachmentExtensionField(fieldName))
            {
                return UniqueNonEmpty(new string[] { "Extension", MessageClass.AttachmentExt, "ATTACHMENT_EXT" });
            }

            if (IsAttachmentNameField(fieldName))
            {
                return UniqueNonEmpty(new string[] { "Attachment_Name", "ATTACHMENT_NAME" });
            }

            return new string[] { fieldName };
        }

        /// <summary>
        /// Removes blank and duplicate names while keeping first-seen order. The comparison is
        /// case-sensitive, so 'Extension' and 'EXTENSION' would both stay.
        /// </summary>
        private static string[] UniqueNonEmpty(string[] items)
        {
            if (items == null || items.Length == 0)
                return new string[0];

            List<string> unique = new List<string>();
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i];
                if (string.IsNullOrWhiteSpace(item))
                    continue;

                bool exists = false;
                for (int j = 0; j < unique.Count; j++)
                {
                    if (string.Equals(unique[j], item, StringComparison.Ordinal))
                    {
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                    unique.Add(item);
            }

            return unique.ToArray();
        }

        /// <summary>
        /// Case-insensitive test for the names treated as the attachment extension field, including
        /// MessageClass.AttachmentExt.
        /// </summary>
        private static bool IsAttachmentExtensionField(string fieldName)
        {
            if (string.IsNullOrWhiteSpace(fieldName))
                return false;

            return string.Equals(fieldName, "Extension", StringComparison.OrdinalIgnoreCase)
                || string.Equals(fieldName, "Extention", StringComparison.OrdinalIgnoreCase)
                || string.Equals(fieldName, "ATTACHMENT_EXT", StringComparison.OrdinalIgnoreCase)
                || string.Equals(fieldName, MessageClass.AttachmentExt, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Case-insensitive test for the names treated as the attachment name field.
        /// </summary>
        private static bool IsAttachmentNameField(string fieldName)
        {
            if (string.IsNullOrWhiteSpace(fieldName))
                return false;

            return string.Equals(fieldName, "Attachment_Name", StringComparison.OrdinalIgnoreCase)
                || string.Equals(fieldName, "ATTACHMENT_NAME", StringComparison.OrdinalIgnoreCase)
                || string.Equals(fieldName, "AttachmentName", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Removes a leading dot from an extension value. For an exact-quoted value whose inner
        /// text starts with a dot, the value is rebuilt as its first character, then the inner text
        /// without the dot, then that first character again. Otherwise a single unbalanced leading
        /// quote is dropped, followed by one leading dot; for example, .pdf becomes pdf.
        /// </summary>
        private static string NormalizeAttachmentExtensionQuery(string rawValue)
        {
            if (string.IsNullOrWhiteSpace(rawValue))
                return rawValue;

            string value = rawValue.Trim();
            ExactQuotedSearch.ExactQuery exactQuery;
            if (ExactQuotedSearch.TryCreate(value, out exactQuery))
            {
                string inner = exactQuery.InnerText;
                if (!string.IsNullOrEmpty(inner) && inner.StartsWith("."))
                {
                    // The first character of the trimmed value serves as both the opening and the
                    // closing quote of the rebuilt value.
                    char q = value[0];
                    return q + inner.Substring(1) + q;
                }
                return value;
            }

            value = ExactQuotedSearch.TrimSingleLeadingUnbalancedQuote(value).Trim();
            if (value.StartsWith("."))
                return value.Substring(1);

            return value;
        }

        /// <summary>
        /// Replaces dots, underscores, hyphens, backslashes and slashes with spaces so that
        /// BuildAttachmentNameQuery can split the name into parts.
        /// </summary>
        private static string NormalizeAttachmentNameQuery(string rawValue)
        {
            if (string.IsNullOrWhiteSpace(rawValue))
                return rawValue;

            string value = rawValue.Trim();
            value = value.Replace('.', ' ').Replace('_', ' ').Replace('-', ' ').Replace('\\', ' ').Replace('/', ' ');
            return value;
        }

        /// <summary>
        /// Builds the proximity query. Each Regex filter's words are joined into one quoted phrase
        /// followed by ~ and Operand3, and the result is stored as TermQuery text that the later
        /// reparse turns into a sloppy phrase query. Example: Operand2 'budget review' with
        /// Operand3 '5' gives the term text "budget review "~5. FIELDS and FOLDER filters come
        /// first: AND ones become MUST clauses in the returned ORBooleanQuery, and OR or XOR ones
        /// form a required group of alternatives.
        /// </summary>
        private BooleanQuery GetBooleanQueryForProximitySearch(Dictionary<SearchFilterItem, ISearch.Filter[]> ObjMultiFilter, ISearch.Filter[] ObjFilter, ISearch.SearchMode objSearchMode)
        {
            BooleanQuery ANDBooleanQuery = new BooleanQuery();
            BooleanQuery ORBooleanQuery = new BooleanQuery();
            string strPrefix = "";
            string strPostFix = "";
            string strProSearchVal = "";
            bool blClausesAdded = false;
            try
            {
                BooleanQuery FilterBooleanQuery = new BooleanQuery();
                preparePartialQuery(ObjMultiFilter, ISearch.SearchFilterItem.FIELDS, FilterBooleanQuery, ORBooleanQuery);
                preparePartialQuery(ObjMultiFilter, ISearch.SearchFilterItem.FOLDER, FilterBooleanQuery, ORBooleanQuery);
                // Added only when it has members, since an empty required group would match
                // nothing.
                if (FilterBooleanQuery.Clauses.Count > 0)
                    ORBooleanQuery.Add(FilterBooleanQuery, Occur.MUST);

                switch (objSearchMode)
                {

                    case ISearch.SearchMode.ProximitySearch:
                        strPrefix = "";
                        strPostFix = "";
                        break;

                }
                if (ObjFilter != null && ObjFilter.Length > 0)
                {
                    // The last filter's conjunction is overwritten with XOR in the caller's array,
                    // so its own setting is ignored. If it is also the only filter, it becomes an
                    // alternative that ends up required.
                    ObjFilter[ObjFilter.Length - 1].Conjuntion = ISearch.Conjuntions.XOR;
                    bool isNeg = false;
                    for (int i = 0; i < ObjFilter.Length; i++)
                    {
                        if (ObjFilter[i] != null && ObjFilter[i].Operand1 != null && ObjFilter[i].Operand2 != null)
                        {
                            if (ObjFilter[i].Type == SearchType.Regex)
                            {
                                string[] TermarryOfWords = null;
                                ObjFilter[i].Operand2 = ObjFilter[i].Operand2.Trim();
                                int iX = 0;
                                if (i == 0)
                                    iX = i;
                                else
                                    iX = i - 1;

                                // Operand3 is the slop, the number of positions by which the words
                                // may be apart, and is written after the ~.
                                strProSearchVal = ObjFilter[i].Operand3;
                                string strPhrase = "";
                                List<string> ListOfPhrases = SplitWordsBySpace(ObjFilter[i].Operand2);
                                if (ListOfPhrases != null && ListOfPhrases.Count > 0)
                                {
                                    strPhrase += "\"";
                                    foreach (string strWrod in ListOfPhrases)
                                    {
                                        string strTempWord = strWrod;
                                        try
                                        {
                                            if (strWrod.StartsWith("\"") && strWrod.EndsWith("\""))
                                            {
                                                if (!string.IsNullOrEmpty(strWrod.Trim(new char[] { '\"' }).Trim()))
                                                {
                                                    strPhrase += strPrefix + strTempWord.Trim(new char[] { '\"' }).Trim() + strPostFix + " ";
                                                }
                                            }
                                            else
                                            {
                                                strPhrase += strPrefix + strTempWord.Trim(new char[] { '\"' }) + strPostFix + " ";
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            MessageClass.ObjLogger.Debug(m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
                                        }
                                    }

                                    strPhrase += "\"~" + strProSearchVal;
                                    Term tempTerm = new Term(ObjFilter[i].Operand1, strPhrase);
                                    TermQuery proximityQuery = new TermQuery(tempTerm);
                                    // The first filter is required when its conjunction is AND;
                                    // any other conjunction, NOT included, makes it an
                                    // alternative. Later filters take their Occur from the
                                    // previous filter: AND requires, NOT excludes, and anything
                                    // else joins the alternatives. Example: A with AND followed by
                                    // B gives +A +B.
                                    if (i == 0)
                                    {
                                        if (ObjFilter[i].Conjuntion == ISearch.Conjuntions.AND)
                                            ORBooleanQuery.Add(proximityQuery, Occur.MUST);
                                        else if (ObjFilter[i].Conjuntion == ISearch.Conjuntions.OR)
                                        {
                                            ANDBooleanQuery.Add(proximityQuery, Occur.SHOULD);
                                            blClausesAdded = true;
                                        }
                                        else
                                        {
                                            ANDBooleanQuery.Add(proximityQuery, Occur.SHOULD);
                                            blClausesAdded = true;
                                        }
                                    }
                                    else
                                    {

                                        if (ObjFilter[i - 1].Conjuntion == ISearch.Conjuntions.AND)
                                            ORBooleanQuery.Add(proximityQuery, Occur.MUST);
                                        else if (ObjFilter[i - 1].Conjuntion == ISearch.Conjuntions.NOT)
                                            ORBooleanQuery.Add(proximityQuery, Occur.MUST_NOT);
                                        else
                                        {
                                            ANDBooleanQuery.Add(proximityQuery, Occur.SHOULD);
                                            blClausesAdded = true;
                                        }
                                    }
                                }
                            }
                            else if (ObjFilter[i].Operand3 != null && ObjFilter[i].Type == SearchType.DateTime)
                            {
                                // Date filters follow the same placement rules as text filters.
                                Query query = GetDateTimeQuery(ObjFilter[i].Operand1, ObjFilter[i].Operand2, ObjFilter[i].Operand3);
                                if (i == 0)
                                {
                                    if (ObjFilter[i].Conjuntion == ISearch.Conjuntions.AND)
                                        ORBooleanQuery.Add(query, Occur.MUST);
                                    else if (ObjFilter[i].Conjuntion == ISearch.Conjuntions.OR)
                                    {
                                        ANDBooleanQuery.Add(query, Occur.SHOULD);
                                        blClausesAdded = true;
                                    }
                                    else
                                    {
                                        ANDBooleanQuery.Add(query, Occur.SHOULD);
                                        blClausesAdded = true;
                                    }
                                }
                                else
                                {
                                    if (ObjFilter[i - 1].Conjuntion == ISearch.Conjuntions.AND)
                                        ORBooleanQuery.Add(query, Occur.MUST);
                                    else if (ObjFilter[i - 1].Conjuntion == ISearch.Conjuntions.NOT)
                                        ORBooleanQuery.Add(query, Occur.MUST_NOT);
                                    else
                                    {
                                        ANDBooleanQuery.Add(query, Occur.SHOULD);
                                        blClausesAdded = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->GetBooleanQueryForProximitySearch:: Message:'" + ex.Message + "'");
                MessageClass.ObjLogger.Error(m_ClassName + "->GetBooleanQueryForProximitySearch:: StackTrace:'" + ex.Message + "'");
            }
            finally
            {

            }
            try
            {
                // The alternatives group is added as a required clause only when it has members,
                // so at least one alternative must then match.
                if (blClausesAdded)
                    ORBooleanQuery.Add(ANDBooleanQuery, Occur.MUST);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->GetBooleanQueryForProximitySearch:: Message:'" + ex.Message + "'");
                MessageClass.ObjLogger.Error(m_ClassName + "->GetBooleanQueryForProximitySearch:: StackTrace:'" + ex.Message + "'");
            }
            finally
            {

            }
            return ORBooleanQuery;
        }

        /// <summary>
        /// CreateBooleanQuery: Used to Create BooleanQuery
        /// </summary>
        /// <param name="ObjMultiFilter"></param>
        /// <returns></returns>
        private BooleanQuery CreateBooleanQuery(Dictionary<SearchFilterItem, ISearch.Filter[]> ObjMultiFilter)
        {
            // Builds the regular-expression query from SEARCHWITHIN: Regex filters become
            // RegexQuery clauses and DateTime filters become date ranges. The first filter is
            // required when its conjunction is AND and is otherwise an alternative. Alternatives
            // form one required group.
            BooleanQuery ORBooleanQuery = new BooleanQuery();
            BooleanQuery ConjuctionBooleanQuery = new BooleanQuery();
            string methodName = "CreateBooleanQuery";
            bool blOrClause = false;
            int k = 0;
            try
            {


                if (ObjMultiFilter != null && ObjMultiFilter.Count > 0)
                {
                    if (ObjMultiFilter.ContainsKey(SearchFilterItem.SEARCHWITHIN))
                    {
                        ISearch.Filter[] ObjFilter = ObjMultiFilter[SearchFilterItem.SEARCHWITHIN];
                        if (ObjFilter != null && ObjFilter.Length > 0)
                        {

                            foreach (ISearch.Filter objFilter in ObjFilter)
                            {
                                Query tempQuery = null;
                                if (objFilter.Type == SearchType.Regex)
                                {
                                    tempQuery = GetRegexQueryObject(objFilter.Operand1, objFilter.Operand2);
                                }
                                else if (objFilter.Type == SearchType.DateTime)
                                {
                                    tempQuery = GetDateTimeQuery(objFilter.Operand1, objFilter.Operand2, objFilter.Operand3);
                                }
                                if (k == 0)
                                {
                                    if (objFilter.Conjuntion == ISearch.Conjuntions.AND)
                                        ORBooleanQuery.Add(tempQuery, Occur.MUST);
                                    else if (objFilter.Conjuntion == ISearch.Conjuntions.OR)
                                    {
                                        ConjuctionBooleanQuery.Add(tempQuery, Occur.SHOULD);
                                        blOrClause = true;
                                    }
                                    else
                                    {
                                        ConjuctionBooleanQuery.Add(tempQuery, Occur.SHOULD);
                                        blOrClause = true;
                                    }
                                }
                                else
                                {

                                    // A later filter is placed by checking, in this order:
                                    // previous filter AND (required), previous OR or its own XOR
                                    // (alternative), previous NOT (excluded), otherwise
                                    // alternative. Example: A with OR, B with NOT and C with XOR
                                    // give +(A B C), because C's own XOR is checked before B's
                                    // NOT.
                                    if (ObjFilter[k - 1].Conjuntion == ISearch.Conjuntions.AND)
                                        ORBooleanQuery.Add(tempQuery, Occur.MUST);
                                    else if (ObjFilter[k - 1].Conjuntion == ISearch.Conjuntions.OR || objFilter.Conjuntion == ISearch.Conjuntions.XOR)
                                    {
                                        ConjuctionBooleanQuery.Add(tempQuery, Occur.SHOULD);
                                        blOrClause = true;
                                    }
                                    else if (ObjFilter[k - 1].Conjuntion == ISearch.Conjuntions.NOT)
                                        ORBooleanQuery.Add(tempQuery, Occur.MUST_NOT);
                                    else
                                    {
                                        ConjuctionBooleanQuery.Add(tempQuery, Occur.SHOULD);
                                        blOrClause = true;
                                    }
                                }
                                k++;
                            }
                        }
                    }
                }
                if (blOrClause)
                    ORBooleanQuery.Add(ConjuctionBooleanQuery, Occur.MUST);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->" + methodName + ":: Message:'" + ex.Message + "'");
                MessageClass.ObjLogger.Error(m_ClassName + "->" + methodName + ":: StackTrace:'" + ex.Message + "'");
            }
            finally
            {
                ObjMultiFilter = null;
            }
            return ORBooleanQuery;
        }

        /// <summary>
        /// GetAllFieldQueryConjunctionWise: Used to create Regex Query for all the Folders which have query
        /// </summary>
        /// <param name="ObjMultiFilter"></param>
        /// <param name="AndConjunctionQueries"></param>
        /// <param name="ORConjunctionQueries"></param>
        private void GetAllFieldQueryConjunctionWise(Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> ObjMultiFilter, out List<Query> AndConjunctionQueries, out List<Query> ORConjunctionQueries)
        {
            // Splits SEARCHWITHIN filters into RegexQuery lists by conjunction: AND into the first
            // list, OR and XOR into the second; NOT filters are left out. Both lists are created
            // up front, so neither is null even after an error.
            AndConjunctionQueries = new List<Query>();
            ORConjunctionQueries = new List<Query>();
            try
            {
                if (ObjMultiFilter != null && ObjMultiFilter.Count > 0)
                {
                    if (ObjMultiFilter.ContainsKey(ISearch.SearchFilterItem.SEARCHWITHIN))
                    {
                        ISearch.Filter[] ObjFilter = ObjMultiFilter[ISearch.SearchFilterItem.SEARCHWITHIN];
                        if (ObjFilter != null && ObjFilter.Length > 0)
                        {
                            foreach (ISearch.Filter objFilter in ObjFilter)
                            {
                                if (objFilter.Conjuntion == ISearch.Conjuntions.AND)
                                {
                                    Query tempQuery = GetRegexQueryObject(objFilter.Operand1, objFilter.Operand2);
                                    AndConjunctionQueries.Add(tempQuery);
                                }
                                else if (objFilter.Conjuntion == ISearch.Conjuntions.OR || objFilter.Conjuntion == ISearch.Conjuntions.XOR)
                                {
                                    Query tempQuery = GetRegexQueryObject(objFilter.Operand1, objFilter.Operand2);
                                    ORConjunctionQueries.Add(tempQuery);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->GetAllFieldQueryConjunctionWise:: Message:'" + ex.Message + "'");
                MessageClass.ObjLogger.Error(m_ClassName + "->GetAllFieldQueryConjunctionWise:: StackTrace:'" + ex.Message + "'");
            }
            finally
            {
                ObjMultiFilter = null;
            }
        }

        /// <summary>
        /// GetRegexQuery:Used to Get RegexQuery Object
        /// </summary>
        /// <param name="Field"></param>
        /// <param name="Expression"></param>
        /// <returns></returns>
        private Query GetRegexQueryObject(string Field, string Expression)
        {
            // Wraps the expression in a Lucene RegexQuery, which matches the field's whole indexed
            // terms against the pattern. A failure during construction is swallowed, and null is
            // returned.
            Query RegexQueryObj = null;
            try
            {
                Term RegexTerm = new Term(Field, Expression);
                RegexQueryObj = new RegexQuery(RegexTerm);
            }
            catch (Exception)
            {
            }
            return RegexQueryObj;
        }

        ///<summary>
        ///ByteArrayToObject: Convert the Byte array to Object
        ///<paramref name="arrBytes"/>array of bytes to be converted to an object
        ///</summary>
        private object ByteArrayToObject(byte[] arrBytes)
        {
            // Rebuilds the object stored in the DocID field. The bytes are written to a memory
            // stream, the stream is rewound to the start, and BinaryFormatter deserializes it.
            // Errors propagate to the caller, which logs them and drops the hit.
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binForm = new BinaryFormatter();
            memStream.Write(arrBytes, 0, arrBytes.Length);
            memStream.Seek(0, SeekOrigin.Begin);
            Object obj = binForm.Deserialize(memStream);
            return obj;
        }

        ///<summary>
        ///SplitWordsBySpace: To Split Words By space 
        ///</summary>
        ///<param name = "p_value" >String Which should be spilitted</param> 
        private List<string> SplitWordsBySpace(string p_value)
        {
            // Splits text on spaces while keeping double-quoted runs together. Words outside
            // quotes are cleaned by removeSpecialChars_forStandardAnalyzer and added one by one;
            // cleaning can split a word further. A token starting with a quote opens a phrase that
            // collects words until a token ending with a quote, and the phrase is then cleaned and
            // re-quoted. Example: tax "year end" re:q3 gives tax, "year end", re and q3. Null
            // input is logged and gives an empty list.
            List<string> phrases = new List<string>();
            try
            {
                string[] strings = p_value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                bool flag = false;
                string strInputString = string.Empty;
                foreach (string str in strings)
                {
                    if (string.IsNullOrEmpty(str))
                    {
                        continue;
                    }
                    if (str.StartsWith("\""))
                    {
                        // A new opening quote while a phrase is still open flushes the words
                        // gathered so far as a quoted phrase.
                        if (!string.IsNullOrEmpty(strInputString))
                        {
                            strInputString = this.removeSpecialChars_forStandardAnalyzer(strInputString);
                            strInputString = "\"" + strInputString + "\"";
                            phrases.Add(strInputString);
                        }
                        strInputString = string.Empty;
                        flag = true;
                    }
                    if (flag)
                    {
                        if (!string.IsNullOrEmpty(str.Trim(new char[] { '\"' })))
                        {
                            string str2 = strInputString;
                            char[] charArray = str.Trim(new char[] { '\"' }).ToCharArray();
                            strInputString = str2 + new string(charArray) + " ";
                        }
                    }
                    else
                    {
                        strInputString = str.Trim(new char[0]);
                        strInputString = this.removeSpecialChars_forStandardAnalyzer(str);
                        foreach (string str4 in strInputString.Split(new char[] { ' ' }))
                        {
                            if (!string.IsNullOrEmpty(str4))
                            {
                                phrases.Add(str4);
                            }
                        }
                        strInputString = string.Empty;
                    }
                    // A token ending in a quote closes the phrase. The extra condition keeps a
                    // lone quote, which both starts and ends with a quote but added no words, from
                    // closing the phrase it has just opened.
                    if ((str.EndsWith("\"") && (!string.IsNullOrEmpty(strInputString) || !str.StartsWith("\""))) && flag)
                    {
                        flag = false;
                        strInputString = strInputString.TrimEnd(new char[0]);
                        if (!string.IsNullOrEmpty(strInputString))
                        {
                            strInputString = this.removeSpecialChars_forStandardAnalyzer(strInputString);
                            strInputString = "\"" + strInputString + "\"";
                            strInputString = strInputString.Trim();
                            phrases.Add(strInputString);
                        }
                        strInputString = string.Empty;
                    }
                }
                // An unclosed phrase is not dropped; its words are added as separate words.
                // Example: "year end gives year and end.
                if (!string.IsNullOrEmpty(strInputString))
                {
                    strInputString = this.removeSpecialChars_forStandardAnalyzer(strInputString);
                    foreach (string str5 in strInputString.Split(new char[] { ' ' }))
                    {
                        if (!string.IsNullOrEmpty(str5))
                        {
                            phrases.Add(str5);
                        }
                        strInputString = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - >SplitWordsBySpace - > " + ex.StackTrace + ex.Message);
            }
            return phrases;
        }

        /// <summary>
        /// remove special chars for standard analyzer
        /// </summary>
        /// <param name="p_stringToAdd"></param>
        private string removeSpecialChars_forStandardAnalyzer(string p_stringToAdd)
        {
            // Replaces these query-syntax characters with spaces; for example, re:invoice becomes
            // re invoice, which SplitWordsBySpace then splits into two words. '*', '?', '-' and
            // '"' are not in the list, so wildcards and quotes typed by the user survive.
            string resultString = string.Empty;
            char[] charSplit = new char[] { '\\', '+', '!', '(', ')', ':', '^', '[', ']', '{', '}', '~', '#' };
            try
            {
                resultString = p_stringToAdd;

                foreach (char ch in charSplit)
                {
                    try
                    {
                        resultString = resultString.Replace(ch, ' ');
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - >removeSpecialChars_forStandardAnalyzer - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                charSplit = null;
            }
            return resultString;
        }

        /// <summary>
        /// function to parse date
        /// </summary>
        /// <param name="p_dateString"></param>
        /// <returns>String</returns>
        private string parseDateToString(string p_dateString)
        {
            // Parses text in the form MM/dd/yyyy hh:mm:ss:tt (12-hour clock, with a colon before
            // AM/PM) using the invariant culture, and returns DateTools' minute-resolution key. A
            // parse failure is logged and gives an empty string.
            string returnValue = string.Empty;

            try
            {
                System.DateTime dateTime = System.DateTime.ParseExact(p_dateString, "MM/dd/yyyy hh:mm:ss:tt", System.Globalization.CultureInfo.InvariantCulture);
                returnValue = DateTools.DateToString(dateTime, DateResolution.MINUTE);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - >parseDateToString - > " + ex.StackTrace + ex.Message);
            }

            return returnValue;
        }


        /// <summary>
        /// SearchConceptForProximitySearch: Used to search for words within a given distance of each other
        /// </summary>
        private SearchReturnTypeParams SearchConceptForProximitySearch(SearchParams searchParam, bool IsAttachmentSearch, bool RemoveDuplicates, ISearch.MessagingItemType messagingItemType, bool ThreadSafe)
        {
            // Runs the proximity query. It builds the query with
            // GetBooleanQueryForProximitySearch, reparses its text with m_Analyzer so that the
            // "..."~N terms become sloppy phrase queries, searches, saves the state unless
            // ThreadSafe, and converts up to 100 accepted hits to results. Exact criteria are
            // cleared and no stored-text post-filter runs, so TotalHits is the raw number of
            // collected hits.
            Result[] tempArr = null;
            ISearch.Filter[] objFilter = null;
            List<ISearch.Result> SearchResult = null;
            int TotalHits = 0;
            List<string> SearchResultsItemIDsList = null;
            SearchReturnTypeParams SearchReturnParams = null;
            Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]> ObjMultiFilter = searchParam.DicFilterObj;

            try
            {
                m_exactCriteria = null;
                SearchResultsItemIDsList = new List<string>();
                if (m_Directory != null && m_SearcherPM != null)
                {
                    if (ObjMultiFilter != null && ObjMultiFilter.Count > 0)
                    {
                        ObjMultiFilter.TryGetValue(ISearch.SearchFilterItem.SEARCHWITHIN, out objFilter);
                    }
                    m_ReaderIdAndItsFolderIDsList = GetListOfFolderIDsAndItsReaderID(ObjMultiFilter);
                    BooleanQuery objBooleanQuery = GetBooleanQueryForProximitySearch(ObjMultiFilter, objFilter, searchParam.objSearchMode);

                    QueryParser parser = null;
                    parser = new QueryParser(LuceneVersion.LUCENE_48, "", m_Analyzer);
                    parser.AllowLeadingWildcard = true;
                    string strQuery = objBooleanQuery.ToString();
                    Query query = parser.Parse(strQuery);
                    TopDocs tcollector = m_SearcherPM.Search(query, 1000000);
                    ScoreDoc[] hits = tcollector.ScoreDocs;
                    int hitLength = hits.Length;
                    // TotalHits is the number of collected hits, at most 1,000,000, not Lucene's
                    // total match count.
                    TotalHits = hits.Length;

                    if (!ThreadSafe)
                    {
                        SaveSearchDataStructuresParams objSaveSearchDataStructuresParams = new SaveSearchDataStructuresParams();
                        objSaveSearchDataStructuresParams.RemoveDuplicates = RemoveDuplicates;
                        objSaveSearchDataStructuresParams.objMultiSearcher = m_SearcherPM;
                        objSaveSearchDataStructuresParams.TotalHits = TotalHits;
                        objSaveSearchDataStructuresParams.scoreDocs = hits;
                        // The collection initializer calls BooleanQuery.Add(query, Occur.MUST), so
                        // the query saved for highlighting is a BooleanQuery wrapping the parsed
                        // query.
                        objSaveSearchDataStructuresParams.objBooleanQuery = new BooleanQuery { { query, Occur.MUST } };
                        objSaveSearchDataStructuresParams.objAnalyzer = m_Analyzer;
                        objSaveSearchDataStructuresParams.ItemType = messagingItemType;

                        SaveSearchDataStructures(objSaveSearchDataStructuresParams);
                    }

                    if (hitLength > 0)
                    {
                        if (IsAttachmentSearch)
                        {
                            // The logs show both Lucene's total match count and the number of
                            // collected hits; the two differ when more than 1,000,000 documents
                            // match.
                            MessageClass.ObjLogger.Error(m_ClassName + " - > SearchConceptForProximitySearch - >Attachment Total Hits:" + tcollector.TotalHits.ToString());
                            MessageClass.ObjLogger.Error(m_ClassName + " - > SearchConceptForProximitySearch - > Attachment Hits:" + tcollector.ScoreDocs.Length.ToString());
                        }
                        else
                        {
                            MessageClass.ObjLogger.Error(m_ClassName + " - > SearchConceptForProximitySearch - >Mails Total Hits:" + tcollector.TotalHits.ToString());
                            MessageClass.ObjLogger.Error(m_ClassName + " - > SearchConceptForProximitySearch - > Mails Hits:" + tcollector.ScoreDocs.Length.ToString());
                        }

                        m_SearchResultsItemIDsList = new List<string>();
                        SearchResult = new List<Result>();
                        int prviousStart = -1;
                        bool IsPaging = false;
                        int Counter = 0;
                        foreach (ScoreDoc hit in hits)
                        {
                            try
                            {
                                if (Counter >= 100)
                                {
                                    break;
                                }
                                if (EMLSearch.m_StopSearch)
                                    return null;

                                bool blRetVal = GetDocumentAndIncludeItInResult(m_SearcherPM, IsAttachmentSearch, RemoveDuplicates, m_ReaderIdAndItsFolderIDsList, SearchResult, hit.Doc);
                                if (blRetVal)
                                {
                                    Interlocked.Increment(ref Counter);
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageClass.ObjLogger.Error(m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > SearchConcept - > " + ex.StackTrace + ex.Message);
            }
            finally
            {
                objFilter = null;
                m_ReaderIdAndItsFolderIDsList = null;
                SearchResultsItemIDsList = null;
                SearchReturnParams = new SearchReturnTypeParams();
                SearchReturnParams.Results = SearchResult;
                SearchReturnParams.TotalHits = TotalHits;
            }
            return SearchReturnParams;
        }

        /// <summary>
        /// Builds an inclusive term range on field operand1. The bounds are the 17-digit
        /// millisecond DateTools keys of operand2 and operand3, parsed with Convert.ToDateTime in
        /// the current culture. The start key is lowered by 1 and the end key raised by 1
        /// numerically, then '*' is appended. '*' sorts below every digit, so a stored 17-digit key
        /// v lies in range when S &lt;= v &lt;= E + 1, S and E being the unadjusted keys.
        /// Unparsable dates throw to the caller.
        /// </summary>
        private Query GetDateTimeQuery(string operand1, string operand2, string operand3)
        {
            long temp;
            string startKey = DateTools.DateToString(Convert.ToDateTime(operand2), DateResolution.MILLISECOND);
            if (long.TryParse(startKey, out temp))
            {
                startKey = Convert.ToString(temp - 1);
            }
            string endKey = DateTools.DateToString(Convert.ToDateTime(operand3), DateResolution.MILLISECOND);
            if (long.TryParse(endKey, out temp))
            {
                endKey = Convert.ToString(temp + 1);
            }
            Term term1 = new Term(operand1, startKey + "*");
            Term term2 = new Term(operand1, endKey + "*");

            BytesRef bytesRefValueStart = new BytesRef(startKey + "*");
            BytesRef bytesRefValueEnd = new BytesRef(endKey + "*");
            Query query = new TermRangeQuery(operand1, bytesRefValueStart, bytesRefValueEnd, true, true);

            return query;
        }

        /// <summary>
        /// Highlights a body in one of two ways. When the latest search left exact criteria, each
        /// distinct regex wraps its matches in a yellow span, applied in criteria order and
        /// regardless of p_ItemType. Otherwise the analyzer and query saved for the item type are
        /// passed to TokenHighlighter. With nothing saved the result is null, and errors are logged
        /// and also give null.
        /// </summary>
        internal string GetHighlightedToken(string body, MessagingItemType p_ItemType)
        {
            TokenHighlighter objTokenHighlighter = null;
            string highlightedBody = null;
            try
            {
                if (m_exactCriteria != null && m_exactCriteria.Count > 0)
                {
                    string result = body;
                    HashSet<string> seenMatchers = new HashSet<string>(StringComparer.Ordinal);
                    for (int i = 0; i < m_exactCriteria.Count; i++)
                    {
                        ExactCriterion crit = m_exactCriteria[i];
                        if (crit == null || crit.Query == null || crit.Query.Matcher == null) continue;
                        // Regex.ToString returns the pattern text, so two criteria with the same
                        // pattern are highlighted only once.
                        string key = crit.Query.Matcher.ToString();
                        if (!seenMatchers.Add(key)) continue;
                        result = HighlightExactQuotedMatches(result, crit.Query.Matcher);
                    }
                    return result;
                }

                SearchDataStructures objMultiSearcher = GetMultiSearcherObject(p_ItemType);
                if (objMultiSearcher != null)
                {
                    objTokenHighlighter = new TokenHighlighter();
                    highlightedBody = objTokenHighlighter.GetHighlightedToken(body, objMultiSearcher.objAnalyzer, objMultiSearcher.objBooleanQuery);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + "->GetHighlightedToken" + ex.StackTrace + ex.Message);
            }
            return highlightedBody;
        }

        /// <summary>
        /// Wraps every regex match in a span with a yellow background; an empty body or a missing
        /// matcher returns the body unchanged.
        /// </summary>
        private static string HighlightExactQuotedMatches(string body, Regex matcher)
        {
            if (string.IsNullOrEmpty(body) || matcher == null) return body;
            return matcher.Replace(body,
                delegate(Match m) { return "<span style=\"background:yellow;\">" + m.Value + "</span>"; });
        }

        /// <summary>
        /// Reads the decrypted language XML and returns each Language element with
        /// CreateIndex="True" as a Language keyed by its Name, taking the index folder from the
        /// IndexFoldeName attribute. XmlResolver is null, so no external resources are loaded while
        /// parsing. If the file is missing, a single English entry with folder Eng is returned, and
        /// the thrown exception is only logged. A duplicate Name or a missing CreateIndex attribute
        /// throws, and the entries read before it are returned.
        /// </summary>
        private Dictionary<string, MessageClass.Language> GetLanguageList()
        {
            string strName = "";
            string strDisplayName = "";
            string strIndexFolderName = "";
            MessageClass.Language ObjLanguage = null;
            Dictionary<string, MessageClass.Language> langDictionary = new Dictionary<string, MessageClass.Language>();
            try
            {
                if (!File.Exists(MessageClass.SearchLanguages.XML_File_PATH))
                {
                    ObjLanguage = new MessageClass.Language();
                    ObjLanguage.m_strName = "English";
                    ObjLanguage.m_strDisplayName = "English";
                    ObjLanguage.m_strIndexFolderName = "Eng";
                    langDictionary.Add(ObjLanguage.m_strName, ObjLanguage);
                    throw new Exception("Unable to find readers xml file at location:'" + MessageClass.SearchLanguages.XML_File_PATH + "'");
                }
                FileProtection objReaderManager = new FileProtection();
                string strXMLData = objReaderManager.DecryptXMLFile(MessageClass.SearchLanguages.XML_File_PATH);
                if (!string.IsNullOrEmpty(strXMLData))
                {
                    XmlDocument objXML = new XmlDocument();
                    objXML.XmlResolver = null;
                    objXML.LoadXml(strXMLData);
                    XmlNodeList readerList = objXML.GetElementsByTagName("Language");
                    if (readerList != null && readerList.Count > 0)
                    {

                        foreach (XmlNode node in readerList)
                        {
                            if (node != null && node.Name == "Language")
                            {
                                // The comparison is case-sensitive, so only the exact text True
                                // enables a language.
                                if (node.Attributes["CreateIndex"].Value == "True")
                                {
                                    strName = null;
                                    strDisplayName = null;
                                    strIndexFolderName = null;
                                    if (node.Attributes["Name"] != null)
                                        strName = node.Attributes["Name"].Value;
                                    if (node.Attributes["DisplayName"] != null)
                                        strDisplayName = node.Attributes["DisplayName"].Value;
                                    if (node.Attributes["IndexFoldeName"] != null)
                                        strIndexFolderName = node.Attributes["IndexFoldeName"].Value;


                                    ObjLanguage = new MessageClass.Language();
                                    ObjLanguage.m_strName = strName;
                                    ObjLanguage.m_strDisplayName = strDisplayName;
                                    ObjLanguage.m_strIndexFolderName = strIndexFolderName;
                                    langDictionary.Add(ObjLanguage.m_strName, ObjLanguage);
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
            return langDictionary;
        }

        /// <summary>
        /// Exactly 'korean', compared case-sensitively, gets Lucene's CJKAnalyzer, which indexes
        /// CJK text as overlapping character bigrams; any other name gets CustomAnalyzer.
        /// </summary>
        private Analyzer GetAnalyzer(string p_strLanName)
        {
            string strMethodName = "GetAnalyzer";
            Analyzer returnValue = null;
            try
            {
                switch (p_strLanName)
                {
                    case "korean":
                        returnValue = new CJKAnalyzer(LuceneVersion.LUCENE_48);
                        break;
                    default:
                        returnValue = new CustomAnalyzer(LuceneVersion.LUCENE_48, null);
                        break;
                }


            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error(m_ClassName + " - > " + strMethodName + " - > " + ex.StackTrace + ex.Message);
            }
            return returnValue;
        }

        /// <summary>
        /// SearchClass: constructor
        /// </summary>
        public SearchClass()
        {
            // Only the saved-search dictionary is allocated here; the searcher, analyzer,
            // languages and criteria stay null until SearchDocument or a caller sets them.
            m_ClassName = "SearchClass";
            m_IndexFolderPath = null;
            m_Analyzer = null;
            m_SearcherPM = null;
            m_blEnglishLanguageTokens = false;
            m_ReaderIdAndItsFolderIDsList = null;
            LanguageDictionary = null;
            m_SearchResultsItemIDsList = null;
            indexSearcher = null;
            m_SearchDataStructures = new Dictionary<ISearch.MessagingItemType, SearchDataStructures>();
            m_exactCriteria = null;
        }
    }
}
