/*
 * Builds highlighted HTML for the mail preview and prepares the search terms it highlights.
 * createHighlightingTokens turns the query builder's keyword and per-item-type filters into
 * HighlightGroup objects keyed by MessagingItemType: keyword tokens go under NONE with the empty
 * field name, and filter tokens go under their field names. GetHighlightTokens reads a map of that
 * shape from highlightTokensByType and merges the keyword tokens into every field of the requested
 * type. getTokenArray then picks one field's tokens from that result. BuildEmailPreviewHtml and
 * BuildMailBodyHtml get tokens that way and wrap the matches in coloured span tags. Most methods
 * catch their own exceptions, log them and return a fallback value instead of passing the error
 * on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using SelriVel.Tools.SearchUI;
using SelriVel.UI.MailPreview;
using PrinoVex.ISearch;

namespace App.MailPreview
{
    internal partial class EventHub
    {        
        /// <summary>
        /// Logs the table name and passes it to the dataSent delegate when one is attached; with no
        /// subscriber the call only logs. An exception from a subscriber is logged here and not
        /// rethrown, so the caller carries on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessResultItem_OnShowProcessing(string p_tableName)
		{
            try
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogInfo("BusinessLogic", "ProcessResultItem_OnShowProcessing", "p_tableName = : " + p_tableName);
                if (this.dataSent != null)
                {
                    this.dataSent(p_tableName);
                }
            }
            catch (Exception ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "ProcessResultItem_OnShowProcessing", ex);
            }
            
        }
        /// <summary>
        /// Asks the failed delegate to produce a result for e and returns what it gives back. With
        /// no delegate attached, or when the delegate throws, the result is null, and the error is
        /// logged under the name ProcessResultItem_OnResultRequest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private object RequestResultItem(object e)
		{
			object obj = null;
			object result;
			try
			{
				// The delegate is copied to a local before the null check, so the check and the
				// call use the same instance even if a handler is removed in between.
				var handler = this.failed;

				if (handler != null)
				{
					result = handler(e);
				}
				else
				{
					result = obj;
				}
			}
			catch (Exception ex)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "ProcessResultItem_OnResultRequest", ex);
				result = obj;
			}
			finally
			{
				// Clearing the parameter only affects this method's copy; the caller's reference
				// and the returned result are untouched.
				e = null;
			}
			return result;
		}

        /// <summary>
        /// Forwards a page of table data and its visible-column map to the stateChanged delegate.
        /// Nothing happens without a subscriber, and a subscriber's exception is logged and
        /// swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessResultItem_EventCreateDataTable(DataTableWithPaging p_dataTableWithPaging, Dictionary<string, ClassDataTable.GridViewHeaderDetails> visibleColumnsDictionary)
		{
			try
			{
				if (this.stateChanged != null)
				{
					this.stateChanged(p_dataTableWithPaging, visibleColumnsDictionary);
				}
			}
			catch (Exception ex)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "ProcessResultItem_EventCreateDataTable", ex);
			}
			finally
			{
				p_dataTableWithPaging = null;
				visibleColumnsDictionary = null;
			}
		}
        /// <summary>
        /// Returns the preview HTML for e with search hits highlighted. The path is chosen by the
        /// preview search mode first and by the selected search type second, and token lookups use
        /// the Body field of APPOINTMENTITEM. When no branch changes the text, such as an empty
        /// body or no tokens in the last branch, e comes back unchanged, because text2 starts as e
        /// and every exit returns text2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		internal string BuildEmailPreviewHtml(string e)
		{
			string text;
			var text2 = "";
			HighlightTokens[] array = null;
			List<string> list = null;
			try
			{
				text2 = e;
				// PHRASE, AND, OR and QUERY modes highlight words extracted from the body; any
				// other mode falls through to the search-type checks below.
				if (AppSettings.SearchSettings.SearchModeForPreview == PrinoVex.ISearch.ISearch.SearchMode.PHRASE || AppSettings.SearchSettings.SearchModeForPreview == PrinoVex.ISearch.ISearch.SearchMode.AND || AppSettings.SearchSettings.SearchModeForPreview == PrinoVex.ISearch.ISearch.SearchMode.OR || AppSettings.SearchSettings.SearchModeForPreview == PrinoVex.ISearch.ISearch.SearchMode.QUERY)
				{
					// Non-breaking space entities are turned into plain spaces so that words
					// joined by &nbsp; are extracted separately. The untouched input e is what
					// gets highlighted later.
					text2 = text2.Replace("&nbsp;", " ");
					text2 = this.SearchStatusChanged(text2, PrinoVex.ISearch.ISearch.MessagingItemType.APPOINTMENTITEM);
					// Extraction works on the cleaned text2, so words joined only by an &nbsp;
					// entity come out separately.
					list = this.ExtractHighlightWords(text2);
					// When no words come out of the body, the values of the stored Body tokens are
					// used instead, so the highlighter still gets terms; a null token array adds
					// nothing.
					if (list == null || list.Count == 0)
					{
						if (list == null)
						{
							list = new List<string>();
						}
						HighlightTokens[] tokenArray = this.getTokenArray("Body", MessagingItemType.APPOINTMENTITEM);
						foreach (var highlightTokens in tokenArray ?? new HighlightTokens[0])
						{
							list.Add(highlightTokens.value);
						}
					}
					// Highlighting runs on the original e and not on the cleaned text2, so the
					// markup and &nbsp; entities in the result are those of the input.
					text2 = this.HighlightTokens(e, list);
				}
				else if (AppSettings.SearchSettings.CurrentSelectedSearchType == SelriVel.Tools.SearchUI.SearchUserControl.SearchType.PreDefined || AppSettings.SearchSettings.CurrentSelectedSearchType == SelriVel.Tools.SearchUI.SearchUserControl.SearchType.Advance)
				{
					// PreDefined and Advance searches get their own regex-based rendering of the
					// untouched input.
					text2 = this.displayHtmlBodyForEmailPreview_ForRegexSearch(e);
				}
				else
				{
					// Remaining case: the stored Body tokens are applied directly to the body.
					array = this.getTokenArray("Body", MessagingItemType.APPOINTMENTITEM);
					var pattern = "</?[a-z][a-z0-9]*[^<>]*>";
					Regex regex = null;
					regex = new Regex(pattern, RegexOptions.IgnoreCase);
					if (!string.IsNullOrEmpty(e))
					{
						if (array != null)
						{
							// The shared-path flag picks the highlighter. HighlightRegexMatches
							// treats each token value as a regular expression; the shared index
							// location uses ReplaceHighlightMatches instead. Both start from the
							// same text here, since text2 still equals e.
							if (!AppSettings.SearchSettings.m_bIsIndexFileLocationSharedPath)
							{
								text2 = this.HighlightRegexMatches(text2, array);
							}else
							{
								text2 = this.ReplaceHighlightMatches(e, array);
							}
						}
					}
				}
				List<ItemRecord> itemRecords = null;
				try
				{
					if (this.emailBodyProvider != null)
					{
						itemRecords = this.emailBodyProvider();
					}
				}
				catch (Exception ex)
				{
					SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "displayHtmlBodyForEmailPreview", ex);
				}
				text = text2;
			}
			catch (Exception ex2)
			{
				// On failure the method returns text2 as it stood at that moment. In the first
				// branch that can be the cleaned, unhighlighted text rather than e.
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "displayHtmlBodyForEmailPreview", ex2);
				text = text2;
			}
			finally
			{
				array = null;
				e = null;
			}
			return text;
		}
		/// <summary>
		/// Produces highlighted HTML from the plain-text body using the Body tokens of MAIL items.
		/// The tokens always come from getTokenArray here, whatever the caller passes in
		/// tokenArray. A null or empty plainText returns an empty string. Any exception is
		/// swallowed without logging, and result is returned as it stood.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        internal string BuildMailBodyHtml(string htmlBody, string plainText, HighlightTokens[] tokenArray)
        {
            List<string> list = null;
            var result = "";
            try
            {
                tokenArray = this.getTokenArray("Body", MessagingItemType.MAIL);


                if (!string.IsNullOrEmpty(plainText))
                {
                    result = plainText;

                    int num = 0;
                    if (num != -1)
                    {
                        result = result.Substring(num, result.Length - num);
                    }
                    // Line breaks are replaced by spaces before matching so that a phrase broken across lines
                    // can still match, and because the HTML display would ignore them anyway.
                    result = result.Replace("\r\n", " ");
                    // Non-breaking space characters become the &nbsp; entity so that they survive
                    // in the HTML output. This runs before highlighting, so a token cannot match
                    // across them as a plain space.
                    result = result.Replace("\u00A0", "&nbsp;");
                    // With no tokens, the body keeps only the line-break and &nbsp; changes.
                    // Example: plainText "a\r\nb" comes back as "a b".
                    if (tokenArray != null)
                    {
                        if (!AppSettings.SearchSettings.m_bIsIndexFileLocationSharedPath)
                        {
                            result = this.HighlightRegexMatches(result, tokenArray);
                        }
                        else
                        {
                            // The shared-path branch works from the raw plainText, so the newline
                            // and &nbsp; changes above do not apply to it.
                            result = this.ReplaceHighlightMatches(plainText, tokenArray);
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
            return result;
        }
        /// <summary>
        /// Wraps every case-insensitive regex match of each token value in e with a span in the
        /// configured highlight colour, and returns the changed text. Tokens are applied in array
        /// order, each to the text produced by the tokens before it, so a later token also sees the
        /// span markup added earlier. A token with a null or invalid pattern throws inside its own
        /// try and is logged and skipped. g itself must not be null, because the outer loop has no
        /// catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		internal string HighlightRegexMatches(string e, HighlightTokens[] g)
		{
			List<string> list = new List<string>();
			string text = e;
			foreach (var highlightTokens in g)
			{
				try
				{
					string text2 = "";
					string value = null;
					if(AppSettings.SearchSettings.SearchModeForPreview == ISearch.SearchMode.QUERY)
                    {
						// In QUERY mode the pattern is the token value with its backslashes and
						// quotes trimmed. For example, the value "\"foo\"" gives the pattern foo.
						text2 = this.removeSpecialChars_forStandardAnalyzer(e);
						value = highlightTokens.value.Trim('\\').Trim('\"');						
					}else
                    {
						text2 = e;
						value = highlightTokens.value;
					}
					
					// The matches are taken over e as it is before this token's replacements.
					// Strings are immutable, so reassigning e later does not change the positions
					// these matches report.
					var matchCollection = Regex.Matches(e, value, RegexOptions.IgnoreCase);
					string value2 = null;
					// offset is how far positions in the rewritten e have moved past the positions
					// the matches report. Example: if a 3-character match becomes a 40-character
					// span, every later match of the same token moves 37 characters to the right.
					int offset = 0;
					foreach (Match match in matchCollection)
					{
						try
						{
							value2 = match.Value;
						}
						catch (Exception ex)
						{
							SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", " HighlightTokensForRegEx", ex);
						}
						try
						{
							// ColorTranslator.ToHtml gives the HTML form of the setting, such as a
							// #RRGGBB value or a known colour name, and the style attribute is
							// written without quotes.
							var replacement = "<span style=background-color:" + ColorTranslator.ToHtml(AppSettings.SearchSettings.m_HighlightColor) + ">" + value2 + "</span>";
							// Only the current match is wrapped. Its position is shifted by the
							// length already added by earlier spans for this token.
							e = e.Substring(0, match.Index + offset) + replacement + e.Substring(match.Index + offset + match.Length);
							offset += replacement.Length - match.Length;
						}
						catch (Exception ex2)
						{
							SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", " HighlightTokensForRegEx", ex2);
						}
					}
				}
				catch (Exception ex3)
				{
					SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", " HighlightTokensForRegEx", ex3);
				}
			}
			return e;
		}
        /// <summary>
        /// Builds, for one item type, a map from field name to highlight tokens, taken from
        /// highlightTokensByType. Tokens under the empty field name of the NONE group act as
        /// keyword tokens: they are returned under the empty key and are also placed first in every
        /// field's list for the requested type. An item type with no group yields only the keyword
        /// entry. A null highlightTokensByType throws on the first ContainsKey and ends in the
        /// silent NullReferenceException catch, which gives an empty map.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Dictionary<string, HighlightTokens[]> GetHighlightTokens(MessagingItemType p_itemType)
        {
            HighlightGroup highlightGroup = null;
            List<HighlightTokens> list = null;
            List<HighlightTokens> list2 = null;
            ArrayList arrayList = null;
            Dictionary<string, HighlightTokens[]> Dictionary_HighlightTokens = new Dictionary<string, HighlightTokens[]>();
            try
            {
                if (highlightTokensByType.ContainsKey(p_itemType))
                {
                    highlightGroup = highlightTokensByType[p_itemType];
                }
                if (this.highlightTokensByType != null)
                {
                    list2 = new List<HighlightTokens>();
                    if (this.highlightTokensByType.ContainsKey(MessagingItemType.NONE))
                    {
                        if (this.highlightTokensByType[MessagingItemType.NONE].GetEntries() != null)
                        {
                            if (this.highlightTokensByType[MessagingItemType.NONE].GetEntries().TryGetValue(string.Empty, out arrayList))
                            {
                                foreach (HighlightTokens highlightTokens in arrayList)
                                {
                                    list2.Add(highlightTokens);
                                }
                            }
                            // The empty-key entry is added whenever the NONE group has entries,
                            // even if it holds no keyword tokens. In that case getTokenArray can
                            // fall back to an empty array rather than null.
                            Dictionary_HighlightTokens.Add(string.Empty, list2.ToArray());
                        }
                        arrayList = null;
                    }                    
                }
                if (this.highlightTokensByType.ContainsKey(p_itemType))
                {
                    highlightGroup = this.highlightTokensByType[p_itemType];
                }
                else
                {
                    return Dictionary_HighlightTokens;
                }
                foreach (KeyValuePair<string, ArrayList> keyValuePair in highlightGroup.GetEntries())
                {
                    try
                    {
                        list = new List<HighlightTokens>();
                        // Each field starts with its own copy of the keyword tokens, so keyword
                        // hits are highlighted in every field. Field tokens equal to a keyword
                        // token are then skipped by CheckIfTokenAlreadyExists.
                        list.AddRange(list2);
                        // An entry with the empty key gets only the keyword tokens.
                        if (!string.IsNullOrEmpty(keyValuePair.Key))
                        {
                            if (keyValuePair.Value.GetType() == typeof(ArrayList))
                            {
                                for (int j = 0; j < keyValuePair.Value.Count; j++)
                                {
                                    // These are exact type checks, so only HighlightTokens and
                                    // ArrayList instances themselves are accepted, and subclasses
                                    // are not.
                                    if (keyValuePair.Value[j].GetType() == typeof(HighlightTokens))
                                    {
                                        if (!CheckIfTokenAlreadyExists(list, (HighlightTokens)keyValuePair.Value[j]))
                                        {
                                            list.Add((HighlightTokens)keyValuePair.Value[j]);
                                        }
                                    }
                                    else if (keyValuePair.Value.GetType() == typeof(ArrayList))
                                    {
                                        // An element that is not a HighlightTokens makes the whole
                                        // entry list be scanned again, with nested ArrayLists
                                        // flattened one level; tokens already taken are skipped by
                                        // the duplicate check. An element of any other type fails
                                        // the cast, and a null element throws at GetType; either
                                        // way the entry is dropped with a logged error.
                                        ArrayList arrayList2 = keyValuePair.Value;
                                        foreach (object obj in arrayList2)
                                        {
                                            if (obj.GetType() == typeof(ArrayList))
                                            {
                                                ArrayList arrayList3 = (ArrayList)obj;
                                                for (int k = 0; k < arrayList3.Count; k++)
                                                {
                                                    if (!CheckIfTokenAlreadyExists(list, (HighlightTokens)arrayList3[k]))
                                                    {
                                                        list.Add((HighlightTokens)arrayList3[k]);
                                                    }
                                                }
                                            }else
                                            {
                                                if (!CheckIfTokenAlreadyExists(list, (HighlightTokens)obj))
                                                {
                                                    list.Add((HighlightTokens)obj);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Dictionary.Add throws if the key is already in the result, for example
                        // the empty key added above. The catch logs it and leaves that entry out.
                        Dictionary_HighlightTokens.Add(keyValuePair.Key, list.ToArray());
                    }
                    catch (Exception ex)
                    {
                        SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "GetHighlightTokens", ex);
                    }
                    finally
                    {
                        arrayList = null;
                        list = null;
                    }
                }
                
            }
            catch (NullReferenceException)
            {
            }
            catch (Exception ex4)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "GetHighlightTokens", ex4);
            }
            finally
            {
                highlightGroup = null;
                list = null;
                list2 = null;
                arrayList = null;
            }
            return Dictionary_HighlightTokens;
        }
        /// <summary>
        /// Reports whether Tokens already holds an equivalent of token. That means the same colour,
        /// search mode and value, with either the same regex template or one StartsWith and the
        /// other None, which count as equal. A null or empty list, or a null token, gives false.
        /// Example: a keyword token with StartsWith and a field token with None, same value, colour
        /// and mode, count as one, so GetHighlightTokens keeps only the first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private bool CheckIfTokenAlreadyExists(List<HighlightTokens> Tokens, HighlightTokens token)
		{
			var result = false;
			try
			{
				if (Tokens != null && Tokens.Count > 0 && token != null)
				{
					foreach (var item in Tokens)
					{
						if (item.objColor == token.objColor && item.objSearchMode == token.objSearchMode && item.value == token.value)
						{
							if (item.objRegexTemplate == token.objRegexTemplate)
							{
								result = true;
								break;
							}
							if ((item.objRegexTemplate == RegularExpressionTemplate.StartsWith && token.objRegexTemplate == RegularExpressionTemplate.None) || (item.objRegexTemplate == RegularExpressionTemplate.None && token.objRegexTemplate == RegularExpressionTemplate.StartsWith))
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
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "CheckIfTokenAlreadyExists", ex);
			}
			return result;
		}
        /// <summary>
        /// Returns the tokens for field p_tokenName of p_itemType. When that field has none, it
        /// falls back to the keyword tokens under the empty key, and it returns null when neither
        /// exists or the lookup throws. The map is rebuilt through GetHighlightTokens on every
        /// call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal HighlightTokens[] getTokenArray(string p_tokenName, MessagingItemType p_itemType)
        {
            try
            {
                Dictionary<string, HighlightTokens[]> Dictionary_HighlightTokens = GetHighlightTokens(p_itemType);
                if (Dictionary_HighlightTokens != null && Dictionary_HighlightTokens.ContainsKey(p_tokenName))
                {
                    return Dictionary_HighlightTokens[p_tokenName];
                }
                if (Dictionary_HighlightTokens != null && Dictionary_HighlightTokens.ContainsKey(string.Empty))
                {
                    return Dictionary_HighlightTokens[string.Empty];
                }
                
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "getTokenArray", ex);
            }
            return null;
        }

        /// <summary>
        /// Splits a search string into highlight terms. Unquoted words are cleaned and returned one
        /// by one, while words between double quotes are joined into one phrase that keeps its
        /// quotes. QUERY mode cleans with removeInvalidCharsForWildCardSearch, which keeps * and ?;
        /// other modes use removeSpecialChars_forStandardAnalyzer. Example: foo "bar baz" qux gives
        /// foo, "bar baz" and qux. A null p_value throws at Split, is logged, and gives an empty
        /// list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private List<string> SplitWordsBySpace(string p_value, ISearch.SearchMode p_SearchMode)
		{
			var list = new List<string>();
			try
			{
				var array = p_value.Split(new char[]
				{
					' '
				}, StringSplitOptions.RemoveEmptyEntries);
				var flag = false;
				var text = string.Empty;
				foreach (var text2 in array)
				{
					if (string.IsNullOrEmpty(text2))
					{
						continue;
					}
					// A word that opens with a quote starts a new phrase. If a phrase is still
					// being collected, it is first emitted as a quoted phrase.
					if (text2.StartsWith("\""))
					{
						if (!string.IsNullOrEmpty(text))
						{
							if (!(p_SearchMode == ISearch.SearchMode.QUERY))
							{								
								text = this.removeSpecialChars_forStandardAnalyzer(text);
							}
							else
							{
								text = this.removeInvalidCharsForWildCardSearch(text);
							}
							text = "\"" + text + "\"";
							list.Add(text);
						}
						if (!string.IsNullOrEmpty(text2))
						{
							text = string.Empty;
							flag = true;
						}
						else
						{
							text = string.Empty;
							flag = false;
						}
					}
					if (flag)
					{
						// Quote marks are stripped from each word of a phrase, and the words are
						// joined with a trailing space that is trimmed when the phrase closes.
						if (!string.IsNullOrEmpty(text2.Trim('"')))
						{
							text = text + text2.Trim('"') + " ";
						}
					}
					else
					{
						// Cleaning can turn one word into several, such as e-mail into e and mail,
						// so the cleaned word is split on spaces again.
						if (!(p_SearchMode == ISearch.SearchMode.QUERY))
						{							
							text = this.removeSpecialChars_forStandardAnalyzer(text2);
						}
						else
						{							
							text = this.removeInvalidCharsForWildCardSearch(text2);
						}
						var array3 = text.Split(new char[]
						{
							' '
						});
						foreach (var text3 in array3)
						{
							if (!string.IsNullOrEmpty(text3))
							{
								list.Add(text3);
							}
						}
						text = string.Empty;
					}
					// A phrase closes on a word ending with a quote. A lone quote mark starts and
					// ends with a quote but adds no text, so it opens a phrase rather than closing
					// one.
					if (text2.EndsWith("\"") && (!string.IsNullOrEmpty(text) || !text2.StartsWith("\"")) && flag)
					{
						flag = false;
						// TrimEnd with an empty array trims white space, which removes the
						// separator left after the last word.
						text = text.TrimEnd(new char[0]);
						if (!string.IsNullOrEmpty(text))
						{
							if (!(p_SearchMode == ISearch.SearchMode.QUERY))
							{								
								text = this.removeSpecialChars_forStandardAnalyzer(text);
							}
							else
							{
								text = this.removeInvalidCharsForWildCardSearch(text);
							}
							text = "\"" + text + "\"";
							text = text.Trim();
							list.Add(text);
						}
						text = string.Empty;
					}
				}
				// A phrase left open at the end is not kept as a phrase: its words are cleaned and
				// added one by one. Example: "a b with no closing quote gives a and b.
				if (!string.IsNullOrEmpty(text))
				{
					if (!(p_SearchMode == ISearch.SearchMode.QUERY))
					{						
						text = this.removeSpecialChars_forStandardAnalyzer(text);
					}
					else
					{						
						text = this.removeInvalidCharsForWildCardSearch(text);
					}
					var array3 = text.Split(new char[] { ' ' });
					foreach (var text3 in array3)
					{
						if (!string.IsNullOrEmpty(text3))
						{
							list.Add(text3);
						}
						text = string.Empty;
					}
				}
			}
			catch (Exception ex)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "SplitWordsBySpace", ex);
			}
			return list;
		}

        /// <summary>
        /// Replaces each listed character with a space, so the string keeps its length and callers
        /// that split on spaces see the parts as separate words. Example: c++ becomes c followed by
        /// two spaces. A null input makes every Replace throw into the empty catch, and null is
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private string removeSpecialChars_forStandardAnalyzer(string p_stringToAdd)
		{
			string result;
			var text = string.Empty;
			var array = new char[]
			{
				'\\',
				'+',
				'-',
				'!',
				'(',
				')',
				':',
				'^',
				'[',
				']',
				'{',
				'}',
				'~',
				'*',
				'?',
				'#',
				'.',
				'$',
				','
			};
			try
			{
				text = p_stringToAdd;
				foreach (var c in array)
				{
					try
					{
						text = text.Replace(c, ' ');
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception ex)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "removeSpecialChars_forStandardAnalyzer", ex);
			}
			finally
			{
				array = null;
			}
			result = text;
			return result;
		}

        /// <summary>
        /// Same replacement as removeSpecialChars_forStandardAnalyzer, except that * and ? are
        /// kept, so wildcard characters survive for QUERY-mode patterns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private string removeInvalidCharsForWildCardSearch(string p_stringToAdd)
		{
			string result;
			var text = string.Empty;
			var array = new char[]
			{
				'\\',
				'+',
				'-',
				'!',
				'(',
				')',
				':',
				'^',
				'[',
				']',
				'{',
				'}',
				'~',
				'#',
				'.',
				'$',
				','
			};
			try
			{
				text = p_stringToAdd;
				foreach (var c in array)
				{
					try
					{
						text = text.Replace(c, ' ');
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception ex)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "removeInvalidCharsForWildCardSearch", ex);
			}
			finally
			{
				array = null;
			}
			result = text;
			return result;
		}

		/// <summary>
		/// Builds the highlight groups for a search from the query builder, keyed by item type. The
		/// free-text keyword becomes StartsWith tokens under the empty field name in a NONE group.
		/// Each item type's FilterType.None filters become tokens under their field names, using
		/// templates from the SearchCancelled delegate when it is attached. In QUERY mode each term
		/// goes through GetRegularExpressionPatternForWildCardString; otherwise the term is used as
		/// written. Errors are caught per filter, per item type and overall, so one bad filter does
		/// not drop the others.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Dictionary<MessagingItemType, HighlightGroup> createHighlightingTokens(QueryBuilderClass p_objQueryBuilder, SearchUserControl.SearchType p_SearchType, ISearch.SearchMode p_SearchMode, List<string> RegexFieldNames)
		{
			var list = new List<ISearch.Filter>();
			var dictionary = new Dictionary<MessagingItemType, HighlightGroup>();
			try
			{
				var obj_searchKeyword = p_objQueryBuilder.GetSearchKeyword();
				if (!string.IsNullOrEmpty(obj_searchKeyword))
				{
					HighlightGroup highlightGroup = null;
					List<string> objWordsList = null;
					try
					{
						highlightGroup = new HighlightGroup();

						// The keyword is cleaned here and again inside SplitWordsBySpace. Double
						// quotes are in neither character list, so phrases survive both passes.
						if (!(p_SearchMode == ISearch.SearchMode.QUERY))
						{						
							obj_searchKeyword = this.removeSpecialChars_forStandardAnalyzer(obj_searchKeyword);
						}
						else
						{					
							obj_searchKeyword = this.removeInvalidCharsForWildCardSearch(obj_searchKeyword);
						}
						objWordsList = this.SplitWordsBySpace(obj_searchKeyword, p_SearchMode);						
						foreach (var item in objWordsList)
						{
							string template = null;
							if (p_SearchMode == ISearch.SearchMode.QUERY)
							{							
								template = this.GetRegularExpressionPatternForWildCardString(item);
							}
							else
							{
								template = item;
							}
							highlightGroup.Add(string.Empty, new HighlightTokens(template, AppSettings.SearchSettings.m_HighlightColor, RegularExpressionTemplate.StartsWith, GetMailPreviewSearchMode(p_SearchMode)));
						}
						dictionary.Add(MessagingItemType.NONE, highlightGroup);
					}
					finally
					{
						highlightGroup = null;
						objWordsList = null;
					}
				}
				if (p_objQueryBuilder.GetFiltersByItemType() != null)
				{
					foreach (var keyValuePair in p_objQueryBuilder.GetFiltersByItemType())
					{
						ArrayList arrayList = null;
						var highlightGroup2 = new HighlightGroup();
						try
						{
							try
							{
								if (keyValuePair.Value.ContainsKey(FilterType.None))
								{
									arrayList = keyValuePair.Value[FilterType.None];
								}
								// An item type with no FilterType.None filters is skipped and gets
								// no group; the finally block still runs.
								if (arrayList == null)
								{
									continue;
								}
								var flag = false;
								foreach (var obj in arrayList)
								{
									flag = false;
									ISearch.Filter filter = null;
									List<string> objWordsList = null;
									try
									{
										// Objects that are not ISearch.Filter are ignored.
										if (!(obj is ISearch.Filter))
										{
											continue;
										}
										filter = (ISearch.Filter)obj;
										var text = filter.Operand1;
										// fieldNameMapper can rename the filter's field; a null or
										// empty answer keeps Operand1.
										if (fieldNameMapper != null)
										{
											var str = fieldNameMapper(filter.Operand1);
											if (!string.IsNullOrEmpty(str))
											{
												text = str;
											}
										}
										// Non-Advance searches take the value from Operand2, kept
										// whole in QUERY mode and split into words otherwise.
										// Advance searches use Operand3.
										if (!(p_SearchType == SearchUserControl.SearchType.Advance))
										{
											if (p_SearchMode == ISearch.SearchMode.QUERY)
											{

												objWordsList = new List<string>();
												objWordsList.Add(filter.Operand2);
											}
											else
                                            {												
												objWordsList = this.SplitWordsBySpace(filter.Operand2, p_SearchMode);
											}
										}
										else if (p_SearchType == SearchUserControl.SearchType.Advance)
										{
											// A regex field keeps Operand3 as one token under the
											// mapped name, and flag stops the word loop below from
											// adding it again.
											bool bool_isRegexField = IsRegexField(filter.Operand1, RegexFieldNames);
											if (!bool_isRegexField)
											{												
												objWordsList = this.SplitWordsBySpace(filter.Operand3, p_SearchMode);
											}
											else
											{
												flag = true;
												var regularExpressionTemplate = RegularExpressionTemplate.None;
												if (SearchCancelled != null)
												{
													regularExpressionTemplate = SearchCancelled(filter.Operand1);
												}
												AddEntryToMultiMapDictionary(p_SearchMode, ref highlightGroup2, filter.Operand3, text, regularExpressionTemplate);
											}
										}										
                                            if (!flag)
                                            {
                                                foreach (var item in objWordsList)
                                                {
                                                    var regularExpressionTemplate2 = RegularExpressionTemplate.None;
                                                    if (SearchCancelled != null)
                                                    {
                                                        regularExpressionTemplate2 = SearchCancelled(filter.Operand1);
                                                    }
                                                    var passedToken = item;
                                                    if (p_SearchMode == ISearch.SearchMode.QUERY)
                                                    {
                                                        passedToken = this.GetRegularExpressionPatternForWildCardString(item);
                                                    }else
                                                    {
                                                        passedToken = item;
                                                    }
                                                    // A field name with commas stands for several
                                                    // fields, and the token is added under each one.
                                                    // Example: Subject,Body adds the same token under
                                                    // Subject and under Body, and empty parts are
                                                    // dropped.
                                                    if (!text.Contains(","))
                                                    {						
                                                        AddEntryToMultiMapDictionary(p_SearchMode, ref highlightGroup2, passedToken, text, regularExpressionTemplate2);
                                                    }
                                                    else
                                                    {
                                                        var array = text.Split(new char[]
                                                        {
                                                        ','
                                                        }, StringSplitOptions.RemoveEmptyEntries);
                                                        foreach (var fieldname in array)
                                                        {
                                                            AddEntryToMultiMapDictionary(p_SearchMode, ref highlightGroup2, passedToken, fieldname, regularExpressionTemplate2);
                                                        }
                                                    }
                                                }
                                            }
									}
									catch (Exception ex)
									{
										SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "createHighlightingTokens", ex);
									}
									finally
									{
										filter = null;
										objWordsList = null;
									}
								}
								// If the keyword step already stored a NONE group, a NONE key here
								// makes Add throw. The catch logs it, and that item type's filter
								// tokens are lost.
								dictionary.Add(keyValuePair.Key, highlightGroup2);
							}
							catch (Exception ex2)
							{
								SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "createHighlightingTokens", ex2);
							}
						}
						finally
						{
							arrayList = null;
							highlightGroup2 = null;
						}
					}
				}
			}
			catch (Exception ex3)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "createHighlightingTokens", ex3);
			}
			return dictionary;
		}
        /// <summary>
        /// Adds one token for Word under FieldName in the group, with the configured highlight
        /// colour and the given template. An existing list for the field is appended to and stored
        /// back; a new field goes through HighlightGroup.Add. The group is passed by ref, but the
        /// reference itself is never replaced.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEntryToMultiMapDictionary(ISearch.SearchMode p_SearchMode, ref HighlightGroup f_multimapDictionary,string Word, string FieldName,
            RegularExpressionTemplate objTemplate)
        {
            try
            {
                ArrayList arrayList;
                if (f_multimapDictionary.TryGetValue(FieldName, out arrayList))
                {
                    arrayList.Add(new HighlightTokens(Word, AppSettings.SearchSettings.m_HighlightColor, objTemplate, GetMailPreviewSearchMode(p_SearchMode)));
                    f_multimapDictionary.GetEntries()[FieldName] = arrayList;
                }
                else
                {
                    f_multimapDictionary.Add(FieldName, new HighlightTokens(Word, AppSettings.SearchSettings.m_HighlightColor, objTemplate, GetMailPreviewSearchMode(p_SearchMode)));
                }
            }
            catch (Exception ex)
            {
                SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "AddEntryToMultiMapDictionary", ex);
            }
        }
    }
}
