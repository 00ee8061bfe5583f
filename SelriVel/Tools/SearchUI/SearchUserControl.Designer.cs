using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelriVel.Tools.SearchUI.Classes;
using SelriVel.Tools.SearchUI.UserControls;

namespace SelriVel.Tools.SearchUI
{
    public partial class SearchUserControl
    {
        /// <summary>
        /// Creates the controls the code uses. Left: tool strip, caption, search tabs (row 2),
        /// filter panel (row 3), result bar and result tabs; right: the preview (splitContainer1.Panel2).
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolTip = new ToolTip(this.components);
            this.splitContainer1 = new NonFlickerSplitContainer();
            this.tableLayoutLeftPanel = new TableLayoutPanel();
            this.toolStripSearch = new ToolStrip();
            this.toolStripDropDownButton1 = new ToolStripDropDownButton();
            this.startSearchToolStripMenuItem = new ToolStripMenuItem();
            this.stopSearchToolStripMenuItem = new ToolStripMenuItem();
            this.closeSearchResultsToolStripMenuItem = new ToolStripMenuItem();
            this.openSavedSearchResultsToolStripMenuItem = new ToolStripMenuItem();
            this.saveSearchResultToolStripMenuItem = new ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.btnStartNewSearch = new ToolStripButton();
            this.btnStopSearch = new ToolStripButton();
            this.btnCloseSearchResults = new ToolStripButton();
            this.btnOpenSavedSearchResults = new ToolStripButton();
            this.btnSaveSearchResult = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripButtonAutoPreview = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripButtonSearchSettings = new ToolStripButton();
            this.toolStripButtonIndexStatus = new ToolStripButton();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripBtn_AddKeywords = new ToolStripButton();
            this.lblSearch = new Label();
            this.tabControl_Search = new TabControl();
            this.tabPage_GeneralSearch = new TabPage();
            this.tableLayoutPnl_GeneralSearch = new TableLayoutPanel();
            this.pnlGlobalFilter = new Panel();
            this.txtSearchString = new TextBox();
            this.Combx_GlobalConjection = new ComboBox();
            this.btnSearch = new Button();
            this.btnLoadWordsFromFile = new Button();
            this.btnExpandQueryBuilder = new Button();
            this.tabPage_PreDefined = new TabPage();
            this.PreDefinedSearchUserControl = new PreDefinedSearch();
            this.tabPage_AdvanceSearch = new TabPage();
            this.AdvanceSearchUserControl = new AdvanceSearch();
            this.tabPage_Proximity = new TabPage();
            this.proximitySearch1 = new ProximitySearch();
            this.pnlFilter = new Panel();
            this.pnlSettings = new Panel();
            this.checkAllItem = new CheckBox();
            this.lblResult = new Label();
            this.lblFoundItems_ = new Label();
            this.lblFoundItems = new Label();
            this.lblStartIndex = new Label();
            this.lblEndIndex = new Label();
            this.lblLoadingResultCount = new Label();
            this.lblProcessing = new Label();
            this.pictureBoxProgressIndicator = new PictureBox();
            this.pnlSearchResult = new Panel();
            this.CustomTabSearchResult = new TabControl();
            this.lblNoResult = new Label();
            this.btnSearchProgress = new Button();
            this.btnStopCurrentSearch = new Button();
            this.backgroundWorkerStartSearch = new BackgroundWorker();
            this.bgWorkerOpenSavedResult = new BackgroundWorker();

            this.SuspendLayout();

            // tool strip
            this.toolStripDropDownButton1.Text = "Search";
            this.toolStripDropDownButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new ToolStripItem[] {
                this.startSearchToolStripMenuItem, this.stopSearchToolStripMenuItem, this.closeSearchResultsToolStripMenuItem,
                this.openSavedSearchResultsToolStripMenuItem, this.saveSearchResultToolStripMenuItem, this.saveAsToolStripMenuItem });
            this.saveAsToolStripMenuItem.Text = "Save as";
            foreach (ToolStripButton b in new[] { btnStartNewSearch, btnStopSearch, btnCloseSearchResults, btnOpenSavedSearchResults,
                btnSaveSearchResult, toolStripButtonAutoPreview, toolStripButtonSearchSettings, toolStripButtonIndexStatus, toolStripBtn_AddKeywords })
                b.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btnStartNewSearch.Text = "New search";
            this.btnStopSearch.Text = "Stop";
            this.toolStripButtonIndexStatus.Text = "Index status";
            this.toolStripSearch.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripSearch.Dock = DockStyle.Fill;
            this.toolStripSearch.LayoutStyle = ToolStripLayoutStyle.Flow;
            this.toolStripSearch.Items.AddRange(new ToolStripItem[] {
                this.toolStripDropDownButton1, this.toolStripSeparator1, this.btnStartNewSearch, this.btnStopSearch,
                this.btnCloseSearchResults, this.btnOpenSavedSearchResults, this.btnSaveSearchResult, this.toolStripSeparator2,
                this.toolStripButtonAutoPreview, this.toolStripSeparator3, this.toolStripButtonSearchSettings,
                this.toolStripButtonIndexStatus, this.toolStripSeparator4, this.toolStripBtn_AddKeywords });

