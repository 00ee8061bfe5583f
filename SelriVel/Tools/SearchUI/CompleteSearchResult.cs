using System;
using System.Collections;
using System.Collections.Generic;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// One saved result set, kept under its name in SearchStore: how the search was made (search
    /// type, query builder or the tab's filter details, selected item types, highlight tokens) and
    /// the results it found. Saved and read back with BinaryFormatter.
    /// </summary>
    [Serializable]
    internal class CompleteSearchResult
    {
        internal string m_SearchSubType;
        internal string SearchSave_Note;
        internal List<PrinoVex.ISearch.ISearch.Result> m_MailResult;
        internal List<PrinoVex.ISearch.ISearch.Result> m_AttachmentResult;
        internal List<PrinoVex.ISearch.ISearch.Result> m_ContactResult;
        internal SearchUserControl.SearchType m_SearchType;
        internal QueryBuilderClass m_objQueryBuilder;
        internal Dictionary<MessagingItemType, bool> m_selectedMessagingItemType;
        internal Dictionary<MessagingItemType, MultimapDictionary> m_HighlightingTokens;
        internal ArrayList m_FilterDetails;
        internal List<string> m_RegexColumnNames;

        /// <summary>General and proximity searches: the query builder holds the whole query.</summary>
        internal CompleteSearchResult(string p_name, Dictionary<MessagingItemType, bool> p_selectedMessagingItemType,
            SearchUserControl.SearchType p_searchType, QueryBuilderClass p_objQueryBuilder)
        {
            m_selectedMessagingItemType = p_selectedMessagingItemType;
            m_SearchType = p_searchType;
            m_objQueryBuilder = p_objQueryBuilder;
        }

        /// <summary>Pre-defined and advance searches: the tab's filter details and the tokens built from them.</summary>
        internal CompleteSearchResult(string p_name, Dictionary<MessagingItemType, bool> p_selectedMessagingItemType,
            SearchUserControl.SearchType p_searchType, ArrayList p_filterDetails, List<string> p_regexColumnNames,
            Dictionary<MessagingItemType, MultimapDictionary> p_highlightingTokens)
        {
            m_selectedMessagingItemType = p_selectedMessagingItemType;
            m_SearchType = p_searchType;
            m_FilterDetails = p_filterDetails;
            m_RegexColumnNames = p_regexColumnNames;
            m_HighlightingTokens = p_highlightingTokens;
        }
    }
}
