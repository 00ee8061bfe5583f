/*
 * Bundles one search result with a caller-supplied state object so both can be passed or
 * serialized together.
 */
using System;

namespace Search.Results
{
    [Serializable]
    class SearchResultHolder
    {
        public PrinoVex.ISearch.ISearch.Result SearchResult { get; set; }

        /// <summary>
        /// Any object stored here must itself be serializable for the holder to serialize.
        /// </summary>
        public object State { get; set; }

        public SearchResultHolder(PrinoVex.ISearch.ISearch.Result result, object state)
        {
            this.SearchResult = result;
            this.State = state;
        }
    }
}
