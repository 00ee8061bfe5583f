/*
 * Maps search modes, builds per-item-type highlight token groups from a query's UI filters, and
 * decodes stored HTML bytes using their declared charset. It also raises reset and refresh
 * callbacks and deletes temporary preview files. Saved searches live in one binary file,
 * m_SavedResultsFileName, which holds a SearchRequest whose completeSearchResultDictionary maps
 * names to ItemRecord entries. Saving reads the whole store, replaces the named entry and writes
 * it all back. Opening reads the store and hands the stored query or filter details to listeners
 * through events chosen by search type. Every read refreshes the folderPaths field with the
 * current names, and reads recreate the file when it is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using TORTEZA.SysMessagingItems;
using SelriVel.Tools.SearchUI;
using SelriVel.Tools.SearchUI.UserControls.AdvanceSearch;
using SelriVel.Tools.SearchUI.UserControls.PreDefinedSearch;
using SelriVel.UI.MailPreview;
using PrinoVex.ISearch;
using HhH517tU87qoZFfp08I;
using FhP6EKFPSlye4hFaq7;
using MsrooS6S330lkjEeI3;
using aM83QfU0RYmkZIIM0p;

namespace App.MailPreview
{
    using MailPreview = SelriVel.UI.MailPreview;

    internal partial class EventHub
    {
        #region First Search Level Related

        /// <summary>
        /// Each of the six known search modes maps to the MailPreview value of the same name. Any
        /// other value keeps the Contained default.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal MailPreview.SearchMode GetMailPreviewSearchMode(ISearch.SearchMode p_SearchMode)
        {
            MailPreview.SearchMode MailPreviewSearchMode = MailPreview.SearchMode.Contained;
            try
            {
                if (p_SearchMode == ISearch.SearchMode.Condition)
                {
                    MailPreviewSearchMode = MailPreview.SearchMode.Condition;
                }
                else if (p_SearchMode == ISearch.SearchMode.Contained)
                {
                    MailPreviewSearchMode = MailPreview.SearchMode.Contained;
                }
                else if (p_SearchMode == ISearch.SearchMode.EndWith)
                {
                    MailPreviewSearchMode = MailPreview.SearchMode.EndWith;
                }
                else if (p_SearchMode == ISearch.SearchMode.Exact)
                {
                    MailPreviewSearchMode = MailPreview.SearchMode.Exact;
                }
                else if (p_SearchMode == ISearch.SearchMode.NotContain)
                {
                    MailPreviewSearchMode = MailPreview.SearchMode.NotContain;
                }
                else if (p_SearchMode == ISearch.SearchMode.StartWith)
                {
                    MailPreviewSearchMode = MailPreview.SearchMode.StartWith;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "GetMailPreviewSearchMode", ex);
            }
            return MailPreviewSearchMode;
        }

        /// <summary>
        /// A null or empty list gives false. Otherwise List.Contains compares names with ordinary
        /// case-sensitive string equality.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsRegexField(string FieldName, List<string> RegexFieldNames)
        {
            string _strMethodName = "IsRegexField";
            bool IsRegexField = false;
            try
            {
                if (RegexFieldNames != null && RegexFieldNames.Count > 0)
                {
                    if (RegexFieldNames.Contains(FieldName))
                    {
                        IsRegexField = true;
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", _strMethodName, ex);
            }
            return IsRegexField;
        }

        /// <summary>
        /// Creates mailpreview highlighting tokens from query
        /// </summary>
        /// <param name="query"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Dictionary<MessagingItemType, HighlightGroup> BuildHighlightTokens(QueryBuilderClass query, SearchUserControl.SearchType type)
        {
            // Only criteria stored under FilterType.None are used. An item type without that key
            // gets no group, because continue skips the Add while finally still runs. Each
            // Filter's Operand1 is mapped by fieldNameMapper to one field name or a
            // comma-separated list. Every name then gets a token holding Operand2 in the current
            // highlight color with Exact mode. Predefined searches use the PreDefined_RegEx
            // template and all others Custom_RegEx.
            Dictionary<MessagingItemType, HighlightGroup> HighlightTokensDictinary = new Dictionary<MessagingItemType, HighlightGroup>();
            try
            {
                string criteria = query.GetGlobalFilter();
                if (query.GetFiltersFromUI() != null)
                {
                    foreach (var item in query.GetFiltersFromUI())
                    {
                        ArrayList criterionList = null;
                        HighlightGroup tokenDictionary = new HighlightGroup();
                        try
                        {
                            if (item.Value.ContainsKey(FilterType.None)) criterionList = item.Value[FilterType.None];
                            if (criterionList == null)
                                continue;

                            foreach (var item1 in criterionList)
                            {
                                ISearch.Filter singleFilter = null;
                                try
                                {
                                    if (!(item1 is ISearch.Filter))
                                        continue;

                                    singleFilter = (ISearch.Filter)item1;
                                    RegularExpressionTemplate regexType = RegularExpressionTemplate.Custom_RegEx;

                                    if (type == SearchUserControl.SearchType.PreDefined)
                                    {
                                        regexType = RegularExpressionTemplate.PreDefined_RegEx;
                                    }
                                    string strInputFields = null;

                                    // With no fieldNameMapper set, strInputFields stays null. The
                                    // Contains call below then throws, and the per-filter catch
                                    // logs it and skips that filter.
                                    if (fieldNameMapper != null)
                                    {
                                        strInputFields = fieldNameMapper(singleFilter.Operand1);

                                    }

                                    if (!strInputFields.Contains(","))
                                    {
                                        tokenDictionary.Add(strInputFields, new HighlightTokens(singleFilter.Operand2, AppSettings.SearchSettings.m_HighlightColor, regexType, MailPreview.SearchMode.Exact));
                                    }
                                    else
                                    {
                                        // Empty pieces are dropped but spaces are not trimmed.
                                        // "Subject,Body,," gives "Subject" and "Body", while
                                        // "Subject, Body" gives "Subject" and " Body".
                                        string[] inputFields = strInputFields.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                                        foreach (var singleFieldName in inputFields)
                                        {
                                            tokenDictionary.Add(singleFieldName, new HighlightTokens(singleFilter.Operand2, AppSettings.SearchSettings.m_HighlightColor, regexType, MailPreview.SearchMode.Exact));
                                        }
                                    }
                                }

                                catch (Exception ex)
                                {
                                    SearchUserControl.LogError("BusinessLogic", "createHighlightingTokens", ex);

                                }

                            }
                            // A group is added for every item type whose None list was found, even
                            // if each filter in it was skipped.
                            HighlightTokensDictinary.Add(item.Key, tokenDictionary);
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError("BusinessLogic", "createHighlightingTokens", ex);

                        }

                        finally
                        {
                            criterionList = null;
                            tokenDictionary = null;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "createHighlightingTokens", ex);
            }


            return HighlightTokensDictinary;
        }

        #endregion

        #region Mailgrid Click Events and related methods
        /// <summary>
        /// The bytes are first read as UTF-8 only to find a "charset=" declaration in the markup.
        /// The real decoding then uses InternetCodepage when it is not -1. Otherwise UTF-8 is used
        /// when the charset contains "unicode" (case-sensitive) or is blank, and the named encoding
        /// in every other case. An unknown charset name makes GetEncoding throw; that is logged and
        /// null is returned. A null mail item or empty byte array also returns null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal string GetHtmlBody(Mail Mail)
        {
            string CharacterSet = "";
            string rHTMLBody = null;
            try
            {
                if (Mail != null)
                {
                    if (Mail.ByteArrHtmlBody != null && Mail.ByteArrHtmlBody.Length != 0)
                    {
                        string strHtmlBody = new UTF8Encoding().GetString(Mail.ByteArrHtmlBody);
                        string charset = "charset=";
                        int encodingPos = strHtmlBody.IndexOf(charset, StringComparison.OrdinalIgnoreCase);
                        int encodingEndPos = -1;
                        int encodingLength = 0;
                        Encoding encode = null;
                        if (encodingPos != -1)
                        {
                            // The value starts right after "charset=", and one opening double
                            // quote is skipped. It ends at the next quote, or failing that the
                            // next ";", or failing that the next space, searched from one
                            // character further on. Example: 'charset="windows-1252"' yields
                            // "windows-1252". If no end is found, CharacterSet stays "" and UTF-8
                            // is chosen.
                            encodingPos = encodingPos + charset.Length;
                            if (encodingPos < strHtmlBody.Length && strHtmlBody[encodingPos] == '"')
                                encodingPos++;
                            encodingEndPos = strHtmlBody.IndexOf("\"", encodingPos + 1);
                            if (encodingEndPos == -1)
                                encodingEndPos = strHtmlBody.IndexOf(";", encodingPos + 1);
                            if (encodingEndPos == -1)
                                encodingEndPos = strHtmlBody.IndexOf(" ", encodingPos + 1);
                            if (encodingEndPos != -1 && encodingEndPos > encodingPos)
                                encodingLength = encodingEndPos - encodingPos;
                            if (encodingLength > 0)
                                CharacterSet = strHtmlBody.Substring(encodingPos, encodingLength);
                        }

                        if (Mail.InternetCodepage != -1)
                            encode = System.Text.Encoding.GetEncoding(Mail.InternetCodepage);
                        else if (CharacterSet.Contains("unicode") || CharacterSet.Trim() == "")
                            encode = System.Text.Encoding.GetEncoding("utf-8");
                        else
                        {
                            encode = System.Text.Encoding.GetEncoding(CharacterSet);
                        }

                        rHTMLBody = encode.GetString(Mail.ByteArrHtmlBody) + "";
                        strHtmlBody = null;
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "GetHtmlBody", ex);

            }
            finally
            {
                Mail = null;
            }

            return rHTMLBody;
        }

        #endregion

        /// <summary>
        /// Raises sessionEnded only when a handler is attached.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
        public void NotifyResetRequested()
        {
            if (this.sessionEnded != null) this.sessionEnded();
        }

        /// <summary>
        /// Raises dataReceived only when a handler is attached.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void NotifyRefreshRequested()
        {
            if (this.dataReceived != null) this.dataReceived();
        }

        #region Save/Load/Delete Result Files and related methods

        /// <summary>
        /// Clear all result temp files
        /// Note: Deletes the given temp file if it lies in the search result directory, then clears the files in the search temp directory
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void CleanUpTempFiles(object sender)
        {
            // sender is converted to a path string. That file is passed to DeleteTempFile only
            // when its directory name is exactly equal to str_AppDestinationPath, as a
            // case-sensitive string comparison with no path normalisation. DeleteTempFile then
            // applies its own test for .eml files. Every file in the preview folder then goes to
            // DeleteFiles. All failures are swallowed without logging.
            FileInfo fileInfo = null;
            try
            {
                string strTempMailPath = Convert.ToString(sender);
                if (!string.IsNullOrEmpty(strTempMailPath) && System.IO.File.Exists(strTempMailPath))
                {
                    fileInfo = new FileInfo(strTempMailPath);
                    if (fileInfo.DirectoryName.Equals(AppSettings.SearchSettings.str_AppDestinationPath))
                        DeleteTempFile(strTempMailPath);
                }
                if (System.IO.Directory.Exists(AppSettings.SearchSettings.str_AppFilePreviewPath))
                {
                    string[] files = Directory.GetFiles(AppSettings.SearchSettings.str_AppFilePreviewPath, "*.*");
                    DeleteFiles(files);
                }

            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each file is handled inside its own try, so one locked or missing file does not stop the
        /// rest. A file with a ".eml" extension is kept when its directory's parent equals
        /// str_DestinationPath. For example, an eml in a subfolder directly under that path stays.
        /// Every other existing file is deleted.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DeleteFiles(string[] files)
        {
            FileInfo fileInfo = null;
            try
            {
                if (files != null && files.Length != 0)
                {
                    for (int fileCount = 0; fileCount < files.Length; fileCount++)
                    {
                        try
                        {
                            if (files[fileCount] != null)
                            {
                                if (System.IO.File.Exists(files[fileCount]))
                                {
                                    fileInfo = new FileInfo(files[fileCount]);
                                    if (fileInfo.Extension.ToLower().Equals(".eml"))
                                    {
                                        if (!fileInfo.Directory.Parent.FullName.Equals(AppSettings.SearchSettings.str_DestinationPath))
                                            System.IO.File.Delete(files[fileCount]);
                                    }
                                    else
                                        System.IO.File.Delete(files[fileCount]);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clear the temp eml file for the preview
        /// </summary>
        /// <param name="strTempMailPath">Path of the temp eml file</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void DeleteTempFile(string strTempMailPath)
        {
            // The extension test uses Contains, so any extension containing "eml" counts. Such a
            // file is deleted only when it sits directly in str_DestinationPath. Files with other
            // extensions are deleted wherever they are. Errors are ignored.
            FileInfo fileInfo = null;
            try
            {
                if (System.IO.File.Exists(strTempMailPath))
                {
                    fileInfo = new FileInfo(strTempMailPath);
                    if (fileInfo.Extension.ToLower().Contains("eml"))
                    {
                        if (fileInfo.Directory.FullName.Equals(AppSettings.SearchSettings.str_DestinationPath))
                            System.IO.File.Delete(strTempMailPath);
                    }
                    else
                        System.IO.File.Delete(strTempMailPath);
                }
            }
            catch (Exception)
            {
            }
        }




        /// <summary>
        /// Saving under an existing name replaces that entry. What the record holds depends on the
        /// search type active when search was clicked. General and Proximity keep the query builder
        /// and subtype. PreDefined takes its filters from the facets callback. Advance takes them
        /// from m_objGetAdvanceDetailsDelegate, plus regex field names from timer. Result arrays
        /// are attached only for item types marked visible.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool SaveSearchResult(SaveSearchParams saveParams)
        {
            ArrayList tempDefinedFilters = null;
            List<string> regexFields = null;
            try
            {
                queryText = saveParams.name;
                SearchRequest ss = BinaryDesirialize(AppSettings.SearchSettings.m_SavedResultsFileName);
                Dictionary<string, ItemRecord> s = ss.completeSearchResultDictionary;
                if (s.ContainsKey(saveParams.name))
                    s.Remove(saveParams.name);
                ItemRecord df = null;
                if (AppSettings.SearchSettings.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.General || AppSettings.SearchSettings.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.Proximity)
                {
                    df = new ItemRecord(saveParams.name, GetTypeVisibility(), AppSettings.SearchSettings.m_SearchTypeWhenSearchWasClicked, queryBuilder);
                    df.m_SearchSubType = saveParams.SelectedSearchSubtype;
                }
                else if (AppSettings.SearchSettings.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.PreDefined)
                {
                    tempDefinedFilters = null;
                    if (facets != null)
                    {
                        tempDefinedFilters = facets();
                    }
                    df = new ItemRecord(saveParams.name, GetTypeVisibility(), SearchUserControl.SearchType.PreDefined, tempDefinedFilters, (List<string>)null, highlightTokensByType);
                }
                else if (AppSettings.SearchSettings.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.Advance)
                {
                    tempDefinedFilters = null;
                    if (m_objGetAdvanceDetailsDelegate != null)
                    {
                        tempDefinedFilters = m_objGetAdvanceDetailsDelegate();
                    }
                    if (timer != null)
                    {
                        regexFields = timer();
                    }
                    df = new ItemRecord(saveParams.name, GetTypeVisibility(), SearchUserControl.SearchType.Advance, tempDefinedFilters, regexFields, highlightTokensByType);
                }

                if (currentOperation != null && GetTypeVisibility().ContainsKey(MessagingItemType.MAIL) && GetTypeVisibility()[MessagingItemType.MAIL])
                    df.m_MailResult = currentOperation.m_ResultArray;

                if (attachmentProcessor != null && GetTypeVisibility().ContainsKey(MessagingItemType.ATTACHMENT) && GetTypeVisibility()[MessagingItemType.ATTACHMENT])
                    df.m_AttachmentResult = attachmentProcessor.m_ResultArray;

                // Contact results come from calendarSearchProcess, and only when CONTACTITEM is
                // visible.
                if (calendarSearchProcess != null && GetTypeVisibility().ContainsKey(MessagingItemType.CONTACTITEM) && GetTypeVisibility()[MessagingItemType.CONTACTITEM])
                    df.m_ContactResult = calendarSearchProcess.m_ResultArray;
                if (df != null)
                    df.SearchSave_Note = saveParams.Note;
                s.Add(saveParams.name, df);
                // The name list is refreshed from the store before writing, so it already includes
                // the new entry. The return value reports whether the write succeeded.
                folderPaths = new List<string>(s.Keys);
                return BinarySerializaltion(AppSettings.SearchSettings.m_SavedResultsFileName, ss);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "SaveSearchResult", ex);
                return false;
            }

            finally
            {


                tempDefinedFilters = null;
                regexFields = null;
            }
        }

        /// <summary>
        /// BinarySerializaltion
        /// </summary>
        /// <param name="p_filePath">filepath</param>
        /// <param name="p_searchStore">search store</param>
        /// <returns>true or false</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool BinarySerializaltion(string p_filePath, SearchRequest p_searchStore)
        {
            // A store with a null dictionary is never written over an existing file. This is what
            // lets CreateSearchResultFile pass an empty store without wiping saved results. An
            // existing file is deleted first only when it sits in str_DestinationPath. Elsewhere
            // OpenOrCreate writes from the start of the file without truncating it. Any failure is
            // logged and returns false.
            FileStream fileStream = null;
            BinaryFormatter bnryformatter = null;
            try
            {
                if (p_searchStore.completeSearchResultDictionary == null && File.Exists(p_filePath))
                    return true;

                if (File.Exists(p_filePath))
                {
                    FileInfo info = new FileInfo(p_filePath);
                    if (info.DirectoryName.Equals(AppSettings.SearchSettings.str_DestinationPath))
                        File.Delete(p_filePath);
                    info = null;
                }
                fileStream = new FileStream(p_filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);

                bnryformatter = new BinaryFormatter();

                bnryformatter.Serialize(fileStream, p_searchStore);

                fileStream.Close();

                return true;
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "BinarySerializaltion", e);
                return false;
            }

            finally
            {

                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream = null;
                }

                bnryformatter = null;
            }
        }

        /// <summary>
        /// clears saved results
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void clearSavedResults()
        {
            // Only the cached name list is dropped; the saved-results file is not touched.
            try
            {
                folderPaths = null;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "clearSavedResults", ex);
            }
        }



        /// <summary>
        /// opens search result
        /// </summary>
        /// <param name="p_name">name</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool OpenSearchResult(string p_name)
        {
            // A name missing from the store leaves all state unchanged and still returns true.
            // General and Proximity entries restore the query builder, subtype and visible item
            // types. They also set the clicked search type to General even for Proximity, then
            // raise pageLoaded and ResultsReady with the stored type. Other entries go to
            // OpenAdvanceOrPredefinedSearchResult. The finally block always raises exported with
            // count and completedCallback when subscribed, including after a failure.
            int count = 0;
            try
            {
                SearchRequest ss = BinaryDesirialize(AppSettings.SearchSettings.m_SavedResultsFileName);
                Dictionary<string, ItemRecord> s = ss.completeSearchResultDictionary;
                string resultsDescription = "General Search";
                if (s.Count > 0 && s.ContainsKey(p_name))
                {
                    ResetAll();


                    folderPaths = new List<string>(s.Keys);
                    if (s[p_name].m_SearchType == SearchUserControl.SearchType.General || s[p_name].m_SearchType == SearchUserControl.SearchType.Proximity)
                    {
                        AppSettings.SearchSettings.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.General;
                        queryBuilder = s[p_name].m_objQueryBuilder;
                        resultsDescription = s[p_name].m_SearchSubType;
                        SetTypeVisibility(s[p_name].m_selectedMessagingItemType);
                        if (pageLoaded != null) pageLoaded(p_name, queryBuilder, s[p_name].m_SearchType, resultsDescription);
                        if (ResultsReady != null)
                        {
                            if (s[p_name].m_SearchType == SearchUserControl.SearchType.General)
                                ResultsReady(SearchUserControl.SearchType.General);
                            else if (s[p_name].m_SearchType == SearchUserControl.SearchType.Proximity)
                            {
                                ResultsReady(SearchUserControl.SearchType.Proximity);
                            }
                        }
                    }

                    else
                    {
                        int totalResultCount = 0;
                        OpenAdvanceOrPredefinedSearchResult(ss, p_name, ref totalResultCount);

                        count = totalResultCount;
                    }
                }
                return true;
            }

            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "OpenSearchResult", e);
                return false;

            }
            finally
            {
                if (exported != null)
                {
                    exported(count);
                }
                if (completedCallback != null)
                {
                    completedCallback();
                }
            }
        }
        /// <summary>
        /// open advance and predefined search
        /// </summary>
        /// <param name="p_searchStore"></param>
        /// <param name="p_Name"></param>
        /// <param name="p_totalResultCount"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OpenAdvanceOrPredefinedSearchResult(SearchRequest p_searchStore, string p_Name, ref int p_totalResultCount)
        {
            // Runs ResetAll again, then restores highlight tokens and visible item types. Advance
            // entries raise connectionClosed with folder filters from the first FilterDetails
            // entry read as DynamicFilterDetails, then pass regex column names to buffer.
            // PreDefined entries raise messageReceived with FolderIDs from the first entry read as
            // PreDefinedFilterDetails. ResultsReady gets typeTemp, which stays PreDefined for any
            // other stored type. An empty detail list or a wrong entry type throws and is logged.
            SearchUserControl.SearchType typeTemp = SearchUserControl.SearchType.PreDefined;
            try
            {
                Dictionary<string, ItemRecord> s = p_searchStore.completeSearchResultDictionary;
                if (s.Count > 0 && s.ContainsKey(p_Name))
                {
                    ResetAll();
                    folderPaths = new List<string>(s.Keys);
                    highlightTokensByType = s[p_Name].m_HighlightingTokens;
                    SetTypeVisibility(s[p_Name].m_selectedMessagingItemType);
                    if (s[p_Name].m_SearchType == SearchUserControl.SearchType.Advance)
                    {
                        typeTemp = SearchUserControl.SearchType.Advance;
                        AppSettings.SearchSettings.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.Advance;
                        if (connectionClosed != null) connectionClosed(p_Name, ((DynamicFilterDetails)s[p_Name].m_FilterDetails[0]).FolderFilters, s[p_Name].m_FilterDetails);
                        if (buffer != null)
                        {
                            buffer(s[p_Name].m_RegexColumnNames);
                        }
                    }
                    else if (s[p_Name].m_SearchType == SearchUserControl.SearchType.PreDefined)
                    {
                        typeTemp = SearchUserControl.SearchType.PreDefined;
                        AppSettings.SearchSettings.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.PreDefined;
                        if (messageReceived != null)
                        {
                            messageReceived(p_Name, ((PreDefinedFilterDetails)s[p_Name].m_FilterDetails[0]).FolderIDs, s[p_Name].m_FilterDetails);
                        }
                    }

                    if (ResultsReady != null)
                    {
                        ResultsReady(typeTemp);
                    }
                }

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "OpenAdvanceOrPredefinedSearchResult", ex);
            }

        }
        /// <summary>
        /// creates seacrh result file if not exists
        /// </summary>
        /// <param name="sender">sender</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void CreateSearchResultFile(object sender)
        {
            // Writes an empty store only when the file does not exist. BinarySerializaltion also
            // refuses to overwrite an existing file with a null dictionary.
            try
            {
                if (!File.Exists(AppSettings.SearchSettings.m_SavedResultsFileName))
                {
                    BinarySerializaltion(AppSettings.SearchSettings.m_SavedResultsFileName, new SearchRequest(null));
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "CreateSearchResultFile", ex);
            }
        }

        /// <summary>
        /// calls binary deserialization
        /// </summary>
        /// <param name="p_filePath">file path</param>
        /// <returns>search result store</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SearchRequest BinaryDesirialize(string p_filePath)
        {
            // On any failure the method returns a new SearchRequest(null) rather than null. If the
            // file is missing, an empty store is written to m_SavedResultsFileName and reopened.
            // Every caller shown passes that same path. Other errors, such as a missing directory
            // or unreadable data, are logged. The binder is set before Deserialize.
            SearchRequest p_searchStore = new SearchRequest(null);
            FileStream fileStream = null;
            try
            {
                fileStream = null;

                try
                {
                    fileStream = File.OpenRead(p_filePath);

                }
                catch (FileNotFoundException)
                {
                    if (fileStream != null) fileStream.Close();
                    BinarySerializaltion(AppSettings.SearchSettings.m_SavedResultsFileName, new SearchRequest(null));
                    fileStream = File.OpenRead(p_filePath);
                }
                BinaryFormatter bnryformatter = new BinaryFormatter();
                bnryformatter.Binder = new global::SelriVel.Tools.SearchUI.BusinessLogic.SavedResultsBinder();
                p_searchStore = (SearchRequest)bnryformatter.Deserialize(fileStream);
                fileStream.Close();
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "BinaryDesirialize", e);
            }
            finally
            {

                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream = null;
                }
            }
            return p_searchStore;
        }

        /// <summary>
        /// gets saved results name list
        /// </summary>
        /// <returns>saved results name list</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal List<string> getSavedResultsNameList()
        {
            try
            {
                SearchRequest ss = BinaryDesirialize(AppSettings.SearchSettings.m_SavedResultsFileName);
                Dictionary<string, ItemRecord> s = ss.completeSearchResultDictionary;
                // folderPaths is replaced with the current names, and the same list instance is
                // returned, so callers and the field share it. A failure returns null and leaves
                // folderPaths as it was.
                folderPaths = new List<string>(s.Keys);
                return folderPaths;
            }

            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "getSavedResultsNameList", ex);
                return null;
            }

        }
        /// <summary>
        /// gets saved results names with their descriptions
        /// </summary>
        /// <returns>saved results names with descriptions</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal Dictionary<string, string> GetSavedResultDescriptions()
        {
            // Pairs each saved name with its SearchSave_Note. If any entry throws while being
            // read, the whole method returns null instead of a partial dictionary.
            Dictionary<string, string> SavedResultsnamelist = null;
            try
            {
                SavedResultsnamelist = new Dictionary<string, string>();
                SearchRequest ss = BinaryDesirialize(AppSettings.SearchSettings.m_SavedResultsFileName);
                Dictionary<string, ItemRecord> s = ss.completeSearchResultDictionary;
                foreach (string key in s.Keys)
                {
                    SavedResultsnamelist.Add(key, s[key].SearchSave_Note);
                }
                return SavedResultsnamelist;
            }

            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "getSavedResultsNameList", ex);
                return null;
            }



        }

        #endregion

        /// <summary>
        /// get all field names
        /// </summary>
        /// <param name="result">result</param>
        /// <param name="p_fieldNames">field names</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void getAllFieldNames(PrinoVex.ISearch.ISearch.Result result, out string[] p_fieldNames)
        {
            // Reflection lists the public fields of the result's runtime type. Type.GetFields does
            // not guarantee any order. On an exception, p_fieldNames still receives whatever names
            // were collected before it.
            List<string> txt = new List<string>();
            try
            {
                FieldInfo[] fields = result.GetType().GetFields();
                foreach (FieldInfo field in fields)
                {
                    txt.Add(field.Name);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("BusinessLogic", "getAllFieldNames", ex);
            }
            p_fieldNames = txt.ToArray();
        }
    }
}
