/*
 * Turns free text into Lucene tokens for searching. GetStem runs one string through a standard
 * tokenizer, a lowercase filter, an English stop-word filter and a Porter stemmer, and returns
 * only the last token that survives. CustomAnalyzer builds a lighter pipeline for Lucene to use
 * when indexing or parsing fields: it splits on whitespace, lowercases and drops English stop
 * words, but does not stem.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Analysis.En;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Analysis.Util;
using Lucene.Net.Util;
namespace PrinoVex.ISearch.EMLSearch
{
    class CStemmer
    {
        /// <summary>
        /// Each token overwrites output, so only the stem of the last surviving token is returned.
        /// For "the runners", the stop filter drops "the" and the stem of "runners" is returned. If
        /// every token is a stop word, or the input has no tokens, the empty string is returned.
        /// </summary>
        public string GetStem(string p_strSearchString)
        {
            System.IO.TextReader reader = null;
            TokenStream tokenStream =null;            
            string output = "";
            reader = new System.IO.StringReader(p_strSearchString);
            // Each filter wraps the stream before it, so tokens pass through tokenizer,
            // StandardFilter, lowercase, stop words and then the stemmer. Lowercasing comes before
            // the stop filter so that "The" is matched against the lowercase stop set.
            tokenStream = new Lucene.Net.Analysis.Standard.StandardTokenizer(Lucene.Net.Util.LuceneVersion.LUCENE_48,reader);
            tokenStream = new Lucene.Net.Analysis.Standard.StandardFilter(Lucene.Net.Util.LuceneVersion.LUCENE_48, tokenStream);
            tokenStream = new Lucene.Net.Analysis.Core.LowerCaseFilter(Lucene.Net.Util.LuceneVersion.LUCENE_48, tokenStream);
            tokenStream = new Lucene.Net.Analysis.Core.StopFilter(Lucene.Net.Util.LuceneVersion.LUCENE_48, tokenStream,Lucene.Net.Analysis.Core.StopAnalyzer.ENGLISH_STOP_WORDS_SET);
            tokenStream = new Lucene.Net.Analysis.En.PorterStemFilter(tokenStream);
            // The attribute is fetched once and is updated in place by every IncrementToken call,
            // so reading it inside the loop gives the current token.
            ICharTermAttribute token = tokenStream.GetAttribute<ICharTermAttribute>();            
            // Lucene requires Reset before the first IncrementToken, and End before Dispose;
            // changing this order breaks the token stream contract.
            tokenStream.Reset();
            while (tokenStream.IncrementToken())
            {
                output = (token.ToString());
            }
            tokenStream.End();
            tokenStream.Dispose();
            
            return output;
        }
    }

    public class CustomAnalyzer : Analyzer
    {
        private readonly LuceneVersion _version;
        /// <summary>
        /// Only the version is kept; the stop list is always StopAnalyzer's English set.
        /// </summary>
        public CustomAnalyzer(LuceneVersion version, CharArraySet stopWords = null) : base()
        {
            _version = version;
        }

        protected override TokenStreamComponents CreateComponents(string fieldName, System.IO.TextReader reader)
        {
            var tokenizer = new WhitespaceTokenizer(_version, reader);
            TokenStream filter = new LowerCaseFilter(_version, tokenizer);
            filter = new StopFilter(_version, filter,StopAnalyzer.ENGLISH_STOP_WORDS_SET);
            // The tokenizer is passed as the source so Lucene can reset it with a new reader when
            // it reuses these components; filter is the end of the chain that consumers read.
            return new TokenStreamComponents(tokenizer, filter);
        }
    }
}
