/*
 * Translates the UI's search parameters into the names SearchClass acts on, then hands the work to
 * it. Search copies the request into a new SearchParams, mapping the item type, the search mode
 * and each filter's type, and sets the base class's word-by-word flag before running
 * SearchDocument. GetResults and GetHighlightedToken map the item type in the same way. The
 * caller's objects are never changed, since all mapping goes into fresh copies.
 */
using System.Collections.Generic;

namespace PrinoVex.ISearch.EMLSearch
{
    /// <summary>
    /// SearchClass under the name EMLSearch calls, with the one missing entry Search: it maps the
    /// UI's names (mode, item type, filter type) to those SearchClass acts on.
    /// </summary>
    internal class SearchEML : SearchClass
    {
        /// <summary>
        /// Only the listed fields are carried over into the copy.
        /// </summary>
        internal SearchReturnTypeParams Search(SearchParams p)
        {
            SearchParams mapped = new SearchParams();
            mapped.IndexPath = p.IndexPath;
            mapped.RemoveDuplicateResults = p.RemoveDuplicateResults;
            mapped.ThreadSafe = p.ThreadSafe;
            mapped.itemType = MapItemType(p.itemType);
            // Wildcard maps to Standard here, which is why the flag below tests the unmapped mode
            // for Wildcard.
            mapped.objSearchMode = MapSearchMode(p.objSearchMode);
            // A null filter table stays null in the copy.
            if (p.DicFilterObj != null)
            {
                mapped.DicFilterObj = new Dictionary<ISearch.SearchFilterItem, ISearch.Filter[]>();
                foreach (KeyValuePair<ISearch.SearchFilterItem, ISearch.Filter[]> pair in p.DicFilterObj)
                    mapped.DicFilterObj[pair.Key] = MapFilters(pair.Value);
            }
            // Words are searched one by one (as *word*, word~ or stem*) in these modes; a general
            // search looks for the text as one phrase.
            m_blEnglishLanguageTokens = p.objSearchMode == ISearch.SearchMode.Wildcard
                || mapped.objSearchMode == ISearch.SearchMode.Fuzzy || mapped.objSearchMode == ISearch.SearchMode.Stemming;
            // The second argument is true only for attachment searches, after MAIL and the other
            // aliases have been mapped.
            return SearchDocument(mapped, mapped.itemType == ISearch.MessagingItemType.ATTACHMENT);
        }

        /// <summary>
        /// Because this hides the base member with "new", a call made through a SearchClass
        /// reference runs the base version and skips the mapping.
        /// </summary>
        internal new List<ISearch.Result> GetResults(GetResultsParams p)
        {
            GetResultsParams mapped = new GetResultsParams();
            mapped.itemType = MapItemType(p.itemType);
            mapped.StartCount = p.StartCount;
            mapped.ConsiderPaging = p.ConsiderPaging;
            return base.GetResults(mapped);
        }

        internal new string GetHighlightedToken(string body, ISearch.MessagingItemType itemType)
        {
            return base.GetHighlightedToken(body, MapItemType(itemType));
        }

        /// <summary>
        /// MAIL and MESSAGE become EMAIL, and APPOINTMENT and APPOINTMENTITEM become CALENDAR;
        /// ATTACHMENT and every other value pass through unchanged.
        /// </summary>
        private static ISearch.MessagingItemType MapItemType(ISearch.MessagingItemType itemType)
        {
            switch (itemType)
            {
                case ISearch.MessagingItemType.MAIL:
                case ISearch.MessagingItemType.MESSAGE:
                    return ISearch.MessagingItemType.EMAIL;
                case ISearch.MessagingItemType.APPOINTMENT:
                case ISearch.MessagingItemType.APPOINTMENTITEM:
                    return ISearch.MessagingItemType.CALENDAR;
                default:
                    return itemType;
            }
        }

        /// <summary>
        /// Aliases share their member's value, so WILDCARD, WildCards and WildcardSearch also
        /// become Standard, and Regex and RegEx become Regular.
        /// </summary>
        private static ISearch.SearchMode MapSearchMode(ISearch.SearchMode mode)
        {
            switch (mode)
            {
                case ISearch.SearchMode.GeneralSearch:
                case ISearch.SearchMode.GLOBAL_SEARCH:
                case ISearch.SearchMode.Wildcard:
                    return ISearch.SearchMode.Standard;
                case ISearch.SearchMode.RegularExpression:
                case ISearch.SearchMode.BOOLEAN_SEARCH:
                    return ISearch.SearchMode.Regular;
                case ISearch.SearchMode.FuzzySearch:
                    return ISearch.SearchMode.Fuzzy;
                case ISearch.SearchMode.PROXIMITY_SEARCH:
                    return ISearch.SearchMode.ProximitySearch;
                default:
                    return mode;
            }
        }

        /// <summary>
        /// Null entries stay null in the same slot, so positions match the input. Normal becomes
        /// Regex and Date becomes DateTime, and every other type is kept.
        /// </summary>
        private static ISearch.Filter[] MapFilters(ISearch.Filter[] filters)
        {
            if (filters == null)
                return null;
            ISearch.Filter[] mapped = new ISearch.Filter[filters.Length];
            for (int i = 0; i < filters.Length; i++)
            {
                ISearch.Filter f = filters[i];
                if (f == null)
                    continue;
                mapped[i] = new ISearch.Filter { Operand1 = f.Operand1, Operand2 = f.Operand2, Operand3 = f.Operand3, Conjuntion = f.Conjuntion, SeqNo = f.SeqNo,
                    Type = f.Type == ISearch.SearchType.Normal ? ISearch.SearchType.Regex : f.Type == ISearch.SearchType.Date ? ISearch.SearchType.DateTime : f.Type };
            }
            return mapped;
        }
    }
}
