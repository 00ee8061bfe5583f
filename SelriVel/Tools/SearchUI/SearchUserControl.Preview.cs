/*
 * Builds and shows the preview panes for search results. The mail, attachment, calendar and
 * contact preview controls are each created on first use, wired to shared handlers, and docked
 * into the second panel of splitContainer1 only when the matching result tab is selected. All four
 * controls send item lookups through one request handler. Their busy notifications go to handlers
 * that raise this control's OnShowProcessing or OnHideProcessing and disable or enable the result
 * set on the UI thread. Highlighting tokens come from the business layer for each item type, or
 * from OnGetHighlightedTokenEvent in fuzzy, wildcard and exact-word modes (and for calendars also
 * regular-expression mode). Preview_SetProperties copies path settings into static properties that
 * all preview controls share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORTEZA.SysMessagingItems;
using SelriVel.UI.MailPreview;
using SelriVel.Tools.SearchUI.Classes;
using SelriVel.Tools.SearchUI.Forms;
using SysFramework.Tools.SysMVPCommon;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;
using SysFramework.Widgets.SysMessagingPreviewList;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl : MVPUserControlView
    {
        #region SearchPreview Methods
        /// <summary>
        /// Creates the mail preview control once and reuses it after that. The docking step at the
        /// end runs on every call, so a call made while another tab is selected only prepares the
        /// control and leaves the panel alone. Any exception, including one from a null selected
        /// tab, is logged and swallowed.
        /// </summary>
        private void ShowMailPreviewTabControl()
        {
            try
            {
                #region "MailPreview"
                if (m_MailPreviewTabControl == null)
                {
                    m_MailPreviewTabControl = new SysMailPreviewTabControl(AppStoragePath, PreviewFolderPath);
                    // The flags are cleared on m_MailTabsVisibility before it is assigned. The
                    // same field is later given to the attachment control and used by the default
                    // case of the attachment switch, so changes here affect those too.
                    m_MailTabsVisibility.AttachmentView = false;
                    m_MailTabsVisibility.CalendarPropertiesView = false;
                    m_MailTabsVisibility.CommentsView = false;
                    m_MailPreviewTabControl.TabsVisibility = m_MailTabsVisibility;
                    m_MailPreviewTabControl.ShowCommentsView = false;
                    m_MailPreviewTabControl.ShowAttachmentView = false;
                    #region (H|N) Settings
                    try
                    {
                        // An exception here is swallowed, so the handler wiring below still runs
                        // when setting the orientation fails.
                        m_MailPreviewTabControl.SplitterOrientation = Orientation.Horizontal;
                    }
                    catch (Exception)
                    {
                        try
                        {
                            m_MailPreviewTabControl.SplitterOrientation = Orientation.Horizontal;
                        }
                        catch (Exception ex1)
                        {
                        }
                    }
                    #endregion
                    // Item requests from every preview control go to the same handler, which
                    // resolves them through m_OnResultRequest. HTML body highlighting is passed
                    // straight to the business layer.
                    m_MailPreviewTabControl.OnRequestItem += m_AttachmentPreviewTabControl_OnRequestItem;
                    m_MailPreviewTabControl.OnGetHighlightedHtmlBody += m_objBusinessLogicLayer.displayHtmlBodyForEmailPreview;
                    // The two token handlers differ: OnGetHighlightTokens returns the whole MAIL
                    // token dictionary, while onGetHighlightingTokesForField resolves tokens for a
                    // single field value.
                    m_MailPreviewTabControl.OnGetHighlightTokens += m_MailPreviewTabControl_OnGetHighlightTokens;
                    // Busy notifications share the mail handlers, which also check the IsBusy
                    // flags of the attachment and calendar controls before raising
                    // OnHideProcessing.
                    m_MailPreviewTabControl.OnHideProcessing += m_MailList_OnHideProcessing;
                    m_MailPreviewTabControl.OnShowProcessing += m_MailList_OnShowProcessing;
                    m_MailPreviewTabControl.onNonHtmlBodyFound += m_MailPreviewTabControl_onNonHtmlBodyFound;
                    m_MailPreviewTabControl.onGetHighlightingTokesForField += m_MailPreviewTabControl_onGetHighlightingTokesForField;
                    // Preview_SetProperties fills only static settings that are still empty, so
                    // the first control created decides them. The language from MessageClass is
                    // applied last.
                    Preview_SetProperties();
                    m_MailPreviewTabControl.OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
                }
                else
                {
                    // For an existing control the static destination path is overwritten whenever
                    // AppStoragePath is non-empty, unlike Preview_SetProperties, which sets it
                    // only while it is still empty.
                    if (!string.IsNullOrEmpty(AppStoragePath)) SysPreviewTabControl.AppDestinationPath = AppStoragePath;
                }
                #endregion "MailPreview"
                // The selected tab's name must equal the tabPage name followed by the MAIL item
                // type, compared ignoring case. Only then is the panel's content replaced with
                // this control, so other tabs keep their own preview.
                if (string.Compare(CustomTabSearchResult.SelectedTab.Name, (ControlNames.tabPage.ToString() + MessagingItemType.MAIL).ToUpper(), true) == 0)
                {
                    // Clearing before adding keeps exactly one preview control hosted in Panel2.
                    splitContainer1.Panel2.Controls.Clear();
                    splitContainer1.Panel2.Controls.Add(m_MailPreviewTabControl);
                    m_MailPreviewTabControl.Dock = DockStyle.Fill;
                }
            }
            catch (Exception pobj_Err)
            {
                LogError("SearchUserControl", "ShowMailPreviewTabControl", pobj_Err);
            }
        }


        /// <summary>
        /// Raised by the mail, attachment and contact controls when they report that processing has
        /// ended.
        /// </summary>
        void m_MailList_OnHideProcessing(string p_itemType)
        {
            try
            {
                bool m_TempLock = false;
                //if we do not have mail control object the temp lock is true, else it is based on the childe busy state lock
                if (m_MailPreviewTabControl == null || !m_MailPreviewTabControl.IsBusy) m_TempLock = true; else m_TempLock = false;
                // m_TempLock stays true only if the mail, attachment and calendar controls are
                // each either not created or not busy. For example, an idle mail control with a
                // busy calendar control leaves it false, so OnHideProcessing is not raised.
                if (m_AttachmentPreviewTabControl == null || !m_AttachmentPreviewTabControl.IsBusy) m_TempLock = m_TempLock; else m_TempLock = false;
                if (m_CalendarPreviewTabControl == null || !m_CalendarPreviewTabControl.IsBusy) m_TempLock = m_TempLock; else m_TempLock = false;
                // The OnHideProcessing callback runs only when every checked control is idle, but the result set
                // is re-enabled below either way.
                if (m_TempLock && this.OnHideProcessing != null) this.OnHideProcessing();
                // Invoke runs enableResultSet_UI on the thread that owns this control and waits
                // for it to finish before returning.
                this.Invoke(new delegate_enableResultSet(enableResultSet_UI), new object[] { p_itemType });
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "m_MailList_OnHideProcessing", ex);
            }
            finally
            {
                p_itemType = null;
            }
        }

        /// <summary>
        /// Works like the mail hide handler but checks only the calendar and attachment controls. A
        /// busy mail control therefore does not block OnHideProcessing when the calendar control
        /// finishes.
        /// </summary>
        void m_CalendarList_OnHideProcessing(string p_itemType)
        {
            try
            {
                bool m_TempLock = true;
                if (m_CalendarPreviewTabControl == null || !m_CalendarPreviewTabControl.IsBusy) m_TempLock = m_TempLock; else m_TempLock = false;
                if (m_AttachmentPreviewTabControl == null || !m_AttachmentPreviewTabControl.IsBusy) m_TempLock = m_TempLock; else m_TempLock = false;
                if (m_TempLock && this.OnHideProcessing != null) this.OnHideProcessing();
                this.Invoke(new delegate_enableResultSet(enableResultSet_UI), new object[] { p_itemType });
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "m_CalendarList_OnHideProcessing", ex);
            }
            finally
            {
                p_itemType = null;
            }
        }

        /// <summary>
        /// Used as the show-processing handler by all four preview controls, including the calendar
        /// control, which has its own hide handler.
        /// </summary>
        void m_MailList_OnShowProcessing(string p_itemType)
        {
            try
            {
                // The OnShowProcessing callback runs before the result set is disabled, and it runs on the
                // raising thread, not through Invoke.
                if (this.OnShowProcessing != null) this.OnShowProcessing();
                // disableResultSet_UI has the same signature as enableResultSet_UI, so it is
                // wrapped in the same delegate type.
                this.Invoke(new delegate_enableResultSet(disableResultSet_UI), new object[] { p_itemType });
            }
            catch (Exception pobj_Err)
            {
                LogError("SearchUserControl", "m_MailList_OnShowProcessing", pobj_Err);
            }
            finally
            {
                p_itemType = null;
            }
        }

        #region GetTagHighlightTokens

        HighlightTokens[] m_MailPreviewTabControl_onGetHighlightingTokesForField(string FieldName, string FieldValue)
        {
            // In fuzzy, wildcard and exact-word modes the tokens come from OnGetHighlightedTokenEvent highlighting this
            // field value. Any other mode uses the stored token array for the field name.
            if (MessageClass.m_strSearchMode == PrinoVex.ISearch.ISearch.SearchMode.FuzzySearch || MessageClass.m_strSearchMode == PrinoVex.ISearch.ISearch.SearchMode.WildcardSearch || MessageClass.m_strSearchMode == PrinoVex.ISearch.ISearch.SearchMode.ExactWordSearch)
            {
                // OnGetHighlightedTokenEvent is invoked without a null check here, unlike the calendar handler; if OnGetHighlightedTokenEvent is
                // null the exception is not caught in this method.
                string strHighlightedText = OnGetHighlightedTokenEvent.Invoke(FieldValue, PrinoVex.ISearch.ISearch.MessagingItemType.MAIL);
                if (!string.IsNullOrEmpty(strHighlightedText))
                {
                    // The highlighted text is reduced to its token strings. These are then wrapped
                    // as HighlightTokens carrying the current highlight color and search mode.
                    List<string> arrTokens = m_objBusinessLogicLayer.ExtractTokensFromHighlightedScript(strHighlightedText);
                    return GetHighlightTokensForTokens(arrTokens);
                }
                // Returns null, not an empty array, when OnGetHighlightedTokenEvent gives no highlighted text.
                return null;
            }
            // The stored token array for the field name is returned exactly as the business layer
            // gives it, without being rebuilt through GetHighlightTokensForTokens.
            return m_objBusinessLogicLayer.getTokenArray(FieldName, MessagingItemType.MAIL);
        }

        /// <summary>
        /// Wraps each token string in a HighlightTokens using the global highlight color, the
        /// KeywordMatch template and the preview search mode mapped from the current search mode.
        /// For example, a list of "tax" and "invoice" gives an array of two entries in that order.
        /// A null or empty list, or an exception inside the loop, returns null rather than an empty
        /// array.
        /// </summary>
        HighlightTokens[] GetHighlightTokensForTokens(List<string> f_arraylst)
        {
            HighlightTokens[] highlighttokens = null;
            List<HighlightTokens> h = new List<HighlightTokens>();
            try
            {
                //Add the existing tokens
                if (f_arraylst != null && f_arraylst.Count > 0)
                {
                    foreach (string token in f_arraylst)
                    {
                        HighlightTokens CurrentToken = new HighlightTokens(token, MessageClass.m_textHighlightColor, RegularExpressionTemplate.KeywordMatch, m_objBusinessLogicLayer.GetMailPreviewSearchMode(MessageClass.m_strSearchMode));
                        h.Add(CurrentToken);
                    }

                    if (h != null && h.Count > 0)
                    {
                        highlighttokens = new HighlightTokens[h.Count];
                        h.CopyTo(highlighttokens, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError("SearchUserControl", "GetHighlightTokensForTokens", ex);
            }
            return highlighttokens;
        }

        void m_MailPreviewTabControl_onNonHtmlBodyFound(string p_body)
        {
            // In fuzzy, wildcard and exact-word modes, plain-text bodies are run through OnGetHighlightedTokenEvent and
            // the extracted tokens are added to the mail highlight dictionary, so later
            // highlighting lookups include them.
            if (MessageClass.m_strSearchMode == PrinoVex.ISearch.ISearch.SearchMode.FuzzySearch || MessageClass.m_strSearchMode == PrinoVex.ISearch.ISearch.SearchMode.WildcardSearch
                || MessageClass.m_strSearchMode == PrinoVex.ISearch.ISearch.SearchMode.ExactWordSearch)
            {
                string strHighlightedText = OnGetHighlightedTokenEvent.Invoke(p_body, PrinoVex.ISearch.ISearch.MessagingItemType.MAIL);
                List<string> arrTokens = m_objBusinessLogicLayer.ExtractTokensFromHighlightedScript(strHighlightedText);
                m_objBusinessLogicLayer.AddTokensToHighlightingTokensDictionaryForFuzzySearch(arrTokens, MessagingItemType.MAIL, MessageClass.m_strSearchMode);
            }
        }

        /// <summary>
        /// Called by the mail control to fetch the whole MAIL token dictionary, the same item type
        /// the plain-body handler passes when adding tokens. The three other dictionary handlers
        /// below do the same for their own item types.
        /// </summary>
        Dictionary<string, HighlightTokens[]> m_MailPreviewTabControl_OnGetHighlightTokens()
        {
            return m_objBusinessLogicLayer.GetHighlightTokens(MessagingItemType.MAIL);
        }
        #endregion

        #region AttachmentControl
        /// <summary>
        /// Builds the attachment control with the same paths and the same handlers as the mail
        /// control. It has no plain-body or per-field token handler, and it uses its own ATTACHMENT
        /// token dictionary. If construction throws, the field stays null, which
        /// ShowAttachmentPreviewTabControl checks for.
        /// </summary>
        private void CreateAttachmentPreviewTabControl()
        {
            try
            {
                //the same visibility details of mail tab
                m_AttachmentPreviewTabControl = new SysAttachmentPreviewTabControl(AppStoragePath, PreviewFolderPath); ;
                m_AttachmentPreviewTabControl.TabsVisibility = m_MailTabsVisibility;
                m_AttachmentPreviewTabControl.OnRequestItem += m_AttachmentPreviewTabControl_OnRequestItem;
                m_AttachmentPreviewTabControl.OnGetHighlightedHtmlBody += m_objBusinessLogicLayer.displayHtmlBodyForEmailPreview;
                m_AttachmentPreviewTabControl.OnGetHighlightTokens += m_AttachmentPreviewTabControl_OnGetHighlightTokens;
                m_AttachmentPreviewTabControl.OnHideProcessing += m_MailList_OnHideProcessing;
                m_AttachmentPreviewTabControl.OnShowProcessing += m_MailList_OnShowProcessing;
                Preview_SetProperties();
                m_AttachmentPreviewTabControl.OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
            }
            catch (Exception pobj_Err)
            {
                LogError("SearchUserControl", "CreateAttachmentPreviewTabControl", pobj_Err);
            }
        }

        Dictionary<string, HighlightTokens[]> m_AttachmentPreviewTabControl_OnGetHighlightTokens()
        {
            return m_objBusinessLogicLayer.GetHighlightTokens(MessagingItemType.ATTACHMENT);
        }

        /// <summary>
        /// Creates the attachment control on first call, chooses which tabs to show from the
        /// attachment's item type, and loads the attachment. It docks the control only when the
        /// attachment result tab is selected. With a null attachment the tabs and content are left
        /// as they are and only the docking step runs.
        /// </summary>
        private void ShowAttachmentPreviewTabControl(Attachment p_objAttachment)
        {
            try
            {
                #region "AttachmentPreview"
                if (m_AttachmentPreviewTabControl == null) CreateAttachmentPreviewTabControl();
                // Still null here means creation failed and was logged, so nothing is shown.
                if (m_AttachmentPreviewTabControl == null) return;
                if (p_objAttachment != null)
                {
                    // Tabs depend on the attachment's item type. The contact case builds and
                    // applies its own visibility object, and the attachment case leaves the
                    // current tabs unchanged.
                    switch (p_objAttachment.Attachment_ID.m_objItemType)
                    {
                        // Contact attachments always show the contact and contact property tabs
                        // and copy each other listed flag from m_AttachmentTabsVisibility. Flags
                        // not listed keep whatever a new TabsVisibilityDetails starts with.
                        case IPMClassType.CONTACT:
                            SysPreviewTabControl.TabsVisibilityDetails m_TempTabsVisibility = new SysPreviewTabControl.TabsVisibilityDetails();
                            m_TempTabsVisibility.ContactView = true;
                            m_TempTabsVisibility.ContactPropertyView = true;
                            m_TempTabsVisibility.AttachmentPropertiesView = m_AttachmentTabsVisibility.AttachmentPropertiesView;
                            m_TempTabsVisibility.AttachmentView = m_AttachmentTabsVisibility.AttachmentView;
                            m_TempTabsVisibility.CommentsView = m_AttachmentTabsVisibility.CommentsView;
                            m_TempTabsVisibility.EmailHopView = m_AttachmentTabsVisibility.EmailHopView;
                            m_TempTabsVisibility.HexView = m_AttachmentTabsVisibility.HexView;
                            m_TempTabsVisibility.HTMLView = m_AttachmentTabsVisibility.HTMLView;
                            m_TempTabsVisibility.MailPropertiesView = m_AttachmentTabsVisibility.MailPropertiesView;
                            m_TempTabsVisibility.MessageHeaderView = m_AttachmentTabsVisibility.MessageHeaderView;
                            m_TempTabsVisibility.MIMEView = m_AttachmentTabsVisibility.MIMEView;
                            m_TempTabsVisibility.NormalMailView = m_AttachmentTabsVisibility.NormalMailView;
                            m_TempTabsVisibility.RTFView = m_AttachmentTabsVisibility.RTFView;
                            // Only ShowTabs is called, so TabsVisibility itself is not replaced
                            // for contacts, unlike in the MAIL case.
                            m_AttachmentPreviewTabControl.ShowTabs(m_TempTabsVisibility);
                            break;
                        case IPMClassType.MAILCONTAINER:
                            m_AttachmentPreviewTabControl.ShowTabs(m_AttachmentTabsVisibility);
                            break;
                        // A mail attachment gets a fixed layout: hex and calendar views on, most
                        // mail views off, and the attachment, attachment properties and comments
                        // flags copied from m_AttachmentTabsVisibility.
                        case IPMClassType.MAIL:
                            SysPreviewTabControl.TabsVisibilityDetails m_TempTabsVisibilityforMail = new SysPreviewTabControl.TabsVisibilityDetails();
                            m_TempTabsVisibilityforMail.ContactView = false;
                            m_TempTabsVisibilityforMail.ContactPropertyView = false;
                            m_TempTabsVisibilityforMail.NormalMailView = false;
                            m_TempTabsVisibilityforMail.AttachmentPropertiesView = m_AttachmentTabsVisibility.AttachmentPropertiesView;
                            m_TempTabsVisibilityforMail.AttachmentView = m_AttachmentTabsVisibility.AttachmentView;
                            m_TempTabsVisibilityforMail.CommentsView = m_AttachmentTabsVisibility.CommentsView;
                            m_TempTabsVisibilityforMail.EmailHopView = false;
                            m_TempTabsVisibilityforMail.HexView = true;
                            m_TempTabsVisibilityforMail.HTMLView = false;
                            m_TempTabsVisibilityforMail.MailPropertiesView = false;
                            m_TempTabsVisibilityforMail.MessageHeaderView = false;
                            m_TempTabsVisibilityforMail.MIMEView = false;
                            m_TempTabsVisibilityforMail.RTFView = false;
                            m_TempTabsVisibilityforMail.HierarchicalView = false;
                            m_TempTabsVisibilityforMail.CalendarView = true;
                            // This case also stores the layout in TabsVisibility, so it stays on
                            // the control after this call. The other cases only call ShowTabs.
                            m_AttachmentPreviewTabControl.TabsVisibility = m_TempTabsVisibilityforMail;
                            m_AttachmentPreviewTabControl.ShowTabs(m_TempTabsVisibilityforMail);
                            break;
                        case IPMClassType.ATTACHMENT:
                            break;
                        default:
                            // Any other item type falls back to the mail tab layout held in
                            // m_MailTabsVisibility.
                            m_AttachmentPreviewTabControl.ShowTabs(m_MailTabsVisibility);
                            break;
                    }
                    // Loaded after the tabs are chosen, for every non-null attachment, including
                    // the ATTACHMENT case that leaves the tabs unchanged.
                    m_AttachmentPreviewTabControl.SetObjectToView(p_objAttachment);
                }
                #endregion "AttachmentPreview"
                // Same tab-name rule as the mail pane, using the ATTACHMENT item type.
                if (string.Compare(CustomTabSearchResult.SelectedTab.Name, (ControlNames.tabPage.ToString() + MessagingItemType.ATTACHMENT).ToUpper(), true) == 0)
                {
                    splitContainer1.Panel2.Controls.Clear();
                    splitContainer1.Panel2.Controls.Add(m_AttachmentPreviewTabControl);
                    m_AttachmentPreviewTabControl.Dock = DockStyle.Fill;
                }
            }
            catch (Exception pobj_Err)
            {
                LogError("SearchUserControl", "ShowAttachmentPreviewTabControl", pobj_Err);
            }
            finally
            {
                p_objAttachment = null;
            }
        }
        #endregion

        #region CalendarControl
        /// <summary>
        /// Creates the calendar control once, with its own visibility object rather than
        /// m_MailTabsVisibility, and docks it only when the appointment result tab is selected. It
        /// gets no paths in its constructor; the static path settings are filled in by
        /// Preview_SetProperties.
        /// </summary>
        private void ShowCalendarPreviewTabControl()
        {
            try
            {
                if (m_CalendarPreviewTabControl == null)
                {
                    m_CalendarPreviewTabControl = new SysCalendarPreviewTabControl();
                    m_CalendarPreviewTabControl.TabsVisibility = new SysPreviewTabControl.TabsVisibilityDetails();
                    m_CalendarPreviewTabControl.TabsVisibility.CalendarView = true;
                    m_CalendarPreviewTabControl.TabsVisibility.CommentsView = false;
                    m_CalendarPreviewTabControl.TabsVisibility.AttachmentView = false;
                    m_CalendarPreviewTabControl.TabsVisibility.CalendarPropertiesView = false;
                    m_CalendarPreviewTabControl.TabsVisibility.ContactPropertyView = false;
                    m_CalendarPreviewTabControl.TabsVisibility.HexView = false;
                    m_CalendarPreviewTabControl.TabsVisibility.HierarchicalView = false;
                    m_CalendarPreviewTabControl.OnRequestItem += m_AttachmentPreviewTabControl_OnRequestItem;
                    m_CalendarPreviewTabControl.OnGetHighlightedHtmlBody += m_objBusinessLogicLayer.displayHtmlBodyForEmailPreview;
                    m_CalendarPreviewTabControl.OnGetHighlightTokens += m_CalendarPreviewTabControl_OnGetHighlightTokens;
                    // Hide notifications use the calendar handler, which ignores the mail
                    // control's busy state. Show notifications share the mail handler.
                    m_CalendarPreviewTabControl.OnHideProcessing += m_CalendarList_OnHideProcessing;
                    m_CalendarPreviewTabControl.OnShowProcessing += m_MailList_OnShowProcessing;
                    m_CalendarPreviewTabControl.onGetHighlightingTokesForField += m_CalendarPreviewTabControl_onGetHighlightingTokesForField;
                    // ShowTabs applies the flags set above. The mail control, by contrast, is only
                    // given TabsVisibility and is not sent ShowTabs at creation.
                    m_CalendarPreviewTabControl.ShowTabs(m_CalendarPreviewTabControl.TabsVisibility);
                    Preview_SetProperties();
                    m_CalendarPreviewTabControl.OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
                }
                // Tab matching uses the APPOINTMENTITEM type, while this control's field
                // highlighting passes the APPOINTMENT type to OnGetHighlightedTokenEvent.
                if (string.Compare(CustomTabSearchResult.SelectedTab.Name, (ControlNames.tabPage.ToString() + MessagingItemType.APPOINTMENTITEM).ToUpper(), true) == 0)
                {
                    splitContainer1.Panel2.Controls.Clear();
                    splitContainer1.Panel2.Controls.Add(m_CalendarPreviewTabControl);
                    m_CalendarPreviewTabControl.Dock = DockStyle.Fill;
                }
            }
            catch (Exception pobj_Err)
            {
                LogError("SearchUserControl", "ShowCalendarPreviewTabControl", pobj_Err);
            }
        }
        public Dictionary<string, HighlightTokens[]> m_CalendarPreviewTabControl_OnGetHighlightTokens()
        {
            return m_objBusinessLogicLayer.GetHighlightTokens(MessagingItemType.APPOINTMENTITEM);
        }

        /// <summary>
        /// Unlike the mail handler, regular-expression mode is also tried through OnGetHighlightedTokenEvent. If that
        /// yields no tokens, the stored tokens for the field are applied with HighlightRegExpData
        /// and re-extracted. Always returns an array, empty when nothing matched or on error.
        /// </summary>
        HighlightTokens[] m_CalendarPreviewTabControl_onGetHighlightingTokesForField(string FieldName, string FieldValue)
        {
            HighlightTokens[] arrTokens = null;
            HighlightTokens[] arrTokens1 = null;
            List<HighlightTokens> arrFinalToken = new List<HighlightTokens>();
            try
            {
                if (MessageClass.m_strSearchMode == PrinoVex.ISearch.ISearch.SearchMode.FuzzySearch || MessageClass.m_strSearchMode == PrinoVex.ISearch.ISearch.SearchMode.WildcardSearch || MessageClass.m_strSearchMode == PrinoVex.ISearch.ISearch.SearchMode.ExactWordSearch ||
                    MessageClass.m_strSearchMode == PrinoVex.ISearch.ISearch.SearchMode.RegularExpression)
                {
                    // A null OnGetHighlightedTokenEvent skips straight to the stored-token fallback below.
                    if (OnGetHighlightedTokenEvent != null)
                    {
                        string strHighlightedText = OnGetHighlightedTokenEvent.Invoke(FieldValue, PrinoVex.ISearch.ISearch.MessagingItemType.APPOINTMENT);
                        if (!string.IsNullOrEmpty(strHighlightedText))
                        {
                            List<string> lstHighlightedTokens = m_objBusinessLogicLayer.ExtractTokensFromHighlightedScript(strHighlightedText);
                            arrTokens = GetHighlightTokensForTokens(lstHighlightedTokens);
                            if (arrTokens != null && arrTokens.Length > 0) arrFinalToken.AddRange(arrTokens);
                        }
                    }
                }

                // The fallback runs only when the OnGetHighlightedTokenEvent path produced no tokens, so tokens are never
                // taken from both paths.
                if (arrTokens == null || arrTokens.Length == 0)
                {
                    arrTokens1 = m_objBusinessLogicLayer.getTokenArray(FieldName, MessagingItemType.APPOINTMENTITEM);
                    // The field value is replaced by HighlightRegExpData's output for the stored
                    // tokens. ExtractTokensFromHighlightedScript then pulls token strings out of
                    // that output, so only what that output marks becomes tokens.
                    FieldValue = m_objBusinessLogicLayer.HighlightRegExpData(FieldName, FieldValue, arrTokens1);
                    if (!string.IsNullOrEmpty(FieldValue) && FieldValue != null)
                    {
                        List<string> arrTokens2 = m_objBusinessLogicLayer.ExtractTokensFromHighlightedScript(FieldValue);
                        arrTokens1 = GetHighlightTokensForTokens(arrTokens2);
                        if (arrTokens1 != null && arrTokens1.Length > 0) arrFinalToken.AddRange(arrTokens1);
                    }
                }
            }
            catch (Exception pobj_Err)
            {
                LogError("SearchUserControl", " m_CalendarPreviewTabControl_onGetHighlightingTokesForField", pobj_Err);
            }
            return arrFinalToken.ToArray();
        }
        #endregion

        #region ContactControl
        /// <summary>
        /// Creates the contact control once, with no visibility object, no HTML-body handler and no
        /// per-field token handler, and docks it only when the contact result tab is selected. Its
        /// busy notifications use the mail handlers.
        /// </summary>
        private void ShowContactPreviewTabControl()
        {
            try
            {
                if (m_ContactPreviewTabControl == null)
                {
                    m_ContactPreviewTabControl = new SysContactPreviewTabControl();
                    m_ContactPreviewTabControl.OnRequestItem += m_AttachmentPreviewTabControl_OnRequestItem;
                    m_ContactPreviewTabControl.OnGetHighlightTokens += m_ContactPreviewTabControl_OnGetHighlightTokens;
                    m_ContactPreviewTabControl.OnHideProcessing += m_MailList_OnHideProcessing;
                    m_ContactPreviewTabControl.OnShowProcessing += m_MailList_OnShowProcessing;
                    Preview_SetProperties();
                    m_ContactPreviewTabControl.OnLanguageChanged(MessageClass.SELECTED_LANGUAGE);
                }
                if (string.Compare(CustomTabSearchResult.SelectedTab.Name, (ControlNames.tabPage.ToString() + MessagingItemType.CONTACTITEM).ToUpper(), true) == 0)
                {
                    splitContainer1.Panel2.Controls.Clear();
                    splitContainer1.Panel2.Controls.Add(m_ContactPreviewTabControl);
                    m_ContactPreviewTabControl.Dock = DockStyle.Fill;
                }
            }
            catch (Exception pobj_Err)
            {
                LogError("SearchUserControl", "ShowContactPreviewTabControl", pobj_Err);
            }
        }
        Dictionary<string, HighlightTokens[]> m_ContactPreviewTabControl_OnGetHighlightTokens()
        {
            return m_objBusinessLogicLayer.GetHighlightTokens(MessagingItemType.CONTACTITEM);
        }
        #endregion

        /// <summary>
        /// Copies this control's path settings into static properties shared by all preview
        /// controls. Each value is copied only when it is non-empty here and still empty in the
        /// shared setting, so this method never overwrites one. For example, if the no-preview
        /// image path is already set, a different path passed by a later control is ignored. The
        /// attachment icon path goes to the mail control class instead of the base preview class.
        /// </summary>
        private void Preview_SetProperties()
        {
            try
            {
                if (!string.IsNullOrEmpty(Image_NoPreviewAvailableFilePath) && string.IsNullOrEmpty(SysPreviewTabControl.Image_NoPreviewAvailableFilePath))
                {
                    SysPreviewTabControl.Image_NoPreviewAvailableFilePath = Image_NoPreviewAvailableFilePath;
                }
                if (!string.IsNullOrEmpty(AppStoragePath) && string.IsNullOrEmpty(SysPreviewTabControl.AppDestinationPath))
                {
                    SysPreviewTabControl.AppDestinationPath = AppStoragePath;
                }
                if (!string.IsNullOrEmpty(AttachmentIconPathXML) && string.IsNullOrEmpty(SysMailPreviewTabControl.AttachmentIconPathXML))
                {
                    SysMailPreviewTabControl.AttachmentIconPathXML = AttachmentIconPathXML;
                }
                if (!string.IsNullOrEmpty(PreviewFolderPath) && string.IsNullOrEmpty(SysPreviewTabControl.PreviewFolderPath))
                {
                    SysPreviewTabControl.PreviewFolderPath = PreviewFolderPath;
                }
            }
            catch (Exception pobj_Err)
            {
                LogError("SearchUserControl", "Preview_SetProperties", pobj_Err);
            }
        }

        /// <summary>
        /// Shared item-request handler for all four preview controls: it passes the requested ID to
        /// m_OnResultRequest and returns the item that comes back through the out parameter. A null
        /// ID returns null. An exception from the lookup is logged, and the method then returns
        /// MessagingItem as it stands.
        /// </summary>
        private object m_AttachmentPreviewTabControl_OnRequestItem(object p_itemID)
        {
            object MessagingItem = null;
            try
            {
                if (p_itemID != null)
                {
                    m_OnResultRequest(p_itemID, out MessagingItem);
                }
            }
            catch (Exception pobj_Err)
            {
                LogError("SearchUserControl", "m_AttachmentPreviewTabControl_OnRequestItem", pobj_Err);
            }
            finally
            {
                p_itemID = null;
            }
            return MessagingItem;
        }
    }
}
#endregion
