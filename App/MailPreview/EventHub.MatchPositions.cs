using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing;
using SelriVel.Tools.SearchUI;
using SelriVel.UI.MailPreview;
using System.Runtime.CompilerServices;
namespace App.MailPreview
{
    internal partial class EventHub
    {
        #pragma warning disable

        /// <summary>
        /// Builds a preview as alternating segments: unhighlighted text before a match, the
        /// highlighted match, the next gap, and so on, followed by a trailing unhighlighted
        /// segment. Matches are visited in ascending start order. If an exception occurs, it is
        /// logged and the segments collected so far are returned, so the result may stop partway
        /// through.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Tokens[] GetFirstOccurrence(string p_CompleteString)
        {
            List<Tokens> lstTokens = new List<Tokens>();
            try
            {
                if (string.IsNullOrEmpty(p_CompleteString))
                {
                    // Null or empty input still yields exactly one segment, a single unhighlighted
                    // space, so the caller always has something to render.
                    lstTokens.Add(new Tokens(" ", false, AppSettings.SearchSettings.TokenHighlightingColor));
                    return lstTokens.ToArray();
                }

                 // Counts raw characters of emitted text, measured before CleanTokenText runs, so
                 // removed line breaks still count. It stops the match loop and sizes the trailing
                 // segment.
                 int TotalLengthAdded = 0;

                HighlightTokens[] tokenArray = null;

                tokenArray = getTokenArray("Body", MessagingItemType.MAIL);

                SortedDictionary<int, string> positionDictionary = null;

                // Keys are start indexes in the original string and values are the matched text.
                // SortedDictionary enumerates keys in ascending order, which the consuming loop
                // below depends on.
                positionDictionary = CollectHighlightPositions(p_CompleteString, tokenArray);

                 int CntOfMatchedTokens = 0;              

               
                // Tracks how much of the original string has been cut off the front of
                // textOfHtmlBody. Subtracting it from a dictionary key gives the index in the
                // remaining text. Example: a match at 30 of length 5 leaves 35 removed, so a later
                // match at 50 is found at 15 in the remaining text.
                int numberOfCharsRemoved = 0;
                string textOfHtmlBody = p_CompleteString;
                string textOfMatchedToken = "";

                foreach (KeyValuePair<int, string> entry in positionDictionary)
                {
                    // The check runs before each match, so the last match taken can push the total
                    // past 100. This fixed limit is separate from MaxNumberOfCharsToAddInSnippet,
                    // which only limits the trailing segment.
                    if (TotalLengthAdded > 100)
                    {
                        break;
                    }

                    string textBeforeToken = "";

                    int OldStartIndexCount = Convert.ToInt32(entry.Key) - numberOfCharsRemoved;


                     // When a match starts exactly at the current position, the prefix stays
                     // empty, but an empty unhighlighted segment is still added below.
                     if (OldStartIndexCount > 0)
                         textBeforeToken = textOfHtmlBody.Substring(0, OldStartIndexCount);

                    // Only the text before the first match is shortened. If more than 20
                    // characters come before it, the context is cut back to the nearest earlier
                    // line break or period.
                    if (CntOfMatchedTokens == 0)
                    {
                        if (OldStartIndexCount > 20)
                        {
                            // LastIndexOfAny with a start index searches backward from that index.
                            // The found delimiter itself stays at the front of the prefix. If no
                            // delimiter is found, or it sits at index 0, the whole prefix is kept.
                            int indexOfStarting = textOfHtmlBody.LastIndexOfAny(new char[] { '\n', '\r', '.' }, OldStartIndexCount);
                            if (indexOfStarting > 0)
                                textBeforeToken = textOfHtmlBody.Substring(indexOfStarting, OldStartIndexCount - indexOfStarting);                    
                            
                            // Only trailing newlines and periods are removed. A delimiter kept at
                            // the front of the prefix is left in place.
                            textBeforeToken = textBeforeToken.TrimEnd(new char[] { '\n', '.' });
                        }                        
                    }

                    TotalLengthAdded += textBeforeToken.Length;
                    textBeforeToken = CleanTokenText(textBeforeToken);

                    lstTokens.Add(new Tokens(textBeforeToken, false, AppSettings.SearchSettings.TokenHighlightingColor));

                    // Cuts the prefix off the working text so that the match now starts at index 0
                    // of textOfHtmlBody.
                    numberOfCharsRemoved += OldStartIndexCount;
                    textOfHtmlBody = textOfHtmlBody.Substring(OldStartIndexCount);
                    
                    TotalLengthAdded += entry.Value.ToString().Length;

                    // Takes the same number of characters as the recorded match from the front of
                    // the working text. These are the same characters that AddPosition or
                    // AddAllMatchPositions stored as the value.
                    textOfMatchedToken = textOfHtmlBody.Substring(0, entry.Value.ToString().Length);
                    
                    textOfMatchedToken = CleanTokenText(textOfMatchedToken);                    

                    lstTokens.Add(new Tokens(textOfMatchedToken, true, AppSettings.SearchSettings.TokenHighlightingColor));
                    numberOfCharsRemoved += entry.Value.ToString().Length;
                    textOfHtmlBody = textOfHtmlBody.Substring(entry.Value.ToString().Length);
                    CntOfMatchedTokens++;
                }

                // The text after the last match taken, or the whole string when nothing matched,
                // becomes one unhighlighted segment. It is added only while the running total is
                // below MaxNumberOfCharsToAddInSnippet, and it is cut to the remaining allowance.
                // Example: with a maximum of 200, a total of 150 and 80 characters left, the first
                // 50 characters are used.
                if (!string.IsNullOrEmpty(textOfHtmlBody))
                {
                    if (TotalLengthAdded < AppSettings.SearchSettings.MaxNumberOfCharsToAddInSnippet)
                    {
                        if (textOfHtmlBody.Length > (AppSettings.SearchSettings.MaxNumberOfCharsToAddInSnippet - TotalLengthAdded))
                        {
                            textOfMatchedToken = textOfHtmlBody.Substring(0, (AppSettings.SearchSettings.MaxNumberOfCharsToAddInSnippet - TotalLengthAdded));
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(textOfHtmlBody))
                                textOfMatchedToken = " ";
                            else
                                textOfMatchedToken = textOfHtmlBody;
                        }


                        textOfMatchedToken = CleanTokenText(textOfMatchedToken);

                        lstTokens.Add(new Tokens(textOfMatchedToken, false, AppSettings.SearchSettings.TokenHighlightingColor));
                    }                     
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError("BusinessLogic", "GetFirstOccurrence", exc);
            }
            return lstTokens.ToArray();
        }
        /// <summary>
        /// Deletes newline, carriage return, tab and backspace characters rather than replacing
        /// them with spaces, so two words separated only by a line break end up joined. A null
        /// argument would throw on the first Replace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CleanTokenText(string p_StringToBeModified)
        {
            p_StringToBeModified = p_StringToBeModified.Replace("\n", "");
            p_StringToBeModified = p_StringToBeModified.Replace("\r", "");
            p_StringToBeModified = p_StringToBeModified.Replace("\t", "");
            p_StringToBeModified = p_StringToBeModified.Replace("\b", "");
            return p_StringToBeModified;
            
        }
        /// <summary>
        /// For each token in Wildcard search mode with a StartsWith or EndsWith template, the
        /// pattern comes from GetReqularExpression and only the first match is recorded. Every
        /// other token's value is used directly as a regex and all of its matches are recorded. A
        /// null array gives an empty dictionary. An exception for one token, such as an invalid
        /// pattern, is swallowed, and the remaining tokens are still processed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SortedDictionary<int, string> CollectHighlightPositions(string p_CompleteString, HighlightTokens[] f_HighlightTokensArray)
        {
            SortedDictionary<int, string> positionDictionary = new SortedDictionary<int, string>();
            if (f_HighlightTokensArray != null)
            {
                foreach (HighlightTokens objHighlightTokens in f_HighlightTokensArray)
                {
                    try
                    {
                        string regExp;
                        if (objHighlightTokens.objSearchMode == SearchMode.Wildcard)
                        {
                            if (objHighlightTokens.objRegexTemplate == RegularExpressionTemplate.StartsWith)
                            {
                                regExp = GetReqularExpression(objHighlightTokens.value, objHighlightTokens.objRegexTemplate);
                                AddPosition(p_CompleteString, ref positionDictionary, regExp);
                            }
                            else if (objHighlightTokens.objRegexTemplate == RegularExpressionTemplate.EndsWith)
                            {
                                regExp = GetReqularExpression(objHighlightTokens.value, objHighlightTokens.objRegexTemplate);                                
                                    AddPosition(p_CompleteString, ref positionDictionary, regExp);
                            }
                            else
                            {
                                regExp = objHighlightTokens.value;
                                AddAllMatchPositions(p_CompleteString, ref positionDictionary, regExp);
                            }
                        }
                        else
                        {
                            regExp = objHighlightTokens.value;
                            AddAllMatchPositions(p_CompleteString, ref positionDictionary, regExp);
                        }
                    }
                    catch (Exception )
                    {
                    }

                }
            }
            return positionDictionary;
        }

