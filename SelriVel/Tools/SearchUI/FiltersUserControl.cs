/*
 * Builds a panel of search filter rows for mail, calendar, attachment and contact items. Criteria
 * come from an XML file decrypted on load, are kept per item type in a dictionary shared by
 * reference with the QueryBuilderClass instance, and are offered as submenu entries whose click
 * adds a row. Each row is a FlowLayoutPanel named after its criterion, holding an item-type image,
 * a label, value controls, a conjunction box and a remove button, found again by ControlNames
 * keys. StartQueryBuilding walks the rows on the UI thread to fill the builder. The constructor
 * loads default or saved rows; initLocalizationStrings later fills the search mode list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SysFramework.Tools;
using SelriVel.Tools.SearchUI.Classes;
using System.Drawing;
using System.Xml;
using TORTEZA.MailExaminerCommon;
using SYSLocalLibrary;
using PrinoVex.ISearch;

namespace SelriVel.Tools.SearchUI
{
    public partial class FiltersUserControl : UserControl
    {
        #region global variables

        /// <summary>
        /// This class is the outlet that will give all necessary values of UI components
        /// which will be added in Lucene Query.
        /// </summary>
        QueryBuilderClass m_objQueryBuilder = null;

        /// <summary>
        /// dictionary which will contain instances of FilterCriteriaClass for all the items of 
        /// advanced query UI. This dictionary acts like a backing store.
        /// </summary>
        internal Dictionary<MessagingItemType, Dictionary<string, FilterCriteria>> m_FilterCriteriaMainDictionary = null;

        /// <summary>
        /// This is the list of conjunctions i.e. AND, OR.
        /// </summary>
        public static List<string> m_ConjunctionList = new List<string>() { "OR", "AND", "NOT" };

        /// <summary>
        /// Default size of dynamically added controls if it size is not defined.
        /// </summary>
        public static Size m_defaultSize = new Size(80, 21);

        /// <summary>
        /// Size of "conjunction" combo box.
        /// </summary>
        Size m_ConjunctionBoxSize = new Size(60, 21);
        
        /// <summary>
        /// Size of Cross button.
        /// </summary>
        Size m_crossButtonSize = new Size(21, 21);

        /// <summary>
        /// default no of filters User Control will load
        /// </summary>
        public static int m_int_defaultFilters = 4;

        #endregion

        #region Delegate

        /// <summary>
        /// Signature of GetProperFieldNameEvent; GetProperFieldName calls it with a row's criterion
        /// name and a null second argument, and uses a non-null result, converted to string, as the
        /// field name sent to the query.
        /// </summary>
        internal delegate object GetProperFieldNameDelegate(object FieldName, object SelectedTemplate);

        /// <summary>
        /// Lets EnableOrDisableControl pass itself to Control.Invoke when it is called from a
        /// thread other than the one that created the control.
        /// </summary>
        private delegate void EnableOrDisableControlDelegate(Control p_Control, bool Enable);

        /// <summary>
        /// Lets GetSelectedSearchMode rerun itself on the UI thread through Invoke; the returned
        /// object is the selected combo box item.
        /// </summary>
        private delegate object GetSelectedSearchModeDelegate();

        private delegate bool IsWildCardSearchDeleagte();

        private delegate void NoParamDelegate();

        /// <summary>
        /// Lets StartQueryBuilding rerun itself on the UI thread; Invoke hands back the builder as
        /// an object, which the caller casts back to QueryBuilderClass.
        /// </summary>
        private delegate QueryBuilderClass delegate_GetFiltersFromUI();

        /// <summary>
        /// Lets GetSearchMode rerun itself through the search mode combo box's Invoke; the boxed
        /// enum value is cast back by the caller.
        /// </summary>
        private delegate PrinoVex.ISearch.ISearch.SearchMode delegate_SearchSelectedType();

        #endregion

        #region Events and EventsHandler

        public delegate void EnterKeyPressed(object sender, KeyPressEventArgs e);
        /// <summary>
        /// Raised for every key press in a row's text box, not only for Enter; the subscriber
        /// receives the original sender and KeyPressEventArgs and decides what to do with the key.
        /// </summary>
        public event EnterKeyPressed OnEnterKeyPressed;

        public delegate void PanelSelected(object sender, EventArgs e);
        /// <summary>
        /// Raised when a row's text box or combo box is clicked, when a row's date picker gains
        /// focus, and when the Only attachments box or the Add criteria button is clicked; the
        /// sender is the control itself.
        /// </summary>
        public event PanelSelected OnSearchPanel_Select;

        public delegate void RegisterControlEvents(Control.ControlCollection p_objControls);
        /// <summary>
        /// Raised once for each row after it is added to the filter panel, with that row's child
        /// controls, so the host can attach its own handlers; default rows, restored rows and rows
        /// added from the menu all raise it.
        /// </summary>
        public event RegisterControlEvents OnRegisterControlEvents;

        internal delegate bool IsInValidStringDelegate(string SearchString);
        /// <summary>
        /// StartQueryBuilding passes each text row's trimmed word to this event; when the
        /// subscriber returns true the word is cleared and that row contributes no filter.
        /// </summary>
        internal event IsInValidStringDelegate IsInValidStringEvent;

        internal delegate void SearchModeChangedDelegate(string p_SearchMode);
        /// <summary>
        /// Raised with the selected mode's ItemName, the fixed English name such as Wildcard
        /// Search, not the localized text shown in the box.
        /// </summary>
        internal event SearchModeChangedDelegate SearchModeChangedEvent;

        /// <summary>
        /// Lets the host map a criterion name to the field name placed in the query;
        /// GetProperFieldName falls back to the criterion name when there is no subscriber or the
        /// result is null.
        /// </summary>
        internal event GetProperFieldNameDelegate GetProperFieldNameEvent;

        #endregion

        /// <summary>
        /// Enables or disables the whole area of filter rows; the call may come from any thread
        /// because EnableOrDisableControl marshals it.
        /// </summary>
        internal void EnableOrDisableFlowLayoutPanelFilters(bool Enable)
        {
            EnableOrDisableControl(flowLayoutPanelFilters, Enable);
        }

        /// <summary>
        /// Windows Forms controls may only be changed on the thread that created them, so a call
        /// from a worker thread is sent to the UI thread; any exception is logged and not rethrown.
        /// </summary>
        internal void EnableOrDisableControl(Control p_Control, bool Enable)
        {
            try
            {
                if (InvokeRequired)
                {
                    // Invoke blocks until the UI thread has run this same method, which then takes
                    // the else branch because InvokeRequired is false there.
                    Invoke(new EnableOrDisableControlDelegate(EnableOrDisableControl), new object[] { p_Control, Enable });
                }
                else
                {
                    flowLayoutPanelFilters.Enabled = Enable;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "EnableOrDisableControl", ex);
            }
        }

        #region constructor
        /// <summary>
        /// CTOR.
        /// </summary>
        /// <param name="p_objQueryBuilder">
        /// Type: QueryBuilderClass. contains all the previous filters set  by user.
        /// </param>
        internal FiltersUserControl(QueryBuilderClass p_objQueryBuilder)
        {
            string methodName = "FiltersUserControl";
            try
            {
                // InitializeComponent must run before init or initSavedUI, since both set the
                // designer-created menu items, check box and row panel.
                InitializeComponent();

                // A null builder means a fresh search: criteria are read from XML and default rows
                // are added. Otherwise the saved builder's dictionary and filters are reused and
                // its rows are rebuilt. Neither path fills the search mode list;
                // initLocalizationStrings or AddElementToSearchTypeComboBox must be called for
                // that.
                if (p_objQueryBuilder == null)
                    init();
                else
                {
                    initSavedUI(p_objQueryBuilder);
                }
            }
            catch (Exception procException)
            {
                // Errors are only logged, so the control is still created, possibly with no rows
                // or an empty menu.
                SearchUserControl.LogError("FiltersUserControl", methodName, procException);
            }
        }

        /// <summary>
        /// Returns the control to the state of a fresh search. m_objQueryBuilder is replaced by a
        /// new instance in init rather than reset, so a builder handed out earlier keeps the values
        /// it already holds.
        /// </summary>
        internal void ResetValues()
        {
            string methodName = "ResetValues";
            try
            {
                if (flowLayoutPanelFilters != null && flowLayoutPanelFilters.Controls.Count > 0)
                {
                    // Rows are removed before init runs because AddDefaultFilterControls counts
                    // the rows already present; with four rows still shown it would add none.
                    flowLayoutPanelFilters.Controls.Clear();
                }

                init();
            }
            catch (Exception procException)
            {
                SearchUserControl.LogError("FiltersUserControl", methodName, procException);
            }
        }

        #region routenes for filters xml, and filters control on tool strip

        /// <summary>
        /// initialize backing store, and update UI.
        /// </summary>
        private void init()
        {
            string methodName = "init";
            try
            {
                /// Initialize query builder.
                m_objQueryBuilder = new QueryBuilderClass();

                /// Get criteria from xml file to list
                m_FilterCriteriaMainDictionary = new Dictionary<MessagingItemType, Dictionary<string, FilterCriteria>>();
                // Mail criteria are always read, from the Index elements. The other three item
                // types are read only when their MessageClass switch is on and their menu entry is
                // hidden otherwise, so in this path the dictionary holds a key only for types that
                // are switched on.
                m_FilterCriteriaMainDictionary.Add(MessagingItemType.MAIL, CreateFilterCriteriaDictionary("Index", MessagingItemType.MAIL));
                
                if (MessageClass.ShowAttachments)
                {
                    ATTACHMENT.Visible = true;
                    m_FilterCriteriaMainDictionary.Add(MessagingItemType.ATTACHMENT, CreateFilterCriteriaDictionary("AttachmentField", MessagingItemType.ATTACHMENT));
                }
                else
                    ATTACHMENT.Visible = false;

                if (MessageClass.ShowCalendar)
                {
                    CALENDAR.Visible = true;
                    m_FilterCriteriaMainDictionary.Add(MessagingItemType.CALENDAR, CreateFilterCriteriaDictionary("CalendarField", MessagingItemType.CALENDAR));
                }
                else
                    CALENDAR.Visible = false;

                if (MessageClass.ShowContacts)
                {
                    CONTACT.Visible = true;
                    m_FilterCriteriaMainDictionary.Add(MessagingItemType.CONTACTITEM, CreateFilterCriteriaDictionary("ContactField", MessagingItemType.CONTACTITEM));
                }
                else
                    CONTACT.Visible = false;

                /// Kep dictionary instance of left items within querybuilder-class also.
                /// for query building use.
                m_objQueryBuilder.m_FilterCriteriaMainDictionary = m_FilterCriteriaMainDictionary;
                // The builder is created first because building rows calls its isDateFilter and
                // isBooleanFilter. The menu is filled from the dictionary before the default rows
                // are added, and both read the dictionary just assigned above.
                AddAllMenuItemInToolStrip();

                /// Add some default filter controls to the UI.
                /// Note : User Can remove these controls after loading the UI, if he does not want to 
                /// use existing defaut filter that is available on UI.
                AddDefaultFilterControls(m_FilterCriteriaMainDictionary);
            }
            catch (Exception procException)
            {
                SearchUserControl.LogError("FiltersUserControl", methodName, procException);
            }
        }

        /// <summary>
        /// fills the search mode combo box with the localized search modes and selects the first one.
        /// </summary>
        internal void AddElementToSearchTypeComboBox()
        {
            // Existing items are cleared so repeated calls, such as one on every localization
            // pass, do not add the five modes twice.
            if (m_ComboBx_SearchType.Items.Count > 0)
            {
                m_ComboBx_SearchType.Items.Clear();
            }

            // Each ComboBoxItem pairs localized display text with a fixed English ItemName.
            // GetSearchMode and SearchModeChangedEvent use only the ItemName, so these five
            // strings must match the cases in GetSearchMode exactly.
            m_ComboBx_SearchType.Items.Add(new ComboBoxItem(ResourceFetcher.GetString("SEARCHUSERCONTROL_SEARCH_MODE_OPTIONS_GENERAL"), "General Search"));
            m_ComboBx_SearchType.Items.Add(new ComboBoxItem(ResourceFetcher.GetString("SEARCHUSERCONTROL_SEARCH_MODE_OPTIONS_WILDCARD"), "Wildcard Search"));
            m_ComboBx_SearchType.Items.Add(new ComboBoxItem(ResourceFetcher.GetString("SEARCHUSERCONTROL_SEARCH_MODE_OPTIONS_REGEX"), "Regular Expression Search"));
            m_ComboBx_SearchType.Items.Add(new ComboBoxItem(ResourceFetcher.GetString("SEARCHUSERCONTROL_SEARCH_MODE_OPTIONS_STEM"), "Stem Search"));
            m_ComboBx_SearchType.Items.Add(new ComboBoxItem(ResourceFetcher.GetString("SEARCHUSERCONTROL_SEARCH_MODE_OPTIONS_FUZZY"), "Fuzzy Search"));

            // Index 0, General Search, becomes the selection; setting it raises
            // SelectedIndexChanged and so SearchModeChangedEvent. ClearFlowLayoutPanelFilters also
            // sets index 0 and relies on it being General Search.
            if (m_ComboBx_SearchType.Items.Count > 0)
            {
                m_ComboBx_SearchType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// initialize UI with the criteria saved previously.
        /// </summary>
        /// <param name="p_objQueryBuilder"></param>
        private void initSavedUI(QueryBuilderClass p_objQueryBuilder)
        {
            string methodName = "init";
            try
            {
                // set visibility on the basis of some key values.
                if (MessageClass.ShowContacts)
                    CONTACT.Visible = true;
                else
                    CONTACT.Visible = false;

                // Only menu visibility follows the MessageClass switches here; the criteria
                // dictionary is taken from the saved builder as it is, so it holds whatever types
                // were loaded when that builder was built.
                if (MessageClass.ShowAttachments)
                    ATTACHMENT.Visible = true;
                else
                    ATTACHMENT.Visible = false;

                if (MessageClass.ShowCalendar)
                    CALENDAR.Visible = true;
                else
                    CALENDAR.Visible = false;

                /// variable assignments.
                m_objQueryBuilder = p_objQueryBuilder;
                // The saved builder and its dictionary are adopted by reference, so rows read
                // later by StartQueryBuilding are written into the caller's own builder instance.
                m_FilterCriteriaMainDictionary = m_objQueryBuilder.m_FilterCriteriaMainDictionary;
                // Setting Checked raises CheckStateChanged when the value changes, which disables
                // the row panel for a saved attachments-only search.
                chkBoxOnlyAttachments.Checked = m_objQueryBuilder.m_onlyAttachments;

                // Menus are rebuilt from the saved dictionary, then rows are recreated from the
                // saved filters; this path adds no default rows.
                AddAllMenuItemInToolStrip();
                LoadFilterControls(m_objQueryBuilder.m_filtersFromUI);
            }
            catch (Exception procException)
            {
                SearchUserControl.LogError("FiltersUserControl", methodName, procException);
            }
        }
        #endregion

        #region localization
        /// <summary>
        /// localize menus depending upon the current culture setting.
        /// </summary>
        internal void initLocalizationStrings()
        {
            string methodName = "initLocalizationStrings";
            try
            {
                // Menu text is localized first: the Add criteria button here, then every type menu
                // and criterion entry under it by Name.
                BtnAddCriteria.Text = ResourceFetcher.GetString("COMMON_ACTION_ADDCRITERIA");
                set_ToolStripMenuItemText(BtnAddCriteria.DropDownItems);

                #region localizing "conjuctions".
                // cnjList is built in m_ConjunctionList order (OR, AND, NOT), so after rebinding a
                // conjunction box its index keeps the meaning GetConjunctionCode gives it. One
                // list instance is bound to all rows.
                List<string> cnjList = new List<string>();
                try
                {
                    foreach (string strConjunction in m_ConjunctionList)
                    {
                        string ConjunctionString = string.Empty;
                        try
                        {

                            ConjunctionString = "SEARCHUSERCONTROL_CONJUNCTION_" + strConjunction.ToUpper();// e.g. "SEARCHUSERCONTROL_CONJUNCTION_" + "OR"
                            string strValue = ResourceFetcher.GetStringValue(ConjunctionString);
                            cnjList.Add(strValue);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                }
                #endregion

                // Every row is visited and its children are localized by control type; each child
                // has its own try block, so one failing control does not stop the others from
                // being updated.
                foreach (Control c in flowLayoutPanelFilters.Controls)
                {
                    try
                    {
                        Panel p = c as Panel;
                        if (p != null)
                        {
                            foreach (Control child in p.Controls)
                            {
                                try
                                {
                                    if (child is PictureBox)
                                    {
                                        PictureBox itemImage = child as PictureBox;
                                        // The image's Tag holds the row's MessagingItemType, set
                                        // in addFilterCriteriaImage, and picks the tooltip
                                        // resource; a type outside the four cases keeps its old
                                        // tooltip.
                                        MessagingItemType itemType = (MessagingItemType)itemImage.Tag;
                                        switch (itemType)
                                        {
                                            case MessagingItemType.MAIL:
                                                toolTip.SetToolTip(itemImage, ResourceFetcher.GetString("SEARCHUSERCONTROL_CRITERIA_MAIL"));
                                                break;
                                            case MessagingItemType.ATTACHMENT:
                                                toolTip.SetToolTip(itemImage, ResourceFetcher.GetString("SEARCHUSERCONTROL_CRITERIA_ATTACHMENT"));
                                                break;
                                            case MessagingItemType.CALENDAR:
                                                toolTip.SetToolTip(itemImage, ResourceFetcher.GetString("SEARCHUSERCONTROL_CRITERIA_CALENDAR"));
                                                break;
                                            case MessagingItemType.CONTACTITEM:
                                                toolTip.SetToolTip(itemImage, ResourceFetcher.GetString("SEARCHUSERCONTROL_CRITERIA_CONTACT"));
                                                break;
                                        }
                                    }

                                    if (child is Label)
                                    {
                                        // A row label's Name is the criterion name, so the
                                        // resource key built here is the same one
                                        // addFilterNameLable used. An empty lookup leaves the text
                                        // as it is.
                                        string resourceName = "SEARCHUSERCONTROL_CRITERIA_" + child.Name.ToUpper();
                                        string text = ResourceFetcher.GetStringValue(resourceName);
                                        if (text != "")
                                        {
                                            child.Text = text;
                                            if (MessageClass.m_objToolTip != null)
                                                MessageClass.m_objToolTip.SetToolTip((Control)child, text);
                                        }
                                        else
                                            child.Text = child.Text;
                                    }
                                    else if (child is ComboBox)
                                    {
                                        ComboBox cb = (ComboBox)child;

                                        if (child.Name != null)
                                        {
                                            // Conjunction boxes are data-bound, and assigning a
                                            // new DataSource moves the selection to the first
                                            // item, so the index is saved and restored to keep
                                            // each row's chosen conjunction. Each box has its own
                                            // BindingContext from CreateComboBox, so sharing
                                            // cnjList does not tie the rows' selections together.
                                            if (cb.Name.ToLower() == "conjunction")
                                            {
                                                int selectedIndexOfCB = cb.SelectedIndex;
                                                cb.DataSource = cnjList;
                                                cb.SelectedIndex = selectedIndexOfCB;
                                            }
                                            else
                                            {
                                                // Other row combo boxes hold ComboBoxItem values;
                                                // their ItemName is kept while the display text is
                                                // replaced, so GetBooleanString still sees the same
                                                // names.
                                                ChangeLanguageOfComboBoxItems(ref cb);
                                            }
                                        }

                                    }
                                    else if (child is Button)
                                    {
                                        // Remove buttons are found by the CrossBtn prefix that
                                        // addCrossButton puts before the criterion name.
                                        if (child.Name.StartsWith(ControlNames.CrossBtn.ToString()))
                                        {
                                            if (MessageClass.m_objToolTip != null)
                                                MessageClass.m_objToolTip.SetToolTip((Control)child, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_DELETEFILTER"));
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                            } // inner foreach...             
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                } // outer foreach...

                // The search mode list is rebuilt last; this resets its selection to General
                // Search and raises SearchModeChangedEvent, so a mode chosen before localization
                // is not kept.
                m_lblSearchType.Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_SEARCH_MODE_LABEL");
                AddElementToSearchTypeComboBox();
            }
            catch (Exception procException)
            {
                SearchUserControl.LogError("FiltersUserControl", methodName, procException);
            }
        }

        /// <summary>
        /// Change Language Of Combo box items
        /// </summary>
        /// <param name="comboBox"></param>
        private void ChangeLanguageOfComboBoxItems(ref ComboBox comboBox)
        {
            string methodName = "ChangeLanguageOfComboBoxItems";
            try
            {
                if (comboBox.Items.Count > 0)
                {
                    // Each item is replaced by a new ComboBoxItem with the same ItemName and text
                    // looked up from SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_ plus the upper-cased
                    // ItemName; High gives the key ending in HIGH, the same key
                    // GetComboBoxItemNameAndDisplayNameForField used. An item that is not a
                    // ComboBoxItem ends the loop with a logged cast error.
                    for (int index = 0; index < comboBox.Items.Count; index++)
                    {
                        ComboBoxItem cbi = (ComboBoxItem)comboBox.Items[index];
                        string ItemName = cbi.ItemName;

                        string ItemLocalize = 
                            ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_" + ItemName.ToUpper());

                        cbi = new ComboBoxItem(ItemLocalize, ItemName);
                        comboBox.Items[index] = cbi;
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", methodName, ex);
            }
            finally
            {
                methodName = null;
            }
        }

        /// <summary>
        /// updates menu strip item values.
        /// </summary>
        /// <param name="p_toolStripItems">
        /// tool menu item list, we are using to update button labels.
        /// </param>
        private void set_ToolStripMenuItemText(ToolStripItemCollection p_toolStripItems)
        {
            string methodName = "set_ToolStripMenuItemText";
            try
            {
                if (p_toolStripItems == null)
                    return;

                // Resource keys come from each item's Name: MAIL, CALENDAR, ATTACHMENT or CONTACT
                // for the type menus, and the criterion name for the entries under them. An empty
                // lookup keeps the text set when the entry was created.
                foreach (ToolStripMenuItem item in p_toolStripItems)
                {
                    try
                    {
                        string text = ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_CRITERIA_" + item.Name.ToUpper());
                        if (!string.IsNullOrEmpty(text))
                            item.Text = text;
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("FiltersUserControl", methodName, ex);
                    }

                    // Recursion descends into each type menu, so the criterion entries added by
                    // AddAllMenuItemInToolStrip are localized in the same pass.
                    if (item.DropDownItems != null && item.DropDownItems.Count > 0)
                        set_ToolStripMenuItemText(item.DropDownItems);
                }
            }
            catch (Exception procException)
            {
                SearchUserControl.LogError("FiltersUserControl", methodName, procException);
            }
        }
        #endregion

        #region Methods Related to FilterCriteriaDictionary

        /// <summary>
        /// read all criteria from xml file and save them in a dictionary of FilterCriteria objects keyed by name.
        /// </summary>
        /// <returns>
        /// a dictionary of FilterCriteria objects.
        /// </returns>
        /// <param name="p_TagName">
        /// tag name for which criterions are to be processed.
        /// </param>
        /// <param name="p_ItemType">
        /// type of messaging item for which the filters are reading from xml
        /// </param>
        private Dictionary<string, FilterCriteria> CreateFilterCriteriaDictionary(string p_TagName, MessagingItemType p_ItemType)
        {
            string methodName = "CreateFilterCriteriaDictionary";
            Dictionary<string, FilterCriteria> p_FilterCriteriaList = null;
            XmlDocument document = null;
            XmlNodeList nodeList = null;
            FileProtection fileProtection = null;
            string data = null;
            string xmlFilePath = null;

            try
            {
                // The path comes from MessageClass; a missing file becomes a logged exception and
                // the method returns null, so no criteria of this type are offered.
                xmlFilePath = MessageClass.m_FiltersXMLFileName;
                //checking the existance of xml file first.
                if (!File.Exists(xmlFilePath))
                {
                    throw new Exception("Indexing fields xml file could not be found at locaiton '" + xmlFilePath + "'");
                }

                fileProtection = new FileProtection();
                // The file is decrypted into XML text before parsing; empty text or an empty tag
                // name skips parsing, which also returns null.
                data = fileProtection.DecryptXMLFile(xmlFilePath);
                if (!string.IsNullOrEmpty(data) && !string.IsNullOrEmpty(p_TagName))
                {
                    document = new XmlDocument();
                    document.LoadXml(data);

                    // GetElementsByTagName searches the whole document, so every element named
                    // p_TagName at any depth becomes a candidate criterion; finding none is
                    // reported through a logged exception and null.
                    nodeList = document.GetElementsByTagName(p_TagName);
                    if (nodeList == null || nodeList.Count == 0)
                    {
                        throw new Exception("Unable to find tag '" + p_TagName + "' in xml file.");
                    }

                    p_FilterCriteriaList = new Dictionary<string, FilterCriteria>();
                    foreach (XmlNode node in nodeList)
                    {
                        FilterCriteria objFilterCriteria = null;
                        try
                        {
                            // A node is used only when it has Name, Display_name and Type
                            // attributes; incomplete nodes are skipped without a log. For example
                            // an Index element with Name Subject, Display_name Subject and Type
                            // String gives a criterion keyed Subject with FieldType String.
                            if (node != null
                                && node.Attributes["Name"] != null
                                && node.Attributes["Name"].Value != null
                                && node.Attributes["Display_name"] != null
                                && node.Attributes["Display_name"].Value != null
                                && node.Attributes["Type"] != null
                                && node.Attributes["Type"].Value != null
                                )
                            {
                                objFilterCriteria = new FilterCriteria();
                                objFilterCriteria.Name = node.Attributes["Name"].Value;
                                objFilterCriteria.Display_name = node.Attributes["Display_name"].Value;
                                objFilterCriteria.FieldType = node.Attributes["Type"].Value;
                                // ItemType records which item-type dictionary and which type menu
                                // the criterion belongs to; Get_SubCriteriaToolStripBtn and
                                // addFilterCriteriaImage both read it.
                                objFilterCriteria.isAddedInToolStrip = false;
                                objFilterCriteria.ItemType = p_ItemType;

                                // Names are unique within one item type; a later node with the
                                // same Name is logged and ignored, so the first in document order
                                // wins.
                                if (!p_FilterCriteriaList.ContainsKey(objFilterCriteria.Name))
                                {
                                    p_FilterCriteriaList.Add(objFilterCriteria.Name, objFilterCriteria);
                                }
                                else
                                {
                                    SearchUserControl.LogError("FiltersUserControl", methodName, new Exception("Duplicate Filter Criteria encounterd, criteria name: " + objFilterCriteria.Name));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError("FiltersUserControl", methodName + ", iterating FilterCriteria from XML", ex);
                        }
                        finally
                        {
                            objFilterCriteria = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", methodName, ex);
            }
            finally
            {
                document = null;
                nodeList = null;
                fileProtection = null;
                data = null;
                xmlFilePath = null;
            }

            // Null is returned for a missing file, empty data, a missing tag or a parse failure;
            // an empty dictionary means the tag exists but no node had all three attributes.
            return p_FilterCriteriaList;
        }

        /// <summary>
        /// Get the selected search mode value from combo box.
        /// </summary>
        /// <returns>
        /// string containing selected search mode value.
        /// </returns>
        internal object GetSelectedSearchMode()
        {
            object objSearchMode = null;
            try
            {
                // Off the UI thread the method reruns itself through Invoke and returns that
                // result. On the UI thread it returns the selected ComboBoxItem as an object, or
                // null when nothing is selected or an error was logged.
                if (InvokeRequired)
                {
                    objSearchMode = Invoke(new GetSelectedSearchModeDelegate(GetSelectedSearchMode));
                }
                else
                {
                    objSearchMode = m_ComboBx_SearchType.SelectedItem;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "GetSelectedSearchMode", ex);
            }
            return objSearchMode;
        }

        #region start query building
        /// <summary>
        /// Special Query building routine, used when user has selected regular expression as search mode.
        /// In normal circumstance, USER filters will be ignored when regular expressionmode is selected)
        /// </summary>
        /// <param name="GlobalString">
        /// Type: string, search keyword.
        /// </param>
        /// <returns>
        /// Type: <Outlet>QueryBuilderClass</Outlet>
        /// </returns>
        internal QueryBuilderClass startQueryBuildingForRegularExpression(string GlobalString)
        {
            try
            {
                /// No need to check whether RE mode is indexinded mode or binary/xml mode, because
                /// in both modes same the which field will be search, and it will be always 
                /// "allnotanalyzed".
                m_objQueryBuilder.Reset();
                string field = null;
                field = "AllNotAnalyzed";
                // The keyword goes to the AllNotAnalyzed field as a mail filter with conjunction
                // code 0, which the table in GetConjunctionCode calls AND, and with
                // FilterType.None.
                m_objQueryBuilder.AddTextFilterToFiltersList(field, GlobalString, null, "0", MessagingItemType.MAIL, FilterType.None);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "startQueryBuildingForRegularExpression", ex);
            }

            // The same builder instance is returned even after a logged error, so a caller never
            // receives null from this method.
            return m_objQueryBuilder;
        }

        /// <summary>
        /// collects necessary values from all the dynamically created filter controls, and 
        /// feed them to backing store variableiable (m_objQueryBuilder).
        /// </summary>
        /// <returns>
        /// Type: <Outlet>QueryBuilderClass</Outlet>
        /// Returns instance of QueryBuilder class which contains all the values to be used
        /// for query building.
        /// </returns>
        internal QueryBuilderClass StartQueryBuilding()
        {
            // Fixed times widen each date row to whole days: the start date is sent at midnight
            // and the end date at the last second of its day, so picking the same day in both
            // pickers gives that day from 12:00:00 AM to 11:59:59 PM. The date part uses the
            // current culture's short date format.
            string startTime = "12:00:00 AM";
            string endTime = "11:59:59 PM";
            try
            {
                #region Invoke
                // The rows may only be read on the UI thread, so from any other thread the whole
                // method reruns through Invoke and its result is stored and returned.
                if (this.tableLayoutPanel1.InvokeRequired)
                {
                    m_objQueryBuilder = (QueryBuilderClass)this.Invoke(new delegate_GetFiltersFromUI(StartQueryBuilding));
                    return m_objQueryBuilder;
                }
                #endregion
                
                // Reset clears what an earlier call collected, so each call builds the filter list
                // from the rows as they are now.
                m_objQueryBuilder.Reset();
                m_objQueryBuilder.m_onlyAttachments = chkBoxOnlyAttachments.Checked;

                #region get the required values by querying the controls on the UI and save them on query builder class instance.
                try
                {
                    bool IsDateFilter = false;
                    // Each child of the filter panel is one row. Its kind is decided from the
                    // panel Name, which is the criterion name, and the item type, checked in the
                    // order date, boolean, then text or number.
                    foreach (Control Panel in flowLayoutPanelFilters.Controls)
                    {
                        try
                        {
                            IsDateFilter = false;
                            // With "only attachments" the rows are disabled and not read.
                            if (m_objQueryBuilder.m_onlyAttachments)
                                break;

                            MessagingItemType ItemType = MessagingItemType.MAIL;
                            // The row's item type is read from the image Tag set by
                            // addFilterCriteriaImage; MAIL is used when the row has no image.
                            if (Panel.Controls.ContainsKey(ControlNames.ItemTypeImage.ToString()))
                            {
                                ItemType = (MessagingItemType)Panel.Controls[ControlNames.ItemTypeImage.ToString()].Tag;
                            }

                            if (m_objQueryBuilder.isDateFilter(Panel.Name, ItemType))
                            {
                                string strStartDate = null;
                                string strEndDate = null;
                                string strConjunction = null;

                                // A date row is sent only once its dates were set (marked on its
                                // conjunction box by f_dtStartTime_ValueChanged or on reload).
                                if (Panel.Controls.ContainsKey(ControlNames.Conjunction.ToString()) && Panel.Controls[ControlNames.Conjunction.ToString()].Tag == null)
                                    continue;

                                // A row without a start or end picker sends null for that bound,
                                // while IsDateFilter records that at least one picker was read.
                                if (Panel.Controls.ContainsKey(ControlNames.StartDate.ToString()))
                                {
                                    IsDateFilter = true;
                                    strStartDate = Convert.ToString(((DateTimePicker)Panel.Controls[ControlNames.StartDate.ToString()])
                                        .Value.ToShortDateString());
                                    strStartDate += " " + startTime;

                                }

                                if (Panel.Controls.ContainsKey(ControlNames.EndDate.ToString()))
                                {
                                    IsDateFilter = true;
                                    strEndDate = Convert.ToString(((DateTimePicker)Panel.Controls[ControlNames.EndDate.ToString()])
                                        .Value.ToShortDateString());
                                    strEndDate += " " + endTime;

                                }

                                if (Panel.Controls.ContainsKey(ControlNames.Conjunction.ToString()))
                                {
                                    try
                                    {
                                        // The conjunction is sent as the query builder's code
                                        // (0 = AND, 1 = OR, 2 = NOT), see GetConjunctionCode.
                                        strConjunction = GetConjunctionCode((ComboBox)Panel.Controls[ControlNames.Conjunction.ToString()]);
                                    }
                                    catch(Exception ex)
                                    {
                                        SearchUserControl.LogError("FiltersUserControl", "StartQueryBuildingERROR while fetching conjunction", ex);
                                        // If the conjunction cannot be read the date row is still
                                        // sent, with code 0.
                                        strConjunction = "0";
                                    }
                                }

                                // The field name passes through GetProperFieldName, so the host
                                // may send a different field name than the criterion name shown on
                                // the row.
                                m_objQueryBuilder.AddDateFilterToFiltersList(GetProperFieldName(Panel.Name), strStartDate, strEndDate, strConjunction, ItemType);
                            }
                            else if (m_objQueryBuilder.isBooleanFilter(Panel.Name, ItemType))
                            {
                                string strSearchWord = null;
                                string strConjunction = null;

                                // A SearchWord combo box, when present, gives a lower-case true or
                                // false string; that value is then replaced by the value of the
                                // row's comboBox_ box below.
                                if (Panel.Controls.ContainsKey(ControlNames.SearchWord.ToString()))
                                {
                                    /// get data
                                    strSearchWord = ((ComboBox)(Panel.Controls[ControlNames.SearchWord.ToString()])).Text;
                                    /// convert true to thrue, false to false only lower case
                                    strSearchWord = Convert.ToString(strSearchWord.Equals(bool.TrueString) ? "true" : "false");
                                }
                                if (Panel.Controls.ContainsKey(ControlNames.Conjunction.ToString()))
                                {
                                    strConjunction = GetConjunctionCode((ComboBox)Panel.Controls[ControlNames.Conjunction.ToString()]);
                                }

                                if (!string.IsNullOrEmpty(Panel.Name))
                                {
                                    // Rows built by addFilterControlsToPanel hold a combo box
                                    // named comboBox_ plus the criterion name; its selected
                                    // ItemName is translated by GetBooleanString, so High becomes
                                    // 2, No becomes NoAttachment and Yes stays Yes.
                                    if (Panel.Name.ToLower() != ControlNames.Conjunction.ToString().ToLower())
                                    {
                                        ComboBox cbo = (ComboBox)Panel.Controls["comboBox_" + Panel.Name];

                                        ComboBoxItem cbItem = (ComboBoxItem)cbo.SelectedItem;

                                        strSearchWord = GetBooleanString(cbItem, cbo.Name);
                                    }
                                }

                                // A row whose translated value is empty adds no filter.
                                if (!string.IsNullOrEmpty(strSearchWord))
                                    m_objQueryBuilder.AddTextFilterToFiltersList(GetProperFieldName(Panel.Name), strSearchWord, null, strConjunction, ItemType, FilterType.None);
                            }
                            else /// string or number.
                            {
                                string strSearchWord = null;
                                string strConjunction = null;

                                // Text and number rows read the SearchWord text box and trim it,
                                // so input made only of spaces counts as empty.
                                if (Panel.Controls.ContainsKey(ControlNames.SearchWord.ToString()))
                                {
                                    strSearchWord = ((TextBox)(Panel.Controls[ControlNames.SearchWord.ToString()])).Text;
                                    strSearchWord = strSearchWord.Trim();
                                }
                                if (Panel.Controls.ContainsKey(ControlNames.Conjunction.ToString()))
                                {
                                    strConjunction = GetConjunctionCode((ComboBox)Panel.Controls[ControlNames.Conjunction.ToString()]);
                                }

                                // The host sees the trimmed word; when it answers true the word is
                                // set to null, so the check below leaves the row out.
                                bool isValidString = IsInValidStringEvent(strSearchWord);
                                if (isValidString)
                                {
                                    strSearchWord = null;
                                }
                                if (!string.IsNullOrEmpty(strSearchWord))
                                    m_objQueryBuilder.AddTextFilterToFiltersList(GetProperFieldName(Panel.Name), strSearchWord, null, strConjunction, ItemType, FilterType.None);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A row that throws is logged and the loop moves on, so one broken row
                            // does not stop the others from being sent.
                            SearchUserControl.LogError("FiltersUserControl", "StartQueryBuilding", ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    SearchUserControl.LogError("FiltersUserControl", "StartQueryBuilding", ex);
                }
                #endregion
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "StartQueryBuilding", ex);
            }
            finally
            {
            }

            // The returned builder holds the only-attachments flag and the filters of the rows
            // read in this call.
            return m_objQueryBuilder;
        }

        /// <summary>
        /// Code of the selected conjunction as QueryBuilderClass.stringToConjuntion reads it:
        /// "0" = AND, "1" = OR, "2" = NOT (the combo box lists OR, AND, NOT).
        /// </summary>
        private static string GetConjunctionCode(ComboBox p_cmbConjunction)
        {
            // The box's index points into m_ConjunctionList (OR, AND, NOT) and that word is then
            // found in the list AND, OR, NOT. Index 0 (OR) gives "1", index 1 (AND) gives "0",
            // index 2 (NOT) gives "2". With no selection the index is -1, the list access throws,
            // and the caller's catch handles it.
            return Convert.ToString(new List<string>() { "AND", "OR", "NOT" }.IndexOf(m_ConjunctionList[p_cmbConjunction.SelectedIndex]));
        }

        /// <summary>
        /// Field name sent to the query: the criterion name as mapped by GetProperFieldNameEvent.
        /// </summary>
        private string GetProperFieldName(string p_name)
        {
            // Without a subscriber, or when the subscriber returns null, the criterion name itself
            // is the field name.
            object fieldName = GetProperFieldNameEvent != null ? GetProperFieldNameEvent(p_name, null) : null;
            return fieldName != null ? Convert.ToString(fieldName) : p_name;
        }

        /// <summary>
        /// Get Boolean String for indexed search
        /// </summary>
        /// <param name="comboBoxItem"></param>
        /// <returns></returns>
        private string GetBooleanString(ComboBoxItem comboBoxItem, string ComboBoxName)
        {
            string methodName = "GetBooleanString";
            // The ItemName is returned unchanged unless a rule below applies, so items of other
            // combo boxes pass through as they are.
            string actualString = comboBoxItem.ItemName;
            try
            {
                // HasAttachment boxes: true maps to Yes, false and no map to NoAttachment, and Yes
                // stays Yes; names are compared ignoring case.
                if (ComboBoxName.ToLower() == "comboBox_HasAttachment".ToLower())
                {
                    if (comboBoxItem.ItemName.ToLower() == "true")
                    {
                        actualString = "Yes";
                    }
                    else if (comboBoxItem.ItemName.ToLower() == "false")
                    {
                        actualString = "NoAttachment";
                    }
                    else if (comboBoxItem.ItemName.ToLower() == "no")
                    {
                        actualString = "NoAttachment";
                    }
                }
                else if (ComboBoxName.ToLower() == "comboBox_Importance".ToLower())
                {
                    // Importance boxes become numeric strings: Low 0, Normal 1, High 2.
                    // addFilterControlsToPanel compares these same results with a saved filter's
                    // Operand2 to pick the item to select, so each name needs a value of its own.
                    if (comboBoxItem.ItemName.ToLower() == "normal")
                    {
                        actualString = "1";
                    }
                    else if (comboBoxItem.ItemName.ToLower() == "high")
                    {
                        actualString = "2";
                    }
                    else if (comboBoxItem.ItemName.ToLower() == "low")
                    {
                        actualString = "0";
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", methodName, ex);
            }
            return actualString;
        }

        #endregion

        #endregion

        #region other methods

        /// <summary>
        /// clear all the filter values from the generated filter controls in collection : flowLayoutPanelFilters
        /// </summary>
        internal void ClearFlowLayoutPanelFilters()
        {
            // Rows are kept, but their values are set back to the ones a newly added row gets.
            try
            {
                /// reset date mode to "general search"
                m_ComboBx_SearchType.SelectedIndex = 0;

                foreach (Control c in flowLayoutPanelFilters.Controls)
                {
                    MessagingItemType ItemType = MessagingItemType.MAIL;
                    // Each row's item type comes from its image Tag, MAIL by default; after the
                    // type-specific reset every row's conjunction is set to index 0, which is OR.
                    try
                    {
                        if (c.Controls.ContainsKey(ControlNames.ItemTypeImage.ToString()))
                        {
                            ItemType = (MessagingItemType)c.Controls[ControlNames.ItemTypeImage.ToString()].Tag;
                        }

                        if (m_objQueryBuilder.isDateFilter(c.Name, ItemType))
                        {
                            // Pickers return to one month before today and to now. Setting them
                            // raises ValueChanged, which enables the conjunction and marks the row
                            // as set, so the statements after them must stay last: they disable
                            // the box and clear its Tag so StartQueryBuilding skips the row again.
                            if (c.Controls.ContainsKey(ControlNames.StartDate.ToString()))
                            {
                                ((DateTimePicker)(c.Controls[ControlNames.StartDate.ToString()])).Value = System.DateTime.Today.AddMonths(-1);
                            }
                            if (c.Controls.ContainsKey(ControlNames.EndDate.ToString()))
                            {
                                ((DateTimePicker)(c.Controls[ControlNames.EndDate.ToString()])).Value = System.DateTime.Now;
                            }
                            ((ComboBox)(c.Controls[ControlNames.Conjunction.ToString()])).Enabled = false;
                            ((ComboBox)(c.Controls[ControlNames.Conjunction.ToString()])).Tag = null;
                        }
                        else if (m_objQueryBuilder.isBooleanFilter(c.Name, ItemType))
                        {
                            // Boolean rows select item 1, the same default
                            // addComboBoxFilterForField gives a new row, such as Normal for
                            // Importance.
                            if (c.Controls.ContainsKey("comboBox_" + c.Name))
                                ((ComboBox)(c.Controls["comboBox_" + c.Name])).SelectedIndex = 1;
                            ((ComboBox)(c.Controls[ControlNames.Conjunction.ToString()])).SelectedIndex = 0;
                        }
                        else
                        {
                            // Emptying a text box raises TextChanged, which disables the row's
                            // conjunction and sets it to index 0.
                            if (c.Controls.ContainsKey(ControlNames.SearchWord.ToString()))
                            {
                                (c.Controls[ControlNames.SearchWord.ToString()]).Text = string.Empty;
                            }
                        }
                        ((ComboBox)(c.Controls[ControlNames.Conjunction.ToString()])).SelectedIndex = 0;
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("FiltersUserControl", "ClearFlowLayoutPanelFilters", ex);
                    }
                }

            }
            catch (Exception procException)
            {
                SearchUserControl.LogError("FiltersUserControl", "ClearFlowLayoutPanelFilters", procException);
            }
        }
        #endregion

        #region Methods related to toolstrip buttons, and disposition of filter controls

        /// <summary>
        /// Adds the criteria to the tool strip.
        /// initilaize the tool strip with all the available criterion from xml.
        /// </summary>
        private void AddAllMenuItemInToolStrip()
        {
            try
            {
                // The menu strip takes the form background color kept in MessageClass.
                toolStripAddCriteria.BackColor = MessageClass.m_formBackColor;

                #region CODE FOR HIDE oR SHOW CONTACT and ATTACHMENT MENU.

                // Each type menu is emptied first, so a second call, from ResetValues or a
                // restored builder, does not list a criterion twice.
                foreach (ToolStripItem mitem in BtnAddCriteria.DropDownItems)
                {
                    if (mitem is ToolStripMenuItem)
                        (mitem as ToolStripMenuItem).DropDownItems.Clear();
                }

                // Every criterion of every loaded item type gets an entry under its type's menu,
                // found by Get_SubCriteriaToolStripBtn and named by criterion name so a click can
                // find the criterion again.
                foreach (Dictionary<string, FilterCriteria> array in m_FilterCriteriaMainDictionary.Values)
                {
                    foreach (FilterCriteria criteria in array.Values)
                    {                        
                        ToolStripMenuItem menu = null;
                        try
                        {
                            menu = Get_SubCriteriaToolStripBtn(criteria);                            
                            /// add item into tool strip.
                            AddMenuItemInToolStrip(menu, criteria.Name, criteria.Display_name);
                        }
                        catch (Exception ex)
                        {
                            // A criterion whose entry cannot be added is logged and skipped; the
                            // others are still listed.
                            SearchUserControl.LogError("FiltersUserControl", "AddAllMenuItemInToolStrip", ex);
                        }
                        finally
                        {
                            menu = null;
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "AddAllMenuItemInToolStrip", ex);
            }
        }

        /// <summary>
        /// Note the return value of this method may be NULL.
        /// Get sub category dat item button.
        /// (created to remove repeted code of type:
        /// if p_criteria.ItemType == MAIL
        ///     BtnAddCriteria.DropDownItems[i] as ToolStripMenuItem
        /// where i is {0, 1, 2, 3}).
        /// </summary>
        /// <param name="p_criteria">
        /// Type :: <Inlet>FilterCriteria</Inlet>
        /// </param>
        /// <returns></returns>
        private ToolStripMenuItem Get_SubCriteriaToolStripBtn(FilterCriteria p_criteria)
        {
            ToolStripMenuItem menu = null;
            try
            {
                // Indexes follow the designer order of BtnAddCriteria's items: 0 MAIL, 1 CALENDAR,
                // 2 ATTACHMENT, 3 CONTACT. Reordering those items in the designer changes the menu
                // each type lands in. Any other item type returns null.
                switch (p_criteria.ItemType)
                {
                    case MessagingItemType.MAIL:
                        menu = BtnAddCriteria.DropDownItems[0] as ToolStripMenuItem;
                        break;
                    case MessagingItemType.CALENDAR:
                        menu = BtnAddCriteria.DropDownItems[1] as ToolStripMenuItem;
                        break;
                    case MessagingItemType.ATTACHMENT:
                        menu = BtnAddCriteria.DropDownItems[2] as ToolStripMenuItem;
                        break;
                    case MessagingItemType.CONTACTITEM:
                        menu = BtnAddCriteria.DropDownItems[3] as ToolStripMenuItem;
                        break;
                    default:
                        menu = null;
                        break;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "Get_SubCriteriaToolStripBtn", ex);
            }
            finally
            {
                p_criteria = null;
            }
            return menu;
        }

        /// <summary>
        /// Note :: 
        /// Number of default filters on First Page :: @see m_int_defaultFilters.
        /// </summary>
        /// <param name="p_FilterCriteriaArrayList">
        /// Filter criteria of all messaging item types, from which the default filters are loaded on first time loading.
        /// </param>
        private void AddDefaultFilterControls(Dictionary<MessagingItemType, Dictionary<string, FilterCriteria>> p_FilterCriteriaArrayList)
        {            
            // Each item type's criteria are offered in turn; because the limit counts rows already
            // shown, once m_int_defaultFilters rows exist the later types add none.
            foreach (var arrayList in p_FilterCriteriaArrayList.Values)
            {
                try
                {
                    AddDefaultFilterControls(arrayList);
                }
                catch (Exception ex)
                {
                    SearchUserControl.LogError("FiltersUserControl", "AddDefaultFilterControls", ex);
                }
            }
        }

        /// <summary>
        /// Note::
        ///     Number of default filters on First Page :: @see m_int_defaultFilters
        /// </summary>
        /// <param name="p_unSelectedFilterDictionary">
        /// Type :: <Inlet>Dictionary</Inlet>
        /// </param>
        private void AddDefaultFilterControls(Dictionary<string, FilterCriteria> p_unSelectedFilterDictionary)
        {
            Dictionary<string, FilterCriteria> removableCriterionList = new Dictionary<string, FilterCriteria>(p_unSelectedFilterDictionary);
            // currentCount starts at the rows already shown and grows once per criterion, whether
            // a row was added or not. With the limit of 4 and an empty panel, the first four
            // criteria of the first type enumerated get rows; the next type starts at 4 and adds
            // nothing.
            int currentCount = flowLayoutPanelFilters.Controls.Count;
            foreach (FilterCriteria criteria in removableCriterionList.Values)
            {
                try
                {
                    if (currentCount < m_int_defaultFilters)
                    {
                        /// add controls in ui, and make available removable criterion acailable.
                        addFilterControlsToPanel(criteria, null);
                    }
                    currentCount++;
                }
                catch (Exception ex)
                {
                    SearchUserControl.LogError("FiltersUserControl", "AddDefaultFilterControls", ex);
                }
            }
        }

        /// <summary>
        /// Load existing controls from the previously saved database control names.
        /// </summary>
        /// <param name="p_filtersToLoad">
        /// Type:: <Inlet>arraylist</Inlet>
        /// Arraylist::Which contains a list of previously selected filter names from the 
        /// previously selecte SAVED SEARCH.
        /// </param>
        internal void LoadFilterControls(Dictionary<MessagingItemType, Dictionary<FilterType, System.Collections.ArrayList>> p_filtersToLoad)
        {
            try
            {
                // A null argument leaves the panel without rows.
                if (p_filtersToLoad == null || p_filtersToLoad.Values == null)
                    return;

                // Each item type's saved filters are restored in its own try block, so one failing
                // type does not stop the others.
                foreach (KeyValuePair<MessagingItemType, Dictionary<FilterType, System.Collections.ArrayList>> pair in p_filtersToLoad)
                {
                    try
                    {
                        LoadFilterControls(pair.Key, pair.Value);
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("FiltersUserControl", "LoadFilterControls, foreach: p_filtersToLoad.Values ", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "LoadFilterControls", ex);
            }
        }
        
        /// <summary>
        /// Adds the dynamic ui, with respect to parameters being send by user control calling this. 
        /// </summary>
        /// <param name="p_itemType">Type of messaging item (mail/attachment/calendar/contacts/msg)</param>
        /// <param name="p_filterDictionaryToLoad">Filter Criteria to create dynamic UI.</param>
        private void LoadFilterControls(MessagingItemType p_itemType, Dictionary<FilterType, System.Collections.ArrayList> p_filterDictionaryToLoad)
        {
            try
            {
                // Only the FilterType.None list is read, the filter type StartQueryBuilding uses
                // for every row it sends.
                if (p_filterDictionaryToLoad != null && p_filterDictionaryToLoad.ContainsKey(FilterType.None) && p_filterDictionaryToLoad[FilterType.None] != null)
                {
                    foreach (object item in p_filterDictionaryToLoad[FilterType.None])
                    {
                        try
                        {
                            if (item != null && item is PrinoVex.ISearch.ISearch.Filter)
                            {
                                PrinoVex.ISearch.ISearch.Filter filter = item as PrinoVex.ISearch.ISearch.Filter;
                                FilterCriteria criteria = null;
                                try
                                {
                                    // Operand1 is taken as a criterion name under the same item
                                    // type; filters whose name or type is not among the loaded
                                    // criteria are skipped without a log.
                                    if (m_FilterCriteriaMainDictionary.ContainsKey(p_itemType) && m_FilterCriteriaMainDictionary[p_itemType].ContainsKey(filter.Operand1))
                                        criteria = m_FilterCriteriaMainDictionary[p_itemType][filter.Operand1];

                                    // The saved Filter is passed on so the new row starts with its
                                    // saved operands and conjunction.
                                    if (criteria != null)
                                        addFilterControlsToPanel(criteria, filter);
                                }
                                finally
                                {
                                    filter = null;
                                    criteria = null;
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            SearchUserControl.LogError("FiltersUserControl", "LoadFilterControls,  foreach: p_filterDictionaryToLoad[FilterType.None] ", ex);
                        }
                    } // foreach.
                } // if 
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "LoadFilterControls", ex);
            }
        }
        
        /// <summary>
        /// Adds menu item into tool strip.
        /// </summary>
        /// <param name="p_dropDownButton"></param>
        /// <param name="p_Name"></param>
        /// <param name="p_Display_name"></param>
        private void AddMenuItemInToolStrip(ToolStripMenuItem p_dropDownButton, string p_Name, string p_Display_name)
        {
            try
            {
                // Entries added through this overload are always visible.
                AddMenuItemInToolStrip(p_dropDownButton, p_Name, p_Display_name, false);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "AddMenuItemInToolStrip", ex);
            }
        }

        private void AddMenuItemInToolStrip(ToolStripMenuItem p_dropDownButton, string p_Name, string p_Display_name, bool p_isHidden)
        {
            string resourceName = "";
            string text = "";
            ToolStripItem menuItem = null;
            try
            {
                menuItem = new ToolStripMenuItem();
                // The entry Name is the criterion name; BtnAddCriteria_DropDownItemClicked reads
                // it back to find the criterion.
                menuItem.Name = p_Name;
                resourceName = "SEARCHUSERCONTROL_CRITERIA_" + p_Name.ToUpper();
                // Localized text is preferred; when the resource lookup is empty the display name
                // from the XML file is shown.
                text = ResourceFetcher.GetStringValue(resourceName);
                if (!string.IsNullOrEmpty(text))
                    menuItem.Text = text;
                else
                {
                    menuItem.Text = p_Display_name;
                }
                menuItem.Visible = !p_isHidden;

                // A null p_dropDownButton, which Get_SubCriteriaToolStripBtn returns for other
                // item types, throws here and is logged, so that criterion gets no entry.
                p_dropDownButton.DropDownItems.Add(menuItem);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "AddMenuItemInToolStrip", ex);
            }
        }

        /// <summary>
        /// Adds control to panel depending upon the 
        /// Message class type.
        /// </summary>
        /// <param name="p_name"></param>
        private void addFilterControlsToPanel(string p_name)
        {
            try
            {
                FilterCriteria filterCriteria;
                // The item-type dictionaries are searched in enumeration order and the first
                // holding the name wins, so a name present under two types adds the row of the
                // type enumerated first.
                foreach (Dictionary<string, FilterCriteria> items in m_FilterCriteriaMainDictionary.Values)
                {
                    if (items.TryGetValue(p_name, out filterCriteria))
                    {
                        addFilterControlsToPanel(filterCriteria, null);
                        // Only one row is added per call; a name found in no dictionary adds
                        // nothing.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "addFilterControlsToPanel", ex);
            }
        }

        /// <summary>
        /// Adds control to panel depending upon the 
        /// Message class type.
        /// </summary>
        /// <param name="p_criteria"></param>
        /// <param name="p_iSearchFilter"></param>
        private void addFilterControlsToPanel(FilterCriteria p_criteria, PrinoVex.ISearch.ISearch.Filter p_iSearchFilter)
        {
            // Width parts of the row; only the part for the chosen row kind is set, the others
            // stay zero.
            const int CrossBtnWidth = 21;
            int DateFilterControlWidth = 0;
            int StringFilterControlWidth = 0;
            int BooleanFilterControlWidth = 0;
            int ConjunctionControlWidth = 0;

            try
            {
                bool isSetToControlForNextFilter;

                FlowLayoutPanel dynamicPanel = new FlowLayoutPanel();

                // The panel Name is the criterion name. StartQueryBuilding,
                // ClearFlowLayoutPanelFilters and crossBtn_Click look the criterion up by it, and
                // the boolean combo box is found as comboBox_ plus this name.
                dynamicPanel.Name = p_criteria.Name;

                dynamicPanel.AutoSize = false;
                dynamicPanel.AutoScroll = false;
                dynamicPanel.WrapContents = false;

                dynamicPanel.Anchor = AnchorStyles.Left;
                // Tag keeps the criterion itself; ValidateDateFilters reads its FieldType from
                // here.
                dynamicPanel.Tag = p_criteria;

                // The handler is attached before any child is added, so every text box, combo box
                // and date picker of this row gets its key, text and click handlers as it is
                // added.
                dynamicPanel.ControlAdded += new ControlEventHandler(flowLayoutPanel_ControlAdded);

                /// Filter Image
                addFilterCriteriaImage(p_criteria.Name, p_criteria.ItemType, ref dynamicPanel);
                /// Filter Name
                addFilterNameLable(p_criteria.Name, p_criteria.Display_name, ref dynamicPanel);

                #region Date Filter controls
                // Date rows get two pickers, filled from Operand2 and Operand3 of a saved filter
                // or with one month ago and now.
                if (m_objQueryBuilder.isDateFilter(p_criteria))
                {
                    DateFilterControlWidth = 97;
                    if (p_iSearchFilter != null)
                        addDateFilterControls(ref dynamicPanel, p_iSearchFilter.Operand2, p_iSearchFilter.Operand3);
                    else
                        addDateFilterControls(ref dynamicPanel, string.Empty, string.Empty);

                    // A date row's conjunction starts disabled and is enabled once a date changes
                    // (a reloaded row keeps its saved dates, so it is enabled).
                    isSetToControlForNextFilter = p_iSearchFilter != null;
                }
                #endregion
                #region is Boolean filter
                else if (m_objQueryBuilder.isBooleanFilter(p_criteria))
                {
                    BooleanFilterControlWidth = 200;
                    if (!string.IsNullOrEmpty(p_criteria.Name))
                    {
                        // Only Importance and HasAttachment produce a combo box; another boolean
                        // criterion gets no value control.
                        addComboBoxFilterForField(p_criteria, new Size(200, 21), ref dynamicPanel);
                    }
                    // A restored row selects the item whose GetBooleanString value equals the
                    // saved Operand2, so a saved 2 selects High; without a match the default item
                    // 1 stays selected.
                    if (p_iSearchFilter != null && dynamicPanel.Controls.ContainsKey("comboBox_" + p_criteria.Name))
                    {
                        ComboBox cbo = (ComboBox)dynamicPanel.Controls["comboBox_" + p_criteria.Name];
                        foreach (ComboBoxItem item in cbo.Items)
                            if (GetBooleanString(item, cbo.Name) == p_iSearchFilter.Operand2)
                                cbo.SelectedItem = item;
                    }

                    // Boolean rows always hold a value, so their conjunction starts enabled.
                    isSetToControlForNextFilter = true;
                }
                #endregion
                #region other filters, which supports string filtering
                else
                {
                    // Text rows start with the saved Operand2 or empty text; their conjunction
                    // starts disabled and TextChanged enables it once the text is not blank.
                    StringFilterControlWidth = 200;
                    /// add stringfiltering controls
                    if (p_iSearchFilter != null)
                        addStringFilterControls(ref dynamicPanel, p_iSearchFilter.Operand2);
                    else
                        addStringFilterControls(ref dynamicPanel, String.Empty);
                    isSetToControlForNextFilter = false;
                }
                #endregion

                /// conjunctions "AND", "OR", etc.
                #region Conjunction combo box controls
                List<string> conjumctionPool = GetConjunctionList();

                // Each row gets a new localized list in OR, AND, NOT order, so its index i still
                // means m_ConjunctionList[i].
                ComboBox cmb = CreateComboBox(ControlNames.Conjunction.ToString(), conjumctionPool, m_ConjunctionBoxSize);
                if (cmb != null)
                {
                    // The row width counts the conjunction at the width of m_ConjunctionBoxSize.
                    ConjunctionControlWidth = m_ConjunctionBoxSize.Width;
                }
                toolTip.SetToolTip(cmb, ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_TOOLTIP_CONJUNCTION"));
                dynamicPanel.Controls.Add(cmb);
                // Enabled follows the row kind set above. A date row's Tag is set only when it is
                // restored from a saved filter, so a new date row is skipped by StartQueryBuilding
                // until one of its dates changes.
                cmb.Enabled = isSetToControlForNextFilter;
                if (isSetToControlForNextFilter && m_objQueryBuilder.isDateFilter(p_criteria))
                    cmb.Tag = true;

                // The saved conjunction's enum name is upper-cased and found in m_ConjunctionList,
                // so a name And gives AND at index 1. A name not in the list gives -1, which
                // leaves nothing selected.
                if (p_iSearchFilter != null)
                    cmb.SelectedIndex = m_ConjunctionList.IndexOf(p_iSearchFilter.Conjuntion.ToString().ToUpper());
                #endregion

                /// Cross button Controls.
                addCrossButton(p_criteria.Name, ref dynamicPanel);
                /// total control width (date filters hold two date pickers)
                dynamicPanel.Width = 81 + 
                                     DateFilterControlWidth +
                                     DateFilterControlWidth +
                                     BooleanFilterControlWidth + 
                                     StringFilterControlWidth + 
                                     ConjunctionControlWidth + 
                                     CrossBtnWidth + 
                                     30 + 38;

                // The width set above adds fixed room to the parts: a date row is 81 + 97 + 97 +
                // 60 + 21 + 30 + 38 = 424 pixels, and a text or boolean row 81 + 200 + 60 + 21 +
                // 30 + 38 = 430.
                dynamicPanel.Height = 25;
                // Once added to flowLayoutPanelFilters the row is one of those StartQueryBuilding,
                // ClearFlowLayoutPanelFilters and initLocalizationStrings walk.
                flowLayoutPanelFilters.Controls.Add(dynamicPanel);

                // Hosts are told after the row is in place, with its full set of children.
                if (OnRegisterControlEvents != null)
                    OnRegisterControlEvents(dynamicPanel.Controls);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "addFilterControlsToPanel", ex);
            }
        }

        internal bool ValidateDateFilters()
        {
            bool isValid = true;
            try
            {
                // Every child is cast to FlowLayoutPanel, the type of the rows built here. Only
                // criteria whose FieldType equals the Date search type name, ignoring case, are
                // checked, and the loop stops at the first bad range, which IsValidDateRange has
                // already shown to the user.
                foreach (FlowLayoutPanel panel in flowLayoutPanelFilters.Controls)
                {
                    if (panel.Tag != null)
                    {
                        if (panel.Tag.GetType() == typeof(FilterCriteria))
                        {
                            FilterCriteria criteria = (FilterCriteria)panel.Tag;

                            if (criteria.FieldType.ToLower() == PrinoVex.ISearch.ISearch.SearchType.Date.ToString().ToLower())
                            {
                                isValid = IsValidDateRange(panel);
                                if (!isValid)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "ValidateDateFilters", ex);
            }
            // True when there are no date rows; after an exception the last value computed is
            // returned.
            return isValid;
        }


        /// <summary>
        /// Gets the list of conjunction as an array.
        /// </summary>
        /// <returns>
        /// Type :: <Outlet>string</Outlet>
        /// </returns>
        internal List<string> GetConjunctionList()
        {
            string methodName = "GetConjunctionList";
            List<string> conjumctionPool = new List<string>();
            try
            {
                #region Load conjunctions.

                // Strings are localized in m_ConjunctionList order so their positions match
                // GetConjunctionCode; each call returns a new list, and an entry whose lookup
                // throws is logged and left out.
                foreach (string conj in m_ConjunctionList)
                {
                    string ConjunctionString = "SEARCHUSERCONTROL_CONJUNCTION_" + conj.ToUpper();
                    try
                    {
                        ConjunctionString = ResourceFetcher.GetStringValue(ConjunctionString);
                        conjumctionPool.Add(ConjunctionString);
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("FiltersUserControl", methodName + "\nError while fetching conjunction source.", ex);
                    }
                    finally
                    {
                        ConjunctionString = null;
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", methodName + "\nError while Creating conjunction source.", ex);
            }
            return conjumctionPool;
        }

        #region comboboxes

        private void addComboBoxFilterForField(FilterCriteria p_criteria, Size p_size, ref FlowLayoutPanel f_dynamicPanel)
        {
            string methodName = "addComboBoxFilterForField";
            try
            {
                // Criterion names are compared ignoring case. The box is named comboBox_ plus the
                // criterion name as written, which is how StartQueryBuilding and
                // ClearFlowLayoutPanelFilters find it, and index 1 is selected first.
                if (p_criteria.Name.ToLower() == "Importance".ToLower())
                {
                    Dictionary<string, string> ListOfItems = GetComboBoxItemNameAndDisplayNameForField("Importance");
                    addComboBoxFilter("comboBox_" + p_criteria.Name, ListOfItems, 1, p_size, ref f_dynamicPanel);
                }
                else if (p_criteria.Name.ToLower() == "HasAttachment".ToLower())
                {
                    Dictionary<string, string> ListOfItems = GetComboBoxItemNameAndDisplayNameForField("HasAttachment");
                    addComboBoxFilter("comboBox_" + p_criteria.Name, ListOfItems, 1, p_size, ref f_dynamicPanel);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", methodName, ex);
            }
        }

        /// <summary>
        /// This function will provide necessary data for for combo-boxes i.e. 
        /// ComboBox Key
        /// ComboBox Value
        /// </summary>
        /// <returns>
        /// Will return key value pair 
        /// where key will be ComboBox Value and 
        /// value will be ComboBbox Name which will be localize at the time of UI Rendering
        /// </returns>
        private Dictionary<string, string> GetComboBoxItemNameAndDisplayNameForField(string FieldName)
        {
            string methodName = "GetComboBoxItemNameAndDisplayNameForField";
            Dictionary<string, string> ItemNameAndDisplayName = new Dictionary<string, string>();
            try
            {
                // Keys are the fixed item names that GetBooleanString maps, values the localized
                // labels. CreateComboBox adds the pairs as the dictionary enumerates them, here in
                // insertion order, so index 1 is Normal or Yes. An unknown field name gives an
                // empty dictionary.
                switch (FieldName)
                {
                    case "HasAttachment":
                        ItemNameAndDisplayName.Add(
                            "No", 
                            ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_NO"));
                        ItemNameAndDisplayName.Add(
                            "Yes",
                            ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_YES"));
                        break;
                    case "Importance":
                        ItemNameAndDisplayName.Add(
                            "Low",
                            ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_LOW"));
                        ItemNameAndDisplayName.Add(
                            "Normal",
                            ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_NORMAL"));
                        ItemNameAndDisplayName.Add(
                            "High",
                            ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_COMBOBOX_ITEMNAME_HIGH"));

                        break;
                }

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", methodName, ex);
            }
            finally
            {
                FieldName = null;
            }
            return ItemNameAndDisplayName;
        }

        private void addComboBoxControl()
        {
            string methodName = "addComboBoxControl";
            try
            {

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", methodName, ex);
            }
        }
        #endregion

        /// <summary>
        /// Searches the filter criteria from toolStripItems, and removes it from the collection.
        /// thus the removed filter can nolonger be selected from the control rendered on UI.
        /// </summary>
        /// <param name="p_criteria">Criteria to be removed.</param>
        private void RemoveCriteriaFromToolStrip(FilterCriteria p_criteria)
        {
            try
            {
                ToolStripMenuItem menu = Get_SubCriteriaToolStripBtn(p_criteria);
                menu.DropDownItems.RemoveByKey(p_criteria.Name);
                p_criteria.isAddedInToolStrip = false;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "RemoveCriteriaFromToolStrip", ex);
            }
            finally
            {
                p_criteria = null;
            }
        }
        
        /// <summary>
        /// collects data from criteria instance passed to the routene, and add's new 
        /// instance with that data (of p_criteria) into respective ToolStripMenuItem (chield item).
        /// </summary>
        /// <param name="newCriteria">TYPE :: <Inlet>FilterCriteria</Inlet></param>
        private void AddCriteriaToToolStrip(FilterCriteria newCriteria)
        {
            string resourceName = null;
            try 
            {
                 
                newCriteria.isAddedInToolStrip = true;

                /// creating instance of "ToolStripMenuItem".
                ToolStripItem menuItem = new ToolStripMenuItem();
                menuItem.Name = newCriteria.Name;

                /// forming localized string for the "ToolStripMenuItem" instance (text) to be added into ToolStrip menu items
                resourceName = "SEARCHUSERCONTROL_CRITERIA_" + newCriteria.Name.ToUpper();
                menuItem.Text = ResourceFetcher.GetStringValue(resourceName);

                /// adding parsed values of criteria instance to ToolStrip sub-items.
                Get_SubCriteriaToolStripBtn(newCriteria).DropDownItems.Add(menuItem);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "AddCriteriaToToolStrip", ex);
            }
            finally
            {
                newCriteria = null;
                resourceName = null;
            }
        }

        /// <summary>
        /// Adds a cross button to the dynamic ui filter item which gives facility to remove
        /// "filter item UI control" from the form.
        /// </summary>
        /// <param name="p_name">
        /// Tag name of the dynamic panel ui element. That is used as a key in the "FlowLayoutPanelControlCollection".
        /// </param>
        /// <param name="p_dynamicPanel">
        /// Dynamiclly added panel instance to flowlayoutpanel, where all the filter controls are loaded and can be managed
        /// during runtime.
        /// </param>
        private void addCrossButton(string p_name, ref FlowLayoutPanel p_dynamicPanel)
        {
            this.Width = 0;
            try
            {
                Button closeBtn = new Button();

                closeBtn.Image = MessageClass.m_CrossButtonImage;
                closeBtn.FlatStyle = FlatStyle.Flat;
                closeBtn.FlatAppearance.BorderSize = 0;
                closeBtn.Anchor = AnchorStyles.Right;

                closeBtn.Width = 21;
                closeBtn.Height = 21;

                // The button Name is CrossBtn followed by the criterion name, such as
                // CrossBtnSubject; initLocalizationStrings matches it by prefix.
                closeBtn.Name = ControlNames.CrossBtn.ToString() + p_name;
                // A click removes the whole row through crossBtn_Click.
                closeBtn.Click += new EventHandler(crossBtn_Click);
                this.Width = m_crossButtonSize.Width;

                toolTip.SetToolTip(closeBtn, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_DELETEFILTER"));
                p_dynamicPanel.Controls.Add(closeBtn);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "addCrossButton", ex);
            }
        }

        /// <summary>
        /// adds image of file item type.
        /// </summary>
        /// <param name="p_name">
        /// tag name leveraged.
        /// </param>
        /// <param name="p_itemType">
        /// type of messaging items 
        /// </param>
        /// <param name="p_dynamicPanel">
        /// flowlayoutpanel where controls will be added.
        /// </param>
        private void addFilterCriteriaImage(string p_name, MessagingItemType p_itemType, ref FlowLayoutPanel p_dynamicPanel)
        {
            try
            {
                PictureBox closeBtn = new PictureBox();

                // Icon and tooltip follow the item type; a type outside the four cases gets
                // neither, but the box is still added.
                switch (p_itemType)
                {
                    case MessagingItemType.MAIL:
                        closeBtn.Image = MessageClass.m_mailIconImage;
                        toolTip.SetToolTip(closeBtn, ResourceFetcher.GetString("SEARCHUSERCONTROL_CRITERIA_MAIL"));
                        break;
                    case MessagingItemType.ATTACHMENT:
                        closeBtn.Image = MessageClass.m_AttachmentIconImage;
                        toolTip.SetToolTip(closeBtn, ResourceFetcher.GetString("SEARCHUSERCONTROL_CRITERIA_ATTACHMENT"));
                        break;
                    case MessagingItemType.CALENDAR:
                        closeBtn.Image = MessageClass.m_CalendarIconImage;
                        toolTip.SetToolTip(closeBtn, ResourceFetcher.GetString("SEARCHUSERCONTROL_CRITERIA_CALENDAR"));
                        break;
                    case MessagingItemType.CONTACTITEM:
                        closeBtn.Image = MessageClass.m_ContactIcon;
                        toolTip.SetToolTip(closeBtn, ResourceFetcher.GetString("SEARCHUSERCONTROL_CRITERIA_CONTACT"));
                        break;
                }

                closeBtn.Width = 21;
                closeBtn.Height = 21;

                // The fixed name ItemTypeImage and the item type in Tag let other methods learn a
                // row's item type from its controls alone.
                closeBtn.Name = ControlNames.ItemTypeImage.ToString();
                closeBtn.Tag = p_itemType;
                p_dynamicPanel.Controls.Add(closeBtn);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "addFilterCriteriaImage", ex);
            }
            finally
            {
                p_name = null;
            }
        }

        /// <summary>
        /// Cross button event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void crossBtn_Click(object sender, EventArgs e)
        {
            FilterCriteria filterCriteria;
            try
            {
                // The sender's Parent is the row panel. Disposing it removes it and its children
                // from flowLayoutPanelFilters, so StartQueryBuilding no longer reads it; the
                // criterion stays in the menu and can be added again.
                Control ctrl = sender as Control;

                MessagingItemType ItemType = MessagingItemType.MAIL;
                /*To Fetch messaging type from ItemTypeImage control*/
                if (ctrl.Parent.Controls.ContainsKey(ControlNames.ItemTypeImage.ToString()))
                {
                    // The row's item type comes from its image Tag, MAIL by default, and selects
                    // the dictionary searched below.
                    ItemType = (MessagingItemType)ctrl.Parent.Controls[ControlNames.ItemTypeImage.ToString()].Tag;
                }

                if (m_FilterCriteriaMainDictionary[ItemType].TryGetValue(ctrl.Parent.Name, out filterCriteria))
                {
                }

                /// remove dynamic UI.
                ctrl.Parent.Dispose();
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "crossBtn_Click", ex);
            }
            finally
            {
                filterCriteria = null;
            }
        }

        #endregion

        #region methods related to control creation

        #region code for generic dynamic combo box
        /// <summary>
        /// this function will return dynamic combobox depending upon 
        /// parameter provided. Will returns NULL if any exception occurs.
        /// </summary>
        /// <param name="p_name">
        /// Type: string, Name of combobox
        /// </param>
        /// <param name="p_source">
        /// Type: List&lt;string&gt; ed
        /// </param>
        /// <param name="p_size">
        /// Type: Size;
        /// </param>
        /// <returns></returns>
        private ComboBox CreateComboBox(string p_name, List<string> p_source, Size p_size)
        {
            ComboBox cbx = null;

            p_size.Width = 96;
            p_size.Height = 21;

            try
            {
                cbx = new ComboBox();

                if (!p_size.IsEmpty)
                    cbx.Size = p_size;
                else
                    cbx.Text = p_name;

                cbx.Margin = new Padding(3, 3, 3, 3);
                cbx.FlatStyle = FlatStyle.Popup;

                cbx.DropDownStyle = ComboBoxStyle.DropDownList;

                // Each box gets its own BindingContext, so boxes bound to the same list instance,
                // as after initLocalizationStrings rebinds them all to one list, keep separate
                // selections.
                cbx.BindingContext = new BindingContext();

                // Binding a non-empty list selects its first item, so a new conjunction box shows
                // OR.
                cbx.DataSource = p_source;

                cbx.Anchor = AnchorStyles.Right;

                cbx.Name = p_name;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "CreateComboBox", ex);
            }

            return cbx;
        }

        /// <summary>
        /// Creates combo box
        /// </summary>
        /// <param name="p_ComboBoxName"></param>
        /// <param name="p_DictItemNameAndDisplayName"></param>
        /// <param name="SelectedIndex"></param>
        /// <param name="p_size"></param>
        /// <returns></returns>
        private ComboBox CreateComboBox(string p_ComboBoxName, Dictionary<string, string> p_DictItemNameAndDisplayName, int SelectedIndex, Size p_size)
        {
            ComboBox cbo = null;
            int SelectedItem = -1;
            try
            {
                cbo = new ComboBox();

                if (!p_size.IsEmpty)
                    cbo.Size = p_size;

                cbo.Margin = new Padding(3, 3, 3, 3);
                cbo.FlatStyle = FlatStyle.Popup;


                cbo.DropDownStyle = ComboBoxStyle.DropDownList;

                cbo.Anchor = AnchorStyles.Right;

                cbo.Name = p_ComboBoxName;

                foreach (KeyValuePair<string, string> Item in p_DictItemNameAndDisplayName)
                {
                    // Each pair becomes a ComboBoxItem with the value as display text and the key
                    // as ItemName.
                    cbo.Items.Add(new ComboBoxItem(Item.Value, Item.Key));
                }

                if (cbo.Items.Count > 0)
                {
                    // SelectedIndex must be below the number of entries; otherwise the lookup
                    // throws, is logged, and the box is returned without a selection.
                    cbo.SelectedItem = cbo.Items[SelectedIndex];
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "CreateComboBox", ex);
            }
            finally
            {
                p_ComboBoxName = null;
                p_DictItemNameAndDisplayName = null;
            }
            return cbo;
        }
        #endregion

        /// <summary>
        /// adds boolean filter controls.
        /// </summary>
        /// <param name="p_dynamicPanel"></param>
        /// <param name="p_value"></param>
        private void addBooleanFilterControls(ref FlowLayoutPanel p_dynamicPanel, string p_value)
        {
            try
            {

                addComboBoxForBooleanFilter(ControlNames.SearchWord.ToString(), p_value, ref p_dynamicPanel);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "addBooleanFilterControls", ex);
            }
        }

        /// <summary>
        /// creates and adds combo box control into panel.
        /// </summary>
        /// <param name="p_name">Name of control</param>
        /// <param name="p_value">value ("which ever need to be shown on ui")</param>
        /// <param name="p_dynamicPanel">Panel where this combo-box will be added.</param>
        private void addComboBoxForBooleanFilter(string p_name, string p_value, ref FlowLayoutPanel p_dynamicPanel)
        {
            try
            {
                ComboBox cbxSearch = new ComboBox();
                cbxSearch = null;

                cbxSearch = CreateComboBox(p_name, new List<string>() { bool.TrueString, bool.FalseString }, new Size(100, 21));

                cbxSearch.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
                if (!string.IsNullOrEmpty(p_value))
                {
                    cbxSearch.Text = p_value;
                    cbxSearch.SelectedText = p_value;
                }
                toolTip.SetToolTip(cbxSearch, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_SEARCHWORD"));

                cbxSearch.Name = p_name;
                cbxSearch.SelectedIndex = 0;
                p_dynamicPanel.Controls.Add(cbxSearch);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "addComboBoxForBooleanFilter", ex);
            }
            finally
            {
                p_name = null;
                p_value = null;
            }
        }

        private void addComboBoxFilter(string p_ComboBoxName, Dictionary<string, string> ItemNameAndDispName, int SelectedIndex, Size p_size, ref FlowLayoutPanel p_dynamicPanel)
        {
            try
            {
                ComboBox cbxSearch = null;

                // The box gets the search word tooltip and anchors to three sides before it is
                // added to the row.
                cbxSearch = CreateComboBox(p_ComboBoxName, ItemNameAndDispName, SelectedIndex, p_size);
                cbxSearch.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
                toolTip.SetToolTip(cbxSearch, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_SEARCHWORD"));

                p_dynamicPanel.Controls.Add(cbxSearch);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "addComboBoxFilter", ex);
            }
            finally
            {
                p_ComboBoxName = null;
                ItemNameAndDispName = null;
            }
        }

        /// <summary>
        /// creates and adds search word textbox and its lable to user control.
        /// </summary>
        /// <param name="p_dynamicPanel">Panel where controls will be added.</param>
        /// <param name="p_value">initial string, for the instance.</param>
        private void addStringFilterControls(ref FlowLayoutPanel p_dynamicPanel, string p_value)
        {
            try
            {
                /// add search word next to it (m_SearchWordlabel)
                addTextBox(ControlNames.SearchWord.ToString(), p_value, 200, 21, ref p_dynamicPanel);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "addStringFilterControls", ex);
            }
        }

        /// <summary>
        /// adds filter name lable.
        /// </summary>
        /// <param name="p_name">tag name assigned to the string.</param>
        private void addFilterNameLable(string p_name, string p_Display_name, ref FlowLayoutPanel p_dynamicPanel)
        {
            string resourceName = "";
            string text = "";
            Label nameLable = null;
            try
            {
                nameLable = new Label();
                // The label Name is the criterion name; initLocalizationStrings builds its
                // resource key from it later.
                nameLable.Name = p_name;
                nameLable.TextAlign = ContentAlignment.MiddleLeft;
                nameLable.AutoSize = false;
                nameLable.AutoEllipsis = true;

                resourceName = "SEARCHUSERCONTROL_CRITERIA_" + p_name.ToUpper();
                // Localized text by criterion name, falling back to the display name from the XML
                // file.
                text = ResourceFetcher.GetStringValue(resourceName);
                if (string.IsNullOrEmpty(text))
                    text = p_Display_name;

                nameLable.Width = 60;
                nameLable.Height = 21;
                // count estimates how many characters fit: the label width divided by the font
                // size, rounded up. With an 8.25-point font, 60 / 8.25 ≈ 7.27 gives 8, so a
                // 12-character name shows its first 5 characters and three dots, while the tooltip
                // keeps the full text.
                int count = (int)Math.Ceiling(nameLable.ClientRectangle.Width / nameLable.Font.Size);
                if (text.Length > count)
                    nameLable.Text = text.Substring(0, count - 3) + "...";
                else
                    nameLable.Text = text;
                nameLable.ForeColor = MessageClass.m_FilterLabelColor;
                toolTip.SetToolTip(nameLable, text);

                nameLable.BorderStyle = BorderStyle.None;
                p_dynamicPanel.Controls.Add(nameLable);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "addFilterNameLable", ex);
            }
            finally
            {
                resourceName = "";
                text = "";
            }
        }

        /// <summary>
        /// add text box instance with the specified parameters and also updates panel in the form.
        /// </summary>
        /// <param name="p_name">
        /// Indicates the tag name for the text box, used for dynamic searching of "text boxes".
        /// </param>
        /// <param name="p_value">
        /// initial text for text box instance.
        /// </param>
        /// <param name="width">
        /// width of the instance.
        /// </param>
        /// <param name="height">
        /// height of the instance.
        /// </param>
        private void addTextBox(string p_name, string p_value, int width, int height, ref FlowLayoutPanel p_dynamicPanel)
        {
            TextBox searchText = new TextBox();
            try
            {
                searchText.Width = width;
                searchText.Height = height;
                searchText.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);

                if (!string.IsNullOrEmpty(p_value))
                    searchText.Text = p_value;
                toolTip.SetToolTip(searchText, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_SEARCHWORD"));

                // The name SearchWord lets StartQueryBuilding, ClearFlowLayoutPanelFilters and
                // txtSearchString_TextChanged's row lookups find this box.
                searchText.Name = p_name;
                p_dynamicPanel.Controls.Add(searchText);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "addTextBox", ex);
            }
            finally
            {
                p_name = null;
                p_value = null;
            }
        }
        
        /// <summary>
        /// Adds date filter controls
        /// Note :: USED When a new filter is getting added, and this also intializes 
        /// the "Start time" & "end time" on UI.
        /// </summary>
        /// <param name="p_dynamicPanel"></param>
        private void addDateFilterControls(ref System.Windows.Forms.Panel p_dynamicPanel)
        {
            try
            {
                DateTimePicker dtStartTime = new DateTimePicker();
                int width = m_defaultSize.Width + m_defaultSize.Width / 3 - (dtStartTime.Margin.Left + dtStartTime.Margin.Right);
                dtStartTime.Size = new System.Drawing.Size(width, m_defaultSize.Height);

                dtStartTime.CustomFormat = MessageClass.DateTimeFormat;
                dtStartTime.Format = DateTimePickerFormat.Custom;
                dtStartTime.Name = ControlNames.StartDate.ToString();

                dtStartTime.Value = System.DateTime.Today.AddMonths(-1);

                toolTip.SetToolTip(dtStartTime, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_STARTDATE"));
                p_dynamicPanel.Controls.Add(dtStartTime);

                DateTimePicker dtEndTime = new DateTimePicker();
                dtEndTime.Size = new System.Drawing.Size(width, m_defaultSize.Height);
                dtEndTime.Format = DateTimePickerFormat.Custom;
                dtEndTime.CustomFormat = MessageClass.DateTimeFormat;
                dtEndTime.Name = ControlNames.EndDate.ToString();

                dtEndTime.Value = System.DateTime.Now;

                toolTip.SetToolTip(dtEndTime, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_ENDDATE"));

                p_dynamicPanel.Controls.Add(dtEndTime);

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "addDateFilterControls", ex);
            }
        }

        /// <summary>
        /// Adds date filter controls with the save value that was previously saved, 
        /// and we are re-loading that for same set.
        /// </summary>
        /// <param name="p_dynamicPanel">Panel where controls will be added.</param>
        /// <param name="p_startDate">start date that was save previously</param>
        /// <param name="p_endDate">end date which was saved previously</param>
        private void addDateFilterControls(ref FlowLayoutPanel p_dynamicPanel, string p_startDate, string p_endDate)
        {
            bool isCheckBoxChecked = false;
            try
            {
                DateTimePicker dtStartTime = new DateTimePicker();
                // The 97-pixel width matches DateFilterControlWidth, which the row width counts
                // once for each picker.
                dtStartTime.Width = 97;
                dtStartTime.Height = 21;

                dtStartTime.CustomFormat = MessageClass.DateTimeFormat;
                dtStartTime.Format = DateTimePickerFormat.Custom;
                dtStartTime.Name = ControlNames.StartDate.ToString();

                // Saved dates are parsed with the current culture and shown through Text; empty
                // values give one month before today for the start and now for the end.
                if (!string.IsNullOrEmpty(p_startDate))
                {
                    DateTime date1 = Convert.ToDateTime(p_startDate);
                    dtStartTime.Text = Convert.ToString(date1);
                }
                else
                {
                    dtStartTime.Value = System.DateTime.Today.AddMonths(-1);
                }
                toolTip.SetToolTip(dtStartTime, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_STARTDATE"));
                p_dynamicPanel.Controls.Add(dtStartTime);

                DateTimePicker dtEndTime = new DateTimePicker();
                dtEndTime.Size = new System.Drawing.Size(97, 21);
                dtEndTime.Format = DateTimePickerFormat.Custom;
                dtEndTime.CustomFormat = MessageClass.DateTimeFormat;
                dtEndTime.Name = ControlNames.EndDate.ToString();

                if (!string.IsNullOrEmpty(p_endDate))
                {
                    DateTime date2 = Convert.ToDateTime(p_endDate);
                    dtEndTime.Text = Convert.ToString(date2);
                }
                else
                {
                    dtEndTime.Value = System.DateTime.Now;
                }
                toolTip.SetToolTip(dtEndTime, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_ENDDATE"));

                p_dynamicPanel.Controls.Add(dtEndTime);

                // Handlers are attached only after the first values are set, so building the row
                // neither enables its conjunction nor marks it as set; later changes to either
                // date do. Removing before adding keeps the start picker at one subscription.
                dtStartTime.ValueChanged -= new EventHandler(f_dtStartTime_ValueChanged);
                dtStartTime.ValueChanged += new EventHandler(f_dtStartTime_ValueChanged);
                dtEndTime.ValueChanged += new EventHandler(f_dtStartTime_ValueChanged);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "addDateFilterControls", ex);
            }
        }

        /// <summary>
        /// Check for whether the range is properly selected on the user interface or not.
        /// The start date must not be later than the end date; otherwise the user is alerted
        /// and the start date is reset to the current time.
        /// </summary>
        /// <param name="p_DateFilterPanel">
        /// Current date panel to look for date panel and check for its validity.
        /// </param>
        private bool IsValidDateRange(FlowLayoutPanel p_DateFilterPanel)
        {
            bool isValid = false;
            try
            {
                if (p_DateFilterPanel != null && p_DateFilterPanel.Controls.Count > 0)
                {
                    // A missing picker makes GetControl log an error and return null, and the
                    // method then returns false.
                    Control startTimectrl = this.GetControl(p_DateFilterPanel, ControlNames.StartDate.ToString());
                    Control endTimectrl = this.GetControl(p_DateFilterPanel, ControlNames.EndDate.ToString());

                    if (startTimectrl != null && endTimectrl != null)
                    {
                        DateTimePicker dtStartTime = (DateTimePicker)startTimectrl;
                        DateTimePicker dtEndTime = (DateTimePicker)endTimectrl;
                        
                        // Only calendar dates are compared: a start of 10 March 18:00 and an end
                        // of 10 March 09:00 pass, while a start of 11 March fails.
                        if (!(dtStartTime.Value.Date <= dtEndTime.Value.Date))
                            /// Compare only date from time using "Date" properly.
                            /// http://msdn.microsoft.com/en-us/library/system.datetime.date.aspx#Y426
                        {
                            SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.UTIL_MSG_INVALD_DATE_FILETER_RANGE, Choice.OK, IconType.Error);
                            // After the alert the start date jumps to now; this raises
                            // ValueChanged, which enables the row's conjunction and marks the row
                            // as set.
                            dtStartTime.Value = DateTime.Now;
                            isValid = false;
                        }
                        else
                        {
                            isValid = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "IsValidDateRange", ex);
            }
            return isValid;
        }
        
        /// <summary>
        /// get the control from inside the parent control panel on the 
        /// basis of name of the control.
        /// </summary>
        /// <param name="ParentControl">
        /// panel or groupbox or control where we have added controls.
        /// </param>
        /// <param name="ChildControlName">
        /// string containing name of control.
        /// </param>
        /// <returns></returns>
        private Control GetControl(Control ParentControl, string ChildControlName)
        {
            Control ctrlFoundInstance = null;
            try
            {
                // Returns null for a null parent or one with no children; a child that is not
                // found is logged as an error and also gives null.
                if (ParentControl != null && ParentControl.Controls.Count > 0)
                {
                    if (ParentControl.Controls.ContainsKey(ChildControlName))
                    {
                        ctrlFoundInstance = ParentControl.Controls[ChildControlName];
                    }
                    else
                    {
                        throw new Exception("Unable to find control with name '" + ChildControlName + "'");
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "GetControl", ex);
            }
            return ctrlFoundInstance;
        }

        /// <summary>
        /// Checking same start time and end time
        /// </summary>
        /// <param name="StartDate">
        /// string (valid date/datetimepicker.tostring)
        /// </param>
        /// <param name="EndDate">
        /// string (valid date/datetimepicker.tostring)
        /// </param>
        /// <returns>
        /// true if start date/time and end date/time are same otherwise false
        /// </returns>
        private bool IsDateSame(string StartDate, string EndDate)
        {
            string methodName = "IsDateSame";
            bool isDateSame = false;
            string strStartDate = null;
            string strEndDate = null;
            try
            {
                DateTime sdate = Convert.ToDateTime(StartDate);
                DateTime edate = Convert.ToDateTime(EndDate);

                strStartDate = sdate.ToShortDateString();
                strEndDate = edate.ToShortDateString();
                if (string.Equals(strStartDate, strEndDate))
                {
                    isDateSame = true;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", methodName, ex);
            }
            finally
            {
                StartDate = null;
                EndDate = null;
                strStartDate = null;
                strEndDate = null;
                methodName = null;
            }
            return isDateSame;
        }

        #endregion

        #region flowLayoutPanel_ControlAdded, txtSearchString_KeyPress, txtSearchString_TextChanged
        private void flowLayoutPanel_ControlAdded(object sender, ControlEventArgs e)
        {
            try
            {
                Control ctrl = e.Control;
                // Text boxes get key and text handlers, and text boxes and combo boxes get the
                // click forwarder. Each handler is removed before it is added, so a control added
                // twice still has one subscription.
                if (ctrl is TextBox || ctrl is ComboBox)
                {
                    if (ctrl is TextBox)
                    {
                        ctrl.KeyPress -= new KeyPressEventHandler(txtSearchString_KeyPress);
                        ctrl.KeyPress += new KeyPressEventHandler(txtSearchString_KeyPress);

                        ctrl.TextChanged -= new EventHandler(txtSearchString_TextChanged);
                        ctrl.TextChanged += new EventHandler(txtSearchString_TextChanged);
                    }

                    ctrl.Click -= new EventHandler(ControlClicked);
                    ctrl.Click += new EventHandler(ControlClicked);
                }

                // Date pickers report the row selection on Enter, when they gain focus.
                if (ctrl is DateTimePicker)
                {
                    (ctrl as DateTimePicker).Enter -= new EventHandler(ControlClicked);
                    (ctrl as DateTimePicker).Enter += new EventHandler(ControlClicked);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "flowLayoutPanel_ControlAdded", ex);
            }
        }

        /// <summary>
        /// search string keypress.
        /// </summary>
        private void txtSearchString_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Nothing happens when no host has subscribed.
                if (OnEnterKeyPressed != null)
                    OnEnterKeyPressed(sender, e);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "txtSearchString_KeyPress", ex);
            }
        }

        /// <summary>
        /// search string text changed. 
        /// This will enable conjunction control if there is no blank string.
        /// </summary>
        private void txtSearchString_TextChanged(object sender, EventArgs e)
        {
            try
            {
                TextBox txt = sender as TextBox;

                try
                {
                    /// "Conjunction"
                    Control cmb = txt.Parent.Controls[ControlNames.Conjunction.ToString()];
                    if (cmb != null)
                    {
                        // Non-blank text enables the row's conjunction; blank or space-only text
                        // disables it and sets it back to index 0 (OR), matching the trimmed check
                        // in StartQueryBuilding.
                        if (!string.IsNullOrEmpty(txt.Text.Trim()))
                            cmb.Enabled = true;
                        else
                        {
                            cmb.Enabled = false;
                            if (cmb is ComboBox)
                                (cmb as ComboBox).SelectedIndex = 0;
                        }
                    }
                    cmb = null;
                }
                catch
                {
                }
                txt = null;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "txtSearchString_TextChanged", ex);
            }

        }

        /// <summary>
        /// date time picker value changed.
        /// This will enable the conjunction control of the date filter.
        /// </summary>
        private void f_dtStartTime_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                DateTimePicker dtStartTime = sender as DateTimePicker;
                try
                {
                    // Any change of a date enables the conjunction of that date row and marks
                    // the row as set, so StartQueryBuilding sends it.
                    Control cmb = dtStartTime.Parent.Controls[ControlNames.Conjunction.ToString()];
                    // A picker without a parent or a row without a conjunction box is ignored by
                    // the empty catch below.
                    if (cmb != null)
                    {
                        cmb.Enabled = true;
                        cmb.Tag = true;
                    }
                    cmb = null;
                }
                catch
                {
                }
                dtStartTime = null;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "f_dtStartTime_ValueChanged", ex);
            }            
        }
        #endregion

        #region format of menu button is changed.
        private void BtnAddCriteria_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                // Both the Add criteria button and each type menu use this handler. A criterion
                // entry's Name is its criterion name, so a row is added for it; clicking a type
                // menu such as MAIL passes that menu's name, which adds nothing unless a criterion
                // carries that name.
                string name = e.ClickedItem.Name;
                string text = e.ClickedItem.Text;
                if (!string.IsNullOrEmpty(name))
                {
                    addFilterControlsToPanel(name);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "BtnAddCriteria_DropDownItemClicked", ex);
            }
        }

        #endregion

        #region messy code to optimize
        /// <summary>
        /// check or uncheck attachment button.
        /// </summary>
        private void chkBoxOnlyAttachments_CheckStateChanged(object sender, EventArgs e)
        {
            try
            {
                bool boolValue = (sender as CheckBox).Checked;
                // Checked disables all rows; StartQueryBuilding also stops reading rows while the
                // box is checked, so row values are kept but not sent.
                flowLayoutPanelFilters.Enabled = !boolValue;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "chkBoxOnlyAttachments_CheckStateChanged", ex);
            }
        }

        #endregion

        #region panel selection routenes : ControlClicked, checkBoxIsWildCardSearch_CheckedChanged

        /// <summary>
        /// common event handler for all controls placed inside "flowLayoutPanelFilters".
        /// </summary>
        private void ControlClicked(object sender, EventArgs e)
        {
            try
            {
                // Nothing happens when no host has subscribed.
                if (OnSearchPanel_Select != null)
                    OnSearchPanel_Select(sender, e);
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "SearchPanel_Select", ex);
            }
        }

        private void checkBoxIsWildCardSearch_CheckedChanged(object sender, EventArgs e)
        {
        }

        #endregion

        internal PrinoVex.ISearch.ISearch.SearchMode GetSearchMode()
        {
            string strMode = null;            
            PrinoVex.ISearch.ISearch.SearchMode evMode = PrinoVex.ISearch.ISearch.SearchMode.GeneralSearch;
            try
            {
                // Off the UI thread the method reruns through the combo box's Invoke and returns
                // that result.
                if (m_ComboBx_SearchType.InvokeRequired)
                {
                    /// Thread safe call happened while accessing GUI element.
                    evMode = (PrinoVex.ISearch.ISearch.SearchMode)m_ComboBx_SearchType.Invoke(
                        new delegate_SearchSelectedType(GetSearchMode));
                    return evMode;
                }

                // The ItemName, not the localized text, picks the mode. With nothing selected the
                // access throws, is logged, and General Search is returned; a name matching no
                // case also leaves General Search.
                strMode = ((ComboBoxItem)m_ComboBx_SearchType.SelectedItem).ItemName;
                
                switch (strMode)
                {
                    case "General Search":
                        evMode = PrinoVex.ISearch.ISearch.SearchMode.GeneralSearch;
                        break;
                    case "Fuzzy Search":
                        evMode = PrinoVex.ISearch.ISearch.SearchMode.FuzzySearch;
                        break;
                    case "Regular Expression Search":
                        evMode = PrinoVex.ISearch.ISearch.SearchMode.RegularExpression;
                        break;
                    case "Stem Search":
                        evMode = PrinoVex.ISearch.ISearch.SearchMode.Stem;
                        break;
                    case "Wildcard Search":
                        evMode = PrinoVex.ISearch.ISearch.SearchMode.Wildcard;
                        break;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", " [GetSearchMode] ", ex);
            }
            return evMode;
        }

        private void m_ComboBx_SearchType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (SearchModeChangedEvent != null)
                {
                    // Hosts receive the ItemName; the event fires on every index change, including
                    // the reset to index 0 in AddElementToSearchTypeComboBox.
                    this.SearchModeChangedEvent(((ComboBoxItem)m_ComboBx_SearchType.SelectedItem).ItemName);
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("FiltersUserControl", "m_ComboBx_SearchType_SelectedIndexChanged", ex);
            }
        }

        #region MAIL_Click
        private void MAIL_Click(object sender, EventArgs e)
        {

        }
        #endregion
        #endregion methods

        internal class FilterCriteria_XMLTag
        {
            public FilterCriteria_XMLTag()
            {
            }
        }

        /// <summary>
        /// Member names, through ToString, are the Name keys of row controls; renaming one changes
        /// which controls the lookups find, and CrossBtn is used as a prefix rather than as a full
        /// name.
        /// </summary>
        private enum ControlNames
        {
            SearchWord,
            Conjunction,
            StartDate,
            EndDate,
            CrossBtn,
            ItemTypeImage
        }
    }
}
