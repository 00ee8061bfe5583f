/*
 * Part of the search control: it declares the host-facing events, the constructor, and the
 * handlers that start proximity, pre-defined and advanced searches. The constructor copies options
 * into MessageClass, runs init, and creates three BackgroundWorkers. For each kind of search,
 * DoWork clears the saved result name and stops any running search off the UI thread.
 * RunWorkerCompleted then records the search type, disables controls, builds the query, reports
 * SearchDetails through AddLogEvent, and queues a business-layer search on the thread pool.
 * Exceptions are passed to LogError instead of being rethrown, so a failed step leaves the control
 * running without that search.
 */
using PrinoVex.ISearch;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using SelriVel.Tools.SearchUI.Classes;
using SysFramework.Tools;
using SysFramework.Tools.SysMVPCommon;
using System.ComponentModel;
using log4net;

namespace SelriVel.Tools.SearchUI
{
  public partial class SearchUserControl : MVPUserControlView
  {
    /// <summary>
    /// Hooks the host fills in. The code shown tests AddLogEvent, GetFieldsToSearchInEvent and
    /// OnRequestTagDescription for null before raising them, so leaving one unsubscribed just skips
    /// that step.
    /// </summary>
    public event SearchUserControl.requestTagDescriptionObjectEventHandler OnRequestTagDescription;

    public event SearchUserControl.ShowProcessing OnShowProcessing;

    public event SearchUserControl.HideProcessing OnHideProcessing;

    public event SearchUserControl.GetContextMenuObject OngettingContextMenuObj;

    public event SearchUserControl.SearchProcessKeywordStart OnProcessKeywordStart;

    public event SearchUserControl.SearchProcessKeywordComplete OnProcessKeywordComplete;

    public event SearchUserControl.KeywordCSVNameAndList KeywordCSVNameAndKeywordList;

    public event SearchUserControl.AddLogDelegate AddLogEvent;

    public event SearchUserControl.GetFieldsToSearchInDelegate GetFieldsToSearchInEvent;

    public event SearchUserControl.GetOriginalFieldNameDelegate GetOriginalFieldNameEvent;

    public event SearchUserControl.GetRegexTemplateObjectDelegate GetRegexTemplateObjectEvent;

    public event SearchUserControl.GetProperFieldNameDelegate GetProperFieldNameEvent;

    public event SearchUserControl.GetHighlightedToken OnGetHighlightedTokenEvent;

    protected virtual void m_OnResultRequest(object p_ID, out object p_resultItem)
    {
      // Assigned before the try so the out value is null when there is no subscriber or when the
      // handler throws before setting it.
      p_resultItem = (object) null;
      try
      {
        if (this.OnResultRequest != null)
                    this.OnResultRequest(p_ID, out p_resultItem);
      }
      catch (Exception ex)
      {
        LogError(nameof (SearchUserControl), nameof (m_OnResultRequest), ex);
      }
      finally
      {
        // Clearing the parameter changes only this method's copy; the caller's reference is
        // untouched.
        p_ID = (object) null;
      }
    }

    /// <summary>
    /// Returns whatever the subscriber returns; with several subscribers a delegate call yields the
    /// last handler's result. It falls through to null when nobody is subscribed or the handler
    /// throws, with the exception logged.
    /// </summary>
    protected virtual Dictionary<string, string> m_OnRequestTagDescription(
      string TagName,
      object Item)
    {
      try
      {
        if (this.OnRequestTagDescription != null)
                    return this.OnRequestTagDescription(TagName, Item);
      }
      catch (Exception ex)
      {
        LogError(nameof (SearchUserControl), nameof (m_OnRequestTagDescription), ex);
      }
      finally
      {
      }
      return (Dictionary<string, string>) null;
    }

