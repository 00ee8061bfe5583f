/*
 * Defines the nested data holders, enums and delegate signatures that the search control's partial
 * class uses to describe a search and to exchange data with code outside the control. A
 * SearchDetails bundles a search type, the item kinds to search (SearchIn) and per-field filters
 * (FieldDetails) keyed by string. A StartSearchParams carries query builders, folder and reader
 * IDs, a search mode and regex field names into a search run. The holders that have constructors
 * reset every field to null, false, "0" or an enum's zero value, so callers must fill in what they
 * need before use. SearchUserControlParams instead uses field initializers, so display flags start
 * on or off without any constructor call.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SelriVel.Tools.SearchUI.Classes;
using SelriVel.UI.MailPreview;
using SYSLocalLibrary;
using PrinoVex.ISearch;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl
    {
        #region Search
        /// <summary>
        /// Flags for which item kinds a search covers; all start false, so a new instance selects
        /// nothing until a caller sets at least one flag.
        /// </summary>
        public class SearchIn
        {
            public bool Mails;
            public bool Attachments;
            public bool Contacts;
            public bool Appointments;
            public SearchIn()
            {
                Mails = false;
                Attachments = false;
                Contacts = false;
                Appointments = false;
            }
        }


        /// <summary>
        /// One field's filter: the text to match, a Conjunction for combining it with other
        /// filters, and optional category data; the conjunction starts as NONE and every string
        /// starts null, so readers must handle unset members.
        /// </summary>
        public class FieldDetails
        {
            public string FieldName;
            public string SearchString;
            public Conjunction objConjunction;
            public string Category;
            public string SubCategory;

            /// <summary>
            /// Stays null unless a caller assigns a template name, so code that reads it must allow
            /// for no template.
            /// </summary>
            public string RegexTemplate;

            public FieldDetails()
            {
                FieldName = null;
                SearchString = null;
                objConjunction = Conjunction.NONE;
                Category = null;
                SubCategory = null;
                RegexTemplate = null;
            }
        }

        /// <summary>
        /// Pairs a query builder with the conjunction for the next field, which is held as a string
        /// rather than as a Conjunction value.
        /// </summary>
        internal class QueryDetails
        {
            internal QueryBuilderClass objQueryBuilder;
            internal string ConjunctionForNextField;

            public QueryDetails()
            {
                this.objQueryBuilder = null;
                // "0" is the text of Conjunction.NONE's numeric value, so if it is parsed as a
                // number it gives NONE rather than AND, OR or NOT.
                this.ConjunctionForNextField = "0";
            }
        }

        internal class StartSearchParams
        {
            /// <summary>
            /// An untyped ArrayList, so element types are not checked at compile time and each
            /// element must be cast when read.
            /// </summary>
            internal ArrayList objQueryBuilders;

            internal List<object> folderIdArray;
            internal List<string> ReaderIdArray;

            internal ISearch.SearchMode objSearchMode;
            internal SearchType searchType;
            internal List<string> RegexFieldNames;

            public StartSearchParams()
            {
                objQueryBuilders = null;
                folderIdArray = null;
                ReaderIdArray = null;
                // default() gives the enum's zero value, which need not match any named member.
                objSearchMode = default(ISearch.SearchMode);
                searchType = SearchType.General;

                RegexFieldNames = null;
            }
        }

        /// <summary>
        /// The lists and SearchIn start null here, so code reading a fresh SearchDetails must test
        /// them before use.
        /// </summary>
        public class SearchDetails
        {
            public SearchType objSearchType;
            public SearchIn objSearchIn;

            /// <summary>
            /// Keyed by string: with the indexer a second filter for the same key replaces the
            /// first, while Dictionary.Add throws on a duplicate key.
            /// </summary>
            public Dictionary<string, FieldDetails> objDictFilterDetails;

            public SearchDetails()
            {
                objSearchType = SearchType.General;
                objSearchIn = null;
                objDictFilterDetails = null;
            }
        }

        public delegate void AddLogDelegate(SearchDetails objSearchDetails);
        #endregion Search


        /// <summary>
        /// Parameters for the search user control
        /// </summary>
        public class SearchUserControlParams
        {
            //Concatenated Indexing Fields XML file name
            public string IndexingFields_XML_FileName;

            //Search Results Grid DataView.xml file name
            public string GridViewHeaders_XML_FileName;

            //Storage path of the application
            public string AppStoragePath;

            public string searchResultsArchivePath;

            public ClassResourceManager LocalLibrary;

            public string SelectedLang;

            /// <summary>
            /// Item kinds default to shown and the extra features below default to off, so a caller
            /// only sets the exceptions.
            /// </summary>
            public bool ShowMails = true;
            public bool ShowContacts = true;
            public bool ShowAttachemnts = true;
            public bool ShowCalendars = true;
            public bool ShowTasks = true;
            public bool ShowJournal = true;
            public bool ShowStickyNotes = true;
            public bool ShowFilterControl = false;
            public bool ShowUniqueResults = false;

            public bool PerformGlobalSearchOnSingleConcatenatedField = false;
            public TORTEZA.MailExaminerCommon.SearchUserControlDisplayOptions DispalyOptions;
        }

        /// <summary>
        /// Values are set explicitly, so casting 0 to 3 maps to NONE, AND, OR and NOT; each
        /// Description attribute repeats the member name as text that reflection can read.
        /// </summary>
        public enum Conjunction
        {
            [Description("NONE")]
            NONE = 0,
            [Description("AND")]
            AND = 1,
            [Description("OR")]
            OR = 2,
            [Description("NOT")]
            NOT = 3,
        }

        /// <summary>
        /// General is 0, so default(SearchType) and the holders' constructors both yield General.
        /// </summary>
        public enum SearchType
        {
            [Description("General")]
            General = 0,
            [Description("PreDefined")]
            PreDefined = 1,
            [Description("Advance")]
            Advance = 2,
            [Description("Proximity")]
            Proximity = 3,
        }

        /// <summary>
        /// ON is 0, so an enumOnOffState field left at its default reads as ON, not OFF.
        /// </summary>
        private enum enumOnOffState
        {
            ON = 0,
            OFF = 1,
        }

        private delegate void Controlvisibility(bool visible);
        private delegate void DisableControlsOnStartSearchDelegate(SearchType searchType);
        public delegate List<string> GetFieldsToSearchInDelegate(RegularExpressionDetails p_ExpressionDetails);
        /// <summary>
        /// The list comes back through an out parameter, so every handler must assign it before
        /// returning, even if only to null.
        /// </summary>
        public delegate void GetFolderIDs(out List<object> p_folderIdArray);
        public delegate string GetHighlightedToken(string p_body, ISearch.MessagingItemType p_MessagingItemType);
        public delegate string GetOriginalFieldNameDelegate(string FieldName);
        public delegate object GetProperFieldNameDelegate(object p_FieldName, object SelectedTemplate);
        public delegate void GetReaderIDs(out List<string> p_folderIdArray);
        public delegate RegularExpressionTemplate GetRegexTemplateObjectDelegate(string RegexTemplate);
        public delegate void HideProcessing();
        public delegate void KeywordCSVNameAndList(string csvFileName, string KeywordList);
        private delegate void NoParamDelegate();
        public delegate List<ISearch.Result> OnGetSearchResultsDelegate(GetResultsParams objGetResultsParams);
        public delegate void ResetSearchDelegate();
        public delegate void SearchProcessCompleted();
        public delegate void SearchProcessKeywordComplete();
        public delegate void SearchProcessKeywordStart(string keyword);
        public delegate void SearchProcessStarted();
        public delegate void SelectFolders(List<string> p_folderIdArray);
        private delegate void SelectSearchTabDelegate(TabPage p_TabPage);
        private delegate void SetColorToSearchToolStripDelegate(Color p_Color);
        private delegate void SetHeightDelegate(float Height, SizeType sizeType);
        private delegate void ShowOrHideTopCheckBoxDelegate(bool Visible);
        public delegate void ShowProcessing();
        /// <summary>
        /// The return data comes back through the out parameter, which every handler must assign on
        /// each path.
        /// </summary>
        public delegate void StartSearchEventHandler(SearchParams p_Params, out SearchReturnTypeParams objSearchReturnTypeParam);
        public delegate void StopSearchEngine();
        private delegate void delegate_LoadFilters(string p_name, QueryBuilderClass p_objQueryBuilder, SearchType p_searchType, string P_strSearchSubType);
        private delegate void delegate_RowSelectionChanged(object p_objItem);
        private delegate void delegate_createDataTable(DataTableWithPaging p_dataTableWithPaging, Dictionary<string, ClassDataTable.GridViewHeaderDetails> p_visibleColumnsDictionary);
        private delegate void delegate_dataTableUpdated(int p_start, int p_end);
        private delegate void delegate_enableResultSet(string p_tableName);
        private delegate string delegate_getGlobalFilter(bool p_blRegularExpression);
        private delegate ArrayList delegate_getSelectedItem();
        private delegate void delegate_insertSearchResult(DataRow p_dataRow, string p_tagValue);
        private delegate void delegate_showProgressIndicatorImage(bool p_show);
        private delegate void delegate_update();
        /// <summary>
        /// The item comes back through the out parameter, so a handler must assign p_resultItem
        /// even when it finds no match.
        /// </summary>
        public delegate void requestResultObjectEventHandler(object p_ID, out object p_resultItem);
        public delegate Dictionary<string, string> requestTagDescriptionObjectEventHandler(string TagName, object ItemId);
    }
}
