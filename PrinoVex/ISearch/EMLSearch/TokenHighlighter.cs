using Lucene.Net.Analysis;
using Lucene.Net.Search;
using Lucene.Net.Search.Highlight;

namespace PrinoVex.ISearch.EMLSearch
{
    /// <summary>
    /// Marks the hits of the last query in a text with &lt;span style="background:yellow;"&gt;…&lt;/span&gt;,
    /// the form the UI reads back. The text is tokenized as it was indexed. Without a query the
    /// text comes back unchanged.
    /// </summary>
    internal class TokenHighlighter
    {
        internal string GetHighlightedToken(string body, Analyzer analyzer, BooleanQuery query)
        {
            if (string.IsNullOrEmpty(body) || query == null)
                return body;
            if (analyzer == null || analyzer is CustomAnalyzer)
                analyzer = IndexClass.NewAnalyzer("English");
            Highlighter highlighter = new Highlighter(new SimpleHTMLFormatter("<span style=\"background:yellow;\">", "</span>"), new QueryScorer(query));
            highlighter.TextFragmenter = new NullFragmenter();
            highlighter.MaxDocCharsToAnalyze = body.Length;
            string highlighted = highlighter.GetBestFragment(analyzer, "", body);
            return highlighted ?? body;
        }
    }
}
