/*
 * Loads predefined regular-expression templates, grouped by category, and a list of searchable
 * mail fields from two encrypted XML files, then turns the user's category and template choice
 * into a query. The constructor fills m_regularExpCategoryAndTemplates and m_searchFields once.
 * The fill methods read the dictionary to populate the category and template combo boxes, and
 * GenerateQueryBuilderClass reads both to build text filters. Combo box items are ComboBoxItem
 * objects whose hidden name is the dictionary key and whose shown text is a localized resource
 * string. UI access is moved to the control's thread through Invoke, and each method logs and
 * swallows its exceptions.
 */
using System;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;

using SelriVel.Tools.SearchUI.UserControls;
using TORTEZA.MailExaminerCommon;

namespace SelriVel.Tools.SearchUI.Classes
{
    internal class PreDefinedSearchPresenter
    {
        /// <summary>
        /// The user control whose category and template combo boxes GenerateQueryBuilderClass
        /// reads.
        /// </summary>
        private PreDefinedSearch m_PredefinedSearch = null;

        /// <summary>
        /// Element and attribute names looked up in the field file; each Index element with Name,
        /// Display_name and Type becomes one search field.
        /// </summary>
        private string m_SearchField_Mail_TagName = "Index";
        private string m_SearchField_Contact_TagName = "ContactField";
        private string m_SearchField_Attachment_TagName = "AttachmentField";
        private string m_SearchField_Calendar_TagName = "CalendarField";
        private string m_SearchField_Attribute_Name = "Name";
        private string m_SearchField_Attribute_DisplayName = "Display_name";
        private string m_SearchField_Attribute_Type = "Type";
        /// <summary>
        /// Used only in log messages; the path actually read comes from
        /// MessageClass.m_FiltersXMLFileName.
        /// </summary>
        private string m_SearchField_XMLFileName = "IndexAttribute.xml";
        private string m_SearchField_XMLPath = null;

        private string PreDefinedSearch_XML_PATH = null;
        /// <summary>
        /// Category name mapped to (template name mapped to template details); the keys are the
        /// Name attributes from PreDefinedSearch.xml and are also the combo boxes' hidden item
        /// names.
        /// </summary>
        private Dictionary<string, Dictionary<string, RegularExpressionDetails>> m_regularExpCategoryAndTemplates = null;
        /// <summary>
        /// Fallback fields for GenerateQueryBuilderClass when no event handler supplies field
        /// names.
        /// </summary>
        internal List<AdvanceSearchPresenter.SearchField> m_searchFields = null;

