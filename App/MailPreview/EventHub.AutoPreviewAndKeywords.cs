/*
 * Turns a mail item's body into plain text for auto-preview, finds a token anchored at the start
 * or end of an HTML body, and reloads a keyword search result from a binary file.
 * GetTokensForAutoPreview chooses a body source, runs it through GetHtmlBody and HTMLToPlainText
 * as needed, and passes the text to GetFirstOccurrence. FindOccurrenceIndex builds its anchored
 * pattern with GetReqularExpression. ProcessKeyWordSearchResult resets the hub, rebuilds highlight
 * tokens from the keyword, loads the file with DeSerialize, queues mail and attachment lists to
 * thread-pool workers and then waits on a shared event. Smaller helpers handle checking per tab,
 * number grouping and highlight span markup.
 */
namespace App.MailPreview
{
	using global::PrinoVex.ISearch;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Text.RegularExpressions;
	using System.Threading;
	using System.Windows.Forms;

	internal partial class EventHub
	{
		/// <summary>
		/// Returns an index into htmlText for token, or -1 when there is no "&lt;body", no match,
		/// or an exception. The body section runs from the first "&lt;body" to the last
		/// "&lt;/body&gt;", or to the end of the text when there is no closing tag. Matching starts
		/// after the opening tag's "&gt;" and after leading whitespace. BODY_START looks at the
		/// start of that content after skipping leading tags. BODY_END looks at the end, but only
		/// when the content does not end in "&gt;". matchedText receives the regex match value, or
		/// stays null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int FindOccurrenceIndex(string htmlText, string token, SelriVel.UI.MailPreview.RegularExpressionTemplate template, out string matchedText)
		{
			string msg = "FindOneOccurance";
			int position = -1;
			string bodySection = null;
			string startBodyTag = "<body";
			string endBodyTag = "</body>";
			string closeTag = ">";
			string openTag = "<";
			string pattern = null;
			matchedText = null;
			try
			{
				// The lower-cased copy makes this presence check case-insensitive, so it agrees
				// with the OrdinalIgnoreCase search on the next line.
				if (!global::System.String.IsNullOrEmpty(htmlText) && htmlText.ToLower().Contains(startBodyTag))
				{
					int bodyTagStart = htmlText.IndexOf(startBodyTag, global::System.StringComparison.OrdinalIgnoreCase);
					// LastIndexOf takes the final closing tag, so the section covers all body
					// content even if "</body>" also appears inside it.
					int bodyTagEnd = htmlText.LastIndexOf(endBodyTag, global::System.StringComparison.OrdinalIgnoreCase);
					if (bodyTagEnd == -1)
					{
						bodyTagEnd = htmlText.Length;
					}
					bodySection = htmlText.Substring(bodyTagStart, bodyTagEnd - bodyTagStart);
					// This is the first ">" in bodySection, which closes the opening body tag, so
					// bodyContent begins with what follows "<body ...>". All later offsets are
					// added to this index.
					int index = bodySection.IndexOf(closeTag);
					string bodyContent = bodySection.Substring(index + 1);
					if (!global::System.String.IsNullOrEmpty(bodyContent))
					{
						// The number of characters removed from the front by trimming is added
						// back to index, so positions found in the trimmed content still map onto
						// bodySection.
						int leadingWhitespace = bodyContent.Length - bodyContent.TrimStart().Length;
						bodyContent = bodyContent.Trim();
						index += leadingWhitespace;
						if (template == SelriVel.UI.MailPreview.RegularExpressionTemplate.BODY_START)
						{
							if (bodyContent.Contains(openTag))
							{
								int firstOpenTag = bodyContent.IndexOf(openTag);
								int openTagIndex = firstOpenTag;
								string remaining = bodyContent;
								bool isFirst = true;
								int offset = 0;
								// Peels tags off the front while the remaining text starts with
								// "<" (openTagIndex == 0), cutting through the next ">" each time.
								// offset accumulates how far into bodyContent the cuts reached.
								// The loop stops when the text no longer starts with a tag, when
								// no ">" is left, or when remaining becomes empty.
								while (!global::System.String.IsNullOrEmpty(remaining) && openTagIndex == 0)
								{
									try
									{
										int closeIndex = remaining.IndexOf(closeTag);
										if (closeIndex != -1)
										{
											remaining = remaining.Substring(remaining.IndexOf(closeTag) + 1);
											if (isFirst)
											{
												isFirst = false;
												openTagIndex = remaining.IndexOf(openTag);
												// On the first cut, offset is the position of the
												// next "<" in bodyContent. For example, with
												// "<b>Hi</b>", closeIndex is 2, remaining is
												// "Hi</b>" and openTagIndex is 2, so offset = 2 + 2
												// + 1 = 5.
												offset = closeIndex + openTagIndex + 1;
											}
											else
											{
												// On later cuts, if no further "<" remains,
												// openTagIndex is put back to its earlier value.
												// That value is 0, so the loop tries another cut,
												// and it ends at the break when no ">" is left.
												int previousOpenTag = openTagIndex;
												openTagIndex = remaining.IndexOf(openTag);
												if (openTagIndex != -1)
												{
													offset = offset + closeIndex + 1;
												}
												else
												{
													offset += closeIndex;
													openTagIndex = previousOpenTag;
												}
											}
										}
										else
										{
											break;
										}
									}
									catch (global::System.Exception)
									{
									}
								}
								// The regex is run only when openTagIndex ends above zero. That
								// means some text sits between the peeled tags and a later "<".
								// Otherwise position stays -1.
								if (openTagIndex > 0)
								{
									pattern = GetReqularExpression(token, template);
									global::System.Text.RegularExpressions.Match match = global::System.Text.RegularExpressions.Regex.Match(remaining, pattern, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
									if (match != null && match.Success)
									{
										int matchIndex = match.Index;
										// A non-zero offset replaces the match index. With
										// "<b>Hi</b>", matchIndex becomes 5 rather than the
										// match's own index of 0 in remaining.
										if (offset != 0)
										{
											matchIndex = offset;
										}
										matchedText = match.Value;
										int relativeIndex = index;
										// Worked example for htmlText "<body>Hi" and token "Hi":
										// bodyTagStart is 0, index is 5 and matchIndex is 0, so
										// relativeIndex = 0 + 5 + 1 = 6 and position = 0 + 6 + 1 =
										// 7. Every branch uses the same bodyTagStart + index +
										// matchIndex + 2 arithmetic.
										relativeIndex = matchIndex + relativeIndex + 1;
										int bodyStart = bodyTagStart;
										position = bodyStart + relativeIndex + 1;
									}
								}
							}
							else
							{
								pattern = GetReqularExpression(token, template);
								global::System.Text.RegularExpressions.Match match = global::System.Text.RegularExpressions.Regex.Match(bodyContent, pattern, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
								if (match != null && match.Success)
								{
									int matchIndex = match.Index;
									matchedText = match.Value;
									int relativeIndex = index;
									relativeIndex = matchIndex + relativeIndex + 1;
									int bodyStart = bodyTagStart;
									position = bodyStart + relativeIndex + 1;
								}
							}
						}
						else if (template == SelriVel.UI.MailPreview.RegularExpressionTemplate.BODY_END)
						{
							if (bodyContent.Contains(closeTag))
							{
								int lastCloseTag = bodyContent.LastIndexOf(closeTag);
								int closeTagIndex = lastCloseTag;
								string trimmed = bodyContent;
								bool isFirstPass = true;
								int lastOpenTag = -1;
								// Runs only while the last ">" is the final character. The first
								// pass replaces closeTagIndex with the first ">" and records the
								// last "<". Later passes cut trimmed back to that "<". If
								// lastOpenTag is -1, Substring throws and the catch ends the loop.
								while (!global::System.String.IsNullOrEmpty(trimmed) && closeTagIndex == trimmed.Length - 1)
								{
									try
									{
										if (isFirstPass)
										{
											isFirstPass = false;
											closeTagIndex = trimmed.IndexOf(closeTag);
											lastOpenTag = trimmed.LastIndexOf(openTag);
										}
										else
										{
											trimmed = trimmed.Substring(0, lastOpenTag);
											closeTagIndex = trimmed.IndexOf(closeTag);
											lastOpenTag = trimmed.LastIndexOf(openTag);
										}
									}
									catch (global::System.Exception)
									{
										break;
									}
								}
								// trimmed only ever shrinks to a length no greater than
								// lastCloseTag. So this test holds only when the loop made no cut
								// and the content does not end in ">". Example: "Hi<b>x</b> bye"
								// is matched whole against "bye[^\w]*$".
								if (lastCloseTag < trimmed.Length - 1)
								{
									pattern = GetReqularExpression(token, template);
									global::System.Text.RegularExpressions.Match match = global::System.Text.RegularExpressions.Regex.Match(trimmed, pattern, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
									if (match != null && match.Success)
									{
										int matchIndex = match.Index;
										matchedText = match.Value;
										int relativeIndex = index;
										relativeIndex = matchIndex + relativeIndex + 1;
										int bodyStart = bodyTagStart;
										position = bodyStart + relativeIndex + 1;
									}
								}
							}
							else
							{
								pattern = GetReqularExpression(token, template);
								global::System.Text.RegularExpressions.Match match = global::System.Text.RegularExpressions.Regex.Match(bodyContent, pattern, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
								if (match != null && match.Success)
								{
									int matchIndex = match.Index;
									matchedText = match.Value;
									int relativeIndex = index;
									relativeIndex = matchIndex + relativeIndex + 1;
									int bodyStart = bodyTagStart;
									position = bodyStart + relativeIndex + 1;
								}
							}
						}
					}
				}
			}
			catch (global::System.Exception exception)
			{
				// Any exception, including an out-of-range Substring, is logged under this
				// method's label and leaves position at -1.
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", msg, exception);
			}
			return position;
		}

		/// <summary>
		/// Cuts length characters out of text starting at Index and puts replace in their place.
		/// Example: "abcdef" with Index 2, length 3 and replace "X" gives "ab" + "X" + "f" =
		/// "abXf". search only has to be non-empty; its content is never compared with the text. An
		/// out-of-range Index or length is logged and the original text is returned. Nulling the
		/// parameters in finally affects only this method's locals.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ReplaceOneOccurance(string text, string search, string replace, int Index, int length)
		{
			string msg = "ReplaceOneOccurance";
			string result = text;
			try
			{
				if (!global::System.String.IsNullOrEmpty(text) && !global::System.String.IsNullOrEmpty(search))
				{
					result = text.Substring(0, Index) + replace + text.Substring(Index + length);
				}
			}
			catch (global::System.Exception exception)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", msg, exception);
			}
			finally
			{
				text = null;
				search = null;
				replace = null;
				msg = null;
			}
			return result;
		}

		/// <summary>
		/// BODY_START yields "^[^\w]*" + Token: only non-word characters may come before the token
		/// at the start. BODY_END yields Token + "[^\w]*$": only non-word characters may follow it
		/// at the end. Example: "Hello" with BODY_END gives "Hello[^\w]*$", which matches "Hello!!"
		/// at the end of the text. Token is inserted without escaping, so its characters are read
		/// as regex syntax. Any other template returns null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetReqularExpression(string Token, SelriVel.UI.MailPreview.RegularExpressionTemplate p_template)
		{
			string msg = "GetReqularExpression";
			string pattern = null;
			string nonWordChars = "[^\\w]";
			try
			{
				if (p_template == SelriVel.UI.MailPreview.RegularExpressionTemplate.BODY_START)
				{
					pattern = "^" + nonWordChars + "*" + Token;
				}
				else if (p_template == SelriVel.UI.MailPreview.RegularExpressionTemplate.BODY_END)
				{
					pattern = Token + nonWordChars + "*$";
				}
			}
			catch (global::System.Exception exception)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", msg, exception);
			}
			return pattern;
		}

		/// <summary>
		/// Picks one body source in priority order: the HTMLBody string, then the raw HTML bytes
		/// decoded by GetHtmlBody, then RTF converted through a RichTextBox, then plain Body. Only
		/// the first non-empty source is used. HTML sources also pass through HTMLToPlainText. A
		/// null mail item is logged and returns null, as does any exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal SelriVel.Tools.SearchUI.Tokens[] GetTokensForAutoPreview(TORTEZA.SysMessagingItems.Mail p_objEmailItem)
		{
			string bodyText = global::System.String.Empty;
			SelriVel.Tools.SearchUI.Tokens[] result = null;
			try
			{
				if (p_objEmailItem == null)
				{
					SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "GetTokensForAutoPreview", new global::System.Exception("f_objEmailItem is null"));
					return null;
				}
				if (!global::System.String.IsNullOrEmpty(p_objEmailItem.HTMLBody))
				{
					bodyText = p_objEmailItem.HTMLBody;
					bodyText = HTMLToPlainText(bodyText).Replace('\r', '\n');
				}
				else if (p_objEmailItem.ByteArrHtmlBody != null && p_objEmailItem.ByteArrHtmlBody.Length != 0)
				{
					bodyText = GetHtmlBody(p_objEmailItem);
					bodyText = HTMLToPlainText(bodyText).Replace('\r', '\n');
				}
				else if (!global::System.String.IsNullOrEmpty(p_objEmailItem.RTFBody))
				{
					// A temporary RichTextBox parses the RTF, and its Text property gives the
					// plain text. The control is disposed straight after.
					global::System.Windows.Forms.RichTextBox richTextBox = new global::System.Windows.Forms.RichTextBox();
					richTextBox.Rtf = p_objEmailItem.RTFBody;
					bodyText = richTextBox.Text;
					richTextBox.Dispose();
					richTextBox = null;
				}
				else
				{
					bodyText = p_objEmailItem.Body;
				}
				if (!global::System.String.IsNullOrEmpty(bodyText))
				{
					bodyText = bodyText.Trim();
				}
				// The trimmed text is handed to GetFirstOccurrence, and its token array is the
				// result of this method.
				result = GetFirstOccurrence(bodyText);
				return result;
			}
			catch (global::System.Exception exception)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "GetTokensForAutoPreview", exception);
			}
			finally
			{
				p_objEmailItem = null;
			}
			return result;
		}

