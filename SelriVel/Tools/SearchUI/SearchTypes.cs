/*
 * Gives the element and attribute names used to read search types, and the path of their XML file.
 */
using System.IO;
using System.Reflection;

namespace SelriVel.Tools.SearchUI
{
    internal class SearchTypes
    {
        internal string SEARCH_TYPE_LIST_TAG = "SearchTypeList";
        internal string SEARCH_TYPE = "SearchType";
        internal string NAME = "Name";
        internal string DISPLAY_TYPE = "DisplayType";
        /// <summary>
        /// Built from the folder of the loaded assembly, not from the working directory.
        /// </summary>
        internal string XML_File_PATH = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\SearchTypes.xml";
    }
}
