/*
 * Holds a serializable sort request (field name, reverse-order flag and field type), filled either
 * from constructor arguments or from fixed defaults.
 */
using System;

namespace PrinoVex.ISearch
{

    [Serializable]
    public class Sort_Field
    {
        public string FieldName;
        public bool Rev_order;
        public string FieldType;

        public Sort_Field(string p_FieldName, bool p_Asc_order, string p_FieldType)
        {
            FieldName = p_FieldName;
            Rev_order = p_Asc_order;
            FieldType = p_FieldType;
        }

        /// <summary>
        /// Defaults to reverse order on a String-typed field whose name is still empty.
        /// </summary>
        public Sort_Field()
        {
            FieldName = string.Empty;
            Rev_order = true;
            FieldType = "String";
        }
    }
}