    public SearchUserControl(
      SearchUserControl.SearchUserControlParams objParams)
    {
      // Every field gets a known value before the try, so the control is still in a defined state
      // if the setup below throws part way through.
      this.m_referenceCountProgressIndicator = 0;
      this.m_ProgressIndicatorLock = new object();
      this.m_savedResult_name = "";
      this.m_searchState = enumSearchState.None;
      this.m_gridViewHeadersFileName = MessageClass.m_gridViewHeadersXMLFileName;
      this.m_GridViewContextMenu = (ContextMenuStrip) null;
      this.m_PreviouslySelectedMailsEmlFilePath = string.Empty;
      this.m_PreviewFolderPath = (string) null;
      this.m_resultTabPages = null;
      this.m_AdvanceSearchBackGroundWorker = (BackgroundWorker) null;
      this.m_PreDefinedSearchBackGroundWorker = (BackgroundWorker) null;
      this.m_ProximitySearchBackgroundWorker = (BackgroundWorker) null;
      this.m_Control_Prev_ExpansionHeight = 0.0f;
      this.m_TabPage_AdvanceSearch = "";
      this.m_TabPage_PreDefinedSearch = "";
      this.m_TabPage_GeneralSearch = "";
      this.m_TabPage_Proximity = "";
      this.m_CheckAll = false;
      this.m_Control_Default_Color = Color.FromArgb(227, 239, 255);
      this.m_TabNameAndBackColor = (Dictionary<string, Color>) null;
            m_CurrentSearchType = SearchType.General;
            this.m_HeaderColNamesAndTheirImages = null;
            m_ShowPreDefinedSearch = false;
            m_ShowAdvanceSearch = false;
            m_ShowProximitySearch = false;
            m_MailTabsVisibility = null;
            m_AttachmentTabsVisibility = null;
            m_CalendarTabsVisibility = null;
            m_SaveSearchResultsStoragePath = (string) null;
            m_MailPreviewTabControl = null;
            m_CalendarPreviewTabControl = null;
            m_ContactPreviewTabControl = null;
            m_AttachmentPreviewTabControl = null;
            m_FormAcceptSearchResultName = null;
            m_SavedSearchResultsForm = null;
            m_searchSettingsForm = null;
            components = (IContainer) null;
      try
      {
        this.AppStoragePath = objParams.AppStoragePath;

        // These options are written through MessageClass rather than onto this instance, so other
        // code reading MessageClass sees them.
        MessageClass.ShowContacts = objParams.ShowContacts;
        MessageClass.ShowCalendar = objParams.ShowCalendars;
        MessageClass.ShowAttachments = objParams.ShowAttachemnts;
        MessageClass.PerformGlobalSearchOnSingleConcatenatedField = objParams.PerformGlobalSearchOnSingleConcatenatedField;
        MessageClass.ShowUniqueResults = objParams.ShowUniqueResults;

        // init runs first; if it throws, the catch skips the display options, the worker setup and
        // the colour map, leaving the workers and m_TabNameAndBackColor null.
        this.init(objParams.IndexingFields_XML_FileName, objParams.GridViewHeaders_XML_FileName, objParams.searchResultsArchivePath, objParams.LocalLibrary, objParams.SelectedLang);
        // The filter control is hidden only when the caller asks; otherwise its visibility is left
        // as init set it.
        if (!objParams.ShowFilterControl)
                    visibleFilterControl(false);
        if (objParams.DispalyOptions != null)
        {
          this.setDisplayOptions(objParams.DispalyOptions);
        }
        // The workers are created after init, and each has its DoWork and RunWorkerCompleted
        // handlers wired before any RunWorkerAsync call can happen.
        this.InitializeAdvanceSearchBackgroundWorker();
        this.InitializePreDefinedSearchBackgroundWorker();
        this.InitializeProximitySearchBackgroundWorker();
        this.m_TabNameAndBackColor = new Dictionary<string, Color>();
      }
      catch (Exception ex)
      {
        LogError(nameof (SearchUserControl), "SearchUserControl", ex);
      }
      finally
      {
        // Only the local parameter is cleared; the caller's params object is unaffected.
        objParams = (SearchUserControl.SearchUserControlParams) null;
      }
    }

    /// <summary>
    /// Cancellation is not enabled on this worker, so calling CancelAsync on it would throw
    /// InvalidOperationException.
    /// </summary>
    private void InitializePreDefinedSearchBackgroundWorker()
    {
      this.m_PreDefinedSearchBackGroundWorker = new BackgroundWorker();
      this.m_PreDefinedSearchBackGroundWorker.DoWork += new DoWorkEventHandler(this.m_PreDefinedSearchBackGroundWorker_DoWork);

            this.m_PreDefinedSearchBackGroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.m_PreDefinedSearchBackGroundWorker_RunWorkerCompleted);
    }

