/*
 * Handles the search control's commands for stopping a search, building the filter panel, saving
 * and reopening search results, the search-settings dialog, expanding and collapsing the query
 * builder, focus highlighting, and recursive font and event wiring. Each dialog follows the same
 * cycle: the form is created, its events are subscribed, and it is shown modally; its OK, open or
 * cancel handler then unsubscribes, closes the form and nulls the field. m_searchState and
 * m_savedResult_name are shared between saving and opening: a save records the name so a later
 * save skips the prompt, and an open sets both before loading. Opening runs on a BackgroundWorker
 * whose DoWork stops the current search and then joins a thread that populates the result. Most
 * methods catch exceptions and pass them to LogError instead of throwing.
 */
using SelriVel.Tools.SearchUI.Classes;
using Microsoft.Win32;
using SysFramework.Tools;
using SysFramework.Tools.SysMVPCommon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Logger;
using log4net.Plugin;
using System.Reflection;
using System.Timers;
using System.Security.Cryptography;
using System.Media;
using System.Data;
using CG.Controls.Grid;
using System.Xml.Serialization;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl : MVPUserControlView
    {
        /// <summary>
        /// To Stop Search(To Stop Search thread.)
        /// </summary>
        /// <param name="CallThroughThread"></param>
        private void StopSearch(bool CallThroughThread)
        {
            try
            {
                // The UI is moved into its stopping state on the calling thread before the
                // business layer is asked to stop.
                UpdateUI_StoppingSearch();

                // With CallThroughThread true, the business-layer StopSearch runs on a new named
                // thread and this method returns without waiting, so exceptions inside that thread
                // are not caught here. With false, the stop runs synchronously, and
                // bgWorkerOpenSavedResult_DoWork relies on that before it loads a saved result.
                if (CallThroughThread)
                {
                    Thread stop = new Thread(m_objBusinessLogicLayer.StopSearch);
                    stop.Name = "threadStopSearch";
                    stop.Start();
                }
                else
                {
                    m_objBusinessLogicLayer.StopSearch();
                }
            }
            catch (Exception ex)
            {
                // If updating the UI or starting the stop throws, the error is logged and
                // SearchStopped is called directly instead.
                LogError(CLASSNAME, "StopSearch", ex);
                SearchStopped();
            }
        }

        /// <summary>
        /// This function will be used to clear User Entered Filter Values on reset button.
        /// </summary>
        private void ClearUserInput_filters()
        {
            try
            {
                // The free-text box is always emptied, but the filter panel is cleared only when a
                // filter control has been created; closeSearch runs this through Invoke.
                txtSearchString.Text = string.Empty;
                if (m_filterUserControl != null)
                    m_filterUserControl.ClearFlowLayoutPanelFilters();
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Method to add Filter User Control
        /// </summary>
        /// <param name="p_objQueryBuilder"></param>
        /// <param name="p_strSearchSubType"></param>
        private void AddFilterUserControl(QueryBuilderClass p_objQueryBuilder, string p_strSearchSubType)
        {
            try
            {
                // A new filter control is built whenever a query builder is supplied, or when none
                // exists yet. With a null query builder and an existing control, that control is
                // kept unchanged and only re-added to the panel below.
                if (p_objQueryBuilder != null || m_filterUserControl == null)
                {
                    CreateFiltersUserControl(p_objQueryBuilder);
                    // Localization and the recursive focus and mouse handlers are applied to the
                    // new instance before its search-type combo box is filled.
                    m_filterUserControl.initLocalizationStrings();
                    RegisterControlEvents(m_filterUserControl);

                    m_filterUserControl.AddElementToSearchTypeComboBox();


                    // When a subtype name is given, every combo item whose ItemName equals it is
                    // selected in turn, so the last match wins. If nothing matches, the selection
                    // left by AddElementToSearchTypeComboBox stays.
                    if (p_strSearchSubType != null)
                    {
                        for (int EachItem = 0; EachItem < m_filterUserControl.m_ComboBx_SearchType.Items.Count; EachItem++)
                        {
                            try
                            {
                                // An entry that is not a ComboBoxItem makes the cast throw; it is
                                // logged for that item and the loop moves on to the next one.
                                if (((ComboBoxItem)m_filterUserControl.m_ComboBx_SearchType.Items[EachItem]).ItemName == p_strSearchSubType)
                                {
                                    m_filterUserControl.m_ComboBx_SearchType.SelectedItem = m_filterUserControl.m_ComboBx_SearchType.Items[EachItem];
                                }
                            }
                            catch (Exception ex)
                            {
                                LogError(CLASSNAME, $"{MethodInfo.GetCurrentMethod().Name}:: for ::", ex);
                            }
                        }
                    }

                }

                // This runs in both branches, so the current filter control is placed in pnlFilter
                // and docked to fill it even when no new control was built.
                pnlFilter.Controls.Add(m_filterUserControl);
                m_filterUserControl.Dock = DockStyle.Fill;

            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// 
        /// 	Common Search related operations
        /// 
        /// </summary>
        #region Save and Open Results related operations

        /// <summary>
        /// To save Search Result
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs e</param>
        private void btnSaveResult_Click(object sender, EventArgs e)
        {
            try
            {
                // Delegates to the bool overload and discards whether the save happened.
                btnSaveResult_Click();
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "btnSaveResult_Click", ex);
            }
        }

        /// <summary>
        /// Returns whether the results ended up saved, either under the remembered name or under
        /// one entered in the name prompt.
        /// </summary>
        private bool btnSaveResult_Click()
        {
            try
            {
                // A remembered name (set by an earlier save or by opening a saved result) is
                // reused with a null note and no prompt; otherwise the modal name dialog is shown,
                // and its OK handler performs the save.
                if (!string.IsNullOrEmpty(m_savedResult_name))
                {
                    saveSearchResult(m_savedResult_name, null);
                }
                else
                {
                    ShowForm_AcceptSearchResultName();
                }

                // Returns true only if the results were saved; Cancel or a failed save returns false.
                return m_searchState == enumSearchState.Saved;
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "btnSaveResult_Click", ex);
                return false;
            }
        }

        /// <summary>
        /// To save Search Result using new name
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs e</param>
        private void btnSaveResultAs_Click(object sender, EventArgs e)
        {
            try
            {
                // Always prompts for a name, even when m_savedResult_name is already set, which is
                // what separates this command from btnSaveResult_Click.
                ShowForm_AcceptSearchResultName();
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "btnSaveResultAs_Click", ex);
            }
        }

        /// <summary>
        /// Show popup AcceptSearchResultName
        /// </summary>
        private void ShowForm_AcceptSearchResultName()
        {
            try
            {
                // The names of results already saved are fetched from the business layer and
                // handed to the dialog's constructor.
                List<string> objList = m_objBusinessLogicLayer.getSavedResultsNameList();
                m_FormAcceptSearchResultName = new AcceptSearchResultName(objList);

                // Handlers must be attached before ShowDialog, because ShowDialog blocks until the
                // dialog closes; the OK and Cancel handlers detach them again.
                registerEvents_FormAcceptSearchResultName(true);
                m_FormAcceptSearchResultName.ShowDialog();
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "ShowForm_AcceptSearchResultName", ex);
            }
        }

        /// <summary>
        /// Register events of AcceptSearchResultName popup
        /// </summary>
        /// <param name="p_register"></param>
        private void registerEvents_FormAcceptSearchResultName(bool p_register)
        {
            try
            {
                // Removing with a new delegate instance works because delegates compare equal on
                // target and method, so each -= removes the handler added by the matching +=. Two
                // registrations without an unregister would attach each handler twice.
                if (p_register)
                {
                    //Events
                    m_FormAcceptSearchResultName.OkButtonClickEvent += new AcceptSearchResultName.OnOkClick(m_FormAcceptSearchResultName_OkButtonClickEvent);
                    m_FormAcceptSearchResultName.CancelButtonClickEvent += new AcceptSearchResultName.OnCancelClick(m_FormAcceptSearchResultName_CancelButtonClickEvent);
                }
                else
                {
                    //Events
                    m_FormAcceptSearchResultName.OkButtonClickEvent -= new AcceptSearchResultName.OnOkClick(m_FormAcceptSearchResultName_OkButtonClickEvent);
                    m_FormAcceptSearchResultName.CancelButtonClickEvent -= new AcceptSearchResultName.OnCancelClick(m_FormAcceptSearchResultName_CancelButtonClickEvent);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "registerEvents_FormAcceptSearchResultName", ex);
            }
        }

        /// <summary>
        /// Handle click event of cancel button of FormAcceptSearchResultName
        /// </summary>
        private void m_FormAcceptSearchResultName_CancelButtonClickEvent()
        {
            try
            {
                // The dialog's handlers are detached first; then it is closed and the field
                // cleared, so the next prompt starts with a fresh form.
                registerEvents_FormAcceptSearchResultName(false);
                m_FormAcceptSearchResultName.Close();
                m_FormAcceptSearchResultName = null;

                // Each search tab control that exists is told SearchCompleted when the prompt is
                // cancelled; the OK path does not make these calls.
                if (PreDefinedSearchUserControl != null)
                {
                    PreDefinedSearchUserControl.SearchCompleted();
                }
                if (AdvanceSearchUserControl != null)
                {
                    AdvanceSearchUserControl.SearchCompleted();
                }
                if (proximitySearch1 != null)
                {
                    proximitySearch1.SearchCompleted();
                }
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "f_FormAcceptSearchResultName_OkButtonClickEvent", ex);
            }
        }

        /// <summary>
        /// Handle click event of OK button of FormAcceptSearchResultName
        /// </summary>
        /// <param name="p_name"></param>
        /// <param name="p_note"></param>
        private void m_FormAcceptSearchResultName_OkButtonClickEvent(string p_name, string p_note)
        {
            try
            {
                // The prompt is detached and closed before saving, so the success or failure alert
                // from saveSearchResult appears after the prompt has gone.
                registerEvents_FormAcceptSearchResultName(false);
                m_FormAcceptSearchResultName.Close();
                m_FormAcceptSearchResultName = null;
                saveSearchResult(p_name, p_note);
                // The save button is disabled through Invoke on the control's thread; this runs
                // after saveSearchResult whatever its result, because saveSearchResult does not
                // report one.
                Invoke(new delegate_update(disable_saveButton));


            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "f_FormAcceptSearchResultName_OkButtonClickEvent", ex);
            }
            finally
            { }
        }

        private void disable_saveButton()
        {
            try
            {
                btnSaveSearchResult.Enabled = false;
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "disable_saveButton", ex);
            }
        }

        /// <summary>
        /// Save Search Result with specified name
        /// </summary>
        /// <param name="p_name"></param>
        private void saveSearchResult(string p_name, string p_note)
        {

            // Packs the name, the note and the filter control's selected search subtype into
            // SaveOpenResultParams and hands them to the business layer.
            SaveOpenResultParams f_objParams = null;
            try
            {
                f_objParams = new SaveOpenResultParams();

                f_objParams.name = p_name;
                f_objParams.Note = p_note;
                // If no item is selected, the cast yields null and reading ItemName throws; the
                // catch then only logs the error, and no alert is shown.
                f_objParams.SelectedSearchSubtype = ((ComboBoxItem)m_filterUserControl.m_ComboBx_SearchType.SelectedItem).ItemName;


                // On success the state becomes Saved and the name is remembered, so
                // btnSaveResult_Click saves under it next time without asking. On failure an alert
                // is shown, and the state and name are left unchanged.
                if (m_objBusinessLogicLayer.SaveSearchResult(f_objParams))
                {
                    SysUtil.ShowAlert(SelriVel.Tools.SearchUI.MessageClass.PRODUCT_NAME, SelriVel.Tools.SearchUI.MessageClass.SAVE_SUCCESSFULL, Choice.OK, IconType.Information);
                    m_searchState = enumSearchState.Saved;
                    m_savedResult_name = p_name;
                }
                else
                {
                    SysUtil.ShowAlert(SelriVel.Tools.SearchUI.MessageClass.PRODUCT_NAME, SelriVel.Tools.SearchUI.MessageClass.SAVE_FAIL, Choice.OK, IconType.Stop);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "saveSearchResult", ex);
            }
        }

        /// <summary>
        /// To open saved Search Results
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs e</param>
        private void btnOpenSavedResult_Click(object sender, EventArgs e)
        {
            try
            {
                // SaveSearchBeforeNewSearch gates the whole open; when it returns false, nothing
                // further happens.
                if (SaveSearchBeforeNewSearch())
                {
                    Dictionary<string, string> dict = m_objBusinessLogicLayer.getSavedResultsNameDict();
                    // A null or empty name dictionary shows the "no saved result" alert and
                    // returns without showing the picker.
                    if (dict == null || !(0 < dict.Count))
                    {
                        SysUtil.ShowAlert(SelriVel.Tools.SearchUI.MessageClass.PRODUCT_NAME, SelriVel.Tools.SearchUI.MessageClass.UTIL_MSG_NO_SAVE_RESULT, Choice.OK, IconType.Information);
                        return;
                    }
                    else
                    {
                        // While an earlier open is still loading, the click is ignored, because
                        // calling RunWorkerAsync on a busy BackgroundWorker throws.
                        if (bgWorkerOpenSavedResult.IsBusy)
                        {
                            return;
                        }

                        // The picker is built from the name dictionary, and its handlers are
                        // attached before the blocking ShowDialog.
                        m_SavedSearchResultsForm = new SavedSearchResultsForm(dict);
                        registerEvents_SavedSearchResultsForm(true);
                        m_SavedSearchResultsForm.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "btnOpenSavedResult_Click", ex);
            }
        }

        /// <summary>
        /// Register events of SavedSearchResultsForm
        /// </summary>
        /// <param name="p_register"></param>
        private void registerEvents_SavedSearchResultsForm(bool p_register)
        {
            try
            {
                // Uses the same subscribe and unsubscribe pairing as the name dialog; each true
                // call must be matched by one false call before the form is dropped.
                if (p_register)
                {
                    //Events
                    m_SavedSearchResultsForm.OpenResultClickEvent += new SavedSearchResultsForm.OnOpenResultClick(m_SavedSearchResultsForm_OpenResultClickEvent);
                    m_SavedSearchResultsForm.CancelButtonClickEvent += new SavedSearchResultsForm.OnCancelClick(m_SavedSearchResultsForm_CancelButtonClickEvent);
                }
                else
                {
                    //Events
                    m_SavedSearchResultsForm.OpenResultClickEvent -= new SavedSearchResultsForm.OnOpenResultClick(m_SavedSearchResultsForm_OpenResultClickEvent);
                    m_SavedSearchResultsForm.CancelButtonClickEvent -= new SavedSearchResultsForm.OnCancelClick(m_SavedSearchResultsForm_CancelButtonClickEvent);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "registerEvents_SavedSearchResultsForm", ex);
            }
        }

        /// <summary>
        /// Handle click event of cancel button of SavedSearchResultsForm
        /// </summary>
        private void m_SavedSearchResultsForm_CancelButtonClickEvent()
        {
            try
            {
                // The picker is detached, closed, disposed and nulled; nothing is loaded.
                registerEvents_SavedSearchResultsForm(false);
                m_SavedSearchResultsForm.Close();
                m_SavedSearchResultsForm.Dispose();
                m_SavedSearchResultsForm = null;
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "m_SavedSearchResultsForm_CancelClickClickEvent", ex);
            }
        }

        /// <summary>
        /// Handle open result click event of SavedSearchResultsForm
        /// </summary>
        /// <param name="p_name"></param>
        private void m_SavedSearchResultsForm_OpenResultClickEvent(string p_name)
        {
            try
            {
                // The picker is torn down before the load starts, so the modal dialog is gone
                // while the background work runs.
                registerEvents_SavedSearchResultsForm(false);
                m_SavedSearchResultsForm.Close();
                m_SavedSearchResultsForm.Dispose();
                m_SavedSearchResultsForm = null;
                // OnShowProcessing is invoked, if set, before the background load starts. OnHideProcessing is invoked, if set,
                // in RunWorkerCompleted, so the two bracket the load.
                if (OnShowProcessing != null) OnShowProcessing();
                // IsBusy is checked again because the check in btnOpenSavedResult_Click came
                // before the modal picker was shown. The chosen name becomes e.Argument in
                // bgWorkerOpenSavedResult_DoWork; a busy worker makes the request get logged and
                // dropped.
                if (!bgWorkerOpenSavedResult.IsBusy)
                    bgWorkerOpenSavedResult.RunWorkerAsync(p_name);
                else
                {
                    LogError(CLASSNAME, "m_SavedSearchResultsForm_OpenResultClickEvent", new Exception("BackgroundWorker for OpenSavedResult is busy"));
                }
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "m_SavedSearchResultsForm_OpenResultClickEvent", ex);
            }
        }

        private void bgWorkerOpenSavedResult_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Exceptions from the load are caught inside DoWork, so e.Error is not read here and
            // OnHideProcessing is the only work done.
            try
            {
                // RunWorkerCompleted fires when DoWork returns. That happens after the
                // populate thread has finished.
                if (OnHideProcessing != null) OnHideProcessing();
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "bgWorkerOpenSavedResult_RunWorkerCompleted", ex);
            }
        }

        /// <summary>
        /// Handle the background thread work for opening saved result
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgWorkerOpenSavedResult_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the BackgroundWorker's thread, not on the UI thread.
            string result_name = null;
            try
            {

                // Stop previously running search
                StopSearch(false);
                // Convert.ToString turns a null argument into an empty string, so result_name is
                // never null after this line.
                result_name = Convert.ToString(e.Argument);
                // The name and the Saved state are set before loading, so later saves reuse this
                // name; the search that the open starts takes the name back when it starts.
                m_savedResult_name = result_name;
                // m_openedResultName is set to the same name as m_savedResult_name.
                m_openedResultName = result_name;
                m_searchState = enumSearchState.Saved;
                // For copying the opened results
                Thread openResultThread = new Thread(() => populateSelectedResult(result_name));
                openResultThread.Name = "openResultThread";
                openResultThread.Start();
                openResultThread.Join();

            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "bgWorkerOpenSavedResult_DoWork", ex);
            }
            finally
            {

            }
        }
        #endregion Save and Open Results related operations

        /// <summary>
        ///  To handle search message Settings click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButtonSearchSettings_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog is built from the business layer's current messaging item type
                // selection.
                m_searchSettingsForm = new SearchSettingsForm(m_objBusinessLogicLayer.m_selectedMessagingItemType);
                registerEvents_SearchSettingsForm(true);
                m_searchSettingsForm.ShowDialog();

            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "toolStripButtonSearchSettings_Click", ex);
            }
        }

        /// <summary>
        /// Register events of SearchSettingsForm
        /// </summary>
        /// <param name="p_register"></param>
        private void registerEvents_SearchSettingsForm(bool p_register)
        {
            try
            {
                // Uses the same subscribe and unsubscribe pairing as the other dialogs; the save
                // and cancel handlers both call this with false.
                if (p_register)
                {
                    //Events
                    m_searchSettingsForm.OnSaveSettingsClick += new SearchSettingsForm.SaveSettingsClick(m_searchSettingsForm_OnSaveSettingsClick);
                    m_searchSettingsForm.OnCancelButtonClickEvent += new SearchSettingsForm.CancelClick(m_searchSettingsForm_OnCancelButtonClickEvent);
                }
                else
                {
                    //Events
                    m_searchSettingsForm.OnSaveSettingsClick -= new SearchSettingsForm.SaveSettingsClick(m_searchSettingsForm_OnSaveSettingsClick);
                    m_searchSettingsForm.OnCancelButtonClickEvent -= new SearchSettingsForm.CancelClick(m_searchSettingsForm_OnCancelButtonClickEvent);
                }
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "registerEvents_SearchSettingsForm", ex);
            }
        }

        /// <summary>
        /// Handle click event of cancel button of SearchSettingsForm
        /// </summary>
        private void m_searchSettingsForm_OnCancelButtonClickEvent()
        {
            try
            {
                // On cancel, the business layer's selection is left untouched, and the dialog is
                // detached, closed, disposed and released.
                registerEvents_SearchSettingsForm(false);
                m_searchSettingsForm.Close();
                m_searchSettingsForm.Dispose();
                m_searchSettingsForm = null;
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "m_searchSettingsForm_OnCancelButtonClickEvent", ex);
            }
        }

        /// <summary>
        /// Handle click event of save button of SearchSettingsForm
        /// </summary>
        /// <param name="p_selectedMessagingItemType"></param>
        private void m_searchSettingsForm_OnSaveSettingsClick(Dictionary<MessagingItemType, bool> p_selectedMessagingItemType)
        {
            try
            {
                // The dictionary from the dialog replaces the business layer's selection as a
                // reference assignment, so later changes to that dictionary are seen by the
                // business layer.
                m_objBusinessLogicLayer.m_selectedMessagingItemType = p_selectedMessagingItemType;

                registerEvents_SearchSettingsForm(false);
                // The confirmation alert is shown while the settings dialog is still open; only
                // after it is dismissed is the dialog closed and disposed.
                SysUtil.ShowAlert(SelriVel.Tools.SearchUI.MessageClass.PRODUCT_NAME, SelriVel.Tools.SearchUI.MessageClass.UTIL_MSG_SAVED_SUCCESSFULLY, Choice.OK, IconType.Warning);
                m_searchSettingsForm.Close();
                m_searchSettingsForm.Dispose();
                m_searchSettingsForm = null;
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "m_searchSettingsForm_OnCancelButtonClickEvent", ex);
            }
        }

        /// <summary>
        /// Provide facility to set search control caption
        /// </summary>
        /// <param name="SearchControlCaption"></param>
        public void SetSearchControlCaption(string SearchControlCaption)
        {
            string MethodName = "SetSearchControlCaption";

            try
            {
                // A non-empty caption is shown in bold, built as a new Font from the current one.
                // Null or empty resets the text to "Search" but keeps the current font, so bold
                // from an earlier caption remains.
                if (!(string.IsNullOrEmpty(SearchControlCaption)))
                {
                    lblSearch.Text = SearchControlCaption;
                    lblSearch.Font = new Font(lblSearch.Font, FontStyle.Bold);
                }
                else
                {
                    lblSearch.Text = "Search";
                }
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, MethodName, ex);
            }
        }

        /// <summary>
        /// 
        /// Filter related functions
        /// 
        /// </summary>

        #region Filter
        /// <summary>
        /// To display advanced filter
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs e</param>
        private void btnExpandQueryBuilder_Click(object sender, EventArgs e)
        {
            try
            {
                // The button's Tag holds the current mode string; a null Tag throws on ToString
                // and is only logged.
                displayQueryBuilder(btnExpandQueryBuilder.Tag.ToString());
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "btnExpandQueryBuilder_Click", ex);
            }
        }

        /// <summary>
        /// To display query builder
        /// </summary>
        /// <param name="text">Minimize Query Builder/Expand Query Builder</param>
        private void displayQueryBuilder(string text)
        {
            try
            {
                Cursor.Current = Cursors.Default;

                bool visiblePannel = false;
                // Tag toggles between the expand and minimize strings. For expand, the panel is
                // shown, row 3 of tableLayoutLeftPanel auto-sizes, and the Tag, image and tooltip
                // switch to minimize; the minimize branch reverses each of these.
                if (text == SelriVel.Tools.SearchUI.MessageClass.m_expandQueryBuilder)
                {
                    visiblePannel = true;

                    btnExpandQueryBuilder.Tag = SelriVel.Tools.SearchUI.MessageClass.m_minimizeQueryBuilder;
                    tableLayoutLeftPanel.RowStyles[3] = new RowStyle(SizeType.AutoSize);
                    btnExpandQueryBuilder.Image = SelriVel.Tools.SearchUI.MessageClass.m_minimizeQueryBuilderImage;

                    toolTip.SetToolTip(btnExpandQueryBuilder, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_MINMIZEQUERYBUILDER"));
                }
                else if (text == SelriVel.Tools.SearchUI.MessageClass.m_minimizeQueryBuilder)
                {
                    visiblePannel = false;

                    btnExpandQueryBuilder.Tag = SelriVel.Tools.SearchUI.MessageClass.m_expandQueryBuilder;
                    tableLayoutLeftPanel.RowStyles[3] = new RowStyle(SizeType.Percent);
                    btnExpandQueryBuilder.Image = SelriVel.Tools.SearchUI.MessageClass.m_expandQueryBuilderImage;

                    toolTip.SetToolTip(btnExpandQueryBuilder, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_EXPANDQUERYBUILDER"));
                }



                // Any other text leaves visiblePannel false, so the filter panel is hidden while
                // the Tag, row style, image and tooltip stay as they were.
                pnlFilter.Visible = visiblePannel;
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "displayQueryBuilder", ex);
            }
            finally
            {
                // The cursor is reset both on entry and in finally, so it is default even when a
                // step throws.
                Cursor.Current = Cursors.Default;
            }
        }
        private void pnlSearchResult_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Centres the label horizontally; for a 400-pixel panel and a 120-pixel label,
                // Left becomes (400-120)/2 = 140. A label wider than the panel gets a negative
                // Left, for example (100-150)/2 = -25.
                lblNoResult.Left = (pnlSearchResult.Width - lblNoResult.Width) / 2;
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "pnlSearchResult_SizeChanged", ex);
            }

        }



        /// <summary>
        /// Applies the font to every control in the collection and recursively to their children;
        /// errors for one control are swallowed, and the loop continues with the next.
        /// </summary>
        internal void SetFont(Font f_objFont, Control.ControlCollection f_objControls)
        {
            try
            {
                foreach (Control ctrl in f_objControls)
                {
                    try
                    {
                        string strKey = ctrl.Name;
                        // Set the font for the toolstrip items also
                        if (ctrl.GetType() == typeof(ToolStrip))
                        {
                            List<ToolStripItemCollection> lstObj = new List<ToolStripItemCollection>();
                            ToolStrip tstrip = (ToolStrip)ctrl;
                            foreach (ToolStripItem obj in tstrip.Items)
                            {
                                // Items with an empty Name keep their current font.
                                if (!obj.Name.Equals(""))
                                {
                                    obj.Font = f_objFont;
                                }

                            }

                        }
                        ctrl.Font = f_objFont;

                        if (ctrl.Controls.Count > 0)
                            SetFont(f_objFont, ctrl.Controls);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// 
        /// 	Handle Methods for GotFocus, LostFocus, clicked, select, deselect event of various controls
        /// 
        /// </summary>
        #region Focus handle

        ///All functions are used to handle Focus 

        /// <summary>
        /// Event will be occur when Panel focus will move inside the filter panel. i.e. m_pnlFilter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchPanel_Select(object sender, EventArgs e)
        {
            try
            {

                // The filter panel, the four tab entries, the add-criteria button, the global
                // filter panel and the toolstrip are all switched to the highlight look together.
                this.pnlFilter.BackColor = MessageClass.m_ControlHighlightingColor;

                // All four tab names get the highlight color stored, and GetCurrentTabColor reads
                // these back.
                SaveCurrentTabColor(m_TabPage_GeneralSearch, MessageClass.m_ControlHighlightingColor);
                SaveCurrentTabColor(m_TabPage_PreDefinedSearch, MessageClass.m_ControlHighlightingColor);
                SaveCurrentTabColor(m_TabPage_AdvanceSearch, MessageClass.m_ControlHighlightingColor);
                SaveCurrentTabColor(m_TabPage_Proximity, MessageClass.m_ControlHighlightingColor);

                if (m_filterUserControl != null)
                    this.m_filterUserControl.BtnAddCriteria.BackColor = MessageClass.m_ControlHighlightingColor;

                this.pnlGlobalFilter.BackColor = MessageClass.m_ControlHighlightingColor;

                toolStripSearch.BackgroundImage = MessageClass.m_ControlHighlightingImage;
                toolStripSearch.BackgroundImageLayout = ImageLayout.Stretch;


            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "SearchPanel_Select", ex);
            }
        }

        /// <summary>
        /// To save it's background color 
        /// </summary>
        /// <param name="p_TabName"></param>
        /// <param name="p_color"></param>
        private void SaveCurrentTabColor(string p_TabName, Color p_color)
        {
            // The dictionary is created on first use. An existing name is overwritten, so a
            // duplicate never throws, but a null name throws ArgumentNullException, which is then
            // logged.
            try
            {
                if (m_TabNameAndBackColor == null)
                {
                    m_TabNameAndBackColor = new Dictionary<string, Color>();
                }

                if (m_TabNameAndBackColor.ContainsKey(p_TabName))
                {
                    m_TabNameAndBackColor[p_TabName] = p_color;
                }
                else
                {
                    m_TabNameAndBackColor.Add(p_TabName, p_color);
                }

            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "SaveCurrentTabColor", ex);
            }
        }

        private Color GetCurrentTabColor(string p_TabName)
        {
            // Falls back to m_Control_Default_Color when the dictionary is null or empty, when the
            // name is absent, or when the lookup throws.
            Color f_objColor = m_Control_Default_Color;

            try
            {
                if ((m_TabNameAndBackColor != null) && (m_TabNameAndBackColor.Count > 0))
                {
                    if (m_TabNameAndBackColor.ContainsKey(p_TabName))
                    {
                        f_objColor = m_TabNameAndBackColor[p_TabName];
                    }
                }

            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "GetCurrentTabColor", ex);
            }

            return f_objColor;
        }

        /// <summary>
        /// Event will be occur when Panel focus will move out of the filter panel. i.e. m_pnlFilter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchPanel_DeSelect(object sender, EventArgs e)
        {
            try
            {
                // Restores the header image and the form color on the same panels and button that
                // SearchPanel_Select changed; the tab colors stored in m_TabNameAndBackColor are
                // left as they are.
                toolStripSearch.BackgroundImage = MessageClass.m_HeaderBackImage;

                pnlFilter.BackColor = MessageClass.m_formBackColor;

                if (m_filterUserControl != null)
                    this.m_filterUserControl.BtnAddCriteria.BackColor = MessageClass.m_formBackColor;

                pnlGlobalFilter.BackColor = MessageClass.m_formBackColor;
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "SearchPanel_DeSelect", ex);
            }
        }


        /// <summary>
        /// Event will be occur when recevied the mouse click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void control_Click(object sender, EventArgs e)
        {
            try
            {
                // A mouse click gives the same highlighting as the panel receiving focus.
                SearchPanel_Select(sender, e);
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "control_Click", ex);
            }
        }
        #endregion Focus handle

        private void closeSearchResultsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // closeSearch(true) goes through CheckSearchState rather than ResetAll; afterwards
                // the advance, predefined and proximity tabs are reset, and a garbage collection
                // is forced.
                closeSearch(true);
                ResetAdvanceAndPreDefinedSearchTabs();
                ResetProximitySearchTabs();
                GC.Collect();
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "closeSearchResultsToolStripMenuItem_Click", ex);
            }
        }

        /// <summary>
        /// reset values in Advance and Pre defined Search tabs
        /// </summary>
        private void ResetAdvanceAndPreDefinedSearchTabs()
        {
            try
            {
                if (AdvanceSearchUserControl != null)
                {
                    AdvanceSearchUserControl.ResetValues();
                }

                if (PreDefinedSearchUserControl != null)
                {
                    PreDefinedSearchUserControl.ResetValues();
                }
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "ResetAdvanceAndPreDefinedSearchTabs", ex);
            }
        }

        /// <summary>
        /// To stop search operation
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs e</param>
        private void stopSearchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The command only acts while a search is running and the user confirms with Yes;
                // the stop then runs on its own thread, so the UI thread does not wait on the
                // business layer.
                if (m_searchState == enumSearchState.Running)
                {
                    if (SysUtil.ShowAlert(SelriVel.Tools.SearchUI.MessageClass.PRODUCT_NAME, SelriVel.Tools.SearchUI.MessageClass.SEARCH_BUSY_MESSAGE, Choice.YESNO, IconType.Warning) == DialogResult.Yes)
                    {
                        StopSearch(true);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "stopSearchToolStripMenuItem_Click", ex);
            }
        }

        /// <summary>
        /// To start search operation
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs e</param>
        private void startSearchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Starting goes through CheckSearchState, the same call closeSearch(true) makes.
                CheckSearchState();
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME + " (FilterControls)", "startSearchToolStripMenuItem_Click", ex);
            }

        }

        public void EnableAddKeyword(bool EnableValue)
        {
            // The toolstrip button is set directly, with no Invoke, so callers need to be on the
            // control's thread.
            toolStripBtn_AddKeywords.Enabled = EnableValue;
        }
        /// <summary>
        /// Will return path to saved search results.
        /// </summary>
        /// <returns></returns>
        public string GetSavedSearchResultStoreName()
        {
            try
            {
                // The empty-string fallback below is reached only if reading the field throws.
                return MessageClass.m_SavedResultsFileName;
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "GetSavedSearchResultStoreName", ex);
            }
            return "";
        }


        /// <summary>
        /// Will return a list of selected objects
        /// </summary>
        /// <returns></returns>
        public ArrayList GetSelectedItems()
        {
            // The empty list is returned only when getSelectedItemObjects throws; otherwise its
            // result is passed straight through.
            ArrayList Array = new ArrayList();
            try
            {
                return getSelectedItemObjects();
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "GetSelectedItem", ex);
            }
            return Array;
        }

        /// <summary>
        /// Will return selected item in search result, will return null if none selected
        /// </summary>
        /// <returns></returns>
        public ArrayList GetCurrentSelectedItem()
        {
            ArrayList selefItem = new ArrayList();
            try
            {
                // Called from another thread, the method re-runs itself on the UI thread through
                // Invoke, blocks until that call returns, and casts the result back to ArrayList.
                if (CustomTabSearchResult.InvokeRequired)
                {
                    selefItem = (ArrayList)Invoke(new delegate_getSelectedItem(GetCurrentSelectedItem));
                    return selefItem;
                }
                return getCurrentSelectedItemObject();
            }
            catch (Exception ex)
            {
                // Any exception, including from the Invoke path, is logged and the empty list is
                // returned.
                LogError(CLASSNAME, "GetCurrentSelectedItem", ex);
            }
            return selefItem;
        }

        /// <summary>
        /// Will clear removed fiter and will close search results
        /// </summary>
        public void CloseSearch(bool p_save)
        {
            try
            {
                // After closing, the business layer's saved results are cleared and the remembered
                // name is emptied, so the next plain save shows the name prompt again.
                closeSearch(p_save);
                if (m_objBusinessLogicLayer != null)
                {
                    m_objBusinessLogicLayer.clearSavedResults();
                }
                m_savedResult_name = string.Empty;

            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "CloseSearch", ex);
            }
        }

        /// <summary>
        /// 
        ///  clear removed fiter and close search results
        /// 
        /// </summary> 
        /// <remarks></remarks>
        private void closeSearch(bool p_save)
        {
            try
            {
                // With p_save true, only CheckSearchState runs, and the filters are not cleared.
                // With false, ResetAll runs, and the filter inputs are cleared through Invoke.
                if (p_save)
                    CheckSearchState();
                else
                {
                    ResetAll();
                    // The IsHandleCreated check is needed because Control.Invoke throws
                    // InvalidOperationException when no window handle exists yet.
                    if (m_filterUserControl != null && this.IsHandleCreated)
                    {

                        Invoke(new delegate_update(ClearUserInput_filters));
                    }

                }
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "closeSearch", ex);
            }
        }

        #endregion





        #region Generic Items

        protected void RegisterControlEvents(Control.ControlCollection p_objControls)
        {
            try
            {
                // Each child goes to the single-control overload, which calls back here for its
                // own children, so Refresh runs once for every control that has children, not just
                // once.
                foreach (Control Ctr in p_objControls)
                {
                    RegisterControlEvents(Ctr);
                }
                this.Refresh();
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "RegisterControlEvents", ex);
            }
        }

        private void RegisterControlEvents(Control p_control)
        {
            try
            {
                // The double negation reduces to: the control is a TextBox, a Button or a
                // ToolStrip, or a MenuStrip. A Label, for example, gets no handlers, but its
                // children are still visited.
                if (!((!(p_control is TextBox)) && (!(p_control is Button)) && (!(p_control is ToolStrip))) || (p_control is MenuStrip))
                {
                    // Handlers are added with +=, so registering the same control twice makes each
                    // handler fire twice.
                    p_control.Enter += ControlReceivedFocus;
                    p_control.MouseEnter += ControlMouseEnter;
                    p_control.MouseLeave += ControlMouseLeave;
                    // A MenuStrip also passes the ToolStrip test and takes this first branch; the
                    // MenuStrip branch sets the same render mode and renderer.
                    if (p_control is ToolStrip)
                    {
                        ((ToolStrip)p_control).RenderMode = ToolStripRenderMode.Professional;
                        ((ToolStrip)p_control).Renderer = new Office2007Renderer.Office2007Renderer();
                    }
                    else if (p_control is MenuStrip)
                    {
                        ((MenuStrip)p_control).RenderMode = ToolStripRenderMode.Professional;
                        ((MenuStrip)p_control).Renderer = new Office2007Renderer.Office2007Renderer();
                    }
                }

                if (p_control.Controls.Count != 0)
                    RegisterControlEvents(p_control.Controls);
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "RegisterControlEvents", ex);
            }
        }

        private void ControlBorder_Paint(Control f_control)
        {
            try
            {

                // The rectangle is drawn on this control's surface using the target's Location,
                // which is relative to the target's parent. With borderWidth/2 = 1, a 100x20
                // control at (10,5) gets the rectangle (10,5,101,21).
                Pen blackPen = new Pen(System.Drawing.Color.CornflowerBlue);
                Graphics dc = this.CreateGraphics();
                int borderWidth = 3;
                dc.DrawRectangle(blackPen, new Rectangle(f_control.Location.X, f_control.Location.Y, f_control.Width + (borderWidth / 2), f_control.Height + (borderWidth / 2)));
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "ControlBorder_Paint", ex);
            }
        }

        private void ControlPaintEvent(object sender, PaintEventArgs e)
        {
            try
            {
                // Uses the same type filter as RegisterControlEvents, so only text boxes, buttons
                // and tool or menu strips draw anything.
                if (!((!(sender is TextBox)) && (!(sender is Button)) && (!(sender is ToolStrip))) || (sender is MenuStrip))
                {
                    IntPtr handle = SearchUserControl.GetFocus();

                    // Control.FromHandle returns null for a handle that no WinForms control owns,
                    // and the null check below covers that case.
                    Control fControl = Control.FromHandle(handle);

                    Color penColor = Color.Orange;
                    Color testColor = Color.FromArgb(227, 239, 255);
                    Color grpColor = Color.FromArgb(250, 209, 135);

                    try
                    {
                        // The pen starts orange and switches to CornflowerBlue when the focused
                        // text box's parent background is not (227,239,255).
                        if (fControl is TextBox && fControl.Parent != null)
                        {
                            if (fControl.Parent.BackColor != testColor)
                                penColor = Color.CornflowerBlue;
                        }

                        // A border is drawn only when the painting sender is a Panel and the
                        // focused TextBox is its direct child, so each panel frames only its own
                        // focused box.
                        if (fControl != null && fControl is TextBox && sender is Panel && fControl.Parent == (Control)sender)
                        {
                            using (Pen blackPen = new Pen(penColor))
                            {
                                int borderWidth = 3;

                                // The rectangle starts 1 pixel up and left (3/2 = 1) and is 1
                                // pixel wider and taller; a 150x22 text box at (20,10) gives
                                // (19,9,151,23).
                                Rectangle rectangle1 = new Rectangle(fControl.Location.X - borderWidth / 2, fControl.Location.Y - borderWidth / 2, fControl.Width + (borderWidth / 2), fControl.Height + (borderWidth / 2));
                                e.Graphics.DrawRectangle(blackPen, rectangle1);
                            }
                        }
                    }
                    catch { }
                }
            }
            catch (Exception ex) { LogError(CLASSNAME, "ControlPaintEvent", ex); }

        }

        private void ControlMouseLeave(object sender, EventArgs e)
        {
            try
            {
                // A ToolStripButton loses its background image. For controls, only a Button is
                // cleared, and its flat style from ControlMouseEnter is not restored.
                if (sender is ToolStripButton)
                {
                    ((ToolStripButton)sender).BackgroundImage = null;
                }
                else
                {
                    Control ctr = (Control)sender;
                    if (ctr is Button)
                        ((Button)ctr).BackgroundImage = null;
                }

            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "ControlMouseLeave", ex);
            }
        }

        private void ControlMouseEnter(object sender, EventArgs e)
        {
            try
            {

                // A ToolStripButton only gets a stretched layout and a refresh of this whole
                // control; no highlight image is assigned to it here.
                if (sender is ToolStripButton)
                {
                    ((ToolStripButton)sender).BackgroundImageLayout = ImageLayout.Stretch;

                    this.Refresh();
                }
                else
                {
                    Control ctr = (Control)sender;

                    // A Button gets the highlight image, stretched, and is switched to flat style;
                    // other control types are left unchanged.
                    if (ctr is Button)
                    {
                        ctr.BackgroundImage = MessageClass.m_ControlHighlightingImage;
                        ctr.BackgroundImageLayout = ImageLayout.Stretch;
                        ((Button)ctr).FlatStyle = FlatStyle.Flat;
                    }
                }

            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "ControlMouseEnter", ex);
            }
        }

        private void ControlReceivedFocus(object sender, EventArgs e)
        {
            try
            {
                Control ctr = (Control)sender;
                // For a TextBox, this control is refreshed and the text box's parent is
                // invalidated, so the parent repaints around the box; other controls invalidate
                // only themselves.
                if (sender is TextBox)
                {
                    this.Refresh();
                    // A text box with no parent throws here, and the empty catch ignores it.
                    ctr.Parent.Invalidate();
                }

                else
                    ctr.Invalidate();
            }
            catch
            {
            }
        }

        #endregion
    }
}
