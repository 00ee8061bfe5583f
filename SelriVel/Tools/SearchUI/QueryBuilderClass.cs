/*
 * Gathers search filters from a search UI into lists that a search layer can read: per-item-type,
 * per-filter-type filter lists in m_filtersFromUI, plus separate folder and reader (store) lists.
 * Text and date filters enter through AddTextFilterToFiltersList and AddDateFilterToFiltersList,
 * which turn a "0"/"1"/"2" conjunction code into a conjunction and pass through AddToFiltersList.
 * AddGolobalFilter expands the global text into filters for one item type, while
 * AddFolderAndReaderFiltersToFiltersList rebuilds the folder and reader lists from selected
 * folders and store ids. m_FilterCriteriaMainDictionary must be filled before the lookups by name
 * and before AddGolobalFilter, since both index into it. Most methods catch exceptions and pass
 * them to SearchUserControl.LogError instead of throwing, so a failure shows up as false, an empty
 * list or a partly built filter set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrinoVex.ISearch;
using TORTEZA.SysMessagingItems;
namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Marked serializable, so the fields, including the backing fields of the auto-properties,
    /// take part in runtime serialization of a builder instance.
    /// </summary>
    [Serializable]
    public class QueryBuilderClass
    {
        #region Attributes and Properties
        /// <summary>
        /// Global search text typed by the user; AddGolobalFilter and GetAttachmentFilters read it,
        /// and Reset sets it to null.
        /// </summary>
        internal string m_globalFilter { get; set; }
        /// <summary>
        /// Conjunction for the global search; AddGolobalFilter copies it into the static
        /// PrinoVex.ISearch.Common.globalConjunction and also uses it on the single "All" filter,
        /// while the per-criterion global filters use the enum's default value instead.
        /// </summary>
        internal PrinoVex.ISearch.ISearch.Conjuntions m_globalFilterConjection;
        // The proximity search's distance, carried by the global filters; null in other searches.
        internal string m_globalFilterDistance;

        /// <summary>
        /// "Only attachments" of the filters panel: only attachments are searched.
        /// </summary>
        internal bool m_onlyAttachments;

        /// <summary>
        /// Holds UI Filters created on DGV
        /// Key : Item Type <MessagingItemType>
        /// Value : DictionaryFilterType
        ///         Key : FilterType <FilterType>
        ///         Value : ArrayList    <FilterCriteria>
        ///                 Operand1,
        ///                 Operand2,
        ///                 Conjuntion,
        ///                 SearchType
        /// </summary>
        internal Dictionary<MessagingItemType, Dictionary<FilterType, ArrayList>> m_filtersFromUI { get; set; }

        /// <summary>
        /// Holds Folder filters
        /// </summary>
        internal List<PrinoVex.ISearch.ISearch.Filter> m_FolderFilters { get; set; }

        /// <summary>
        /// Holds Store (Reader) filters
        /// </summary>
        internal List<PrinoVex.ISearch.ISearch.Filter> m_ReaderFilters { get; set; }

        // Dictionary to hold Filter Criteria for each Messaging Item type
        // Key : MessagingItemType (MAIL, CALENDAR, CONTACTITEM, ATTACHMENT)
        // Value : Filter Criteria  (Key: FilterName  Value : FilterCriteria)
        internal Dictionary<MessagingItemType,
                            Dictionary<string, FilterCriteria>> m_FilterCriteriaMainDictionary { get; set; }

        /// <summary>
        /// Clears folder, UI and global filters and the attachments-only flag; m_ReaderFilters, m_globalFilterConjection and
        /// m_FilterCriteriaMainDictionary keep their values.
        /// </summary>
        internal void Reset()
        {
            try
            {
                // After these nulls, AddToFiltersList and AddGolobalFilter re-create
                // m_filtersFromUI lazily, and AddFolderAndReaderFiltersToFiltersList builds a new
                // folder list, so Reset can be called between searches without further setup.
                m_FolderFilters = null;
                m_filtersFromUI = null;
                m_globalFilter = null;
                m_onlyAttachments = false;
            }
            catch(Exception e)
            {
                SearchUserControl.LogError("QueryBuilderClass", "Reset", e);
            }
        }

        /// <summary>
        /// Returns true only when FieldType equals the name of SearchType.Date, ignoring case, so
        /// "Date", "date" or "DATE" match; a null criteria or any other field type gives false.
        /// </summary>
        internal bool isDateFilter(FilterCriteria p_criteria)
        {
            try
            {
                if(p_criteria != null)
                {
                    if (string.Equals(p_criteria.FieldType, PrinoVex.ISearch.ISearch.SearchType.Date.ToString(), StringComparison.OrdinalIgnoreCase)) return true;
                }
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("QueryBuilderClass", "isDateFilter", e);
            }
            return false;
        }

        /// <summary>
        /// Looks the criteria up by name within the given item type and defers to the criteria
        /// overload; an unknown name returns false.
        /// </summary>
        internal bool isDateFilter(string p_name, MessagingItemType p_itemType)
        {
            try
            {
                // check if date filter
                FilterCriteria _criteria;
                // The indexer throws for an item type missing from m_FilterCriteriaMainDictionary,
                // or when that dictionary is null; either way the exception is logged and the
                // method returns false.
                Dictionary<string, FilterCriteria> _itemDictionary = m_FilterCriteriaMainDictionary[p_itemType];
                if (_itemDictionary.TryGetValue(p_name, out _criteria))
                {
                    return isDateFilter(_criteria);
                }
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("QueryBuilderClass", "isDateFilter", e);
            }
            return false;
        }

        /// <summary>
        /// Same test as the date overload, but against the literal "Boolean", ignoring case; null
        /// criteria gives false.
        /// </summary>
        internal bool isBooleanFilter(FilterCriteria p_criteria)
        {
            try
            {
                if(p_criteria != null)
                {
                    if (string.Equals(p_criteria.FieldType, "Boolean", StringComparison.OrdinalIgnoreCase)) return true;
                }
            }
            catch(Exception e)
            {
                SearchUserControl.LogError("QueryBuilderClass", "isBooleanFilter", e);
            }
            return false;
        }
        /// <summary>
        /// Name-based counterpart of the boolean test; an unknown name returns false.
        /// </summary>
        internal bool isBooleanFilter(string p_name, MessagingItemType p_itemType)
        {
            try
            {
                // check if boolean filter
                FilterCriteria _criteria;
                // An item type absent from the criteria dictionary throws here, which is logged
                // and yields false.
                Dictionary<string, FilterCriteria> _itemDictionary = m_FilterCriteriaMainDictionary[p_itemType];
                if(_itemDictionary.TryGetValue(p_name, out _criteria))
                {
                    return isBooleanFilter(_criteria);
                }
            }
            catch(Exception e)
            {
                SearchUserControl.LogError("QueryBuilderClass", "isBoolFilter", e);
            }
            return false;
        }


        #endregion Attributes and Properties

        #region Methods
        /// <summary>
        /// Central store for UI filters: builds one Filter and appends it to m_filtersFromUI under
        /// item type, then filter type, creating the outer dictionary, inner dictionary and list on
        /// first use.
        /// </summary>
        private void AddToFiltersList(string p_Operand1,
                                      string p_Operand2,
                                      string p_Operand3,
                                      PrinoVex.ISearch.ISearch.Conjuntions p_Conjuntion,
                                      PrinoVex.ISearch.ISearch.SearchType p_SearchType,
                                      MessagingItemType p_messagingItemType,
                                      FilterType p_filterType)
        {
            try
            {
                // A null or empty value operand ends the call before anything is created, so an
                // empty UI cell never becomes a filter.
                if (string.IsNullOrEmpty(p_Operand2)) return;
                if(m_filtersFromUI == null)
                {
                    m_filtersFromUI = new Dictionary<MessagingItemType, Dictionary<FilterType, ArrayList>>();
                }
                // The item-type entry is created before Operand1 is checked, so an item type can
                // be left with an empty inner dictionary when Operand1 is empty.
                if(!m_filtersFromUI.ContainsKey(p_messagingItemType))
                {
                    m_filtersFromUI.Add(p_messagingItemType, new Dictionary<FilterType, ArrayList>());
                }
                // Only the value operand is trimmed; Operand1 and Operand3 are passed unchanged.
                if (!string.IsNullOrEmpty(p_Operand1))
                {
                    PrinoVex.ISearch.ISearch.Filter _filterObject = CreateFilterObject(p_Operand1,
                                                                                      p_Operand2.Trim(),
                                                                                      p_Operand3,
                                                                                      p_Conjuntion,
                                                                                      p_SearchType);
                    // Filters accumulate in call order and are not checked for duplicates; adding
                    // the same field twice gives two entries in the list.
                    if (!m_filtersFromUI[p_messagingItemType].ContainsKey(p_filterType)) m_filtersFromUI[p_messagingItemType].Add(p_filterType, new ArrayList());
                    m_filtersFromUI[p_messagingItemType][p_filterType].Add(_filterObject);
                }
            }
            catch(Exception e)
            {
                SearchUserControl.LogError("QueryBuilderClass", "AddToFiltersList", e);
            }
            finally
            {
                p_Operand1 = null;
                p_Operand2 = null;
                p_Operand3 = null;
            }
        }

        /// <summary>
        /// Copies the five arguments into a new Filter and returns it; the constructor call sits
        /// outside the try, so a failure there reaches the caller, while a failing setter is logged
        /// and the partly filled object is still returned.
        /// </summary>
        internal PrinoVex.ISearch.ISearch.Filter CreateFilterObject(string p_Operand1,
                                                                    string p_Operand2,
                                                                    string p_Operand3,
                                                                    PrinoVex.ISearch.ISearch.Conjuntions p_Conjuntion,
                                                                    PrinoVex.ISearch.ISearch.SearchType p_Type)
        {
            PrinoVex.ISearch.ISearch.Filter _filterObject = new PrinoVex.ISearch.ISearch.Filter();
            try
            {
                _filterObject.Operand1 = p_Operand1;
                _filterObject.Operand2 = p_Operand2;
                _filterObject.Operand3 = p_Operand3;
                _filterObject.Conjuntion = p_Conjuntion;
                _filterObject.Type = p_Type;
            }
            catch(Exception e)
            {
                SearchUserControl.LogError("QueryBuilderClass", "CreateFilterObject", e);
            }
            return _filterObject;
        }


        /// <summary>
        /// Replaces m_FolderFilters and m_ReaderFilters on every call, so earlier folder and reader
        /// filters are dropped; explicit reader ids are added first, then one filter per folder and
        /// one per distinct reader found through the folders.
        /// </summary>
        internal void AddFolderAndReaderFiltersToFiltersList(List<Object> m_folderIdArray, List<string> p_ReaderIdArray)
        {
            // Tracks reader ids already taken from folders, so several folders in one store give a
            // single reader filter; e.g. folders A and B both in reader R1 give two folder filters
            // and one R1 reader filter.
            List<string> _readerIdsAdded = null;
            try
            {
                // np Folder filters
                m_FolderFilters = new List<ISearch.Filter>();

                // Store ids added
                _readerIdsAdded = new List<string>();

                // Reader Filters
                m_ReaderFilters = new List<ISearch.Filter>();

                // Must run after m_ReaderFilters is created just above, since AddReaderFilter
                // appends to it; ids added here are not placed in _readerIdsAdded, so a reader
                // passed both here and through a folder gets two filters.
                AddReaderFilter(p_ReaderIdArray);

                if (m_folderIdArray != null && m_folderIdArray.Count > 0)
                {
                    for (int i = 0; i < m_folderIdArray.Count; i++)
                    {
                        // Each element is handled in its own try, so a bad element is logged and
                        // skipped and the loop goes on with the next folder.
                        Object _object = m_folderIdArray[i];
                        try
                        {
                            // An element that is not a FolderID throws InvalidCastException here,
                            // which the per-element catch logs before moving to the next element.
                            FolderID _folderId = (FolderID)_object;
                            try
                            {
                                // Create folder query
                                PrinoVex.ISearch.ISearch.Filter _filterObject = CreateFilterObject(MessageClass.FOLDER_ID,
                                                                                                   _folderId.GetUniqueFolderID().Trim(),
                                                                                                   null,
                                                                                                   ISearch.Conjuntions.AND,
                                                                                                   ISearch.SearchType.Normal);
                                // Folder filters use MessageClass.FOLDER_ID as the field, the
                                // trimmed unique folder id as the value, AND and a normal search
                                // type.
                                m_FolderFilters.Add(_filterObject);
                            }
                            catch(Exception e)
                            {
                                SearchUserControl.LogError("QueryBuilderClass", "AddFolderAndReaderFiltersToFiltersList", e);
                            }

                            // Create Reader query
                            if (!_readerIdsAdded.Contains(_folderId.m_objMailboxId.m_strReaderID))
                            {
                                // The reader id is recorded before its filter is built, so if
                                // building fails (for example a null id at Trim) later folders of
                                // that reader do not retry it.
                                _readerIdsAdded.Add(_folderId.m_objMailboxId.m_strReaderID);
                                try
                                {
                                    // Reader filters use the same FOLDER_ID field as folder
                                    // filters; only the list they go into tells them apart.
                                    PrinoVex.ISearch.ISearch.Filter _filterObject = CreateFilterObject(MessageClass.FOLDER_ID,
                                                                                                       _folderId.m_objMailboxId.m_strReaderID.Trim(),
                                                                                                       null,
                                                                                                       ISearch.Conjuntions.AND,
                                                                                                       ISearch.SearchType.Normal);
                                    m_ReaderFilters.Add(_filterObject);
                                }
                                catch (Exception e)
                                {
                                    SearchUserControl.LogError("QueryBuilderClass", "AddFolderAndReaderFiltersToFiltersList", e);
                                }
                            }
                        }
                        catch(Exception e)
                        {
                            SearchUserControl.LogError("QueryBuilderClass", "AddFolderAndReaderFiltersToFiltersList", e);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError("QueryBuilderClass", "AddFolderAndReaderFiltersToFiltersList", ex);
            }
        }

        /// <summary>
        /// Appends one FOLDER_ID filter per store id to m_ReaderFilters, in list order and without
        /// removing duplicates; a null or empty list adds nothing.
        /// </summary>
        private void AddReaderFilter(List<string> m_ReaderIdArray)
        {
            string _readerId = null;
            try
            {
                if (m_ReaderIdArray == null || m_ReaderIdArray.Count == 0) return;
                for (int i = 0; i < m_ReaderIdArray.Count; i++)
                {
                    try
                    {
                        // A null id throws at Trim in the call below; the inner catch logs it and
                        // the loop continues with the next id.
                        _readerId = m_ReaderIdArray[i];
                        PrinoVex.ISearch.ISearch.Filter _filterObject = CreateFilterObject(MessageClass.FOLDER_ID,
                                                                                           _readerId.Trim(),
                                                                                           null,
                                                                                           ISearch.Conjuntions.AND,
                                                                                           ISearch.SearchType.Normal);
                        m_ReaderFilters.Add(_filterObject);
                    }
                    catch(Exception e)
                    {
                        SearchUserControl.LogError("QueryBuilderClass", "AddReaderFilter", e);
                    }
                }
            }
            catch(Exception e)
            {
                SearchUserControl.LogError("QueryBuilderClass", "AddReaderFilter", e);
            }
        }

        /// <summary>
        /// helper method to create text filter and add into filters list
        /// </summary>
        /// <param name="p_Operand1"></param>
        /// <param name="p_Operand2"></param>
        /// <param name="p_operand3"></param>
        /// <param name="p_strConjuntion"></param>
        internal void AddTextFilterToFiltersList(string p_Operand1, string p_Operand2,
                                                 string p_operand3, string p_strConjuntion,
                                                 MessagingItemType p_itemType, FilterType p_filterType)
        {
            try
            {
                // Unknown or null conjunction codes become AND; see stringToConjuntion.
                PrinoVex.ISearch.ISearch.Conjuntions _conjuntion = stringToConjuntion(p_strConjuntion);
                // For attachment items some field names are mapped before storing: "Extension" or
                // "Extention" become "Extension", and "Name"/"Filename" become "Attachment_Name",
                // compared after trimming and ignoring case.
                if (p_itemType == MessagingItemType.ATTACHMENT && !string.IsNullOrEmpty(p_Operand1))
                {
                    // The trimmed name is used only for the comparisons; on fall-through the
                    // untrimmed p_Operand1 is stored.
                    string _operand = p_Operand1.Trim();
                    if (string.Equals(_operand, "Extension", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(_operand, "Extention", StringComparison.OrdinalIgnoreCase))
                    {
                        // The mapped branches return without the quote check below, so a value of
                        // only quote characters is still stored for them, while AddToFiltersList
                        // still drops an empty value.
                        AddToFiltersList("Extension", p_Operand2, p_operand3, _conjuntion,
                                          PrinoVex.ISearch.ISearch.SearchType.Normal, p_itemType, p_filterType);
                        return;
                    }
                    else if (string.Equals(_operand, "Name", StringComparison.OrdinalIgnoreCase) ||
                             string.Equals(_operand, "Filename", StringComparison.OrdinalIgnoreCase) ||
                             string.Equals(_operand, "FileName", StringComparison.OrdinalIgnoreCase))
                    {
                        AddToFiltersList("Attachment_Name", p_Operand2, p_operand3, _conjuntion,
                                          PrinoVex.ISearch.ISearch.SearchType.Normal, p_itemType, p_filterType);
                        return;
                    }
                }
                string _operand2 = p_Operand2;
                // Skips values that are empty after removing surrounding spaces and double quotes;
                // e.g. "  \"\"  " trims to "\"\"", then to "", so no filter is added.
                if (!string.IsNullOrEmpty(_operand2) && !string.IsNullOrEmpty(_operand2.Trim().Trim('"')))
                {
                    AddToFiltersList(p_Operand1, p_Operand2, p_operand3, _conjuntion, PrinoVex.ISearch.ISearch.SearchType.Normal, p_itemType, p_filterType);
                }
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("QueryBuilderClass", "AddTextFilterToFiltersList", e);
            }
        }

        /// <summary>
        /// Builds the FilterType.Global list for one item type from m_globalFilter, either one
        /// filter per non-date criterion of that type or one "All" filter when single-field global
        /// search is on and the type is not ATTACHMENT.
        /// </summary>
        internal void AddGolobalFilter(MessagingItemType p_messagingItemType)
        {
            try
            {
                // The per-criterion global filters all get this default enum value (its zero
                // value), not m_globalFilterConjection.
                PrinoVex.ISearch.ISearch.Conjuntions _conjuntion = default(PrinoVex.ISearch.ISearch.Conjuntions);
                string _strGlobalFilter = null;

                // set static conjunction
                PrinoVex.ISearch.Common.globalConjunction = m_globalFilterConjection;

                if (!string.IsNullOrEmpty(m_globalFilter)) _strGlobalFilter = m_globalFilter.Trim();
                // Text that is empty after trimming spaces and then double quotes adds no global
                // filter, leaving any earlier Global list in place.
                if (!string.IsNullOrEmpty(_strGlobalFilter) && !string.IsNullOrEmpty(_strGlobalFilter.Trim('"')))
                {
                    // Item types without criteria get no global filters; a null criteria
                    // dictionary throws here and is logged.
                    if (m_FilterCriteriaMainDictionary.ContainsKey(p_messagingItemType))
                    {
                        if (m_filtersFromUI == null) m_filtersFromUI = new Dictionary<MessagingItemType, Dictionary<FilterType, ArrayList>>();
                        if (!m_filtersFromUI.ContainsKey(p_messagingItemType)) m_filtersFromUI[p_messagingItemType] = new Dictionary<FilterType, ArrayList>();
                        // Any earlier Global list for this type is removed and replaced, so
                        // repeated calls do not pile up global filters.
                        if (m_filtersFromUI[p_messagingItemType].ContainsKey(FilterType.Global)) m_filtersFromUI[p_messagingItemType].Remove(FilterType.Global);
                        m_filtersFromUI[p_messagingItemType].Add(FilterType.Global, new ArrayList());
                        bool isSingleGlobalSearchEnabled = MessageClass.PerformGlobalSearchOnSingleConcatenatedField;
                        // Attachments always take the per-criterion path, even when single
                        // concatenated-field search is configured.
                        if (!isSingleGlobalSearchEnabled || p_messagingItemType == MessagingItemType.ATTACHMENT)
                        {
                            foreach (FilterCriteria _pair in m_FilterCriteriaMainDictionary[p_messagingItemType].Values)
                            {
                                try
                                {

                                    string _operand1 = _pair.Name;
                                    // Date criteria are skipped, since free text is not matched
                                    // against dates; boolean criteria are not skipped. E.g. MAIL
                                    // criteria Subject, From and a date field Received give two
                                    // filters.
                                    if (!isDateFilter(_pair))
                                    {
                                        // Operand3 carries m_globalFilterDistance, which stays
                                        // null outside proximity searches; the value is the
                                        // trimmed global text.
                                        PrinoVex.ISearch.ISearch.Filter _filter = CreateFilterObject(_operand1,
                                                                      _strGlobalFilter,
                                                                      m_globalFilterDistance,
                                                                      _conjuntion,
                                                                      PrinoVex.ISearch.ISearch.SearchType.Normal);
                                        m_filtersFromUI[p_messagingItemType][FilterType.Global].Add(_filter);
                                    }
                                }
                                catch (Exception e)
                                {
                                    SearchUserControl.LogError("QueryBuilderClass", "AddGolobalFilter: apply filter to all criteria", e);
                                }
                            }
                        }
                        else
                        {
                            // The "All" filter stores m_globalFilter untrimmed and uses the
                            // configured global conjunction.
                            PrinoVex.ISearch.ISearch.Filter _globalFilter = CreateFilterObject("All",
                                                                                m_globalFilter,
                                                                                m_globalFilterDistance,
                                                                                m_globalFilterConjection,
                                                                                ISearch.SearchType.Normal);
                            m_filtersFromUI[p_messagingItemType][FilterType.Global].Add(_globalFilter);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                SearchUserControl.LogError("QueryBuilderClass", "AddGolobalFilter", e);
            }
        }

        /// <summary>
        /// Merges the attachment hits displayed when an ATTACHMENT search when user
        /// uses filter global filter "ALL".
        /// Note : in such a case control shud send some non ALL text in m_globalfilter
        /// </summary>
        /// <param name="p_SearchMode"></param>
        /// <returns></returns>
        internal ArrayList GetAttachmentFilters(ISearch.SearchMode p_SearchMode)
        {
            // Returns a new list with at most one filter matching the global text against
            // attachments; if m_globalFilter is null, the Trim below throws, is logged, and the
            // empty list created first is returned.
            ArrayList _attachmentFiltersArray = null;
            string _strGlobalFilter = null;
            try
            {
                _attachmentFiltersArray = new ArrayList();
                _strGlobalFilter = m_globalFilter.Trim();
                if (!string.IsNullOrEmpty(_strGlobalFilter))
                {
                    if (!string.IsNullOrEmpty(_strGlobalFilter.Trim().Trim('"')))
                    {
                        PrinoVex.ISearch.ISearch.Filter _filterObject = null;
                        // In MessagingQuery mode the field is "ATTACHMENT_NOT_ANALYZED"; every
                        // other mode uses MessageClass.ATTACHMENT.
                        if (p_SearchMode != ISearch.SearchMode.MessagingQuery)
                        {
                            _filterObject = CreateFilterObject(MessageClass.ATTACHMENT,
                                                                m_globalFilter.Trim(),
                                                                null,
                                                                ISearch.Conjuntions.AND,
                                                                ISearch.SearchType.Normal);
                        }
                        else
                        {
                            _filterObject = CreateFilterObject("ATTACHMENT_NOT_ANALYZED",
                                                               m_globalFilter.Trim(),
                                                               null,
                                                               ISearch.Conjuntions.AND,
                                                               ISearch.SearchType.Normal);
                        }
                        _attachmentFiltersArray.Add(_filterObject);
                    }
                }
            }
            catch(Exception e)
            {
                SearchUserControl.LogError("QueryBuilderClass", "GetAttachmentFilters", e);
            }
            finally
            {
                _strGlobalFilter = null;
            }
            return _attachmentFiltersArray;
        }
        /// <summary>
        /// Returns a new list holding one ITEMTYPE filter with OR for a mapped item type, or an
        /// empty list for an unmapped one.
        /// </summary>
        internal ArrayList GetItemTypeFilter(MessagingItemType p_itemType)
        {
            ArrayList _typeFiltersArray = null;
            string _strType = null;
            try
            {
                _typeFiltersArray = new ArrayList();
                _strType = Map_ISearchItemTypeToMessagingItemType(p_itemType);
                if (!string.IsNullOrEmpty(_strType))
                {
                    PrinoVex.ISearch.ISearch.Filter _filterObject = CreateFilterObject(MessageClass.ITEMTYPE,
                                                                                        _strType,
                                                                                        null,
                                                                                        ISearch.Conjuntions.OR,
                                                                                        ISearch.SearchType.Normal);
                    _typeFiltersArray.Add(_filterObject);
                }

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("QueryBuilderClass", "GetItemTypeFilter", ex);
            }
            finally
            {
                _strType = null;
            }
            return _typeFiltersArray;
        }

        /// <summary>
        /// Gives the ISearch item-type enum name for a messaging item type, e.g. CONTACTITEM gives
        /// "Contact"; unmapped types give string.Empty, which GetItemTypeFilter reads as no filter.
        /// </summary>
        private string Map_ISearchItemTypeToMessagingItemType(MessagingItemType p_itemType)
        {
            string _strItemType = null;
            try
            {
                switch (p_itemType)
                {
                    case MessagingItemType.CONTACTITEM:
                        _strItemType = ISearch.ItemType.Contact.ToString();
                        break;
                    case MessagingItemType.CALENDAR:
                        _strItemType = ISearch.ItemType.Calendar.ToString();
                        break;
                    case MessagingItemType.MAIL:
                        _strItemType = ISearch.ItemType.MAIL.ToString();
                        break;
                    case MessagingItemType.ATTACHMENT:
                        _strItemType = ISearch.ItemType.ATTACHMENT.ToString();
                        break;
                    default:
                        _strItemType = string.Empty;
                        break;
                }
            }
            catch (Exception e)
            {
                SearchUserControl.LogError("QueryBuilderClass", "Map_ISearchItemTypeToMessagingItemType", e);
            }
            return _strItemType;
        }

        /// <summary>
        /// Maps the UI codes "0" to AND, "1" to OR and "2" to NOT; any other text, including null
        /// (which a string switch sends to default), gives AND.
        /// </summary>
        private PrinoVex.ISearch.ISearch.Conjuntions stringToConjuntion(string p_strConjuntion)
        {
            PrinoVex.ISearch.ISearch.Conjuntions _internalConjunction = PrinoVex.ISearch.ISearch.Conjuntions.AND;
            try
            {
                switch (p_strConjuntion)
                {
                    case "0":
                        _internalConjunction = PrinoVex.ISearch.ISearch.Conjuntions.AND;
                        break;
                    case "1":
                        _internalConjunction = PrinoVex.ISearch.ISearch.Conjuntions.OR;
                        break;
                    case "2":
                        _internalConjunction = PrinoVex.ISearch.ISearch.Conjuntions.NOT;
                        break;
                    default:
                        _internalConjunction = PrinoVex.ISearch.ISearch.Conjuntions.AND;
                        break;
                }
            }
            catch(Exception e)
            {
                SearchUserControl.LogError("QueryBuilderClass", "stringToConjuntion", e);
            }
            return _internalConjunction;
        }

        /// <summary>
        /// Date filters skip the quote check of text filters, use the Date search type and are
        /// always stored under FilterType.None; an empty value operand is still dropped by
        /// AddToFiltersList.
        /// </summary>
        internal void AddDateFilterToFiltersList(string p_Operand1, string p_Operand2,
                                                 string p_Operand3, string p_strConjuntion,
                                                 MessagingItemType p_itemType)
        {
            PrinoVex.ISearch.ISearch.Conjuntions _conjuntion = stringToConjuntion(p_strConjuntion);
            AddToFiltersList(p_Operand1, p_Operand2, p_Operand3,
                              _conjuntion, ISearch.SearchType.Date, p_itemType, FilterType.None);
        }
        #endregion Methods
    }
}
