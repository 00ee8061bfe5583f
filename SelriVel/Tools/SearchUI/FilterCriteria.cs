/*
 * Plain serializable holder of five settable values for one filter, with no logic or validation.
 */
using System;
using PrinoVex.ISearch;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// The compiler-generated backing fields of the auto-properties are serialized along with the
    /// object.
    /// </summary>
    [Serializable]
    class FilterCriteria
    {
        public string Name { get; set; }
        public string FieldType { get; set; }
        public string Display_name { get; set; }
        public MessagingItemType ItemType { get; set; }
        public bool isAddedInToolStrip { get; set; }
        
    }
}
