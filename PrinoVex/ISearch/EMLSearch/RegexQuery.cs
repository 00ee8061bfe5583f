using System.Text.RegularExpressions;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Util;

namespace PrinoVex.ISearch.EMLSearch
{
    /// <summary>
    /// Matches the terms of a field that a .NET regular expression (the term's text) finds a match
    /// in, anywhere in the term, as Lucene 3's contrib RegexQuery did. Indexed terms are lower-cased,
    /// so the expression ignores case.
    /// </summary>
    internal class RegexQuery : MultiTermQuery
    {
        private readonly string m_Pattern;

        internal RegexQuery(Term term) : base(term.Field)
        {
            m_Pattern = term.Text;
        }

        protected override TermsEnum GetTermsEnum(Terms terms, AttributeSource atts)
        {
            return new RegexTermsEnum(terms.GetEnumerator(), new Regex(m_Pattern, RegexOptions.IgnoreCase));
        }

        public override string ToString(string field)
        {
            return (field == Field ? "" : Field + ":") + "/" + m_Pattern + "/";
        }

        private class RegexTermsEnum : FilteredTermsEnum
        {
            private readonly Regex m_Regex;

            internal RegexTermsEnum(TermsEnum tenum, Regex regex) : base(tenum, false)
            {
                m_Regex = regex;
            }

            protected override AcceptStatus Accept(BytesRef term)
            {
                return m_Regex.IsMatch(term.Utf8ToString()) ? AcceptStatus.YES : AcceptStatus.NO;
            }
        }
    }
}