        /// <summary>
        /// Both files are read once, here; if a step throws, the fields it would set stay null, and
        /// the fill and query methods check for that before use.
        /// </summary>
        public PreDefinedSearchPresenter(PreDefinedSearch p_PredefinedSearch)
        {
            try
            {
                m_PredefinedSearch = p_PredefinedSearch;
                // The template file is located in the XML folder in the program's folder, while the
                // field file is the one the host sets.
                PreDefinedSearch_XML_PATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", "PreDefinedSearch.xml");
                m_regularExpCategoryAndTemplates = GetRegularExpressionCategoryAndTemplatesFromXML(PreDefinedSearch_XML_PATH);
                m_SearchField_XMLPath = MessageClass.m_FiltersXMLFileName;
                m_searchFields = GetSearchFieldsFromXmlFile(m_SearchField_XMLPath);
            }
            catch (Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->PreDefinedSearchPresenter:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->PreDefinedSearchPresenter:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Returns an empty dictionary, not null, when the file is missing, has no Category element
        /// or fails to load; categories added before a later failure are kept.
        /// </summary>
        private Dictionary<string, Dictionary<string, RegularExpressionDetails>> GetRegularExpressionCategoryAndTemplatesFromXML(string XmlFilePath)
        {
            Dictionary<string, Dictionary<string, RegularExpressionDetails>> regularExpCategoryAndTemplates = new Dictionary<string, Dictionary<string, RegularExpressionDetails>>();

            XmlDocument xmldoc = null;
            FileProtection objFileProtection = null;
            string strEncrString = null;

            try
            {
                if (File.Exists(XmlFilePath))
                {
                    xmldoc = new XmlDocument();
                    // A null resolver keeps the parser from fetching external DTDs or entities.
                    xmldoc.XmlResolver = null;
                    objFileProtection = new FileProtection();
                    // The file is stored encrypted; FileProtection returns the plain XML text,
                    // which LoadXml then parses.
                    strEncrString = objFileProtection.DecryptXMLFile(XmlFilePath);
                    xmldoc.LoadXml(strEncrString);

                    // GetElementsByTagName finds Category elements at any depth, in document
                    // order.
                    XmlNodeList CategoryList = xmldoc.GetElementsByTagName("Category");
                    if (CategoryList != null && CategoryList.Count > 0)
                    {
                        foreach(XmlNode categoryNode in CategoryList)
                        {
                            try
                            {
                                if (categoryNode.Name.ToLower() == "Category".ToLower())
                                {
                                    // A category without a Name attribute is skipped without a log
                                    // entry.
                                    if (categoryNode.Attributes["Name"] != null)
                                    {
                                        Dictionary<string, RegularExpressionDetails> regularExpressionTemplates = GetTemplatesForCategory(categoryNode);
                                        // A duplicate category name makes Add throw; the inner
                                        // catch logs it and keeps the first entry, so the
                                        // remaining categories are still read.
                                        regularExpCategoryAndTemplates.Add(categoryNode.Attributes["Name"].Value, regularExpressionTemplates);
                                        regularExpressionTemplates = null;
                                    }
                                }
                            }
                            catch(Exception ex)
                            {
                                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetRegularExpressionCategoryAndTemplatesFromXML:: foreach :: Message:'" + ex.Message + "'");
                            }
                        }
                    }
                    else
                    {
                        MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetRegularExpressionCategoryAndTemplatesFromXML:: Message:' Unable to find Tag 'Category' in PreDefinedSearch.xml");
                    }
                }
                else
                {
                    MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetRegularExpressionCategoryAndTemplatesFromXML:: Message:' Unable to find PreDefinedSearch.xml");
                }
            }
            catch(Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetRegularExpressionCategoryAndTemplatesFromXML:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetRegularExpressionCategoryAndTemplatesFromXML:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                xmldoc = null;
                XmlFilePath = null;
                strEncrString = null;
                objFileProtection = null;
            }

            return regularExpCategoryAndTemplates;
        }

        /// <summary>
        /// Keeps only Template children that have Name, Expression and Visible attributes and whose
        /// Visible is "true" in any letter case, so "True" also counts.
        /// </summary>
        private Dictionary<string, RegularExpressionDetails> GetTemplatesForCategory(XmlNode p_CategoryNode)
        {
            Dictionary<string, RegularExpressionDetails> regularExpressionTemplates = new Dictionary<string, RegularExpressionDetails>();

            try
            {
                if(p_CategoryNode != null && p_CategoryNode.HasChildNodes)
                {
                    foreach(XmlNode templateNode in p_CategoryNode.ChildNodes)
                    {
                        // Any other child element, or a comment node, is logged as an error but
                        // does not stop the loop.
                        if(templateNode.Name.ToLower() == "Template".ToLower())
                        {
                            if(templateNode.Attributes["Name"] != null && 
                                templateNode.Attributes["Expression"] != null && 
                                templateNode.Attributes["Visible"] != null)
                            {
                                if(templateNode.Attributes["Visible"].Value.ToLower() == "true")
                                {
                                    RegularExpressionDetails regularExpressionDetails = new RegularExpressionDetails();
                                    // The parent's Name attribute is present because the caller
                                    // checks it before calling.
                                    regularExpressionDetails.Category = p_CategoryNode.Attributes["Name"].Value;
                                    regularExpressionDetails.TemplateName = templateNode.Attributes["Name"].Value;
                                    regularExpressionDetails.Expression = templateNode.Attributes["Expression"].Value;
                                    // A duplicate template name makes Add throw into the outer
                                    // catch, so later templates in that category are dropped while
                                    // earlier ones are returned.
                                    regularExpressionTemplates.Add(templateNode.Attributes["Name"].Value, regularExpressionDetails);
                                    regularExpressionDetails = null;
                                }
                            }
                        }
                        else
                        {
                            MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetTemplatesForCategory:: Message: 'Unable to find childNode named 'Template under node named 'Category'");
                        }
                    }
                }
                else
                {
                    MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetTemplatesForCategory:: Message: 'either caregoryNode is null or there are no childNodes'.");
                }
            }
            catch(Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetTemplatesForCategory:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetTemplatesForCategory:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                p_CategoryNode = null;
            }

            return regularExpressionTemplates;
        }

        /// <summary>
        /// Refills the category box from the dictionary keys; called from another thread, it first
        /// re-enters itself on the UI thread through the delegate.
        /// </summary>
        private delegate void FillComboBoxWithCategoriesDelegate(ref ComboBox p_comboBox);
        internal void FillComboBoxWithCategories(ref ComboBox p_comboBox)
        {
            try
            {
                if(p_comboBox.InvokeRequired)
                {
                    p_comboBox.Invoke(new FillComboBoxWithCategoriesDelegate(FillComboBoxWithCategories), new object[] { p_comboBox });
                }
                else
                {
                    // Clearing first leaves the box empty rather than showing old items when no
                    // categories were loaded.
                    p_comboBox.Items.Clear();
                    if(m_regularExpCategoryAndTemplates != null && m_regularExpCategoryAndTemplates.Count > 0)
                    {
                        foreach(KeyValuePair<string,Dictionary<string,RegularExpressionDetails>> pair in m_regularExpCategoryAndTemplates)
                        {
                            // The resource key comes from the upper-cased category name with
                            // spaces and punctuation removed, so "Phone No." gives
                            // "PREDEFINED_TEMPLATES_PHONENO".
                            string localizeString = ResourceFetcher.GetStringValue("PREDEFINED_TEMPLATES_" + RemoveWhiteSpace(pair.Key.ToUpper()));
                            // The item shows the localized text but keeps the raw key, which
                            // GenerateQueryBuilderClass uses for the dictionary lookup.
                            p_comboBox.Items.Add(new ComboBoxItem(localizeString, pair.Key));
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->FillComboBoxWithCategories:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->FillComboBoxWithCategories:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Keeps only letters and digits, so whitespace and also characters such as '-', '_' and
        /// '.' are removed; it returns null for null or empty input or when no character is kept,
        /// and the callers' string concatenation treats that null as empty.
        /// </summary>
        private string RemoveWhiteSpace(string str)
        {
            string newString = null;
            try
            {
                if(!string.IsNullOrEmpty(str))
                {
                    foreach(char c in str)
                    {
                        if(!char.IsWhiteSpace(c) && char.IsLetterOrDigit(c))
                        {
                            // Concatenating a char onto a null string yields just that char, so
                            // newString needs no empty starting value.
                            newString += c.ToString();
                        }
                    }
                    if(!string.IsNullOrEmpty(newString))
                    {
                        newString = newString.Trim();
                    }
                }
            }
            catch(Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->RemoveWhiteSpace:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->RemoveWhiteSpace:: StackTrace:'" + ex.StackTrace + "'");
            }
            return newString;
        }

        private delegate void FillComboBoxWithCategoryTempatesDelegate(string Category, ref ComboBox p_comboBox);
        /// <summary>
        /// Fills the template box with the templates of Category, the hidden name of the selected
        /// category item; a null or empty Category leaves the box empty.
        /// </summary>
        internal void FillComboBoxWithCategoryTempates(string Category, ref ComboBox p_comboBox)
        {
            try
            {
                if(p_comboBox.InvokeRequired)
                {
                    p_comboBox.Invoke(new FillComboBoxWithCategoryTempatesDelegate(FillComboBoxWithCategoryTempates), new object[] { Category, p_comboBox});
                }
                else
                {
                    p_comboBox.Items.Clear();
                    if (!string.IsNullOrEmpty(Category))
                    {
                        if (m_regularExpCategoryAndTemplates != null && m_regularExpCategoryAndTemplates.Count > 0)
                        {
                            // A Category that is not a key makes this indexer throw; the catch
                            // logs it and the box stays cleared.
                            Dictionary<string, RegularExpressionDetails> templates = m_regularExpCategoryAndTemplates[Category];
                            if(templates != null && templates.Count > 0)
                            {
                                foreach(KeyValuePair<string, RegularExpressionDetails> pair in templates)
                                {
                                    // Template names use the same resource key scheme as
                                    // categories without the category in it, so same-named
                                    // templates in different categories share one localized
                                    // string.
                                    string localizeString = ResourceFetcher.GetStringValue("PREDEFINED_TEMPLATES_" + RemoveWhiteSpace(pair.Key.ToUpper()));
                                    p_comboBox.Items.Add(new ComboBoxItem(localizeString, pair.Key));
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->FillComboBoxWithCategoryTempates:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->FillComboBoxWithCategoryTempates:: StackTrace:'" + ex.StackTrace + "'");
            }
        }

        /// <summary>
        /// Reads only the mail field elements; the contact, attachment and calendar tag names are
        /// not used here. Elements lacking Name, Display_name or Type, and date and yes/no fields,
        /// are skipped.
        /// </summary>
        private List<AdvanceSearchPresenter.SearchField> GetSearchFieldsFromXmlFile(string p_XMlFilePath)
        {
            List<AdvanceSearchPresenter.SearchField> m_Searchfields = new List<AdvanceSearchPresenter.SearchField>();

            XmlDocument xmldoc = null;
            FileProtection objFileProtection = null;
            string strEncrString = null;

            try
            {
                if (File.Exists(p_XMlFilePath))
                {
                    xmldoc = new XmlDocument();
                    xmldoc.XmlResolver = null;
                    objFileProtection = new FileProtection();
                    strEncrString = objFileProtection.DecryptXMLFile(p_XMlFilePath);
                    xmldoc.LoadXml(strEncrString);

                    // Index elements are read from anywhere in the document, whatever their parent
                    // element.
                    XmlNodeList mailFieldNode = xmldoc.GetElementsByTagName(m_SearchField_Mail_TagName);
                    if (mailFieldNode != null && mailFieldNode.Count > 0)
                    {
                        foreach (XmlNode node in mailFieldNode)
                        {
                            if (node.Name == m_SearchField_Mail_TagName &&
                                node.Attributes[m_SearchField_Attribute_Name] != null &&
                                node.Attributes[m_SearchField_Attribute_DisplayName] != null &&
                                node.Attributes[m_SearchField_Attribute_Type] != null)
                            {
                                AdvanceSearchPresenter.SearchField searchfield = new AdvanceSearchPresenter.SearchField();
                                searchfield.Name = node.Attributes[m_SearchField_Attribute_Name].Value;
                                searchfield.DisplayName = node.Attributes[m_SearchField_Attribute_DisplayName].Value;
                                searchfield.Type = node.Attributes[m_SearchField_Attribute_Type].Value;

                                // Date and yes/no fields hold no text a template could match, as in
                                // advance search.
                                string fieldType = searchfield.Type.ToLower();
                                // Type is compared lower-cased, so "DateTime" and "Boolean" are
                                // excluded as well.
                                if (fieldType == "date" || fieldType == "datetime" || fieldType == "boolean")
                                {
                                    continue;
                                }
                                // Relies on SearchField's own equality to skip entries already in
                                // the list.
                                if ( !m_Searchfields.Contains(searchfield) )
                                {
                                    m_Searchfields.Add(searchfield);
                                }
                                searchfield = null;
                            }
                        }
                    }
                    else
                    {
                        MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetSearchFieldsFromXmlFile:: Message: unable to find tag '" + m_SearchField_Mail_TagName + "' in '" + m_SearchField_XMLFileName + "'");
                    }
                }
                else
                {
                    MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetSearchFieldsFromXmlFile:: Message: unable to find xml file '" + m_SearchField_XMLFileName + "'");
                }
            }
            catch(Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetSearchFieldsFromXmlFile:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetSearchFieldsFromXmlFile:: StackTrace:'" + ex.StackTrace + "'");
            }
            finally
            {
                xmldoc = null;
                p_XMlFilePath = null;
                strEncrString = null;
                objFileProtection = null;
            }

            return m_Searchfields;
        }

        private delegate object GetControlValueDelegate(Control p_control);
        /// <summary>
        /// Returns the selected item of a ComboBox, read on the control's thread; the switch
        /// matches the exact type name, so any other control, including a ComboBox subclass, gives
        /// null.
        /// </summary>
        private object GetControlValue(Control p_control)
        {
            object objControlValue = null;

            try
            {
                if(p_control != null)
                {
                    if(p_control.InvokeRequired)
                    {
                        // Invoke blocks until the UI thread has run the call, then returns its
                        // result.
                        objControlValue = p_control.Invoke(new GetControlValueDelegate(GetControlValue), new object[] { p_control});
                    }
                    else
                    {
                        switch(p_control.GetType().FullName)
                        {
                            case "System.Windows.Forms.ComboBox":
                                ComboBox comboBox = (ComboBox)p_control;
                                objControlValue = comboBox.SelectedItem;
                                break;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetControlValue:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GetControlValue:: StackTrace:'" + ex.StackTrace + "'");
            }

            return objControlValue;
        }

        /// <summary>
        /// A handler may choose which fields a template searches; with several handlers, only the
        /// last handler's return value is used, as with any multicast delegate.
        /// </summary>
        internal delegate List<string> GetFieldNamesToSearchInDelegate(RegularExpressionDetails regularExpressionDetails);
        internal event GetFieldNamesToSearchInDelegate GetFieldNamesToSearchInEvent;
        /// <summary>
        /// Builds one text filter per field, each using the selected template's expression; if no
        /// template is found, the builder is returned with no filters.
        /// </summary>
        internal QueryBuilderClass GenerateQueryBuilderClass()
        {
            QueryBuilderClass queryBuilder = null;
            try
            {
                queryBuilder = new QueryBuilderClass();

                // With no category selected, SelectedItem is null and reading ItemName throws; the
                // catch then returns the empty builder created above.
                string category = ((ComboBoxItem)GetControlValue(m_PredefinedSearch.comboBox_Category)).ItemName;
                string template = null;
                string expression = null;
                RegularExpressionDetails regularExpressionDetails = null;

                if (!string.IsNullOrEmpty(category))
                {
                    template = ((ComboBoxItem)GetControlValue(m_PredefinedSearch.comboBox_ExpressionTemplate)).ItemName;

                    if (!string.IsNullOrEmpty(template))
                    {
                        if (m_regularExpCategoryAndTemplates != null && m_regularExpCategoryAndTemplates.Count > 0)
                        {
                            if (m_regularExpCategoryAndTemplates.ContainsKey(category))
                            {
                                Dictionary<string, RegularExpressionDetails> templates = m_regularExpCategoryAndTemplates[category];
                                if (templates != null && templates.Count > 0)
                                {
                                    if (templates.ContainsKey(template))
                                    {
                                        regularExpressionDetails = templates[template];
                                        expression = regularExpressionDetails.Expression;
                                        // LoadXml has already decoded the entities in the
                                        // attribute value, so this turns any "&amp;" that is still
                                        // left into "&".
                                        expression = ReplaceXMlReserverCharsWithNormalChars(expression);

                                    }
                                }
                            }
                        }
                    }
                }
                if (!string.IsNullOrEmpty(expression))
                {
                    List<string> fieldNamesToSearchIn = null;
                    if (GetFieldNamesToSearchInEvent != null)
                    {
                        fieldNamesToSearchIn = GetFieldNamesToSearchInEvent(regularExpressionDetails);
                    }

                    // No handler, a null list or an empty list all fall back to every field read
                    // from the field file.
                    if (fieldNamesToSearchIn == null || fieldNamesToSearchIn.Count == 0)
                    {
                        if (m_searchFields != null && m_searchFields.Count > 0)
                        {
                            foreach (AdvanceSearchPresenter.SearchField searchField in m_searchFields)
                            {
                                // Each field gets the same expression, so three fields give three
                                // filters; the third argument is null here, where the proximity
                                // presenter passes a distance.
                                queryBuilder.AddTextFilterToFiltersList(searchField.Name, expression, null, "1", MessagingItemType.MAIL, FilterType.None);
                            }
                        }
                    }
                    else
                    {
                        foreach (string fieldName in fieldNamesToSearchIn)
                        {
                            queryBuilder.AddTextFilterToFiltersList(fieldName, expression, null, "1", MessagingItemType.MAIL, FilterType.None);
                        }
                    }

                    // The expression is also stored as the builder's global filter.
                    queryBuilder.m_globalFilter = expression;
                }
            }
            catch(Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GenerateQueryBuilderClass:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->GenerateQueryBuilderClass:: StackTrace:'" + ex.StackTrace + "'");
            }

            return queryBuilder;
        }

        /// <summary>
        /// Only "&amp;amp;" is replaced, so "A&amp;amp;B" becomes "A&amp;B"; other entity text is
        /// kept, and null or empty input returns null.
        /// </summary>
        private string ReplaceXMlReserverCharsWithNormalChars(string str)
        {
            string strNormal = null;
            try
            {
                if(!string.IsNullOrEmpty(str))
                {
                    if(str.Contains("&amp;"))
                    {
                        strNormal = str.Replace("&amp;","&");
                    }
                    else
                    {
                        strNormal = str;
                    }
                }
            }
            catch(Exception ex)
            {
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->ReplaceXMlReserverCharsWithNormalChars:: Message:'" + ex.Message + "'");
                MessageClass.m_objLogFile.Error("PreDefinedSearchPresenter->ReplaceXMlReserverCharsWithNormalChars:: StackTrace:'" + ex.StackTrace + "'");
            }
            return strNormal;
        }
    }

    /// <summary>
    /// Holds one visible template: its category, its name and its expression, as read from the XML.
    /// </summary>
    public class RegularExpressionDetails
    {
        public string Category;
        public string TemplateName;
        public string Expression;
    }
}
