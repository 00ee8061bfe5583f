using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using SysMessagingItems;
using PrinoVex.ISearch;
using SysFrameworkUtils;
using SelriVel.Tools.SearchUI.ProcessResultItem;

namespace SelriVel.Tools.SearchUI
{
    internal partial class BusinessLogic
    {
        #region Private Members
        /// <summary>
        /// Name of the result set now on show. m_savedResultNamesList holds names that were saved
        /// before, so a duplicate name should be checked against it.
        /// </summary>
        private string m_currentResultName;
        private List<string> m_savedResultNamesList;
        private string m_searchID;
        private List<char> m_charsToExclude;
        private List<ISearch.Filter> m_FilterList;
        internal QueryBuilderClass m_objQueryBuilder;
        /// <summary>
        /// One processor for each result kind, matching the item types in
        /// m_selectedMessagingItemType.
        /// </summary>
        ProcessMailResult m_ProcessMailResultItem;
        ProcessAttachmentResult m_ProcessAttachmentResult;
        ProcessContactResult m_ProcessContactResult;
        ProcessCalendarResult m_ProcessCalenderResult;
        /// <summary>
        /// Records which messaging item types are switched on. A type that is absent is not the
        /// same as one mapped to false, so read it with TryGetValue or ContainsKey.
        /// </summary>
        internal Dictionary<MessagingItemType, bool> m_selectedMessagingItemType { set; get; }
        /// <summary>
        /// Untyped list. Items are not checked when added, so anything read back must be cast, most
        /// likely to QueryBuilderClass.
        /// </summary>
        ArrayList m_QueryBuilders;
        #endregion

        #region Internal Variable/Method/Event

        /// <summary>
        /// This method is delegate member for enable result set tool strip option for perform action on result set
        /// </summary>
        /// <param name="flag"></param>
        internal delegate void delegate_enableResultSet(bool flag);

        /// <summary>
        /// This event is for enable result set tool strip option for perform action on result set
        /// </summary>
        internal event delegate_enableResultSet OnEnableResultSet;

        /// <summary>
        /// This method is delegate member for fetching already saved result
        /// </summary>
        /// <param name="queryBuilder"></param>
        /// <param name="scanCriteria"></param>
        internal delegate void GetSavedSearchHighlightTokens(QueryBuilderClass queryBuilder, SearchFilter scanCriteria);

        /// <summary>
        /// This event is for fetching already saved saved result
        /// </summary>
        internal event GetSavedSearchHighlightTokens OnGetSavedSearchHighlightTokens;

        /// <summary>
        /// This method is delegate member for start searching operation when search button clicks
        /// </summary>
        internal delegate void StartSearchButtonClick();

        /// <summary>
        /// This event is for perform a new search operation
        /// </summary>
        internal event StartSearchButtonClick OnSearchClick;

        /// <summary>
        /// This method is delegate for getting newly scanned result object
        /// </summary>
        /// <param name="p_scanner"></param>
        /// <param name="queryBuilder"></param>
        /// <param name="p_newlyScanedMails"></param>
        /// <param name="scanCriteria"></param>
        /// <param name="Count"></param>
        internal delegate void GetResultObject(string p_scanner, QueryBuilderClass queryBuilder, Dictionary<MessagingItemType, List<MessagingItem>> p_newlyScanedMails, SearchFilter scanCriteria, int Count);

        /// <summary>
        /// This event is initiated at tome of getting result resul got some scanning
        /// </summary>
        internal event GetResultObject OnGetResultObject;

        /// <summary>
        /// This method is delegate for updating searchresult in datagridview
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="messageClass"></param>
        /// <param name="refresh"></param>
        internal delegate void DataTableCreated(Dictionary<string, int> totalCount, MessagingItemType messageClass, bool refresh);

        /// <summary>
        /// This event is initiated after creating or refershing a datagridview
        /// </summary>
        internal event DataTableCreated OnDataTableCreated;
        
        /// <summary>
        /// This method is a delegate method for showing search completion
        /// </summary>
        internal delegate void searchCompleted(string m_scanner, int Count);
        
        /// <summary>
        /// This event is initiated once search get completed
        /// </summary>
        internal event searchCompleted OnSearchCompleted;

        /// <summary>
        /// This method is a delegate method for stopping search
        /// </summary>
        internal delegate void StopSearchEngine();

        /// <summary>
        /// This event is initiated once search get stopper by user
        /// </summary>
        internal event StopSearchEngine OnStopSearchEngine;

