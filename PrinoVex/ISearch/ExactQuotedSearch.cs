using System;
using System.Text.RegularExpressions;

namespace PrinoVex.ISearch
{
    /// <summary>
    /// A query written in double or single quotes is searched as that exact phrase: the words in
    /// order, whole words, any run of spaces between them, case ignored.
    /// </summary>
    public static class ExactQuotedSearch
    {
        public class ExactQuery
        {
            public Regex Matcher;
            /// <summary>The phrase without its quotes.</summary>
            public string InnerText;
        }

        public static bool TryCreate(string text, out ExactQuery query)
        {
            query = null;
            if (!QueryParserHelpers.IsExactQuery(text))
                return false;
            string inner = QueryParserHelpers.StripOuterQuotes(text);
            if (inner.Length == 0)
                return false;
            string[] words = inner.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
                words[i] = QueryParserHelpers.EscapeRegex(words[i]);
            string pattern = @"(?<!\w)" + string.Join(@"\s+", words) + @"(?!\w)";
            query = new ExactQuery { InnerText = inner, Matcher = new Regex(pattern, RegexOptions.IgnoreCase) };
            return true;
        }

        /// <summary>Drops one leading quote that has no closing partner ("abc becomes abc).</summary>
        public static string TrimSingleLeadingUnbalancedQuote(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            string value = text.TrimStart();
            if (value.Length > 0 && (value[0] == '"' || value[0] == '\'') && value.IndexOf(value[0], 1) < 0)
                return value.Substring(1);
            return text;
        }
    }
}