            // caption
            this.lblSearch.Text = "Search";
            this.lblSearch.Dock = DockStyle.Fill;
            this.lblSearch.TextAlign = ContentAlignment.MiddleLeft;

            // general search: text, conjunction, search, load words, query builder toggle
            this.txtSearchString.Location = new Point(3, 8);
            this.txtSearchString.Size = new Size(200, 22);
            this.txtSearchString.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            this.Combx_GlobalConjection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Combx_GlobalConjection.Location = new Point(208, 8);
            this.Combx_GlobalConjection.Size = new Size(70, 22);
            this.Combx_GlobalConjection.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSearch.Text = "Search";
            this.btnSearch.Location = new Point(283, 6);
            this.btnSearch.Size = new Size(65, 26);
            this.btnSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnLoadWordsFromFile.Text = "...";
            this.btnLoadWordsFromFile.Location = new Point(352, 6);
            this.btnLoadWordsFromFile.Size = new Size(30, 26);
            this.btnLoadWordsFromFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnExpandQueryBuilder.Location = new Point(386, 6);
            this.btnExpandQueryBuilder.Size = new Size(26, 26);
            this.btnExpandQueryBuilder.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pnlGlobalFilter.Dock = DockStyle.Fill;
            this.pnlGlobalFilter.Size = new Size(416, 40);
            this.pnlGlobalFilter.Controls.AddRange(new Control[] { this.txtSearchString, this.Combx_GlobalConjection,
                this.btnSearch, this.btnLoadWordsFromFile, this.btnExpandQueryBuilder });
            this.tableLayoutPnl_GeneralSearch.Dock = DockStyle.Fill;
            this.tableLayoutPnl_GeneralSearch.ColumnCount = 1;
            this.tableLayoutPnl_GeneralSearch.RowCount = 1;
            this.tableLayoutPnl_GeneralSearch.Controls.Add(this.pnlGlobalFilter, 0, 0);
            this.tabPage_GeneralSearch.Name = "tabPage_GeneralSearch";
            this.tabPage_GeneralSearch.Controls.Add(this.tableLayoutPnl_GeneralSearch);
            this.PreDefinedSearchUserControl.Dock = DockStyle.Fill;
            this.tabPage_PreDefined.Name = "tabPage_PreDefined";
            this.tabPage_PreDefined.Controls.Add(this.PreDefinedSearchUserControl);
            this.AdvanceSearchUserControl.Dock = DockStyle.Fill;
            this.tabPage_AdvanceSearch.Name = "tabPage_AdvanceSearch";
            this.tabPage_AdvanceSearch.AutoScroll = true;
            this.tabPage_AdvanceSearch.Controls.Add(this.AdvanceSearchUserControl);
            this.proximitySearch1.Dock = DockStyle.Fill;
            this.tabPage_Proximity.Name = "tabPage_Proximity";
            this.tabPage_Proximity.Controls.Add(this.proximitySearch1);
            this.tabControl_Search.Dock = DockStyle.Fill;
            this.tabControl_Search.TabPages.AddRange(new TabPage[] { this.tabPage_GeneralSearch, this.tabPage_PreDefined,
                this.tabPage_AdvanceSearch, this.tabPage_Proximity });

            // filter panel (the FiltersUserControl is added by code)
            this.pnlFilter.Dock = DockStyle.Fill;
            this.pnlFilter.Size = new Size(416, 200);

