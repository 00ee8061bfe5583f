/*
 * Hosts the advance search rows and hands all work on them to an AdvanceSearchPresenter that is
 * created on first use, so the fields file named by the host is known by then. The presenter asks
 * for field names, folder filters and parent highlighting through its own events, and this control
 * answers each by raising its public events to the host, with a fallback when nobody listens. A
 * search runs as a pair of calls: btnSearch_Click validates, locks the rows, swaps to the stop
 * button and raises StartSearchClickedEvent, and the host must later call SearchCompleted to
 * unlock them. SetColor and SearchCompleted move themselves onto the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PrinoVex.ISearch;
using SelriVel.Tools.SearchUI.Classes;

namespace SelriVel.Tools.SearchUI.UserControls
{
    /// <summary>
    /// Advance search tab: rows of field | template | value | OR/AND built by AdvanceSearchPresenter
    /// in flowLayoutPnl_AdvanceSearch, a header with the expand/minimise button, search and stop.
    /// </summary>
    public partial class AdvanceSearch : UserControl
    {
        /// <summary>
        /// One advance search row as saved with a search result and loaded again by LoadGivenFilters.
        /// </summary>
        [Serializable]
        public class DynamicFilterDetails
        {
            public string FieldName;
            public string Text;
            public string RegexTemplate;
            /// <summary>"0" for AND, "1" for OR.</summary>
            public string Conjunction;
            public MessagingItemType objMessagingItemType;
            /// <summary>
            /// Starts as an empty list, so a new instance never carries a null folder list.
            /// </summary>
            public List<ISearch.Filter> FolderFilters = new List<ISearch.Filter>();
        }

        /// <summary>
        /// Raised only after Validate passes and after the rows are locked.
        /// </summary>
        public delegate void StartSearchClickedDelegate();
        public event StartSearchClickedDelegate StartSearchClickedEvent;

        /// <summary>
        /// Only raised here; the buttons stay in the searching state until the host calls
        /// SearchCompleted.
        /// </summary>
        public delegate void StopSearchClickedDelegate();
        public event StopSearchClickedDelegate StopSearchClickedEvent;

        /// <summary>
        /// Relayed from the presenter's SetColorToParentControlEvent.
        /// </summary>
        public delegate void SetHighlightingColorToParentControlDelegate();
        public event SetHighlightingColorToParentControlDelegate SetHighlightingColorToParentControlEvent;

        public delegate void ControlExpandedDelegate();
        public event ControlExpandedDelegate ControlExpandedEvent;

        /// <summary>
        /// Raised with 100 by btnExpand_Click when the button is in its expand state.
        /// </summary>
        public delegate void ControlUnExpandedDelegate(int ControlHeight);
        public event ControlUnExpandedDelegate ControlUnExpandedEvent;

        /// <summary>
        /// The host's answer reaches the presenter through Presenter_GetSelectedFolderIdsEvent,
        /// where null becomes an empty list.
        /// </summary>
        public delegate List<ISearch.Filter> GetSearchFolderIDsDelegate();
        public event GetSearchFolderIDsDelegate GetSearchFolderIDsEvent;

        /// <summary>
        /// Lets the host map a field name for the selected template; with no handler the name goes
        /// back unchanged.
        /// </summary>
        public delegate object GetProperFieldNameDelegate(object p_FieldName, object SelectedTemplate);
        public event GetProperFieldNameDelegate GetProperFieldNameEvent;

        public event SearchUserControl.AddLogDelegate AddLogEvent;

        /// <summary>
        /// Used to marshal SearchCompleted through Invoke.
        /// </summary>
        private delegate void NoParamDelegate();

        /// <summary>
        /// Colour the header keeps while the rest of the control is highlighted.
        /// </summary>
        internal Color m_ControlBackColor;

        /// <summary>
        /// Null until Presenter first runs; go through the property so the presenter and its
        /// default row exist.
        /// </summary>
        private AdvanceSearchPresenter m_AdvanceSearchPresenter;

        public AdvanceSearch()
        {
            InitializeComponent();
            // Captured in the constructor, before any SetColor call, so SetColor restores the
            // designer's ControlLight header colour.
            m_ControlBackColor = pnl_Header.BackColor;
            // Tag holds the expand/minimise state that btnExpand_Click tests; it starts in the
            // expand state.
            btnExpand.Tag = MessageClass.m_expandQueryBuilder;
            btnExpand.Image = MessageClass.m_expandQueryBuilderImage;
        }

        /// <summary>
        /// Built on first use, so the presenter reads the fields file the host names in init
        /// (MessageClass.m_FiltersXMLFileName), which is set after the host's InitializeComponent.
        /// </summary>
        private AdvanceSearchPresenter Presenter
        {
            get
            {
                if (m_AdvanceSearchPresenter == null)
                {
                    m_AdvanceSearchPresenter = new AdvanceSearchPresenter(this);
                    // The highlighting colour is copied once, when the presenter is built.
                    m_AdvanceSearchPresenter.m_ControlHighlightingColor = MessageClass.m_ControlHighlightingColor;
                    // Handlers are attached before AddDefaultFilters runs, so any of these events
                    // raised while the default row is built already has a handler.
                    m_AdvanceSearchPresenter.GetProperFieldNameEvent += Presenter_GetProperFieldNameEvent;
                    m_AdvanceSearchPresenter.SetColorToParentControlEvent += Presenter_SetColorToParentControlEvent;
                    m_AdvanceSearchPresenter.GetSelectedFolderIdsEvent += Presenter_GetSelectedFolderIdsEvent;
                    m_AdvanceSearchPresenter.AddDefaultFilters();
                }
                return m_AdvanceSearchPresenter;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Reading the property builds the presenter and its default row when the control
            // loads, even if the host has called nothing yet.
            AdvanceSearchPresenter presenter = Presenter;
        }

        private object Presenter_GetProperFieldNameEvent(object p_FieldName, object SelectedTemplate)
        {
            if (GetProperFieldNameEvent != null)
                return GetProperFieldNameEvent(p_FieldName, SelectedTemplate);
            return p_FieldName;
        }

        private void Presenter_SetColorToParentControlEvent()
        {
            if (SetHighlightingColorToParentControlEvent != null)
                SetHighlightingColorToParentControlEvent();
        }

        private List<ISearch.Filter> Presenter_GetSelectedFolderIdsEvent()
        {
            if (GetSearchFolderIDsEvent != null)
                return GetSearchFolderIDsEvent() ?? new List<ISearch.Filter>();
            return new List<ISearch.Filter>();
        }

        public void SetColor(Color p_Color)
        {
            // Invoke blocks the calling thread until the UI thread has run SetColor again with the
            // same colour.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<Color>(SetColor), p_Color);
                return;
            }
            // The whole control takes the colour, then the header is set back so it keeps its own
            // colour.
            this.BackColor = p_Color;
            pnl_Header.BackColor = m_ControlBackColor;
        }

        public void SearchCompleted()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new NoParamDelegate(SearchCompleted));
                return;
            }
            // Undoes the state btnSearch_Click set: stop hidden, search shown, rows editable
            // again.
            btnStopSearch.Visible = false;
            btnSearch.Visible = true;
            flowLayoutPnl_AdvanceSearch.Enabled = true;
        }

        /// <summary>
        /// Clears the rows back to one default row and forgets the filters of the last search.
        /// </summary>
        public void ResetValues()
        {
            // If this is the first use of Presenter, the getter builds the presenter with its
            // default row, which RemoveAllFilters then removes before the default is added again.
            Presenter.RemoveAllFilters();
            Presenter.AddDefaultFilters();
            Presenter.m_DynamicFilterDetails = null;
        }

        internal ArrayList GenerateQueryBuilderClass(out List<string> RegexFieldNames)
        {
            // Stored details are cleared before a new query is built, as in ResetValues; the regex
            // field names come back through the out parameter.
            Presenter.m_DynamicFilterDetails = null;
            return Presenter.GenerateQueryBuilderClass(out RegexFieldNames);
        }

        internal SearchUserControl.SearchDetails GetSearchDetails()
        {
            return Presenter.GetSearchDetailsObject();
        }

        internal ArrayList GetDynamicFilterDetails()
        {
            return Presenter.GetDynamicFilterDetails();
        }

        internal void LoadGivenFilters(ArrayList QueryBuilders)
        {
            Presenter.LoadGivenFilters(QueryBuilders);
        }

        internal void SetRegexColNames(List<string> RegexColNames)
        {
            Presenter.SetRegexColNames(RegexColNames);
        }

        internal List<string> GetRegexFieldNames()
        {
            return Presenter.GetRegexFieldNames();
        }

        internal void ChangeLanguage()
        {
            lblHeader.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TABCONTROL_ADVANCE_SEARCH");
            Presenter.ChangeLanguage();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // On failed validation only an alert is shown; buttons and rows keep their state and
            // no event is raised.
            if (!Presenter.Validate())
            {
                Presenter.UtilShowAlert(MessageClass.SPECIFY_SEARCH_STRING, SysFramework.Tools.Choice.OK, SysFramework.Tools.IconType.ERROR);
                return;
            }
            // Both buttons sit at (9, 9), so swapping visibility puts stop where search was; the
            // rows stay disabled until SearchCompleted.
            btnSearch.Visible = false;
            btnStopSearch.Visible = true;
            flowLayoutPnl_AdvanceSearch.Enabled = false;
            if (StartSearchClickedEvent != null)
                StartSearchClickedEvent();
        }

        private void btnStopSearch_Click(object sender, EventArgs e)
        {
            if (StopSearchClickedEvent != null)
                StopSearchClickedEvent();
        }

        /// <summary>
        /// Expand lets the host give the tab the whole height (row in percent); minimise restores
        /// the height it had before.
        /// </summary>
        private void btnExpand_Click(object sender, EventArgs e)
        {
            // Tag is compared as a string, so any Tag other than m_expandQueryBuilder counts as
            // the minimise state and takes the else branch.
            if (Convert.ToString(btnExpand.Tag) == MessageClass.m_expandQueryBuilder)
            {
                // From the expand state the button switches to its minimise image and tooltip and
                // raises ControlUnExpandedEvent with 100.
                btnExpand.Tag = MessageClass.m_minimizeQueryBuilder;
                btnExpand.Image = MessageClass.m_minimizeQueryBuilderImage;
                toolTip1.SetToolTip(btnExpand, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_MINMIZEQUERYBUILDER"));
                if (ControlUnExpandedEvent != null)
                    ControlUnExpandedEvent(100);
            }
            else
            {
                // From any other state it goes back to expand and raises ControlExpandedEvent,
                // which carries no height.
                btnExpand.Tag = MessageClass.m_expandQueryBuilder;
                btnExpand.Image = MessageClass.m_expandQueryBuilderImage;
                toolTip1.SetToolTip(btnExpand, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_EXPANDQUERYBUILDER"));
                if (ControlExpandedEvent != null)
                    ControlExpandedEvent();
            }
        }
    }
}
