/*
 * Enumerations shared by the search UI: control name keys, item kinds and filter kinds passed to
 * query filters, field criteria names and search state.
 */
using System;

namespace SelriVel.Tools.SearchUI
{
    enum ControlNames
    {
        SearchWord,
        Conjunction,

        StartDate,

        EndDate,

        tabPage,
 
        panel,

        toolStripButton,
 
        btnRemoveDuplicates,

        btnExportSelected,

        lblFoundCount,

        btnAddduplicates,

        ddbtnSortBy
    }


    [Serializable]
    public enum MessagingItemType
    {
        MAIL,
        CONTACTITEM,
        ATTACHMENT,
        CALENDAR,
        NONE,
        APPOINTMENTITEM,
        DOCUMENTITEM
    }

    [Serializable]
    public enum FilterType
    {
        None,
        Global
    }

    /// <summary>
    /// The member names match the attribute names read from the field file for each search field.
    /// </summary>
    enum enumCriteria
    {
        Name,
        Type,
        Display_name
    }
    
    public enum enumSearchState
    {
        None,
        Ready,
        Running,
        Completed,
        Saved
    }
}
