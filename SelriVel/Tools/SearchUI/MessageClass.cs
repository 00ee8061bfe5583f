/*
 * Static state shared by the whole search UI: flags, theme colours and images, file names, paging
 * and preview settings, and localized messages. The message properties look up text in
 * m_objLocalLibrary for SELECTED_LANGUAGE, so both must be assigned before any message is read. A
 * lazily built, cached PNG byte array backs the "no preview" placeholder, produced by the
 * format-preserving image encoder. A helper maps an item-type enum onto the PrinoVex.ISearch
 * equivalent by matching member names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using PrinoVex.ISearch;
using System.Drawing;
using System.Data;
using System.Threading;

namespace SelriVel.Tools.SearchUI
{
    class MessageClass
    {
        #region GLOBAL VARIABLES

        internal static bool obj_isCopyDone = true;
        internal static int KeywordLoadCount = 0;

        /// <summary>
        /// Created unsignaled, so any WaitOne blocks until Set is called; once set, it stays
        /// signaled for every later waiter until Reset.
        /// </summary>
        internal static ManualResetEvent KeywordLoadEvwnt = new ManualResetEvent(false);

        internal static ToolTip m_objToolTip = null;
        internal static string PRODUCT_NAME = "PrinoVex Search";
        internal static string str_AppDestinationPath = "";
        /// <summary>
        /// In a .NET custom format the slash is the culture's date-separator placeholder, so the
        /// output shows that culture's separator unless the invariant culture is used.
        /// </summary>
        internal static string DateTimeFormat = "MM/dd/yyyy";
        /// <summary>
        /// Null until assigned; every localized message property below dereferences it, so reading
        /// one first throws NullReferenceException.
        /// </summary>
        internal static SYSLocalLibrary.ClassResourceManager m_objLocalLibrary = null;        
        /// <summary>
        /// Passed as the language argument to every localized lookup; changing it affects the next
        /// read of any message, since nothing is cached.
        /// </summary>
        internal static string SELECTED_LANGUAGE = "";
        internal static string str_AppFilePreviewPath = "";
        internal static string str_SelectedTableForResource = "";

        internal static bool PerformGlobalSearchOnSingleConcatenatedField = false;

        internal static bool ShowCalendar;
        internal static bool ShowAttachments;
        internal static bool ShowContacts;
        internal static bool ShowUniqueResults = false;
        internal static bool ShowRemoveDuplicatesButton = true;
        internal static bool ShowExportSelectedButton = true;

        internal static bool WildCardSearch = false;

        /// <summary>
        /// Colours and images are public static fields, so assigning one changes what every later
        /// reader sees. Each image field holds one shared Image object, and disposing it affects
        /// every user of that field.
        /// </summary>
        public static Color m_textHighlightColor = Color.Yellow;
        public static Color m_formBackColor = Color.FromArgb(227, 239, 255);
        public static Color m_HeaderBackColor = Color.FromArgb(191, 219, 255);
        public static Color m_BorderColor = Color.FromArgb(101, 147, 207);
        public static Color m_FilterLabelColor = Color.FromArgb(55, 66, 158);
        public static Color m_ControlHighlightingColor = Color.FromArgb(250, 209, 135);

        /// <summary>
        /// These initializers run once, when MessageClass is first touched, so the resource images,
        /// the font and the assembly folder path are all loaded at that moment.
        /// </summary>
        public static Image m_ControlHighlightingImage = SelriVel.Tools.SearchUI.Properties.Resources.BtnHighlight;
        public static Image m_HeaderBackImage = SelriVel.Tools.SearchUI.Properties.Resources.btnBack;
        public static Image m_CrossButtonImage = SelriVel.Tools.SearchUI.Properties.Resources.DELETE;
        public static Image m_FormBackImage = SelriVel.Tools.SearchUI.Properties.Resources.formBackImage;
        public static Image m_searchProgressImage = SelriVel.Tools.SearchUI.Properties.Resources.DELETE;
        public static Image m_searchImage = SelriVel.Tools.SearchUI.Properties.Resources.search;
        public static Image m_mailIconImage = SelriVel.Tools.SearchUI.Properties.Resources.Mail_Open;
        public static Image m_AttachmentIconImage = SelriVel.Tools.SearchUI.Properties.Resources.Attachment;
        public static Image m_CalendarIconImage = SelriVel.Tools.SearchUI.Properties.Resources.Calendar;
        public static Image m_expandQueryBuilderImage = SelriVel.Tools.SearchUI.Properties.Resources.expandPanel;
        public static Image m_minimizeQueryBuilderImage = SelriVel.Tools.SearchUI.Properties.Resources.MinimizePanel;
        public static Image m_NoPreviewAvailable = SelriVel.Tools.SearchUI.Properties.Resources.no_preview_available;
        public static Image m_MailsIcon = SelriVel.Tools.SearchUI.Properties.Resources.Mail_Open;
        public static Image m_ContactIcon = SelriVel.Tools.SearchUI.Properties.Resources.Contact;
        public static SearchUserControl.SearchType m_SearchTypeWhenSearchWasClicked = SearchUserControl.SearchType.General;

        public static PrinoVex.ISearch.ISearch.SearchMode m_strSearchMode = PrinoVex.ISearch.ISearch.SearchMode.DatabaseSearch;
        /// <summary>
        /// Stays null until assigned, so readers must check for null before looking up a column.
        /// </summary>
        internal static Dictionary<string, Image> m_HeaderColNamesAndTheirImages = null;
        public static string m_expandQueryBuilder = "Expand Query Builder";
        public static string m_minimizeQueryBuilder = "Minimize Query Builder";
        public static string HashCodeColumnName = "EMLHashCode";
        public static string m_SavedResultsFileName = "searchResults.txt";
        public static string m_SavedResultsIndexFileName = "SearchResultsIndex.xml";
        public static string m_FiltersXMLFileName = "IndexAttribute.xml";
        public static string m_gridViewHeadersXMLFileName = "GridViewHeaders.xml";
        public static string m_AppStoragePath;
        public static string m_AttachIconPathXML = "AttachmentCategoryIconMapping.xml";
        public static string str_Image_NoPreviewAvailableFilePath = string.Empty;

        public static int  m_ItemsPerPageCount = 50;
        public static int m_intAutoPreviewMaxChars = 200;
        public static string m_AutoPreviewTableName = "Mail";
       
        public static string m_uniqueKey = "ItemID";
        public static string ATTACHMENT = "ATTACHMENT"; 
        public static string ITEMTYPE = "ItemType";
        public static string FOLDER_ID = "m_strFolderID";
        public static string READER_ID = "m_strReaderID";
        public static Font m_font = new Font("Tahoma", 8.25F);

        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("");
        /// <summary>
        /// Folder of the assembly that contains this class, fixed at type initialization.
        /// </summary>
        public static string str_DestinationPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        public static string m_strLoading = "Loading: ";

        public static int m_intFoundCount = 0;
        public static string m_strNoReults = "No results found.";
        public static string m_strNoSavedReults = "No saved results found.";
        #endregion
        
        #region LANGUAGE CONTROL
        /// <summary>
        /// Each property in this region calls GetString on every read with its key and
        /// SELECTED_LANGUAGE; no result is cached.
        /// </summary>
        internal static string M_STRNOSAVEDREULTS
        {
            get { return m_objLocalLibrary.GetString("M_STRNOSAVEDREULTS", SELECTED_LANGUAGE); }
        }


        /// <summary>
        /// The key passed to GetString decides the lookup, not the property name, and here the two
        /// differ ("UTL_" vs "UTIL_").
        /// </summary>
        internal static string UTIL_MSG_SAVED_SUCCESSFULLY
        {
            get { return m_objLocalLibrary.GetString("UTL_MSG_SAVED_SUCCESSFULLY", SELECTED_LANGUAGE); }
        }

        internal static string UTIL_MSG_ENDDATE_INVALID_RANGE
        {
            get { return m_objLocalLibrary.GetString("UTIL_MSG_ENDDATE_INVALID_RANGE", SELECTED_LANGUAGE); }
        }

        internal static string UTIL_MSG_STARTDATE_INVALID_RANGE
        {
            get { return m_objLocalLibrary.GetString("UTIL_MSG_STARTDATE_INVALID_RANGE", SELECTED_LANGUAGE); }
        }

        internal static string SEARCH_BUSY_MESSAGE
        {
            get { return m_objLocalLibrary.GetString("SEARCH_BUSY_MESSAGE", SELECTED_LANGUAGE); }
        }

        internal static string ANOTHER_RESULT_OPEN
        {
            get { return m_objLocalLibrary.GetString("ANOTHER_RESULT_OPEN", SELECTED_LANGUAGE); }
        }

        internal static string SAVE_SUCCESSFULL
        {
            get { return m_objLocalLibrary.GetString("SAVE_SUCCESSFULL", SELECTED_LANGUAGE); }
        }

        internal static string UTIL_MSG_NO_SAVE_RESULT
        {
            get { return m_objLocalLibrary.GetString("UTIL_MSG_NO_SAVE_RESULT", SELECTED_LANGUAGE); }
        }

        internal static string NO_ITEM_CHECKED_FORSEARCH
        {
            get { return m_objLocalLibrary.GetString("NO_ITEM_CHECKED_FORSEARCH", SELECTED_LANGUAGE); }
        }

        internal static string SAVE_FAIL
        {
            get { return m_objLocalLibrary.GetString("SAVE_FAIL", SELECTED_LANGUAGE); }
        }

        internal static string DUPLICATE_RESULT_NAME
        {
            get {return m_objLocalLibrary.GetString("DUPLICATE_RESULT_NAME", SELECTED_LANGUAGE); }
        }

        internal static string ENTER_RESULT_NAME
        {
            get {return m_objLocalLibrary.GetString("ENTER_RESULT_NAME", SELECTED_LANGUAGE); }
        }

        internal static string SPECIFY_SEARCH_STRING
        {
            get { return m_objLocalLibrary.GetString("SPECIFY_SEARCH_STRING", SELECTED_LANGUAGE); }
        }

        internal static string SPECIFY_TWO_WORDS
        {
            get { return m_objLocalLibrary.GetString("SPECIFY_TWO_WORDS", SELECTED_LANGUAGE); }
        }

        internal static string NO_SAVED_RESULTS_FOUND
        {
            get { return m_objLocalLibrary.GetString("NO_SAVED_RESULTS_FOUND", SELECTED_LANGUAGE); }
        }

        internal static string UTIL_MSG_ALL_FIELDS_ADDED
        {
            get { return m_objLocalLibrary.GetString("UTIL_MSG_ALL_FIELDS_ADDED", SELECTED_LANGUAGE); }
        }

        internal static string UTIL_MSG_FIELD_IN_USE
        {
            get {return m_objLocalLibrary.GetString("UTIL_MSG_FIELD_IN_USE", SELECTED_LANGUAGE); }
        }

        internal static string UTIL_MSG_ENTER_ALL_DETAILS
        {
            get {return m_objLocalLibrary.GetString("UTIL_MSG_ENTER_ALL_DETAILS", SELECTED_LANGUAGE); }
        }

        internal static string UTIL_MSG_INVALD_DATE_FILETER_RANGE
        {
            get { return m_objLocalLibrary.GetString("UTIL_MSG_INVALD_DATE_FILETER_RANGE", SELECTED_LANGUAGE); }
        }
        internal static string INDEXING_IS_INPROCRESS
        {
            get { return m_objLocalLibrary.GetString("INDEXING_IS_INPROCRESS", SELECTED_LANGUAGE); }
        }
        #endregion

        internal class SearchModeoptions
        {
        }

        internal class constants
        {
            internal class MailViewTabs
            {
            }
        }

        /// <summary>
        /// Cache for NoPreviewAvailableBytes; null means not yet encoded or the last encoding
        /// failed.
        /// </summary>
        static byte[] NoPreviewAvailableArr = null;

        /// <summary>
        /// The first read encodes the no_preview_available resource with PNG as the fallback
        /// format, and later reads return the same array. If encoding returns null, the field stays
        /// null and the next read tries again. Every caller shares one array, so changing its
        /// contents changes it for all.
        /// </summary>
        internal static byte[] NoPreviewAvailableBytes
        {
            get
            {
                if (NoPreviewAvailableArr == null)
                {
                    NoPreviewAvailableArr = imageToByteArray(Properties.Resources.no_preview_available, System.Drawing.Imaging.ImageFormat.Png);
                }
                return NoPreviewAvailableArr;
            }
        }

        /// <summary>
        /// Encodes an image to bytes in the format it was loaded from, using DefaultFormat only
        /// when that format is none of the ones listed. It returns null for a null image or when
        /// saving throws.
        /// </summary>
        private static byte[] imageToByteArray(System.Drawing.Image imageIn, System.Drawing.Imaging.ImageFormat DefaultFormat)
        {
            try
            {
                if (imageIn != null)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // ImageFormat.Equals compares format GUIDs. For example, a Bitmap created
                        // in memory has RawFormat MemoryBmp, matches no branch, and is saved in
                        // DefaultFormat.
                        if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                            imageIn.Save(ms, imageIn.RawFormat);
                        else if (imageIn.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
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
                        {
                            //use the default supplied in the method
                            imageIn.Save(ms, DefaultFormat);
                        }

                        // ToArray copies the written bytes into a new array, so the result
                        // outlives the disposed stream.
                        return ms.ToArray();
                    }
                }
                else
                    return null;
            }
            catch (Exception Ex)
            {
                // The error is logged and swallowed, so callers see only a null result.
                SearchUserControl.LogError("MessageClass", "imageToByteArray", Ex);
            }
            return null;
        }

        /// <summary>
        /// Converts the item-type enum to PrinoVex.ISearch.ISearch.MessagingItemType by comparing
        /// member names in lower case, not numeric values. Any name that matches no branch gives
        /// NONE.
        /// </summary>
        public static PrinoVex.ISearch.ISearch.MessagingItemType GetMessagingTypeOfISearch(MessagingItemType messagingItemType)
        {
            PrinoVex.ISearch.ISearch.MessagingItemType mt = PrinoVex.ISearch.ISearch.MessagingItemType.NONE;

            // For example, an input member named "Mail" lowers to "mail" and matches MAIL. Case
            // alone never prevents a match.
            if (messagingItemType.ToString().ToLower() == PrinoVex.ISearch.ISearch.MessagingItemType.MAIL.ToString().ToLower())
                mt = PrinoVex.ISearch.ISearch.MessagingItemType.MAIL;
            else if (messagingItemType.ToString().ToLower() == PrinoVex.ISearch.ISearch.MessagingItemType.ATTACHMENT.ToString().ToLower())
                mt = PrinoVex.ISearch.ISearch.MessagingItemType.ATTACHMENT;
            else if (messagingItemType.ToString().ToLower() == PrinoVex.ISearch.ISearch.MessagingItemType.CONTACT.ToString().ToLower())
                mt = PrinoVex.ISearch.ISearch.MessagingItemType.CONTACT;
            else if (messagingItemType.ToString().ToLower() == PrinoVex.ISearch.ISearch.MessagingItemType.CALENDAR.ToString().ToLower() || messagingItemType.ToString().ToLower() == MessagingItemType.CALENDAR.ToString().ToLower())
                mt = PrinoVex.ISearch.ISearch.MessagingItemType.CALENDAR;
            return mt;
        }
    }
}
