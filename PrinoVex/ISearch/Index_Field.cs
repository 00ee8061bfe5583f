using System;

namespace PrinoVex.ISearch
{
    /// <summary>
    /// This class contains the fields information that will b indexed. 
    /// </summary>
    [Serializable]
    public class Index_Field
    {
        /// <summary>
        /// Gets and sets the field name, this name will be used for searching
        /// deafult is string.Empty.
        /// </summary>
        public string FieldName;
        /// <summary>
        /// Gets or sets the Value of the field. Default is true.
        /// </summary>
        public object FieldValue = true;
        /// <summary>
        /// Gets or sets field Type default is null. 
        /// </summary>
        public string FieldType;
        /// <summary>
        /// Gets or sets whether field has to be stored or not. Default is false
        /// </summary>
        public bool StoreField;
        /// <summary>
        /// *This string value can only be
        /// "ANALYZED","NOTANALYZED","ANALYZED_WITHOUT_NORMS",
        /// "NO"
        /// This field gets the indexing type for a perticuler field.
        /// Default is NOTANALYZED.
        /// </summary>
        public string FieldIndexType = "NOTANALYZED";
        /// <summary>
        /// This field will be indexed as a sorted docvalues numeric
        /// field.This can be used instead of sorting from a fieldcache 
        /// </summary>
        public bool IsSortedDocValuesField;
        /// <summary>
        /// Constructor
        /// </summary>
        public Index_Field()
        {
            // FieldValue is not set here, so it keeps its initial value of true. FieldType stays
            // null.
            FieldName = string.Empty;
            // This repeats the field initializer, so the default is the same whichever constructor
            // path runs.
            FieldIndexType = "NOTANALYZED";
            StoreField = false;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_FieldName">Name of the field to be indexed</param>
        /// <param name="p_FieldValue">Value fo the field</param>
        /// <param name="p_StoreType">Whether the field to be stored</param>
        /// <param name="p_FieldIndexType">Type of indexing</param>
        public Index_Field(string p_FieldName, object p_FieldValue, bool p_StoreType, string p_FieldIndexType)
        {
            // Values are assigned exactly as given. FieldIndexType is not checked against the
            // allowed set, so null or any other string is kept.
            FieldName = p_FieldName;
            FieldValue = p_FieldValue;
            StoreField = p_StoreType;
            FieldIndexType = p_FieldIndexType;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_FieldName">Name of the field to be indexed</param>
        /// <param name="p_FieldValue">Value fo the field</param>
        public Index_Field(string p_FieldName, object p_FieldValue)
        {
            // The other fields keep their initial values: FieldIndexType "NOTANALYZED", StoreField
            // false, FieldType null, IsSortedDocValuesField false.
            FieldName = p_FieldName;
            FieldValue = p_FieldValue;
        }
    }
}
