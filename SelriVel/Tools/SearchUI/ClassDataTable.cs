/*
 * Turns objects into rows of a System.Data.DataTable for a search results grid, with columns built
 * from an object's public fields and from header entries in an encrypted XML file. CreateDataTable
 * builds the column set: an optional leading boolean check column, one Object column per public
 * field of the all-values object, then one typed column per XML-listed property that the partial
 * object has. Subclasses assign the result to DataTableForBinding, after which AddDataTableRow,
 * InsertRowAt and RemoveRowAt change its rows. createDataRow fills each new row through
 * InsertValuesInDataTableRow, which reads fields and properties by reflection and turns configured
 * image columns into encoded bytes. Errors are logged through SearchUserControl.LogError and
 * reported as false or null results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using TORTEZA.MailExaminerCommon;
using CG.Controls.Grid;

namespace SelriVel.Tools.SearchUI
{
    public class ClassDataTable
    {
        /// <summary>
        ///  Data Table Used to have dynamic columns
        /// </summary>
        protected DataTable m_dataTable;

        // used to determine if the first column should be the checkbox column
        private bool m_addCheckBoxColumn;
        /// <summary>
        /// Read by the base getCheckBoxValue as the value placed in the check column of each new
        /// row.
        /// </summary>
        private bool m_checkAll;

        /// <summary>
        /// When set before CreateDataTable, a "CheckAll" column becomes column 0;
        /// InsertValuesInDataTableRow writes index 0 on this flag alone, so it must not change
        /// between building the table and filling rows.
        /// </summary>
        public bool AddCheckBoxColumn
        {
            get
            {
                return m_addCheckBoxColumn;
            }
            set
            {
                m_addCheckBoxColumn = value;

            }
        }

        public bool CheckAll
        {
            get
            {
                return m_checkAll;
            }
            set
            {
                m_checkAll = value;
            }
        }
        protected DataTable DataTableForBinding
        {
            get
            {
                return m_dataTable;
            }
            set
            {
                m_dataTable = value;
            }
        }

        /// <summary>
        /// Fills each column of an existing row by name and returns false only if the outer loop
        /// fails; a failure on one column is logged and the loop goes on with the next. Image
        /// columns are resolved from the shared MessageClass image map. Every other column takes a
        /// field of the all-values object first and falls back to a property of the partial object.
        /// If neither yields a value, the cell keeps its column default. The loop also visits the
        /// "CheckAll" column, but unless an object has a member of that name, the value written at
        /// index 0 stays.
        /// </summary>
        internal bool InsertValuesInDataTableRow(ref DataRow p_dataRow, Object p_objToInsertWithAllValues, Object p_objWithPartialValues)
        {
            object lobjPartial = null;
            try
            {
                lobjPartial = p_objWithPartialValues;
                if (this.AddCheckBoxColumn == true)
                    p_dataRow[0] = getCheckBoxValue(p_objToInsertWithAllValues);
                // Column names double as member names, so a column only gets data when a field or
                // property has exactly the same name.
                foreach (DataColumn dataColumn in p_dataRow.Table.Columns)
                {
                    string propertyName = dataColumn.ColumnName;
                    bool hasImgValues = false;
                    try
                    {
                        object value = null;

                        // A column listed in the image map is handled only by this branch, even
                        // when the partial object is not a Mail: hasImgValues is already true, so
                        // the field and property lookup below is skipped and the cell keeps its
                        // default.
                        if (MessageClass.m_HeaderColNamesAndTheirImages != null && MessageClass.m_HeaderColNamesAndTheirImages.Count > 0)
                        {
                            if (MessageClass.m_HeaderColNamesAndTheirImages.ContainsKey(propertyName))
                            {
                                hasImgValues = true;
                                value = MessageClass.m_HeaderColNamesAndTheirImages[propertyName];
                                if (p_objWithPartialValues.GetType() == typeof(TORTEZA.SysMessagingItems.Mail))
                                {
                                    // For a Mail, the property named after the column is read as a
                                    // flag; for example a value of true becomes "True", parses as
                                    // true and selects the image, while false, null or text that
                                    // is not a boolean leads to null.
                                    var readStatus = tryGetPropertyValue(p_objWithPartialValues, propertyName);
                                    bool isRead = false;
                                    bool.TryParse(Convert.ToString(readStatus), out isRead);
                                    Image image = null;
                                    if (isRead)
                                    {
                                        if (value != null)
                                        {
                                            image = (Image)value;
                                        }
                                        if (value != null)
                                        {
                                            // The image is stored as encoded bytes, fitting the
                                            // byte[] column type that GetType allows for header
                                            // columns.
                                            value = ClassDataTable.imageToByteArray(image, image.RawFormat);
                                        }
                                    }
                                    else
                                    {
                                        value = null;
                                    }
                                    // This runs whatever the flag was, so an unread Mail
                                    // explicitly gets null in this column.
                                    p_dataRow[dataColumn] = value;
                                }
                            }
                        }
                        if (!hasImgValues)
                        {
                            // A null all-values object skips field lookup, so every non-image
                            // column falls back to the partial object's properties.
                            if (p_objToInsertWithAllValues != null)
                            {
                                value = tryGetFieldValue(p_objToInsertWithAllValues, propertyName);
                            }
                            //if null try getting the property value from other 
                            if (value == null)
                                value = tryGetPropertyValue(lobjPartial, propertyName);
                            // Null results are not written, leaving the column default (an empty
                            // string for most columns) in place.
                            if (value != null)
                                p_dataRow[dataColumn] = value;
                        }

                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("ClassDataTable", "InsertValuesInDataTableRow:  dataColumn: " + propertyName, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ClassDataTable", "InsertValuesInDataTableRow", ex);
                return false;
            }
            finally
            {
                lobjPartial = null;
                p_objWithPartialValues = null;
            }
            return true;
        }

        /// <summary>
        /// Encodes an image into a byte array in its own format when that is one of eight known
        /// formats, and otherwise in DefaultFormat. The caller passes the image's RawFormat as that
        /// default, so in practice an image is saved in the format it already has. Returns null for
        /// a null image and, after logging, when saving throws.
        /// </summary>
        private static byte[] imageToByteArray(Image imageIn, ImageFormat DefaultFormat)
        {
            try
            {
                if (imageIn != null)
                {

                    MemoryStream ms = new MemoryStream();

                    if (imageIn.RawFormat.Equals(ImageFormat.Bmp))
                    {
                        imageIn.Save(ms, ImageFormat.Bmp);
                    }
                    else if (imageIn.RawFormat.Equals(ImageFormat.Emf))
                    {
                        imageIn.Save(ms, ImageFormat.Emf);
                    }
                    else if (imageIn.RawFormat.Equals(ImageFormat.Exif))
                    {
                        imageIn.Save(ms, ImageFormat.Exif);
                    }
                    else if (imageIn.RawFormat.Equals(ImageFormat.Gif))
                    {
                        imageIn.Save(ms, ImageFormat.Gif);
                    }
                    else if (imageIn.RawFormat.Equals(ImageFormat.Icon))
                    {
                        imageIn.Save(ms, ImageFormat.Icon);
                    }
                    else if (imageIn.RawFormat.Equals(ImageFormat.Jpeg))
                    {
                        imageIn.Save(ms, ImageFormat.Jpeg);
                    }
                    else if (imageIn.RawFormat.Equals(ImageFormat.Png))
                    {
                        imageIn.Save(ms, ImageFormat.Png);
                    }
                    else if (imageIn.RawFormat.Equals(ImageFormat.Tiff))
                    {
                        imageIn.Save(ms, ImageFormat.Tiff);
                    }
                    else
                    {
                        imageIn.Save(ms, DefaultFormat);
                    }
                    return ms.ToArray();
                }
                return null;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ClassDataTable", "imageToByteArray", ex);
                  
            }
            finally
            {
                imageIn = null;
            }
            return null;
        }

        /// <summary>
        /// The base version ignores the object and returns CheckAll, so every new row is checked or
        /// unchecked alike; overrides can decide per object.
        /// </summary>
        protected virtual bool getCheckBoxValue(Object p_objToInsertWithAllValues)
        {
            try
            {
                if (this.CheckAll)
                    return true;
                return false;
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError("ClassDataTable", "getCheckBoxValue", ex);
                return false;
            }
            finally
            {
                p_objToInsertWithAllValues = null;
            }
        }
        /// <summary>
        /// Returns the public property of that name read by reflection, or null when the object is
        /// null, has no such property or the getter throws (the error is logged).
        /// </summary>
        protected virtual object tryGetPropertyValue(Object p_objectToInsert, string p_propertyName)
        {
            object objValue = null;
            try
            {
                PropertyInfo propInfo = GetProperty(p_objectToInsert, p_propertyName);
                if (null != propInfo)
                {
                    if (string.Equals(p_propertyName, propInfo.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        objValue = propInfo.GetValue(p_objectToInsert, null);
                    }
                }
            }
            catch (Exception ex)
            {

                SearchUserControl.LogError("ClassDataTable", "tryGetPropertyValue", ex);
            }
            return objValue;
        }


        /// <summary>
        /// Reads a public field with that exact name. A null object throws inside the try, so the
        /// call logs the error and returns null rather than failing the caller.
        /// </summary>
        protected virtual object tryGetFieldValue(Object p_objectToInsert, string p_fieldName)
        {
            object objValue = null;
            try
            {
                FieldInfo propInfo = p_objectToInsert.GetType().GetField(p_fieldName);
                if (null != propInfo)
                {
                    if (string.Equals(p_fieldName, propInfo.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        objValue = propInfo.GetValue(p_objectToInsert);
                    }
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ClassDataTable", "tryGetFieldValue", ex);
            }
            finally
            {

            }
            return objValue;
        }
        /// <summary>
        /// Builds a row through createDataRow and appends it to the bound table; p_success is true
        /// only if the append happened, and any exception is logged instead of thrown.
        /// </summary>
        protected void AddDataTableRow(object p_objResult, object p_objToAdd, out bool p_success)
        {
            p_success = false;
            try
            {
                DataRow dataRow = createDataRow(p_objResult, p_objToAdd);
                if (dataRow != null)
                {
                    m_dataTable.Rows.Add(dataRow);
                    p_success = true;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ClassDataTable", "AddDataTableRow", ex);
            }
            finally
            {
                p_objResult = null;
                p_objToAdd = null;
            }
        }

        /// <summary>
        /// Returns a filled, still detached row, or null when no table is bound or filling fails.
        /// Clearing the local in finally does not affect a value already returned, because the
        /// return value is evaluated first.
        /// </summary>
        protected DataRow createDataRow(object p_objResult, Object p_objToAdd)
        {
            DataRow dataRow = null;

            try
            {
                if (this.m_dataTable == null)
                {
                    return dataRow;
                }
                dataRow = m_dataTable.NewRow();
                if (InsertValuesInDataTableRow(ref dataRow, p_objResult, p_objToAdd) == true)
                    return dataRow;
                return null;

            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ClassDataTable", "createDataRow", ex);
                return null;
            }
            finally
            {
                dataRow = null;
            }
        }
        
        /// <summary>
        /// An index outside the row range throws inside the try, so the caller gets false and a log
        /// entry instead of an exception.
        /// </summary>
        protected bool RemoveRowAt(int p_index)
        {
            bool status = false;
            try
            {
                this.m_dataTable.Rows.RemoveAt(p_index);
                status = true;
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ClassDataTable", "RemoveRowAt", ex);
                status = false;
            }
            return status;
        }
        /// <summary>
        /// Same flow as AddDataTableRow, but the new row is placed at p_index; false means either
        /// the row could not be built or the insert threw.
        /// </summary>
        protected bool InsertRowAt(object p_objResult, Object p_objToAdd, int p_index)
        {
            bool status = false;

            try
            {
                DataRow dataRow = createDataRow(p_objResult, p_objToAdd);
                if (dataRow != null)
                {
                    this.m_dataTable.Rows.InsertAt(dataRow, p_index);
                    status = true;
                }
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ClassDataTable", "InsertRowAt", ex);
                status = false;
            }
            finally
            {
                p_objResult = null;
                p_objToAdd = null;
            }
            return status;
        }
        /// <summary>
        /// Builds an unbound table named after the partial object's type; that name also selects
        /// the header entries read from the XML. p_objWithPartialValues must not be null, since its
        /// type is read before the try. Column order is the check column, then fields, then XML
        /// properties. If an XML name matches a field name, adding the column throws; the inner
        /// catch logs it and skips that column, so the field column is kept. p_dictionary holds
        /// every XML entry, including ones skipped because the partial object lacks the property.
        /// </summary>
        internal virtual DataTable CreateDataTable(Object p_objWithAllValues, Object p_objWithPartialValues, out Dictionary<string, GridViewHeaderDetails> p_dictionary)
        {
            //the Object which has the all the data to show
            Object p_objectToAdd = p_objWithPartialValues;
            //the name for the data table is derrived from the Object's type
            string tableName = p_objWithPartialValues.GetType().Name;
            //create data table
            DataTable dt = new DataTable(tableName);
            p_dictionary = null;
            DataColumn dataColumn = null;
            //if add checkbox is true, then add "CheckAll" column at first
            if (this.m_addCheckBoxColumn == true)
            {
                // Added first so that it sits at index 0, which InsertValuesInDataTableRow writes
                // to directly.
                dataColumn = new DataColumn("CheckAll", typeof(System.Boolean));
                dataColumn.DefaultValue = null;
                dt.Columns.Add(dataColumn);
                dataColumn = null;
            }
            //get all the columns in p_objWithAllValues and add it as a column in dataTable
            FieldInfo[] fieldInfoAry = null;
            try
            {
                if (p_objWithAllValues != null)
                {
                    fieldInfoAry = p_objWithAllValues.GetType().GetFields();
                    foreach (FieldInfo fi in fieldInfoAry)
                    {
                        // Field columns are typed Object so they can hold any field value without
                        // conversion.
                        dataColumn = new DataColumn(fi.Name, typeof(System.Object));
                        dataColumn.DefaultValue = string.Empty;
                        dt.Columns.Add(dataColumn);
                        dataColumn = null;
                    }
                }
                //get the columns listed for this type in the grid view headers XML file and add them as columns in dataTable
                p_dictionary = ReadXML(tableName);
                foreach (var kvPair in p_dictionary)
                {
                    try
                    {
                        //check if the partial object has the specific Property
                        if (HasProperty(p_objWithPartialValues, kvPair.Key) == true)
                        {
                            // Only the text types "string" and "byte[]" are told apart; any other
                            // DataType text becomes a string column.
                            Type ColumnType = GetType(kvPair.Value.DataType);
                            dataColumn = new DataColumn(kvPair.Key, ColumnType);
                            if (ColumnType == typeof(string))
                            {
                                dataColumn.DefaultValue = string.Empty;
                            }
                            else if (ColumnType == typeof(byte[]))
                            {
                                // Byte array columns get no empty string default; an empty string
                                // would not fit that type.
                                dataColumn.DefaultValue = null;
                            }
                            else
                            {                              
                                dataColumn.DefaultValue = string.Empty;
                            }

                            dt.Columns.Add(dataColumn);
                            dataColumn = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        SearchUserControl.LogError("ClassDataTable", "CreateDataTable", ex);
                    }
                }
                
            }
            catch (Exception ex)
            {
                SearchUserControl.LogError("ClassDataTable", "CreateDataTable", ex);
            }
            finally
            {
                fieldInfoAry = null;
            }
          
            return dt;
        }
        /// <summary>
        /// Maps a header's DataType text to a column type without regard to case; for example
        /// "Byte[]" lowers to "byte[]" and maps to byte[], while "int" falls to the default and
        /// maps to string. A null DataType throws, is logged and returns null.
        /// </summary>
        private Type GetType(string ColumnType)
        {
            Type columnType = null;
            try
            {
                switch (ColumnType.ToLower())
                {
                    case "string":
                        columnType = typeof(String);
                        break;
                    case "byte[]":
                        columnType = typeof(byte[]);
                        break;
                    default:
                        columnType = typeof(String);
                        break;
                }
            }
            catch(Exception ex)
            {
                SearchUserControl.LogError("ClassDataTable", "GetType", ex);
            }
            return columnType;
        }
        /// <summary>
        /// Decrypts the grid headers file and collects the Property elements found under an element
        /// named p_name anywhere beneath Headers. Each Property gives its column name from the
        /// "name" attribute, its type text from "DataType" and its display name from its inner
        /// text. A missing attribute or a repeated name throws; the catch logs it and returns only
        /// the entries read before that point.
        /// </summary>
        private Dictionary<string, GridViewHeaderDetails> ReadXML(string p_name)
        {
            Dictionary<string, GridViewHeaderDetails> dictionary = new Dictionary<string, GridViewHeaderDetails>();
            
            try
            {
                FileProtection objFileProtection = new FileProtection();
                // The returned string is parsed with LoadXml, so it is treated as XML text, not as
                // a path; an empty result leaves the dictionary empty.
                string decryptedFilePath = objFileProtection.DecryptXMLFile(MessageClass.m_gridViewHeadersXMLFileName);
                if (!String.IsNullOrEmpty(decryptedFilePath))
                {
                    XmlDocument queryXD = new XmlDocument();
                    queryXD.LoadXml(decryptedFilePath);
                    XmlNodeList columnNodes = queryXD.SelectNodes("Headers//" + p_name + "/Property");
                    foreach (XmlNode cNodes in columnNodes)
                    {
                        GridViewHeaderDetails gridViewHeaderDetails = new GridViewHeaderDetails();
                        gridViewHeaderDetails.ColumnDispName = cNodes.InnerText;
                        gridViewHeaderDetails.ColumnName = cNodes.Attributes["name"].Value;
                        gridViewHeaderDetails.DataType = cNodes.Attributes["DataType"].Value;    
                        // Keyed by the column name, and CreateDataTable uses the key as both the
                        // column name and the property to look for on the partial object.
                        dictionary.Add(cNodes.Attributes["name"].Value, gridViewHeaderDetails);
                        gridViewHeaderDetails = null;
                    }
                }
                               
           } 
            catch (Exception ex)
            {                
                SearchUserControl.LogError("ClassDataTable", "ReadXMLError in reading XML file (\"GridViewHeaders.xml\") at path" + MessageClass.m_gridViewHeadersXMLFileName, ex);
            }
            return dictionary;

        }



        /// <summary>
        /// Used by CreateDataTable to skip header columns the partial object cannot supply, so
        /// every XML-listed column that is kept has a matching property.
        /// </summary>
        public bool HasProperty(object objectToCheck, string propertyName)
        {

            try
            {
                return GetProperty(objectToCheck, propertyName) != null;
            }
            catch (Exception ex)
            {

                SearchUserControl.LogError("ClassDataTable", "HasProperty", ex);
                return false;
            }
        }
        /// <summary>
        /// Type.GetProperty(string) finds only public properties, and the name is case-sensitive; a
        /// null object gives null, and an ambiguous match throws, which is logged and also gives
        /// null.
        /// </summary>
        public PropertyInfo GetProperty(object objectToCheck, string propertyName)
        {

            try
            {
                if (objectToCheck == null) return null;
                Type type = objectToCheck.GetType();
                return type.GetProperty(propertyName);
            }
            catch (Exception ex)
            {

                SearchUserControl.LogError("ClassDataTable", "GetProperty", ex);
                return null;
            }
        }

        /// <summary>
        /// Holds one Property entry from the headers XML: ColumnName repeats the dictionary key,
        /// ColumnDispName is the element text and DataType is the text passed to GetType.
        /// </summary>
        public class GridViewHeaderDetails
        {
            internal string ColumnName;
            internal string ColumnDispName;
            internal string DataType;
            public GridViewHeaderDetails()
            {
                ColumnName = null;
                ColumnDispName = null;
                DataType = null;

            }
        }
    }
}
