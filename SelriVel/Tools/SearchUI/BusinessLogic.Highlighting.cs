/*
 * Builds highlighted preview text for search results, along with the token lists that drive the
 * highlighting. Token sets come from m_highlightingTokensDictionary through GetHighlightTokens,
 * which merges the common NONE tokens into every per-field list. GetHighlightTermsForField and
 * GetAllActiveHighlightTokens then filter and flatten those sets, and every list builder here uses
 * CheckIfTokenAlreadyExists to drop duplicates. Field names go through NormalizeHighlightFieldName
 * and GetHighlightFieldAliases so that spellings such as HTMLBody or DisplayTo reach the same
 * tokens. HighlightTokensForRegEx applies tokens to text as case-insensitive regular expressions.
 * The word splitter and the two character strippers turn query text into terms, keeping quoted
 * phrases together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SelriVel.UI.MailPreview;
using PrinoVex.ISearch;
using System.Drawing;

namespace SelriVel.Tools.SearchUI
{
    partial class BusinessLogic
    {
        /// <summary>
        /// Produces the calendar preview body with search terms highlighted; the search mode picks
        /// the path. The four listed modes take terms from a processed copy of the body. Otherwise,
        /// PreDefined and Advance searches go to the email regex path, and the rest use the Body
        /// tokens directly. On any exception the error is logged and the method returns whatever
        /// msgContent held at that moment. A null body therefore comes back as null when the first
        /// path's Replace throws.
        /// </summary>
        internal string displayHtmlBodyForCalendarPreview(string p_bodyContent)
        {
            string msgContent = "";
            HighlightTokens[] Tokens = null;
            List<string> lstSearchOptionTokens = null;
            try
            {
                msgContent = p_bodyContent;
                List<CompleteSearchResult> resultFromDetails;

                if (MessageClass.m_strSearchMode == PrinoVex.ISearch.ISearch.SearchMode.PURE_STANDARD_ANAYLYZER || MessageClass.m_strSearchMode == ISearch.SearchMode.WILDCARD || MessageClass.m_strSearchMode == ISearch.SearchMode.KQL_QUERY_PARSER || MessageClass.m_strSearchMode == ISearch.SearchMode.COMPLEX_WILDCARD_TEXT)
                {
                    // &nbsp; becomes a space only in the copy used to extract tokens. Highlighting
                    // below is applied to the unmodified body.
                    msgContent = msgContent.Replace("&nbsp;", " ");
                    // The result of cb on the copy, not the original body, is what
                    // ExtractTokensFromHighlightedScript reads.
                    msgContent = cb(msgContent, ISearch.MessagingItemType.APPOINTMENTITEM);
                    lstSearchOptionTokens = ExtractTokensFromHighlightedScript(msgContent);
                   
                  
                    // A null or empty extraction falls back to the Body tokens for
                    // APPOINTMENTITEM, which GetHighlightTokens reads from the CALENDAR entry.
                    // Only each token's value string is kept, so the colors and regex templates of
                    // the fallback tokens play no part on this path.
                    if (lstSearchOptionTokens == null || lstSearchOptionTokens.Count == 0)
                    {
                        if (lstSearchOptionTokens == null)
                            lstSearchOptionTokens = new List<string>();

                        Tokens = getTokenArray("Body", MessagingItemType.APPOINTMENTITEM);
                        
                        if (Tokens != null)
                        {
                            foreach (var Token in Tokens)
                            {
                                lstSearchOptionTokens.Add(Token.value);
                            }
                        }
                    }

                    // msgContent is overwritten here, so the cb result is discarded once the terms
                    // are known.
                    msgContent = HighlightTokens(p_bodyContent, lstSearchOptionTokens);
                }
                else
                {
                    // PreDefined and Advance searches are handed entirely to the email-preview
                    // regex path, which receives the raw body.
                    if (MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.PreDefined || MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.Advance)
                    {
                        msgContent = displayHtmlBodyForEmailPreview_ForRegexSearch(p_bodyContent);

                    }
                    else
                    {
                        Tokens = getTokenArray("Body", MessagingItemType.APPOINTMENTITEM);

                        string regexp = "</?[a-z][a-z0-9]*[^<>]*>";
                        Regex RGX = null;
                        RGX = new Regex(regexp, RegexOptions.IgnoreCase);

                        // An empty body, or no Body tokens, leaves msgContent equal to the body,
                        // and the body is returned unchanged. In this branch msgContent still
                        // equals p_bodyContent, so both calls below receive the same text.
                        if (!string.IsNullOrEmpty(p_bodyContent))
                        {
                            if (Tokens != null)
                            {
                                if (!MessageClass.WildCardSearch)
                                {
                                    msgContent = HighlightTokensForRegEx(msgContent, Tokens);
                                }
                                else
                                {
                                    msgContent = getHighlightedBodyForWildCardSearch(p_bodyContent, Tokens);
                                }
                            }
                        }
                    }

                }

                // A failure in bb is caught here on its own, so the highlighted msgContent built
                // above is still returned.
                resultFromDetails = null;
                try
                {
                    if (bb != null)
                    {
                        resultFromDetails = bb();
                    }
                }
                catch (Exception ex)
                {
                    SearchUserControl.LogError("BusinessLogic", "displayHtmlBodyForEmailPreview", ex);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "displayHtmlBodyForEmailPreview", ex);
            }
            finally
            {
                Tokens = null;
                p_bodyContent = null;
            }
            return msgContent;
        }


        /// <summary>
        /// Highlights one field value with the given tokens. A null or empty FieldValue returns an
        /// empty string. Any exception is swallowed without a log, and the text is returned as it
        /// stood at that moment. With a null token array, the result is the normalized value with
        /// no highlighting.
        /// </summary>
        internal string HighlightRegExpData(string FieldName, string FieldValue, HighlightTokens[] p_HighlightTokensArray)
        {
            List<string> lstAllSearchTokens = null;

            string strHighlightedText = "";
            try
            {
                if (!string.IsNullOrEmpty(FieldValue))
                {

                    strHighlightedText = FieldValue;
                    int ElementIndex = 0;

                    // ElementIndex is fixed at 0, so this Substring returns the whole value.
                    if (ElementIndex != -1) strHighlightedText = strHighlightedText.Substring(ElementIndex, FieldValue.Length - ElementIndex);

                    // CRLF pairs become spaces, and non-breaking spaces become &nbsp; entities,
                    // before matching.
                    strHighlightedText = strHighlightedText.Replace("\r\n", " ");

                    strHighlightedText = strHighlightedText.Replace("\u00A0", "&nbsp;");

                    if (p_HighlightTokensArray != null)
                    {
                        // Non-wildcard highlighting works on the normalized text. The wildcard
                        // call is given the raw FieldValue, so its output keeps the original CRLF
                        // pairs and U+00A0 characters.
                        if (!MessageClass.WildCardSearch)
                        {
                            strHighlightedText = HighlightTokensForRegEx(strHighlightedText, p_HighlightTokensArray);
                        }
                        else
                        {
                            strHighlightedText = getHighlightedBodyForWildCardSearch(FieldValue, p_HighlightTokensArray);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return strHighlightedText;
        }

        /// <summary>
        /// Applies each token in turn to the accumulated string as a case-insensitive regular
        /// expression. Token values are patterns, not literal text: characters such as '.' or '('
        /// keep their regex meaning. A pattern that fails to parse throws inside the per-token try;
        /// the error is logged and that token leaves the string unchanged. A null array throws out
        /// of the foreach, which sits outside every try, so callers check for null first.
        /// </summary>
        internal string HighlightTokensForRegEx(string p_CompleteString, HighlightTokens[] f_HighlightTokensArray)
        {
            List<string> lstAllSearchTokens = new List<string>();
            string completestring = p_CompleteString;
            foreach (HighlightTokens tok in f_HighlightTokensArray)
            {
                try
                {
                    string p_tokenm = "";
                    string highlightTokenText=null;
                    // In WILDCARD mode the token is stripped of surrounding backslashes and then
                    // double quotes before use as the pattern, so "budget" in quotes becomes
                    // budget. Other modes use the stored value as is.
                    if(MessageClass.m_strSearchMode == ISearch.SearchMode.WILDCARD)
                    {
                        p_tokenm=removeSpecialChars_forStandardAnalyzer(p_CompleteString);
                        highlightTokenText = tok.value.Trim('\\').Trim('"');
                    }
                    else
                    {
                        p_tokenm = p_CompleteString;
                        highlightTokenText = tok.value;
                    }

                    // With no match, the inner loop does not run and the token leaves the text
                    // unchanged.
                    MatchCollection regexMatch = Regex.Matches(p_CompleteString, highlightTokenText, RegexOptions.IgnoreCase);
                    string text_value=null;
                    foreach (Match RgxMatch in regexMatch)
                    {
                        try
                        {
                            if (MessageClass.m_strSearchMode == ISearch.SearchMode.WILDCARD)
                            {
                                // text_value takes the trimmed token's length from the match
                                // position. For example, a match at index 10 for budget takes
                                // characters 10 through 15. A substring that runs past the end
                                // throws and is logged, and text_value keeps its previous value.
                                text_value = p_CompleteString.Substring(RgxMatch.Index, tok.value.Trim('\\').Trim('"').ToString().Length);
                            }
                            else
                            {
                                text_value=RgxMatch.Value;
                            }
                        }
                        catch(Exception ex)
                        {
                            SearchUserControl.LogError("BusinessLogic", " HighlightTokensForRegEx", ex);
                        }

                        try
                        {
                            string str = "<span style=background-color:" + ColorTranslator.ToHtml(MessageClass.m_textHighlightColor) + ">" + text_value + "</span>";

                           
                            // One replacement, ignoring case as the match does, wraps every match
                            // in its own text. Later tokens run against text that already contains
                            // earlier spans.
                            p_CompleteString = Regex.Replace(p_CompleteString, highlightTokenText, mg, RegexOptions.IgnoreCase);
                            // break ends the match loop after the first replacement that succeeds,
                            // since a single Regex.Replace already covers every match. If the
                            // replacement throws, the loop moves on to the next match and tries
                            // again.
                            break;
                       }
                        catch(Exception ex)
                        {
                            SearchUserControl.LogError("BusinessLogic", " HighlightTokensForRegEx", ex);
                        }
                    }
                 
                }
                catch (Exception ex)
                {
                    SearchUserControl.LogError("BusinessLogic", " HighlightTokensForRegEx", ex);
                }
            }
            return p_CompleteString;
        }

        /// <summary>
        /// Builds a map from field key to token array for one item type. The entry under "" holds
        /// the common tokens stored for MessagingItemType.NONE. Each field key of the item type's
        /// map gets those common tokens followed by its own, with duplicates removed by
        /// CheckIfTokenAlreadyExists. If the item type is missing, the result holds only the common
        /// entry, or is empty when NONE is missing too.
        /// </summary>
        internal Dictionary<String, HighlightTokens[]> GetHighlightTokens(MessagingItemType p_itemType)
        {
            MultimapDictionary objMapTokensDictionary = null;
            List<HighlightTokens> lstHighlightTokens = null;
            List<HighlightTokens> lstCommonTokens = null;
            ArrayList TokensList = null;
            Dictionary<String, HighlightTokens[]> result = new Dictionary<String, HighlightTokens[]>();
            // A null m_highlightingTokensDictionary throws at the first ContainsKey. That
            // NullReferenceException is caught below without logging, and the empty map is
            // returned.
            try
            {
                // Calendar tokens are kept under the filter key CALENDAR, which the calendar
                // preview asks for as APPOINTMENTITEM.
                if (p_itemType == MessagingItemType.APPOINTMENTITEM) p_itemType = MessagingItemType.CALENDAR;
                //get item type as key and retrive from dictonary of tokens
                if (m_highlightingTokensDictionary.ContainsKey(p_itemType))
                    objMapTokensDictionary = m_highlightingTokensDictionary[p_itemType];
                //get common tokens dictionary
                if (m_highlightingTokensDictionary != null)
                {
                    // Common tokens are collected once and copied into every field list below; the
                    // list stays empty when NONE is absent.
                    lstCommonTokens = new List<HighlightTokens>();

                    // The "" entry is added whenever NONE has a multimap. If that multimap has no
                    // "" list, the entry is an empty array.
                    if (m_highlightingTokensDictionary.ContainsKey(MessagingItemType.NONE) && m_highlightingTokensDictionary[MessagingItemType.NONE].ObjMultimapDictionary != null)
                    {
                        if (m_highlightingTokensDictionary[MessagingItemType.NONE].ObjMultimapDictionary.TryGetValue("", out TokensList))
                        {
                            foreach (HighlightTokens Token in TokensList)
                            {
                                lstCommonTokens.Add(Token);
                            }
                        }
                        result.Add("", lstCommonTokens.ToArray());
                    }
                    TokensList = null;
                }


                if (m_highlightingTokensDictionary.ContainsKey(p_itemType))
                    objMapTokensDictionary = m_highlightingTokensDictionary[p_itemType];
                else
                    return result;

                // A null ObjMultimapDictionary for the item type throws a NullReferenceException
                // here. The method then ends without a log, returning only the common entry.
                foreach (KeyValuePair<string, ArrayList> TokensEnumerator in objMapTokensDictionary.ObjMultimapDictionary)
                {
                    try
                    {
                        lstHighlightTokens = new List<HighlightTokens>();

                        // Each field starts from the common tokens. GetHighlightTermsForField
                        // therefore sees them both under "" and under every field key, and relies
                        // on the duplicate check to keep a single copy.
                        lstHighlightTokens.AddRange(lstCommonTokens);

                        // An empty key gets only the common tokens. When NONE exists, its Add
                        // collides with the "" entry made above; the ArgumentException is logged
                        // and the key is skipped.
                        if (!string.IsNullOrEmpty(TokensEnumerator.Key))
                        {
                            if (TokensEnumerator.Value.GetType() == typeof(ArrayList))
                            {
                                for (int arrSizeCount = 0; arrSizeCount < TokensEnumerator.Value.Count; arrSizeCount++)
                                {
                                    // The type checks are exact, so a subclass of HighlightTokens
                                    // is not taken by this branch. A null element throws at
                                    // GetType, and the per-key catch logs the error and skips the
                                    // key.
                                    if (TokensEnumerator.Value[arrSizeCount].GetType() == typeof(HighlightTokens))
                                    {
                                        if (!CheckIfTokenAlreadyExists(lstHighlightTokens, (HighlightTokens)TokensEnumerator.Value[arrSizeCount]))
                                        {
                                            lstHighlightTokens.Add((HighlightTokens)TokensEnumerator.Value[arrSizeCount]);
                                        }
                                    }
                                    else if (TokensEnumerator.Value.GetType() == typeof(ArrayList))
                                    {
                                        //to fetch array list with in an array list
                                        ArrayList arrListWithinArrList = TokensEnumerator.Value;
                                        // This branch runs for any element that is not exactly a
                                        // HighlightTokens, because the outer check already proved
                                        // the value is an ArrayList. It walks the whole outer
                                        // list, opening nested ArrayLists one level deep. An
                                        // element that is neither a list nor a token fails the
                                        // cast, and the per-key catch drops the whole key. Walking
                                        // the list again for other such elements adds nothing new,
                                        // because of the duplicate check.
                                        foreach (object obj in arrListWithinArrList)
                                        {
                                            if (obj.GetType() == typeof(ArrayList))
                                            {
                                                ArrayList arrList = (ArrayList)obj;
                                                for (int arrCount = 0; arrCount < arrList.Count; arrCount++)
                                                {
                                                    if (!CheckIfTokenAlreadyExists(lstHighlightTokens, (HighlightTokens)arrList[arrCount]))
                                                    {
                                                        lstHighlightTokens.Add((HighlightTokens)arrList[arrCount]);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!CheckIfTokenAlreadyExists(lstHighlightTokens, (HighlightTokens)obj))
                                                {
                                                    lstHighlightTokens.Add((HighlightTokens)obj);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        result.Add(TokensEnumerator.Key, lstHighlightTokens.ToArray());
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("BusinessLogic", "GetHighlightTokens", ex);
                    }
                    finally
                    {
                        TokensList = null;
                        lstHighlightTokens = null;

                    }
                }
            }
            catch (NullReferenceException)
            {
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "GetHighlightTokens", ex);
            }
            finally
            {
                objMapTokensDictionary = null;
                lstHighlightTokens = null;
                lstCommonTokens = null;
                TokensList = null;

            }
            return result;
        }

        /// <summary>
        /// Reports whether the list already holds a token equal to the given one. Equal means the
        /// same color, search mode and value, plus the same regex template, where Custom and
        /// Default count as the same template. A null or empty list, or a null token, gives false.
        /// The scan is linear, so list builders that call it once per token take quadratic time in
        /// the list size.
        /// </summary>
        private bool CheckIfTokenAlreadyExists(List<HighlightTokens> Tokens, HighlightTokens token)
        {
            bool result = false;
            try
            {
                if (Tokens != null && Tokens.Count > 0 && token != null)
                {
                    foreach (HighlightTokens TokenSection in Tokens)
                    {
                        if (TokenSection.objColor == token.objColor && TokenSection.objSearchMode == token.objSearchMode && TokenSection.value == token.value)
                        {
                            if (TokenSection.objRegexTemplate == token.objRegexTemplate)
                            {
                                result = true;
                                break;
                            }
                            else if (((TokenSection.objRegexTemplate == RegularExpressionTemplate.Custom) && (token.objRegexTemplate == RegularExpressionTemplate.Default)) || ((TokenSection.objRegexTemplate == RegularExpressionTemplate.Default) && (token.objRegexTemplate == RegularExpressionTemplate.Custom)))
                            {
                                result = true;
                                break;
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "CheckIfTokenAlreadyExists", ex);
            }
            return result;
        }

        /// <summary>
        /// Thin wrapper over GetHighlightTermsForField that logs any exception and returns null.
        /// The calendar preview calls it with "Body".
        /// </summary>
        internal HighlightTokens[] getTokenArray(string p_tokenName, MessagingItemType p_itemType)
        {
            try
            {
                return GetHighlightTermsForField(p_tokenName, p_itemType);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "getTokenArray", ex);
            }
            return null;
        }


        /// <summary>
        /// Collects the tokens that apply to one field. It reads the common "" entry first, then
        /// each alias key in the order GetHighlightFieldAliases returns. It keeps only tokens whose
        /// FieldName is empty or maps to one of the aliases, and drops duplicates. Null, not an
        /// empty array, means nothing applies. For example, "Email.HTMLBody" normalizes to Body, so
        /// the keys Body, HTMLBody, RtfBody and BodyPrefix are read. A token whose FieldName is
        /// RTFBODY passes, because it also normalizes to Body.
        /// </summary>
        internal HighlightTokens[] GetHighlightTermsForField(string p_fieldName, MessagingItemType p_itemType)
        {
            try
            {
                Dictionary<String, HighlightTokens[]> allTokensDictionary = GetHighlightTokens(p_itemType);

                if (allTokensDictionary == null || allTokensDictionary.Count == 0)
                    return null;

                string[] requestedFieldAliases = GetHighlightFieldAliases(p_fieldName);
                List<HighlightTokens> lstResult = new List<HighlightTokens>();

                // The common entry is read first, so its tokens come before field-specific ones in
                // the result.
                AddHighlightTokensForKey(allTokensDictionary, string.Empty, lstResult, requestedFieldAliases);
                for (int index = 0; index < requestedFieldAliases.Length; index++)
                {
                    AddHighlightTokensForKey(allTokensDictionary, requestedFieldAliases[index], lstResult, requestedFieldAliases);
                }

                return lstResult.Count == 0 ? null : lstResult.ToArray();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "GetHighlightTermsForField", ex);
            }
            return null;
        }

        /// <summary>
        /// Appends the tokens stored under one key that pass the field filter and are not already
        /// present. A missing key, a null array or null arguments add nothing, and a null key is
        /// looked up as "". The lookup uses the map's default comparer, which is case-sensitive, so
        /// CC and Cc are separate keys and the alias list holds both.
        /// </summary>
        private void AddHighlightTokensForKey(Dictionary<string, HighlightTokens[]> p_highlightTokens, string p_key, List<HighlightTokens> p_tokens, string[] p_fieldAliases)
        {
            if (p_highlightTokens == null || p_tokens == null)
                return;

            HighlightTokens[] tokens = null;
            if (!p_highlightTokens.TryGetValue(p_key ?? string.Empty, out tokens) || tokens == null)
                return;

            for (int index = 0; index < tokens.Length; index++)
            {
                HighlightTokens token = tokens[index];
                if (token == null || !IsTokenValidForRequestedField(token, p_fieldAliases))
                    continue;
                if (CheckIfTokenAlreadyExists(p_tokens, token))
                    continue;

                p_tokens.Add(token);
            }
        }

        /// <summary>
        /// A token whose field name normalizes to empty applies to every field. Otherwise both
        /// sides are normalized and compared ignoring case, so a token named DisplayTo is kept for
        /// a request whose aliases include To. An empty alias array, as produced for an empty
        /// requested field, keeps only tokens without a field name.
        /// </summary>
        private bool IsTokenValidForRequestedField(HighlightTokens p_token, string[] p_fieldAliases)
        {
            string normalizedTokenFieldName = NormalizeHighlightFieldName(p_token.FieldName);
            if (string.IsNullOrEmpty(normalizedTokenFieldName))
                return true;
            if (p_fieldAliases == null)
                return false;

            for (int index = 0; index < p_fieldAliases.Length; index++)
            {
                if (string.Equals(NormalizeHighlightFieldName(p_fieldAliases[index]), normalizedTokenFieldName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the normalized field name followed by the raw key spellings the token map may
        /// use for it. These are lookup keys, so they keep their exact case. An empty name gives an
        /// empty array, and an unlisted name gives just itself. AttachmentFilename appears twice
        /// for attachments; the second lookup adds nothing because of the duplicate check.
        /// </summary>
        private string[] GetHighlightFieldAliases(string p_fieldName)
        {
            List<string> aliases = new List<string>();
            string normalizedFieldName = NormalizeHighlightFieldName(p_fieldName);
            if (!string.IsNullOrEmpty(normalizedFieldName))
            {
                aliases.Add(normalizedFieldName);
            }

            switch (normalizedFieldName)
            {
                case "Body":
                    aliases.Add("HTMLBody");
                    aliases.Add("RtfBody");
                    aliases.Add("BodyPrefix");
                    break;
                case "Subject":
                    break;
                case "SenderEmailAddress":
                    aliases.Add("From");
                    aliases.Add("SenderName");
                    break;
                case "To":
                    aliases.Add("DisplayTo");
                    break;
                case "CC":
                    aliases.Add("Cc");
                    aliases.Add("DisplayCc");
                    break;
                case "BCC":
                    aliases.Add("Bcc");
                    break;
                case "AttachmentFilename":
                    aliases.Add("AttachmentName");
                    aliases.Add("Attachment");
                    aliases.Add("Attachments");
                    aliases.Add("AttachmentFilename");
                    aliases.Add("AttachmentExtension");
                    break;
                case "MessageHeader":
                    aliases.Add("TransportMessageHeader");
                    aliases.Add("Message Header");
                    aliases.Add("Header");
                    break;
            }

            return aliases.ToArray();
        }

        /// <summary>
        /// Maps a field name to one canonical spelling. It trims the name, strips a leading
        /// "Email." in any case, and matches the rest case-insensitively against known spellings.
        /// For example, " email.SenderName " becomes SenderName, whose upper form SENDERNAME maps
        /// to SenderEmailAddress. Unknown names come back trimmed and prefix-stripped in their own
        /// case, and null, empty or whitespace-only input gives an empty string.
        /// </summary>
        private string NormalizeHighlightFieldName(string p_fieldName)
        {
            if (string.IsNullOrEmpty(p_fieldName))
                return string.Empty;

            string fieldName = p_fieldName.Trim();
            if (fieldName.StartsWith("Email.", StringComparison.OrdinalIgnoreCase))
                fieldName = fieldName.Substring("Email.".Length);

            switch (fieldName.ToUpperInvariant())
            {
                case "BODY":
                case "HTMLBODY":
                case "RTFBODY":
                case "BODYPREFIX":
                    return "Body";
                case "SUBJECT":
                    return "Subject";
                case "FROM":
                case "SENDER":
                case "SENDEREMAILADDRESS":
                case "SENDERNAME":
                    return "SenderEmailAddress";
                case "TO":
                case "DISPLAYTO":
                    return "To";
                case "CC":
                case "DISPLAYCC":
                    return "CC";
                case "BCC":
                    return "BCC";
                case "ATTACHMENT":
                case "ATTACHMENTS":
                case "ATTACHMENTNAME":
                case "ATTACHMENTFILENAME":
                case "ATTACHMENTEXTENSION":
                    return "AttachmentFilename";
                case "MESSAGEHEADER":
                case "MESSAGE HEADER":
                case "TRANSPORTMESSAGEHEADER":
                case "TRANSPORT MESSAGE HEADER":
                case "HEADER":
                    return "MessageHeader";
                default:
                    return fieldName;
            }
        }

        /// <summary>
        /// Flattens every entry that GetHighlightTokens returns for the item type into one list
        /// without duplicates, ignoring field names entirely. Returns null when no token is found.
        /// </summary>
        internal HighlightTokens[] GetAllActiveHighlightTokens(MessagingItemType p_itemType)
        {
            try
            {
                Dictionary<string, HighlightTokens[]> allTokensDictionary = GetHighlightTokens(p_itemType);
                if (allTokensDictionary == null || allTokensDictionary.Count == 0)
                    return null;

                List<HighlightTokens> lstResult = new List<HighlightTokens>();
                foreach (KeyValuePair<string, HighlightTokens[]> tokenSet in allTokensDictionary)
                {
                    HighlightTokens[] tokens = tokenSet.Value;
                    if (tokens == null || tokens.Length == 0)
                        continue;

                    for (int index = 0; index < tokens.Length; index++)
                    {
                        HighlightTokens token = tokens[index];
                        if (token == null)
                            continue;
                        if (CheckIfTokenAlreadyExists(lstResult, token))
                            continue;

                        lstResult.Add(token);
                    }
                }

                return lstResult.Count == 0 ? null : lstResult.ToArray();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "GetAllActiveHighlightTokens", ex);
            }

            return null;
        }

        /// <summary>
        /// Splits query text on spaces into search terms, keeping text between matching double or
        /// single quotes as one term wrapped in that quote. Unquoted words have special characters
        /// turned into spaces and are split again; WILDCARD mode uses the wildcard stripper, which
        /// keeps '*' and '?'. A null input throws at Split, is logged, and gives an empty list. For
        /// example, in a non-wildcard mode, say "hello world" foo-bar gives say, "hello world", foo
        /// and bar.
        /// </summary>
        private List<string> SplitWordsBySpace(string p_value, ISearch.SearchMode p_SearchMode)
        {
            List<string> lstWords = new List<string>();
            try
            {
                string[] allWordsBySpace = p_value.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                bool isDoubleQuotesMatching = false;
                bool isSingleQuotesMatching = false;
                string strConstrutedWord = string.Empty;
                foreach (string word in allWordsBySpace)
                {
                    if (string.IsNullOrEmpty(word))
                        continue;

                    // While a single-quoted phrase is open, a word starting with a double quote
                    // does not open a new phrase; it becomes part of the open one, and the same
                    // holds the other way round. If a phrase of the same kind is still open, it is
                    // closed and emitted first, so "a "b c" gives "a" and then "b c".
                    if (!isSingleQuotesMatching && (word.StartsWith("\"")))
                    {
                        if (!string.IsNullOrEmpty(strConstrutedWord))
                        {
                            if (p_SearchMode == ISearch.SearchMode.WILDCARD)
                            {
                                strConstrutedWord = removeInvalidCharsForWildCardSearch(strConstrutedWord);
                            }
                            else
                            {
                                strConstrutedWord = strConstrutedWord.Trim();
                            }

                            strConstrutedWord = '"' + strConstrutedWord + '"';
                            lstWords.Add(strConstrutedWord);
                        }

                        if (!string.IsNullOrEmpty(word))
                        {
                            strConstrutedWord = string.Empty;
                            isDoubleQuotesMatching = true;
                        }
                        else
                        {
                            strConstrutedWord = string.Empty;
                            isDoubleQuotesMatching = false;
                        }
                    }

                    if (!isDoubleQuotesMatching && (word.StartsWith("\'")))
                    {
                        if (!string.IsNullOrEmpty(strConstrutedWord))
                        {
                            if (p_SearchMode == ISearch.SearchMode.WILDCARD)
                            {
                                strConstrutedWord = removeInvalidCharsForWildCardSearch(strConstrutedWord);
                            }
                            else
                            {
                                strConstrutedWord = strConstrutedWord.Trim();
                            }
                            strConstrutedWord = '\'' + strConstrutedWord + '\'';
                            lstWords.Add(strConstrutedWord);
                        }

                        if (!string.IsNullOrEmpty(word))
                        {
                            strConstrutedWord = string.Empty;
                            isSingleQuotesMatching = true;
                        }
                        else
                        {
                            strConstrutedWord = string.Empty;
                            isSingleQuotesMatching = false;
                        }
                    }

                    // Inside a phrase, each word is appended with its quote characters trimmed
                    // from both ends, plus a trailing space. A word made only of quotes adds
                    // nothing.
                    if (isDoubleQuotesMatching || isSingleQuotesMatching)
                    {
                        if (isDoubleQuotesMatching && !string.IsNullOrEmpty(word.Trim('"')))
                            strConstrutedWord = strConstrutedWord + word.Trim('"') + " ";
                        else if (isSingleQuotesMatching && !string.IsNullOrEmpty(word.Trim('\'')))
                            strConstrutedWord = strConstrutedWord + word.Trim('\'') + " ";
                    }
                    else
                    {
                        // Outside a phrase the word is emitted at once, possibly as several terms
                        // after stripping. For example, C#.NET becomes C and NET in non-wildcard
                        // mode, while te?t* stays whole in WILDCARD mode.
                        if (p_SearchMode != ISearch.SearchMode.WILDCARD)
                        {
                            strConstrutedWord = removeSpecialChars_forStandardAnalyzer(word);
                        }
                        else
                        {
                            strConstrutedWord = removeInvalidCharsForWildCardSearch(word);
                        }

                        string[] words = strConstrutedWord.Split(' ');
                        foreach (string indivWord in words)
                        {
                            if (!string.IsNullOrEmpty(indivWord))
                                lstWords.Add(indivWord);
                        }
                        strConstrutedWord = string.Empty;
                    }
                    // A closing quote ends the phrase unless the same word just opened it with
                    // nothing inside. So a single word "x" both opens and closes, giving "x",
                    // while a lone quote character leaves the phrase open. TrimEnd with an empty
                    // array trims whitespace, removing the trailing space left by the appends.
                    if (word.EndsWith("\"") && (!string.IsNullOrEmpty(strConstrutedWord) || !word.StartsWith("\"")) && isDoubleQuotesMatching)
                    {
                        isDoubleQuotesMatching = false;
                        strConstrutedWord = strConstrutedWord.TrimEnd(Array.Empty<char>());
                        if (!string.IsNullOrEmpty(strConstrutedWord))
                        {
                            if (p_SearchMode == ISearch.SearchMode.WILDCARD)
                            {
                                strConstrutedWord = removeInvalidCharsForWildCardSearch(strConstrutedWord);
                            }
                            else
                            {
                                strConstrutedWord = strConstrutedWord.Trim();
                            }
                            strConstrutedWord = '"' + strConstrutedWord + '"';
                            strConstrutedWord = strConstrutedWord.Trim();
                            lstWords.Add(strConstrutedWord);
                        }
                        strConstrutedWord = string.Empty;
                    }

                    // Same closing rule for single quotes. An apostrophe at the end of an unquoted
                    // word closes nothing, because no single-quoted phrase is open, so the word
                    // keeps it.
                    if (word.EndsWith("\'") && (!string.IsNullOrEmpty(strConstrutedWord) || !word.StartsWith("\'")) && isSingleQuotesMatching)
                    {
                        isSingleQuotesMatching = false;
                        strConstrutedWord = strConstrutedWord.TrimEnd(Array.Empty<char>());
                        if (!string.IsNullOrEmpty(strConstrutedWord))
                        {
                            if (p_SearchMode == ISearch.SearchMode.WILDCARD)
                            {
                                strConstrutedWord = removeInvalidCharsForWildCardSearch(strConstrutedWord);
                            }
                            else
                            {
                                strConstrutedWord = strConstrutedWord.Trim();
                            }
                            strConstrutedWord = '\'' + strConstrutedWord + '\'';
                            strConstrutedWord = strConstrutedWord.Trim();
                            lstWords.Add(strConstrutedWord);
                        }
                        strConstrutedWord = string.Empty;
                    }
                }

                // A phrase still open at the end loses its quoting: its words are stripped and
                // emitted one by one, so "abc def with no closing quote gives abc and def.
                if (!string.IsNullOrEmpty(strConstrutedWord))
                {
                    if (p_SearchMode != ISearch.SearchMode.WILDCARD)
                    {
                        strConstrutedWord = removeSpecialChars_forStandardAnalyzer(strConstrutedWord);
                    }
                    else
                    {
                        strConstrutedWord = removeInvalidCharsForWildCardSearch(strConstrutedWord);
                    }

                    string[] words = strConstrutedWord.Split(' ');
                    foreach (string indivWord in words)
                    {
                        if (!string.IsNullOrEmpty(indivWord))
                            lstWords.Add(indivWord);
                        strConstrutedWord = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "SplitWordsBySpace", ex);
            }
            return lstWords;
        }

        /// <summary>
        /// Replaces each of 19 query-syntax characters with a space, keeping the string length, so
        /// later splits on spaces separate the pieces. A null input comes back null, because each
        /// failing Replace is swallowed by the inner catch. Double and single quotes are not in the
        /// list and pass through.
        /// </summary>
        private string removeSpecialChars_forStandardAnalyzer(string p_stringToAdd)
        {
            string result = string.Empty;
            char[] charArr = new char[] { '\\', '+', '-', '!', '(', ')', ':', '^', '[', ']', '{', '}', '~', '*', '?', '#', '.', '$', ',' };
            try
            {
                result = p_stringToAdd;
                foreach (char c in charArr)
                {
                    try
                    {
                        result = result.Replace(c, ' ');
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "removeSpecialChars_forStandardAnalyzer", ex);
            }
            finally
            {
                charArr = null;
            }
            return result;
        }

        /// <summary>
        /// Same as removeSpecialChars_forStandardAnalyzer but with 17 characters: '*' and '?' are
        /// left in place, so wildcard patterns survive.
        /// </summary>
        private string removeInvalidCharsForWildCardSearch(string p_stringToAdd)
        {
            string result = string.Empty;
            char[] charArr = new char[] { '\\', '+', '-', '!', '(', ')', ':', '^', '[', ']', '{', '}', '~', '#', '.', '$', ',' };
            try
            {
                result = p_stringToAdd;
                foreach (char c in charArr)
                {
                    try
                    {
                        result = result.Replace(c, ' ');
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "removeInvalidCharsForWildCardSearch", ex);
            }
            finally
            {
                charArr = null;
            }
            return result;
        }
    }
}
