using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using TORTEZA;
using SelriVel.Tools.SearchUI.ProcessResultItem;
using TORTEZA.SysMessagingItems;
using PrinoVex.ISearch;
using SelriVel.UI;
using SelriVel.UI.MailPreview;

namespace SelriVel.Tools.SearchUI
{
    internal partial class BusinessLogic
    {
        internal class MatchDetails
        {
            internal int StartIndex;
            internal int Length;

            /// <summary>
            /// c'tor
            /// </summary>
            public MatchDetails()
            {
                this.StartIndex = -1;
                this.Length = -1;
            }
        }

        /// Finds the actual index position of string occurance within the body.
        /// This function was created because searching with RegEx does not support Multiline body search
        /// We are manually doing this here, finding and calculating character(\n) in string
        /// We need to do these calculations (adding/subtracting to get the index match) in attempt to calculate the exact index of the given string.
        /// 1. Search index of given pattern.
        /// 2. Calculate how many turns occurs while finding index within the given substring of body.  
        /// 3. Get index position within the given substring 
        /// 4. Add the indexposition of the given substring + index of the pattern within the substring 
        /// 5. Calculate the number of new lines occurs within the sub string of body, 
        /// 6. Number of turns + substring index + position of pattern within sub string 
        /// 7. Total is the actual index position within the complete body.
        private int FindOneOccuranceWithinBody(string OriginalText, string SearchToken, RegularExpressionTemplate p_template, out string MatchedString)
        {
            const string FUNC_NAME = "FindOneOccurance";
            int TotalTurns = -1;
            string PlainBody = null;
            string strStartBodyTag = "<body";
            string strEndBodyTag = "</body>";
            string strGreaterThanSymbol = ">";
            string strLessThanSymbol = "<";
            string strPattern = null;
            MatchedString = null;
            try
            {
                if (!string.IsNullOrEmpty(OriginalText))
                {
                    //We need the position of actual match only if the match found within the body
                    //If found in header and body both we need only the index of match found within body
                    if (OriginalText.ToLower().Contains(strStartBodyTag))
                    {
                        //Substring of OriginalText is used find the starting point of body 
                        //because body might contain += operator. 
                        //A turn will be incremented while searching for the the pattern.
                        //On finding the pattern, find the start of the body.
                        //In PlainBody we will get the exact(Actual) body form original html
                        int indexStartBodyTag = OriginalText.IndexOf(strStartBodyTag, StringComparison.OrdinalIgnoreCase);
                        int indexEndBodyTag = OriginalText.LastIndexOf(strEndBodyTag, StringComparison.OrdinalIgnoreCase);
                        if (indexEndBodyTag < indexStartBodyTag)
                        {
                            indexEndBodyTag = OriginalText.Length;
                        }
                        PlainBody = OriginalText.Substring(indexStartBodyTag, indexEndBodyTag - indexStartBodyTag);
                        int indexOfSymbolGreater = PlainBody.IndexOf(strGreaterThanSymbol);
                        string SubStringOfOriginalText = PlainBody.Substring(indexOfSymbolGreater + 1);
                        if (!string.IsNullOrEmpty(SubStringOfOriginalText))
                        {
                            indexOfSymbolGreater += SubStringOfOriginalText.Length - SubStringOfOriginalText.TrimStart().Length;
                            SubStringOfOriginalText = SubStringOfOriginalText.Trim();
                            if (p_template == RegularExpressionTemplate.MatchStartOfWord_SearchToken)
                            {
                                //Does the string has some HTML content or its plain html.
                                //HTMl may have some tables, with its own page setup
                                //or may have attachments with HTMl
                                //or may be more complex
                                if (SubStringOfOriginalText.Contains(strLessThanSymbol))
                                {
                                    //string may not have a single HTML Tag, but maybe table with cell setup
                                    //so lets search for the first HTML tag
                                    int IndexOfClosingTag = SubStringOfOriginalText.IndexOf(strLessThanSymbol);
                                    int BackupIndexOfClosingTag = IndexOfClosingTag;
                                    string BackupSubStringOfOriginalText = SubStringOfOriginalText;
                                    bool bIsNewSubString = true;
                                    int TailLengthFromPreviousDocuement = 0;
                                    while ((!string.IsNullOrEmpty(BackupSubStringOfOriginalText)) && (BackupIndexOfClosingTag == 0))
                                    {
                                        try
                                        {
                                            //There maybe case where there no > for nestest div table
                                            int IndexOfBodyContextStart = BackupSubStringOfOriginalText.IndexOf(strGreaterThanSymbol);
                                            if (IndexOfBodyContextStart != -1)
                                            {
                                                BackupSubStringOfOriginalText = BackupSubStringOfOriginalText.Substring(BackupSubStringOfOriginalText.IndexOf(strGreaterThanSymbol) + 1);
                                                if (bIsNewSubString)
                                                {
                                                    bIsNewSubString = false;
                                                    //Why we add this index.
                                                    //Because we are manually calculating string index in the body
                                                    //On first occurance, we will not be able to find the correct length of the tail
                                                    //Comparing tail with separator character we can find out how many have been through
                                                    BackupIndexOfClosingTag = BackupSubStringOfOriginalText.IndexOf(strLessThanSymbol);
                                                    TailLengthFromPreviousDocuement = IndexOfBodyContextStart + BackupIndexOfClosingTag + 1;
                                                }
                                                else
                                                {
                                                    int BackupClosingTag = BackupIndexOfClosingTag;
                                                    BackupIndexOfClosingTag = BackupSubStringOfOriginalText.IndexOf(strLessThanSymbol);
                                                    if (BackupIndexOfClosingTag != -1)
                                                    {
                                                        TailLengthFromPreviousDocuement = TailLengthFromPreviousDocuement + IndexOfBodyContextStart + 1;
                                                    }
                                                    else
                                                    {
                                                        TailLengthFromPreviousDocuement = TailLengthFromPreviousDocuement + IndexOfBodyContextStart;
                                                        BackupIndexOfClosingTag = BackupClosingTag;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            //We can ignore any errors on content start
                                        }
                                    }

                                    if (BackupIndexOfClosingTag > 0)
                                    {
                                        strPattern = GetReqularExpression(SearchToken, p_template);
                                        Match objMatch = System.Text.RegularExpressions.Regex.Match(BackupSubStringOfOriginalText, strPattern, RegexOptions.IgnoreCase);
                                        if (objMatch != null && objMatch.Success)
                                        {
                                            //Match pattern index within the found string section, i.e not the complete body not the orignial text, but within a sub string within.
                                            int indexOfPattern = objMatch.Index;
                                            if (TailLengthFromPreviousDocuement != 0)
                                            {
                                                //Use tail length as the substring index
                                                indexOfPattern = TailLengthFromPreviousDocuement;
                                            }

                                            MatchedString = objMatch.Value;
                                            int totalTurnsOfFoundBody = indexOfSymbolGreater;
                                            totalTurnsOfFoundBody = indexOfPattern + totalTurnsOfFoundBody + 1;
                                            TotalTurns = indexStartBodyTag + totalTurnsOfFoundBody + 1;
                                        }
                                    }
                                }
                                else
                                {
                                    strPattern = GetReqularExpression(SearchToken, p_template);
                                    Match objMatch = System.Text.RegularExpressions.Regex.Match(SubStringOfOriginalText, strPattern, RegexOptions.IgnoreCase);
                                    if (objMatch != null && objMatch.Success)
                                    {
                                        //Match pattern index within the found string section, i.e not the complete body not the orignial text, but within a sub string within.
                                        //Found a > no HTML occurance. so lets include actual matching index within the complete body
                                        int indexOfPattern = objMatch.Index;
                                        MatchedString = objMatch.Value;
                                        int totalTurnsOfFoundBody = indexOfSymbolGreater;
                                        totalTurnsOfFoundBody = indexOfPattern + totalTurnsOfFoundBody + 1;
                                        TotalTurns = indexStartBodyTag + totalTurnsOfFoundBody + 1;
                                    }
                                }
                            }
                            else if (p_template == RegularExpressionTemplate.MatchEndOfWord_SearchToken)
                            {
                                //Does the string has some HTML content or its plain html.
                                //HTMl may have some tables, with its own page setup
                                //or may have attachments with HTMl
                                //or may be more complex
                                if (SubStringOfOriginalText.Contains(strGreaterThanSymbol))
                                {
                                    int IndexOfBodyContextStart = SubStringOfOriginalText.LastIndexOf(strGreaterThanSymbol);
                                    int BackupIndexOfBodyContextStart = IndexOfBodyContextStart;
                                    string BackupSubStringOfOriginalText = SubStringOfOriginalText;
                                    bool bIsNewIteration = true;
                                    int IndexOfLastGreaterThanSymbol = -1;
                                    while ((!string.IsNullOrEmpty(BackupSubStringOfOriginalText)) && (BackupIndexOfBodyContextStart == (BackupSubStringOfOriginalText.Length - 1)))
                                    {
                                        try
                                        {
                                            if (bIsNewIteration)
                                            {
                                                bIsNewIteration = false;
                                                BackupIndexOfBodyContextStart = BackupSubStringOfOriginalText.IndexOf(strGreaterThanSymbol);
                                                IndexOfLastGreaterThanSymbol = BackupSubStringOfOriginalText.LastIndexOf(strLessThanSymbol);
                                            }
                                            else
                                            {
                                                BackupSubStringOfOriginalText = BackupSubStringOfOriginalText.Substring(0, IndexOfLastGreaterThanSymbol);
                                                BackupIndexOfBodyContextStart = BackupSubStringOfOriginalText.IndexOf(strGreaterThanSymbol);
                                                IndexOfLastGreaterThanSymbol = BackupSubStringOfOriginalText.LastIndexOf(strLessThanSymbol);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            //We can ignore any errors on content start
                                            break;
                                        }
                                    }
                                    if (IndexOfBodyContextStart < (BackupSubStringOfOriginalText.Length - 1))
                                    {
                                        strPattern = GetReqularExpression(SearchToken, p_template);
                                        Match objMatch = System.Text.RegularExpressions.Regex.Match(BackupSubStringOfOriginalText, strPattern, RegexOptions.IgnoreCase);
                                        if (objMatch != null && objMatch.Success)
                                        {
                                            //Match pattern index within the found string section, i.e not the complete body not the orignial text, but within a sub string within.
                                            int indexOfPattern = objMatch.Index;
                                            MatchedString = objMatch.Value;
                                            int totalTurnsOfFoundBody = indexOfSymbolGreater;
                                            totalTurnsOfFoundBody = indexOfPattern + totalTurnsOfFoundBody + 1;
                                            TotalTurns = indexStartBodyTag + totalTurnsOfFoundBody + 1;
                                        }
                                    }
                                }
                                else
                                {
                                    strPattern = GetReqularExpression(SearchToken, p_template);
                                    Match objMatch = System.Text.RegularExpressions.Regex.Match(SubStringOfOriginalText, strPattern, RegexOptions.IgnoreCase);
                                    if (objMatch != null && objMatch.Success)
                                    {
                                        //Match pattern index within the found string section, i.e not the complete body not the orignial text, but within a sub string within.
                                        //Found a > no HTML occurance. so lets include actual matching index within the complete body
                                        int indexOfPattern = objMatch.Index;
                                        MatchedString = objMatch.Value;
                                        int totalTurnsOfFoundBody = indexOfSymbolGreater;
                                        totalTurnsOfFoundBody = indexOfPattern + totalTurnsOfFoundBody + 1;
                                        TotalTurns = indexStartBodyTag + totalTurnsOfFoundBody + 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", FUNC_NAME, ex);
            }
            finally
            {
            }
            return TotalTurns;
        }

        public string ReplaceOneOccurance(string text, string search, string replace, int Index, int length)
        {
            const string FUNC_NAME = "ReplaceOneOccurance";
            string ResultString = null;
            string strFinalString = text;
            try
            {
                if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(search))
                {
                    strFinalString = text.Substring(0, Index) + replace + text.Substring(Index + length);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", FUNC_NAME, ex);
            }
            finally
            {
                text = null;
                search = null;
                replace = null;
            }
            return strFinalString;
        }

        /// <summary>
        /// Modify the given Token to return the appropriate regualr expression i.e when using Multiline or Singleline
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="p_template"></param>
        /// <returns></returns>
        private string GetReqularExpression(string Token, RegularExpressionTemplate p_template)
        {
            const string FUNC_NAME = "GetReqularExpression";
            string strBodyRegEx = null;
            string regex = @"[^\w]";

            try
            {
                if (p_template == RegularExpressionTemplate.MatchStartOfWord_SearchToken)
                {
                    strBodyRegEx = "^" + regex + "*" + Token;
                }
                else if (p_template == RegularExpressionTemplate.MatchEndOfWord_SearchToken)
                {
                    strBodyRegEx = Token + regex + "*$";
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", FUNC_NAME, ex);
            }
            return strBodyRegEx;
        }


        #region Tokens for AutoPreview

        /// <summary>
        /// For AutoPreview only first token is presented
        /// </summary>
        /// <param name="p_objEmailItem"></param>
        /// <returns></returns>
        internal Tokens[] GetTokensForAutoPreview(TORTEZA.SysMessagingItems.Mail p_objEmailItem)
        {
            string strInputString = string.Empty;

            Tokens[] OccurenceList = null;
            try
            {
                if (p_objEmailItem == null)
                {
                    SearchUserControl.LogError("BusinessLogic", "GetTokensForAutoPreview", new Exception("f_objEmailItem is null"));
                    return null;
                }

                //input string should have the following priority HTMLView/Rtfview/"TextView"
                if (string.IsNullOrEmpty(p_objEmailItem.HTMLBody) == false)
                {
                    strInputString = p_objEmailItem.HTMLBody;
                    strInputString = HTMLToPlainText(strInputString).Replace('\r', '\n');
                }
                else if (p_objEmailItem.ByteArrHtmlBody != null && p_objEmailItem.ByteArrHtmlBody.Length > 0)
                {
                    strInputString = GetHtmlBodyFromByteArr(p_objEmailItem);
                    strInputString = HTMLToPlainText(strInputString).Replace('\r', '\n');
                }
                else if (string.IsNullOrEmpty(p_objEmailItem.RTFBody) == false)
                {
                    RichTextBox rtb = new RichTextBox();
                    rtb.Rtf = p_objEmailItem.RTFBody;

                    strInputString = rtb.Text;

                    rtb.Dispose();
                    rtb = null;
                }
                else
                {
                    strInputString = p_objEmailItem.Body;
                }
                if(string.IsNullOrEmpty(strInputString) == false)
                {
                    strInputString = strInputString.Trim();
                }
                OccurenceList = this.GetFirstOccurrence(strInputString);
                return OccurenceList;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "GetTokensForAutoPreview", ex);
            }
            finally
            {
                p_objEmailItem = null;
            }
            return OccurenceList;
        }
        #endregion

        private string HTMLToPlainText(string source)
        {
            string result = "";
            try
            {
                // Remove HTML Development formatting
                // Replace line breaks with space
                // because browsers inserts space
                result = source.Replace("\r", " ");
                // Replace line breaks with space
                // because browsers inserts space
                result = result.Replace("\n", " ");
                // Remove step-formatting
                result = result.Replace("\t", string.Empty);
                // Remove repeating spaces because browsers ignore them
                result = Regex.Replace(result, @"( )+", " ");

                // Remove the header (prepare first by clearing attributes)
                result = Regex.Replace(result, @"<( )*head([^>])*>", "<head>", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(<( )*(/)( )*head( )*>)", "</head>", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, "(<head>).*(</head>)", string.Empty, RegexOptions.IgnoreCase);

                // remove all scripts (prepare first by clearing attributes)
                result = Regex.Replace(result, @"<( )*script([^>])*>", "<script>", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(<( )*(/)( )*script( )*>)", "</script>", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(<script>).*(</script>)", string.Empty, RegexOptions.IgnoreCase);

                // remove all styles (prepare first by clearing attributes)
                result = Regex.Replace(result, @"<( )*style([^>])*>", "<style>", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(<( )*(/)( )*style( )*>)", "</style>", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(<style>).*(</style>)", string.Empty, RegexOptions.IgnoreCase);

                // remove <td> tags
                result = Regex.Replace(result, @"<( )*td([^>])*>", string.Empty, RegexOptions.IgnoreCase);

                // remove <BR> and <LI> tags
                result = Regex.Replace(result, @"<( )*br( )*>", string.Empty, RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"<( )*li( )*>", string.Empty, RegexOptions.IgnoreCase);

                // remove <P>, <DIV> and <TR> tags
                result = Regex.Replace(result, @"<( )*div([^>])*>", string.Empty, RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"<( )*tr([^>])*>", string.Empty, RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"<( )*p([^>])*>", string.Empty, RegexOptions.IgnoreCase);

                // Remove remaining tags like <a>, links, images,
                // comments etc - anything that's enclosed inside < >
                result = Regex.Replace(result, @"<[^>]*>", string.Empty, RegexOptions.IgnoreCase);

                //Note:
                // There can be " ", scii 32, and there can be " ", unicode alt+0160, which is not same.
                //In htmlContent, "&#160;" is also there, which is alt+0160, unicode, also known as none breaking space.
                result = Regex.Replace(result, "\u00A0", " ", RegexOptions.IgnoreCase);

                // replace special characters:
                result = Regex.Replace(result, @"&bull;", " * ", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&lsaquo;", "<", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&rsaquo;", ">", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&trade;", "(tm)", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&frasl;", "/", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&lt;", "<", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&gt;", ">", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&copy;", "(c)", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&reg;", "(r)", RegexOptions.IgnoreCase);
                // Remove all others
                result = Regex.Replace(result, @"&(.{2,6});", string.Empty, RegexOptions.IgnoreCase);

                result = result.Replace("\r", "\n");

                result = result.Replace("\r", " ");
                result = result.Replace("\t", string.Empty);

                //Character encoding problem with Auto Preview
                result = Regex.Replace(result, @"<!--([^>])*>*<([^>])*-->", " ");
                result = Regex.Replace(result, @"<(.|\n)*?>", " ");
                return result;
            }
            catch (OutOfMemoryException ex)
            {
                SearchUserControl.LogError("BusinessLogic", "HTMLToPlainText(source.Length = " + source.Length.ToString() + ")", ex);
                return result;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "HTMLToPlainText", ex);
                return result;
            }
            finally
            {
                source = null;
            }
        }

        internal delegate void DataTableCreated(DataTableWithPaging p_dataTableWithPaging, Dictionary<string, ClassDataTable.GridViewHeaderDetails> visibleColumnsDictionary);
        internal delegate void DataTableUpdated(int p_start, int p_end);
        internal delegate void dDisableLoadingToolStrip();
        internal delegate void dEnableLoadingToolStrip();
        internal delegate void delegate_enableResultSet(string p_tableName);
        internal delegate string GetActualFieldNameDelegate(string FieldName);
        internal delegate ArrayList GetDynamicFilterDetailsDelegate();
        internal delegate string GetHighlightedToken(string p_body, PrinoVex.ISearch.ISearch.MessagingItemType p_MessagingItemType);
        internal delegate ArrayList GetPreDefinedFilterDetailsDelegate();
        internal delegate List<string> GetRegexColNamesForAdvanceSearchDelegate();
        internal delegate RegularExpressionTemplate GetRegexTemplateObjectDelegate(string RegexTemplate);
        internal delegate object GetResultObject(object p_ID);
        internal delegate List<CompleteSearchResult> GetSavedSearchHighlightTokens();
        internal delegate void HideDataTableProcessing(string p_tableName);
        internal delegate void LoadAdvanceSearchFiltersDelegate(string SavedResultName, List<PrinoVex.ISearch.ISearch.Filter> FolderFilters, System.Collections.ArrayList FilterDetails);
        internal delegate void LoadFilters(string p_name, QueryBuilderClass p_objQueryBuilder, SearchUserControl.SearchType p_searchType, string p_strSearchSubType);
        internal delegate void LoadPreDefinedSearchFiltersDelegate(string SavedResultName, List<PrinoVex.ISearch.ISearch.Filter> FolderFilters, System.Collections.ArrayList FilterDetails);
        internal delegate List<PrinoVex.ISearch.ISearch.Result> OnGetSearchResultsDelegate(PrinoVex.ISearch.GetResultsParams objGetResultsParams);
        internal delegate void SetRegexColNamesOnOpenSearchResultsForAdvanceSearchDelegate(List<string> RegexFieldNames);
        internal delegate void ShowDataTableProcessing(string p_tableName);
        internal delegate void ShowOrHideTopCheckBoxDelegate(bool Visible);
        internal delegate void StartSearchButtonClick(PrinoVex.ISearch.SearchParams p_params, out PrinoVex.ISearch.SearchReturnTypeParams p_Result);
        internal delegate void StartSearchDelegate(SearchUserControl.SearchType p_SearchType);
        internal delegate void StopSearchEngine();
        internal delegate void UpdateFoundResultItemCount(int p_resultCount);
        internal delegate void searchCompleted();
        internal delegate void searchStoped();

        #region Search Keyword Functions
        public ISearch.KeywordSearchResult DeSerialize(string p_strDeSerialiseFilePath)
        {
            const string FUNC_Name = "DeSerialize";
            FileStream objFilestream = null;
            BinaryFormatter formatter = null;
            ISearch.KeywordSearchResult result = null;
            try
            {
                formatter = new BinaryFormatter();
                formatter.Binder = new SavedResultsBinder();
                if (!System.IO.File.Exists(p_strDeSerialiseFilePath)) return result;
                objFilestream = System.IO.File.Open(p_strDeSerialiseFilePath, FileMode.Open);
                result = (ISearch.KeywordSearchResult)formatter.Deserialize(objFilestream);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", FUNC_Name, ex);
            }
            finally
            {
                if (objFilestream != null)
                    objFilestream.Close();
                objFilestream = null; ;
                formatter = null;
            }
            return result;
        }

        /// <summary>
        ///  This method create MailResultArray and AttachmentResultArray according to passed string and creats a new object of the Process Result classes.
        /// </summary>
        /// <param name="Keyword">Keyword to search.</param>
        /// <param name="path">Path of the saved keyword search result.</param>
        /// <returns></returns>
        public bool ProcessKeyWordSearchResult(string Keyword, string path)
        {
            int resultCount = 0;
            ISearch.KeywordSearchResult searchResult = null;
            bool bIsMail = false;
            try
            {

                ResetAll();
                // Every ProcessResult sets the event; it is reset so the wait below lasts until
                // this load's grids are filled.
                MessageClass.KeywordLoadEvwnt.Reset();
                m_objQueryBuilder = new QueryBuilderClass();
                m_objQueryBuilder.m_globalFilter = Keyword;

                m_highlightingTokensDictionary = createHighlightingTokens(m_objQueryBuilder, SearchUserControl.SearchType.General, PrinoVex.ISearch.ISearch.SearchMode.GLOBAL_SEARCH, null);

                createObject_ProcessMailResult();
                searchResult = DeSerialize(path);

                if (searchResult == null)
                {
                    Exception ex = new Exception("searchResult is null.");
                    SearchUserControl.LogError("BusinessLogic", "OpenSearchResult", ex);
                    return false;
                }

                if (searchResult != null && searchResult.MailResult != null && searchResult.MailResult.Count > 0)
                {
                    bIsMail = true;
                    resultCount += searchResult.TotalMailHits;

                    if (m_ProcessMailResultItem != null)
                        m_ProcessMailResultItem.ClearAllCheckedEntry(MessagingItemType.MAIL);
                    System.Threading.Interlocked.Increment(ref MessageClass.KeywordLoadCount);
                    ProcessResultItem.ProcessResultItem.ProcessResultParams p = new ProcessResultItem.ProcessResultItem.ProcessResultParams();
                    p.ResultArray = searchResult.MailResult;
                    p.ResultsCount = searchResult.TotalMailHits;
                    System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(m_ProcessMailResultItem.ProcessResult), p);
                }

                if (searchResult != null && searchResult.AttachmentResult != null && searchResult.AttachmentResult.Count > 0)
                {
                    bIsMail = true;
                    createObject_ProcessAttachmentResult();
                    resultCount += searchResult.TotalAttachmentHits;
                    m_ProcessAttachmentResult.ClearAllCheckedEntry(MessagingItemType.ATTACHMENT);
                    System.Threading.Interlocked.Increment(ref MessageClass.KeywordLoadCount);
                    ProcessResultItem.ProcessResultItem.ProcessResultParams p = new ProcessResultItem.ProcessResultItem.ProcessResultParams();
                    p.ResultArray = searchResult.AttachmentResult;
                    p.ResultsCount = searchResult.TotalAttachmentHits;
                    System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(m_ProcessAttachmentResult.ProcessResult), p);
                }
                if (bIsMail)
                {
                    MessageClass.KeywordLoadEvwnt.WaitOne();
                }
                return true;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "OpenSearchResult", ex);
                return false;
            }
            finally
            {
                if (bj != null)
                    bj(resultCount);
                if (bf != null)
                    bf();
            }
        }
        #endregion

        internal void CheckOrUncheckedResults(TabPage p_TabPage, bool p_CheckState)
        {
            try
            {
                if (p_TabPage.Name == "tabPageMail")
                {
                    this.m_ProcessMailResultItem.CheckAll = p_CheckState;
                    m_ProcessMailResultItem.CheckOrUncheckAll(p_TabPage, p_CheckState);
                }
                else if (p_TabPage.Name == "tabPageAttachment")
                {
                    this.m_ProcessAttachmentResult.CheckAll = p_CheckState;
                    m_ProcessAttachmentResult.CheckOrUncheckAll(p_TabPage, p_CheckState);
                }
                else if (p_TabPage.Name == "tabPageAppointmentItem")
                {
                    this.m_ProcessCalenderResult.CheckAll = p_CheckState;
                    m_ProcessCalenderResult.CheckOrUncheckAll(p_TabPage, p_CheckState);
                }
            }
            catch (Exception ex) { SearchUserControl.LogError("BusinessLogic", "CheckOrUncheckedResults", ex); }
        }

        internal string GetNumberInFormat(long Number)
        {
            const string FUNC_NAME = "GetNumberInFormat";
            string strNumber = null;
            System.Globalization.NumberFormatInfo nInfo = null;
            try
            {
                nInfo = new System.Globalization.NumberFormatInfo();
                nInfo.CurrencyGroupSeparator = ",";
                nInfo.CurrencyGroupSizes = new int[] { 3, 2 };
                nInfo.CurrencySymbol = "";
                strNumber = Number.ToString("c0", nInfo);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", FUNC_NAME, ex);
            }
            nInfo = null;
            return strNumber;
        }
        private string cc(Match m)
        {
            string val = m.Value;
            string firstcharacter = null;
            string lastcharacter = null;
            GetStartCharacterOrEndCharacterIfItisSecialChar(val, out firstcharacter, out lastcharacter);

            if (!string.IsNullOrEmpty(firstcharacter))
            {
                val = val.TrimStart(firstcharacter[0]);
            }
            if (!string.IsNullOrEmpty(lastcharacter))
            {
                val = val.TrimEnd(lastcharacter[0]);
            }

            bool starts_with_space = val.StartsWith(" ");
            bool starts_with_newline = val.EndsWith(" ");

            if (starts_with_space && starts_with_newline)
            {
                return Convert.ToString(firstcharacter) + " <span style=background-color:" + ColorTranslator.ToHtml(MessageClass.m_textHighlightColor) + ">" + val + "</span> " + Convert.ToString(lastcharacter);
            }
            else if (starts_with_space)
            {
                return Convert.ToString(firstcharacter) + " <span style=background-color:" + ColorTranslator.ToHtml(MessageClass.m_textHighlightColor) + ">" + val + "</span>" + Convert.ToString(lastcharacter);
            }
            else if (starts_with_newline)
            {
                return Convert.ToString(firstcharacter) + "<span style=background-color:" + ColorTranslator.ToHtml(MessageClass.m_textHighlightColor) + ">" + val + "</span> " + Convert.ToString(lastcharacter);
            }
            else
            {
                return Convert.ToString(firstcharacter) + "<span style=background-color:" + ColorTranslator.ToHtml(MessageClass.m_textHighlightColor) + ">" + val + "</span>" + Convert.ToString(lastcharacter);
            }
        }
    }
}
