/*
 * Lets the user pick a category and one of its templates and turns that choice into a query,
 * filter details or search details for the host. A PreDefinedSearchPresenter, built on first use,
 * fills the category list; choosing a category refills the template list through
 * SelectedIndexChanged and selects its first template. Restoring a choice goes by
 * ComboBoxItem.ItemName, which lets saved filters and a language change find the same entries
 * after the lists are refilled. The host supplies folder filters and fields to search in through
 * events, and a search locks both lists until SearchCompleted is called.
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
    /// Pre-defined search tab: a category and one of its expression templates (PreDefinedSearch.xml),
    /// searched on the fields the host names, with search and stop buttons.
    /// </summary>
    public partial class PreDefinedSearch : UserControl
    {
        /// <summary>
        /// The chosen category and template, saved with a search result and reselected by
        /// LoadGivenFilters.
        /// </summary>
        [Serializable]
        public class PreDefinedFilterDetails
        {
            public string Category;
            public string Template;
            /// <summary>
            /// Starts empty and stays empty when the host gives no folder list.
            /// </summary>
            public List<ISearch.Filter> FolderIDs = new List<ISearch.Filter>();
        }

        /// <summary>
        /// Raised after both lists are locked; the host must call SearchCompleted to unlock them.
        /// </summary>
        public delegate void StartSearchClickedDelegate();
        public event StartSearchClickedDelegate StartSearchClickedEvent;

        public delegate void StopSearchClickedDelegate();
        public event StopSearchClickedDelegate StopSearchClickedEvent;

        public delegate void SetHighlightingColorToParentControlDelegate();
        public event SetHighlightingColorToParentControlDelegate SetHighlightingColorToParentControlEvent;

        /// <summary>
        /// Read by GetPreDefinedFilterDetails; a null answer keeps the empty FolderIDs list.
        /// </summary>
        public delegate List<ISearch.Filter> GetSearchFolderIdsForPreDefinedSearchDelegate();
        public event GetSearchFolderIdsForPreDefinedSearchDelegate GetSearchFolderIdsForPreDefinedSearchEvent;

        /// <summary>
        /// The presenter's request is forwarded here; with no handler the presenter receives null.
        /// </summary>
        public delegate List<string> GetFieldsToSearchInDelegate(RegularExpressionDetails p_ExpressionDetails);
        public event GetFieldsToSearchInDelegate GetFieldsToSearchInEvent;

        public event SearchUserControl.AddLogDelegate AddLogEvent;

        /// <summary>
        /// Used to marshal SearchCompleted and ResetValues through Invoke.
        /// </summary>
        private delegate void NoParamDelegate();

        /// <summary>
        /// Null until Presenter first runs.
        /// </summary>
        private PreDefinedSearchPresenter m_PreDefinedSearchPresenter;

        public PreDefinedSearch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Built on first use, so the presenter reads the fields file the host names in init
        /// (MessageClass.m_FiltersXMLFileName), which is set after the host's InitializeComponent.
        /// </summary>
        private PreDefinedSearchPresenter Presenter
        {
            get
            {
                if (m_PreDefinedSearchPresenter == null)
                {
                    m_PreDefinedSearchPresenter = new PreDefinedSearchPresenter(this);
                    m_PreDefinedSearchPresenter.GetFieldNamesToSearchInEvent += Presenter_GetFieldNamesToSearchInEvent;
                    // The field is set before FillCategories, which reads it directly; selecting
                    // the first category then fills its templates.
                    FillCategories(null);
                }
                return m_PreDefinedSearchPresenter;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Reading the property fills both lists when the control loads.
            PreDefinedSearchPresenter presenter = Presenter;
        }

        private List<string> Presenter_GetFieldNamesToSearchInEvent(RegularExpressionDetails regularExpressionDetails)
        {
            if (GetFieldsToSearchInEvent != null)
                return GetFieldsToSearchInEvent(regularExpressionDetails);
            return null;
        }

        /// <summary>
        /// Fills the categories and selects the given one (else the first), which fills its templates.
        /// </summary>
        private void FillCategories(string p_Category)
        {
            // Reads the field, not the property, so the presenter must already exist.
            m_PreDefinedSearchPresenter.FillComboBoxWithCategories(ref comboBox_Category);
            // With null or an unknown name no item matches and the first category is taken; an
            // empty list leaves nothing selected. A change of SelectedIndex raises
            // comboBox_Category_SelectedIndexChanged, which fills the templates.
            if (!SelectItem(comboBox_Category, p_Category) && comboBox_Category.Items.Count > 0)
                comboBox_Category.SelectedIndex = 0;
        }

        private static bool SelectItem(ComboBox p_comboBox, string p_ItemName)
        {
            // Linear search by ItemName with ordinal string equality; the first match wins. Every
            // item is cast to ComboBoxItem, so the list must hold only those, and on no match the
            // selection is left as it was.
            for (int i = 0; i < p_comboBox.Items.Count; i++)
            {
                if (((ComboBoxItem)p_comboBox.Items[i]).ItemName == p_ItemName)
                {
                    p_comboBox.SelectedIndex = i;
                    return true;
                }
            }
            return false;
        }

        private void comboBox_Category_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBoxItem category = comboBox_Category.SelectedItem as ComboBoxItem;
            // With nothing selected (index -1) the template list is left as it is.
            if (category == null)
                return;
            Presenter.FillComboBoxWithCategoryTempates(category.ItemName, ref comboBox_ExpressionTemplate);
            // If the refilled list is empty nothing is selected, and GetPreDefinedFilterDetails
            // then returns null.
            if (comboBox_ExpressionTemplate.Items.Count > 0)
                comboBox_ExpressionTemplate.SelectedIndex = 0;
        }

        private void comboBox_Click(object sender, EventArgs e)
        {
            // Only a click while not highlighted colours the control and tells the parent; later
            // clicks do nothing until the colour changes.
            if (this.BackColor != MessageClass.m_ControlHighlightingColor)
            {
                SetColor(MessageClass.m_ControlHighlightingColor);
                if (SetHighlightingColorToParentControlEvent != null)
                    SetHighlightingColorToParentControlEvent();
            }
        }

        public void SetColor(Color p_Color)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<Color>(SetColor), p_Color);
                return;
            }
            // There is no header to keep here, so the whole control takes the colour.
            this.BackColor = p_Color;
        }

        public void SearchCompleted()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new NoParamDelegate(SearchCompleted));
                return;
            }
            // Undoes btnSearch_Click: stop hidden, search shown, both lists selectable again.
            btnStopSearch.Visible = false;
            btnSearch.Visible = true;
            comboBox_Category.Enabled = true;
            comboBox_ExpressionTemplate.Enabled = true;
        }

        /// <summary>
        /// Back to the first category and its first template.
        /// </summary>
        public void ResetValues()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new NoParamDelegate(ResetValues));
                return;
            }
            // Refilling with null selects the first category, whose SelectedIndexChanged picks the
            // first template.
            FillCategories(null);
        }

        internal QueryBuilderClass GenerateQueryBuilderClass()
        {
            return Presenter.GenerateQueryBuilderClass();
        }

        internal SearchUserControl.SearchDetails GetSearchDetails()
        {
            // No search details without both a category and a template.
            PreDefinedFilterDetails details = GetPreDefinedFilterDetails();
            if (details == null)
                return null;
            SearchUserControl.SearchDetails objSearchDetails = new SearchUserControl.SearchDetails();
            objSearchDetails.objDictFilterDetails = new Dictionary<string, SearchUserControl.FieldDetails>();
            SearchUserControl.FieldDetails objFieldDetails = new SearchUserControl.FieldDetails();
            objFieldDetails.Category = details.Category;
            objFieldDetails.SubCategory = details.Template;
            objFieldDetails.objConjunction = SearchUserControl.Conjunction.OR;
            // One entry keyed by the category name, with the template in SubCategory and
            // conjunction OR; choosing category A and template T gives key A holding Category A,
            // SubCategory T, OR.
            objSearchDetails.objDictFilterDetails.Add(details.Category, objFieldDetails);
            return objSearchDetails;
        }

        /// <summary>
        /// The selected category and template; null while either is not chosen.
        /// </summary>
        internal PreDefinedFilterDetails GetPreDefinedFilterDetails()
        {
            // Off the UI thread the call is rerun through Invoke and its result returned, so the
            // combo boxes are read only on the UI thread.
            if (this.InvokeRequired)
                return (PreDefinedFilterDetails)this.Invoke(new Func<PreDefinedFilterDetails>(GetPreDefinedFilterDetails));
            ComboBoxItem category = comboBox_Category.SelectedItem as ComboBoxItem;
            ComboBoxItem template = comboBox_ExpressionTemplate.SelectedItem as ComboBoxItem;
            if (category == null || template == null)
                return null;
            PreDefinedFilterDetails details = new PreDefinedFilterDetails();
            details.Category = category.ItemName;
            details.Template = template.ItemName;
            if (GetSearchFolderIdsForPreDefinedSearchEvent != null)
                details.FolderIDs = GetSearchFolderIdsForPreDefinedSearchEvent() ?? details.FolderIDs;
            return details;
        }

        internal void LoadGivenFilters(ArrayList p_Filters)
        {
            if (p_Filters == null || p_Filters.Count == 0)
                return;
            // Only the first entry is used; anything that is not PreDefinedFilterDetails is
            // ignored.
            PreDefinedFilterDetails details = p_Filters[0] as PreDefinedFilterDetails;
            if (details == null)
                return;
            // Reading the property makes sure the lists are filled before names are matched.
            PreDefinedSearchPresenter presenter = Presenter;
            // The template is looked up only after its category is selected, since that selection
            // refills the template list; an unknown category leaves both lists unchanged.
            if (SelectItem(comboBox_Category, details.Category))
                SelectItem(comboBox_ExpressionTemplate, details.Template);
        }

        internal void ChangeLanguage()
        {
            PreDefinedSearchPresenter presenter = Presenter;
            // The ItemNames are taken before refilling, so the same choice can be found again in
            // the new language's lists.
            string category = (comboBox_Category.SelectedItem as ComboBoxItem)?.ItemName;
            string template = (comboBox_ExpressionTemplate.SelectedItem as ComboBoxItem)?.ItemName;
            FillCategories(category);
            // If the template is not found, the one left by the category step stays selected.
            SelectItem(comboBox_ExpressionTemplate, template);
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Both lists are locked while the search runs; the choice is not checked here.
            btnSearch.Visible = false;
            btnStopSearch.Visible = true;
            comboBox_Category.Enabled = false;
            comboBox_ExpressionTemplate.Enabled = false;
            if (StartSearchClickedEvent != null)
                StartSearchClickedEvent();
        }

        private void btnStopSearch_Click(object sender, EventArgs e)
        {
            if (StopSearchClickedEvent != null)
                StopSearchClickedEvent();
        }
    }
}
