/*
 * Drives a Windows Forms advanced-search control: it builds rows of filter controls in the
 * control's flowLayoutPnl_AdvanceSearch, reads the user's choices, and turns the rows into a
 * QueryBuilderClass query. Each row is a panel named pnl_CriteriaPanel_N, and every child of that
 * panel ends in _N. Lookups find controls by these names and take row numbers from the suffix of
 * the last panel. The constructor loads the field list and the match-type templates from two XML
 * files read through FileProtection, and every later row is filled from them. Building a query
 * records each row in m_DynamicFilterDetails, which LoadGivenFilters turns back into rows.
 */
using TORTEZA.MailExaminerCommon;
using SelriVel.Tools.SearchUI.UserControls;
using SelriVel.Tools.SearchUI.Properties;
using SysFramework.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using PrinoVex.ISearch;

namespace SelriVel.Tools.SearchUI.Classes
{
    /// <summary>
    /// Presenter class for Global Search
    /// </summary>

    internal class AdvanceSearchPresenter
    {
        /// <summary>
        /// UserControl object which this presnter handles
        /// </summary>
        #region Variables and Constants

        #region Fields and Controls
        private SelriVel.Tools.SearchUI.UserControls.AdvanceSearch m_AdvanceSearchUserControl;
        #endregion Fields and Controls

        #region Xml Node Attribute Names
        /// <summary>
        /// Regex template 
        /// </summary>
        private string m_Tag_Name = "Template";
        /// <summary>
        /// Name attribute
        /// </summary>
        private string m_Attribute_Name = "Name";
        /// <summary>
        /// DisplayName attribute
        /// </summary>
        private string m_Attribute_DisplayName = "DisplayName";
        /// <summary>
        /// MetaChar attribute
        /// </summary>
        private string m_Attribute_Metacharacter = "Metacharacter";
        #endregion Xml Node Attribute Names

        #region Xml File Paths
        /// <summary>
        /// file name containing regular expression templates
        /// </summary>
        private string m_XMLFileName = "AdvanceSearch.xml";
        /// <summary>
        /// complete file path of the regular expressions file
        /// </summary>
        private string m_AdvanceSearchXMlPath = null;
        #endregion

        #region variables for search field
        /// <summary>
        /// Element and attribute names used by GetSearchFieldsFromXmlFile. An Index element becomes
        /// a SearchField only when it carries all three of Name, Display_name and Type. XML
        /// attribute lookups by name are case-sensitive, so the spelling and case here must match
        /// the file exactly.
        /// </summary>
        private string m_SearchField_Mail_TagName = "Index";
        private string m_SearchField_Contact_TagName = "ContactField";
        private string m_SearchField_Attribute_Name = "Name";
        private string m_SearchField_Attribute_DisplayName = "Display_name";
        private string m_SearchField_Attribute_Type = "Type";
        /// <summary>
        /// file name containing search field names
        /// </summary>
        private string m_SearchField_XMLFileName = "IndexAttribute.xml";
        /// <summary>
        /// complete file path of the search fields xml
        /// </summary>
        private string m_SearchField_XMLPath = null;
        /// <summary>
        /// color of the textbox in default state i.e. when control is inactive
        /// </summary>
        private Color m_DefaultTextBoxForeColor = Color.LightGray;
        #endregion variables for search field


        internal bool m_ShowCalendarFields;
        internal bool m_ShowContactFields;
        internal bool m_ShowAttachmentFields;
        #endregion Private Member Variables

        #region Internal Member Variables

        /// <summary>
        /// <para>
        /// collection of regex template dynamic filter details objects collected from AdvanceSearch userControl.
        /// </para>
        /// used for loading previous filters
        /// </summary>
        internal ArrayList m_DynamicFilterDetails = null;

        /// <summary>
        /// collection of SearchField object holding list of concatenated indexes in mail database
        /// </summary>
        internal List<SearchField> m_SearchFields = null;

        /// <summary>
        /// collection of search fields which used regular expressions
        /// </summary>
        private List<string> m_RegexColNames = null;

        /// <summary>
        /// Regular expression templates
        /// </summary>
        private Dictionary<string, RegExpTemplate> m_RegExpTemplates = null;

        /// <summary>
        /// define if combobox selectedindex has been changed by user or by programatically
        /// </summary>
        private bool m_ProgramaticallyItemSelected = false;

        #endregion Internal Member Variables

        #region Constructors
        /// <summary>
        /// Keeps the user control for all later name lookups and loads both lists once. Every row
        /// created afterwards is filled from these same in-memory lists, so edits to the XML files
        /// only show in a new presenter.
        /// </summary>
        public AdvanceSearchPresenter(SelriVel.Tools.SearchUI.UserControls.AdvanceSearch p_AdvanceSearch)
        {
            try
            {
                m_AdvanceSearchUserControl = p_AdvanceSearch;
                #region set path
                // The templates are expected under an "XML" folder in the program's folder; the
                // fields file is the one the host sets. If a file is missing or cannot be read, the
                // error is logged and the control starts with empty field and template lists, not
                // with an exception.
                m_AdvanceSearchXMlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", m_XMLFileName);
                m_SearchField_XMLPath = MessageClass.m_FiltersXMLFileName;
                #endregion set path

                #region get items
                // Each loader catches its own errors and returns an empty collection rather than
                // null. The template load therefore still runs when the fields file fails, and
                // m_SearchFields is never left null by a failed read.
                m_SearchFields = GetSearchFieldsFromXmlFile(m_SearchField_XMLPath);
                m_RegExpTemplates = GetRegExpTemplatesFromXMlFile(m_AdvanceSearchXMlPath);
                #endregion get items
            }
            catch (Exception exc)
            {
                // Errors are logged as two entries, the message and then the stack trace, and then
                // swallowed. Most methods below follow this pattern and return whatever value they
                // had built when the exception hit.
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AdvanceSearchPresenter:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AdvanceSearchPresenter:: StackTrace:'" + exc.StackTrace + "'");
            }
        }
        #endregion Constructors

        #region Methods

        #region Public

