using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using CG.Controls.Grid;
using SelriVel.Tools.SearchUI.Classes;
using log4net;
using SysFramework.Tools.SysMVPCommon;
using SysFramework.Widgets.SysMessagingPreviewList;
using SysFramework.Widgets.SysMessagingPreviewList.TabControls;
using SelriVel.Tools.SearchUI.UserControls;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl : MVPUserControlView
    {
        #region Variables

        const string CLASSNAME = "SearchUserControl";
        int m_referenceCountProgressIndicator;
        object m_ProgressIndicatorLock;
        BusinessLogic m_objBusinessLogicLayer;
        List<object> m_folderIdArray;
        List<string> m_ReaderIdArray;
        string m_savedResult_name;
        // The saved result being opened, until the search that the open starts takes its name back.
        string m_openedResultName = string.Empty;
        /// <summary>
        /// A new control starts as not started until a search changes the state or the host sets
        /// SearchState.
        /// </summary>
        enumSearchState m_searchState = enumSearchState.None;
        /// <summary>
        /// Starts as an empty string, not null, so the getter returns "" until a path is assigned.
        /// </summary>
        string m_gridViewHeadersFileName = "";
        /// <summary>
        /// Stays null until the host assigns a menu through GridViewContextMenu.
        /// </summary>
        ContextMenuStrip m_GridViewContextMenu = null;
        string m_PreviouslySelectedMailsEmlFilePath;
        /// <summary>
        /// Stays null until the host assigns a path.
        /// </summary>
        string m_PreviewFolderPath = null;
        Dictionary<string, TabPage> m_resultTabPages;
        
        /// <summary>
        /// Each search kind has its own worker, created with the control, so the three kinds never
        /// share one BackgroundWorker instance.
        /// </summary>
        BackgroundWorker m_AdvanceSearchBackGroundWorker = new BackgroundWorker();
        BackgroundWorker m_PreDefinedSearchBackGroundWorker = new BackgroundWorker();
        BackgroundWorker m_ProximitySearchBackgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Starts at zero.
        /// </summary>
        private float m_Control_Prev_ExpansionHeight = 0F;

        //User Interface Settings
        /// <summary>
        /// Variable for TabPages
        /// </summary>
        private string m_TabPage_AdvanceSearch;
        private string m_TabPage_PreDefinedSearch;
        private string m_TabPage_GeneralSearch;
        private string m_TabPage_Proximity;

        /// <summary>
        /// False by default.
        /// </summary>
        private bool m_CheckAll;
        private Color m_Control_Default_Color;
        Dictionary<string, Color> m_TabNameAndBackColor;

        SearchType m_CurrentSearchType;
    

        Dictionary<string, Image> m_HeaderColNamesAndTheirImages;

        private bool m_ShowPreDefinedSearch;
        private bool m_ShowAdvanceSearch;
        private bool m_ShowProximitySearch;
        SysFramework.Widgets.SysMessagingPreviewList.TabControls.SysPreviewTabControl.TabsVisibilityDetails m_MailTabsVisibility;
        SysFramework.Widgets.SysMessagingPreviewList.TabControls.SysPreviewTabControl.TabsVisibilityDetails m_AttachmentTabsVisibility;
        SysFramework.Widgets.SysMessagingPreviewList.TabControls.SysPreviewTabControl.TabsVisibilityDetails m_CalendarTabsVisibility;
        string m_SaveSearchResultsStoragePath;

        private SysMailPreviewTabControl m_MailPreviewTabControl;
        private SysCalendarPreviewTabControl m_CalendarPreviewTabControl;
        private SysContactPreviewTabControl m_ContactPreviewTabControl;
        private SysAttachmentPreviewTabControl m_AttachmentPreviewTabControl;

        FiltersUserControl m_filterUserControl = null;
        AcceptSearchResultName m_FormAcceptSearchResultName = null;
        SavedSearchResultsForm m_SavedSearchResultsForm = null;
        SearchSettingsForm m_searchSettingsForm;
        #endregion

        #region Controls

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private Button button1;
        private Button button2;
        private TextBox textBox1;
        private Panel panel2;
        private Panel panel3;
        private ComboBox comboBox1;
        private ToolTip toolTip;
        private DataGridViewTextBoxColumn Criteria;
        private TableLayoutPanel tableLayoutLeftPanel;
        private Label lblSearch;
        private TextBox txtSearchString;
        private Panel pnlSettings;
        private Label lblResult;
        private Label lblFoundItems;
        private Label lblFoundItems_;
        private Panel pnlSearchResult;
        private TabControl CustomTabSearchResult;
        private Button btnSearchProgress;
        private Label lblNoResult;
        private Button btnLoadWordsFromFile;
        private Button btnOpenSavedResult;
        private Button btnSaveResult;
        private ToolStrip toolStripSearch;
        private ToolStripDropDownButton toolStripDropDownButton1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem openSavedSearchResultsToolStripMenuItem;
        private ToolStripMenuItem saveSearchResultToolStripMenuItem;
        private ToolStripMenuItem startSearchToolStripMenuItem;
        private ToolStripMenuItem closeSearchResultsToolStripMenuItem;
        private ToolStripMenuItem stopSearchToolStripMenuItem;
        private ToolStripButton btnStartNewSearch;
        private ToolStripButton btnStopSearch;
        private ToolStripButton btnCloseSearchResults;
        private ToolStripButton btnOpenSavedSearchResults;
        private ToolStripButton btnSaveSearchResult;
        private Panel pnlGlobalFilter;
        private Button btnExpandQueryBuilder;
        private Button btnStopCurrentSearch;
        private ToolStripButton toolStripButtonAutoPreview;
        private ToolStripSeparator toolStripSeparator2;
        private PictureBox pictureBoxProgressIndicator;
        private Label lblLoadingResultCount;
        private BackgroundWorker backgroundWorkerStartSearch;
        private ToolStripSplitButton toolStripSplitButtonSave;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private Label lblStartIndex;
        private Label lblEndIndex;
        private NonFlickerSplitContainer splitContainer1;
        private BackgroundWorker bgWorkerOpenSavedResult;
        private PictureBox pictureBoxShowProgress;
        private Panel pnlFilter;
        private ToolStripButton toolStripButtonSearchSettings;
        private ToolStripButton toolStripButtonIndexStatus;
        private ToolStripSeparator toolStripSeparator3;
        private Label lblProcessing;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton toolStripBtn_AddKeywords;
        private TabControl tabControl_Search;
        private TabPage tabPage_GeneralSearch;
        private TableLayoutPanel tableLayoutPnl_GeneralSearch;
        private TabPage tabPage_PreDefined;
        private TabPage tabPage_AdvanceSearch;
        private PreDefinedSearch PreDefinedSearchUserControl;
        private AdvanceSearch AdvanceSearchUserControl;
        public CheckBox checkAllItem;
        private TabPage tabPage_Proximity;
        private ComboBox Combx_GlobalConjection;
        private ProximitySearch proximitySearch1;
        private Button btnSearch;

        #endregion

        #region EVENTS and DELEGATES

        #region UI Helper Events and Delegates

        /// <summary>
        /// GetFocus only reports focus for windows that belong to the calling thread's message
        /// queue. It must be called on the UI thread to see this control's windows.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr GetFocus();
        /// <summary>
        /// Releases a GDI handle. Handles such as those returned by Bitmap.GetHbitmap are not freed
        /// by the garbage collector, so each one must be passed here exactly once.
        /// </summary>
        [DllImport("Gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);
        public delegate void SearchFinishedDelegate();


        /// <summary>
        /// Each event is null when nothing has subscribed, so code that raises it must check for
        /// null first.
        /// </summary>
        public event OnGetSearchResultsDelegate OnGetSearchResults;
        public event ResetSearchDelegate OnResetSearch;
        public event StopSearchEngine OnStopSearchEngine;
        public event GetFolderIDs OnGetFolderID;
        public event GetReaderIDs OnGetReaderID;
        public event SelectFolders OnSelectFolders;
        public event StartSearchEventHandler OnSearchClick;
        public event SearchProcessStarted OnSearchStarted;
        public event SearchProcessCompleted OnSearchCompleted;
        public event requestResultObjectEventHandler OnResultRequest;


        private Dictionary<string, string> m_SysPreviewTabControl_RequestTagDescription(string TagName, object p_itemID)
        {
            try
            {
                // A null item ID skips the lookup, and any exception from it is logged rather than
                // rethrown, so callers must accept null for both an absent item and a failed
                // lookup.
                if (!(p_itemID is null))
                return m_OnRequestTagDescription(TagName, p_itemID);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown; control falls through to the null return
                // below.
                LogError("SearchUserControl", "m_SysPreviewTabControl_RequestTagDescription", ex);
            }
            finally
            {
                p_itemID = null;
            }
            return null;
        }

        #endregion

        public string ProductName
        {
            get
            {
                // The product name is held in shared MessageClass state, so setting it on one
                // instance changes it for all of them.
                return MessageClass.PRODUCT_NAME;
            }
            set
            {
                MessageClass.PRODUCT_NAME = value;
            }
        }
        /// <summary>
        /// variable to save search results in this storage path - will be used in 'advance search control' - controller
        /// </summary>
        public string SaveSearchResultsStoragePath
        {
            // Stored per instance, not in MessageClass, so each control can save results to its
            // own path.
            get
            {
                return m_SaveSearchResultsStoragePath;
            }
            set
            {
                m_SaveSearchResultsStoragePath = value;
            }
        }
        /// <summary>
        /// property to give the col names and their respective header images
        /// </summary>
        public Dictionary<string, Image> ColumnNamesAndTheirHeaderImages
        {
            get
            {
                // This reads the shared MessageClass dictionary, not the instance field of the
                // same name, so all instances see one set of header images and the last assignment
                // wins.
                return MessageClass.m_HeaderColNamesAndTheirImages;
            }
            set
            {
                MessageClass.m_HeaderColNamesAndTheirImages = value;
            }
        }

        /// <summary>
        /// This property sets the visibility of partial search tab in search control
        /// </summary>
        public bool ShowPreDefinedSearch
        {
            get
            {
                return m_ShowPreDefinedSearch;
            }
            set
            {
                // Only stores the flag. The getter returns exactly the last value assigned, false
                // by default.
                m_ShowPreDefinedSearch = value;
            }
        }
        /// <summary>
        /// this property sets the visibility of Advance Search tab
        /// </summary>
        public bool ShowAdvanceSearch
        {
            get
            {
                return m_ShowAdvanceSearch;
            }
            set
            {
                // Only stores the flag. The getter returns exactly the last value assigned, false
                // by default.
                m_ShowAdvanceSearch = value;
            }
        }
        
        /// <summary>
        /// this property sets the visibility of Proximity Search tab
        /// </summary>
        public bool ShowProximitySearch
        {
            get
            {
                return m_ShowProximitySearch;
            }
            set
            {
                // Only stores the flag. The getter returns exactly the last value assigned, false
                // by default.
                m_ShowProximitySearch = value;
            }
        }

        /// <summary>
        /// catch this property to provide the information about the visibility of tabs in preview pane while mail is selected
        /// </summary>
        public SysFramework.Widgets.SysMessagingPreviewList.TabControls.SysPreviewTabControl.TabsVisibilityDetails MailTabs
        {
            get
            {
                // Holds whatever object or value was assigned, per instance; the mail, attachment
                // and calendar visibility settings are kept separately.
                return m_MailTabsVisibility;
            }
            set
            {
                m_MailTabsVisibility = value;
            }
        }
        /// <summary>
        /// catch this property to provide the information about the visibility of tabs in preview pane while attachment is selected
        /// </summary>
        public SysFramework.Widgets.SysMessagingPreviewList.TabControls.SysPreviewTabControl.TabsVisibilityDetails AttachmentTabs
        {
            get
            {
                return m_AttachmentTabsVisibility;
            }
            set
            {
                m_AttachmentTabsVisibility = value;
            }
        }
        /// <summary>
        /// catch this property to provide the information about the visibility of tabs in preview pane while calendar is selected
        /// </summary>
        public SysFramework.Widgets.SysMessagingPreviewList.TabControls.SysPreviewTabControl.TabsVisibilityDetails CalendarTabs
        {
            get
            {
                return m_CalendarTabsVisibility;
            }
            set
            {
                m_CalendarTabsVisibility = value;
            }
        }
        /// <summary>
        /// catch this property to throw your application's log object
        /// </summary>
        public ILog AppLogObject
        {
            get
            {
                // The log object is held in shared MessageClass state, so assigning it on one
                // instance redirects logging for every instance that goes through MessageClass.
                return MessageClass.m_objLogFile;
            }
            set
            {
                MessageClass.m_objLogFile = value;
            }
        }
        /// <summary>
        /// catch this property to set the headers in search results. Make sure to give entire file path to the xml file. Write the headers in xml file in the order you need. The syntax for the xml file is in this format, which is in xml format. &lt;header&gt; &lt;colorder&gt;ItemType,Tags, From, Subject, Sent, Size&lt;/colorder&gt; &lt;/header&gt;
        /// </summary>
        public string GridViewHeaders_XMLFileName
        {
            get
            {
                return m_gridViewHeadersFileName;
            }
            set
            {
                // The value is kept in two places: the getter returns this instance's field, while
                // other code reads the shared MessageClass copy. If another instance sets this
                // property later, the shared copy changes but this instance's getter does not.
                m_gridViewHeadersFileName = value;
                MessageClass.m_gridViewHeadersXMLFileName = value;
            }
        }
        /// <summary>
        /// catch this property to give the path of Indexes' xml file. Make sure to give full path of the xml file to this property
        /// </summary>
        public string Index_XMLFileName
        {
            get
            {
                // The path is held in shared MessageClass state, so every instance in the process
                // uses the last value assigned.
                return MessageClass.m_FiltersXMLFileName;
            }
            set
            {
                MessageClass.m_FiltersXMLFileName = value;
            }
        }
        /// <summary>
        /// this property will be used by another assemlby. catch this propery to set the state of search.
        /// </summary>
        public enumSearchState SearchState
        {
            get
            {
                return m_searchState;
            }
            // Any state is accepted at any time, with no check that the change is a valid
            // transition from the current state.
            set
            {
                m_searchState = value;
            }
        }
        /// <summary>
        /// catch this property to get and set the context menu for the tabpage we use for online mail preview
        /// </summary>
        public ContextMenuStrip GridViewContextMenu
        {
            get
            {
                return m_GridViewContextMenu;
            }
            set
            {
                m_GridViewContextMenu = value;
            }
        }
        /// <summary>
        /// Catch this string property to give the available path of the application. You can use this path location to have XML files for reading and writing.
        /// </summary>
        public string AppStoragePath
        {
            get
            {
                // The path is held in shared MessageClass state, so all instances read and write
                // XML under whichever path was assigned last.
                return MessageClass.m_AppStoragePath;
            }
            set
            {
                MessageClass.m_AppStoragePath = value;
            }
        }
        /// <summary>
        /// Catch this string property to give your own application's Image file path in the event of 'No PReview Available'
        /// </summary>
        public string Image_NoPreviewAvailableFilePath
        {
            get
            {
                // The path is held in shared MessageClass state, so all instances use the last
                // image path assigned.
                return MessageClass.str_Image_NoPreviewAvailableFilePath;
            }
            set
            {
                MessageClass.str_Image_NoPreviewAvailableFilePath = value;
            }
        }
        /// <summary>
        /// Catch this string property to give the path of xml file containing the data related to attachment icons definitions
        /// </summary>
        public string AttachmentIconPathXML
        {
            get
            {
                // The path is held in shared MessageClass state, so all instances use the last
                // value assigned.
                return MessageClass.m_AttachIconPathXML;
            }
            set
            {
                MessageClass.m_AttachIconPathXML = value;
            }
        }
        /// <summary>
        /// catch this property to change the common font used for all textrendering throughout the whole GCV module
        /// </summary>
        public System.Drawing.Font CommonFont
        {
            // MessageClass members are read through the type name, so this font is shared by every
            // SearchUserControl in the process, and setting it on one instance changes what the
            // others read.
            get
            {
                return MessageClass.m_font;
            }
            set
            {
                // The shared font is stored before SetFont walks the child controls, so if SetFont
                // throws, MessageClass keeps the new font even though some controls may still show
                // the old one.
                try
                {
                    // Cursor.Current only changes the cursor while this thread is busy. It is
                    // reset in the finally block regardless of outcome.
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    MessageClass.m_font = value;
                    SetFont(MessageClass.m_font, this.Controls);
                }
                catch (Exception exp)
                {
                    LogError("SearchUserControl", "Set property: CommonFont", exp);
                }
                finally
                {
                    // Runs on success and on failure, so the wait cursor set above is never left
                    // in place after this setter returns.
                    Cursor.Current = Cursors.Default;
                }
            }
        }
        /// <summary>
        /// if for reason you want to give Preview folder path - we may need it...Catch this to be safer
        /// </summary>
        /// <summary>
        /// Index field name of each search field item the highlighting reads.
        /// </summary>
        internal static Dictionary<SearchFieldItem, string> g_SearchFiledMapping = new Dictionary<SearchFieldItem, string> { { SearchFieldItem.Body, "Body" } };

        /// <summary>
        /// Opens the saved result through the business layer, then completes the search as the
        /// other paths do.
        /// </summary>
        private void populateSelectedResult(string p_name)
        {
            try
            {
                m_objBusinessLogicLayer.OpenSearchResult(p_name);
                SearchCompleted();
            }
            catch (Exception ex)
            {
                LogError(CLASSNAME, "populateSelectedResult", ex);
            }
        }

        private static bool IsRowOfFile(System.Data.DataRow p_row, string p_filePath)
        {
            return p_row["FilePath"].ToString() == p_filePath;
        }

        /// <summary>
        /// A file is reported once: not when it is already in the unindexed-files list.
        /// </summary>
        private static bool IsFileWithoutIndexToReport(string p_filePath)
        {
            return ViewManager.m_FilesWithoutIndex == null || !ViewManager.m_FilesWithoutIndex.Contains(p_filePath);
        }

        public string PreviewFolderPath
        {
            get
            {
                // Per-instance path with no validation, so any string, including null, can be
                // assigned.
                return m_PreviewFolderPath;
            }
            set
            {
                m_PreviewFolderPath = value;
            }
        }

        #endregion

    }
}