            // result bar
            this.checkAllItem.AutoSize = true;
            this.checkAllItem.Location = new Point(3, 6);
            this.lblResult.AutoSize = true;
            this.lblResult.Location = new Point(110, 8);
            this.lblFoundItems_.AutoSize = true;
            this.lblFoundItems_.Location = new Point(170, 8);
            this.lblFoundItems.AutoSize = true;
            this.lblFoundItems.Location = new Point(250, 8);
            this.lblStartIndex.AutoSize = true;
            this.lblStartIndex.Location = new Point(300, 8);
            this.lblEndIndex.AutoSize = true;
            this.lblEndIndex.Location = new Point(340, 8);
            this.lblLoadingResultCount.AutoSize = true;
            this.lblLoadingResultCount.Location = new Point(110, 8);
            this.lblLoadingResultCount.Visible = false;
            this.lblProcessing.AutoSize = true;
            this.lblProcessing.Location = new Point(380, 8);
            this.lblProcessing.Visible = false;
            this.pictureBoxProgressIndicator.Location = new Point(86, 6);
            this.pictureBoxProgressIndicator.Size = new Size(18, 18);
            this.pictureBoxProgressIndicator.Visible = false;
            this.pnlSettings.Dock = DockStyle.Fill;
            this.pnlSettings.Controls.AddRange(new Control[] { this.checkAllItem, this.pictureBoxProgressIndicator, this.lblResult,
                this.lblLoadingResultCount, this.lblFoundItems_, this.lblFoundItems, this.lblStartIndex, this.lblEndIndex, this.lblProcessing });

            // result tabs
            this.CustomTabSearchResult.Dock = DockStyle.Fill;
            this.lblNoResult.AutoSize = true;
            this.lblNoResult.Location = new Point(150, 40);
            this.lblNoResult.Visible = false;
            this.btnSearchProgress.Text = "Searching...";
            this.btnSearchProgress.Location = new Point(120, 60);
            this.btnSearchProgress.Size = new Size(110, 26);
            this.btnSearchProgress.Visible = false;
            this.btnStopCurrentSearch.Text = "Stop";
            this.btnStopCurrentSearch.Location = new Point(235, 60);
            this.btnStopCurrentSearch.Size = new Size(60, 26);
            this.btnStopCurrentSearch.Visible = false;
            this.pnlSearchResult.Dock = DockStyle.Fill;
            this.pnlSearchResult.Controls.AddRange(new Control[] { this.btnSearchProgress, this.btnStopCurrentSearch, this.lblNoResult,
                this.CustomTabSearchResult });