        /// <summary>
        /// Records only the first case-insensitive match. Dictionary.Add throws when that start
        /// index already exists; the exception is caught and logged, so the entry from the earlier
        /// token is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddPosition(string p_CompleteString, ref SortedDictionary<int, string> positionDictionary, string Expression)
        {
            try
            {
                Match objMatch;
                objMatch = Regex.Match(p_CompleteString, Expression, RegexOptions.IgnoreCase);
                if (objMatch != null && objMatch.Success)
                {
                    // Substring at the match index and length gives the same characters as
                    // objMatch.Value, taken from the input string.
                    positionDictionary.Add(objMatch.Index, p_CompleteString.Substring(objMatch.Index, objMatch.Value.Length));
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError("BusinessLogic", "AddPosition", exc);
            }
        }
        /// <summary>
        /// Records every case-insensitive match. Each Add has its own try, so a duplicate start
        /// index skips only that match, and the entry already stored at that index is kept. The
        /// outer handler logs under the name "AddPosition".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddAllMatchPositions(string p_CompleteString, ref SortedDictionary<int, string> positionDictionary, string Expression)
        {
            try
            {
                MatchCollection reMatches;
                reMatches = Regex.Matches(p_CompleteString, Expression, RegexOptions.IgnoreCase);
                foreach (Match match in reMatches)
                {
                    try
                    {
                        positionDictionary.Add(match.Index, p_CompleteString.Substring(match.Index, match.Value.Length));
                    }
                    catch (Exception)
                    {
                    }  
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError("BusinessLogic", "AddPosition", exc);
            }
        }

        /// <summary>
        /// Works like the all-matches path of CollectHighlightPositions, but every token value is
        /// used as a raw regex whatever its mode or template. All errors are ignored, whether for
        /// one match, one token or the whole call, without logging.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SortedDictionary<int, string> CollectRegexPositions(string p_CompleteString, HighlightTokens[] f_HighlightTokensArray)
        {
            SortedDictionary<int, string> positionDictionary = new SortedDictionary<int, string>();
            try
            {
                if (f_HighlightTokensArray != null)
                {
                    foreach (HighlightTokens objInd in f_HighlightTokensArray)
                    {
                        try
                        {
                            MatchCollection reMatches;
                            reMatches = Regex.Matches(p_CompleteString, objInd.value, RegexOptions.IgnoreCase);

                            foreach (Match match in reMatches)
                            {
                                try
                                {
                                    positionDictionary.Add(match.Index, p_CompleteString.Substring(match.Index, match.Value.Length));
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception )
            {
            }

            return positionDictionary;
        }



        /// <summary>
        /// Removes everything from each '&lt;' through the next '&gt;' in a single pass, using an
        /// inside flag. The output buffer has the input's length because output can only be
        /// shorter. Example: "&lt;b&gt;Hi&lt;/b&gt; there" gives "Hi there". Entities such as
        /// &amp;amp; are not decoded. Any '&gt;' is dropped even outside a tag, and an unclosed
        /// '&lt;' drops the rest of the text. Null or empty input returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetPlainTextFromHtml(string source)
        {
            char[] array = null;
            int arrayIndex = 0;
            bool inside = false;

            string methodName = "GetPlainTextFromHtml";
            try
            {
                if (!string.IsNullOrEmpty(source))
                {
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
            catch (Exception )
            {
            }


            if (array != null)
                return new string(array, 0, arrayIndex);
            else
                return null;
        }
        /// <summary>
        /// Returns the distinct substrings of p_MailHtml found at the positions where any token
        /// matches. A null token array is not guarded and throws out of the method. Errors for one
        /// token or one match are ignored, and that token or match is skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string[] GetMatchedStrings(string p_MailHtml, HighlightTokens[] f_HighlightTokensArray)
        {
            List<string> lstMatchedStrings = new List<string>();
            foreach (HighlightTokens objHighlightTokens in f_HighlightTokensArray)
            {
                try
                {
                    string mailText = "";
                    string regExp = null;

                    // In every search mode except WildCard, matching runs against the text
                    // returned by removeSpecialChars_forStandardAnalyzer. The token is also
                    // stripped of leading and trailing backslashes and then double quotes, so
                    // "report" in quotes becomes report.
                    if (!(AppSettings.SearchSettings.SearchMode == global::PrinoVex.ISearch.ISearch.SearchMode.WildCard))
                    {
                        mailText = removeSpecialChars_forStandardAnalyzer(p_MailHtml);
                        regExp = objHighlightTokens.value.Trim('\\').Trim('"');                       
                    }
                    else
                    {
                        mailText = p_MailHtml;
                        regExp = objHighlightTokens.value;
                    }
                    
                    string strRegExp_NotFollowedby = "(?<!<[^>]*)";
                    string strRegExp_NotFollowedByForSpecialHTMLChars = "(?<!&[^;]*)";
                    string strRegExp_NotFollowedByForHEADTag = "(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";

                    MatchCollection reMatches;
                    // Match indexes come from mailText but are applied to p_MailHtml below.
                    reMatches = Regex.Matches(mailText, regExp, RegexOptions.IgnoreCase);
                    foreach (Match match in reMatches)
                    {
                        try
                        {
                            string strMatched = null;                            
                            if (!(AppSettings.SearchSettings.SearchMode == global::PrinoVex.ISearch.ISearch.SearchMode.WildCard))
                            {
                                // The length taken is the length of the trimmed token, not of the
                                // regex match. Example: the token report (6 characters) matched at
                                // index 40 yields p_MailHtml.Substring(40, 6). A slice that runs
                                // past the end throws, and that match is skipped.
                                strMatched = p_MailHtml.Substring(match.Index, objHighlightTokens.value.Trim('\\').Trim('"').ToString().Length);
                            }
                            else
                            {
                                strMatched = p_MailHtml.Substring(match.Index, objHighlightTokens.value.ToString().Length);
                            }

                            // List.Contains compares exactly, so variants that differ only in case
                            // are all kept, even though matching ignores case.
                            if (!lstMatchedStrings.Contains(strMatched))
                                lstMatchedStrings.Add(strMatched);
                            strMatched = null;
                        }
                        catch (Exception )
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }

            }

            return lstMatchedStrings.ToArray();
        }

        /// <summary>
        /// Applies each token in order to the text already changed by earlier tokens, so later
        /// tokens can match markup added by HighlightMatch. An exception for one token leaves the
        /// text as it was before that token. A null token array throws because the loop is outside
        /// the try.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string ReplaceHighlightMatches(string p_CompleteString, HighlightTokens[] f_HighlightTokensArray)
        {
            // The first lookbehind fails when an unclosed '<' comes before the position, meaning
            // inside a tag. The second fails inside an entity that has an '&' but no ';' yet. They
            // are appended after the token pattern, so they test the position where the match
            // ends.
            string strRegExp_NotFollowedby = "(?<!<[^>]*)";
            string strRegExp_NotFollowedByForSpecialHTMLChars = "(?<!&[^;]*)";
            string strRegExp_NotFollowedByForHEADTag = "(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";
            string CompleteText = p_CompleteString;

            foreach (HighlightTokens objHighlightTokens in f_HighlightTokensArray)
            {
                try
                {
                    CompleteText = Regex.Replace(CompleteText, objHighlightTokens.value + strRegExp_NotFollowedby + strRegExp_NotFollowedByForSpecialHTMLChars + strRegExp_NotFollowedByForHEADTag, new MatchEvaluator(HighlightMatch), RegexOptions.IgnoreCase);
                }
                catch (Exception)
                {
                }
            }

            return CompleteText;
        }

        /// <summary>
        /// Trims the value, then returns its first character in StartChar and its last in EndChar,
        /// each only when it is not a letter or digit; otherwise null. Example: "#tag!" gives "#"
        /// and "!"; a single "#" gives "#" for both. Whitespace-only input is empty after Trim, so
        /// indexing throws, the error is logged, and both outputs stay null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetStartCharacterOrEndCharacterIfItisSecialChar(string MatchedValue, out string StartChar, out string EndChar)
        {
            StartChar = null;
            EndChar = null;

            try
            {
                if (!string.IsNullOrEmpty(MatchedValue))
                {
                    MatchedValue = MatchedValue.Trim();

                    bool blnIsStartLetterOrDigit = char.IsLetterOrDigit(MatchedValue[0]);
                    if (!blnIsStartLetterOrDigit)
                    {
                        StartChar = MatchedValue[0].ToString();
                    }

                    bool blnIsEndLetterOrDigit = char.IsLetterOrDigit(MatchedValue[MatchedValue.Length - 1]);
                    if (!blnIsEndLetterOrDigit)
                    {
                        EndChar = MatchedValue[MatchedValue.Length - 1].ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError("BusinessLogic", "GetStartCharacterOrEndCharacterIfItisSecialChar", exc);
            }
        }

        /// <summary>
        /// Turns '*' into a repeated character class and '?' into exactly one character of that
        /// class; other regex characters in the term are not escaped. Example: rep* becomes
        /// rep[a-zA-z0-9]*. Null or empty input returns null, which is also returned if an error is
        /// logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetRegularExpressionPatternForWildCardString(string WildCardPattern)
        {
            string strRegularExpression = null;

            try
            {
                if (!string.IsNullOrEmpty(WildCardPattern))
                {
                    string strPattern = WildCardPattern.Replace("*", "[a-zA-z0-9]*").Replace("?", "[a-zA-z0-9]");

                    // Each alternative requires the term to be bounded on both sides by
                    // whitespace, comma, semicolon, &nbsp;, a tag edge or the string start or end.
                    // This way the wildcard matches whole words only.
                    string[] arrAlternatives = new string[]
                    {
                        "([\\s , ;]" + strPattern + "[\\s , ;])",
                        "(&nbsp;" + strPattern + "&nbsp;)",
                        "(^" + strPattern + "[\\s , ;])",
                        "(^" + strPattern + "&nbsp;)",
                        "(^" + strPattern + "[\\s , ;]*<)",
                        "(^" + strPattern + "&nbsp;*<)",
                        "(^" + strPattern + "$)",
                        "([\\s , ;]" + strPattern + "$)",
                        "(&nbsp;" + strPattern + "$)",
                        "([\\s , ;]" + strPattern + "[\\s , ;]*<)",
                        "(&nbsp;" + strPattern + "&nbsp;*<)",
                        "(>" + strPattern + "[\\s , ;])",
                        "(>" + strPattern + "&nbsp)",
                        "(>" + strPattern + "[\\s , ;]*<)",
                        "(>" + strPattern + "&nbsp;*<)",
                        "([\\s , ;]" + strPattern + "&nbsp;)",
                        "(&nbsp;" + strPattern + "[\\s , ;])"
                    };

                    // All the bounded forms are joined into one alternation. The bounding
                    // characters, such as a space, comma, &nbsp; or '>', are part of the matched
                    // text, not just tested.
                    strRegularExpression = string.Join("|", arrAlternatives);
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError("BusinessLogic", "GetRegularExpressionPatternForWildCardString", exc);
            }

            return strRegularExpression;
        }

        /// <summary>
        /// Escapes first so every other regex metacharacter is taken literally, then turns the
        /// escaped \* and \? back into wildcard classes. Unlike
        /// GetRegularExpressionPatternForWildCardString, '?' here matches zero or one character.
        /// Example: a.b* becomes a\.b[a-zA-z0-9]*.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string EscapeWildCardPattern(string WildCardPattern)
        {
            if (!string.IsNullOrEmpty(WildCardPattern))
                return Regex.Escape(WildCardPattern).Replace("\\*", "[a-zA-z0-9]*").Replace("\\?", "[a-zA-z0-9]?");
            else
                return WildCardPattern;
        }

        /// <summary>
        /// Wraps matches in span elements with a background color. For EndWithOrStartWith and
        /// Wildcard_EndsWith_StartsWith tokens, every match is highlighted by text replacement. For
        /// StartsWith and EndsWith tokens, a single match (the first for StartsWith, the last for
        /// EndsWith) is checked and then highlighted. Tokens with any other template are ignored.
        /// Null or empty input is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal string FindAndHighlightTokens(string p_CompleteString, HighlightTokens[] f_HighlightTokensArray)
        {
            List<string> lstMatchedStrings = new List<string>();
            string CompleteText = p_CompleteString;
            string Key = null;
            string strRegExp_NotFollowedby = null;
            string strRegExp_NotFollowedByForSpecialHTMLChars = null;      
            string strRegExp_NotFollowedByForHEADTag = null;
            string strSrcPattern = null;
            string strReplacePattern = null;

            int OccuranceStartIdx = -1;
            int OccuranceLen = -1;

            try
            {
                if (!string.IsNullOrEmpty(p_CompleteString))
                {
                    foreach (HighlightTokens objHighlightTokens in f_HighlightTokensArray)
                    {
                        try
                        {
                            if (objHighlightTokens.objRegexTemplate == RegularExpressionTemplate.EndWithOrStartWith || objHighlightTokens.objRegexTemplate == RegularExpressionTemplate.Wildcard_EndsWith_StartsWith)
                            {
                                strRegExp_NotFollowedby = "(?<!<[^>]*)";
                                strRegExp_NotFollowedByForSpecialHTMLChars = "(?<!&[^;]*)";                              
                                strRegExp_NotFollowedByForHEADTag = "(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";
                               
                                MatchCollection reMatches;
                                // The matches are collected once, from the text as it was before
                                // this token's replacements. Each replacement then works on the
                                // updated text by value, not by index.
                                reMatches = Regex.Matches(CompleteText, objHighlightTokens.value.Trim('\\').Trim('"'), RegexOptions.IgnoreCase);

                                foreach (Match match in reMatches)
                                {
                                    try
                                    {
                                        strSrcPattern = match.Value;

                                        // Cleans the match before it is used as a search string:
                                        // doubled apostrophes become one, tag fragments are
                                        // removed by RemoveUnwantedStringFromMatchedString,
                                        // backslashes are doubled, and outer whitespace is
                                        // trimmed.
                                        strSrcPattern = strSrcPattern.Replace("''", "'");

                                        strSrcPattern = RemoveUnwantedStringFromMatchedString(strSrcPattern);

                                        strSrcPattern = strSrcPattern.Replace("</a>", " ");

                                        strSrcPattern = strSrcPattern.Replace("\\", "\\\\");

                                        strSrcPattern = strSrcPattern.Trim();

                                        // ColorTranslator.ToHtml turns the configured color into
                                        // an HTML color string, which is placed unquoted in the
                                        // style attribute.
                                        strReplacePattern = "<span style=background-color:" + ColorTranslator.ToHtml(AppSettings.SearchSettings.TokenHighlightingColor) + ">" + strSrcPattern + "</span>";
                                        // string.Replace replaces every ordinal, case-sensitive
                                        // occurrence of the cleaned text anywhere in the current
                                        // text, not just the position that matched.
                                        CompleteText = CompleteText.Replace(strSrcPattern, strReplacePattern);
                                        strSrcPattern = null;
                                    }
                                    catch (Exception exc)
                                    {
                                        SearchUserControl.LogError("BusinessLogic", "FindAndHighlightTokens", exc);
                                    }
                                }
                            }
                            else
                            {
                                strRegExp_NotFollowedby = "(?<!<[^>]*)";
                                strRegExp_NotFollowedByForSpecialHTMLChars = "(?<!&[^;]*)";
                                strRegExp_NotFollowedByForHEADTag = "(?<!<[Hh][Ee][Aa][Dd]*$[Hh][Ee][Aa][Dd]>*)";

                                bool blnCanHighlight = false;


                                if (objHighlightTokens.objRegexTemplate == RegularExpressionTemplate.StartsWith)
                                {
                                    // "[^\w]*" lets leading non-word characters become part of the
                                    // match. Here the lookbehinds come before Key, so they test
                                    // where the match starts. Example: in "<p>Hello", the
                                    // positions inside "<p" fail the tag lookbehind, so Hello
                                    // matches at index 3.
                                    Key = "[^\\w]*" + objHighlightTokens.value.Trim('\\').Trim('"');
                                    Match objMatch = Regex.Match(CompleteText, strRegExp_NotFollowedby + strRegExp_NotFollowedByForSpecialHTMLChars + strRegExp_NotFollowedByForHEADTag + Key, RegexOptions.IgnoreCase);

                                    if (objMatch != null && objMatch.Success)
                                    {
                                         // The match must also pass a check on the visible text
                                         // around it before it is highlighted.
                                         bool blnCheck = CheckTokenPosition(CompleteText, objHighlightTokens.value.Trim('\\').Trim('"'), objMatch.Index, objMatch.Length, objHighlightTokens.objRegexTemplate);

                                         // A failed check returns at once, so later tokens are not
                                         // processed, while highlights added for earlier tokens
                                         // stay in the text.
                                         if (!blnCheck)
                                         {
                                             //if the matched token is invalid - dont highlight sny token
                                             return CompleteText;
                                         }

                                        //if the token is valid
                                        strSrcPattern = objMatch.Value;
                                        OccuranceStartIdx = objMatch.Index;
                                        OccuranceLen = objMatch.Length;
                                        blnCanHighlight = true;
                                    }
                                }
                                else if (objHighlightTokens.objRegexTemplate == RegularExpressionTemplate.EndsWith)
                                {
                                    Key = "[^\\w]*" + objHighlightTokens.value.Trim('\\').Trim('"');
                                    MatchCollection reMatches = Regex.Matches(CompleteText, strRegExp_NotFollowedby + strRegExp_NotFollowedByForSpecialHTMLChars + strRegExp_NotFollowedByForHEADTag + Key, RegexOptions.IgnoreCase);

                                    if (reMatches != null && reMatches.Count > 0)
                                    {
                                        // EndsWith uses the last match in the text, while
                                        // StartsWith uses the first.
                                        Match objMatch = reMatches[reMatches.Count - 1];

                                        bool blnCheck = CheckTokenPosition(CompleteText, objHighlightTokens.value.Trim('\\').Trim('"'), objMatch.Index, objMatch.Length, objHighlightTokens.objRegexTemplate);

                                        if (!blnCheck)
                                        {
                                            //if the matched token is invalid - dont highlight sny token
                                            return CompleteText;
                                        }

                                        //if the token is valid
                                        strSrcPattern = objMatch.Value;
                                        OccuranceStartIdx = objMatch.Index;
                                        OccuranceLen = objMatch.Length;
                                        blnCanHighlight = true;
                                    }                                    
                                }

                                // blnCanHighlight is set anew for each token, and strSrcPattern is
                                // cleared after each replacement, so an earlier token's match is
                                // never highlighted again here.
                                if (!string.IsNullOrEmpty(strSrcPattern) & blnCanHighlight)
                                {
                                    strSrcPattern = strSrcPattern.Replace("''", "'");

                                    strSrcPattern = RemoveUnwantedStringFromMatchedString(strSrcPattern);

                                    strSrcPattern = strSrcPattern.Replace("</a>", " ");

                                    strSrcPattern = strSrcPattern.Replace("\\", "\\\\");

                                    strSrcPattern = strSrcPattern.Trim();                             

                                    strReplacePattern = "<span style=background-color:" + ColorTranslator.ToHtml(AppSettings.SearchSettings.TokenHighlightingColor) + ">" + strSrcPattern + "</span>";

                                    // Unlike the replace-all branch above, this passes the match
                                    // index and length so that ReplaceOneOccurance can target one
                                    // place.
                                    CompleteText = ReplaceOneOccurance(CompleteText, strSrcPattern, strReplacePattern, OccuranceStartIdx, OccuranceLen);
                                    strSrcPattern = null;
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            SearchUserControl.LogError("BusinessLogic", "FindAndHighlightTokens", exc);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError("BusinessLogic", "FindAndHighlightTokens", exc);
            }
            finally
            {
                lstMatchedStrings = null;
                p_CompleteString = null;
                f_HighlightTokensArray = null;
                Key = null;
                strRegExp_NotFollowedby = null;
                strRegExp_NotFollowedByForSpecialHTMLChars = null;               
                strRegExp_NotFollowedByForHEADTag = null;
                strSrcPattern = null;
                strReplacePattern = null;               
            }
            
            return CompleteText;
        }
        /// <summary>
        /// Removes a lowercase &lt;title&gt; block only when it belongs to the head. Without
        /// "&lt;body", the text must contain "&lt;head". With "&lt;body", the title must start
        /// before "&lt;/head&gt;". All searches are ordinal and case-sensitive.
        /// NumberOfCharsRemoved stays -1 when nothing is removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ReplaceTitleTagWithBlank(string HtmlBody, out int NumberOfCharsRemoved)
        {
            string methodName = "ReplaceTitleTagWithBlank";
            string newHtmlBody = HtmlBody;
            string StartTitleTag = "<title>";
            string EndTitleTag = "</title>";
            string strBodyStartingTag = "<body";
            string strHeadStartingTag = "<head";
            string strHeadEndingTag = "</head>";

            NumberOfCharsRemoved = -1;

            try
            {
                if (!string.IsNullOrEmpty(newHtmlBody))
                {
                    //Checking Title tag is in <Head></Head> or in <body></body>
                    //If it is in <Head></Head> - removing from fetched array
                    //If it is in <Body></Body> - do nothing

                    int indexOfBodyTag = -1;
                    if (newHtmlBody.Contains("<body"))
                    {
                        indexOfBodyTag = newHtmlBody.IndexOf("<body");
                    }
                    if (indexOfBodyTag == -1)
                    {
                        //It has not Body tag
                        if (newHtmlBody.Contains(strHeadStartingTag))
                        {
                            int startIndexOfTitle = newHtmlBody.IndexOf(StartTitleTag);
                            int endIndexOfTitle = newHtmlBody.IndexOf(EndTitleTag);
                            if (startIndexOfTitle != -1)
                            {
                                // The span starts at <title> and its length is the index of
                                // </title> plus 8. Replace removes every occurrence of that span.
                                // If the span would run past the end, Substring throws, the error
                                // is logged, and the input is returned unchanged.
                                newHtmlBody = newHtmlBody.Replace(newHtmlBody.Substring(startIndexOfTitle, endIndexOfTitle + EndTitleTag.Length), "");

                                // Reported as title start plus title end index plus 8 plus 1.
                                NumberOfCharsRemoved = startIndexOfTitle + endIndexOfTitle + EndTitleTag.Length + 1;
                            }
                        }
                    }
                    else
                    {
                        int indexOfBodyStarting = newHtmlBody.IndexOf(strBodyStartingTag);
                        int indexOfHeadStarting = -1;
                        int indexOfHeadEnding = -1;

                        if (newHtmlBody.Contains(strHeadStartingTag))
                        {
                            indexOfHeadStarting = newHtmlBody.IndexOf(strHeadStartingTag);
                            indexOfHeadEnding = newHtmlBody.IndexOf(strHeadEndingTag);

                            if (indexOfHeadStarting != -1)
                            {
                                int startIndexOfTitle = -1;
                                int endIndexOfTitle = -1;

                                startIndexOfTitle = newHtmlBody.IndexOf(StartTitleTag);
                                endIndexOfTitle = newHtmlBody.IndexOf(EndTitleTag);

                                if (startIndexOfTitle != -1)
                                {
                                    if (startIndexOfTitle < indexOfHeadEnding)
                                    {
                                        newHtmlBody = newHtmlBody.Replace(newHtmlBody.Substring(startIndexOfTitle, endIndexOfTitle + EndTitleTag.Length), "");

                                        NumberOfCharsRemoved = startIndexOfTitle + endIndexOfTitle + EndTitleTag.Length + 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError("BusinessLogic", methodName, exc);
            }

            return newHtmlBody;
        }
        /// <summary>
        /// Strips tag fragments from a matched string. Each pass takes the first '&lt;' and the
        /// next '&gt;' after it, and Replace removes every occurrence of that text. A '&lt;' with
        /// no later '&gt;' removes everything from it to the end, and a '&gt;' without a '&lt;' is
        /// deleted. Each pass removes at least one angle bracket, so the loop ends. Example:
        /// "Hel&lt;b&gt;lo&lt;/b&gt;" becomes "Hello".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string RemoveUnwantedStringFromMatchedString(string MatchedString)
        {
            string methodName = "RemoveUnwantedStringFromMatchedString";
            string newMatchedString = MatchedString;

            try
            {
                if (!string.IsNullOrEmpty(newMatchedString))
                {
                    while (newMatchedString.Contains("<") || newMatchedString.Contains(">"))
                    {
                        if (newMatchedString.Contains("<"))
                        {
                            int indexOfStartTag = newMatchedString.IndexOf("<");
                            int indexOfEndTag = newMatchedString.IndexOf(">", indexOfStartTag);
                            if (indexOfEndTag != -1)
                            {
                                newMatchedString = newMatchedString.Replace(newMatchedString.Substring(indexOfStartTag, indexOfEndTag - indexOfStartTag + 1), "");
                            }
                            else
                            {
                                newMatchedString = newMatchedString.Replace(newMatchedString.Substring(indexOfStartTag), "");
                            }
                        }
                        else
                        {
                            newMatchedString = newMatchedString.Replace(">", "");
                        }
                    }
                }
                if (!string.IsNullOrEmpty(newMatchedString))
                {
                    newMatchedString = newMatchedString.Trim();                    
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError("BusinessLogic", methodName, exc);
            }
            finally
            {
                MatchedString = null;
                methodName = null;
            }
            return newMatchedString;    
        }
        /// <summary>
        /// Dispatches by template: StartsWith and EndsWith run their checks, and any other template
        /// returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckTokenPosition(string CompleteSrcString, string SearchToken, int OccuranceStartIdx, int OccuranceLen, RegularExpressionTemplate objRegexTemplate)
        {
            bool blnReturnValue = false;

            if (objRegexTemplate == RegularExpressionTemplate.StartsWith)
            {                
                blnReturnValue = CheckIfStringStartWithSearchToken(CompleteSrcString, SearchToken, OccuranceStartIdx, OccuranceLen);
            }
            else if (objRegexTemplate == RegularExpressionTemplate.EndsWith)
            {                
                blnReturnValue = CheckIfStringEndsWithSearchToken(CompleteSrcString, SearchToken, OccuranceStartIdx, OccuranceLen);
            }

            CompleteSrcString = null;
            SearchToken = null;           
           
            return blnReturnValue;
        }        
        /// <summary>
        /// Takes the text from the start up to the end of the match, removes CRLF pairs, named
        /// entities and leading tags, trims it, and returns true only if the StartsWith pattern
        /// from GetReqularExpression matches what is left. Errors are logged and give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfStringStartWithSearchToken(string OriginalText, string SearchToken, int TokenStartIndex, int Length)
        {
            string methodName = "CheckIfStringStartWithSearchToken";
            string TextToBeChecked = null;
            string HtmlStartTag = "<";
            string HtmlEndTag = ">";
            bool IsMatched = false;
            string regPattern = null;
            string regPatternForHTMLSPchar = @"&[A-za-zA-Z]+;"; 


            try
            {
                //StartIndex of the search token : TokenStartIndex

                int indexOfStartTag = -1;

                int indexOfEndTag = -1;

                if (!string.IsNullOrEmpty(OriginalText))
                {
                    TextToBeChecked = OriginalText.Substring(0, TokenStartIndex + Length);

                    TextToBeChecked = TextToBeChecked.Replace("\r\n", "");

                    // Named entities such as &nbsp; are removed before the check, so they do not
                    // count as visible text in front of the term.
                    TextToBeChecked = Regex.Replace(TextToBeChecked, regPatternForHTMLSPchar, "");

                    indexOfStartTag = TextToBeChecked.IndexOf(HtmlStartTag);
                    
                    // Each pass removes a span that starts at the first '<' and whose length is
                    // the index of the first '>' plus one. When the '<' is at position 0, this is
                    // exactly the leading tag. The loop stops when either bracket is missing.
                    while (!string.IsNullOrEmpty(TextToBeChecked) && indexOfStartTag != -1)
                    {                        
                        indexOfStartTag = TextToBeChecked.IndexOf(HtmlStartTag);
                        indexOfEndTag = TextToBeChecked.IndexOf(HtmlEndTag);
                        
                        if ((indexOfStartTag != -1) && (indexOfEndTag != -1))
                        {
                            TextToBeChecked = TextToBeChecked.Replace(TextToBeChecked.Substring(indexOfStartTag, indexOfEndTag + 1), "");
                            TextToBeChecked = TextToBeChecked.TrimStart();
                        }
                        else
                            break;
                    }

                    if (!string.IsNullOrEmpty(TextToBeChecked))
                    {
                        TextToBeChecked = TextToBeChecked.Trim();

                        regPattern = GetReqularExpression(SearchToken, RegularExpressionTemplate.StartsWith);

                        Match objMatch;
                        objMatch = Regex.Match(TextToBeChecked, regPattern, RegexOptions.IgnoreCase);

                        if (objMatch != null && objMatch.Success)
                        {
                            IsMatched = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError("BusinessLogic", methodName, exc);
            }
            finally
            {
                regPatternForHTMLSPchar = null;


                OriginalText = null;
                SearchToken = null;
                regPattern = null;
                TextToBeChecked = null;
                HtmlStartTag = null;
                HtmlEndTag = null;
                methodName = null;
            }

            return IsMatched;
        }

        /// <summary>
        /// Takes the text from the start of the match to the end, removes line breaks, every space
        /// and named entities, then strips tags, and returns true only if the EndsWith pattern from
        /// GetReqularExpression matches what is left. Errors are logged and give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfStringEndsWithSearchToken(string OriginalText, string SearchToken,int TokenStartIndex, int Length)
        {
            string methodName = "CheckIfStringEndsWithSearchToken";
            string TextToBeChecked = null;
            string HtmlStartTag = "<";
            string HtmlEndTag = ">";
            bool IsMatched = false;
            string regPattern = null;
            string regPatternForHTMLSPchar = @"&[A-za-zA-Z]+;"; 

            try
            {
                //StartIndex of the search token : TokenStartIndex

                int indexOfStartTag = -1;

                int indexOfEndTag = -1;

                if (!string.IsNullOrEmpty(OriginalText))
                {
                    TextToBeChecked = OriginalText.Substring(TokenStartIndex);

                    TextToBeChecked = TextToBeChecked.Replace("\r\n", "");
                    TextToBeChecked = TextToBeChecked.Replace("\n", "");

                    // Spaces are removed before tags are stripped, so the remaining text is
                    // checked with all spaces gone.
                    TextToBeChecked = TextToBeChecked.Replace(" ", "");
                    TextToBeChecked = Regex.Replace(TextToBeChecked, regPatternForHTMLSPchar, ""); 

                    indexOfStartTag = TextToBeChecked.IndexOf(HtmlStartTag);
                    
                    while (!string.IsNullOrEmpty(TextToBeChecked) && indexOfStartTag != -1)
                    {                        
                        indexOfStartTag = TextToBeChecked.IndexOf(HtmlStartTag);
                        indexOfEndTag = TextToBeChecked.IndexOf(HtmlEndTag);

                        if ((indexOfStartTag != -1) && (indexOfEndTag != -1))
                        {
                            // When the first '>' is the last character, everything from the first
                            // '<' to the end is dropped. Otherwise the span removed starts at the
                            // first '<' and its length is the index of that '>'.
                            if (TextToBeChecked.Length - 1 == indexOfEndTag)
                            {
                                TextToBeChecked = TextToBeChecked.Replace(TextToBeChecked.Substring(indexOfStartTag), "");
                                TextToBeChecked = TextToBeChecked.Trim();
                            }
                            else
                            {
                                TextToBeChecked = TextToBeChecked.Replace(TextToBeChecked.Substring(indexOfStartTag, indexOfEndTag), "");
                                TextToBeChecked = TextToBeChecked.Trim();
                            }
                        }
                        else
                            break;
                    }

                    if (!string.IsNullOrEmpty(TextToBeChecked))
                    {
                        TextToBeChecked = TextToBeChecked.Trim();
                        
                        regPattern = GetReqularExpression(SearchToken, RegularExpressionTemplate.EndsWith);

                        Match objMatch;
                        objMatch = Regex.Match(TextToBeChecked, regPattern, RegexOptions.IgnoreCase);

                        if (objMatch != null && objMatch.Success)
                        {
                            IsMatched = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                SearchUserControl.LogError("BusinessLogic", methodName, exc);
            }
            finally
            {
                regPatternForHTMLSPchar = null;

                OriginalText = null;
                SearchToken = null;
                regPattern = null;
                TextToBeChecked = null;
                HtmlStartTag = null;
                HtmlEndTag = null;
                methodName = null;
            }

            return IsMatched;
        }
        #pragma warning restore
    }
}