		/// <summary>
		/// Strips markup in a fixed order. Line breaks and tabs are flattened and runs of spaces
		/// collapsed first, so the later ".*" patterns can span what were separate lines. Next
		/// head, script and style blocks are removed, then known block tags and finally any
		/// remaining tag. Then a few entities are decoded and the others dropped. On failure the
		/// text as transformed so far is returned. A null source ends in the general catch and
		/// returns "".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string HTMLToPlainText(string source)
		{
			string text = "";
			try
			{
				text = source.Replace("\r", " ");
				text = text.Replace("\n", " ");
				text = text.Replace("\t", global::System.String.Empty);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "( )+", " ");
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "<( )*head([^>])*>", "<head>", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "(<( )*(/)( )*head( )*>)", "</head>", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				// Opening and closing tags are first normalised to bare "<head>" and "</head>".
				// This greedy pattern then removes everything from the first "<head>" to the last
				// "</head>". The script and style steps below work the same way.
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "(<head>).*(</head>)", global::System.String.Empty, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "<( )*script([^>])*>", "<script>", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "(<( )*(/)( )*script( )*>)", "</script>", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "(<script>).*(</script>)", global::System.String.Empty, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "<( )*style([^>])*>", "<style>", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "(<( )*(/)( )*style( )*>)", "</style>", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "(<style>).*(</style>)", global::System.String.Empty, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "<( )*td([^>])*>", global::System.String.Empty, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "<( )*br( )*>", global::System.String.Empty, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "<( )*li( )*>", global::System.String.Empty, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "<( )*div([^>])*>", global::System.String.Empty, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "<( )*tr([^>])*>", global::System.String.Empty, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "<( )*p([^>])*>", global::System.String.Empty, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				// After the specific tags are dropped, this removes every remaining "<...>" that
				// contains no ">", so only text and entities are left.
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", global::System.String.Empty, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, " ", " ", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "&bull;", " * ", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "&lsaquo;", "<", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "&rsaquo;", ">", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "&trade;", "(tm)", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "&frasl;", "/", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "&lt;", "<", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "&gt;", ">", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "&copy;", "(c)", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "&reg;", "(r)", global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				// Drops any entity not decoded above, meaning "&" then 2 to 6 characters then ";".
				// "&nbsp;" disappears completely. "&lt;" and "&gt;" are decoded before this step,
				// so they survive it.
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "&(.{2,6});", global::System.String.Empty, global::System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				text = text.Replace("\r", "\n");
				text = text.Replace("\r", " ");
				text = text.Replace("\t", global::System.String.Empty);
				text = global::System.Text.RegularExpressions.Regex.Replace(text, "<!--([^>])*>*<([^>])*-->", " ");
				// The final pass turns any "<...>" into a space. This includes angle-bracket text
				// produced by decoding "&lt;" and "&gt;" above.
				return global::System.Text.RegularExpressions.Regex.Replace(text, "<(.|\n)*?>", " ");
			}
			catch (global::System.OutOfMemoryException exception)
			{
				// An out-of-memory failure logs the source length so oversized bodies can be
				// identified. The partly converted text is still returned.
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "HTMLToPlainText(source.Length = " + source.Length.ToString() + ")", exception);
				return text;
			}
			catch (global::System.Exception exception)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "HTMLToPlainText", exception);
				return text;
			}
			finally
			{
				source = null;
			}
		}

		/// <summary>
		/// The binder is attached before any read so it governs type resolution during Deserialize.
		/// A missing file returns null without logging. An open failure, a stream error or a result
		/// that is not a KeywordSearchResult is logged and also returns null. The stream is closed
		/// in finally on every path.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ISearch.KeywordSearchResult DeSerialize(string p_strDeSerialiseFilePath)
		{
			string msg = "DeSerialize";
			FileStream fileStream = null;
			BinaryFormatter binaryFormatter = null;
			ISearch.KeywordSearchResult result = null;
			try
			{
				binaryFormatter = new global::System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				binaryFormatter.Binder = new global::SelriVel.Tools.SearchUI.BusinessLogic.SavedResultsBinder();
				if (!File.Exists(p_strDeSerialiseFilePath))
				{
					return result;
				}
				fileStream = global::System.IO.File.Open(p_strDeSerialiseFilePath, global::System.IO.FileMode.Open);
				result = (ISearch.KeywordSearchResult)binaryFormatter.Deserialize(fileStream);
			}
			catch (global::System.Exception exception)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", msg, exception);
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
				fileStream = null;
				binaryFormatter = null;
			}
			msg = null;
			return result;
		}

		/// <summary>
		/// Order matters here. ResetAll clears the hub, a new query builder takes Keyword as its
		/// global filter, and highlight tokens are rebuilt from it before the file is read. Returns
		/// false if the file yields nothing or an exception occurs. Otherwise it returns true once
		/// any queued work has signalled.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ProcessKeyWordSearchResult(string Keyword, string path)
		{
			int p_resultCount = 0;
			ISearch.KeywordSearchResult keywordSearchResult = null;
			bool hasResults = false;
			try
			{
				ResetAll();
				queryBuilder = new SelriVel.Tools.SearchUI.QueryBuilderClass();
				queryBuilder.SetGlobalFilter(Keyword);
				highlightTokensByType = createHighlightingTokens(queryBuilder, SelriVel.Tools.SearchUI.SearchUserControl.SearchType.General, default(PrinoVex.ISearch.ISearch.SearchMode), null);
				InitMailProcessor();
				keywordSearchResult = DeSerialize(path);
				if (keywordSearchResult == null)
				{
					global::System.Exception exception = new global::System.Exception("searchResult is null.");
					SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "OpenSearchResult", exception);
					return false;
				}
				if (keywordSearchResult != null && keywordSearchResult.MailResult != null && keywordSearchResult.MailResult.Count > 0)
				{
					hasResults = true;
					// The reported count is the sum of both hit totals. For example, 12 mail hits
					// and 3 attachment hits give exported(15).
					p_resultCount += keywordSearchResult.TotalMailHits;
					if (currentOperation != null)
					{
						currentOperation.ClearAllCheckedEntry(SelriVel.Tools.SearchUI.MessagingItemType.MAIL);
					}
					// KeywordLoadCount goes up once for each list queued, before the work item is
					// posted. Here that is one for mail and one for attachments.
					Interlocked.Increment(ref AppSettings.SearchSettings.KeywordLoadCount);
					SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem.ProcessResultPayload state = new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem.ProcessResultPayload
					{
						p_ListResult = keywordSearchResult.MailResult,
						p_TotalHitsCount = keywordSearchResult.TotalMailHits
					};
					global::System.Threading.ThreadPool.QueueUserWorkItem(currentOperation.ProcessResult, state);
				}
				if (keywordSearchResult != null && keywordSearchResult.AttachmentResult != null && keywordSearchResult.AttachmentResult.Count > 0)
				{
					hasResults = true;
					InitAttachmentProcessor();
					p_resultCount += keywordSearchResult.TotalAttachmentHits;
					attachmentProcessor.ClearAllCheckedEntry(SelriVel.Tools.SearchUI.MessagingItemType.ATTACHMENT);
					Interlocked.Increment(ref AppSettings.SearchSettings.KeywordLoadCount);
					SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem.ProcessResultPayload attachmentState = new SelriVel.Tools.SearchUI.ProcessResultItem.ProcessResultItem.ProcessResultPayload
					{
						p_ListResult = keywordSearchResult.AttachmentResult,
						p_TotalHitsCount = keywordSearchResult.TotalAttachmentHits
					};
					global::System.Threading.ThreadPool.QueueUserWorkItem(attachmentProcessor.ProcessResult, attachmentState);
				}
				if (hasResults)
				{
					// Blocks the calling thread until KeywordLoadEvwnt is set. If it is never set,
					// this call does not return. Nothing is waited on when neither list had
					// entries.
					AppSettings.SearchSettings.KeywordLoadEvwnt.WaitOne();
				}
				return true;
			}
			catch (global::System.Exception exception2)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "OpenSearchResult", exception2);
				return false;
			}
			finally
			{
				// Runs on every exit, including the null-result and exception paths. Listeners
				// then always get the count (0 when nothing loaded) and the completion callback
				// when subscribed.
				if (exported != null)
				{
					exported(p_resultCount);
				}
				if (completedCallback != null)
				{
					completedCallback();
				}
			}
		}

		/// <summary>
		/// Chooses the processor by the tab's Name string: mail, attachment or appointment results.
		/// CheckAll is set before CheckOrUncheckAll runs. A tab with any other name changes
		/// nothing. A null tab or an unset processor is logged and ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void CheckOrUncheckedResults(global::System.Windows.Forms.TabPage p_TabPage, bool p_CheckState)
		{
			try
			{
				if (p_TabPage.Name == "tabPageMail")
				{
					currentOperation.CheckAll = p_CheckState;
					currentOperation.CheckOrUncheckAll(p_TabPage, p_CheckState);
				}
				else if (p_TabPage.Name == "tabPageAttachment")
				{
					attachmentProcessor.CheckAll = p_CheckState;
					attachmentProcessor.CheckOrUncheckAll(p_TabPage, p_CheckState);
				}
				else if (p_TabPage.Name == "tabPageAppointmentItem")
				{
					appointmentResultsHandler.CheckAll = p_CheckState;
					appointmentResultsHandler.CheckOrUncheckAll(p_TabPage, p_CheckState);
				}
			}
			catch (global::System.Exception exception)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", "CheckOrUncheckedResults", exception);
			}
		}

		/// <summary>
		/// Uses currency format "c0" with an empty symbol to get whole numbers with grouping. Group
		/// sizes {3, 2} put three digits in the last group and two in each group before it. For
		/// example, 1234567 becomes "12,34,567". The NumberFormatInfo is freshly built, so other
		/// settings, such as the negative pattern, are its defaults rather than the user's culture.
		/// Failures are logged and return null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal string GetNumberInFormat(long Number)
		{
			string msg = "GetNumberInFormat";
			string result = null;
			global::System.Globalization.NumberFormatInfo numberFormatInfo = null;
			try
			{
				numberFormatInfo = new global::System.Globalization.NumberFormatInfo();
				numberFormatInfo.CurrencyGroupSeparator = ",";
				numberFormatInfo.CurrencyGroupSizes = new int[2]
				{
					3,
					2
				};
				numberFormatInfo.CurrencySymbol = "";
				result = Number.ToString("c0", numberFormatInfo);
			}
			catch (global::System.Exception exception)
			{
				SelriVel.Tools.SearchUI.SearchUserControl.LogError("BusinessLogic", msg, exception);
			}
			numberFormatInfo = null;
			return result;
		}

		/// <summary>
		/// Trims a leading and trailing special character, as reported by
		/// GetStartCharacterOrEndCharacterIfItisSecialChar, off the match. That character is
		/// written back outside the span. TrimStart and TrimEnd remove every repeat of that
		/// character, not just one. The inner text keeps its own spaces, and a space is also placed
		/// outside the span on each side that had one. A null pState or pEnd adds nothing to the
		/// output.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string HighlightMatchPreservingSpaces(global::System.Text.RegularExpressions.Match match)
		{
			string text = match.Value;
			string pState = null;
			string pEnd = null;
			GetStartCharacterOrEndCharacterIfItisSecialChar(text, out pState, out pEnd);
			if (!global::System.String.IsNullOrEmpty(pState))
			{
				text = text.TrimStart(pState[0]);
			}
			if (!global::System.String.IsNullOrEmpty(pEnd))
			{
				text = text.TrimEnd(pEnd[0]);
			}
			bool startsWithSpace = text.StartsWith(" ");
			bool endsWithSpace = text.EndsWith(" ");
			if (startsWithSpace && endsWithSpace)
			{
				return global::System.Convert.ToString(pState) + " <span style=background-color:" + global::System.Drawing.ColorTranslator.ToHtml(AppSettings.SearchSettings.m_HighlightColor) + ">" + text + "</span> " + global::System.Convert.ToString(pEnd);
			}
			if (startsWithSpace)
			{
				return global::System.Convert.ToString(pState) + " <span style=background-color:" + global::System.Drawing.ColorTranslator.ToHtml(AppSettings.SearchSettings.m_HighlightColor) + ">" + text + "</span>" + global::System.Convert.ToString(pEnd);
			}
			if (endsWithSpace)
			{
				return global::System.Convert.ToString(pState) + "<span style=background-color:" + global::System.Drawing.ColorTranslator.ToHtml(AppSettings.SearchSettings.m_HighlightColor) + ">" + text + "</span> " + global::System.Convert.ToString(pEnd);
			}
			return global::System.Convert.ToString(pState) + "<span style=background-color:" + global::System.Drawing.ColorTranslator.ToHtml(AppSettings.SearchSettings.m_HighlightColor) + ">" + text + "</span>" + global::System.Convert.ToString(pEnd);
		}

		/// <summary>
		/// Wraps the whole match in the same colored span with no special-character or space
		/// handling.
		/// </summary>
		private string WrapHighlight(global::System.Text.RegularExpressions.Match match)
		{
			return "<span style=background-color:" + global::System.Drawing.ColorTranslator.ToHtml(AppSettings.SearchSettings.m_HighlightColor) + ">" + match.Value + "</span>";
		}

		/// <summary>
		/// Both fields start at -1 until something assigns them.
		/// </summary>
		internal class IterationState
		{
			internal int State;

			internal int Current;

			public IterationState()
			{
				State = -1;
				Current = -1;
			}
		}

		/// <summary>
		/// Callback signatures nested in the hub; they carry no behavior of their own.
		/// </summary>
		internal delegate string FieldNameMapper(string FieldName);

		internal delegate void ExportHandler(int p_resultCount);

		internal delegate void CancelHandler();

		internal delegate List<ItemRecord> BodyProvider();

		internal delegate void DataReceivedHandler();

		internal delegate void ResultSorter();

		internal delegate void ItemSelectedHandler();

		internal delegate void ResultCursor(bool Visible);

		internal delegate void ResultPreviewer(SelriVel.Tools.SearchUI.SearchUserControl.SearchType p_SearchType);

		internal delegate void FilterChangedHandler();

		internal delegate void DataSentHandler(string p_tableName);

		internal delegate void ProcessingStateHandler(string p_tableName);

		internal delegate void ErrorRaisedHandler(string p_tableName);

		internal delegate void ConnectionOpenedHandler(int p_start, int p_end);

		internal delegate void PageLoadedHandler(string p_name, SelriVel.Tools.SearchUI.QueryBuilderClass p_objQueryBuilder, SelriVel.Tools.SearchUI.SearchUserControl.SearchType p_searchType, string p_strSearchSubType);

		internal delegate void MessageReceivedHandler(string SavedResultName, List<PrinoVex.ISearch.ISearch.Filter> FolderFilters, ArrayList FilterDetails);

		internal delegate void ConnectionClosedHandler(string SavedResultName, List<PrinoVex.ISearch.ISearch.Filter> FolderFilters, ArrayList FilterDetails);

		internal delegate void StateChangedHandler(SelriVel.Tools.SearchUI.DataTableWithPaging p_dataTableWithPaging, Dictionary<string, SelriVel.Tools.SearchUI.ClassDataTable.GridViewHeaderDetails> visibleColumnsDictionary);

		internal delegate void ItemAddedHandler(List<string> RegexFieldNames);

		internal delegate string ContentFilter(string p_body, PrinoVex.ISearch.ISearch.MessagingItemType p_MessagingItemType);

		internal delegate object FieldValueProvider(object p_ID);

		internal delegate void BeginSearchHandler(PrinoVex.ISearch.SearchParams p_params, out PrinoVex.ISearch.SearchReturnTypeParams p_Result);

		internal delegate List<PrinoVex.ISearch.ISearch.Result> GetSearchResultsHandler(PrinoVex.ISearch.GetResultsParams objGetResultsParams);

		internal delegate SelriVel.UI.MailPreview.RegularExpressionTemplate ItemRemovedHandler(string RegexTemplate);

		internal delegate System.Collections.ArrayList FacetCounter();

		internal delegate System.Collections.Generic.List<string> SearchTimer();

		internal delegate System.Collections.ArrayList MessageSentHandler();
	}
}
