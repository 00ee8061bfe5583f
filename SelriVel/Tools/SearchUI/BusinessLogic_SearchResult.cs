/*
 * Builds the regex highlighting tokens for search results, keeps named search results in one
 * binary store file, decodes stored HTML mail bodies, removes temporary EML and preview files, and
 * builds short preview snippets with highlighted matches. Highlighting tokens are grouped first by
 * messaging item type and then by field name, so each field of each item type gets its own list of
 * patterns. Saved results go through a read, replace and rewrite cycle: BinaryDesirialize loads
 * the whole store and creates the file if it is missing, one named entry is replaced, and
 * BinarySerializaltion writes the whole store back. Every store read or write also refreshes the
 * cached m_savedResultNamesList. Restoring a result sets the shared state (query builder, selected
 * item types, highlighting tokens, search type) and hands it to the UI through delegates that may
 * be null.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Collections;
using System.Reflection;
using SelriVel.UI.MailPreview;

using PrinoVex.ISearch;
using System.Text;
using System.Linq;
using TORTEZA.SysMessagingItems;

namespace SelriVel.Tools.SearchUI
{
    partial class BusinessLogic
    {
        #region Regex token creation

        /// <summary>
        /// Returns a map from messaging item type to a MultimapDictionary of HighlightTokens keyed
        /// by field name. The free-text global filter goes under MessagingItemType.NONE. Each item
        /// type's FilterType.None filters go under that item type. Every exception is logged rather
        /// than rethrown, so the result may be partial or empty but is never null.
        /// </summary>
        private Dictionary<MessagingItemType, MultimapDictionary> createHighlightingTokens(QueryBuilderClass p_objQueryBuilder, SearchUserControl.SearchType p_SearchType, PrinoVex.ISearch.ISearch.SearchMode p_SearchMode, List<string> RegexFieldNames)
        {
            List<PrinoVex.ISearch.ISearch.Filter> filterList = new List<PrinoVex.ISearch.ISearch.Filter>();
            Dictionary<MessagingItemType, MultimapDictionary> masterDictionary = new Dictionary<MessagingItemType, MultimapDictionary>();
            try
            {
                // The global filter applies to no particular field. Its words are stored under the
                // empty field name, so they match any field.
                string globalFilter = p_objQueryBuilder.m_globalFilter;
                if (!String.IsNullOrEmpty(globalFilter))
                {
                    MultimapDictionary multiMapDictionary = null;
                    List<string> wordsList = null;
                    try
                    {
                        multiMapDictionary = new MultimapDictionary();
                        if (p_SearchMode == PrinoVex.ISearch.ISearch.SearchMode.Wildcard)
                        {
                            // Wildcard input is cleaned before it is split. The characters the
                            // cleaner drops therefore never reach the word list or the regex
                            // patterns built from it.
                            globalFilter = removeInvalidCharsForWildCardSearch(globalFilter);
                        }
                        // Each word becomes its own token. A search such as "alpha beta" therefore
                        // highlights both words on their own, not only the phrase.
                        wordsList = SplitWordsBySpace(globalFilter,p_SearchMode);
                        foreach (string s in wordsList)
                        {
                            string searchString = null;
                            if (p_SearchMode == PrinoVex.ISearch.ISearch.SearchMode.Wildcard)
                            {
                                // Wildcard words are turned into regular expression patterns. All
                                // other modes keep the word as typed and pass the mode on for the
                                // preview to interpret.
                                searchString = GetRegularExpressionPatternForWildCardString(s);
                            }
                            else 
                            {
                                searchString = s;
                            }
                            // Global-filter tokens always use the REGEX template, whatever mode
                            // was chosen. The chosen mode still travels with the token through
                            // GetMailPreviewSearchMode.
                            multiMapDictionary.Add("", new HighlightTokens(searchString, "", MessageClass.m_textHighlightColor, RegularExpressionTemplate.REGEX, GetMailPreviewSearchMode(p_SearchMode)));
                        }

                        // NONE is used as the key for field-independent tokens. An item type key
                        // of NONE arriving later from the UI filters would collide with this
                        // entry.
                        masterDictionary.Add(MessagingItemType.NONE, multiMapDictionary);
                    }
                    finally
                    {
                        multiMapDictionary = null;
                        wordsList = null;
                    }
                }

                // With no UI filters, only the global-filter entry, if any, is returned.
                if (p_objQueryBuilder.m_filtersFromUI != null)
                    foreach (KeyValuePair<MessagingItemType, Dictionary<FilterType, ArrayList>> filter in p_objQueryBuilder.m_filtersFromUI)
                    {
                        ArrayList filterValue = null;
                        MultimapDictionary multiMapDictionary = new MultimapDictionary();
                        try
                        {

                            // Only filters stored under FilterType.None take part in highlighting.
                            // An item type without that bucket adds no entry to the result.
                            if (filter.Value.ContainsKey(FilterType.None))
                                filterValue = filter.Value[FilterType.None];

                            if (filterValue != null)
                            {
                                // Marks a filter on a regex column. That filter was already added
                                // whole as one pattern, so it must skip the per-word loop below.
                                // The flag is reset for each filter.
                                bool containsRegexColumn = false;
                                foreach (object filterObject in filterValue)
                                {
                                    containsRegexColumn = false;
                                    PrinoVex.ISearch.ISearch.Filter mainfilter = null;
                                    List<string> wordsList = null;
                                    try
                                    {
                                        // Entries that are not Filter objects are skipped. The
                                        // finally block still runs for them.
                                        if (!(filterObject is PrinoVex.ISearch.ISearch.Filter))
                                            continue;
                                        mainfilter = (PrinoVex.ISearch.ISearch.Filter)filterObject;
                                        string fieldName = mainfilter.Operand1;

                                        // To change the original field name to exceptionalized field name
                                        if (m_objGetActualFieldNameDelegate != null)
                                        {
                                            // The delegate can map the UI field name to a
                                            // different name. An empty or null answer keeps
                                            // Operand1, so highlighting still has a field name.
                                            string actualFieldname = m_objGetActualFieldNameDelegate(mainfilter.Operand1);
                                            if (!String.IsNullOrEmpty(actualFieldname))
                                            {
                                                fieldName = actualFieldname;
                                            }
                                        }

                                        // Simple searches read the value from Operand2. Advanced
                                        // searches read it from Operand3.
                                        if (p_SearchType != SearchUserControl.SearchType.Advance)
                                        {
                                            if (p_SearchMode == PrinoVex.ISearch.ISearch.SearchMode.Wildcard)
                                            {
                                                // In wildcard mode the whole Operand2 stays one
                                                // token and is not split on spaces. The loop below
                                                // then turns it into a single pattern.
                                                wordsList = new List<string>();
                                                wordsList.Add(mainfilter.Operand2);
                                            }
                                            else
                                            {
                                                wordsList = SplitWordsBySpace(mainfilter.Operand2, p_SearchMode);
                                            }
                                        }
                                        else if (p_SearchType == SearchUserControl.SearchType.Advance)
                                        {
                                            // The result is true when Operand1 is listed in
                                            // RegexFieldNames. In that case the value is added
                                            // whole as one pattern, with the field's template.
                                            bool NonRegexField = IsRegexField(mainfilter.Operand1, RegexFieldNames);
                                            if (!NonRegexField)
                                            {
                                                wordsList = SplitWordsBySpace(mainfilter.Operand3, p_SearchMode);
                                            }
                                            else
                                            {
                                                containsRegexColumn = true;
                                                RegularExpressionTemplate Template = RegularExpressionTemplate.NONE;
                                                if (m_objGetRegexTemplateDelegate!=null)
                                                {
                                                    Template = m_objGetRegexTemplateDelegate(mainfilter.Operand1);
                                                }
                                                // The value is passed unsplit, so a regex containing
                                                // spaces stays intact.
                                                AddEntryToMultiMapDictionary(p_SearchMode,ref multiMapDictionary, mainfilter.Operand3, fieldName, Template);
                                            }
                                        }
                                        // wordsList is set on every path that leaves
                                        // containsRegexColumn false. Only the regex-column path
                                        // leaves it null, and that path never enters this loop.
                                        if (!containsRegexColumn)
                                        {
                                            foreach (string s in wordsList)
                                            {
                                                RegularExpressionTemplate Template = RegularExpressionTemplate.NONE;
                                                if (m_objGetRegexTemplateDelegate != null)
                                                {
                                                    Template = m_objGetRegexTemplateDelegate(mainfilter.Operand1);
                                                }
                                                string searchString = s;
                                                if (p_SearchMode == PrinoVex.ISearch.ISearch.SearchMode.Wildcard)
                                                {
                                                    searchString = GetRegularExpressionPatternForWildCardString(s);
                                                }
                                                else
                                                {
                                                    searchString = s;
                                                }
                                                // A mapped name may list several fields. For
                                                // example, "To,Cc" adds the same token under "To"
                                                // and under "Cc". Empty pieces such as the one in
                                                // "To,,Cc" are dropped.
                                                if (!fieldName.Contains(","))
                                                {
                                                    AddEntryToMultiMapDictionary(p_SearchMode,ref multiMapDictionary, searchString, fieldName, Template);
                                                }
                                                else 
                                                {
                                                    string[] names = fieldName.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
                                                    foreach (string name in names)
                                                    {
                                                        AddEntryToMultiMapDictionary(p_SearchMode, ref multiMapDictionary, searchString, name, Template);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // A failing filter is logged and skipped. The other
                                        // filters of the same item type are still processed.
                                        SearchUserControl.LogError("BusinessLogic", "createHighlightingTokens", e);
                                    }
                                    finally
                                    {
                                        mainfilter = null;
                                        wordsList = null;
                                    }
                                }

                                // Add throws if this item type key is already present. The catch
                                // below logs it and the tokens of that item type are lost.
                                masterDictionary.Add(filter.Key, multiMapDictionary);
                            }
                        }
                        catch (Exception e)
                        {
                            SearchUserControl.LogError("BusinessLogic", "createHighlightingTokens", e);
                        }
                        finally
                        {
                            filterValue = null;
                            multiMapDictionary = null;
                        }
                    }

            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "createHighlightingTokens", e);
            }
            // The caller gets whatever was collected before any logged failure.
            return masterDictionary;
        }

        /// <summary>
        /// Appends one highlighting token under FieldName. It either extends the list already
        /// stored for that field or creates the field's first entry. On failure the token is
        /// dropped and the error is logged.
        /// </summary>
        private void AddEntryToMultiMapDictionary(PrinoVex.ISearch.ISearch.SearchMode p_SearchMode,ref MultimapDictionary f_multimapDictionary, string Word, string FieldName, RegularExpressionTemplate objTemplate)
        {
            try
            {
                ArrayList arlst;
                // TryGetValue hands back the stored ArrayList itself, so adding to it changes the
                // dictionary's list directly.
                if (f_multimapDictionary.TryGetValue(FieldName, out arlst))
                {
                    // arlst here will be ref so no need to update
                    arlst.Add(new HighlightTokens(Word, FieldName, MessageClass.m_textHighlightColor, objTemplate, GetMailPreviewSearchMode(p_SearchMode)));
                    // This assignment stores the same list object again and keeps the entry as it
                    // already is.
                    f_multimapDictionary.ObjMultimapDictionary[FieldName]= arlst;
                }
                else
                    f_multimapDictionary.Add(FieldName, new HighlightTokens(Word, FieldName, MessageClass.m_textHighlightColor, objTemplate, GetMailPreviewSearchMode(p_SearchMode)));
                
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "AddEntryToMultiMapDictionary", e);
            }
        }

        /// <summary>
        /// Translates the index search mode into the mail preview's search mode: PartialWord
        /// becomes Partial, RegEx becomes Regex, and Dynamic, Similar, Stemming and Wildcard keep
        /// their names.
        /// </summary>
        internal SelriVel.UI.MailPreview.SearchMode GetMailPreviewSearchMode(PrinoVex.ISearch.ISearch.SearchMode p_SearchMode)
        {
            // Any mode not listed below falls through to Dynamic.
            SelriVel.UI.MailPreview.SearchMode objRetValue = SelriVel.UI.MailPreview.SearchMode.Dynamic;
            try
            {
                if (p_SearchMode == PrinoVex.ISearch.ISearch.SearchMode.PartialWord)
                {
                    objRetValue = SelriVel.UI.MailPreview.SearchMode.Partial;
                }
                else if (p_SearchMode == PrinoVex.ISearch.ISearch.SearchMode.Dynamic)
                {
                    objRetValue = SelriVel.UI.MailPreview.SearchMode.Dynamic;
                }
                else if (p_SearchMode == PrinoVex.ISearch.ISearch.SearchMode.Similar)
                {
                    objRetValue = SelriVel.UI.MailPreview.SearchMode.Similar;
                }
                else if (p_SearchMode == PrinoVex.ISearch.ISearch.SearchMode.RegEx)
                {
                    objRetValue = SelriVel.UI.MailPreview.SearchMode.Regex;
                }
                else if (p_SearchMode == PrinoVex.ISearch.ISearch.SearchMode.Stemming)
                {
                    objRetValue = SelriVel.UI.MailPreview.SearchMode.Stemming;
                }
                else if (p_SearchMode == PrinoVex.ISearch.ISearch.SearchMode.Wildcard)
                {
                    objRetValue = SelriVel.UI.MailPreview.SearchMode.Wildcard;
                }
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "GetMailPreviewSearchMode", e);
            }
            return objRetValue;
        }

        /// <summary>
        /// Returns true only when FieldName is present in RegexFieldNames. A null or empty list
        /// gives false.
        /// </summary>
        private bool IsRegexField(string FieldName, List<string> RegexFieldNames)
        {
            string strMethodName = "IsRegexField";
            bool blRetval = false;
            try
            {
                if (RegexFieldNames != null && RegexFieldNames.Count > 0)
                {
                    // List.Contains compares strings ordinally and case-sensitively. "Subject"
                    // therefore does not match "subject".
                    if (RegexFieldNames.Contains(FieldName))
                    {
                        blRetval = true;
                    }
                }
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", strMethodName, e);
            }
            return blRetval;
        }
        

        /// <summary>
        /// Builds highlighting tokens for a regex search. Each filter's Operand2 is used as the
        /// pattern, unsplit and with preview mode Regex. The global filter takes no part here.
        /// </summary>
        private Dictionary<MessagingItemType,MultimapDictionary> createHighlightingTokensForRegexSearch(QueryBuilderClass p_objQueryBuilder, SearchUserControl.SearchType p_SearchType)
        {
            Dictionary<MessagingItemType,MultimapDictionary> masterDictionary = new Dictionary<MessagingItemType,MultimapDictionary>();
            List<PrinoVex.ISearch.ISearch.Filter> filterList = new List<PrinoVex.ISearch.ISearch.Filter>();
            Dictionary<MessagingItemType, MultimapDictionary> tempMasterDictionary = new Dictionary<MessagingItemType, MultimapDictionary>();
            try
            {
                string globalFilter = p_objQueryBuilder.m_globalFilter;

                if (p_objQueryBuilder.m_filtersFromUI != null)
                    foreach (KeyValuePair<MessagingItemType, Dictionary<FilterType, ArrayList>> filter in p_objQueryBuilder.m_filtersFromUI)
                    {
                        ArrayList filterValue = null;
                        MultimapDictionary multiMapDictionary = new MultimapDictionary();
                        try
                        {
                            if (filter.Value.ContainsKey(FilterType.None))
                                filterValue = filter.Value[FilterType.None];

                            if (filterValue != null)
                            {
                                foreach (object filterObject in filterValue)
                                {
                                    PrinoVex.ISearch.ISearch.Filter mainfilter = null;
                                    List<string> wordsList = null;
                                    try
                                    {

                                        if (!(filterObject is PrinoVex.ISearch.ISearch.Filter))
                                            continue;

                                        mainfilter = (PrinoVex.ISearch.ISearch.Filter)filterObject;
                                        RegularExpressionTemplate enumRegExTemplate = RegularExpressionTemplate.NONE;

                                        // Predefined searches mark their patterns with the REGEX
                                        // template. Every other search type leaves the template as
                                        // NONE.
                                        if(p_SearchType==SearchUserControl.SearchType.PreDefined)
                                            enumRegExTemplate=RegularExpressionTemplate.REGEX;

                                        string strFieldName = null;

                                        // To change the original field name to exceptinalized field name
                                        if (m_objGetActualFieldNameDelegate != null)
                                        {
                                            // Unlike createHighlightingTokens, an empty answer
                                            // from the delegate is kept as it is and does not fall
                                            // back to Operand1.
                                            strFieldName = m_objGetActualFieldNameDelegate(mainfilter.Operand1);
                                        }

                                        // If no delegate is set, strFieldName stays null and
                                        // Contains throws. The catch logs it, and the filter adds
                                        // no token.
                                        if (!strFieldName.Contains(","))
                                        {
                                            // Tokens here go straight into MultimapDictionary.Add
                                            // and not through AddEntryToMultiMapDictionary.
                                            multiMapDictionary.Add(strFieldName, new HighlightTokens(mainfilter.Operand2, strFieldName, MessageClass.m_textHighlightColor, enumRegExTemplate, SelriVel.UI.MailPreview.SearchMode.Regex));
                                        }
                                        else
                                        {
                                            string[] names = strFieldName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                            foreach (string name in names)
                                            {
                                                multiMapDictionary.Add(name, new HighlightTokens(mainfilter.Operand2, name, MessageClass.m_textHighlightColor, enumRegExTemplate, SelriVel.UI.MailPreview.SearchMode.Regex));
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        SearchUserControl.LogError("BusinessLogic", "createHighlightingTokens", e);
                                    }
                                    finally
                                    {
                                        mainfilter = null;
                                        wordsList = null;
                                    }
                                }
                                // Each item type with a FilterType.None bucket gets its own
                                // MultimapDictionary, keyed by that item type.
                                tempMasterDictionary.Add(filter.Key, multiMapDictionary);
                            }
                        }
                        catch (Exception e)
                        {
                            SearchUserControl.LogError("BusinessLogic", "createHighlightingTokens", e);
                        }
                        finally
                        {
                            filterValue = null;
                            multiMapDictionary = null;
                        }
                    }
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "createHighlightingTokens", e);
            }
            // The result holds only per-item-type entries. No NONE entry is created here.
            return tempMasterDictionary;
        }

        #endregion

        /// <summary>
        /// Decodes the raw HTML body bytes of a mail into a string. It returns null for a null
        /// mail, for an empty body, or when any step throws.
        /// </summary>
        internal string GetHtmlBodyFromByteArr(TORTEZA.SysMessagingItems.Mail objMail)
        {
            string charset = "";
            string retString = null;
            try
            {
                if (objMail != null)
                {
                    if (objMail.ByteArrHtmlBody != null && objMail.ByteArrHtmlBody.Length > 0)
                    {
                        // This first pass decodes as UTF-8 only to find a charset declaration in
                        // the markup. The final text is decoded again below with the chosen
                        // encoding.
                        string decodedHtmlBody = new UTF8Encoding().GetString(objMail.ByteArrHtmlBody);

                        string charsetToken = "charset=";

                        // The search ignores case, so "Charset=" and "CHARSET=" are found as well.
                        // Only the first occurrence in the body is used.
                        int intCharsetIdx = decodedHtmlBody.IndexOf(charsetToken, StringComparison.OrdinalIgnoreCase);

                        int intIdx = -1;
                        int length = 0;

                        Encoding enc = null;

                        if (intCharsetIdx != -1)
                        {
                            intCharsetIdx += charsetToken.Length;
                            // Steps past an opening quote so that the value starts at its first
                            // real character.
                            if (intCharsetIdx < decodedHtmlBody.Length && decodedHtmlBody[intCharsetIdx] == '"') intCharsetIdx++;
                            // The value ends at the first quote, else the first semicolon, else
                            // the first space after "charset=". For example, in
                            // charset=iso-8859-1"> the value runs from just after '=' (or after
                            // an opening quote, as in charset="iso-8859-1") up to the
                            // quote, giving "iso-8859-1".
                            intIdx = decodedHtmlBody.IndexOf("\"", intCharsetIdx + 1);
                            // A value with no closing quote falls back to the first semicolon
                            // after it, as in charset=utf-8;.
                            if (intIdx == -1) intIdx = decodedHtmlBody.IndexOf(";", intCharsetIdx + 1);
                            // The last fallback is a space. With none of the three delimiters
                            // found, length stays 0 and charset stays empty.
                            if (intIdx == -1) intIdx = decodedHtmlBody.IndexOf(" ", intCharsetIdx + 1);

                            // The length is counted from the value's first character up to the
                            // delimiter. For charset="utf-8" the delimiter is the quote after
                            // utf-8, giving a length of 5.
                            if (intIdx != -1 && intIdx > intCharsetIdx) length = intIdx - intCharsetIdx;

                            // A zero length leaves charset empty, and the empty value selects
                            // UTF-8 below.
                            if (length > 0) charset = decodedHtmlBody.Substring(intCharsetIdx, length);
                        }

                        // A known Internet code page on the mail wins over the declared charset.
                        // The declared value is used only when the code page is -1.
                        if (objMail.InternetCodepage != -1)
                            enc = Encoding.GetEncoding(objMail.InternetCodepage);
                        else if (charset.Contains("unicode") || charset.Trim() == "")
                            enc = Encoding.GetEncoding("utf-8");
                        else
                        {
                            // An unknown charset name makes GetEncoding throw. The catch logs it
                            // and the method returns null.
                            enc = Encoding.GetEncoding(charset);
                        }

                        // The whole byte array is decoded again with the chosen encoding. The
                        // UTF-8 pass above served only to find the charset.
                        retString = enc.GetString(objMail.ByteArrHtmlBody);
                        decodedHtmlBody = null;
                    }
                }
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "GetHtmlBody", e);
            }
            finally
            {
                objMail = null;
            }
            return retString;
        }

        /// <summary>
        /// Shows the status strip progress through the delegate. It does nothing when no delegate
        /// is set.
        /// </summary>
        public void ShowToolStripProgressOnStatucStrip()
        {
            if (m_objToolStripProgressDelegate != null)
                m_objToolStripProgressDelegate();
        }

        /// <summary>
        /// Hides the status strip progress. It does nothing when no delegate is set.
        /// </summary>
        public void HideToolStripProgressOnStatucStrip()
        {
            if (m_objHideToolStripProgressDelegate != null)
                m_objHideToolStripProgressDelegate();
        }

        /// <summary>
        /// Removes one temporary EML file and the files in the preview folder. The path comes in as
        /// an object and goes through Convert.ToString. Every failure is swallowed without logging.
        /// </summary>
        internal void DeleteTemporaryCaseFiles(object p_strEmlPath)
        {
            System.IO.FileInfo objInfo = null;
            try
            {
                // Convert.ToString turns a null argument into an empty string, so null skips the
                // EML deletion but the preview folder is still cleared.
                string strEMLpath = Convert.ToString(p_strEmlPath);
                if (!string.IsNullOrEmpty(strEMLpath) && File.Exists(strEMLpath))
                {
                    objInfo = new System.IO.FileInfo(strEMLpath);
                    // DirectoryName has no trailing separator and Equals is case-sensitive. The
                    // destination path must therefore match exactly for the file to be deleted.
                    if (objInfo.DirectoryName.Equals(MessageClass.str_DestinationPath))
                        DeleteFile(strEMLpath);
                }
                // The preview folder is cleared whether or not an EML path was given.
                if (Directory.Exists(MessageClass.str_AppFilePreviewPath))
                {
                    // The *.* pattern lists every file in the folder's top level.
                    string[] strPreviewPath = (Directory.GetFiles(MessageClass.str_AppFilePreviewPath, "*.*"));
                    DeleteFiles(strPreviewPath);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Deletes each listed path that still exists. Each file has its own try, so one locked or
        /// missing file does not stop the rest.
        /// </summary>
        private void DeleteFiles(string[] FilesPaths)
        {
            System.IO.FileInfo objInfo = null;
            try
            {
                if (FilesPaths != null && FilesPaths.Length != 0)
                {
                    for (int i = 0; i < FilesPaths.Length; i++)
                    {
                        try
                        {
                            if (FilesPaths[i] != null)
                                if (File.Exists(FilesPaths[i]))
                                {
                                    objInfo = new System.IO.FileInfo(FilesPaths[i]);
                                    // Only files ending in .eml get the extra directory check.
                                    // Every other file is deleted unconditionally.
                                    if (objInfo.Extension.ToLower().Equals(".eml"))
                                    {
                                        // An EML file is kept when the parent of its folder equals
                                        // the destination path. For example, a file in
                                        // Destination\Sub\x.eml is kept.
                                        if (!objInfo.Directory.Parent.FullName.Equals(MessageClass.str_DestinationPath))
                                            File.Delete(FilesPaths[i]);
                                    }
                                    else
                                        File.Delete(FilesPaths[i]);
                                }
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Deletes one file. An EML file is deleted only when it sits directly in the destination
        /// folder, while any other file is deleted outright. All exceptions are swallowed.
        /// </summary>
        internal void DeleteFile(string FilePath)
        {
            System.IO.FileInfo objInfo = null;
            try
            {
                if (File.Exists(FilePath))
                {
                    objInfo = new System.IO.FileInfo(FilePath);
                    // Contains matches any extension holding "eml", so ".emlx" is also treated as
                    // an EML file here.
                    if (objInfo.Extension.ToLower().Contains("eml"))
                    {
                        if (objInfo.Directory.FullName.Equals(MessageClass.str_DestinationPath))
                            File.Delete(FilePath);
                    }
                    else
                        File.Delete(FilePath);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Saves the current search under saveParams.name and returns whether the store was
        /// written. An existing entry with the same name is replaced. The stored content depends on
        /// the search type that was active when Search was clicked.
        /// </summary>
        internal bool SaveSearchResult(SaveOpenResultParams saveParams)
        {
            ArrayList objDetails = null;
            List<string> lstRegexColumnNames = null;
            try
            {
                // The current result name is set first, even if the save later fails.
                m_currentResultName = saveParams.name;
                // BinaryDesirialize returns an empty store when the file is new or cannot be read.
                SearchStore p_objSearchStore = BinaryDesirialize(MessageClass.m_SavedResultsFileName);
                Dictionary<string, CompleteSearchResult> dicAlreadySavedResults = p_objSearchStore.completeSearchResultDictionary;
                // The old entry is removed first so that the Add below does not throw on the
                // duplicate name. Saving under an existing name therefore overwrites it.
                if (dicAlreadySavedResults.ContainsKey(saveParams.name))
                    dicAlreadySavedResults.Remove(saveParams.name);

                CompleteSearchResult objTempCompSeaRes = null;
                // General and Proximity searches are stored by their query builder, so opening
                // them replays the query. Advanced and predefined searches store their filter
                // details instead.
                if (MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.General ||
                    MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.Proximity)
                {
                    objTempCompSeaRes = new CompleteSearchResult(saveParams.name, m_selectedMessagingItemType,
                                            MessageClass.m_SearchTypeWhenSearchWasClicked, m_objQueryBuilder);
                    objTempCompSeaRes.m_SearchSubType = saveParams.SelectedSearchSubtype;
                }
                else if (MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.PreDefined)
                {
                    objDetails = null;
                    if (m_objGetPredefinedFilterDetailsDelegate != null)
                    {
                        objDetails = m_objGetPredefinedFilterDetailsDelegate();
                    }
                    // Predefined searches store no regex column list. They keep the current
                    // highlighting tokens together with their filter details.
                    objTempCompSeaRes = new CompleteSearchResult(saveParams.name, m_selectedMessagingItemType,
                                            SearchUserControl.SearchType.PreDefined, objDetails,
                                            null, m_highlightingTokensDictionary);
                }
                else if (MessageClass.m_SearchTypeWhenSearchWasClicked == SearchUserControl.SearchType.Advance)
                {
                    objDetails = null;
                    if (m_objGetAdvanceDetailsDelegate != null)
                    {
                        objDetails = m_objGetAdvanceDetailsDelegate();
                    }
                    if (m_objGetRegexColumnNamesDelegate != null)
                    {
                        lstRegexColumnNames = m_objGetRegexColumnNamesDelegate();
                    }
                    // Advanced searches also store the regex column names, so these can be
                    // restored into the UI when the result is opened.
                    objTempCompSeaRes = new CompleteSearchResult(saveParams.name, m_selectedMessagingItemType,
                                            SearchUserControl.SearchType.Advance, objDetails,
                                            lstRegexColumnNames, m_highlightingTokensDictionary);
                }

                // A result array is attached only for item types that were both selected and
                // processed. For example, with mail selected and attachments unselected, only
                // m_MailResult is filled.
                if (m_ProcessMailResultItem != null && m_selectedMessagingItemType.ContainsKey(MessagingItemType.MAIL) && m_selectedMessagingItemType[MessagingItemType.MAIL])
                    objTempCompSeaRes.m_MailResult = m_ProcessMailResultItem.m_ResultArray;
                if (m_ProcessAttachmentResult != null && m_selectedMessagingItemType.ContainsKey(MessagingItemType.ATTACHMENT) && m_selectedMessagingItemType[MessagingItemType.ATTACHMENT])
                    objTempCompSeaRes.m_AttachmentResult = m_ProcessAttachmentResult.m_ResultArray;
                if (m_ProcessContactResult != null && m_selectedMessagingItemType.ContainsKey(MessagingItemType.CONTACTITEM) && m_selectedMessagingItemType[MessagingItemType.CONTACTITEM])
                    objTempCompSeaRes.m_ContactResult = m_ProcessContactResult.m_ResultArray;
                if (objTempCompSeaRes != null)
                    objTempCompSeaRes.SearchSave_Note = saveParams.Note;
                // The store loaded above is changed in memory and then written back as a whole.
                dicAlreadySavedResults.Add(saveParams.name, objTempCompSeaRes);
                // The cached name list is rebuilt from the store's keys, so it already includes
                // the new name.
                m_savedResultNamesList = new List<string>(dicAlreadySavedResults.Keys);
                // The method reports success from the write, not from building the entry.
                return BinarySerializaltion(MessageClass.m_SavedResultsFileName, p_objSearchStore);
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "SaveSearchResult", e);
                return false;
            }
            finally
            {
                objDetails = null;
                lstRegexColumnNames = null;
            }
        }

        /// <summary>
        /// Writes the whole SearchStore to p_filePath and returns false after logging any failure.
        /// </summary>
        private bool BinarySerializaltion(string p_filePath, SearchStore p_searchStore)
        {
            FileStream fs = null;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = null;
            try
            {
                // A store with a null dictionary is written only when no file exists yet. An
                // existing file is left alone and the call still reports true.
                if (p_searchStore.completeSearchResultDictionary == null && File.Exists(p_filePath)) return true;
                if (File.Exists(p_filePath))
                {
                    System.IO.FileInfo file = new FileInfo(p_filePath);
                    // An existing file is deleted only when it lies in the destination folder,
                    // which is compared by exact string.
                    if (file.DirectoryName.Equals(MessageClass.str_DestinationPath))
                        File.Delete(p_filePath);
                    file = null;
                }
                // OpenOrCreate does not truncate. The store is written to an empty file only when
                // the delete above ran or no file existed.
                fs = new FileStream(p_filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The whole store, including every saved result, is serialized in one call.
                bf.Serialize(fs, p_searchStore);
                fs.Close();
                return true;
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "BinarySerializaltion", e);
                return false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
                bf = null;
            }
        }

        /// <summary>
        /// Drops the cached name list. The next read of the store rebuilds it.
        /// </summary>
        internal void clearSavedResults()
        {
            try
            {
                m_savedResultNamesList = null;
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "clearSavedResults", e);
            }
        }

        /// <summary>
        /// Restores the saved result named p_name into the UI. General and Proximity results are
        /// replayed here, and all other types go to OpenAdvanceOrPredefinedSearchResult. It returns
        /// true even when the name is not found.
        /// </summary>
        internal bool OpenSearchResult(string p_name)
        {
            int p_totalResultCount = 0;
            try
            {
                SearchStore p_searchStore = BinaryDesirialize(MessageClass.m_SavedResultsFileName);
                Dictionary<string, CompleteSearchResult> completeSearchResultDictionary = p_searchStore.completeSearchResultDictionary;
                string p_strSearchsubType = "General Search";
                // An unknown name leaves the current state untouched. The finally block still
                // updates the UI.
                if (completeSearchResultDictionary.Count > 0 && completeSearchResultDictionary.ContainsKey(p_name))
                {
                    // Current state is reset before the saved values are assigned, so nothing from
                    // the previous search remains.
                    ResetAll();
                    m_savedResultNamesList = new List<string>(completeSearchResultDictionary.Keys);
                    if (completeSearchResultDictionary[p_name].m_SearchType == SearchUserControl.SearchType.General || completeSearchResultDictionary[p_name].m_SearchType == SearchUserControl.SearchType.Proximity)
                    {
                        // The clicked search type is set to General even for a Proximity result.
                        // The delegates below still receive the stored type.
                        MessageClass.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.General;
                        m_objQueryBuilder = completeSearchResultDictionary[p_name].m_objQueryBuilder;
                        p_strSearchsubType = completeSearchResultDictionary[p_name].m_SearchSubType;
                        string strTempGlobalCriteria = String.Empty;
                        List<PrinoVex.ISearch.ISearch.Filter> filterList = new List<PrinoVex.ISearch.ISearch.Filter>();
                        m_selectedMessagingItemType = completeSearchResultDictionary[p_name].m_selectedMessagingItemType;
                        // The open delegate gets the restored query builder and sub-type so it can
                        // replay the search.
                        if (m_objOpenSearchResultDelegate != null)
                            m_objOpenSearchResultDelegate(p_name, m_objQueryBuilder, completeSearchResultDictionary[p_name].m_SearchType, p_strSearchsubType);
                        if (m_objChangeTabStatusFlagDelegate != null)
                        {
                            if (completeSearchResultDictionary[p_name].m_SearchType == SearchUserControl.SearchType.General)
                                m_objChangeTabStatusFlagDelegate(SearchUserControl.SearchType.General);
                            else if (completeSearchResultDictionary[p_name].m_SearchType == SearchUserControl.SearchType.Proximity)
                            {
                                m_objChangeTabStatusFlagDelegate(SearchUserControl.SearchType.Proximity);
                            }
                        }
                    }
                    else
                    {
                        // Advanced and predefined results need their filter details and
                        // highlighting tokens restored. That work happens in the method below.
                        OpenAdvanceOrPredefinedSearchResult(p_searchStore, p_name, ref p_totalResultCount);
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
                // These delegates run on success, on a missing name and on failure alike, so the
                // saved-results view and result tab are always refreshed.
                if (m_objUpdateSavedResultDelegate != null)
                {
                    m_objUpdateSavedResultDelegate(p_totalResultCount);
                }
                if (m_objShowSearchResultTabDelegate != null)
                {
                    m_objShowSearchResultTabDelegate();
                }
            }
        }

        /// <summary>
        /// Restores an advanced or predefined saved result. It sets the highlighting tokens and
        /// selected item types, passes the filter details to the matching UI delegate, and then
        /// updates the tab status.
        /// </summary>
        private void OpenAdvanceOrPredefinedSearchResult(SearchStore p_searchStore, string p_Name, ref int p_totalResultCount)
        {
            // currentSearchType starts as PreDefined, so a stored type that is neither Advance nor
            // PreDefined still reports PreDefined to the tab delegate.
            SearchUserControl.SearchType currentSearchType = SearchUserControl.SearchType.PreDefined;
            try
            {
                int count = 0;
                Dictionary<string, CompleteSearchResult> completeSearchResultDictionary = p_searchStore.completeSearchResultDictionary;

                if (completeSearchResultDictionary.Count > 0 && completeSearchResultDictionary.ContainsKey(p_Name))
                {
                    // ResetAll also runs when this is called from OpenSearchResult, which has
                    // already reset. The names list is then rebuilt from the store passed in.
                    ResetAll();
                    m_savedResultNamesList = new List<string>(completeSearchResultDictionary.Keys);
                    // The stored highlighting tokens replace the current ones. Highlighting then
                    // matches the saved search without rebuilding its tokens.
                    m_highlightingTokensDictionary = completeSearchResultDictionary[p_Name].m_HighlightingTokens;

                    string strTempGlobalCriteria = String.Empty;
                    List<PrinoVex.ISearch.ISearch.Filter> filterList = new List<PrinoVex.ISearch.ISearch.Filter>();
                    m_selectedMessagingItemType = completeSearchResultDictionary[p_Name].m_selectedMessagingItemType;
                    if (completeSearchResultDictionary[p_Name].m_SearchType == SearchUserControl.SearchType.Advance)
                    {
                        currentSearchType = SearchUserControl.SearchType.Advance;
                        MessageClass.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.Advance;
                        // The first filter detail must be a DynamicFilterDetails. An empty list or
                        // another type throws, the error is logged, and the tab status is not
                        // updated.
                        if (m_objAdvanceSearchResultDelegate != null)
                            m_objAdvanceSearchResultDelegate(p_Name,
                                ((SelriVel.Tools.SearchUI.UserControls.AdvanceSearch.DynamicFilterDetails)completeSearchResultDictionary[p_Name].m_FilterDetails[0]).FolderFilters,
                                completeSearchResultDictionary[p_Name].m_FilterDetails);

                        // The regex column names saved by SaveSearchResult are handed back to the
                        // UI.
                        if (m_objSetRegexColumnsDelegate != null)
                        {
                            m_objSetRegexColumnsDelegate(completeSearchResultDictionary[p_Name].m_RegexColumnNames);
                        }
                    }
                    else if (completeSearchResultDictionary[p_Name].m_SearchType == SearchUserControl.SearchType.PreDefined)
                    {
                        currentSearchType = SearchUserControl.SearchType.PreDefined;
                        MessageClass.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.PreDefined;
                        // For predefined results the first filter detail must be a
                        // PreDefinedFilterDetails, which supplies the folder IDs.
                        if (m_objPredefinedSearchResultDelegate != null)
                            m_objPredefinedSearchResultDelegate(p_Name,
                                ((SelriVel.Tools.SearchUI.UserControls.PreDefinedSearch.PreDefinedFilterDetails)completeSearchResultDictionary[p_Name].m_FilterDetails[0]).FolderIDs,
                                completeSearchResultDictionary[p_Name].m_FilterDetails);
                    }

                    // Runs only when the name was found and no cast failed above.
                    if (m_objChangeTabStatusFlagDelegate != null)
                    {
                        m_objChangeTabStatusFlagDelegate(currentSearchType);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so OpenSearchResult still returns true
                // afterwards.
                SearchUserControl.LogError("BusinessLogic", "OpenAdvanceOrPredefinedSearchResult", ex);
            }
        }

        /// <summary>
        /// Creates the store file empty only when the file is missing.
        /// BinarySerializaltion writes it because no file exists yet.
        /// </summary>
        internal void CreateSearchResultFile(object sender)
        {
            try
            {
                if (!File.Exists(MessageClass.m_SavedResultsFileName))
                {
                    // The new file holds a store with a null dictionary. BinaryDesirialize
                    // replaces that with an empty dictionary when it reads the file.
                    BinarySerializaltion(MessageClass.m_SavedResultsFileName, new SearchStore(null));
                }
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "CreateSearchResultFile", e);
            }
        }

        /// <summary>
        /// Reads the store file and creates an empty one first if the file is missing. On any error
        /// it returns an empty SearchStore.
        /// </summary>
        private SearchStore BinaryDesirialize(string p_filePath)
        {
            // This is the value returned if reading or deserializing throws.
            SearchStore p_searchStore = new SearchStore(null);
            FileStream fs = null;
            try
            {
                fs = null;
                try
                {
                    // Only FileNotFoundException is handled here. Any other open failure goes to
                    // the outer catch.
                    fs = File.OpenRead(p_filePath);
                }
                catch (FileNotFoundException)
                {
                    if (fs != null) fs.Close();
                    // The file is created at MessageClass.m_SavedResultsFileName and then reopened
                    // at p_filePath. Every caller shown passes that same name.
                    BinarySerializaltion(MessageClass.m_SavedResultsFileName, new SearchStore(null));
                    fs = File.OpenRead(p_filePath);
                }
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryReader =
                                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The binder must be set before Deserialize, because every type named in the
                // stream is checked against it as it is read.
                binaryReader.Binder = new SavedResultsBinder();
                p_searchStore = (SearchStore)binaryReader.Deserialize(fs);
                // A file written with a null dictionary, as CreateSearchResultFile writes it, is
                // read as an empty store. Callers can then read its keys directly.
                if (p_searchStore.completeSearchResultDictionary == null)
                    p_searchStore = new SearchStore(new Dictionary<string, CompleteSearchResult>());
                fs.Close();
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "BinaryDesirialize", e);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
            }
            return p_searchStore;
        }

        /// <summary>
        /// Restricts the reading of saved results (the store and keyword results) to the types this
        /// program writes into them: its own classes, plain values, and the lists and
        /// dictionaries that hold them. A file naming any other type throws.
        /// </summary>
        internal sealed class SavedResultsBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Called by the formatter for each type named in the stream. A type that cannot be
            /// resolved or is not allowed throws, which stops Deserialize, and BinaryDesirialize
            /// then logs the error.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Passing false makes GetType return null instead of throwing when the assembly or
                // type cannot be found.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowedType(type))
                    throw new System.Runtime.Serialization.SerializationException("Type is not allowed: " + typeName);
                return type;
            }

            /// <summary>
            /// Decides recursively whether a type may be created. Generic types are allowed only
            /// when every type argument is allowed as well.
            /// </summary>
            private static bool IsAllowedType(Type type)
            {
                // Arrays are judged by their element type. For example, string[][] reduces to
                // string[] and then to string.
                if (type.IsArray)
                    return IsAllowedType(type.GetElementType());
                // Plain values, any enum and the non-generic Hashtable and ArrayList are accepted.
                // The formatter checks the items inside such collections separately, by their own
                // type names.
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                    || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(Hashtable) || type == typeof(ArrayList))
                    return true;
                // Types of this assembly are accepted. For example, Dictionary<string,
                // CompleteSearchResult> passes through the rule below because CompleteSearchResult
                // is declared in this assembly.
                if (type.Assembly == typeof(SavedResultsBinder).Assembly)
                    return !type.IsGenericType || type.GetGenericArguments().All(IsAllowedType);
                // Lists, dictionaries and their key comparers, of allowed types only.
                if (type.IsGenericType && type.Assembly == typeof(List<>).Assembly && type.Namespace == "System.Collections.Generic"
                    && (type.Name == "List`1" || type.Name == "Dictionary`2" || type.Name == "KeyValuePair`2" || type.Name.EndsWith("EqualityComparer`1")))
                    return type.GetGenericArguments().All(IsAllowedType);
                // Everything else is rejected, including generic collections from other namespaces
                // or assemblies.
                return false;
            }
        }

        /// <summary>
        /// Returns an empty list if the store could not be read.
        /// </summary>
        internal List<string> getSavedResultsNameList()
        {
            try
            {
                // BinaryDesirialize creates the store file if it is missing, so a first call
                // returns an empty list.
                SearchStore p_searchStore = BinaryDesirialize(MessageClass.m_SavedResultsFileName);
                Dictionary<string, CompleteSearchResult> completeSearchResultDictionary = p_searchStore.completeSearchResultDictionary;
                // Refreshes the shared name cache, the same way Save and Open do.
                m_savedResultNamesList = new List<string>(completeSearchResultDictionary.Keys);
                return m_savedResultNamesList;
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "getSavedResultsNameList", e);
                // Returns null on failure, so callers must handle both null and an empty list.
                return null;
            }
        }
        /// <summary>
        /// Returns each saved result's name paired with its note. It builds a new dictionary on
        /// every call and returns null if reading fails.
        /// </summary>
        internal Dictionary<string,string> getSavedResultsNameDict()
        {
            Dictionary<string, string> SaveResult_NameNote = null;
            try
            {
                SaveResult_NameNote = new Dictionary<string, string>();
                SearchStore p_searchStore = BinaryDesirialize(MessageClass.m_SavedResultsFileName);
                Dictionary<string, CompleteSearchResult> completeSearchResultDictionary = p_searchStore.completeSearchResultDictionary;
                foreach (string key in completeSearchResultDictionary.Keys )
                {
                    // Store keys are unique, so these Add calls cannot collide.
                    SaveResult_NameNote.Add(key, completeSearchResultDictionary[key].SearchSave_Note);
                }
                return SaveResult_NameNote;
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "getSavedResultsNameList", e);
                return null;
            }
        }

        /// <summary>
        /// Collects the names of the public fields of the result's runtime type. Reflection does
        /// not guarantee their order.
        /// </summary>
        private void getAllFieldNames(PrinoVex.ISearch.ISearch.Result result, out string[] p_fieldNames)
        {
            List<string> fieldNames = new List<string>();
            try
            {
                // GetFields() returns public fields only, static ones included. Properties are not
                // listed.
                FieldInfo[] fis = result.GetType().GetFields();
                foreach (FieldInfo fi in fis)
                {
                    fieldNames.Add(fi.Name);
                }
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "getAllFieldNames", e);
            }
            // The out array is always assigned. After an error it holds the names gathered so far,
            // or none.
            p_fieldNames = fieldNames.ToArray();
        }

        /// <summary>
        /// Splits a mail body into preview tokens that alternate between plain and highlighted
        /// text. It uses the MAIL "Body" highlight terms, stops adding matches once more than 100
        /// characters have been emitted, and caps the trailing text at m_intAutoPreviewMaxChars.
        /// </summary>
        internal Tokens[] GetFirstOccurrence(string p_CompleteString)
        {
            List<Tokens> retList = new List<Tokens>();
            try
            {
                if (string.IsNullOrEmpty(p_CompleteString))
                {
                    // Empty or null text returns one plain token holding a space, so the caller
                    // always receives at least one token.
                    retList.Add(new Tokens(" ", false,MessageClass.m_textHighlightColor));
                    return retList.ToArray();
                }
                int NoOfCharReturned = 0;

                // Only the terms for the Body field of mail items are used, whatever field the
                // text came from.
                HighlightTokens[] arrHighlightTokens = GetHighlightTermsForField("Body",MessagingItemType.MAIL);
                SortedDictionary<int, string> arr = null;

                // The map is keyed by match start position in ascending order, and its value is
                // the matched text. Matches are therefore consumed from left to right.
                arr = getHighlightTokenPositions(p_CompleteString, arrHighlightTokens);

                int LoopRunCount = 0;
                int NoOfCharAlreadyRead = 0;
                string BodyPart = p_CompleteString;
                string strTemp;

                foreach (KeyValuePair<int, string> pair in arr)
                {
                    //if condition added to make sure that the length of the formatted text doesnt exceed the limitation.
                    if (NoOfCharReturned > 100)
                    {
                        // The check runs before each match. The text already emitted can therefore
                        // pass 100 characters by up to one segment plus one match.
                        break;
                    }

                    strTemp = "";
                    // This is the plain text between the end of the previous match and this match.
                    // If a match starts before the text already read, the length turns negative,
                    // Substring throws, and the catch returns the tokens built so far.
                    int local_strLenth = System.Convert.ToInt32(pair.Key) - NoOfCharAlreadyRead;

                    if (local_strLenth > 0)
                        strTemp = BodyPart.Substring(0, local_strLenth);

                    // Only the text before the first match is shortened. The text between later
                    // matches is kept whole.
                    if (LoopRunCount == 0)
                    {
                        if (local_strLenth > 20)
                        {
                            // For example, in "Hello world. Find the key here" the match "key"
                            // starts at 22, so the backward search from 22 finds '.' at 11. The
                            // segment becomes ". Find the ", and the highlight is "key". If no
                            // delimiter is found after position 0, the whole prefix is kept.
                            int _startFrom = BodyPart.LastIndexOfAny(new char[] { '\n', '\r', '.' }, local_strLenth);
                            if (_startFrom > 0)
                                strTemp = BodyPart.Substring(_startFrom, local_strLenth - _startFrom);
                            strTemp = strTemp.TrimEnd(new char[] { '\n', '.' });
                        }
                    }

                    // Lengths are counted before the escape characters are removed, so the budget
                    // counts raw characters.
                    NoOfCharReturned += strTemp.Length;

                    strTemp = removeEscapeSequenceChars(strTemp);
                    retList.Add(new Tokens(strTemp, false, MessageClass.m_textHighlightColor));
                    NoOfCharAlreadyRead += local_strLenth;
                    // BodyPart always starts at NoOfCharAlreadyRead, so later keys, which are
                    // positions in the full text, are turned into offsets within it.
                    BodyPart = BodyPart.Substring(local_strLenth);

                    NoOfCharReturned += pair.Value.ToString().Length;
                    // The highlighted token takes its text from the body at the match position and
                    // its length from the matched text, so the original casing is kept.
                    strTemp = BodyPart.Substring(0, pair.Value.ToString().Length);

                    strTemp = removeEscapeSequenceChars(strTemp);
                    retList.Add(new Tokens(strTemp, true, MessageClass.m_textHighlightColor));
                    NoOfCharAlreadyRead += pair.Value.ToString().Length;
                    BodyPart = BodyPart.Substring(pair.Value.ToString().Length);
                    LoopRunCount++;
                }

                // The text after the last consumed match fills whatever remains of the preview
                // budget. Nothing is added once the budget is used up.
                if (!String.IsNullOrEmpty(BodyPart))
                {
                    if (NoOfCharReturned < MessageClass.m_intAutoPreviewMaxChars)
                    {
                        // For example, with a budget of 200 and 14 characters emitted, at most 186
                        // characters of the tail are added.
                        if (BodyPart.Length > MessageClass.m_intAutoPreviewMaxChars - NoOfCharReturned)
                            strTemp = BodyPart.Substring(0, MessageClass.m_intAutoPreviewMaxChars - NoOfCharReturned);
                        else if (String.IsNullOrEmpty(BodyPart))
                            strTemp = " ";
                        else
                            strTemp = BodyPart;

                        strTemp = removeEscapeSequenceChars(strTemp);
                        retList.Add(new Tokens(strTemp, false, MessageClass.m_textHighlightColor));
                    }
                }
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("BusinessLogic", "GetFirstOccurrence", e);
            }
            return retList.ToArray();
        }

        /// <summary>
        /// Removes newline, carriage return, tab and backspace characters so that each token shows
        /// on one line. A null string throws here.
        /// </summary>
        private string removeEscapeSequenceChars(string p_string)
        {
            p_string = p_string.Replace("\n", "");
            p_string = p_string.Replace("\r", "");
            p_string = p_string.Replace("\t", "");
            p_string = p_string.Replace("\b", "");
            return p_string;
        }
    }
}