        /// <summary>
        /// Appends one row after any rows already present; it does not clear the panel, so two
        /// calls give two rows. In an empty panel the new row is number 1, which
        /// CreateFilterControls builds without a working delete button.
        /// </summary>
        internal void AddDefaultFilters()
        {
            try
            {
                CreateAndAddFilterControls();
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddDefaultFilters:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddDefaultFilters:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        /// <summary>
        /// Walks row numbers 1 through the suffix of the last row panel and reads the field,
        /// template, text and conjunction of each row still present. Returns null when the panel is
        /// empty, because Id is then 0 and no object is created. An exception after the object
        /// exists returns it with the rows read so far.
        /// </summary>
        internal SearchUserControl.SearchDetails GetSearchDetailsObject()
        {
            string functionName = "GetSearchDetailsObject";
            SearchUserControl.SearchDetails objSearchDetails = null;
            SearchUserControl.FieldDetails objFieldDetails = null;
            try
            {
                // Id is the number of the last panel, not a count of rows. Example: rows 1, 2 and
                // 3 with row 2 deleted leave two panels, the last named pnl_CriteriaPanel_3, so Id
                // is 3. The loop visits 1, 2 and 3, and the null check skips 2.
                int Id = GetLastUsedControlIDFromFlowLayout(m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
                if (Id > 0)
                {
                    //create an object for returning structured filter details to parent
                    objSearchDetails = new SearchUserControl.SearchDetails();
                    objSearchDetails.objDictFilterDetails = new Dictionary<string, SearchUserControl.FieldDetails>();

                    for (int i = 1; i <= Id; i++)
                    {
                        //get the search field control and value
                        Control control_SearchFields = RetrieveControl("comboBox_SearchFields_" + i.ToString(), true);
                        if (control_SearchFields == null)
                        {
                            continue;
                        }
                        object fieldName = RetrieveControlValue(control_SearchFields);
                        //get the regex template
                        Control control_RegExpTemplates = RetrieveControl("comboBox_RegExpTemplates_" + i.ToString(), true);
                        object val_RegExpTemplates = RetrieveControlValue(control_RegExpTemplates);
                        //get search string field and value
                        Control control_Txt_Val = RetrieveControl("txt_Val_" + i.ToString(), true);
                        object val_Txt_Val = RetrieveControlValue(control_Txt_Val);
                        //get the conjunction control and value
                        Control control_Conjunction = RetrieveControl("comboBox_Conjunction_" + i.ToString(), true);
                        object val_Conjunction = RetrieveControlValue(control_Conjunction);

                        //fill the object with customized filter details
                        objFieldDetails = new SearchUserControl.FieldDetails();
                        objFieldDetails.Category = null;
                        objFieldDetails.SubCategory = null;
                        // fieldName and val_RegExpTemplates are the selected ComboBoxItem objects.
                        // FieldName, RegexTemplate and the dictionary key therefore take whatever
                        // ComboBoxItem.ToString returns, while GetConjunctionObj reads ItemName. A
                        // row with no field or template selected throws on ToString; the catch
                        // then ends the walk and returns the rows read so far.
                        objFieldDetails.FieldName = fieldName.ToString();
                        objFieldDetails.RegexTemplate = val_RegExpTemplates.ToString();
                        // Convert.ToString turns a null text value into an empty string, so
                        // SearchString is never null here.
                        objFieldDetails.SearchString = Convert.ToString(val_Txt_Val);
                        // A null selection casts to a null ComboBoxItem, which GetConjunctionObj
                        // maps to NONE.
                        objFieldDetails.objConjunction = GetConjunctionObj((ComboBoxItem)val_Conjunction);

                        // Rows are keyed by field name; Search_Field_SelectedIndexChanged keeps two
                        // rows from using the same field.
                        if (!objSearchDetails.objDictFilterDetails.ContainsKey((fieldName).ToString()))
                        {
                            objSearchDetails.objDictFilterDetails.Add(fieldName.ToString(), objFieldDetails);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + functionName + ":: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + functionName + ":: StackTrace:'" + exc.StackTrace + "'");
            }
            finally
            {
                objFieldDetails = null;
            }
            return objSearchDetails;
        }

        /// <summary>
        /// Compares the item's ItemName with the enum member names, ignoring case, so "and" and
        /// "AND" both give Conjunction.AND. A null item, or a name that matches none of NONE, AND
        /// and OR, leaves the default NONE. FillComboBoxWithConunctions adds no NONE item, so NONE
        /// in practice means no selection or an unknown name.
        /// </summary>
        private SearchUserControl.Conjunction GetConjunctionObj(ComboBoxItem item)
        {
            string functionName = "GetConjunctionObj";
            SearchUserControl.Conjunction res = SearchUserControl.Conjunction.NONE;
            try
            {
                if (item != null)
                {
                    if (SearchUserControl.Conjunction.NONE.ToString().ToLower() == Convert.ToString(item.ItemName).ToLower())
                    {
                        res = SearchUserControl.Conjunction.NONE;
                    }
                    else if (SearchUserControl.Conjunction.AND.ToString().ToLower() == Convert.ToString(item.ItemName).ToLower())
                    {
                        res = SearchUserControl.Conjunction.AND;
                    }
                    else if (SearchUserControl.Conjunction.OR.ToString().ToLower() == Convert.ToString(item.ItemName).ToLower())
                    {
                        res = SearchUserControl.Conjunction.OR;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + functionName + ":: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + functionName + ":: StackTrace:'" + exc.StackTrace + "'");
            }
            return res;
        }
        /// <summary>
        /// Loads the filters which were used in earlier instances of Advance Search usercontrol
        /// </summary>
        /// <param name="QueryBuilders">collection of DynamicFilterDetails objects containing filter details</param>
        internal void LoadGivenFilters(ArrayList QueryBuilders)
        {
            try
            {
                // A null or empty list leaves the rows on screen unchanged. Otherwise every row is
                // removed first, so the panel is empty and each row created below gets the suffix
                // FilterCount expects: 1, then 2, and so on.
                if (QueryBuilders != null && QueryBuilders.Count > 0)
                {
                    int FilterCount = 1;
                    RemoveAllFilters();
                    // Every element must be a DynamicFilterDetails. Any other type throws
                    // InvalidCastException, which is logged, and the rows built before it stay on
                    // screen.
                    foreach (SelriVel.Tools.SearchUI.UserControls.AdvanceSearch.DynamicFilterDetails tmpDynamicFilterDetails in QueryBuilders)
                    {
                        // Unlike CreateAndAddFilterControls, this does not call
                        // SetDefaultValuesToControls afterwards. The saved field name is applied
                        // straight away by SetValueToControl below.
                        CreateFilterControlsAndToFlowLayout();
                        Control control_SearchFields = RetrieveControl("comboBox_SearchFields_" + FilterCount.ToString(), true);
                        // SetValueToControl selects the item whose ItemName equals the saved text
                        // exactly. When no item matches, the combo keeps the first item that
                        // SetDefaultPropertiesToComboBox selected.
                        SetValueToControl(control_SearchFields, tmpDynamicFilterDetails.FieldName);

                        Control control_RegExpTemplates = RetrieveControl("comboBox_RegExpTemplates_" + FilterCount.ToString(), true);
                        SetValueToControl(control_RegExpTemplates, tmpDynamicFilterDetails.RegexTemplate);

                        Control control_Txt_Val = RetrieveControl("txt_Val_" + FilterCount.ToString(), true);
                        // Besides setting the text, SetValueToControl switches the box to regular
                        // black, so restored text does not look like an empty gray box.
                        SetValueToControl(control_Txt_Val, tmpDynamicFilterDetails.Text);

                        Control control_Conjunction = RetrieveControl("comboBox_Conjunction_" + FilterCount.ToString(), true);
                        // DynamicFilterDetails.Conjunction holds the "0" or "1" that
                        // GetFilterDetailsForControlID produced, so it is turned back into the
                        // "AND" or "OR" ItemName before the combo can be matched.
                        string conjunction = GetConjunctionStringFromNumericValue(tmpDynamicFilterDetails.Conjunction);
                        SetValueToControl(control_Conjunction, conjunction);

                        FilterCount = FilterCount + 1;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->LoadGivenFilters:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->LoadGivenFilters:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        /// <summary>
        /// Reverses GetNumericConjunction: "0" gives "AND", while "1", null and any other value
        /// give "OR". The returned text must equal a ComboBoxItem.ItemName filled by
        /// FillComboBoxWithConunctions, otherwise SetValueToControl selects nothing.
        /// </summary>
        private string GetConjunctionStringFromNumericValue(string numericVal)
        {
            string conjunction = null;
            try
            {
                switch (numericVal)
                {
                    case "0":
                        conjunction = "AND";
                        break;
                    case "1":
                        conjunction = "OR";
                        break;
                    default:
                        conjunction = "OR";
                        break;
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetConjunctionStringFromNumericValue:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetConjunctionStringFromNumericValue:: StackTrace:'" + exc.StackTrace + "'");
            }
            return conjunction;
        }

        /// <summary>
        /// Handles a ComboBox whose items are all ComboBoxItem, and a TextBox; any other control is
        /// left as it is. When called from a worker thread it runs itself again on the control's UI
        /// thread through Invoke with the same two arguments.
        /// </summary>
        private void SetValueToControl(Control control, object Value)
        {
            try
            {
                if (control != null)
                {
                    if (control.InvokeRequired)
                    {
                        control.Invoke(new SetValueToControlDelegate(SetValueToControl), new Object[] { control, Value });
                    }
                    else
                    {
                        // The switch compares the exact runtime type name, so a class derived from
                        // ComboBox or TextBox matches no case and nothing is set.
                        switch (control.GetType().Name)
                        {
                            case "ComboBox":
                                ComboBox comboBox = (ComboBox)control;
                                if (comboBox.Items != null && comboBox.Items.Count > 0)
                                {
                                    for (int indxComboBoxItem = 0; indxComboBoxItem < comboBox.Items.Count; indxComboBoxItem++)
                                    {
                                        // The comparison is on ItemName and is case-sensitive,
                                        // unlike GetConjunctionObj. Only the first matching item
                                        // is selected.
                                        if (((ComboBoxItem)comboBox.Items[indxComboBoxItem]).ItemName == Convert.ToString(Value))
                                        {
                                            // The flag is raised around the selection so
                                            // comboBox_SearchFields_SelectedIndexChanged treats
                                            // the change as programmatic and shows no field-in-use
                                            // alert. It is lowered right after so later user picks
                                            // still prompt.
                                            m_ProgramaticallyItemSelected = true;
                                            comboBox.SelectedItem = comboBox.Items[indxComboBoxItem];
                                            m_ProgramaticallyItemSelected = false;
                                            break;
                                        }
                                    }
                                }
                                break;
                            case "TextBox":
                                TextBox txtBox = (TextBox)control;
                                txtBox.Text = Convert.ToString(Value);
                                // A restored value gets a fresh regular font from the user control
                                // and black text, the same look txtValue_KeyPress gives typed
                                // text.
                                txtBox.Font = new Font(m_AdvanceSearchUserControl.Font, FontStyle.Regular);
                                txtBox.ForeColor = Color.Black;
                                break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetValueToControl:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetValueToControl:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Creates one row, then applies the default field choice. The ID is read back from the
        /// panel after the row has been added, so it is the new row's number. Example: with rows 1
        /// and 3 present the new row is 4, and SetDefaultValuesToControls receives "4".
        /// </summary>
        internal void CreateAndAddFilterControls()
        {
            Control[] controlsToBeAdded = null;
            try
            {
                CreateFilterControlsAndToFlowLayout();
                int Id = GetLastUsedControlIDFromFlowLayout(m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
                SetDefaultValuesToControls(Id.ToString());
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CreateAndAddFilterControls:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CreateAndAddFilterControls:: StackTrace:'" + exc.StackTrace + "'");
            }
            finally
            {
                controlsToBeAdded = null;
            }
        }

        /// <summary>
        /// Has no catch of its own, so an exception reaches the caller; both callers,
        /// CreateAndAddFilterControls and LoadGivenFilters, catch and log it. When
        /// CreateFilterControls fails it returns null, and AddControlsToFlowLayout then adds
        /// nothing.
        /// </summary>
        private void CreateFilterControlsAndToFlowLayout()
        {
            Control[] controlsToBeAdded = null;
            controlsToBeAdded = CreateFilterControls();
            AddControlsToFlowLayout(ref m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch, controlsToBeAdded);
        }
        /// <summary>
        /// Set the default values such as search fields etc to new controls at time of adding new control
        /// </summary>
        /// <param name="controlID"></param>
        private void SetDefaultValuesToControls(string controlID)
        {
            try
            {
                Control control_SearchFields = RetrieveControl("comboBox_SearchFields_" + controlID, true);
                // Passing false moves the new row off a field another row already uses without
                // showing the alert.
                Search_Field_SelectedIndexChanged(control_SearchFields, false);
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetDefaultValuesToControls:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetDefaultValuesToControls:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        /// <summary>
        /// Builds one row: a FlowLayoutPanel named pnl_CriteriaPanel_N holding, left to right, the
        /// field combo, the template combo, the value text box, the conjunction combo, the delete
        /// picture box and the add picture box. Every child name ends in _N, which RetrieveControl,
        /// GetControlID and pictDelete_Click rely on. Returns null if building fails.
        /// </summary>
        private Control[] CreateFilterControls()
        {
            Control[] controls = null;
            int controlID = 0;
            try
            {
                controlID = GetLastUsedControlIDFromFlowLayout(m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
                // The new number is one more than the suffix of the last panel. An empty panel
                // gives 1, and a last panel pnl_CriteriaPanel_3 gives 4. Deleting the last row
                // lets its number be used again; deleting a middle row leaves a gap that the
                // 1..last loops skip.
                controlID++;

                ComboBox cboBx_SearchFields = new ComboBox();
                cboBx_SearchFields.Name = "comboBox_SearchFields_" + controlID.ToString();
                // The handler is attached before the combo is filled and given its first item. If
                // SetDefaultPropertiesToComboBox raises SelectedIndexChanged, it reaches the
                // handler with m_ProgramaticallyItemSelected set, so no alert is shown.
                cboBx_SearchFields.SelectedIndexChanged += new EventHandler(comboBox_SearchFields_SelectedIndexChanged);
                FillComboBoxWithSearchFields(ref cboBx_SearchFields, m_SearchFields);
                SetDefaultPropertiesToComboBox(ref cboBx_SearchFields);

                ComboBox cboBx_RegExpTemplates = new ComboBox();
                cboBx_RegExpTemplates.Name = "comboBox_RegExpTemplates_" + controlID.ToString();

                cboBx_RegExpTemplates.SelectedIndexChanged += new EventHandler(comboBox_RegexTemplates_SelectedIndexChanged);
                FillComboBoxWithRegExpTemplates(ref cboBx_RegExpTemplates, m_RegExpTemplates);
                SetDefaultPropertiesToComboBox(ref cboBx_RegExpTemplates);

                TextBox txtBox = new TextBox();
                txtBox.Click += new EventHandler(txtValue_Click);
                txtBox.LostFocus += new EventHandler(txtValue_LostFocus);
                txtBox.KeyPress += new KeyPressEventHandler(txtValue_KeyPress);
                txtBox.Name = "txt_Val_" + controlID.ToString();
                // The box starts empty with the light-gray fore colour held in
                // m_DefaultTextBoxForeColor. Validate rejects empty text, and txtValue_KeyPress
                // turns the colour black at the first key.
                txtBox.Text = "";
                txtBox.Width = 79;
                txtBox.Font = m_AdvanceSearchUserControl.Font;
                txtBox.ForeColor = this.m_DefaultTextBoxForeColor;
                ComboBox cboBx_Conjunction = new ComboBox();
                cboBx_Conjunction.Name = "comboBox_Conjunction_" + controlID.ToString();
                FillComboBoxWithConunctions(ref cboBx_Conjunction);
                SetDefaultPropertiesToComboBox(ref cboBx_Conjunction);
                cboBx_Conjunction.Width = 79;
                PictureBox pictDelete = new PictureBox();
                pictDelete.MouseHover += new EventHandler(pictDelete_MouseHover);
                pictDelete.MouseLeave += new EventHandler(pictDelete_MouseLeave);
                pictDelete.Click += new EventHandler(pictDelete_Click);
                pictDelete.Image = (Image)SelriVel.Tools.SearchUI.Properties.Resources.DELETE;
                pictDelete.Name = "pict_DeleteCriteria_" + controlID.ToString();
                pictDelete.Width = 20;
                pictDelete.Height = 20;

                // The row gets number 1 only when GetLastUsedControlIDFromFlowLayout returned 0,
                // as for an empty panel. That row keeps its picture box for spacing but loses the
                // image and all three handlers, so it can never be deleted. Removing with a new
                // delegate instance works because delegates compare by target and method.
                if (controlID.ToString() == "1")
                {
                    pictDelete.Image = null;
                    pictDelete.Click -= new EventHandler(pictDelete_Click);
                    pictDelete.MouseHover -= new EventHandler(pictDelete_MouseHover);
                    pictDelete.MouseLeave -= new EventHandler(pictDelete_MouseLeave);
                }

                PictureBox pictAddCriteria = new PictureBox();
                pictAddCriteria.MouseHover += new EventHandler(pictAddCriteria_MouseHover);
                pictAddCriteria.MouseLeave += new EventHandler(pictAddCriteria_MouseLeave);
                pictAddCriteria.Click += new EventHandler(pictAddCriteria_Click);
                pictAddCriteria.Image = (Image)SelriVel.Tools.SearchUI.Properties.Resources.Add_Green;
                pictAddCriteria.Name = "pict_AddCriteria_" + controlID.ToString();
                pictAddCriteria.Width = 20;
                pictAddCriteria.Height = 20;
                Panel pnl = new FlowLayoutPanel();
                pnl.Name = "pnl_CriteriaPanel_" + controlID.ToString();
                pnl.AutoSize = false;
                pnl.Height = 35;
                // Width is the sum of the children plus 40. SetDefaultPropertiesToComboBox sets
                // each combo to 79 wide, so three combos, the 79-wide text box and two 20-wide
                // picture boxes give 316 + 40 + 40 = 396.
                pnl.Width = cboBx_SearchFields.Width + cboBx_RegExpTemplates.Width + txtBox.Width + cboBx_Conjunction.Width + pictDelete.Width + pictAddCriteria.Width + 40;

                pnl.Controls.Add(cboBx_SearchFields);
                pnl.Controls.Add(cboBx_RegExpTemplates);
                pnl.Controls.Add(txtBox);
                pnl.Controls.Add(cboBx_Conjunction);
                pnl.Controls.Add(pictDelete);
                pnl.Controls.Add(pictAddCriteria);
                // Returned as an array because AddControlsToFlowLayout takes an array; it always
                // holds just the one row panel.
                controls = new Control[] { pnl };
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CreateFilterControls:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CreateFilterControls:: StackTrace:'" + exc.StackTrace + "'");
            }
            return controls;
        }

        /// <summary>
        /// The hover and leave handlers of the delete and add buttons only change the button's
        /// background and tooltip; they never touch the row or the query.
        /// </summary>
        private void pictDelete_MouseLeave(object sender, EventArgs e)
        {
            UnHighlightDeletePictBox(sender);
        }

        private void pictDelete_MouseHover(object sender, EventArgs e)
        {
            HighlightDeletePictBox(sender);
        }

        private void HighlightDeletePictBox(Object sender)
        {
            try
            {
                PictureBox pictBox = (PictureBox)sender;
                #region using highlighting color
                // The tooltip text is looked up from resources on every hover, so a language
                // change shows on the next hover without rebuilding the row. A sender that is not
                // a PictureBox fails the cast, and the failure is logged.
                pictBox.BackColor = this.m_ButtonHighlightColor;
                m_AdvanceSearchUserControl.toolTip1.SetToolTip(pictBox, ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_DELETEFILTER"));
                #endregion
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->HighlightDeletePictBox:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->HighlightDeletePictBox:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        private void UnHighlightDeletePictBox(Object sender)
        {
            try
            {
                PictureBox pictBox = (PictureBox)sender;
                #region using highlighting color
                // Transparent lets the row panel's background show through again after the
                // highlight.
                pictBox.BackColor = Color.Transparent;
                #endregion
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->UnHighlightDeletePictBox:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->UnHighlightDeletePictBox:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        private void pictAddCriteria_MouseLeave(object sender, EventArgs e)
        {
            UnHighlightAddCriteriaPictBox(sender);
        }

        private void pictAddCriteria_MouseHover(object sender, EventArgs e)
        {
            HighlightAddCriteriaPictBox(sender);
        }

        private void HighlightAddCriteriaPictBox(Object Sender)
        {
            try
            {
                PictureBox pictBox = (PictureBox)Sender;
                #region using highlighting color
                // Uses the same m_ButtonHighlightColor as the delete button, with its own resource
                // key for the tooltip text.
                pictBox.BackColor = this.m_ButtonHighlightColor;
                m_AdvanceSearchUserControl.toolTip1.SetToolTip(pictBox, ResourceFetcher.GetString("ADVANCE_SEARCHUSERCONTROL_ADD_FILTER"));
                #endregion
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->HighlightAddCriteriaPictBox:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->HighlightAddCriteriaPictBox:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        private void UnHighlightAddCriteriaPictBox(Object Sender)
        {
            try
            {
                PictureBox pictBox = (PictureBox)Sender;
                #region using highlighting color
                pictBox.BackColor = Color.Transparent;
                #endregion
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->UnHighlightAddCriteriaPictBox:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->UnHighlightAddCriteriaPictBox:: StackTrace:'" + exc.StackTrace + "'");
            }
        }
        #endregion Private        

        /// <summary>
        /// processes control at every serachfield control and generates query builder class used in more than 
        /// one messaging item e.g. IndexHandler class
        /// </summary>
        /// <param name="RegexFieldNames">out collection of field names using regular expressions</param>
        /// <returns>collection of QueryBuilderClass type objects</returns>
        internal ArrayList GenerateQueryBuilderClass(out List<string> RegexFieldNames)
        {
            // Entry point for building the query from any thread. On a worker thread it runs
            // itself again on the panel's UI thread. Otherwise it calls GetQueryBuilderObject,
            // which also fills RegexFieldNames and m_RegexColNames.
            ArrayList queryCollection = null;
            RegexFieldNames = null;
            try
            {
                queryCollection = new ArrayList();
                if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.InvokeRequired)
                {
                    object[] args = new object[] { RegexFieldNames };
                    // The out list comes back through the argument array, because DynamicInvoke
                    // writes out-parameter values back into the array it was given.
                    queryCollection = (ArrayList)m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Invoke(new QueryBuilderClassDelegate(GenerateQueryBuilderClass), args);
                    RegexFieldNames = (List<string>)args[0];
                }
                else
                {
                    queryCollection = GetQueryBuilderObject(out RegexFieldNames);
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GenerateQueryBuilderClass:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GenerateQueryBuilderClass:: StackTrace:'" + exc.StackTrace + "'");
            }
            return queryCollection;
        }

        /// <summary>
        /// Adds one text filter per usable row to a single QueryBuilderClass; a Contains row with
        /// several words adds one filter per word. The builder is wrapped in a one-element list
        /// that is returned. Rows using any template other than Contains add their mapped index
        /// name to RegexFieldNames. Returns an empty list when there are no rows.
        /// </summary>
        private ArrayList GetQueryBuilderObject(out List<string> RegexFieldNames)
        {
            ArrayList androList = new ArrayList();
            ArrayList orQueryList = new ArrayList();
            ArrayList mergedList = new ArrayList();
            int con = -1;
            object val = null;
            QueryBuilderClass orAndQueryBuilderObj = new QueryBuilderClass();
            bool isCheckRegex = false;
            QueryBuilderClass orQueryBuilderObj = new QueryBuilderClass();
            List<string> FieldNames = new List<string>();
            List<string> tmpRegexFieldNames = new List<string>();
            RegexFieldNames = null;
            m_RegexColNames = null;
            try
            {
                RegexFieldNames = new List<string>();
                // Row numbers may have gaps after deletions. Missing rows return a null
                // conjunction combo and are skipped.
                int EndControlID = GetLastUsedControlIDFromFlowLayout(m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
                if (EndControlID > 0)
                {
                    for (int control_ID = 1; control_ID <= EndControlID; control_ID++)
                    {
                        Control conjuntion = RetrieveControl("comboBox_Conjunction_" + control_ID.ToString(), true);
                        if (conjuntion != null)
                        {
                            // A row whose conjunction combo has no selection is skipped entirely
                            // and adds no filter, even if its text is filled in.
                            val = RetrieveControlValue(conjuntion);
                            if (val == null)
                            {
                                continue;
                            }
                            // Example: rows 1, 2 and 3 set to AND, OR and AND give 0, 1 and 1,
                            // because the last row is forced to 1 below.
                            con = GetNumericConjunction(((ComboBoxItem)val).ItemName);
                            // The last row has nothing after it to join with, so its conjunction
                            // is forced to 1 (OR) whatever the user picked in its combo box.
                            if (control_ID == EndControlID)
                            {
                                con = 1;
                            }

                            Control control_Filters = RetrieveControl("comboBox_SearchFields_" + control_ID.ToString(), true);
                            var filters = RetrieveControlValue(control_Filters);

                            // The same builder is passed by reference for every row, so filters
                            // accumulate in row order.
                            AddFilterDetailsToQueryBuilderForControlID(control_ID, con, ref orAndQueryBuilderObj, ref FieldNames, ref RegexFieldNames);
                        }
                    }
                    //merge lists
                    androList.Add(orAndQueryBuilderObj);
                    // The OR list passed here is empty, so MergeResults hands back androList
                    // itself, holding only the one builder.
                    mergedList = MergeResults(androList, orQueryList);
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetQueryBuilderObject:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetQueryBuilderObject:: StackTrace:'" + exc.StackTrace + "'");
            }
            finally
            {
                // Runs even after an exception, so GetRegexFieldNames always returns the names
                // gathered by the latest build, however far it got.
                m_RegexColNames = RegexFieldNames;
                FieldNames = null;
            }
            return mergedList;
        }

        /// <summary>
        /// Returns the same list object the last build produced, or the one given to
        /// SetRegexColNames. It is null before either has run.
        /// </summary>
        internal List<string> GetRegexFieldNames()
        {
            return m_RegexColNames;
        }

        /// <summary>
        /// Replaces the list GetRegexFieldNames returns; the next GetQueryBuilderObject call
        /// overwrites it.
        /// </summary>
        internal void SetRegexColNames(List<string> RegexColNames)
        {
            m_RegexColNames = RegexColNames;
        }

        /// <summary>
        /// When ANDQueries has entries, the OR entries are appended to it in place and the same
        /// ANDQueries object is returned, so the caller's list changes. When ANDQueries is null or
        /// empty and ORQueries has items, a shallow copy of ORQueries is returned. Example: AND
        /// [a], OR [b, c] gives [a, b, c].
        /// </summary>
        private ArrayList MergeResults(ArrayList ANDQueries, ArrayList ORQueries)
        {
            ArrayList mergedResult = null;
            try
            {
                if (ANDQueries == null || ANDQueries.Count == 0)
                {
                    if (ORQueries != null || ORQueries.Count > 0)
                    {
                        mergedResult = (ArrayList)ORQueries.Clone();
                    }
                }
                else
                {
                    if (ORQueries != null && ORQueries.Count > 0)
                    {
                        for (int indx = 0; indx < ORQueries.Count; indx++)
                        {
                            ANDQueries.Add(ORQueries[indx]);
                        }
                        mergedResult = ANDQueries;
                    }
                    else
                    {
                        mergedResult = ANDQueries;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->MergeResults:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->MergeResults:: StackTrace:'" + exc.StackTrace + "'");
            }
            return mergedResult;
        }

        /// <summary>
        /// Turns one row into filters on objQueryBuilder, maps the field to an index name through
        /// GetProperFieldNameEvent, and saves the row's details through SaveFilterDetails. Any
        /// exception is logged and the row adds nothing further, though filters already added for
        /// earlier words stay.
        /// </summary>
        private void AddFilterDetailsToQueryBuilderForControlID(int controlID, int conjunction, ref QueryBuilderClass objQueryBuilder, ref List<string> FieldNames, ref List<string> RegexFieldNames)
        {
            string tmpFieldName = null;
            string tmpTextValue = null;
            string tmpTextRegexTemplate = null;
            string tmpTextConjuction = null;

            string strRegExp = null;
            SelriVel.Tools.SearchUI.UserControls.AdvanceSearch.DynamicFilterDetails tmpObj_DynFilterDetails = null;
            string Val = null;

            bool isCheckRegex = false;
            try
            {
                //validate field, string-val and get field info
                GetFilterDetailsForControlID(controlID, out tmpFieldName, out tmpTextValue, out tmpTextRegexTemplate, out tmpTextConjuction);
                // Val keeps the user's text, only trimmed, as the filter's display value, while
                // tmpTextValue is reshaped below for matching.
                Val = tmpTextValue;
                if (!string.IsNullOrEmpty(Val))
                {
                    Val = Val.Trim();
                }

                // For null or empty text this returns null. On the Contains path the space check
                // below then throws, so the row adds no filter. On the other templates the regex
                // comes back null.
                tmpTextValue = GetProperSearchStringForRegex(tmpTextValue, tmpTextRegexTemplate);
                // Every template name other than the exact string "Contains" counts as a regex
                // match, including a null name.
                if (tmpTextRegexTemplate != "Contains")
                {
                    isCheckRegex = true;
                    // Drops every character that is not a letter, digit or whitespace. Example:
                    // StartsWith with " Re: Hi " becomes "Re:Hi" after space removal, then "ReHi",
                    // and GenerateRegularExpression makes "^rehi".
                    tmpTextValue = RemoveSpecialCharacters(tmpTextValue, false);
                    strRegExp = GetRegularExpressionFromVal(tmpTextRegexTemplate, tmpTextValue);
                }
                else
                {
                    // Contains text only has the fixed set of characters in
                    // RemoveSpecialCharacters_SpecifiedByLucene replaced by spaces. Example: "C++
                    // (dev)" becomes "C   dev ", which the split below turns into the words "C"
                    // and "dev".
                    tmpTextValue = RemoveSpecialCharacters_SpecifiedByLucene(tmpTextValue);
                }

                //get the indexname through the mappings from database
                object mailDbIndexName = null;

                // With no subscriber, mailDbIndexName stays null, and Convert.ToString turns it
                // into an empty index name for both the filter and RegexFieldNames.
                if (GetProperFieldNameEvent != null)
                {
                    mailDbIndexName = GetProperFieldNameEvent(tmpFieldName, tmpTextRegexTemplate);
                }

                if (isCheckRegex)
                {
                    // Names are deduplicated, so two rows mapping to the same index add one entry.
                    if (!RegexFieldNames.Contains(Convert.ToString(mailDbIndexName)))
                    {
                        RegexFieldNames.Add(Convert.ToString(mailDbIndexName));
                    }
                }
                if (tmpTextRegexTemplate == "Contains")
                {
                    if (tmpTextValue.Contains(" "))
                    {
                        // Each word becomes its own filter with the row's conjunction and the
                        // whole trimmed Val as display value. The details object is the same for
                        // every word, so one entry is saved per row.
                        string[] tmpTexts = tmpTextValue.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                        for (int indxStringArray = 0; indxStringArray < tmpTexts.Length; indxStringArray++)
                        {
                            strRegExp = GetRegularExpressionFromVal(tmpTextRegexTemplate, tmpTexts[indxStringArray]);

                            objQueryBuilder.AddTextFilterToFiltersList(Convert.ToString(mailDbIndexName), strRegExp, Val, conjunction.ToString(), MessagingItemType.MAIL, FilterType.None);
                            tmpObj_DynFilterDetails = GetDynamicFilterDetailsObj(tmpFieldName, Val, tmpTextRegexTemplate, tmpTextConjuction);
                        }
                    }
                    else
                    {
                        strRegExp = GetRegularExpressionFromVal(tmpTextRegexTemplate, tmpTextValue);

                        objQueryBuilder.AddTextFilterToFiltersList(Convert.ToString(mailDbIndexName), strRegExp, Val, conjunction.ToString(), MessagingItemType.MAIL, FilterType.None);
                        tmpObj_DynFilterDetails = GetDynamicFilterDetailsObj(tmpFieldName, Val, tmpTextRegexTemplate, tmpTextConjuction);
                    }
                }
                else
                {
                    string OrgVal = Val;
                    // The filter gets Val with every non-letter, non-digit character
                    // backslash-escaped. Example: "Re: Hi" is sent as "Re\:\ Hi", while OrgVal
                    // "Re: Hi" is saved, so LoadGivenFilters shows the user's own text.
                    Val = EscapeSpecialCharacters(Val);

                    objQueryBuilder.AddTextFilterToFiltersList(Convert.ToString(mailDbIndexName), strRegExp, Val, conjunction.ToString(), MessagingItemType.MAIL, FilterType.None);
                    tmpObj_DynFilterDetails = GetDynamicFilterDetailsObj(tmpFieldName, OrgVal, tmpTextRegexTemplate, tmpTextConjuction);
                }

                if (!FieldNames.Contains(tmpFieldName))
                {
                    FieldNames.Add(tmpFieldName);
                }
                // The details keep the row's own conjunction from the combo, while the filter
                // above used the conjunction argument, which GetQueryBuilderObject forces to 1 on
                // the last row.
                SaveFilterDetails(tmpObj_DynFilterDetails);


            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddFilterDetailsToQueryBuilderForControlID:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddFilterDetailsToQueryBuilderForControlID:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        /// <summary>
        /// Conjunction arrives as the "0" or "1" string from GetFilterDetailsForControlID, and the
        /// item type is always MAIL.
        /// </summary>
        private SelriVel.Tools.SearchUI.UserControls.AdvanceSearch.DynamicFilterDetails GetDynamicFilterDetailsObj(string FieldName, string Text, string RegexTemplate, string Conjunction)
        {
            SelriVel.Tools.SearchUI.UserControls.AdvanceSearch.DynamicFilterDetails obj = new SelriVel.Tools.SearchUI.UserControls.AdvanceSearch.DynamicFilterDetails();
            obj.Conjunction = Conjunction;
            obj.FieldName = FieldName;
            obj.objMessagingItemType = MessagingItemType.MAIL;
            obj.RegexTemplate = RegexTemplate;
            obj.Text = Text;

            // With no subscriber, FolderFilters keeps whatever DynamicFilterDetails sets by
            // default. CheckIfDynamicFilterDetailsAlreadyAdded reads its Count.
            if (GetSelectedFolderIdsEvent != null)
            {
                obj.FolderFilters = GetSelectedFolderIdsEvent();
            }

            
            return obj;
        }
        /// <summary>
        /// Stores the given filter details unless an identical filter was already stored
        /// </summary>
        /// <param name="p_DynamicFilterDetails">filter details to store</param>
        internal void SaveFilterDetails(SelriVel.Tools.SearchUI.UserControls.AdvanceSearch.DynamicFilterDetails p_DynamicFilterDetails)
        {
            try
            {
                // The list is created on first use and lives as long as the presenter. It is not
                // cleared between builds, so it collects every distinct filter from every search.
                if (m_DynamicFilterDetails == null)
                {
                    m_DynamicFilterDetails = new ArrayList();
                }

                if (!CheckIfDynamicFilterDetailsAlreadyAdded(p_DynamicFilterDetails))
                {
                    m_DynamicFilterDetails.Add(p_DynamicFilterDetails);
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SaveFilterDetails:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SaveFilterDetails:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        /// <summary>
        /// Used to avoid creation of a saved filter with similar values
        /// </summary>
        /// <param name="p_DynamicFilterDetails"></param>
        /// <returns></returns>
        private bool CheckIfDynamicFilterDetailsAlreadyAdded(SelriVel.Tools.SearchUI.UserControls.AdvanceSearch.DynamicFilterDetails p_DynamicFilterDetails)
        {
            bool Res = false;
            try
            {
                if (m_DynamicFilterDetails != null && m_DynamicFilterDetails.Count > 0)
                {
                    foreach (SelriVel.Tools.SearchUI.UserControls.AdvanceSearch.DynamicFilterDetails tmpDynFilterObj in m_DynamicFilterDetails)
                    {
                        // Entries match when conjunction, field, item type, template and text are
                        // equal and both have the same number of folder filters. The folder filter
                        // contents are not compared, so the same filter over two different folder
                        // sets of equal size is stored once.
                        if (tmpDynFilterObj.Conjunction == p_DynamicFilterDetails.Conjunction
                            && tmpDynFilterObj.FieldName == p_DynamicFilterDetails.FieldName
                            && tmpDynFilterObj.FolderFilters.Count == p_DynamicFilterDetails.FolderFilters.Count
                            && tmpDynFilterObj.objMessagingItemType.ToString() == p_DynamicFilterDetails.objMessagingItemType.ToString()
                            && tmpDynFilterObj.RegexTemplate == p_DynamicFilterDetails.RegexTemplate
                            && tmpDynFilterObj.Text == p_DynamicFilterDetails.Text
                            )
                        {
                            Res = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CheckIfDynamicFilterDetailsAlreadyAdded:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CheckIfDynamicFilterDetailsAlreadyAdded:: StackTrace:'" + exc.StackTrace + "'");
            }

            return Res;
        }

        /// <summary>
        /// Returns the presenter's own list, not a copy, so changes made by the caller change the
        /// stored history. It is null until the first filter is saved.
        /// </summary>
        internal ArrayList GetDynamicFilterDetails()
        {
            return this.m_DynamicFilterDetails;
        }

        /// <summary>
        /// The out values are set to null first, so any control missing for this ID leaves the
        /// remaining values null instead of failing the caller. The conjunction is returned as "0"
        /// (AND) or "1" (OR), not as text.
        /// </summary>
        private void GetFilterDetailsForControlID(int ControlID, out string FieldName, out string Text, out string RegexTemplate, out string Conjunction)
        {
            FieldName = null;
            Text = null;
            RegexTemplate = null;
            object val = null;
            Conjunction = null;
            try
            {
                Control control_SearchFields = RetrieveControl("comboBox_SearchFields_" + ControlID.ToString(), true);
                val = RetrieveControlValue(control_SearchFields);
                // Reads ItemName, the untranslated key, unlike GetSearchDetailsObject, which uses
                // the item's ToString. A combo with no selection throws here, and the outs not yet
                // set stay null.
                FieldName = ((ComboBoxItem)val).ItemName;

                Control control_RegExpTemplates = RetrieveControl("comboBox_RegExpTemplates_" + ControlID.ToString(), true);
                val = RetrieveControlValue(control_RegExpTemplates);
                RegexTemplate = ((ComboBoxItem)val).ItemName;

                Control control_Txt_Val = RetrieveControl("txt_Val_" + ControlID.ToString(), true);
                val = RetrieveControlValue(control_Txt_Val);
                Text = Convert.ToString(val);

                Control control_Conjunction = RetrieveControl("comboBox_Conjunction_" + ControlID.ToString(), true);
                val = RetrieveControlValue(control_Conjunction);
                // Example: a selected item with ItemName "AND" gives "0"; "OR" gives "1".
                Conjunction = Convert.ToString(GetNumericConjunction(((ComboBoxItem)val).ItemName));
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetFilterDetailsForControlID:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetFilterDetailsForControlID:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        private string GetProperSearchStringForRegex(string SearchString, string RegexTemplate)
        {
            string Res = null;
            try
            {
                if (!string.IsNullOrEmpty(SearchString))
                {
                    // StartsWith and EndsWith lose every space, so " John Smith " becomes
                    // "JohnSmith". Any other template is only trimmed. Null or empty input returns
                    // null.
                    if (RegexTemplate == "StartsWith" || RegexTemplate == "EndsWith")
                    {
                        Res = SearchString.Replace(" ", "");
                        Res = Res.Trim();

                    }
                    else
                    {
                        Res = SearchString;
                        Res = Res.Trim();
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetProperSearchStringForRegex:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetProperSearchStringForRegex:: StackTrace:'" + exc.StackTrace + "'");
            }
            return Res;
        }
        /// <summary>
        /// if String contains & i.e. in xml &amp; will be displayed so replace it with & for proper display of results.
        /// </summary>
        /// <param name="str"></param>
        private string ReplaceXMlReserverCharsWithNormalChars(string str)
        {
            string retStr = null;
            try
            {
                // Null or empty input returns null, not an empty string. Only the &amp; entity is
                // replaced, so "R&amp;D" becomes "R&D" and other entities stay as they are.
                if (!string.IsNullOrEmpty(str))
                {
                    if (str.Contains("&amp;"))
                    {
                        retStr = str.Replace("&amp;", "&");
                    }
                    else
                    {
                        retStr = str;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->ReplaceXMlReserverCharsWithNormalChars:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->ReplaceXMlReserverCharsWithNormalChars:: StackTrace:'" + exc.StackTrace + "'");
            }
            return retStr;
        }

        /// <summary>
        /// Once CheckIfStringContainsSpecialCharacters finds any character outside lowercase a-z
        /// and 0-9, every character that is not a letter or digit gets a backslash before it,
        /// spaces included. Example: "a.b c" gives "a\.b\ c". Because the check is case-sensitive,
        /// "Hello" enters the loop but comes out unchanged. Null or empty input returns null.
        /// </summary>
        private string EscapeSpecialCharacters(string p_Text)
        {
            string Res = null;
            try
            {
                if (!string.IsNullOrEmpty(p_Text))
                {
                    bool isSChar = CheckIfStringContainsSpecialCharacters(p_Text);
                    if (isSChar)
                    {
                        char[] Chars = p_Text.ToCharArray();
                        foreach (char c in Chars)
                        {
                            if (!char.IsLetterOrDigit(c))
                            {
                                // Res starts as null, and string concatenation treats null as
                                // empty, so the first character builds the string.
                                Res = Res + "\\" + c;
                            }
                            else
                            {
                                Res += c;
                            }
                        }
                    }
                    else
                    {
                        Res = p_Text;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->EscapeSpecialCharacters:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->EscapeSpecialCharacters:: StackTrace:'" + exc.StackTrace + "'");
            }
            finally
            {
                p_Text = null;
            }
            return Res;
        }

        /// <summary>
        /// Keeps letters, digits and whitespace. Other characters are dropped when the flag is
        /// false and become spaces when it is true, so "a-b" gives "ab" or "a b". The result is
        /// trimmed. When nothing is kept the result is null. Null input throws inside, is logged,
        /// and returns null.
        /// </summary>
        private string RemoveSpecialCharacters(string SearchString, bool ReplaceSpecialCharWithSpace)
        {
            string Res = null;
            try
            {
                char[] Chars = SearchString.ToCharArray();
                foreach (char c in Chars)
                {
                    if (!(char.IsLetter(c) || char.IsDigit(c) || char.IsWhiteSpace(c)))
                    {
                        if (ReplaceSpecialCharWithSpace)
                        {
                            Res += " ";
                        }
                    }
                    else
                    {
                        Res += c;
                    }
                }
                if (!string.IsNullOrEmpty(Res))
                {
                    Res = Res.Trim();
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveSpecialCharacters:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveSpecialCharacters:: StackTrace:'" + exc.StackTrace + "'");
            }
            return Res;
        }

        /// <summary>
        /// Replaces only the listed characters with spaces; others such as '*', '?', '-' and '"'
        /// stay in the text. Empty input returns an empty string. With null input every Replace
        /// throws inside the inner catch, so null is returned without a log entry.
        /// </summary>
        private string RemoveSpecialCharacters_SpecifiedByLucene(string SearchString)
        {
            string tmpStr = string.Empty;
            char[] escapedChar = new char[] { '\\', '+', '!', '(', ')', ':', '^', '[', ']', '{', '}', '~', '#' };
            try
            {
                tmpStr = SearchString;
                foreach (char c in escapedChar)
                    try
                    {
                        tmpStr = tmpStr.Replace(c, ' ');
                    }
                    catch (Exception)
                    { 
                    }

            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter - >RemoveSpecialCharacters_SpecifiedByLucene - > " + exc.StackTrace + exc.Message);
            }
            finally
            {
                escapedChar = null;
            }
            return tmpStr;
        }

        /// <summary>
        /// Validates whether given text contains special characters
        /// </summary>
        /// <param name="p_Text">text string to validate</param>
        /// <returns>probabile value denoting success of failure of test</returns>
        private bool CheckIfStringContainsSpecialCharacters(string p_Text)
        {
            bool Res = false;
            try
            {
                // The character class is case-sensitive, so any uppercase letter, space or
                // punctuation counts. Only text made entirely of lowercase ASCII letters and
                // digits gives false. Null input makes IsMatch throw, which is logged and gives
                // false.
                Regex objRegFind = new Regex("[^a-z0-9]");
                Res = objRegFind.IsMatch(p_Text);
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CheckIfStringContainsSpecialCharacters:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CheckIfStringContainsSpecialCharacters:: StackTrace:'" + exc.StackTrace + "'");
            }
            return Res;
        }
        /// <summary>
        /// Gets regex i.e. meta character for a given field
        /// </summary>
        /// <param name="RegularExpTemplate">regex template name</param>
        /// <param name="Value">text to use alter the regex</param>
        /// <returns>regex containing user specified text</returns>
        private string GetRegularExpressionFromVal(string RegularExpTemplate, string Value)
        {
            string regexStr = null;
            try
            {
                if (m_RegExpTemplates != null && m_RegExpTemplates.Count > 0)
                {
                    // The template name must be a key read from the templates file. An unknown
                    // name or an empty dictionary gives null. A null name makes ContainsKey throw,
                    // which is logged, and null is returned.
                    if (m_RegExpTemplates.ContainsKey(RegularExpTemplate))
                    {
                        RegExpTemplate objRegularExpTemplate = (RegExpTemplate)m_RegExpTemplates[RegularExpTemplate];
                        regexStr = GenerateRegularExpression(Value, objRegularExpTemplate);
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetRegularExpressionFromVal:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetRegularExpressionFromVal:: StackTrace:'" + exc.StackTrace + "'");
            }
            finally
            {
                RegularExpTemplate = null;
                Value = null;
            }
            return regexStr;
        }
        /// <summary>
        /// converts conjuction 'AND', etc to numbers so that actual database index can be read from xml file
        /// </summary>
        /// <param name="Conjunction">conjunction string</param>
        /// <returns>Numberic conjunction value</returns>
        private int GetNumericConjunction(string Conjunction)
        {
            int Res = 1;
            try
            {
                // Only the exact uppercase "AND" gives 0. "NONE", "OR", null, and "and" in lower
                // case all give 1, because a null string falls to the default case.
                switch (Conjunction)
                {
                    case "NONE":
                        Res = 1;
                        break;
                    case "OR":
                        Res = 1;
                        break;
                    case "AND":
                        Res = 0;
                        break;
                    default:
                        Res = 1;
                        break;
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetNumericConjunction:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetNumericConjunction:: StackTrace:'" + exc.StackTrace + "'");
            }
            return Res;
        }

        /// <summary>
        /// creates another set of search criteria controls for advance search
        /// </summary>
        private void pictAddCriteria_Click(object sender, EventArgs e)
        {
            // The new row always goes after the last row, whichever row's add button was clicked.
            try
            {
                CreateAndAddFilterControls();
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->pictAddCriteria_Click:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->pictAddCriteria_Click:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        /// <summary>
        /// Get the number of sub-controls from a control
        /// returns zero if no sub-control is present
        /// </summary>
        /// <param name="p_control">control from which sub-controls ar to be fetched</param>
        /// <returns></returns>
        private int GetTotalControlsControls(Control p_control)
        {
            int noControls = 0;
            try
            {
                if (p_control.InvokeRequired)
                {
                    noControls = (int)p_control.Invoke(new GetTotalControlsControlsDelegate(this.GetTotalControlsControls), new Object[] { p_control });
                }
                else
                {
                    if (p_control != null)
                    {
                        noControls = p_control.Controls.Count;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetTotalControlsControls:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetTotalControlsControls:: StackTrace:'" + exc.StackTrace + "'");
            }
            return noControls;
        }
        /// <summary>
        /// Generalized set of properties for combo boxes on the search criterion control
        /// </summary>
        /// <param name="p_comboBox">comboBox for which the properties have to be changed</param>
        internal void SetDefaultPropertiesToComboBox(ref ComboBox p_comboBox)
        {
            try
            {
                // DropDownList stops typing, so every selection is one of the ComboBoxItem
                // entries. Selecting item 0 under the programmatic flag gives defaults without an
                // alert. For the conjunction combo item 0 is OR, so new rows start on OR.
                p_comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                p_comboBox.FlatStyle = FlatStyle.Flat;
                p_comboBox.Width = 79;
                if (p_comboBox.Items.Count > 0)
                {
                    m_ProgramaticallyItemSelected = true;
                    p_comboBox.SelectedItem = p_comboBox.Items[0];
                    m_ProgramaticallyItemSelected = false;
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetDefaultPropertiesToComboBox:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetDefaultPropertiesToComboBox:: StackTrace:'" + exc.StackTrace + "'");

            }
        }
        /// <summary>
        /// handles the loss of focus of the value textbox
        /// </summary>
        /// <param name="sender">reference to textbox control</param>
        /// <param name="e">event arguments for control</param>
        private void txtValue_LostFocus(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->txtValue_LostFocus:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->txtValue_LostFocus:: StackTrace:'" + exc.StackTrace + "'");
            }
        }
        /// <summary>
        /// Highlights the advance search control when the value textbox is clicked
        /// </summary>
        /// <param name="sender">reference to textbox control</param>
        /// <param name="e">event arguments for control</param>
        private void txtValue_Click(object sender, EventArgs e)
        {
            try
            {
                SetHighlightingColorToControl();
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->txtValue_Click:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->txtValue_Click:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        /// <summary>
        /// Marshals to the UI thread, then recolours the user control with
        /// m_ControlHighlightingColor, sets the header panel to the control's m_ControlBackColor,
        /// and raises SetColorToParentControlEvent. All of this happens only when BackColor is not
        /// already the highlight colour, so repeated clicks raise the event once until something
        /// else changes BackColor.
        /// </summary>
        private void SetHighlightingColorToControl()
        {
            try
            {
                if (this.m_AdvanceSearchUserControl.InvokeRequired)
                {
                    this.m_AdvanceSearchUserControl.Invoke(new NoParamDelegate(SetHighlightingColorToControl));
                }
                else
                {
                    if (m_AdvanceSearchUserControl.BackColor != m_ControlHighlightingColor && m_ControlHighlightingColor != null)
                    {
                        m_AdvanceSearchUserControl.BackColor = m_ControlHighlightingColor;
                        m_AdvanceSearchUserControl.pnl_Header.BackColor = m_AdvanceSearchUserControl.m_ControlBackColor;
                        #region raise event to parent
                        if (SetColorToParentControlEvent != null)
                        {
                            SetColorToParentControlEvent();
                        }
                        #endregion raise event to parent
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetHighlightingColorToControl:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetHighlightingColorToControl:: StackTrace:'" + exc.StackTrace + "'");
            }
        }
        /// <summary>
        /// used to validate the filters entered by user
        /// </summary>
        /// <returns>true if validation success, false in case of validation failure</returns>

        internal bool Validate()
        {
            bool Res = true;
            try
            {
                if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.InvokeRequired)
                {
                    Res = (bool)m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Invoke(new BooleanNoParamDelegate(Validate));
                }
                else
                {
                    // With no rows the loop does not run and validation passes. Otherwise the
                    // first row whose box fails a check stops the loop.
                    int lastID = GetLastUsedControlIDFromFlowLayout(m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
                    TextBox txtVal = null;
                    for (int indx = 1; indx <= lastID; indx++)
                    {
                        Control control_Txt_Val = RetrieveControl("txt_Val_" + indx.ToString(), true);
                        if (control_Txt_Val != null)
                        {
                            txtVal = (TextBox)control_Txt_Val;
                            // Text made only of spaces is not empty and passes. Text "value" fails
                            // only while it still has the default light-gray fore colour; typed
                            // text turns black in txtValue_KeyPress and passes.
                            if (string.IsNullOrEmpty(txtVal.Text))
                            {
                                Res = false;
                                break;
                            }
                            else if (txtVal.Text == "value" && txtVal.ForeColor == this.m_DefaultTextBoxForeColor)
                            {
                                Res = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->Validate:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->Validate:: StackTrace:'" + exc.StackTrace + "'");
            }
            return Res;
        }

        /// <summary>
        /// Switches a value box between the italic light-gray "value" placeholder and a cleared,
        /// regular black box. Italic style marks the placeholder. The light-gray colour equals
        /// m_DefaultTextBoxForeColor, which Validate checks.
        /// </summary>
        private void SetDefaultStyleToTextBox(Object sender)
        {
            TextBox txtBox = (TextBox)sender;
            //If the TextBox is empty, set its default value ("value") and set text state to italic graycolor.
            if (String.IsNullOrEmpty(txtBox.Text))
            {
                txtBox.Text = "value";
                txtBox.Font = new Font(m_AdvanceSearchUserControl.Font, FontStyle.Italic);
                txtBox.ForeColor = Color.LightGray;
            }
            else
            {
                //  If the TextBox text was set to the value of (value), then clear the text content. 
                if (txtBox.Font.Style == FontStyle.Italic)
                {
                    txtBox.Text = "";
                    txtBox.Font = new Font(m_AdvanceSearchUserControl.Font, FontStyle.Regular);
                    txtBox.ForeColor = Color.Black;
                }
            }
        }

        /// <summary>
        /// event handler for searching field combo box
        /// </summary>
        /// <param name="sender">SSelectedIndexChanged event sender object</param>
        /// <param name="e">event argument for sender</param>
        private void comboBox_SearchFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The flag is raised by SetValueToControl, SetDefaultPropertiesToComboBox and
                // Search_Field_SelectedIndexChanged around their own selections, so only a user's
                // pick gets the alert.
                if (m_ProgramaticallyItemSelected)
                {
                    Search_Field_SelectedIndexChanged(sender, false);
                }
                else
                {
                    Search_Field_SelectedIndexChanged(sender, true);
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->comboBox_SearchFields_SelectedIndexChanged:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->comboBox_SearchFields_SelectedIndexChanged:: StackTrace:'" + exc.StackTrace + "'");
            }
        }
        /// <summary>
        /// gets called when selection is changed in search criteria combos
        /// </summary>
        /// <param name="sender">combobox sender</param>
        /// <param name="PromptIfFieldInUse">whether the user should be prompted if the field is already in use</param>
        private void Search_Field_SelectedIndexChanged(object sender, bool PromptIfFieldInUse)
        {
            ComboBox comboBox = sender as ComboBox;
            // Returns without change when the sender is not a combo, has no selection, or its
            // field is not selected in any other row.
            if (comboBox == null || comboBox.SelectedItem == null || !CheckIfSearchFieldIsAlreadyInUse(((ComboBoxItem)comboBox.SelectedItem).ItemName, comboBox.Name))
            {
                return;
            }
            if (PromptIfFieldInUse)
            {
                // Example: row 1 uses the first field and the user picks it in row 2. The alert
                // shows, and row 2 then moves to the first field no other row uses.
                UtilShowAlert(MessageClass.UTIL_MSG_FIELD_IN_USE, SysFramework.Tools.Choice.OK, SysFramework.Tools.IconType.Information);
            }
            // The row takes the first field no other row uses.
            foreach (ComboBoxItem item in comboBox.Items)
            {
                if (!CheckIfSearchFieldIsAlreadyInUse(item.ItemName, comboBox.Name))
                {
                    // Selecting here raises SelectedIndexChanged again with the flag set. That
                    // nested call finds the new field free and returns. If every field is in use,
                    // no item qualifies and the row keeps the duplicate.
                    m_ProgramaticallyItemSelected = true;
                    comboBox.SelectedItem = item;
                    m_ProgramaticallyItemSelected = false;
                    break;
                }
            }
        }
        /// <summary>
        /// Shows the message through SysUtil.ShowAlert, titled with MessageClass.PRODUCT_NAME. If
        /// showing fails, the error is logged and DialogResult.OK is returned.
        /// </summary>
        internal DialogResult UtilShowAlert(string p_strMessage, SysFramework.Tools.Choice p_objChoice, SysFramework.Tools.IconType p_objIcon)
        {
            String functionName = "UtilShowAlert";
            DialogResult res = DialogResult.OK;
            try
            {
                res = SysFramework.Tools.SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, p_strMessage, p_objChoice, p_objIcon);
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + functionName + ":: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + functionName + ":: StackTrace:'" + exc.StackTrace + "'");
            }
            return res;
        }
        /// <summary>
        /// Check if column name is already in use FOR SELECTED FOLDER ONLy
        /// </summary>
        /// <param name="SelectedSearchField">column name to be compared with</param>
        /// <returns>probable value denoting whether column is already used or not</returns>
        private bool CheckIfSearchFieldIsAlreadyInUse(string SelectedSearchField, string ExcludeControlName)
        {
            bool IsAlreadyInUse = false;
            object val = null;
            try
            {
                if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.InvokeRequired)
                {
                    IsAlreadyInUse = (bool)m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Invoke(new CheckIfSearchFieldIsAlreadyInUseDeleagte(CheckIfSearchFieldIsAlreadyInUse), new object[] { SelectedSearchField, ExcludeControlName });
                }
                else
                {
                    // Compares against the selected ItemName of every other row's field combo,
                    // skipping numbering gaps, rows with no selection, and the combo named
                    // ExcludeControlName. A combo not yet added to the panel is not seen, so
                    // during creation a new row is checked only against existing rows.
                    int CurrID = GetLastUsedControlIDFromFlowLayout(m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
                    for (int indx = 1; indx <= CurrID; indx++)
                    {
                        Control progController = RetrieveControl("comboBox_SearchFields_" + indx.ToString(), true);
                        if (progController == null)
                        {
                            continue;
                        }
                        else
                        {
                            if (progController.Name != ExcludeControlName)
                            {
                                val = RetrieveControlValue(progController);
                                if (val != null)
                                {
                                    if (SelectedSearchField == ((ComboBoxItem)val).ItemName)
                                    {
                                        IsAlreadyInUse = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CheckIfSearchFieldIsAlreadyInUse:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->CheckIfSearchFieldIsAlreadyInUse:: StackTrace:'" + exc.StackTrace + "'");
            }
            finally
            {
                val = null;
                SelectedSearchField = null;
                ExcludeControlName = null;
            }
            return IsAlreadyInUse;
        }

        private void txtValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            string functionName = null;
            string tmpColName = null;
            object objVal = null;
            try
            {
                TextBox txtBx = (TextBox)sender;
                // Any key switches the box to regular black, ending the light-gray look Validate
                // treats as unfilled. The text itself is not changed here.
                txtBx.Font = new Font(m_AdvanceSearchUserControl.Font, FontStyle.Regular);
                txtBx.ForeColor = Color.Black;
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->txtValue_KeyPress:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->txtValue_KeyPress:: StackTrace:'" + exc.StackTrace + "'");
            }
        }
        /// <summary>
        /// Retrieves a control by its name
        /// </summary>
        /// <param name="ControlName"></param>
        /// <returns></returns>
        private Control RetrieveControl(string ControlName, bool SearchInsideChildControls)
        {
            Control res = null;
            try
            {
                if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.InvokeRequired)
                {
                    res = (Control)m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Invoke(new RetrieveControlDelegate(RetrieveControl), new Object[] { ControlName, SearchInsideChildControls });
                }
                else
                {

                    // With SearchInsideChildControls, the text after the last underscore picks the
                    // row panel and the name is searched among that panel's children. Example:
                    // "comboBox_SearchFields_3" looks inside "pnl_CriteriaPanel_3". Otherwise the
                    // name is looked up among the row panels themselves. A missing panel or name
                    // gives null.
                    if (SearchInsideChildControls)
                    {
                        string Id = GetControlIDFromName(ControlName);
                        Control tmpCOnt = m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls["pnl_CriteriaPanel_" + Id];
                        if (tmpCOnt != null)
                        {
                            res = tmpCOnt.Controls[ControlName];
                        }
                    }
                    else
                    {
                        res = m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls[ControlName];
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RetrieveControl:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RetrieveControl:: StackTrace:'" + exc.StackTrace + "'");
            }
            return res;
        }

        private void AddControlsToFlowLayout(ref FlowLayoutPanel flowLayoutPanel, Control[] controls)
        {
            try
            {
                if (flowLayoutPanel.InvokeRequired)
                {
                    flowLayoutPanel.Invoke(new AddControlsToFlowLayoutDelegate(AddControlsToFlowLayout), new Object[] { flowLayoutPanel, controls });
                }
                else
                {
                    if (controls != null && controls.Length > 0)
                    {
                        for (int i = 0; i < controls.Length; i++)
                        {
                            // Each add has its own try, so one failing control is logged and the
                            // rest are still added. A null or empty array adds nothing.
                            try
                            {
                                flowLayoutPanel.Controls.Add(controls[i]);
                            }
                            catch (Exception exc)
                            {
                                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddControlsToFlowLayout:: while adding controls :: Message:'" + exc.Message + "'");
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddControlsToFlowLayout:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->AddControlsToFlowLayout:: StackTrace:'" + exc.StackTrace + "'");
            }
        }
        /// <summary>
        /// remove all search filters from the advance filter usercontrols
        /// </summary>
        internal void RemoveAllFilters()
        {
            try
            {
                if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.InvokeRequired)
                {
                    m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Invoke(new NoParamDelegate(RemoveAllFilters));
                }
                else
                {
                    // Clearing leaves the panel empty, so the next row created gets number 1 and,
                    // with it, no working delete button.
                    m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls.Clear();
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveAllFilters:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveAllFilters:: StackTrace:'" + exc.StackTrace + "'");
            }
        }
        /// <summary>
        /// will get called when regex template type is changed by user
        /// </summary>
        /// <param name="sender">combobox for regex template</param>
        /// <param name="e">event arguments for regex template combobox</param>
        private void comboBox_RegexTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->comboBox_RegexTemplates_SelectedIndexChanged:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->comboBox_RegexTemplates_SelectedIndexChanged:: StackTrace:'" + exc.StackTrace + "'");
            }
        }
        /// <summary>
        /// retrieves data from control
        /// </summary>
        /// <param name="p_objControl"></param>
        /// <returns></returns>
        private object RetrieveControlValue(Control p_objControl)
        {
            object val = null;
            try
            {
                if (p_objControl != null)
                {
                    if (p_objControl.InvokeRequired)
                    {
                        val = (object)p_objControl.Invoke(new RetrieveControlValueDelegate(RetrieveControlValue), new Object[] { p_objControl });
                    }
                    else
                    {
                        // A TextBox gives its Text, and a ComboBox its SelectedItem, which is null
                        // when nothing is selected. Any other type, including a derived class
                        // since the exact type name is compared, gives null.
                        switch (p_objControl.GetType().Name)
                        {
                            //if controls is textbox
                            case "TextBox":
                                TextBox txtBx = (TextBox)p_objControl;
                                val = txtBx.Text;
                                break;
                            //if control is combobox
                            case "ComboBox":
                                ComboBox cmbBx = (ComboBox)p_objControl;
                                val = cmbBx.SelectedItem;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RetrieveControlValue:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RetrieveControlValue:: StackTrace:'" + exc.StackTrace + "'");
            }
            return val;
        }
        /// <summary>
        /// sets predefined obj to a control
        /// </summary>
        /// <param name="p_control"></param>
        /// <param name="ValueToSet"></param>
        /// <returns></returns>
        private void SetControlValue(Control p_control, object ValueToSet)
        {
            try
            {
                if (p_control != null)
                {
                    if (p_control.InvokeRequired)
                    {
                        p_control.Invoke(new SetControlValueDelegate(SetControlValue), new Object[] { p_control, ValueToSet });
                    }
                    else
                    {
                        // Only a TextBox is handled, and null sets it to empty text. Unlike
                        // SetValueToControl, the font and colour are left unchanged.
                        switch (p_control.GetType().Name)
                        {
                            case "TextBox":
                                TextBox txtBx = (TextBox)p_control;
                                if (ValueToSet != null)
                                {
                                    txtBx.Text = Convert.ToString(ValueToSet);
                                }
                                else
                                {
                                    txtBx.Text = "";
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetControlValue:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->SetControlValue:: StackTrace:'" + exc.StackTrace + "'");
            }
        }
        /// <summary>
        /// Retrieves control
        /// </summary>
        /// <param name="p_flowLayoutPanel"></param>
        /// <param name="ControlName"></param>
        /// <returns></returns>
        private Control GetControl(FlowLayoutPanel p_flowLayoutPanel, string ControlName)
        {
            Control controlToReturn = null;
            try
            {
                if (p_flowLayoutPanel.InvokeRequired)
                {
                    controlToReturn = (Control)p_flowLayoutPanel.Invoke(new GetControlDelegate(GetControl), new Object[] { p_flowLayoutPanel, ControlName });
                }
                else
                {
                    if (p_flowLayoutPanel != null && p_flowLayoutPanel.Controls != null && p_flowLayoutPanel.Controls.Count > 0)
                    {
                        // The name is looked up among the row panels of the presenter's own
                        // flowLayoutPnl_AdvanceSearch, once p_flowLayoutPanel is found to have
                        // children; a missing name gives null.
                        controlToReturn = m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls[ControlName];
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetControl:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetControl:: StackTrace:'" + exc.StackTrace + "'");
            }
            return controlToReturn; ;
        }
        /// <summary>
        /// Generates a regular expression from the given Value and given regular expression template
        /// </summary>
        /// <param name="p_regExpTemplate"></param>
        /// <returns></returns>
        private string GenerateRegularExpression(string p_Vaue, RegExpTemplate p_regExpTemplate)
        {
            string regEx = null;
            try
            {
                if (p_regExpTemplate != null)
                {
                    // StartsWith gives "^" plus the lowercased value, EndsWith the lowercased
                    // value plus "$", and Contains just the lowercased value. Example: "JohnSmith"
                    // with StartsWith gives "^johnsmith". Any other template name gives null, and
                    // so does a null value, whose ToLower throws and is logged.
                    switch (p_regExpTemplate.Name)
                    {
                        case "StartsWith":
                            regEx = "^" + (p_Vaue.ToLower());
                            break;
                        case "EndsWith":
                            regEx = (p_Vaue.ToLower() + "$");
                            break;
                        case "Contains":
                            regEx = (p_Vaue.ToLower());
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GenerateRegularExpression:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GenerateRegularExpression:: StackTrace:'" + exc.StackTrace + "'");
            }
            finally
            {
                p_Vaue = null;
                p_regExpTemplate = null;
            }
            return regEx;
        }
        private void pictDelete_Click(object sender, EventArgs e)
        {
            try
            {
                PictureBox senderPictBox = (PictureBox)sender;
                string Id = GetControlID(senderPictBox);
                // The picture box's suffix names the row, and the whole row panel is removed;
                // later rows keep their numbers. Example: deleting row 2 of rows 1, 2 and 3 leaves
                // 1 and 3, and the next new row is 4.
                Control control = RetrieveControl("pnl_CriteriaPanel_" + Id,false);
                RemoveControl(control, ref m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch);
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->pictDelete_Click:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->pictDelete_Click:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        /// <summary>
        /// Removes every direct child of the panel whose name suffix equals p_ControlID. The
        /// RemovedAtLeast1ctrl flag is set but not returned.
        /// </summary>
        private void RemoveControlsFromFlowLayoutPanel(string p_ControlID, ref FlowLayoutPanel p_flowLayoutPanel)
        {
            bool RemovedAtLeast1ctrl = false;
            try
            {
                if (p_flowLayoutPanel.InvokeRequired)
                {
                    p_flowLayoutPanel.Invoke(new RemoveControlsFromFlowLayoutPanelDelegate(RemoveControlsFromFlowLayoutPanel), new Object[] { p_ControlID, p_flowLayoutPanel });
                }
                else
                {
                    if (p_flowLayoutPanel.Controls != null && p_flowLayoutPanel.Controls.Count > 0)
                    {
                        for (int i = 0; i < p_flowLayoutPanel.Controls.Count; i++)
                        {
                            try
                            {
                                string Id = GetControlID(p_flowLayoutPanel.Controls[i]);
                                if (Id == p_ControlID)
                                {
                                    p_flowLayoutPanel.Controls.RemoveAt(i);
                                    // Stepping back keeps i on the control that slid into the
                                    // removed slot, so no neighbour is skipped.
                                    i--;
                                    RemovedAtLeast1ctrl = true;
                                }
                            }
                            catch (Exception exc)
                            {
                                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveControlsFromFlowLayoutPanel:: while removing controls :: Message:'" + exc.Message + "'");
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveControlsFromFlowLayoutPanel:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveControlsFromFlowLayoutPanel:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        private void RemoveControl(Control p_ControlToRemove, ref FlowLayoutPanel p_flowPanel)
        {
            try
            {
                if (p_flowPanel.InvokeRequired)
                {
                    p_flowPanel.Invoke(new RemoveControlDelegate(RemoveControl), new Object[] { p_ControlToRemove, p_flowPanel });
                }
                else
                {
                    if (p_flowPanel.Controls != null && p_flowPanel.Controls.Count > 0)
                    {
                        p_flowPanel.Controls.Remove(p_ControlToRemove);
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveControl:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->RemoveControl:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        private string GetControlID(Control control)
        {
            string Res = null;
            try
            {
                if (control != null)
                {
                    if (control.InvokeRequired)
                    {
                        Res = (string)control.Invoke(new GetControlIDDelegate(GetControlID), new Object[] { control });
                    }
                    else
                    {
                        if (control.Name != null)
                        {
                            // Returns the text after the last underscore, so
                            // "pict_DeleteCriteria_12" gives "12". A name with no underscore
                            // returns whole, since LastIndexOf gives -1 and Substring then starts
                            // at 0.
                            Res = control.Name.Substring(control.Name.LastIndexOf('_') + 1);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetIDFromName:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetIDFromName:: StackTrace:'" + exc.StackTrace + "'");
            }
            return Res;
        }

        private string GetControlIDFromName(string ControlName)
        {
            string Res = null;
            try
            {
                if (!string.IsNullOrEmpty(ControlName))
                {
                    // Same suffix rule as GetControlID, applied to a name string. Null or empty
                    // input gives null.
                    Res = ControlName.Substring(ControlName.LastIndexOf('_') + 1);
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetControlIDFromName:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetControlIDFromName:: StackTrace:'" + exc.StackTrace + "'");
            }
            return Res;
        }

        private int GetLastUsedControlIDFromFlowLayout(FlowLayoutPanel p_flowLayoutPanel)
        {
            string Id = null;
            int intId = 0;
            try
            {
                if (p_flowLayoutPanel.InvokeRequired)
                {
                    intId = (int)p_flowLayoutPanel.Invoke(new GetLastUsedControlIDFromFlowLayoutDelegate(this.GetLastUsedControlIDFromFlowLayout), new Object[] { p_flowLayoutPanel });
                }
                else
                {
                    if (p_flowLayoutPanel != null && p_flowLayoutPanel.Controls != null && p_flowLayoutPanel.Controls.Count > 0)
                    {
                        // Uses the last child in the panel, not the largest suffix or the number
                        // of children. This matches the largest row number only because rows are
                        // always appended at the end. Example: panels _1 and _4 give 4.
                        Id = GetControlID(p_flowLayoutPanel.Controls[p_flowLayoutPanel.Controls.Count - 1]);
                    }
                    else
                    {
                        Id = "0";
                    }
                    // A non-numeric suffix makes TryParse fail and leave intId at 0, so the next
                    // new row would be numbered 1.
                    int.TryParse(Id, out intId);
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetLastUsedControlID:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetLastUsedControlID:: StackTrace:'" + exc.StackTrace + "'");
            }
            finally
            {
                Id = null;
            }
            return intId;
        }

        /// <summary>
        /// Reads the search fields from the protected search field xml file
        /// </summary>
        /// <param name="p_XMlFilePath">complete path of the search field xml file</param>
        /// <returns>collection of search fields</returns>
        private List<SearchField> GetSearchFieldsFromXmlFile(string p_XMlFilePath)
        {
            List<SearchField> searchFields = new List<SearchField>();
            XmlDocument xmlDoc = null;
            string xmlContent = null;
            FileProtection objFileProtection = null;
            try
            {
                if (File.Exists(p_XMlFilePath))
                {
                    xmlDoc = new XmlDocument();
                    // With no resolver, external DTDs and entities are not fetched while the XML
                    // is loaded.
                    xmlDoc.XmlResolver = null;
                    objFileProtection = new FileProtection();
                    // The file is read and decrypted into XML text by FileProtection and then
                    // parsed from that string. A read or parse error is logged, and the empty list
                    // is returned.
                    xmlContent = objFileProtection.DecryptXMLFile(p_XMlFilePath);
                    xmlDoc.LoadXml(xmlContent);
                    XmlNodeList fieldNodes = xmlDoc.GetElementsByTagName(m_SearchField_Mail_TagName);
                    if (fieldNodes != null && fieldNodes.Count > 0)
                    {
                        foreach (XmlNode fieldNode in fieldNodes)
                        {
                            // Elements missing any of the three attributes are skipped without a
                            // log entry.
                            if (fieldNode.Name == m_SearchField_Mail_TagName
                                && fieldNode.Attributes[m_SearchField_Attribute_Name] != null
                                && fieldNode.Attributes[m_SearchField_Attribute_DisplayName] != null
                                && fieldNode.Attributes[m_SearchField_Attribute_Type] != null)
                            {
                                SearchField objSearchField = new SearchField();
                                objSearchField.Name = fieldNode.Attributes[m_SearchField_Attribute_Name].Value;
                                objSearchField.DisplayName = fieldNode.Attributes[m_SearchField_Attribute_DisplayName].Value;
                                objSearchField.Type = fieldNode.Attributes[m_SearchField_Attribute_Type].Value;

                                //date and boolean fields are not offered in advance search
                                string fieldType = fieldNode.Attributes[m_SearchField_Attribute_Type].Value.ToLower();
                                // Type is compared in lower case, so "DateTime" and "Boolean" are
                                // both left out of the list.
                                if (fieldType == "datetime" || fieldType == "boolean")
                                {
                                    continue;
                                }
                                // SearchField does not override Equals, so Contains compares
                                // references, and a freshly made object is never found. Entries
                                // with the same Name are each added.
                                if (!searchFields.Contains(objSearchField))
                                {
                                    searchFields.Add(objSearchField);
                                }
                                objSearchField = null;
                            }
                        }
                    }
                    else
                    {
                        MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetSearchFieldsFromXmlFile:: Message: unable to find tag '" + m_SearchField_Mail_TagName + "' in '" + m_SearchField_XMLFileName + "'");
                    }
                }
                else
                {
                    MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetSearchFieldsFromXmlFile:: Message: unable to find xml file '" + m_SearchField_XMLFileName + "'");
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetSearchFieldsFromXmlFile:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetSearchFieldsFromXmlFile:: StackTrace:'" + exc.StackTrace + "'");
            }
            finally
            {
                xmlDoc = null;
                p_XMlFilePath = null;
                xmlContent = null;
                objFileProtection = null;
            }
            return searchFields;
        }

        /// <summary>
        /// Reads the regular expression templates from the protected templates xml file
        /// </summary>
        /// <param name="p_XMlFilePath">complete path of the templates xml file</param>
        /// <returns>templates keyed by their name</returns>
        private Dictionary<string, RegExpTemplate> GetRegExpTemplatesFromXMlFile(string p_XMlFilePath)
        {
            Dictionary<string, RegExpTemplate> templates = new Dictionary<string, RegExpTemplate>();
            XmlDocument xmlDoc = null;
            FileProtection objFileProtection = null;
            string xmlContent = null;
            try
            {
                if (File.Exists(p_XMlFilePath))
                {
                    xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    objFileProtection = new FileProtection();
                    xmlContent = objFileProtection.DecryptXMLFile(p_XMlFilePath);
                    xmlDoc.LoadXml(xmlContent);
                    XmlNodeList templateNodes = xmlDoc.GetElementsByTagName(m_Tag_Name);
                    if (templateNodes != null && templateNodes.Count > 0)
                    {
                        foreach (XmlNode templateNode in templateNodes)
                        {
                            // Missing attributes skip the element without a log entry. The name
                            // comparison ignores case, while GetElementsByTagName has already
                            // matched "Template" exactly.
                            if (templateNode.Name.ToLower() == m_Tag_Name.ToLower()
                                && templateNode.Attributes[m_Attribute_Name] != null
                                && templateNode.Attributes[m_Attribute_DisplayName] != null
                                && templateNode.Attributes[m_Attribute_Metacharacter] != null)
                            {
                                RegExpTemplate objTemplate = new RegExpTemplate();
                                objTemplate.Name = templateNode.Attributes[m_Attribute_Name].Value;
                                objTemplate.DisplayName = templateNode.Attributes[m_Attribute_DisplayName].Value;
                                objTemplate.MetaCharacter = templateNode.Attributes[m_Attribute_Metacharacter].Value;
                                // When two templates share a Name, the first one read is kept and
                                // later ones are dropped.
                                if (!templates.ContainsKey(objTemplate.Name))
                                {
                                    templates.Add(objTemplate.Name, objTemplate);
                                }
                                objTemplate = null;
                            }
                        }
                    }
                    else
                    {
                        MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetRegExpTemplatesFromXMlFile:: Message: unable to find tag '" + m_Tag_Name + "' in '" + m_XMLFileName + "'");
                    }
                }
                else
                {
                    MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetRegExpTemplatesFromXMlFile:: Message: unable to find xml file '" + m_XMLFileName + "'");
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetRegExpTemplatesFromXMlFile:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->GetRegExpTemplatesFromXMlFile:: StackTrace:'" + exc.StackTrace + "'");
            }
            finally
            {
                xmlDoc = null;
                p_XMlFilePath = null;
                xmlContent = null;
                objFileProtection = null;
            }
            return templates;
        }
        #endregion Methods

        #region GETMETHODS
        /// <summary>
        /// Gets the chosen search criterion for new search
        /// Gets the true column name for a mapping name
        /// </summary>
        internal delegate object GetProperFieldNameDelegate(object p_FieldName, object SelectedTemplate);

        /// <summary>
        /// Raised once per row while the query is built, with the row's field ItemName and template
        /// name. Its result, turned into a string, becomes the index name for the filter and for
        /// RegexFieldNames. With several subscribers, the last handler's return value is used.
        /// </summary>
        internal event GetProperFieldNameDelegate GetProperFieldNameEvent;

        internal delegate void SetColorToParentControlDelegate();

        /// <summary>
        /// Raised by SetHighlightingColorToControl only when the control's background actually
        /// changes to the highlight colour.
        /// </summary>
        internal event SetColorToParentControlDelegate SetColorToParentControlEvent;

        public delegate List<ISearch.Filter> GetSelectedFolderIdsDelegate();

        /// <summary>
        /// Called once for each DynamicFilterDetails built. The returned list becomes
        /// FolderFilters, whose Count takes part in the duplicate check.
        /// </summary>
        public event GetSelectedFolderIdsDelegate GetSelectedFolderIdsEvent;
        #endregion GETMETHODS

        /// <summary>
        /// class defining search field
        /// </summary>
        internal class SearchField
        {
            /// <summary>
            /// Name is the key used as the combo ItemName and in the SEARCHUSERCONTROL_CRITERIA_
            /// resource lookup. Type is read only to leave out date and boolean fields.
            /// </summary>
            internal string Name;
            internal string DisplayName;
            internal string Type;
            public SearchField()
            {
                Name = null;
                DisplayName = null;
                Type = null;

            }
        }
        /// <summary>
        /// class defining regex templates
        /// </summary>
        internal class RegExpTemplate
        {
            /// <summary>
            /// Name is the dictionary key and the combo ItemName. GenerateRegularExpression builds
            /// a pattern only for the names StartsWith, EndsWith and Contains.
            /// </summary>
            internal string Name;
            internal string DisplayName;
            internal string MetaCharacter;

            public RegExpTemplate()
            {
                Name = null;
                DisplayName = null;
                MetaCharacter = null; ;
            }
        }

        #region Delegate Method Definition
        /// <summary>
        /// Signatures for the methods that run themselves again on the UI thread through Invoke.
        /// Each must match its target method exactly, ref and out parameters included, or the
        /// delegate cannot be created.
        /// </summary>
        private delegate int GetTotalControlsControlsDelegate(Control p_control);

        private delegate object RetrieveControlValueDelegate(Control p_objControl);

        private delegate void SetControlValueDelegate(Control p_control, object ValueToSet);

        private delegate Control GetControlDelegate(FlowLayoutPanel p_flowLayoutPanel, string ControlName);

        private delegate void RemoveControlsFromFlowLayoutPanelDelegate(string p_ControlID, ref FlowLayoutPanel p_flowLayoutPanel);

        private delegate void RemoveControlDelegate(Control p_ControlToRemove, ref FlowLayoutPanel p_flowPanel);

        private delegate string GetControlIDDelegate(Control control);

        private delegate int GetLastUsedControlIDFromFlowLayoutDelegate(FlowLayoutPanel p_flowLayoutPanel);

        private delegate void AddControlsToFlowLayoutDelegate(ref FlowLayoutPanel flowLayoutPanel, Control[] controls);

        private delegate Control RetrieveControlDelegate(string ControlName,bool SearchInsideChildControl);

        private delegate void SetValueToControlDelegate(Control control, object Value);

        private delegate void FillComboBoxWithSearchFieldsDelegate(ref ComboBox comboBox, List<SearchField> SearchFields);

        private delegate void FillComboBoxWithConunctionsDelegate(ref ComboBox comboBox);

        private delegate void FillComboBoxWithRegExpTemplatesDelegate(ref ComboBox comboBox, Dictionary<string, RegExpTemplate> templates);

        private delegate void NoParamDelegate();

        private delegate bool BooleanNoParamDelegate();

        private delegate bool CheckIfSearchFieldIsAlreadyInUseDeleagte(string SelectedSearchField, string ExcludeControlName);
        private delegate void ChangeLanguageOfSearchFieldsDelegate(ref ComboBox comboBox);

        private delegate ArrayList QueryBuilderClassDelegate(out List<string> RegexFieldNames);
        #endregion Delegate Method Definition

        /// <summary>
        /// Writes the image in its own format when that is one of the eight formats listed,
        /// otherwise in DefaultFormat, and returns the bytes. A null image, or a save that throws,
        /// gives null.
        /// </summary>
        internal byte[] imageToByteArray(System.Drawing.Image imageIn, System.Drawing.Imaging.ImageFormat DefaultFormat)
        {
            try
            {
                if (imageIn != null)
                {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();

                    if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Emf);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Exif))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Exif);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Icon))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Icon);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
                        imageIn.Save(ms, System.Drawing.Imaging.ImageFormat.Tiff);
                    else
                        imageIn.Save(ms, DefaultFormat);

                    return ms.ToArray();
                }
                else
                    return null;
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->imageToByteArray:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->imageToByteArray:: StackTrace:'" + exc.StackTrace + "'");
            }
            return null;
        }

        #region Privates for Multilingual
        /// <summary>
        /// the fucntion will fetch changed language resource 
        /// and will set all the forever global controls
        /// like main menu, status bar etc
        /// </summary>
        internal void ChangeLanguage()
        {
            try
            {
                if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.InvokeRequired)
                {
                    m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Invoke(new NoParamDelegate(ChangeLanguage));
                }
                else
                {
                    if (m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch != null && m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls.Count > 0)
                    {
                        // Each row panel is passed on, and only its three combos are relabelled;
                        // text boxes, typed values and picture boxes stay as they are.
                        foreach (Control dynamicFilterControl in m_AdvanceSearchUserControl.flowLayoutPnl_AdvanceSearch.Controls)
                        {
                            IterateChildControlsAndChangeLanguage(dynamicFilterControl);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->ChangeLanguage:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->ChangeLanguage:: StackTrace:'" + exc.StackTrace + "'");
            }
        }
        /// <summary>
        /// recurssive function used to get proper controls for changing 
        /// language dynamically
        /// </summary>
        /// <param name="control"></param>
        private void IterateChildControlsAndChangeLanguage(Control control)
        {
            try
            {
                if (control != null && control.Controls.Count > 0)
                {
                    for (int ChildControlIndex = 0; ChildControlIndex < control.Controls.Count; ChildControlIndex++)
                    {
                        switch (control.Controls[ChildControlIndex].GetType().Name)
                        {
                            case "ComboBox":
                                // Looks only at the direct children of the given control, which
                                // for a row panel is where the three combos sit; nested controls
                                // are not visited.
                                if (control.Controls[ChildControlIndex].Name.Contains("comboBox_SearchFields"))
                                {
                                    ComboBox tmpComboBox = (ComboBox)control.Controls[ChildControlIndex];
                                    ChangeLanguageOfComboBox(ref tmpComboBox);
                                }
                                else if (control.Controls[ChildControlIndex].Name.Contains("comboBox_RegExpTemplates"))
                                {
                                    ComboBox tmpComboBox = (ComboBox)control.Controls[ChildControlIndex];
                                    ChangeLanguageOfComboBox(ref tmpComboBox);
                                }
                                else if (control.Controls[ChildControlIndex].Name.Contains("comboBox_Conjunction"))
                                {
                                    ComboBox tmpComboBox = (ComboBox)control.Controls[ChildControlIndex];
                                    ChangeLanguageOfComboBox(ref tmpComboBox);
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->IterateChildControlsAndChangeLanguage:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->IterateChildControlsAndChangeLanguage:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        private void ChangeLanguageOfComboBox(ref ComboBox comboBox)
        {
            string functionName = "ChangeLanguageOfComboBox";
            try
            {
                if (comboBox.InvokeRequired)
                {
                    comboBox.Invoke(new ChangeLanguageOfSearchFieldsDelegate(ChangeLanguageOfComboBox));
                }
                else
                {
                    if (comboBox.Items.Count > 0)
                    {
                        for (int ItemIndex = 0; ItemIndex < comboBox.Items.Count; ItemIndex++)
                        {
                            ComboBoxItem tmpComboBoxItem = (ComboBoxItem)comboBox.Items[ItemIndex];
                            string displayTxt = GetDisplayName(comboBox, tmpComboBoxItem);
                            // Each item is replaced by a new ComboBoxItem with freshly looked-up
                            // display text and the same ItemName. ItemName-based lookups such as
                            // SetValueToControl and GetFilterDetailsForControlID keep working
                            // after a language change.
                            comboBox.Items[ItemIndex] = new ComboBoxItem(displayTxt, tmpComboBoxItem.ItemName);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + functionName + ":: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + functionName + ":: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        private string GetDisplayName(ComboBox comboBox, ComboBoxItem item)
        {
            string functionName = "GetDisplayName";
            string displayTxt = null;
            try
            {
                // The resource key is a prefix chosen from the combo's name plus the upper-cased
                // ItemName. Example: template "StartsWith" uses
                // "PREDEFINED_SEARCH_USERCONTROL_REGEX_TEMPLATE_STARTSWITH". A combo name matching
                // none of the three gives null.
                if (comboBox.Name.Contains("SearchFields"))
                {
                    displayTxt = ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_CRITERIA_" + item.ItemName.ToUpper());
                }
                else if (comboBox.Name.Contains("RegExpTemplates"))
                {
                    displayTxt = ResourceFetcher.GetStringValue("PREDEFINED_SEARCH_USERCONTROL_REGEX_TEMPLATE_" + item.ItemName.ToUpper());
                }
                else if (comboBox.Name.Contains("Conjunction"))
                {
                    displayTxt = ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_CONJUNCTION_" + item.ItemName.ToUpper());
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + functionName + ":: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->" + functionName + ":: StackTrace:'" + exc.StackTrace + "'");
            }
            finally
            {
                functionName = null;
            }
            return displayTxt;
        }
        #endregion Privates for Multilingual

        private void FillComboBoxWithRegExpTemplates(ref ComboBox comboBox, Dictionary<string, RegExpTemplate> templates)
        {
            try
            {
                if (comboBox.InvokeRequired)
                {
                    comboBox.Invoke(new FillComboBoxWithRegExpTemplatesDelegate(FillComboBoxWithRegExpTemplates), new Object[] { comboBox, templates });
                }
                else
                {
                    if (templates != null && templates.Count > 0)
                    {
                        if (comboBox.Items.Count > 0)
                        {
                            // With a null or empty template list the combo is left exactly as it
                            // was. Only a non-empty list clears and refills it.
                            comboBox.Items.Clear();
                        }
                        // Display text comes from resources keyed by the upper-cased template
                        // Name, in the order the dictionary enumerates.
                        foreach (KeyValuePair<string, RegExpTemplate> item in templates)
                        {
                            //display text is taken from the current culture resources
                            string displayTxt = ResourceFetcher.GetStringValue("PREDEFINED_SEARCH_USERCONTROL_REGEX_TEMPLATE_" + item.Value.Name.ToUpper());
                            comboBox.Items.Add(new ComboBoxItem(displayTxt, item.Value.Name));
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->FillComboBoxWithRegExpTemplates:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->FillComboBoxWithRegExpTemplates:: StackTrace:'" + exc.StackTrace + "'");
            }
            finally
            {
                templates = null;
            }
        }

        private void FillComboBoxWithSearchFields(ref ComboBox comboBox, List<SearchField> SearchFields)
        {
            try
            {
                if (comboBox.InvokeRequired)
                {
                    comboBox.Invoke(new FillComboBoxWithSearchFieldsDelegate(FillComboBoxWithSearchFields), new Object[] { comboBox, SearchFields });
                }
                else
                {
                    if (SearchFields != null && SearchFields.Count > 0)
                    {
                        if (comboBox.Items.Count > 0)
                        {
                            comboBox.Items.Clear();
                        }
                        foreach (SearchField tmpSearchField in SearchFields)
                        {
                            string displayTxt = ResourceFetcher.GetStringValue("SEARCHUSERCONTROL_CRITERIA_" + tmpSearchField.Name.ToUpper());
                            // The three names are compared in lower case, so "SentOn" and
                            // "ReceivedDateTime" are left out of the combo whatever their Type.
                            if (tmpSearchField.Name.ToLower() == "senton" || tmpSearchField.Name.ToLower() == "receiveddatetime" || tmpSearchField.Name.ToLower() == "lastmodificationtime")
                                continue;
                            comboBox.Items.Add(new ComboBoxItem(displayTxt, tmpSearchField.Name));
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->FillComboBoxWithSearchFields:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->FillComboBoxWithSearchFields:: StackTrace:'" + exc.StackTrace + "'");
            }
            finally
            {
                SearchFields = null;
            }
        }

        private void FillComboBoxWithConunctions(ref ComboBox comboBox)
        {
            try
            {
                if (comboBox.InvokeRequired)
                {
                    comboBox.Invoke(new FillComboBoxWithConunctionsDelegate(FillComboBoxWithConunctions), new Object[] { comboBox });
                }
                else
                {
                    if (comboBox.Items.Count > 0)
                    {
                        comboBox.Items.Clear();
                    }
                    string conjunctionDisplayResourcePrefix = "SEARCHUSERCONTROL_CONJUNCTION_";
                    // OR is added first and AND second. SetDefaultPropertiesToComboBox selects
                    // item 0, so every new row starts on OR, and no NONE item is offered.
                    comboBox.Items.Add(new ComboBoxItem(ResourceFetcher.GetStringValue(conjunctionDisplayResourcePrefix + "OR"), "OR"));
                    comboBox.Items.Add(new ComboBoxItem(ResourceFetcher.GetStringValue(conjunctionDisplayResourcePrefix + "AND"), "AND"));
                }
            }
            catch (Exception exc)
            {
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->FillComboBoxWithConunctions:: Message:'" + exc.Message + "'");
                MessageClass.m_objLogFile.Error("AdvanceSearchPresenter->FillComboBoxWithConunctions:: StackTrace:'" + exc.StackTrace + "'");
            }
        }

        #region variables for Highlighting
        /// <summary>
        /// Background for the add and delete picture boxes while the pointer hovers over them.
        /// </summary>
        private Color m_ButtonHighlightColor = Color.FromArgb(249, 194, 101);
        /// <summary>
        /// Being public, it can be changed from outside. SetHighlightingColorToControl reads it on
        /// each click in a value box, so a new colour applies at the next click.
        /// </summary>
        public Color m_ControlHighlightingColor = Color.Red;
        #endregion variables for Highlighting
    }
}
