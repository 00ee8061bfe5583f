using System;
using System.Collections.Generic;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// The saved-results file: every saved result set by name.
    /// </summary>
    [Serializable]
    internal class SearchStore
    {
        internal Dictionary<string, CompleteSearchResult> completeSearchResultDictionary;

        /// <summary>A null dictionary becomes an empty one, so a new store can take its first result.</summary>
        internal SearchStore(Dictionary<string, CompleteSearchResult> p_completeSearchResultDictionary)
        {
            completeSearchResultDictionary = p_completeSearchResultDictionary ?? new Dictionary<string, CompleteSearchResult>();
        }
    }
}