    private void InitializeProximitySearchBackgroundWorker()
    {
      this.m_ProximitySearchBackgroundWorker = new BackgroundWorker();
      this.m_ProximitySearchBackgroundWorker.DoWork += new DoWorkEventHandler(this.m_ProximitySearchBackgroundWorker_DoWork);
      this.m_ProximitySearchBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.m_ProximitySearchBackgroundWorker_RunWorkerCompleted);
    }

    /// <summary>
    /// RunWorkerCompleted runs on the thread that started the worker when that thread has a
    /// synchronization context, which is why the UI changes happen here and not in DoWork.
    /// </summary>
    private void m_ProximitySearchBackgroundWorker_RunWorkerCompleted(
      object sender,
      RunWorkerCompletedEventArgs e)
    {
      SearchUserControl.SearchDetails searchDetails = (SearchUserControl.SearchDetails) null;
      try
      {
        // A cancelled run ends here, so no search starts and the controls stay enabled.
        if (e.Cancelled)
          return;
        // The search type is recorded before anything else so code reading MessageClass during the
        // new search sees Proximity.
        MessageClass.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.Proximity;
        this.DisableControlsOnStartSearch(SearchUserControl.SearchType.Proximity);
        this.UpdateUI_SearchStarted();
        QueryBuilderClass queryBuilderForProximitySearch = this.GenerateQueryBuilderForProximitySearch();
        // SearchDetails are only gathered when someone listens. A null result is still passed to
        // the listener, just without SearchIn or type filled in.
        if (this.AddLogEvent != null)
        {
          searchDetails = this.proximitySearch1.GetSearchDetails();
          if (searchDetails != null)
          {
            searchDetails.objSearchIn = this.GetSearchInObject();
                        searchDetails.objSearchType = SearchType.Proximity;
          }
          this.AddLogEvent(searchDetails);
        }
        SearchUserControl.StartSearchParams objStartSearchParams = new SearchUserControl.StartSearchParams();
        // Proximity uses a single query builder wrapped in an ArrayList, because StartSearchParams
        // carries builders as a list.
        objStartSearchParams.objSearchMode = ISearch.SearchMode.PROXIMITY_SEARCH;
        objStartSearchParams.objQueryBuilders = new ArrayList();
        objStartSearchParams.objQueryBuilders.Add((object) queryBuilderForProximitySearch);
                objStartSearchParams.searchType = SearchType.Proximity;
                // Queuing on the thread pool returns control to the UI thread at once; StartSearch
                // receives the params as its object state argument.
                ThreadPool.QueueUserWorkItem(new WaitCallback(m_objBusinessLogicLayer.StartSearch), (object) objStartSearchParams);
      }
      catch (Exception ex)
      {
        LogError(nameof (SearchUserControl), nameof (m_ProximitySearchBackgroundWorker_RunWorkerCompleted), ex);
      }
      finally
      {
        searchDetails = (SearchUserControl.SearchDetails) null;
      }
    }

    private void m_ProximitySearchBackgroundWorker_DoWork(
      object sender,
      DoWorkEventArgs e)
    {
      try
      {
        // Runs on a pool thread: the old saved-result name is cleared and the previous search is
        // stopped before the completed handler starts the new one.
        this.m_savedResult_name = string.Empty;
        this.StopSearch(false);
      }
      catch (Exception ex)
      {
        // Because the exception is swallowed here, the completed handler sees no error and goes
        // ahead with the search anyway.
        LogError(nameof (SearchUserControl), nameof (m_ProximitySearchBackgroundWorker_DoWork), ex);
      }
    }

    private void InitializeAdvanceSearchBackgroundWorker()
    {
      this.m_AdvanceSearchBackGroundWorker = new BackgroundWorker();
      // Only the advanced worker accepts CancelAsync; the other two do not enable it.
      this.m_AdvanceSearchBackGroundWorker.WorkerSupportsCancellation = true;
      this.m_AdvanceSearchBackGroundWorker.DoWork += new DoWorkEventHandler(this.m_AdvanceSearchBackGroundWorker_DoWork);
      this.m_AdvanceSearchBackGroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.m_AdvanceSearchBackGroundWorker_RunWorkerCompleted);
    }

    private List<string> PreDefinedSearchUserControl_GetFieldsToSearchInEvent(
      RegularExpressionDetails p_ExpressionDetails)
    {
      // Passes the regex details to the host and returns its field list, or null when no host is
      // subscribed.
      if (this.GetFieldsToSearchInEvent != null)
                return this.GetFieldsToSearchInEvent(p_ExpressionDetails);        
      
            return (List<string>) null;
    }

    private void AdvanceSearchUserControl_AddLogEvent(SearchUserControl.SearchDetails objSearchDetails)
    {
      // Forwarded from the advanced search control: SearchIn is filled in from the current
      // item-type selection before the details reach the host's log.
      string p_MethodName = "AdvanceSearchUserControl_AddLogEvent";
      try
      {
        if (this.AddLogEvent != null)
        {
          // A null details object is passed on unchanged rather than dropped.
          if (objSearchDetails != null)
            objSearchDetails.objSearchIn = this.GetSearchInObject();
                    this.AddLogEvent(objSearchDetails);
        }
      }
      catch (Exception ex)
      {
        LogError(nameof (SearchUserControl), p_MethodName, ex);
      }
      finally
      {
        objSearchDetails = (SearchUserControl.SearchDetails) null;
      }
    }

    private void PreDefinedSearchUserControl_AddLogEvent(
      SearchUserControl.SearchDetails objSearchDetails)
    {
      // Same forwarding as the advanced version, for log entries raised by the pre-defined search
      // control.
      string p_MethodName = "PreDefinedSearchUserControl_AddLogEvent";
      try
      {
        if (this.AddLogEvent != null)
        {
          if (objSearchDetails != null)
            objSearchDetails.objSearchIn = this.GetSearchInObject();
                    this.AddLogEvent(objSearchDetails);
        }
      }
      catch (Exception ex)
      {
        LogError(nameof (SearchUserControl), p_MethodName, ex);
      }
      finally
      {
        objSearchDetails = (SearchUserControl.SearchDetails) null;
      }
    }

    /// <summary>
    /// Turns the business layer's selection into SearchIn flags. Only entries whose value is true
    /// set a flag, matched by case-insensitive enum name. For example {MAIL: true, ATTACHMENT:
    /// false} sets only Mails, and types outside the four listed are ignored.
    /// </summary>
    private SearchUserControl.SearchIn GetSearchInObject()
    {
      string p_MethodName = (string) null;
      SearchUserControl.SearchIn searchIn = new SearchUserControl.SearchIn();
      try
      {
                // With no business layer or no selection map, the newly constructed SearchIn is
                // returned as it is.
                if (m_objBusinessLogicLayer != null && m_objBusinessLogicLayer.m_selectedMessagingItemType != null)
        {
          foreach (KeyValuePair<MessagingItemType, bool> type in m_objBusinessLogicLayer.m_selectedMessagingItemType)
          {
            if (type.Value)
            {
              if (type.Key.ToString().ToLower() == MessagingItemType.MAIL.ToString().ToLower())
              {
                searchIn.Mails = true;
              }
              else if (type.Key.ToString().ToLower() == MessagingItemType.ATTACHMENT.ToString().ToLower())
              {
                searchIn.Attachments = true;
              }
              else if (type.Key.ToString().ToLower() == MessagingItemType.CONTACTITEM.ToString().ToLower())
              {
                searchIn.Contacts = true;
              }
              else if (type.Key.ToString().ToLower() == MessagingItemType.APPOINTMENTITEM.ToString().ToLower())
              {
                searchIn.Appointments = true;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        LogError(nameof (SearchUserControl), p_MethodName, ex);
      }
      finally
      {
        p_MethodName = (string) null;
      }
      return searchIn;
    }

    private void m_PreDefinedSearchBackGroundWorker_RunWorkerCompleted(
      object sender,
      RunWorkerCompletedEventArgs e)
    {
      SearchUserControl.SearchDetails searchDetails = (SearchUserControl.SearchDetails) null;
      try
      {
        // A cancelled run returns before any UI change or search dispatch.
        if (e.Cancelled)
          return;
        // Pre-defined searches go out as BOOLEAN_SEARCH with one query builder, through
        // StartSearch.
        MessageClass.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.PreDefined;
        this.DisableControlsOnStartSearch(SearchUserControl.SearchType.PreDefined);
        this.UpdateUI_SearchStarted();
        QueryBuilderClass preDefinedSearch = this.GenerateQueryBuilderForPreDefinedSearch();
        if (this.AddLogEvent != null)
        {
          // Details come from the pre-defined control itself; SearchIn and type are filled in here
          // before logging.
          searchDetails = this.PreDefinedSearchUserControl.GetSearchDetails();
          if (searchDetails != null)
          {
            searchDetails.objSearchIn = this.GetSearchInObject();
                        searchDetails.objSearchType = SearchType.PreDefined;
          }
          this.AddLogEvent(searchDetails);
        }
        SearchUserControl.StartSearchParams objStartSearchParams = new SearchUserControl.StartSearchParams();
        objStartSearchParams.objSearchMode = ISearch.SearchMode.BOOLEAN_SEARCH;
        objStartSearchParams.objQueryBuilders = new ArrayList();
        objStartSearchParams.objQueryBuilders.Add((object) preDefinedSearch);
                objStartSearchParams.searchType = SearchType.PreDefined;
                ThreadPool.QueueUserWorkItem(new WaitCallback(m_objBusinessLogicLayer.StartSearch), (object) objStartSearchParams);
      }
      catch (Exception ex)
      {
        LogError(nameof (SearchUserControl), nameof (m_PreDefinedSearchBackGroundWorker_RunWorkerCompleted), ex);
      }
      finally
      {
        searchDetails = (SearchUserControl.SearchDetails) null;
      }
    }

    /// <summary>
    /// Clears the inputs of the search tabs other than the given one. ResetAll runs only for
    /// PreDefined or Advance, and only when the other control exists. General resets both tab
    /// controls without ResetAll. Proximity matches no branch, so nothing is reset.
    /// </summary>
    private void ResetDataOfOtherSearchTabControls(
      SearchUserControl.SearchType p_CurrentSearchType)
    {
      try
      {
                if (p_CurrentSearchType == SearchType.PreDefined)
        {
          if (this.AdvanceSearchUserControl != null)
          {
            this.AdvanceSearchUserControl.ResetValues();
            this.ResetAll();
          }
        }
                else if (p_CurrentSearchType == SearchType.Advance)
        {
          if (this.PreDefinedSearchUserControl != null)
          {
            this.PreDefinedSearchUserControl.ResetValues();
            this.ResetAll();
          }
        }
                else if (p_CurrentSearchType == SearchType.General)
        {
          // The two checks are independent, so one missing control does not stop the other from
          // being reset.
          if (this.AdvanceSearchUserControl != null)
            this.AdvanceSearchUserControl.ResetValues();
          if (this.PreDefinedSearchUserControl != null)
            this.PreDefinedSearchUserControl.ResetValues();
        }
      }
      catch (Exception ex)
      {
        LogError(nameof (SearchUserControl), nameof (ResetDataOfOtherSearchTabControls), ex);
      }
    }

    private void m_PreDefinedSearchBackGroundWorker_DoWork(
      object sender,
      DoWorkEventArgs e)
    {
      try
      {
        // Same preparation as the proximity worker: clear the saved name and stop the running
        // search off the UI thread.
        this.m_savedResult_name = string.Empty;
        this.StopSearch(false);
      }
      catch (Exception ex)
      {
        LogError(nameof (SearchUserControl), nameof (m_PreDefinedSearchBackGroundWorker_DoWork), ex);
      }
    }

    /// <summary>
    /// Unlike the other two handlers, this one does not read e.Cancelled before starting the
    /// search.
    /// </summary>
    private void m_AdvanceSearchBackGroundWorker_RunWorkerCompleted(
      object sender,
      RunWorkerCompletedEventArgs e)
    {
      SearchUserControl.SearchDetails searchDetails = (SearchUserControl.SearchDetails) null;
      try
      {
        MessageClass.m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.Advance;
        this.DisableControlsOnStartSearch(SearchUserControl.SearchType.Advance);
        this.UpdateUI_SearchStarted();
        List<string> p_RegularExpressionFieldsList = (List<string>) null;
        // The generator returns the list of query builders as an object and fills in the fields
        // that need regex matching through the out argument.
        object advanceSearch = this.GenerateQueryBuilderForAdvanceSearch(out p_RegularExpressionFieldsList);
        if (this.AddLogEvent != null)
        {
          searchDetails = this.AdvanceSearchUserControl.GetSearchDetails();
          if (searchDetails != null)
          {
            searchDetails.objSearchIn = this.GetSearchInObject();
                        searchDetails.objSearchType = SearchType.Advance;
          }
          this.AddLogEvent(searchDetails);
        }
        SearchUserControl.StartSearchParams objStartSearchParams = new SearchUserControl.StartSearchParams();
        // If the returned object is not an ArrayList, the cast throws; the catch logs it and no
        // search is queued.
        objStartSearchParams.objQueryBuilders = (ArrayList) advanceSearch;
        // Only the advanced search passes folder and reader id arrays; the other two leave them
        // unset.
        objStartSearchParams.folderIdArray = this.m_folderIdArray;
        objStartSearchParams.ReaderIdArray = this.m_ReaderIdArray;
        objStartSearchParams.objSearchMode = ISearch.SearchMode.BOOLEAN_SEARCH;
                objStartSearchParams.searchType = SearchType.Advance;
        objStartSearchParams.RegexFieldNames = p_RegularExpressionFieldsList;
        // Advanced searches go to StartRegularExprSearch instead of StartSearch, with the regex
        // field names in the params.
        ThreadPool.QueueUserWorkItem(new WaitCallback(m_objBusinessLogicLayer.StartRegularExprSearch), (object) objStartSearchParams);
      }
      catch (Exception ex)
      {
        LogError(nameof (SearchUserControl), nameof (m_AdvanceSearchBackGroundWorker_RunWorkerCompleted), ex);
      }
      finally
      {
        searchDetails = (SearchUserControl.SearchDetails) null;
      }
    }
  }
}