        /// <summary>
        /// This method is a delegate for showing search stoped completion progress
        /// </summary>
        internal delegate void searchStoped();

        /// <summary>
        /// This event is initiated once search get stoped in background
        /// </summary>
        internal event searchStoped OnSearchStoped;

        /// <summary>
        /// This method is a delegate for loading right side types filter
        /// </summary>
        internal delegate void LoadFilters();

        /// <summary>
        /// This event is initiated for loading right side types filter
        /// </summary>
        internal event LoadFilters OnLoadFilters;

        /// <summary>
        /// This method is a delegate for updating found count on any action like search completion, refersh etc
        /// </summary>
        /// <param name="finalCount"></param>
        internal delegate void UpdateFoundResultItemCount(int finalCount);

        /// <summary>
        /// This event is initiated after updating search result on datagridview
        /// </summary>
        internal event UpdateFoundResultItemCount OnUpdateFoundResultItemCount;

        /// <summary>
        /// Keyed by item type, so each of mails, attachments, contacts and calendar items keeps its
        /// own set of highlight tokens. A type with no entry has no tokens to highlight.
        /// </summary>
        private Dictionary<MessagingItemType, MultimapDictionary> m_highlightingTokensDictionary;

        /// <summary>
        /// Counts queries sent to the search engine. Only the declaration is shown, so nothing here
        /// fixes its range or when it goes back to zero.
        /// </summary>
        private int m_searchEngineQueryCount;
        /// <summary>
        /// Signalled or reset elsewhere in the class; only its declaration is here, so whether set
        /// means busy or idle must be read from the code that calls Set and Reset.
        /// </summary>
        private ManualResetEvent isSearchEngineBusy;

        #endregion
        
        #region Tool Strip Related
        /// <summary>
        /// This method is delegate for Enabling loading tool strip
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="status"></param>
        internal delegate void dEnableLoadingToolStrip(string fileName, string status);

        /// <summary>
        /// This event is initiated after enabling the loading too strip
        /// </summary>
        internal event dEnableLoadingToolStrip EnableLoadingToolStrip;
        
        /// <summary>
        /// This method is delegate for disabling loading tool strip
        /// </summary>
        internal delegate void dDisableLoadingToolStrip();

        /// <summary>
        /// This event is initiated after disabling the loading too strip
        /// </summary>
        internal event dDisableLoadingToolStrip DisableLoadingToolStrip;

        #endregion

        #region OnDataTableProcessingItem

        //This delegate and event are used for Show data Table Processing text.
        internal delegate void ShowDataTableProcessing(string p_processingText);
        /// <summary>
        /// These three events drive the processing text and the state of the grid. Raise them on
        /// the UI thread, since Windows Forms controls can only be changed from the thread that
        /// made them.
        /// </summary>
        internal event ShowDataTableProcessing OnShowDataTableProcessing;

        //This delegate and event are used for Hide data Table Processing text.
        internal delegate void HideDataTableProcessing();
        internal event HideDataTableProcessing OnHideDataTableProcessing;

        //This delegate and event are used for Enable data Table.
        internal delegate void DataTableUpdated();
        internal event DataTableUpdated OnDataTableUpdated;

        #endregion

        #region Method/Property for getting filter from filerupdating class

        /// <summary>
        /// The filter loaders below return values, so they are built on delegates, not void events.
        /// A multicast event hands back only the result of the last handler, so attach one handler
        /// to each. An event with no handler is null and must be checked before it is raised.
        /// </summary>
        internal delegate List<SearchFilter> LoadAdvanceSearchFiltersDelegate();
        internal event LoadAdvanceSearchFiltersDelegate LoadAdvanceSearchFiltersEvent;

        internal delegate List<SearchFilter> LoadPreDefinedSearchFiltersDelegate();
        internal event LoadPreDefinedSearchFiltersDelegate LoadPreDefinedSearchFiltersEvent;

        /// <summary>
        /// Asks the screen side for a table of dynamic filter details for one folder path. The
        /// needActual flag is passed through unchanged, and its meaning is decided by the handler.
        /// </summary>
        internal delegate DataTable GetDynamicFilterDetailsDelegate(QueryBuilderClass queryBuilder, string folderPath, bool needActual);
        internal event GetDynamicFilterDetailsDelegate GetDynamicFilterDetailsEvent;
        #endregion //Method/Property for getting filter from filterupdating class
    }
}
