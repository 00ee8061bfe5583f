/*
 * Drives the search panel's UI through each search and routes result items to their previews.
 * Worker-thread callbacks re-post themselves onto the UI thread with Invoke or BeginInvoke.
 * UpdateUI_SearchStarted sets the state to Running and zeroes MessageClass.m_intFoundCount,
 * UpdateFoundResultItemCount stores the real count there, and enableSearchInputControls and
 * updateUI_searchCompleted read it to choose buttons and the no-result label. CreateDataTable
 * builds or re-seats one result tab per table, cached in m_resultTabPages. StartItemPreview shows
 * a selected item in the preview pane that matches its type.
 */
using TORTEZA.SysMessagingItems;
using SelriVel.Tools.SearchUI.Classes;
using SelriVel.Tools.SearchUI.UserControls;
using SelriVel.UI.MailPreview;
using Logger;
using SysFramework.Tools;
using SysFramework.Tools.SysMVPCommon;
using SysFramework.Widgets.SysMessagingPreviewList;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;
using SYSLocalLibrary;
using PrinoVex.ISearch;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SelriVel.Tools.SearchUI
{
	public partial class SearchUserControl : MVPUserControlView
	{
		/// <summary>
		/// Finds the auto-preview tab by the key ControlNames.tabPage text plus
		/// MessageClass.m_AutoPreviewTableName and does nothing if it is absent. The button's Tag
		/// holds its current state, and the button is only re-skinned when Set_AutoPreview reports
		/// success, so button and grid change together. A first control that is not a
		/// TreeListViewForResults makes the cast throw, and the error is logged.
		/// </summary>
		private void toolStripButtonAutoPreview_Click(object sender, EventArgs e)
		{
			string text = null;
			TreeListViewForResults treeListViewForResults = null;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				text = ControlNames.tabPage.ToString() + MessageClass.m_AutoPreviewTableName;
				treeListViewForResults = null;
				if (this.CustomTabSearchResult.TabPages.ContainsKey(text))
				{
					treeListViewForResults = (TreeListViewForResults)this.CustomTabSearchResult.TabPages[text].Controls[0];
				}
				if (treeListViewForResults == null)
				{
					return;
				}
				treeListViewForResults.IsAutoPreviewOn = false;
				// Unboxing the Tag throws if it holds no enumOnOffState; the catch logs that, and
				// the button keeps its state.
				if (SearchUserControl.enumOnOffState.OFF == (SearchUserControl.enumOnOffState)this.toolStripButtonAutoPreview.Tag)
				{
					if (treeListViewForResults.Set_AutoPreview(true))
					{
						this.setState_toolStripButtonAutoPreview(SearchUserControl.enumOnOffState.ON);
					}
				}
				else if (treeListViewForResults.Set_AutoPreview(false))
				{
					this.setState_toolStripButtonAutoPreview(SearchUserControl.enumOnOffState.OFF);
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "toolStripButtonAutoPreview_Click", ex);
			}
			finally
			{
				// This runs on the early return too, so the wait cursor never sticks.
				text = null;
				treeListViewForResults = null;
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Sets the image, tooltip and Tag together; the Tag is the state the click handler reads
		/// back, so state changes should go through here. Both states use the same Text resource
		/// and differ only in image and tooltip. Any other enum value leaves the button unchanged.
		/// </summary>
		private void setState_toolStripButtonAutoPreview(SearchUserControl.enumOnOffState p_state)
		{
			try
			{
				switch (p_state)
				{
				case SearchUserControl.enumOnOffState.ON:
					this.toolStripButtonAutoPreview.Image = Properties.Resources.Button_Blank_Green_icon16X16;
					this.toolStripButtonAutoPreview.Tag = SearchUserControl.enumOnOffState.ON;
					this.toolStripButtonAutoPreview.ToolTipText = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_AUTOPREVIEW");
					this.toolStripButtonAutoPreview.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLSTRIPMENUITEM_AUTOPREVIEW");
					break;
				case SearchUserControl.enumOnOffState.OFF:
					this.toolStripButtonAutoPreview.Image = Properties.Resources.Button_Blank_Gray_icon16X16;
					this.toolStripButtonAutoPreview.Tag = SearchUserControl.enumOnOffState.OFF;
					this.toolStripButtonAutoPreview.ToolTipText = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_NORMALVIEW");
					this.toolStripButtonAutoPreview.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLSTRIPMENUITEM_AUTOPREVIEW");
					break;
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "setState_toolStripButtonAutoPreview", ex);
			}
		}

		private void txtSearchString_KeyPress(object sender, KeyPressEventArgs e)
		{
			try
			{
				// Enter in the search box takes the same path as clicking Search, passing the key
				// event on as plain EventArgs.
				if (e.KeyChar == '\r')
				{
					this.btnSearch_Click(sender, e);
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "txtSearchString_KeyPress", ex);
			}
		}

		/// <summary>
		/// Hands the parameters to the OnSearchClick subscriber, which fills the out result. With
		/// no subscriber the out value stays null. If a subscriber leaves it null, reading Results
		/// throws and is logged. When results exist, the select-all box is shown and unchecked,
		/// marshalled through Invoke when called off the UI thread.
		/// </summary>
		private void StartSearch_Click(SearchParams p_Params, out SearchReturnTypeParams objSearchReturnTypeParams)
		{
			objSearchReturnTypeParams = null;
			try
			{
				if (this.OnSearchClick != null)
				{
					this.OnSearchClick(p_Params, out objSearchReturnTypeParams);
					if (objSearchReturnTypeParams.Results != null)
					{
						if (this.checkAllItem.InvokeRequired)
						{
							this.checkAllItem.Invoke(new MethodInvoker(delegate
							{
								this.checkAllItem.Visible = true;
								this.checkAllItem.Checked = false;
							}));
						}
						else
						{
							this.checkAllItem.Visible = true;
							this.checkAllItem.Checked = false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "StartSearch_Click", ex);
			}
		}

		/// <summary>
		/// Passes a stop request on to OnStopSearchEngine only when someone subscribes.
		/// </summary>
		private void BusinessLogicLayer_OnStopSearchEngine()
		{
			try
			{
				if (this.OnStopSearchEngine != null)
				{
					this.OnStopSearchEngine();
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "BusinessLogicLayer_OnStopSearchEngine", ex);
			}
		}

		/// <summary>
		/// Fetches the object for an id through m_OnResultRequest. Returns null when that call
		/// throws, which includes the case where the delegate itself is null.
		/// </summary>
		private object Request_SearchResult(object p_ID)
		{
			try
			{
				object obj;
				this.m_OnResultRequest(p_ID, out obj);
				return obj;
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "Request_SearchResult", ex);
			}
			return null;
		}

		/// <summary>
		/// Off the UI thread it re-posts itself with BeginInvoke, so the caller does not wait for
		/// the labels. The count written to MessageClass.m_intFoundCount decides the later button
		/// and no-result handling. For example, 0 hides the top checkbox and 3 shows it.
		/// </summary>
		private void UpdateFoundResultItemCount(int p_resultCount)
		{
			try
			{
				if (this.pnlSettings.InvokeRequired)
				{
					base.BeginInvoke(new BusinessLogic.UpdateFoundResultItemCount(this.UpdateFoundResultItemCount), new object[]
					{
						p_resultCount
					});
				}
				else
				{
					this.lblLoadingResultCount.Visible = false;
					this.lblFoundItems_.Visible = true;
					this.lblFoundItems.Visible = true;
					// The label gets the business layer's formatted form of the number, not the
					// raw integer.
					this.lblFoundItems.Text = this.m_objBusinessLogicLayer.GetNumberInFormat(p_resultCount);
					MessageClass.m_intFoundCount = p_resultCount;
					if (p_resultCount > 0)
					{
						this.ShowOrHideTopCheckBox(true);
					}
					else
					{
						this.ShowOrHideTopCheckBox(false);
					}
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "UpdateFoundResultItemCount", ex);
			}
		}

		/// <summary>
		/// Uses the blocking Invoke, so the worker waits until the UI has finished. External
		/// OnSearchCompleted subscribers run first, then the panel update, then
		/// EnableControlsOnStopSearch.
		/// </summary>
		private void SearchCompleted()
		{
			try
			{
				if (this.pnlSearchResult.InvokeRequired)
				{
					base.Invoke(new SearchUserControl.delegate_update(this.SearchCompleted));
				}
				else
				{
					if (this.OnSearchCompleted != null)
					{
						this.OnSearchCompleted();
					}
					this.updateUI_searchCompleted();
					this.EnableControlsOnStopSearch();
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "SearchCompleted", ex);
			}
		}

		private void updateUI_searchCompleted()
		{
			try
			{
				// Checks the thread again itself so it can also be called straight from a worker.
				if (this.pnlSearchResult.InvokeRequired)
				{
					base.Invoke(new SearchUserControl.delegate_update(this.updateUI_searchCompleted));
				}
				else
				{
					// A search already marked Saved keeps that state, and a search that ran under a
					// saved result's name (the one an open starts) becomes Saved. Others become
					// Completed.
					if (this.m_searchState != enumSearchState.Saved)
					{
						this.m_searchState = this.m_searchState == enumSearchState.Running && !string.IsNullOrEmpty(this.m_savedResult_name) ? enumSearchState.Saved : enumSearchState.Completed;
					}
					// enableSearchInputControls(true) reads the found count, so with no results
					// Save and auto-preview stay disabled while Close is enabled.
					this.pnlSearchResult.Enabled = true;
					this.enableSearchInputControls(true);
					this.lblProcessing.Visible = false;
					this.lblLoadingResultCount.Visible = false;
					this.btnSearchProgress.Visible = false;
					this.btnStopCurrentSearch.Visible = false;
					LogInfo("SearchUserControl", "updateUI_searchCompleted", "m_referenceCountProgressIndicator = : " + this.m_referenceCountProgressIndicator.ToString());
					this.showProgressIndicatorImage(false);
					// Zero or a negative count puts the no-result label in front of the result
					// tabs; any positive count brings the tabs forward instead.
					if (MessageClass.m_intFoundCount <= 0)
					{
						this.CustomTabSearchResult.SendToBack();
						this.lblNoResult.Visible = true;
						this.lblNoResult.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_LABEL_NORESULTFOUND");
						this.lblNoResult.BringToFront();
					}
					else
					{
						this.CustomTabSearchResult.BringToFront();
					}
					// Only the search sub-control whose tab is selected is told the search
					// finished; the others get no notice. A null SelectedTab throws here and is
					// logged.
					if (this.tabControl_Search.SelectedTab.Name == this.m_TabPage_PreDefinedSearch)
					{
						if (this.PreDefinedSearchUserControl != null)
						{
							this.PreDefinedSearchUserControl.SearchCompleted();
						}
					}
					else if (this.tabControl_Search.SelectedTab.Name == this.m_TabPage_AdvanceSearch)
					{
						if (this.AdvanceSearchUserControl != null)
						{
							this.AdvanceSearchUserControl.SearchCompleted();
						}
					}
					else if (this.tabControl_Search.SelectedTab.Name == this.m_TabPage_Proximity && this.proximitySearch1 != null)
					{
						this.proximitySearch1.SearchCompleted();
					}
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "updateUI_searchCompleted", ex);
			}
		}

		/// <summary>
		/// Runs asynchronously through BeginInvoke. Hides the count labels, shows the processing
		/// label and indicator, and disables the result panel and inputs until the completion path
		/// turns them back on.
		/// </summary>
		private void UpdateUI_StoppingSearch()
		{
			try
			{
				if (this.tableLayoutLeftPanel.InvokeRequired)
				{
					base.BeginInvoke(new SearchUserControl.delegate_update(this.UpdateUI_StoppingSearch));
				}
				else
				{
					this.lblLoadingResultCount.Visible = false;
					this.lblFoundItems_.Visible = false;
					this.lblFoundItems.Visible = false;
					this.lblProcessing.Visible = true;
					LogInfo("SearchUserControl", "UpdateUI_StoppingSearch", "m_referenceCountProgressIndicator = : " + this.m_referenceCountProgressIndicator.ToString());
					this.showProgressIndicatorImage(true);
					this.pnlSearchResult.Enabled = false;
					this.enableSearchInputControls(false);
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "UpdateUI_StoppingSearch", ex);
			}
		}

		/// <summary>
		/// Runs asynchronously through BeginInvoke. OnSearchStarted subscribers run before any
		/// state here changes. The opened-result name is used once and then cleared, so only the
		/// first search after an open picks it up.
		/// </summary>
		private void UpdateUI_SearchStarted()
		{
			try
			{
				if (this.tableLayoutLeftPanel.InvokeRequired)
				{
					base.BeginInvoke(new SearchUserControl.delegate_update(this.UpdateUI_SearchStarted));
				}
				else
				{
					LogInfo("SearchUserControl", "UpdateUI_SearchStarted", "START");
					if (this.OnSearchStarted != null)
					{
						this.OnSearchStarted();
					}
					// The search that opening a saved result starts shows that result, so it gets
					// back the name that its worker cleared; any other search stays unnamed.
					if (!string.IsNullOrEmpty(this.m_openedResultName)) this.m_savedResult_name = this.m_openedResultName;
					this.m_openedResultName = string.Empty;
					this.m_searchState = enumSearchState.Running;
					// The count is zeroed before inputs are disabled below, so
					// enableSearchInputControls takes its no-result branch: Save and auto-preview
					// off, Close on.
					MessageClass.m_intFoundCount = 0;
					this.lblProcessing.Visible = false;
					this.lblLoadingResultCount.Visible = true;
					this.lblNoResult.Visible = false;
					// DoEvents pumps the message queue so the label changes paint now; other
					// queued messages can also run at this point.
					Application.DoEvents();
					this.btnSearchProgress.Visible = true;
					this.btnSearchProgress.BringToFront();
					LogInfo("SearchUserControl", "UpdateUI_SearchStarted", "m_referenceCountProgressIndicator = : " + this.m_referenceCountProgressIndicator.ToString());
					// The counter is shared under m_ProgressIndicatorLock, so the reset takes the
					// same lock before the indicator is shown again.
					lock (this.m_ProgressIndicatorLock)
					{
						this.m_referenceCountProgressIndicator = 0;
					}
					this.showProgressIndicatorImage(true);
					this.btnStopCurrentSearch.Visible = true;
					this.btnStopCurrentSearch.BringToFront();
					this.enableSearchInputControls(false);
					Application.DoEvents();
					LogInfo("SearchUserControl", "UpdateUI_SearchStarted", "END");
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "UpdateUI_SearchStarted", ex);
			}
		}

		/// <summary>
		/// Controls tied to results depend on the found count. With results, Save follows enable
		/// only while the result has no saved name, and a named result leaves Save as it is.
		/// Auto-preview and Close follow enable. With no results, Save and auto-preview are
		/// disabled and Close is enabled whatever enable says. Filter, search box, Search,
		/// settings, open-saved and the advanced panel always follow enable.
		/// </summary>
		private void enableSearchInputControls(bool enable)
		{
			try
			{
				if (MessageClass.m_intFoundCount > 0)
				{
					if (string.IsNullOrEmpty(this.m_savedResult_name))
					{
						this.btnSaveSearchResult.Enabled = enable;
					}
					this.toolStripButtonAutoPreview.Enabled = enable;
					this.btnCloseSearchResults.Enabled = enable;
				}
				else
				{
					this.btnSaveSearchResult.Enabled = false;
					this.toolStripButtonAutoPreview.Enabled = false;
					this.btnCloseSearchResults.Enabled = true;
				}
				this.pnlFilter.Enabled = enable;
				this.txtSearchString.Enabled = enable;
				this.btnSearch.Enabled = enable;
				this.toolStripButtonSearchSettings.Enabled = enable;
				this.btnOpenSavedSearchResults.Enabled = enable;
				if (this.AdvanceSearchUserControl != null)
				{
					this.AdvanceSearchUserControl.Enabled = enable;
				}
				Application.DoEvents();
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "enableSearchInputControls", ex);
			}
		}

		/// <summary>
		/// Runs on the UI thread through the blocking Invoke. A table whose tab is already cached
		/// is put back into the tab control. Otherwise a new tab and a grid that matches the item
		/// type are built and wired.
		/// </summary>
		private void CreateDataTable(DataTableWithPaging p_dataTableWithPaging, Dictionary<string, ClassDataTable.GridViewHeaderDetails> p_visibleColumnsDictionary)
		{
			try
			{
				if (this.CustomTabSearchResult.InvokeRequired)
				{
					base.Invoke(new SearchUserControl.delegate_createDataTable(this.CreateDataTable), new object[]
					{
						p_dataTableWithPaging,
						p_visibleColumnsDictionary
					});
				}
				else
				{
					string tableName = p_dataTableWithPaging.TableName;
					ListViewForResults listViewForResults = null;
					TabPage tabPage = null;
					// Reuse branch: the cached page is taken out, the other pages are copied and
					// the control is rebuilt with the page at its old index. For example, tabs A,
					// B, C with B at index 1 become A, C and are rebuilt as A, B, C. A page that
					// was not in the control is appended at the end.
					if (this.m_resultTabPages != null && this.m_resultTabPages.ContainsKey(ControlNames.tabPage.ToString() + tableName))
					{
						tabPage = this.m_resultTabPages[ControlNames.tabPage.ToString() + tableName];
						TabPage tabPage2 = null;
						ArrayList arrayList = new ArrayList();
						try
						{
							// The selection is taken before the pages are removed so the rebuild
							// can restore it.
							tabPage2 = this.CustomTabSearchResult.SelectedTab;
							int num = -1;
							if (this.CustomTabSearchResult.TabPages.Contains(tabPage))
							{
								num = this.CustomTabSearchResult.TabPages.IndexOf(tabPage);
								this.CustomTabSearchResult.TabPages.Remove(tabPage);
							}
							foreach (object obj in this.CustomTabSearchResult.TabPages)
							{
								TabPage value = (TabPage)obj;
								arrayList.Add(value);
							}
							if (arrayList != null)
							{
								this.CustomTabSearchResult.TabPages.Clear();
								if (num >= 0)
								{
									for (int i = 0; i < num; i++)
									{
										this.CustomTabSearchResult.TabPages.Add((TabPage)arrayList[i]);
									}
								}
								else
								{
									for (int j = 0; j < arrayList.Count; j++)
									{
										this.CustomTabSearchResult.TabPages.Add((TabPage)arrayList[j]);
									}
								}
								this.CustomTabSearchResult.TabPages.Add(tabPage);
								if (num >= 0)
								{
									for (int k = num; k < arrayList.Count; k++)
									{
										this.CustomTabSearchResult.TabPages.Add((TabPage)arrayList[k]);
									}
								}
								if (tabPage2 != null)
								{
									this.CustomTabSearchResult.SelectedTab = tabPage2;
								}
							}
							// Refreshes the remove-duplicates button on the reused grid from the
							// current setting. A page with no control, or one that is not a
							// ListViewForResults, throws here; the inner catch logs it.
							Control control = tabPage.Controls[0];
							listViewForResults = (ListViewForResults)control;
							if (listViewForResults != null && listViewForResults.m_btnRemoveDuplicates != null)
							{
								listViewForResults.m_btnRemoveDuplicates.Visible = MessageClass.ShowRemoveDuplicatesButton;
							}
						}
						catch (Exception ex)
						{
							LogError("SearchUserControl", "DataTableCreated", ex);
						}
					}
					else
					{
						// The page name built here is both the cache key and the Controls key that
						// the auto-preview click handler looks up. The ContainsKey check above
						// keeps Add from meeting a duplicate.
						tabPage = new TabPage(tableName);
						tabPage.Name = ControlNames.tabPage.ToString() + tableName;
						if (this.m_resultTabPages == null)
						{
							this.m_resultTabPages = new Dictionary<string, TabPage>();
						}
						this.m_resultTabPages.Add(tabPage.Name, tabPage);
						tabPage.BackColor = MessageClass.m_formBackColor;
						tabPage.Dock = DockStyle.Fill;
						tabPage.Text = this.GetTabPageText(tableName);
						// Mail, calendar and appointment tables get a tree grid with auto-preview
						// on, attachments get one with auto-preview off, and contacts get a
						// contact grid. Any other type leaves the grid null, so the page is cached
						// but never added to the control.
						switch (p_dataTableWithPaging.ResultItemType)
						{
						case MessagingItemType.MAIL:
							listViewForResults = new TreeListViewForResults(p_dataTableWithPaging);
							(listViewForResults as TreeListViewForResults).IsAutoPreviewOn = true;
							break;
						case MessagingItemType.ATTACHMENT:
							listViewForResults = new TreeListViewForResults(p_dataTableWithPaging);
							(listViewForResults as TreeListViewForResults).IsAutoPreviewOn = false;
							break;
						case MessagingItemType.CONTACTITEM:
							listViewForResults = new ListViewForContactResults(p_dataTableWithPaging);
							break;
						case MessagingItemType.CALENDAR:
						case MessagingItemType.APPOINTMENTITEM:
							listViewForResults = new TreeListViewForResults(p_dataTableWithPaging);
							(listViewForResults as TreeListViewForResults).IsAutoPreviewOn = true;
							break;
						}
						if (listViewForResults != null)
						{
							// The grid is placed on its page and the page on the control before
							// RegisterControlEvents walks the page's controls.
							listViewForResults.m_GridViewContextMenu = this.GridViewContextMenu;
							tabPage.Controls.Add(listViewForResults);
							this.CustomTabSearchResult.TabPages.Add(tabPage);
							this.RegisterControlEvents(tabPage.Controls);
							// Each tree grid gets a binding source and an auto-preview token
							// source. Only calendar and appointment grids also get grid highlight
							// tokens. Contact grids get no binding call here.
							switch (p_dataTableWithPaging.ResultItemType)
							{
							case MessagingItemType.MAIL:
								(listViewForResults as TreeListViewForResults).SetBindingDataSource(p_visibleColumnsDictionary);
								(listViewForResults as TreeListViewForResults).OnGetTokensForAutoPreview += this.m_objBusinessLogicLayer.GetTokensForAutoPreview;
								break;
							case MessagingItemType.ATTACHMENT:
								(listViewForResults as TreeListViewForResults).SetBindingDataSource(p_visibleColumnsDictionary);
								(listViewForResults as TreeListViewForResults).OnGetTokensForAutoPreview += this.m_objBusinessLogicLayer.GetTokensForAutoPreview;
								break;
							case MessagingItemType.CALENDAR:
							case MessagingItemType.APPOINTMENTITEM:
								(listViewForResults as TreeListViewForResults).SetBindingDataSource(p_visibleColumnsDictionary);
								(listViewForResults as TreeListViewForResults).OnGetTokensForAutoPreview += this.m_objBusinessLogicLayer.GetTokensForAutoPreview;
								(listViewForResults as TreeListViewForResults).OnGetHighlightTokensForGrid += this.f_listViewForResults_eventOnGetHighlightTokens;
								break;
							}
							// These processing, result, preview and context-menu handlers are
							// attached to every grid type. The current language is applied after
							// all wiring.
							listViewForResults.OnHideProcessing += this.BusinessLogic_OnHideProcessing;
							listViewForResults.OnShowProcessing += this.BusinessLogic_OnShowProcessing;
							listViewForResults.OnResultRequest += this.m_OnResultRequest;
							listViewForResults.OnStartItemPreview += this.ListViewForResults_OnStartItemPreview;
							listViewForResults.OnContextMenuRequest += this.f_listViewForResults_OnContextMenuRequest;
							listViewForResults.OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
						}
					}
					this.CustomTabSearchResult.BringToFront();
					// With just one tab present, the selection-changed handler is called directly
					// with a null event argument, so the first tab gets the same handling as a
					// switched one.
					if (this.CustomTabSearchResult.TabPages.Count == 1)
					{
						this.CustomTabSearchResult_SelectedIndexChanged(this.CustomTabSearchResult, null);
					}
				}
			}
			catch (Exception ex2)
			{
				LogError("SearchUserControl", "DataTableCreated", ex2);
			}
		}

		public HighlightTokens[] f_listViewForResults_OnGetHighlightingTokesForField(string FieldName, string FieldValue)
		{
			return this.m_MailPreviewTabControl_onGetHighlightingTokesForField(FieldName, FieldValue);
		}

		public HighlightTokens[] f_listViewForResultsCal_eventOnGetHighlightingTokesForField(string FieldName, string FieldValue)
		{
			return this.m_CalendarPreviewTabControl_onGetHighlightingTokesForField(FieldName, FieldValue);
		}

		/// <summary>
		/// The handler wired above for calendar and appointment grids; returns the business layer's
		/// token map for the given type.
		/// </summary>
		public Dictionary<string, HighlightTokens[]> f_listViewForResults_eventOnGetHighlightTokens(MessagingItemType p_type)
		{
			return this.m_objBusinessLogicLayer.GetHighlightTokens(p_type);
		}

		public string f_listViewForResults_OnGetHighlightedTokenEvent(string p_body, ISearch.MessagingItemType p_MessagingItemType)
		{
			return this.OnGetHighlightedTokenEvent(p_body, p_MessagingItemType);
		}

		private Dictionary<string, string> f_listViewForResults_OnRequestTagDescription(string TagName, object ItemId)
		{
			return this.m_SysPreviewTabControl_RequestTagDescription(TagName, ItemId);
		}

		public string f_listViewForResults_eOnGetHighlightedHtmlBody(string p_body)
		{
			return this.m_objBusinessLogicLayer.displayHtmlBodyForEmailPreview(p_body);
		}

		public string f_listViewForResults_Calendar_eOnGetHighlightedHtmlBody(string p_body)
		{
			return this.m_objBusinessLogicLayer.displayHtmlBodyForCalendarPreview(p_body);
		}

		/// <summary>
		/// Builds a resource key from the table name. For example, "Mail" becomes
		/// "COMMON_TABPAGE_MAIL". A name that already starts with the prefix is used unchanged, and
		/// the prefix check is case-sensitive. A null name throws in StartsWith, is logged, and
		/// gives an empty string.
		/// </summary>
		private string GetTabPageText(string tableName)
		{
			string text = "COMMON_TABPAGE_";
			try
			{
				if (!tableName.StartsWith(text))
				{
					tableName = text + tableName.ToUpper();
				}
				return ResourceFetcher.GetStringValue(tableName);
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "GetTabPageText", ex);
			}
			finally
			{
				text = null;
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the subscriber's menu, or null when nobody subscribes.
		/// </summary>
		private ContextMenuStrip f_listViewForResults_OnContextMenuRequest()
		{
			if (this.OngettingContextMenuObj != null)
			{
				return this.OngettingContextMenuObj();
			}
			return null;
		}

		/// <summary>
		/// Uses the blocking Invoke, so the grid's calling thread waits until the preview is built.
		/// Invoke throws if the control has no handle yet, and that is logged.
		/// </summary>
		private void ListViewForResults_OnStartItemPreview(object p_item)
		{
			try
			{
				base.Invoke(new SearchUserControl.delegate_RowSelectionChanged(this.StartItemPreview), new object[]
				{
					p_item
				});
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "ListViewForResults_OnStartItemPreview", ex);
			}
			finally
			{
				p_item = null;
			}
		}

		/// <summary>
		/// Both trace colours get the highlight colour, so the filter shows one solid colour, and
		/// the mode is set to Custom.
		/// </summary>
		private void SetColumnFilterBackColor(CG.Controls.Grid.Filter.FilterBase filter)
		{
			try
			{
				filter.TraceSettings.BackColor1 = MessageClass.m_textHighlightColor;
				filter.TraceSettings.BackColor2 = MessageClass.m_textHighlightColor;
				filter.FilterMode = CG.Controls.Grid.Filter.EnFiltermode.Custom;
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "SetColumnFilterBackColor", ex);
			}
		}

		/// <summary>
		/// Adds one to the integer in the label text. For example, "7" becomes "8". Text that does
		/// not parse as an integer, such as an empty label, restarts the count at 1.
		/// </summary>
		private void IncreaseFoundCount(Label p_lblFound)
		{
			try
			{
				int num;
				if (int.TryParse(p_lblFound.Text.ToString(), out num))
				{
					num++;
				}
				else
				{
					num = 1;
				}
				p_lblFound.Text = num.ToString();
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "IncreaseFoundCount", ex);
			}
		}

		/// <summary>
		/// Gathers selected items from every result tab, not only the visible one, in tab order. If
		/// a page fails partway, the items gathered so far are still returned.
		/// </summary>
		private ArrayList getSelectedItemObjects()
		{
			ArrayList result = null;
			try
			{
				result = new ArrayList();
				foreach (object obj in this.CustomTabSearchResult.TabPages)
				{
					TabPage tabPage = (TabPage)obj;
					Control control = tabPage.Controls[0];
					if (control is ListViewForResults)
					{
						result.AddRange((control as ListViewForResults).GetSelectedItemObjects());
					}
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "addTreeListRow", ex);
			}
			return result;
		}

		/// <summary>
		/// Also returns per-type index lists keyed by type names. The mail tab gives MAIL, the
		/// appointment tab gives CALENDAR, and the attachment tab gives two lists, one keyed
		/// ATTACHMENT+MAIL and one ATTACHMENT+CALENDAR. Pages with any other name add items but no
		/// index entry. The dictionary is handed out even after an error, holding whatever was
		/// added.
		/// </summary>
		private ArrayList getSelectedItemObjects(out Dictionary<string, List<int>> p_ItemWiseIndexList)
		{
			ArrayList result = null;
			List<int> list = new List<int>();
			List<int> list2 = new List<int>();
			Dictionary<string, List<int>> dictionary = new Dictionary<string, List<int>>();
			try
			{
				result = new ArrayList();
				foreach (object obj in this.CustomTabSearchResult.TabPages)
				{
					TabPage tabPage = (TabPage)obj;
					Control control = tabPage.Controls[0];
					if (control is ListViewForResults)
					{
						result.AddRange((control as ListViewForResults).GetSelectedItemObjectsAndIndexList(out list, out list2));
						if (tabPage.Name == "tabPageMail")
						{
							dictionary.Add(ISearch.MessagingItemType.MAIL.ToString(), list);
						}
						else if (tabPage.Name == "tabPageAttachment")
						{
							dictionary.Add(ISearch.MessagingItemType.ATTACHMENT.ToString() + ISearch.MessagingItemType.MAIL.ToString(), list);
							dictionary.Add(ISearch.MessagingItemType.ATTACHMENT.ToString() + ISearch.MessagingItemType.CALENDAR.ToString(), list2);
						}
						else if (tabPage.Name == "tabPageAppointmentItem")
						{
							dictionary.Add(ISearch.MessagingItemType.CALENDAR.ToString(), list);
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "addTreeListRow", ex);
			}
			p_ItemWiseIndexList = dictionary;
			return result;
		}

		/// <summary>
		/// Looks only at the selected tab. Returns an empty list when its first control is not a
		/// ListViewForResults or when an error is logged.
		/// </summary>
		private ArrayList getCurrentSelectedItemObject()
		{
			ArrayList result = new ArrayList();
			try
			{
				Control control = this.CustomTabSearchResult.SelectedTab.Controls[0];
				if (control is ListViewForResults)
				{
					result = (control as ListViewForResults).GetCurrentSelectedItemObject();
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "getCurrentSelectedItemObject", ex);
			}
			return result;
		}

		/// <summary>
		/// First deletes the temporary files of the previously previewed mail. A null item clears
		/// the preview pane and returns, but the finally block still hides the processing display,
		/// with a null type name, and refocuses the grid. Mail and attachment are checked in one
		/// chain and contact and appointment in a second, separate chain. Each preview call catches
		/// its own errors, so the finally still runs.
		/// </summary>
		private void StartItemPreview(object p_item)
		{
			string left = null;
			try
			{
				this.m_objBusinessLogicLayer.DeleteTemporaryCaseFiles(this.m_PreviouslySelectedMailsEmlFilePath);
				if (p_item == null)
				{
					this.splitContainer1.Panel2.Controls.Clear();
					return;
				}
				left = p_item.GetType().Name;
				if (p_item is Mail)
				{
					Mail mail = null;
					mail = (p_item as Mail);
					// The path is remembered before the preview is shown, so the next call deletes
					// these files even if this preview fails.
					this.m_PreviouslySelectedMailsEmlFilePath = mail.m_strEMLFilePath;
					try
					{
						this.ShowMailPreviewTabControl();
						this.m_MailPreviewTabControl.SetObjectToView(mail);
					}
					catch (Exception ex)
					{
						LogError("SearchUserControl", "StartItemPreview", ex);
					}
					finally
					{
						mail = null;
					}
				}
				else if (p_item is Attachment)
				{
					Attachment attachment = null;
					try
					{
						attachment = (p_item as Attachment);
						this.ShowAttachmentPreviewTabControl(attachment);
					}
					catch (Exception ex2)
					{
						LogError("SearchUserControl", "StartItemPreview", ex2);
					}
					finally
					{
						attachment = null;
					}
				}
				if (p_item is ContactItem)
				{
					ContactItem contactItem = null;
					contactItem = (p_item as ContactItem);
					try
					{
						this.ShowContactPreviewTabControl();
						this.m_ContactPreviewTabControl.SetObjectToView(contactItem);
					}
					catch (Exception ex3)
					{
						LogError("SearchUserControl", "StartItemPreview", ex3);
					}
					finally
					{
						contactItem = null;
					}
				}
				else if (p_item is AppointmentItem)
				{
					AppointmentItem appointmentItem = null;
					appointmentItem = (p_item as AppointmentItem);
					try
					{
						this.ShowCalendarPreviewTabControl();
						this.m_CalendarPreviewTabControl.SetObjectToView(appointmentItem);
					}
					catch (Exception ex4)
					{
						LogError("SearchUserControl", "StartItemPreview", ex4);
					}
					finally
					{
						appointmentItem = null;
					}
				}
			}
			catch (Exception ex5)
			{
				LogError("SearchUserControl", "StartItemPreview", ex5);
			}
			finally
			{
				p_item = null;
				// The item's type name tells the processing handler which display to hide.
				this.BusinessLogic_OnHideProcessing(left);
				this.SetFocusToTreeListView();
			}
		}

		/// <summary>
		/// Focuses the first control on the selected tab whose exact type is
		/// TreeListViewForResults. The check is an exact type match, so derived types are not
		/// focused, and a tab without such a control keeps its current focus.
		/// </summary>
		private void SetFocusToTreeListView()
		{
			try
			{
				if (this.CustomTabSearchResult != null && this.CustomTabSearchResult.SelectedTab != null && this.CustomTabSearchResult.SelectedTab.Controls.Count > 0)
				{
					for (int i = 0; i < this.CustomTabSearchResult.SelectedTab.Controls.Count; i++)
					{
						if (this.CustomTabSearchResult.SelectedTab.Controls[i].GetType() == typeof(TreeListViewForResults))
						{
							this.CustomTabSearchResult.SelectedTab.Controls[i].Focus();
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogError("SearchUserControl", "SetFocusToTreeListView", ex);
			}
		}
	}
}