            // left layout: rows 0 tool strip, 1 caption, 2 search tabs, 3 filters, 4 result bar, 5 results
            this.tableLayoutLeftPanel.Dock = DockStyle.Fill;
            this.tableLayoutLeftPanel.ColumnCount = 1;
            this.tableLayoutLeftPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutLeftPanel.RowCount = 6;
            this.tableLayoutLeftPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutLeftPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutLeftPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 150F));
            this.tableLayoutLeftPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutLeftPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutLeftPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutLeftPanel.Controls.Add(this.toolStripSearch, 0, 0);
            this.tableLayoutLeftPanel.Controls.Add(this.lblSearch, 0, 1);
            this.tableLayoutLeftPanel.Controls.Add(this.tabControl_Search, 0, 2);
            this.tableLayoutLeftPanel.Controls.Add(this.pnlFilter, 0, 3);
            this.tableLayoutLeftPanel.Controls.Add(this.pnlSettings, 0, 4);
            this.tableLayoutLeftPanel.Controls.Add(this.pnlSearchResult, 0, 5);

            // split: sized before the splitter is placed, then docked
            this.Size = new Size(1200, 720);
            this.splitContainer1.Size = new Size(1200, 720);
            this.splitContainer1.SplitterDistance = 640;
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutLeftPanel);
            this.Controls.Add(this.splitContainer1);

            // handlers
            this.Load += this.SearchUserControl_Load;
            this.Leave += this.SearchPanel_DeSelect;
            this.pnlGlobalFilter.Click += this.control_Click;
            this.startSearchToolStripMenuItem.Click += this.startSearchToolStripMenuItem_Click;
            this.btnStartNewSearch.Click += this.startSearchToolStripMenuItem_Click;
            this.stopSearchToolStripMenuItem.Click += this.stopSearchToolStripMenuItem_Click;
            this.btnStopSearch.Click += this.stopSearchToolStripMenuItem_Click;
            this.btnStopCurrentSearch.Click += this.stopSearchToolStripMenuItem_Click;
            this.closeSearchResultsToolStripMenuItem.Click += this.closeSearchResultsToolStripMenuItem_Click;
            this.btnCloseSearchResults.Click += this.closeSearchResultsToolStripMenuItem_Click;
            this.openSavedSearchResultsToolStripMenuItem.Click += this.btnOpenSavedResult_Click;
            this.btnOpenSavedSearchResults.Click += this.btnOpenSavedResult_Click;
            this.saveSearchResultToolStripMenuItem.Click += this.btnSaveResult_Click;
            this.btnSaveSearchResult.Click += this.btnSaveResult_Click;
            this.saveAsToolStripMenuItem.Click += this.btnSaveResultAs_Click;
            this.toolStripButtonAutoPreview.Click += this.toolStripButtonAutoPreview_Click;
            this.toolStripButtonSearchSettings.Click += this.toolStripButtonSearchSettings_Click;
            this.toolStripButtonIndexStatus.Click += this.toolStripButtonIndexStatus_Click;
            this.toolStripBtn_AddKeywords.Click += this.toolStripBtn_AddKeywords_Click;
            this.txtSearchString.TextChanged += this.txtSearchString_TextChanged;
            this.txtSearchString.KeyPress += this.txtSearchString_KeyPress;
            this.btnSearch.Click += this.btnSearch_Click;
            this.btnLoadWordsFromFile.Click += this.btnLoadWordsFromFile_Click;
            this.btnExpandQueryBuilder.Click += this.btnExpandQueryBuilder_Click;
            this.tabControl_Search.SelectedIndexChanged += this.tabControl_Search_SelectedIndexChanged;
            this.CustomTabSearchResult.SelectedIndexChanged += this.CustomTabSearchResult_SelectedIndexChanged;
            this.checkAllItem.CheckedChanged += this.checkAllItem_CheckedChanged;
            this.pnlSearchResult.SizeChanged += this.pnlSearchResult_SizeChanged;
            this.backgroundWorkerStartSearch.DoWork += this.backgroundWorkerStartSearch_DoWork;
            this.backgroundWorkerStartSearch.RunWorkerCompleted += this.backgroundWorkerStartSearch_RunWorkerCompleted;
            this.bgWorkerOpenSavedResult.DoWork += this.bgWorkerOpenSavedResult_DoWork;
            this.bgWorkerOpenSavedResult.RunWorkerCompleted += this.bgWorkerOpenSavedResult_RunWorkerCompleted;
            this.PreDefinedSearchUserControl.StartSearchClickedEvent += this.PreDefinedSearchUserControl_StartSearchClickedEvent;
            this.PreDefinedSearchUserControl.StopSearchClickedEvent += this.PreDefinedSearchUserControl_StopSearchClickedEvent;
            this.PreDefinedSearchUserControl.SetHighlightingColorToParentControlEvent += this.PreDefinedSearchUserControl_SetHighlightingColorToParentControlEvent;
            this.PreDefinedSearchUserControl.GetSearchFolderIdsForPreDefinedSearchEvent += this.PreDefinedSearchUserControl_GetSearchFolderIdsForPreDefinedSearchEvent;
            this.PreDefinedSearchUserControl.GetFieldsToSearchInEvent += this.PreDefinedSearchUserControl_GetFieldsToSearchInEvent;
            this.PreDefinedSearchUserControl.AddLogEvent += this.PreDefinedSearchUserControl_AddLogEvent;
            this.AdvanceSearchUserControl.StartSearchClickedEvent += this.AdvanceSearchUserControl_StartSearchClickedEvent;
            this.AdvanceSearchUserControl.StopSearchClickedEvent += this.AdvanceSearchUserControl_StopSearchClickedEvent;
            this.AdvanceSearchUserControl.SetHighlightingColorToParentControlEvent += this.AdvanceSearchUserControl_SetHighlightingColorToParentControlEvent;
            this.AdvanceSearchUserControl.ControlExpandedEvent += this.AdvanceSearchUserControl_ControlExpandedEvent;
            this.AdvanceSearchUserControl.ControlUnExpandedEvent += this.AdvanceSearchUserControl_ControlUnExpandedEvent;
            this.AdvanceSearchUserControl.GetSearchFolderIDsEvent += this.AdvanceSearchUserControl_GetSearchFolderIDsEvent;
            this.AdvanceSearchUserControl.GetProperFieldNameEvent += this.AdvanceSearchUserControl_GetProperFieldNameEvent;
            this.AdvanceSearchUserControl.AddLogEvent += this.AdvanceSearchUserControl_AddLogEvent;
            this.proximitySearch1.StartSearchClickedEvent += this.proximitySearch1_StartSearchClickedEvent;
            this.proximitySearch1.StopSearchClickedEvent += this.proximitySearch1_StopSearchClickedEvent;

            this.ResumeLayout(false);
        }
    }
}
