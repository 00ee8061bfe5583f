/*
 * Finds search-token matches in mail text, which is mostly HTML, so the preview can highlight
 * them. Each HighlightTokens entry carries a value, a search mode and a regex template. The
 * position methods map each match's start index to its matched text in a SortedDictionary. The
 * token-list method collects the distinct strings that matched. The highlight methods rewrite the
 * HTML, wrapping matches in background-colour spans in MessageClass.m_textHighlightColor;
 * StartsWith and EndsWith hits are first confirmed by CheckIfMatchIsValid. Where a method loops
 * over tokens, it catches exceptions for each token, so one bad pattern skips only that token.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SelriVel.UI.MailPreview;
using PrinoVex.ISearch;

namespace SelriVel.Tools.SearchUI
{
    partial class BusinessLogic
    {

        /// <summary>
        /// Maps each match's start index to its matched text for every token, choosing a route from
        /// the token's mode and template. Regex tokens with StartsWith or EndsWith record at most
        /// one match through AddPosition; other Regex templates record every match of the raw
        /// value. Default tokens accepted by ExactQuotedSearch use its Matcher, and WildCard tokens
        /// use the raw value as a pattern. All other tokens are trimmed of whitespace and quotes,
        /// then matched literally. Keys sort in ascending order, so callers can walk the positions
        /// in text order.
        /// </summary>
        private SortedDictionary<int, string>
            getHighlightTokenPositions(string p_CompleteString,
            HighlightTokens[] f_HighlightTokensArray)
        {
            // This is returned even when the array is null, so callers get an empty map rather
            // than null.
            SortedDictionary<int, string> tokenPosition = new SortedDictionary<int, string>();
            if (f_HighlightTokensArray != null)
            {
                foreach (HighlightTokens value in f_HighlightTokensArray)
                {
                    // A failure on one token, such as an invalid pattern, is swallowed so the
                    // remaining tokens are still processed.
                    try
                    {
                        string direct_Search_Pattern = value.value;
                        if (value.objSearchMode == SearchMode.Regex)
                        {
                            if (value.objRegexTemplate == RegularExpressionTemplate.StartsWith)
                            {
                                // The value is turned into a pattern by GetReqularExpression with
                                // the token's template, and only the first case-insensitive match
                                // is recorded.
                                direct_Search_Pattern = GetReqularExpression(direct_Search_Pattern, value.objRegexTemplate);
                                AddPosition(p_CompleteString, ref tokenPosition, direct_Search_Pattern);
                            }
                            else if (value.objRegexTemplate == RegularExpressionTemplate.EndsWith)
                            {
                                // The EndsWith route also records only the first match that
                                // AddPosition finds for the built pattern, not the last one in the
                                // text.
                                direct_Search_Pattern = GetReqularExpression(direct_Search_Pattern, value.objRegexTemplate);
                                AddPosition(p_CompleteString, ref tokenPosition, direct_Search_Pattern);
                            }
                            else
                            {
                                // Other Regex templates use the token's value unchanged as the
                                // pattern and record every match.
                                direct_Search_Pattern = value.value;
                                AddPositions(p_CompleteString, ref tokenPosition, direct_Search_Pattern);
                            }
                        }
                        else
                        {
                            // Default tokens take the exact quoted route only when TryCreate
                            // succeeds and yields a non-null Matcher; otherwise a Default token
                            // falls through to the literal branch below.
                            if (value.objSearchMode == SearchMode.Default
                                && ExactQuotedSearch.TryCreate(value.value, out var query)
                                && query != null && query.Matcher != null)
                            {
                                AddPositions(p_CompleteString, ref tokenPosition, query.Matcher);
                            }
                            else if (value.objSearchMode == SearchMode.WildCard)
                            {
                                // Wildcard values are used as the regex pattern as they stand,
                                // without conversion by WildcardToRegex.
                                direct_Search_Pattern = value.value;
                                AddPositions(p_CompleteString, ref tokenPosition, direct_Search_Pattern);
                            }
                            else
                            {
                                direct_Search_Pattern = value.value;
                                if (!string.IsNullOrEmpty(direct_Search_Pattern))
                                {
                                    // Example: the value  "Invoice"  with outer spaces and double
                                    // quotes becomes Invoice. A value made only of quotes becomes
                                    // empty and is skipped by the next check.
                                    direct_Search_Pattern = direct_Search_Pattern
                                        .Trim()
                                        .Trim('"')
                                        .Trim('\'');
                                }
                                if (!string.IsNullOrEmpty(direct_Search_Pattern))
                                {
                                    // Escaping makes characters such as '.' or '(' match
                                    // literally, so the user's text cannot act as a pattern.
                                    AddPositions(p_CompleteString, ref tokenPosition, Regex.Escape(direct_Search_Pattern));
                                }
                            }
                        }
                    }
                    catch (Exception Ex)
                    {

                    }
                }
            }
            return tokenPosition;
        }

        /// <summary>
        /// Records every match of a prebuilt Regex using that Regex's own options, unlike the
        /// string overload, which forces IgnoreCase. A null matcher adds nothing.
        /// </summary>
        private static void AddPositions(string p_CompleteString, ref SortedDictionary<int, string> positionDictionary, Regex matcher)
        {
            try
            {
                if (matcher == null)
                {
                    return;
                }

                MatchCollection mcollection = matcher.Matches(p_CompleteString);
                foreach (Match m in mcollection)
                {
                    try
                    {
                        // SortedDictionary.Add throws when the index is already present, and the
                        // catch drops the match. When several tokens match at the same start, only
                        // the first text recorded there is kept.
                        positionDictionary.Add(m.Index, p_CompleteString.Substring(m.Index, m.Value.Length));
                    }
                    catch (Exception ex1)
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                // Failures of the whole call, such as a null input string, are logged rather than
                // thrown.
                SearchUserControl.LogError("BusinessLogic", "AddPositions", ex);
            }
        }

        /// <summary>
        /// Records only the first case-insensitive match of Expression. No match leaves the
        /// dictionary unchanged; a duplicate index or a bad pattern is logged.
        /// </summary>
        private void AddPosition(string p_CompleteString, ref SortedDictionary<int, string> positionDictionary, string Expression)
        {
            try
            {

                Match m = Regex.Match(p_CompleteString, Expression, RegexOptions.IgnoreCase);
                if (m != null && m.Success)
                {
                    positionDictionary.Add(m.Index, p_CompleteString.Substring(m.Index, m.Value.Length));
                }

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "AddPosition", ex);
            }
        }

        /// <summary>
        /// String overload: Expression is compiled with IgnoreCase and every match is recorded,
        /// with duplicate indexes dropped silently as in the Regex overload.
        /// </summary>
        private void AddPositions(string p_CompleteString, ref SortedDictionary<int, string> positionDictionary, string Expression)
        {
            try
            {

                MatchCollection mcollection = Regex.Matches(p_CompleteString, Expression, RegexOptions.IgnoreCase);

                foreach (Match m in mcollection)
                {
                    try
                    {
                        positionDictionary.Add(m.Index, p_CompleteString.Substring(m.Index, m.Value.Length));
                    }
                    catch (Exception ex1)
                    {

                    }
                }

            }

            catch (Exception ex)
            {
                // The log entry names AddPosition, so errors from this method and from AddPosition
                // share one label.
                SearchUserControl.LogError("BusinessLogic", "AddPosition", ex);
            }

        }

        /// <summary>
        /// Regex-search variant: every token value is used as a case-insensitive pattern as it
        /// stands, with no mode or template checks, and every match goes into the index map.
        /// Duplicate indexes and bad patterns are dropped without logging.
        /// </summary>
        private SortedDictionary<int, string>
            getHighlightTokenPositionsForRegexSearch(
            string p_CompleteString,
            HighlightTokens[] f_HighlightTokensArray)
        {
            SortedDictionary<int, string> tokenPosition = new SortedDictionary<int, string>();
            try
            {
                if (f_HighlightTokensArray != null)
                {
                    foreach (HighlightTokens compressedStrings in f_HighlightTokensArray)
                    {
                        try
                        {
                            // The loop variable is one token, and its value is the pattern.
                            MatchCollection mcollection = Regex.Matches(p_CompleteString, compressedStrings.value, RegexOptions.IgnoreCase);
                            foreach (Match m in mcollection)
                            {
                                try
                                {
                                    tokenPosition.Add(m.Index, p_CompleteString.Substring(m.Index, m.Value.Length));
                                }
                                catch (Exception rex)
                                {

                                }
                            }
                        }
                        catch (Exception Ex)
                        {

                        }
                    }
                }
            }
            catch (Exception Ex)
            {

            }
            return tokenPosition;
        }

        /// <summary>
        /// Strips markup by copying only the characters outside '&lt;' ... '&gt;' pairs. Example:
        /// "&lt;b&gt;Hi&lt;/b&gt; there" gives "Hi there". Entities such as &amp;amp; stay as text.
        /// A stray '&gt;' outside a tag is dropped, and a '&lt;' with no closing '&gt;' hides the
        /// rest of the string. Null or empty input returns null.
        /// </summary>
        private string GetPlainTextFromHtml(string source)
        {
            char[] array = null;
            int arrayIndex = 0;
            bool inside = false;
            string functionName = "GetPlainTextFromHtml";
            try
            {
                if (!string.IsNullOrEmpty(source))
                {
                    // The output can never be longer than the input, so a buffer the size of the
                    // source is enough; arrayIndex counts the characters kept.
                    array = new char[source.Length];
                    for (int i = 0; i < source.Length; i++)
                    {
                        char let = source[i];
                        if (let == '<')
                        {
                            inside = true;
                            continue;
                        }
                        if (let == '>')
                        {
                            inside = false;
                            continue;
                        }
                        if (!inside)
                        {
                            array[arrayIndex] = let;
                            arrayIndex++;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {

            }
            if (array != null)
            {
                // Only the first arrayIndex characters are real output; the rest of the buffer is
                // ignored.
                return new string(array, 0, arrayIndex);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the distinct strings that matched, with the casing they have in the text, in the
        /// order they were first found. Default tokens accepted by ExactQuotedSearch keep each
        /// match's value from its Matcher. Other tokens are matched case-insensitively, and a
        /// substring of p_CompleteString is cut at each match index.
        /// </summary>
        internal string[] getCaseSensitiveHighlightTokens(string p_CompleteString,
            HighlightTokens[] f_HighlightTokensArray)
        {
            List<string> objList = new List<string>();

            foreach (HighlightTokens searchToken in f_HighlightTokensArray)
            {
                try
                {
                    if (
                        searchToken != null
                        && searchToken.objSearchMode == UI.MailPreview.SearchMode.Default
                        && ExactQuotedSearch.TryCreate(searchToken.value, out var query)
                        && query != null && query.Matcher != null)
                    {
                        // Null text is matched as an empty string, which gives no matches.
                        MatchCollection directExactMatches = query.Matcher.Matches(p_CompleteString ?? string.Empty);
                        foreach (Match m in directExactMatches)
                        {
                            if (m == null || !m.Success || string.IsNullOrEmpty(m.Value)) continue;
                            // List.Contains compares ordinally and case-sensitively, so 'Tax' and
                            // 'TAX' are both kept.
                            if (!objList.Contains(m.Value)) objList.Add(m.Value);
                        }
                        // The exact route is complete for this token; continue skips the general
                        // matching below.
                        continue;
                    }

                    string Source_String = "";
                    string Search_Pattern = null;
                    // The mode is read from the static MessageClass.m_strSearchMode, not from the
                    // token, so it applies to every token in this call.
                    if (MessageClass.m_strSearchMode != ISearch.SearchMode.Regex)
                    {
                        // Matching runs on this converted copy, but the text returned is cut from
                        // p_CompleteString. The indexes therefore point to the same text only
                        // where both strings keep the same character positions.
                        Source_String = removeSpecialChars_forStandardAnalyzer(p_CompleteString);
                        // Outer backslashes, double quotes and single quotes are trimmed in that
                        // order. The rest is still used as a regex pattern and is not escaped.
                        Search_Pattern = searchToken.value.Trim('\\').Trim('"').Trim('\'');
                    }
                    else
                    {
                        Source_String = p_CompleteString;
                        Search_Pattern = searchToken.value;
                    }

                    string not_Match_With_Html_Tags = @"(?<!<[^>]*)";
                    string not_Match_with_HTML_Special_Chars = @"(?<!&[^;]*)";
                    string not_Match_with_less_then_Head_Greater_then = @"(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";
                    // Because matching ignores case, the text cut below carries whatever casing
                    // the mail uses.
                    MatchCollection mcollection = Regex.Matches(Source_String, Search_Pattern, RegexOptions.IgnoreCase);



                    foreach (Match m in mcollection)
                    {
                        try
                        {
                            string MatchedValue = null;
                            // The cut length is the pattern's length, not the match's length.
                            // Example: pattern invoice matching 'INVOICE' at index 10 gives
                            // p_CompleteString.Substring(10, 7), which is 'INVOICE'. A cut that
                            // runs past the end throws, and that match is skipped by the catch.
                            int expressionLength = Search_Pattern == null ? 0 : Search_Pattern.Length;
                            if (expressionLength > 0)
                            {
                                if (MessageClass.m_strSearchMode != ISearch.SearchMode.Regex)
                                {
                                    MatchedValue = p_CompleteString.Substring(m.Index, expressionLength);
                                }
                                else
                                {
                                    // In Regex mode the raw token value's length is used, so the
                                    // cut equals the match only when the pattern is as long as the
                                    // text it matches.
                                    MatchedValue = p_CompleteString.Substring(m.Index, searchToken.value.ToString().Length);
                                }
                                // Duplicates are skipped with the same case-sensitive check as in
                                // the exact route.
                                if (!objList.Contains(MatchedValue))
                                    objList.Add(MatchedValue);
                                MatchedValue = null;
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }

            return objList.ToArray();
        }

        /// <summary>
        /// Rewrites the text once per token with Regex.Replace, wrapping every case-insensitive
        /// match in a highlight span through mg. Three negative lookbehinds are appended to each
        /// token's pattern, so they test the text before the end of the match. The first two reject
        /// a match whose end falls after an unclosed '&lt;' or after an '&amp;' with no ';' yet,
        /// meaning inside a tag or an entity. Tokens apply in array order to the already rewritten
        /// string, so later tokens also see the span markup added by earlier ones.
        /// </summary>
        internal string getHighlightedBodyForWildCardSearch(string p_CompleteString, HighlightTokens[] f_HighlightTokensArray)
        {
            List<string> objList = new List<string>();


            string not_Match_With_Html_Tags = @"(?<!<[^>]*)";
            string not_Match_with_HTML_Special_Chars = @"(?<!&[^;]*)";
            string not_Match_with_less_then_Head_Greater_then = @"(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";

            string Sb = p_CompleteString;
            foreach (HighlightTokens compressedStrings in f_HighlightTokensArray)
            {
                try
                {
                    // If a token's pattern is bad, the error is swallowed and Sb keeps its
                    // previous value.
                    Sb = Regex.Replace(Sb, compressedStrings.value + not_Match_With_Html_Tags + not_Match_with_HTML_Special_Chars + not_Match_with_less_then_Head_Greater_then, new MatchEvaluator(mg), RegexOptions.IgnoreCase);
                }
                catch (Exception ex)
                {

                }
            }
            return Sb;
        }

        /// <summary>
        /// Wraps a match in a span of the highlight colour.
        /// </summary>
        private string mg(Match match)
        {
            // The colour is read on every call and turned into HTML form by
            // ColorTranslator.ToHtml, which gives a colour name or a #RRGGBB value. The attribute
            // value is not quoted.
            return "<span style=background-color:" + ColorTranslator.ToHtml(MessageClass.m_textHighlightColor) + ">" + match.Value + "</span>";
        }

        /// <summary>
        /// Wraps a match in a span of the colour it is given.
        /// </summary>
        private class c
        {
            /// <summary>
            /// Must be set before ch is used; it goes into the style attribute as it stands.
            /// </summary>
            internal string highlightColor;

            /// <summary>
            /// Used as a MatchEvaluator so Regex.Replace wraps each match. Its colour is fixed for
            /// each instance, whereas mg reads the colour on every call.
            /// </summary>
            internal string ch(Match match)
            {
                return "<span style=background-color:" + highlightColor + ">" + match.Value + "</span>";
            }
        }

        /// <summary>
        /// Reports the first and last characters of the trimmed value when they are not letters or
        /// digits, and null otherwise. Example: '(tax)' gives '(' and ')'; 'tax.' gives null and
        /// '.'. A single-character value is tested as both ends. For whitespace-only input,
        /// indexing the empty trimmed string throws; the error is logged and both outputs stay
        /// null.
        /// </summary>
        private void GetStartCharacterOrEndCharacterIfItisSecialChar(string MatchedValue, out string StartChar, out string EndChar)
        {
            StartChar = null;
            EndChar = null;
            try
            {
                if (!string.IsNullOrEmpty(MatchedValue))
                {
                    MatchedValue = MatchedValue.Trim();
                    bool isStartCharacterLetterOrDigit = char.IsLetterOrDigit(MatchedValue[0]);
                    if (!isStartCharacterLetterOrDigit)
                    {

                        StartChar = MatchedValue[0].ToString();
                    }
                    bool isEndCharacterLetterOrDigit = char.IsLetterOrDigit(MatchedValue[MatchedValue.Length - 1]);
                    if (!isEndCharacterLetterOrDigit)
                    {
                        EndChar = MatchedValue[MatchedValue.Length - 1].ToString();
                    }

                }


            }
            catch (Exception Ex)
            {
                SearchUserControl.LogError("BusinessLogic", "GetStartCharacterOrEndCharacterIfItisSecialChar", Ex);
            }
        }

        /// <summary>
        /// Turns a wildcard into one alternation of seventeen groups, each wrapping the converted
        /// value in different boundary text. Other regex metacharacters in the input are not
        /// escaped. Null or empty input returns null.
        /// </summary>
        private string GetRegularExpressionPatternForWildCardString(string WildCardPattern)
        {
            string patternToReturn = null;
            bool NeedModifiedPattern = false;

            try
            {
                if (!string.IsNullOrEmpty(WildCardPattern))
                {
                    string Pattern1 = WildCardPattern;
                    // Each alternative repeats the same two replacements. Example: inv*? becomes
                    // inv[a-zA-z0-9]*[a-zA-z0-9], so '*' allows a run of class characters and '?'
                    // requires exactly one.
                    Pattern1 = Pattern1.Replace("*", "[a-zA-z0-9]*");
                    Pattern1 = Pattern1.Replace("?", "[a-zA-z0-9]");
                    // The seventeen alternatives combine left boundaries (a whitespace, comma or
                    // semicolon character, &nbsp;, start of text, or '>') with right boundaries
                    // (the same set, end of text, or a following '<'). The boundary characters
                    // become part of the match.
                    Pattern1 = "(" + @"[\s , ;]" + Pattern1 + @"[\s , ;])";

                    string Pattern2 = WildCardPattern;
                    Pattern2 = Pattern2.Replace("*", "[a-zA-z0-9]*");
                    Pattern2 = Pattern2.Replace("?", "[a-zA-z0-9]");
                    Pattern2 = "(" + @"&nbsp;" + Pattern2 + @"&nbsp;)";

                    string Pattern3 = WildCardPattern;
                    Pattern3 = Pattern3.Replace("*", "[a-zA-z0-9]*");
                    Pattern3 = Pattern3.Replace("?", "[a-zA-z0-9]");
                    Pattern3 = "(" + @"^" + Pattern3 + @"[\s , ;])";

                    string Pattern4 = WildCardPattern;
                    Pattern4 = Pattern4.Replace("*", "[a-zA-z0-9]*");
                    Pattern4 = Pattern4.Replace("?", "[a-zA-z0-9]");
                    Pattern4 = "(" + @"^" + Pattern4 + @"&nbsp;)";

                    string Pattern5 = WildCardPattern;
                    Pattern5 = Pattern5.Replace("*", "[a-zA-z0-9]*");
                    Pattern5 = Pattern5.Replace("?", "[a-zA-z0-9]");
                    // '[\s , ;]*<' allows any run of separators before a following tag opening.
                    Pattern5 = "(" + @"^" + Pattern5 + @"[\s , ;]*<)";

                    string Pattern6 = WildCardPattern;
                    Pattern6 = Pattern6.Replace("*", "[a-zA-z0-9]*");
                    Pattern6 = Pattern6.Replace("?", "[a-zA-z0-9]");
                    // In '&nbsp;*' only the semicolon repeats, so this matches &nbsp followed by
                    // zero or more ';' before '<'.
                    Pattern6 = "(" + @"^" + Pattern6 + @"&nbsp;*<)";

                    string Pattern7 = WildCardPattern;
                    Pattern7 = Pattern7.Replace("*", "[a-zA-z0-9]*");
                    Pattern7 = Pattern7.Replace("?", "[a-zA-z0-9]");
                    // Whole-text alternative: the value with nothing around it.
                    Pattern7 = "(" + @"^" + Pattern7 + @"$)";

                    string Pattern8 = WildCardPattern;
                    Pattern8 = Pattern8.Replace("*", "[a-zA-z0-9]*");
                    Pattern8 = Pattern8.Replace("?", "[a-zA-z0-9]");
                    Pattern8 = "(" + @"[\s , ;]" + Pattern8 + @"$)";

                    string Pattern9 = WildCardPattern;
                    Pattern9 = Pattern9.Replace("*", "[a-zA-z0-9]*");
                    Pattern9 = Pattern9.Replace("?", "[a-zA-z0-9]");
                    Pattern9 = "(" + @"&nbsp;" + Pattern9 + @"$)";

                    string Pattern10 = WildCardPattern;
                    Pattern10 = Pattern10.Replace("*", "[a-zA-z0-9]*");
                    Pattern10 = Pattern10.Replace("?", "[a-zA-z0-9]");
                    Pattern10 = "(" + @"[\s , ;]" + Pattern10 + @"[\s , ;]*<)";

                    string Pattern11 = WildCardPattern;
                    Pattern11 = Pattern11.Replace("*", "[a-zA-z0-9]*");
                    Pattern11 = Pattern11.Replace("?", "[a-zA-z0-9]");
                    Pattern11 = "(" + @"&nbsp;" + Pattern11 + @"&nbsp;*<)";

                    string Pattern12 = WildCardPattern;
                    Pattern12 = Pattern12.Replace("*", "[a-zA-z0-9]*");
                    Pattern12 = Pattern12.Replace("?", "[a-zA-z0-9]");
                    Pattern12 = "(" + @">" + Pattern12 + @"[\s , ;])";

                    string Pattern13 = WildCardPattern;
                    Pattern13 = Pattern13.Replace("*", "[a-zA-z0-9]*");
                    Pattern13 = Pattern13.Replace("?", "[a-zA-z0-9]");
                    // This alternative ends with "&nbsp" and no semicolon, unlike the others that
                    // use &nbsp;.
                    Pattern13 = "(" + @">" + Pattern13 + @"&nbsp)";

                    string Pattern14 = WildCardPattern;
                    Pattern14 = Pattern14.Replace("*", "[a-zA-z0-9]*");
                    Pattern14 = Pattern14.Replace("?", "[a-zA-z0-9]");
                    Pattern14 = "(" + @">" + Pattern14 + @"[\s , ;]*<)";

                    string Pattern15 = WildCardPattern;
                    Pattern15 = Pattern15.Replace("*", "[a-zA-z0-9]*");
                    Pattern15 = Pattern15.Replace("?", "[a-zA-z0-9]");
                    Pattern15 = "(" + @">" + Pattern15 + @"&nbsp;*<)";

                    string Pattern16 = WildCardPattern;
                    Pattern16 = Pattern16.Replace("*", "[a-zA-z0-9]*");
                    Pattern16 = Pattern16.Replace("?", "[a-zA-z0-9]");
                    Pattern16 = "(" + @"[\s , ;]" + Pattern16 + @"&nbsp;)";

                    string Pattern17 = WildCardPattern;
                    Pattern17 = Pattern17.Replace("*", "[a-zA-z0-9]*");
                    Pattern17 = Pattern17.Replace("?", "[a-zA-z0-9]");
                    Pattern17 = "(" + @"&nbsp;" + Pattern17 + @"[\s , ;])";

                    // At each position the alternatives are tried from left to right, and the
                    // first that fits wins. A leading separator, &nbsp; or '>' becomes part of the
                    // matched text.
                    patternToReturn = Pattern1 + "|" + Pattern2 + "|" + Pattern3 + "|" + Pattern4 + "|" + Pattern5 + "|"
                        + Pattern6 + "|" + Pattern7 + "|" + Pattern8 + "|" + Pattern9 + "|" + Pattern10 + "|" + Pattern11
                        + "|" + Pattern12 + "|" + Pattern13 + "|" + Pattern14 + "|" + Pattern15 + "|" + Pattern16 + "|" + Pattern17;

                }
            }
            catch (Exception Ex)
            {
                // On failure the error is logged and null is returned.
                SearchUserControl.LogError("BusinessLogic", "GetRegularExpressionPatternForWildCardString", Ex);
            }

            return patternToReturn;
        }

        /// <summary>
        /// Escapes the wildcard so other characters match literally, then turns the escaped \* into
        /// a run of class characters and \? into one optional class character. Example: a.b*
        /// becomes a\.b[a-zA-z0-9]*. Null or empty input is returned unchanged. Unlike
        /// GetRegularExpressionPatternForWildCardString, '?' here may match nothing and no
        /// boundaries are added.
        /// </summary>
        public string WildcardToRegex(string pattern)
        {
            if (!string.IsNullOrEmpty(pattern))
            {
                return Regex.Escape(pattern).Replace(@"\*", "[a-zA-z0-9]*").Replace(@"\?", "[a-zA-z0-9]?");
            }
            return pattern;
        }

        /// <summary>
        /// Returns the HTML with tokens wrapped in highlight spans, applying tokens in array order
        /// to the growing result. None, Contains and REGEX templates highlight every match.
        /// StartsWith uses the first match and EndsWith the last, each only after
        /// CheckIfMatchIsValid confirms it. Null or empty text is returned unchanged. A null token
        /// array is caught and logged by the outer handler.
        /// </summary>
        internal string FindAndHighlightTokens(string p_CompleteString, HighlightTokens[] f_HighlightTokensArray)
        {
            List<string> objList = new List<string>();
            string Sb = p_CompleteString;
            string regexExpression = null;
            string not_Match_With_Html_Tags = null;
            string not_Match_with_HTML_Special_Chars = null;
            string not_Match_with_less_then_Head_Greater_then = null;
            string matchedWord = null;
            int matchindex = -1;
            int matchLength = -1;

            try
            {
                if (!string.IsNullOrEmpty(p_CompleteString))
                {
                    foreach (HighlightTokens value in f_HighlightTokensArray)
                    {
                        try
                        {

                            // Tokens with no template, with Contains or with a REGEX pattern highlight
                            // every match. StartsWith and EndsWith highlight at most one match each.
                            if (value.objRegexTemplate == RegularExpressionTemplate.None || value.objRegexTemplate == RegularExpressionTemplate.Contains || value.objRegexTemplate == RegularExpressionTemplate.REGEX)
                            {
                                if (
                                    value.objSearchMode == SearchMode.Default
                                    && ExactQuotedSearch.TryCreate(value.value, out var query)
                                    && query != null && query.Matcher != null)
                                {
                                    // A fresh evaluator carries the colour for this token. Replace
                                    // wraps every exact match in one pass, and continue skips the
                                    // general route.
                                    c highlighter = new c();
                                    highlighter.highlightColor = ColorTranslator.ToHtml(MessageClass.m_textHighlightColor);
                                    Sb = query.Matcher.Replace(Sb, new MatchEvaluator(highlighter.ch));
                                    continue;
                                }

                                not_Match_With_Html_Tags = @"(?<!<[^>]*)";
                                not_Match_with_HTML_Special_Chars = @"(?<!&[^;]*)";
                                not_Match_with_less_then_Head_Greater_then = @"(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";
                                // Matches are taken on Sb as it stands, including spans added for
                                // earlier tokens. Outer backslashes and then double quotes are
                                // trimmed from the value first.
                                MatchCollection mcollection = Regex.Matches(Sb,
                                    value.value.Trim('\\').Trim('"'),
                                    RegexOptions.IgnoreCase);

                                foreach (Match m in mcollection)
                                {
                                    try
                                    {
                                        matchedWord = m.Value;
                                        matchedWord = matchedWord.Replace("''", "'");
                                        // Tag text caught inside the match is removed, so a match
                                        // that spans markup is reduced to its visible words before
                                        // the search below.
                                        matchedWord = RemoveUnwantedStringFromMatchedString(matchedWord);
                                        matchedWord = matchedWord.Replace("</a>", " ");//For EWS Case in which the </a> is replaced with " " and try to find matched word is match by making <a> selected with this replacement
                                        // Each backslash is doubled before the plain string search
                                        // below.
                                        matchedWord = matchedWord.Replace(@"\", @"\\");
                                        matchedWord = matchedWord.Trim();
                                        string replacementText = "<span style=background-color:" + ColorTranslator.ToHtml(MessageClass.m_textHighlightColor) + ">" + matchedWord + "</span>";
                                        // String.Replace is literal and case-sensitive. It
                                        // replaces every occurrence of the cleaned word in Sb, not
                                        // only the one at this match's index.
                                        Sb = Sb.Replace(matchedWord, replacementText);
                                        matchedWord = null;
                                    }
                                    catch (Exception Ex)
                                    {
                                        SearchUserControl.LogError("BusinessLogic", "FindAndHighlightTokens", Ex);
                                    }
                                }
                            }
                            else
                            {
                                not_Match_With_Html_Tags = @"(?<!<[^>]*)";
                                not_Match_with_HTML_Special_Chars = @"(?<!&[^;]*)";
                                not_Match_with_less_then_Head_Greater_then = @"(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";

                                bool searchWordFound = false;

                                if (value.objRegexTemplate == RegularExpressionTemplate.StartsWith)
                                {
                                    // '[^\w]*' lets the match include leading non-word characters.
                                    // The lookbehinds placed before it reject a start inside an
                                    // open tag or entity.
                                    regexExpression = @"[^\w]*" + value.value.Trim('\\').Trim('"');
                                    Match m = Regex.Match(Sb, not_Match_With_Html_Tags
                                        + not_Match_with_HTML_Special_Chars
                                        + not_Match_with_less_then_Head_Greater_then
                                        + regexExpression, RegexOptions.IgnoreCase);
                                    if (m != null && m.Success == true)
                                    {
                                        // If the first match fails the start check, the method
                                        // returns at once and later tokens in the array are not
                                        // applied.
                                        bool MatchIsValid = CheckIfMatchIsValid(Sb, value.value.Trim('\\').Trim('"'), m.Index, m.Length, value.objRegexTemplate);
                                        if (!MatchIsValid)
                                        {
                                            return Sb;
                                        }

                                        matchedWord = m.Value;
                                        matchindex = m.Index;
                                        matchLength = m.Length;
                                        searchWordFound = true;
                                    }
                                }
                                else if (value.objRegexTemplate == RegularExpressionTemplate.EndsWith)
                                {
                                    regexExpression = @"[^\w]*" + value.value.Trim('\\').Trim('"');
                                    MatchCollection m = Regex.Matches(Sb, not_Match_With_Html_Tags
                                        + not_Match_with_HTML_Special_Chars
                                        + not_Match_with_less_then_Head_Greater_then
                                        + regexExpression, RegexOptions.IgnoreCase);
                                    if (m != null && m.Count > 0)
                                    {
                                        // The last match is the candidate for EndsWith, since the
                                        // token has to end the visible text.
                                        Match lastMatch = m[m.Count - 1];
                                        bool MatchIsValid = CheckIfMatchIsValid(Sb, value.value.Trim('\\').Trim('"'), lastMatch.Index, lastMatch.Length, value.objRegexTemplate);
                                        if (!MatchIsValid)
                                        {
                                            return Sb;
                                        }

                                        matchedWord = lastMatch.Value;
                                        matchindex = lastMatch.Index;
                                        matchLength = lastMatch.Length;
                                        searchWordFound = true;
                                    }
                                }
                                // A single '&' evaluates both sides; with two plain bools the
                                // result is the same as with '&&'.
                                if (!string.IsNullOrEmpty(matchedWord) & searchWordFound)
                                {
                                    matchedWord = matchedWord.Replace("''", "'");
                                    matchedWord = RemoveUnwantedStringFromMatchedString(matchedWord);
                                    matchedWord = matchedWord.Replace("</a>", " ");//For EWS Case in which the </a> is replaced with " " and try to find matched word is match by making <a> selected with this replacement
                                    matchedWord = matchedWord.Replace(@"\", @"\\");
                                    matchedWord = matchedWord.Trim();
                                    string replacementText = "<span style=background-color:" +
                                        ColorTranslator.ToHtml(MessageClass.m_textHighlightColor) + ">" + matchedWord + "</span>";
                                    // The chosen match's index and length are passed along with
                                    // the cleaned word and its span text.
                                    Sb = ReplaceOneOccurance(Sb, matchedWord, replacementText, matchindex, matchLength);
                                    matchedWord = null;
                                }
                            }
                        }
                        catch (Exception Ex)
                        {
                            SearchUserControl.LogError("BusinessLogic", "FindAndHighlightTokens", Ex);
                        }
                    }
                }

            }
            catch (Exception Ex)
            {
                SearchUserControl.LogError("BusinessLogic", "FindAndHighlightTokens", Ex);
            }
            finally
            {
                // Clearing these locals does not touch Sb, which is returned after the finally
                // block.
                objList = null;
                p_CompleteString = null;
                f_HighlightTokensArray = null;
                regexExpression = null;
                not_Match_With_Html_Tags = null;
                not_Match_with_HTML_Special_Chars = null;
                not_Match_with_less_then_Head_Greater_then = null;
                matchedWord = null;
            }
            return Sb;
        }

        /// <summary>
        /// Removes the title element of an HTML string and reports a count through
        /// NumberOfCharsRemoved, which stays -1 when nothing is removed. With no '&lt;body' tag, it
        /// acts only when '&lt;head' exists. With a body tag, the title must start before
        /// '&lt;/head&gt;'. Tag searches are case-sensitive, so '&lt;TITLE&gt;' is not found.
        /// Exceptions are logged and the text is returned as it was when the error occurred.
        /// </summary>
        private string ReplaceTitleTagWithBlank(string HtmlBody, out int NumberOfCharsRemoved)
        {
            string methodName = "ReplaceTitleTagWithBlank";
            string htmlBodyToReturn = HtmlBody;
            string TitleStartTag = "<title>";
            string TitleEndTag = "</title>";
            string BodyTag = "<body";
            string HeadTag = "<head";
            string HeadEndTag = "</head>";
            NumberOfCharsRemoved = -1;
            try
            {
                if (!string.IsNullOrEmpty(htmlBodyToReturn))
                {
                    int BodyTagIndex = -1;
                    int TitleIndex;
                    int HeadIndex;
                    int HeadEndIndex;
                    int TitleEndIndex;

                    // Contains is checked before IndexOf, so BodyTagIndex stays -1 when there is
                    // no body tag, and that selects the head-only branch.
                    if (htmlBodyToReturn.Contains(BodyTag))
                    {
                        BodyTagIndex = htmlBodyToReturn.IndexOf(BodyTag);
                    }

                    if (BodyTagIndex == -1)
                    {
                        if (htmlBodyToReturn.Contains("<head"))
                        {
                            TitleIndex = htmlBodyToReturn.IndexOf(TitleStartTag);
                            TitleEndIndex = htmlBodyToReturn.IndexOf(TitleEndTag);

                            if (TitleIndex != -1)
                            {
                                // The removed piece is a Substring that starts at TitleIndex, with
                                // a length of TitleEndIndex plus the end tag's length.
                                // string.Replace deletes every copy of that piece, and a length
                                // past the end of the string throws into the catch.
                                htmlBodyToReturn = htmlBodyToReturn.Replace(htmlBodyToReturn.Substring(TitleIndex, TitleEndIndex + TitleEndTag.Length), "");
                                NumberOfCharsRemoved = TitleIndex + TitleEndIndex + TitleEndTag.Length + 1;
                            }
                        }
                    }
                    else
                    {
                        int BodyStartIndex = htmlBodyToReturn.IndexOf(BodyTag);
                        HeadIndex = -1;
                        HeadEndIndex = -1;
                        if (htmlBodyToReturn.Contains(HeadTag))
                        {
                            HeadIndex = htmlBodyToReturn.IndexOf(HeadTag);
                            HeadEndIndex = htmlBodyToReturn.IndexOf(HeadEndTag);

                            if (HeadIndex != -1)
                            {
                                int titleStart = -1;
                                int titleEnd = -1;
                                titleStart = htmlBodyToReturn.IndexOf(TitleStartTag);
                                titleEnd = htmlBodyToReturn.IndexOf(TitleEndTag);
                                if (titleStart != -1)
                                {
                                    // A title that starts after '</head>' is left in place.
                                    // Without '</head>', HeadEndIndex is -1 and no title is
                                    // removed.
                                    if (titleStart < HeadEndIndex)
                                    {
                                        htmlBodyToReturn = htmlBodyToReturn.Replace(htmlBodyToReturn.Substring(titleStart, titleEnd + TitleEndTag.Length), "");
                                        NumberOfCharsRemoved = titleStart + titleEnd + TitleEndTag.Length + 1;
                                    }
                                }
                            }
                        }
                    }


                }
            }
            catch (Exception Ex)
            {
                SearchUserControl.LogError("BusinessLogic", methodName, Ex);
            }
            return htmlBodyToReturn;
        }

        /// <summary>
        /// Deletes tag-like text from a matched string, then trims it. While a '&lt;' remains, it
        /// removes the Substring from the first '&lt;' with a length of the first '&gt;' index plus
        /// one, or everything from '&lt;' on when no '&gt;' exists. string.Replace drops every copy
        /// of that piece. Example: '&lt;b&gt;tax' has '&lt;' at 0 and '&gt;' at 2, so '&lt;b&gt;'
        /// goes and 'tax' remains. Errors are logged and the current string is returned.
        /// </summary>
        private string RemoveUnwantedStringFromMatchedString(string MatchedString)
        {
            string methodName = "RemoveUnwantedStringFromMatchedString";
            try
            {
                if (!string.IsNullOrEmpty(MatchedString))
                {
                    // Each pass removes at least one '<', so the loop ends. A '>' left with no '<'
                    // ends it through the break.
                    while (MatchedString.Contains("<") || MatchedString.Contains(">"))
                    {
                        if (MatchedString.Contains("<"))
                        {
                            if (MatchedString.Contains(">"))
                            {
                                MatchedString = MatchedString.Replace(MatchedString.Substring(MatchedString.IndexOf("<"), MatchedString.IndexOf(">") + 1), "");
                            }
                            else
                            {
                                MatchedString = MatchedString.Replace(MatchedString.Substring(MatchedString.IndexOf("<")), "");
                            }
                            continue;
                        }
                        break;
                    }

                }
                if (!string.IsNullOrEmpty(MatchedString))
                {
                    MatchedString = MatchedString.Trim();
                }
            }
            catch (Exception Ex)
            {
                SearchUserControl.LogError("BusinessLogic", methodName, Ex);
            }
            finally
            {
                methodName = null;
            }
            return MatchedString;
        }

        /// <summary>
        /// Sends the match to the start check or the end check by template; any other template
        /// yields false.
        /// </summary>
        private bool CheckIfMatchIsValid(string OriginalText, string SearchToken, int TokenStartIndex, int Length, RegularExpressionTemplate p_Template)
        {
            bool isValid = false;
            if (p_Template == RegularExpressionTemplate.StartsWith)
            {
                isValid = CheckIfStringStartWithSearchToken(OriginalText, SearchToken, TokenStartIndex, Length);
            }
            else if (p_Template == RegularExpressionTemplate.EndsWith)
            {
                isValid = CheckIfStringEndsWithSearchToken(OriginalText, SearchToken, TokenStartIndex, Length);
            }
            OriginalText = null;
            SearchToken = null;
            return isValid;
        }

        /// <summary>
        /// Confirms a StartsWith match. It takes the text up to the end of the match, drops CRLF
        /// pairs and named entities, then repeatedly removes tag text and leading whitespace.
        /// Finally it tests the rest against the StartsWith pattern. It returns false for empty
        /// text, when nothing visible remains, or on an exception, which is logged.
        /// </summary>
        private bool CheckIfStringStartWithSearchToken(string OriginalText, string SearchToken, int TokenStartIndex, int Length)
        {
            string methodName = "CheckIfStringStartWithSearchToken";
            string TextToCheck = null;
            string tagStartChar = "<";
            string tagEndChar = ">";

            bool isValid = false;
            string regexToCheckSearchToken = null;
            string not_Match_with_HTML_Special_Chars = @"&[A-za-zA-Z]+;";
            try
            {
                int startTagIndex = -1;
                int endTagIndex = -1;
                if (!string.IsNullOrEmpty(OriginalText))
                {
                    // TokenStartIndex plus Length is the end of the match, so only the text before
                    // and including the match is examined.
                    TextToCheck = OriginalText.Substring(0, TokenStartIndex + Length);
                    TextToCheck = TextToCheck.Replace("\r\n", "");
                    // Named entities such as &nbsp; are removed, but numeric ones like &#160; are
                    // not matched by this pattern.
                    TextToCheck = Regex.Replace(TextToCheck, not_Match_with_HTML_Special_Chars, "");

                    startTagIndex = TextToCheck.IndexOf(tagStartChar);

                    // The loop stops when no '<' or no '>' remains. TrimStart after each removal
                    // keeps whitespace between tags from standing before the token.
                    while (!string.IsNullOrEmpty(TextToCheck) && startTagIndex != -1)
                    {

                        startTagIndex = TextToCheck.IndexOf(tagStartChar);
                        endTagIndex = TextToCheck.IndexOf(tagEndChar);
                        if (startTagIndex != -1 && endTagIndex != -1)
                        {
                            TextToCheck = TextToCheck.Replace(TextToCheck.Substring(startTagIndex, endTagIndex + 1), "");
                            TextToCheck = TextToCheck.TrimStart();
                        }
                        else
                        {
                            break;
                        }
                    }
                    // May be  Text to check is empty because of softhyphens
                    // or unnecessary spaces in the string
                    if (!string.IsNullOrEmpty(TextToCheck))
                    {
                        TextToCheck = TextToCheck.Trim();
                        // The token is turned into a StartsWith pattern and matched
                        // case-insensitively against the cleaned prefix, so any visible text
                        // before the token makes the match invalid.
                        regexToCheckSearchToken = GetReqularExpression(SearchToken, RegularExpressionTemplate.StartsWith);
                        //search string should start with token
                        Match mcollection = Regex.Match(TextToCheck, regexToCheckSearchToken, RegexOptions.IgnoreCase);
                        if (mcollection != null && mcollection.Success == true)
                        {
                            isValid = true;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                SearchUserControl.LogError("BusinessLogic", methodName, Ex);
            }
            finally
            {
                not_Match_with_HTML_Special_Chars = null;
                OriginalText = null;
                SearchToken = null;
                regexToCheckSearchToken = null;
                TextToCheck = null;
                tagStartChar = null;
                tagEndChar = null;
                methodName = null;
            }
            return isValid;
        }

        /// <summary>
        /// Confirms an EndsWith match. It takes the text from the match start to the end of the
        /// string and removes line breaks, all spaces and named entities. It then strips tag text
        /// and tests the rest against the EndsWith pattern. Errors are logged and give false.
        /// </summary>
        private bool CheckIfStringEndsWithSearchToken(string OriginalText, string SearchToken, int TokenStartIndex, int Length)
        {
            string methodName = "CheckIfStringEndsWithSearchToken";
            string TextToCheck = null;
            string tagStartChar = "<";
            string tagEndChar = ">";

            bool isValid = false;
            string regexToCheckSearchToken = null;
            string not_Match_with_HTML_Special_Chars = @"&[A-za-zA-Z]+;";
            try
            {
                int startTagIndex = -1;
                int endTagIndex = -1;
                if (!string.IsNullOrEmpty(OriginalText))
                {
                    TextToCheck = OriginalText.Substring(TokenStartIndex);
                    TextToCheck = TextToCheck.Replace("\r\n", "");
                    TextToCheck = TextToCheck.Replace("\n", "");
                    // All ordinary spaces are removed, not only outer ones, so 'a b' is compared
                    // as 'ab'.
                    TextToCheck = TextToCheck.Replace(" ", "");
                    TextToCheck = Regex.Replace(TextToCheck, not_Match_with_HTML_Special_Chars, "");

                    startTagIndex = TextToCheck.IndexOf(tagStartChar);

                    while (!string.IsNullOrEmpty(TextToCheck) && startTagIndex != -1)
                    {

                        startTagIndex = TextToCheck.IndexOf(tagStartChar);
                        endTagIndex = TextToCheck.IndexOf(tagEndChar);
                        // startTagIndex should exist otherwise it will return sting as given
                        //endTagIndex should also exist otherwise it will return sting as given 
                        if (startTagIndex != -1 && endTagIndex != -1)
                        {
                            // end tag is at the end of the string 
                            // search token ends with html tag
                            if (TextToCheck.Length - 1 == endTagIndex)
                            {
                                // When the string ends in '>', everything from the first '<' on is
                                // cut off. Example: 'tax</p>' becomes 'tax'.
                                TextToCheck = TextToCheck.Replace(TextToCheck.Substring(startTagIndex), "");
                                TextToCheck = TextToCheck.Trim();
                            }
                            //end tag is not at the end of the string 
                            //search token doesnt ends with html tag
                            else
                            {
                                TextToCheck = TextToCheck.Replace(TextToCheck.Substring(startTagIndex, endTagIndex), "");
                                TextToCheck = TextToCheck.Trim();
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(TextToCheck))
                    {
                        TextToCheck = TextToCheck.Trim();
                        // The token is turned into an EndsWith pattern and matched
                        // case-insensitively against what remains after the cleaning, so visible
                        // text after the token makes the match invalid.
                        regexToCheckSearchToken = GetReqularExpression(SearchToken, RegularExpressionTemplate.EndsWith);
                        //search string should end with token
                        Match mcollection = Regex.Match(TextToCheck, regexToCheckSearchToken, RegexOptions.IgnoreCase);
                        if (mcollection != null && mcollection.Success == true)
                        {
                            isValid = true;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                SearchUserControl.LogError("BusinessLogic", methodName, Ex);
            }
            finally
            {
                not_Match_with_HTML_Special_Chars = null;
                OriginalText = null;
                SearchToken = null;
                regexToCheckSearchToken = null;
                TextToCheck = null;
                tagStartChar = null;
                tagEndChar = null;
                methodName = null;
            }
            return isValid;
        }


    }
}
