using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using PrinoVex.ISearch;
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
        /// This event is for enable result set tool strip option for perform action on result set
        /// </summary>
        internal event delegate_enableResultSet OnEnableResultSet { add { ba += value; } remove { ba -= value; } }

        /// <summary>
        /// This event is for fetching already saved saved result
        /// </summary>
        internal event GetSavedSearchHighlightTokens OnGetSavedSearchHighlightTokens { add { bb += value; } remove { bb -= value; } }

        /// <summary>
        /// This event is for perform a new search operation
        /// </summary>
        internal event StartSearchButtonClick OnSearchClick { add { bc += value; } remove { bc -= value; } }

        /// <summary>
        /// This event is initiated at tome of getting result resul got some scanning
        /// </summary>
        internal event GetResultObject OnGetResultObject { add { bd += value; } remove { bd -= value; } }

        /// <summary>
        /// This event is initiated after creating or refershing a datagridview
        /// </summary>
        internal event DataTableCreated OnDataTableCreated { add { be += value; } remove { be -= value; } }
        
        /// <summary>
        /// This event is initiated once search get completed
        /// </summary>
        internal event searchCompleted OnSearchCompleted { add { bf += value; } remove { bf -= value; } }

        /// <summary>
        /// This event is initiated once search get stopper by user
        /// </summary>
        internal event StopSearchEngine OnStopSearchEngine { add { bg += value; } remove { bg -= value; } }

        /// <summary>
        /// This event is initiated once search get stoped in background
        /// </summary>
        internal event searchStoped OnSearchStoped { add { bh += value; } remove { bh -= value; } }

        /// <summary>
        /// This event is initiated for loading right side types filter
        /// </summary>
        internal event LoadFilters OnLoadFilters { add { bi += value; } remove { bi -= value; } }

        /// <summary>
        /// This event is initiated after updating search result on datagridview
        /// </summary>
        internal event UpdateFoundResultItemCount OnUpdateFoundResultItemCount { add { bj += value; } remove { bj -= value; } }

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
        /// This event is initiated after enabling the loading too strip
        /// </summary>
        internal event dEnableLoadingToolStrip EnableLoadingToolStrip { add { bk += value; } remove { bk -= value; } }

        /// <summary>
        /// This event is initiated after disabling the loading too strip
        /// </summary>
        internal event dDisableLoadingToolStrip DisableLoadingToolStrip { add { bl += value; } remove { bl -= value; } }

        #endregion

        #region OnDataTableProcessingItem

        //This delegate and event are used for Show data Table Processing text.
        /// <summary>
        /// These three events drive the processing text and the state of the grid. Raise them on
        /// the UI thread, since Windows Forms controls can only be changed from the thread that
        /// made them.
        /// </summary>
        internal event ShowDataTableProcessing OnShowDataTableProcessing { add { bm += value; } remove { bm -= value; } }

        //This delegate and event are used for Hide data Table Processing text.
        internal event HideDataTableProcessing OnHideDataTableProcessing { add { bn += value; } remove { bn -= value; } }

        //This delegate and event are used for Enable data Table.
        internal event DataTableUpdated OnDataTableUpdated { add { bo += value; } remove { bo -= value; } }

        #endregion

        #region Method/Property for getting filter from filerupdating class

        internal event LoadAdvanceSearchFiltersDelegate LoadAdvanceSearchFiltersEvent { add { bp += value; } remove { bp -= value; } }

        internal event LoadPreDefinedSearchFiltersDelegate LoadPreDefinedSearchFiltersEvent { add { bq += value; } remove { bq -= value; } }

        internal event GetDynamicFilterDetailsDelegate GetDynamicFilterDetailsEvent { add { br += value; } remove { br -= value; } }
        #endregion //Method/Property for getting filter from filterupdating class

        #region Event backing fields
        // One field per event, typed by its delegate (BusinessLogic.AutoPreviewAndKeywords.cs); the pieces raise the
        // events through these fields.
        private delegate_enableResultSet ba;
        private GetSavedSearchHighlightTokens bb;
        private StartSearchButtonClick bc;
        private GetResultObject bd;
        private DataTableCreated be;
        private searchCompleted bf;
        private StopSearchEngine bg;
        private searchStoped bh;
        private LoadFilters bi;
        private UpdateFoundResultItemCount bj;
        private dEnableLoadingToolStrip bk;
        private dDisableLoadingToolStrip bl;
        private ShowDataTableProcessing bm;
        private HideDataTableProcessing bn;
        private DataTableUpdated bo;
        private LoadAdvanceSearchFiltersDelegate bp;
        private LoadPreDefinedSearchFiltersDelegate bq;
        private GetDynamicFilterDetailsDelegate br;
        private GetPreDefinedFilterDetailsDelegate bs;
        private GetActualFieldNameDelegate bt;
        private ShowOrHideTopCheckBoxDelegate bu;
        private GetRegexColNamesForAdvanceSearchDelegate bv;
        private SetRegexColNamesOnOpenSearchResultsForAdvanceSearchDelegate bw;
        private GetRegexTemplateObjectDelegate bx;
        private OnGetSearchResultsDelegate bz;
        private StartSearchDelegate ca;
        private GetHighlightedToken cb;

        // The names BusinessLogic_SearchResult.cs raises the same events by.
        private searchCompleted m_objShowSearchResultTabDelegate { get { return bf; } }
        private LoadFilters m_objOpenSearchResultDelegate { get { return bi; } }
        private UpdateFoundResultItemCount m_objUpdateSavedResultDelegate { get { return bj; } }
        private dEnableLoadingToolStrip m_objToolStripProgressDelegate { get { return bk; } }
        private dDisableLoadingToolStrip m_objHideToolStripProgressDelegate { get { return bl; } }
        private LoadAdvanceSearchFiltersDelegate m_objAdvanceSearchResultDelegate { get { return bp; } }
        private LoadPreDefinedSearchFiltersDelegate m_objPredefinedSearchResultDelegate { get { return bq; } }
        private GetDynamicFilterDetailsDelegate m_objGetAdvanceDetailsDelegate { get { return br; } }
        private GetPreDefinedFilterDetailsDelegate m_objGetPredefinedFilterDetailsDelegate { get { return bs; } }
        private GetActualFieldNameDelegate m_objGetActualFieldNameDelegate { get { return bt; } }
        private GetRegexColNamesForAdvanceSearchDelegate m_objGetRegexColumnNamesDelegate { get { return bv; } }
        private SetRegexColNamesOnOpenSearchResultsForAdvanceSearchDelegate m_objSetRegexColumnsDelegate { get { return bw; } }
        private GetRegexTemplateObjectDelegate m_objGetRegexTemplateDelegate { get { return bx; } }
        private StartSearchDelegate m_objChangeTabStatusFlagDelegate { get { return ca; } }
        #endregion
    }
}
