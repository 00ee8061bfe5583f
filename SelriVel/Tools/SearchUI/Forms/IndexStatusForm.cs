/*
 * Shows each file selected in the search tree view next to its indexing status, in a borderless
 * dialog. The constructor builds the controls and then calls LoadFiles, which fills a two-column
 * table: a header row, then one row per file. For each file, DeserializeData reads the
 * binary-serialized DataTable in that file's root index folder and returns the stored status and
 * index storage path. LoadFiles then weighs that against shared ViewManager and Common state
 * (queue list, completion flag, indexing flag) to choose the label text and colour. Closing
 * through the IndexStatusForm_Close setter records the flag and closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Logger;
using SysFramework.Tools.SysButton;
using SysFramework.Tools.SysDataGridView;
using SysFramework.Tools.SysPanel;
using SysFramework.Tools.SysPictureBox;
using System.Data;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace SelriVel.Tools.SearchUI.Forms
{
    public class IndexStatusForm : Form
    {
        #region Public variables

        /// <summary>
        /// property to handling the close action
        /// </summary>
        internal bool IndexStatusForm_Close
        {
            get
            {
                return this.IndexStatusFormClose;
            }
            // Any assignment closes the form, including false, so callers should set it only when
            // the window is meant to go away.
            set
            {
                this.IndexStatusFormClose = value;
                this.Close();
            }
        }

        /// <summary>
        /// variable to store whether status window close click or not
        /// </summary>
        internal bool IndexStatusFormClose;
        #endregion

        #region Private variables
        /// <summary>
        /// Container.
        /// </summary>
        private IContainer components = null;
        //log file object creation.
        private Logger.ExceptionLogger m_LogObj = null;

        private SysFramework.Tools.SysPanel.SysPanel sysPanelBackground;
        private SysFramework.Tools.SysPanel.SysPanel sysPanel3;
        private SysFramework.Tools.SysPanel.SysPanel sysPanel2;
        private SysFramework.Tools.SysPanel.SysPanel pnlTitle;
        public SysFramework.Tools.SysDataGridView.SysDataGridView sysDataGridView;
        private SysFramework.Tools.SysButton.SysButton sysBtn_Close;
        private SysFramework.Tools.SysPictureBox.SysPictureBox sysPictureBoxPrinoVexIcon;
        private SysFramework.Tools.SysButton.SysLabel sysLabel_Title;
        /// <summary>
        /// Holds the header and file rows built by LoadFiles; it is reparented into scrollPanel at
        /// the end of InitializeComponent.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        /// <summary>
        /// Fills sysPanel3 with AutoScroll on, so a long file list scrolls instead of being
        /// clipped.
        /// </summary>
        private System.Windows.Forms.Panel scrollPanel;
        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent must run before LoadFiles, because LoadFiles adds rows to
        /// tableLayoutPanel, which is created there.
        /// </summary>
        public IndexStatusForm()
        {
            //inintializeing file search forms variables
            this.IndexStatusFormClose = false;
            this.components = null;
            //initialize default component.
            this.InitializeComponent();
            LoadFiles();
        }
        #endregion

        #region Events
        /// <summary>
        /// eventhandler for close button 
        /// called when the IndexstausWindow close button is clicked</summary>
        private void sysButton_Close_Click(object sender, EventArgs e)
        {
           
            //Initilize the flag
            this.IndexStatusForm_Close = true;
            this.Close();
            
        }
        /// <summary>
        /// Rebuilds the table from ViewManager.SelectedFilesFromSearchTreeView, one row per entry
        /// in enumeration order. Exceptions from DeserializeData, such as a locked or unreadable
        /// scanned file, are not caught here and reach the constructor.
        /// </summary>
        private void LoadFiles()
        {
            // Clearing controls, styles and the count lets the table be rebuilt from zero, so a
            // second call does not stack rows after the old ones.
            tableLayoutPanel.Controls.Clear();
            tableLayoutPanel.RowStyles.Clear();
            tableLayoutPanel.RowCount = 0;

            // Add Header
            tableLayoutPanel.RowCount++;
            // AutoSize rows take the height of their labels, including the 4-pixel top and bottom
            // padding.
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            Label lblHeaderFile = new Label()
            {
                Text = "File Path",
                Font = new Font("Segoe UI", 9, FontStyle.Bold),
                ForeColor = Color.Black,
                
                AutoSize = true,
                Dock = DockStyle.Fill,
                Padding=new Padding(0,4,0,4)
            };
            Label lblHeaderStatus = new Label()
            {
                Text = "Status",
                Font = new Font("Segoe UI", 9, FontStyle.Bold),
                ForeColor = Color.Black,
                
                AutoSize = true,
                Dock = DockStyle.Fill,
                Padding = new Padding(0, 4, 0, 4)
            };

            tableLayoutPanel.Controls.Add(lblHeaderFile, 0, 0);
            tableLayoutPanel.Controls.Add(lblHeaderStatus, 1, 0);

            // Row 0 is the header, so file rows start at 1. An empty selection leaves only the
            // header.
            int row = 1;
            foreach (string file in ViewManager.SelectedFilesFromSearchTreeView)
            {
                string encodedFile = file;
                    string indexStatus = null;
                    string indexPath=null;
                    bool indexPathExists = false;

                    // Add file path row
                    tableLayoutPanel.RowCount++;
                    tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                    // DeserializeData returns null when this folder or its scanned-file table is
                    // missing, or when no row matches the path. In that case status and path stay
                    // null.
                    string rootIndexFolderPath = ViewManager.GetIndexPath(encodedFile);
                    FileIndexInfo indexinfo = DeserializeData(encodedFile, rootIndexFolderPath);
                    if (indexinfo != null)
                    {
                        indexStatus = indexinfo.IndexStatus;
                        indexPath=indexinfo.IndexPath;
                    }
                    // An empty stored path leaves indexPathExists false, which sends the file to
                    // the "no index folder" branch below.
                    if (!string.IsNullOrEmpty(indexPath))
                        indexPathExists = Directory.Exists(indexPath);
                    // True when the queue list is null or contains the file, so a missing queue
                    // counts as queued.
                    bool isIndexInqueue = ViewManager.m_IndexInQueue != null && !ViewManager.m_IndexInQueue.Contains(encodedFile) ? false : true;
                    bool isindexNotCreated = ViewManager.m_FilesWithoutIndex != null && ViewManager.m_FilesWithoutIndex.Contains(encodedFile) ? true : false;

                    Label fileLabel = new Label()
                    {
                        Text = encodedFile,
                        AutoSize = true,
                        Dock = DockStyle.Fill,
                        
                        TextAlign = ContentAlignment.MiddleLeft,
                        Padding = new Padding(0, 4, 0, 4)
                    };

                    // Optional: Tooltip to show full file path on hover
                    ToolTip tip = new ToolTip();
                    tip.SetToolTip(fileLabel, encodedFile);

                    // Status text + color
                    Label statusLabel = new Label()
                    {
                        AutoSize = true,
                        Dock = DockStyle.Fill,
                        TextAlign = ContentAlignment.MiddleLeft,
                        Padding = new Padding(0,4, 0, 4)
                    };
                    // Starts from the stored status, which may be null. The branches below may
                    // replace it.
                    statusLabel.Text = indexStatus;
                    // Index folder present. Partially Indexed and InProgress are shown as stored.
                    // Otherwise, while indexing runs, is not complete and the file counts as
                    // queued, the label shows Pending, even over a stored Indexed. Any other
                    // status is orange. Example: stored status empty and no indexing running gives
                    // "Not Indexed" in DarkOrange.
                    if (indexPathExists)
                    {
                        if (string.IsNullOrEmpty(statusLabel.Text))
                        {
                            indexStatus = "Not Indexed";
                            statusLabel.Text = "Not Indexed";
                        }
                        if (indexStatus == "Partially Indexed")
                            statusLabel.ForeColor = Color.DarkOrange;
                        else if (indexStatus == "InProgress")
                            statusLabel.ForeColor = Color.DarkViolet;
                        else if (Common.IndexingItems && isIndexInqueue && !ViewManager.m_IndexComplete)
                        {
                            statusLabel.Text = "Pending";
                            statusLabel.ForeColor = Color.Yellow;
                        }
                        else if (indexStatus == "Indexed")
                        {
                            statusLabel.Text = "Indexed"; 
                            statusLabel.ForeColor = Color.Gray;
                        }
                        else
                            statusLabel.ForeColor = Color.DarkOrange;
                    }
                    else
                    {
                        // No index folder on disk. Only a stored InProgress is kept. Otherwise the
                        // label shows Pending while indexing runs and is not complete, or else
                        // "Not Indexed", even if the stored status says Indexed.
                        if (indexStatus == "InProgress")
                            statusLabel.ForeColor = Color.DarkViolet;
                        else if (Common.IndexingItems && !indexPathExists && !ViewManager.m_IndexComplete)
                        {
                            statusLabel.Text = "Pending";
                            statusLabel.ForeColor = Color.Yellow;
                        }
                        else
                        {
                            statusLabel.Text = "Not Indexed";
                            statusLabel.ForeColor = Color.DarkOrange;
                        }
                    }

                    // The file path goes in column 0 (80% width) and the status in column 1 (20%),
                    // both on the current row.
                    tableLayoutPanel.Controls.Add(fileLabel, 0, row);
                    tableLayoutPanel.Controls.Add(statusLabel, 1, row);
                    row++;
            }
        }
        /// <summary>
        /// Looks up one file's row in the scanned-file table kept in the root index folder. Returns
        /// null if the folder or file is missing, if the table lacks an IndexStatus column, or if
        /// no row matches.
        /// </summary>
        private IndexStatusForm.FileIndexInfo DeserializeData(string filePath, string m_RootIndexFolderPath)
        {
            FileInfo m_ScannedFile = null;
            FileStream m_FileStream = null;
            BinaryFormatter m_BinaryFormat = null;
            DataTable ScannedFileData = null;
            IndexStatusForm.FileIndexInfo fileInfo = null;
            if (Directory.Exists(m_RootIndexFolderPath))
            {
                m_ScannedFile = new FileInfo(Path.Combine(m_RootIndexFolderPath, UserInput.ScannedFileName));
                if (m_ScannedFile.Exists)
                {
                    // Opening with ReadWrite access but sharing only Read fails if another handle
                    // already has the file open for writing. The resulting IOException is not
                    // caught.
                    using (m_FileStream = new FileStream(m_ScannedFile.FullName, FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
                    {
                        m_BinaryFormat = new BinaryFormatter();
                        m_BinaryFormat.Binder = new SearchUserControl.ScannedFilesBinder();
                        // Anything other than a DataTable in the stream throws
                        // InvalidCastException here.
                        ScannedFileData = (DataTable)m_BinaryFormat.Deserialize(m_FileStream);
                        if (ScannedFileData != null && ScannedFileData.Columns.Contains("IndexStatus"))
                        {
                            foreach (DataRow _row in ScannedFileData.Rows)
                            {
                                // The comparison is exact and case-sensitive, and only the first
                                // matching row is used.
                                if ((_row["FilePath"].ToString() == filePath))
                                {
                                    fileInfo = new FileIndexInfo();
                                    // A DBNull cell becomes an empty string through ToString,
                                    // which LoadFiles treats like no status.
                                    fileInfo.IndexStatus = _row["IndexStatus"].ToString();
                                    // This assumes an IndexStoragePath column; only IndexStatus
                                    // was checked, so a table without it throws.
                                    fileInfo.IndexPath = _row["IndexStoragePath"].ToString();
                                    return fileInfo;
                                }
                            }
                        }
                    }

                }
            }
            return fileInfo;

        }
        #endregion

        #region Public methods
        /// <summary>
        /// method to clean all the resource used.
        /// </summary>
        /// <param name="disposing"> true or false </param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container created in InitializeComponent, then lets the base Form
            // release its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region IndexStatus Form Properties

        /// <summary>
        /// Carries the two values read from a matched scanned-file row back to LoadFiles.
        /// </summary>
        public class FileIndexInfo
        {
            public string IndexStatus { get; set; }

            public string IndexPath { get; set; }
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "IndexStatusForm";
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.sysPanelBackground = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysPanel3 = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysDataGridView = new SysFramework.Tools.SysDataGridView.SysDataGridView();
            this.sysPanel2 = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysBtn_Close = new SysFramework.Tools.SysButton.SysButton();
            this.pnlTitle = new SysFramework.Tools.SysPanel.SysPanel();
            this.sysPictureBoxPrinoVexIcon = new SysFramework.Tools.SysPictureBox.SysPictureBox();
            this.sysLabel_Title = new SysFramework.Tools.SysButton.SysLabel();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.scrollPanel = new System.Windows.Forms.Panel();
            this.sysPanelBackground.SuspendLayout();
            this.sysPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sysDataGridView)).BeginInit();
            this.sysPanel2.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sysPictureBoxPrinoVexIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // sysPanelBackground
            // 
            
            this.sysPanelBackground.Controls.Add(this.sysPanel3);
            this.sysPanelBackground.Controls.Add(this.sysPanel2);
            this.sysPanelBackground.Controls.Add(this.pnlTitle);
            this.sysPanelBackground.DoubleBuffer = false;
            this.sysPanelBackground.IsCurledEdge = false;
            this.sysPanelBackground.Location = new System.Drawing.Point(2, 0);
            this.sysPanelBackground.Movable = false;
            this.sysPanelBackground.Name = "sysPanelBackground";
            this.sysPanelBackground.PanelBorderColor = SysFramework.Tools.SysPanel.SysPanel.MyEnum.Default;
            this.sysPanelBackground.Size = new System.Drawing.Size(560, 334);
            this.sysPanelBackground.TabIndex = 0;
            
            // 
            // sysPanel3
            // 
            
            this.sysPanel3.Controls.Add(this.tableLayoutPanel);
            this.sysPanel3.DoubleBuffer = false;
            this.sysPanel3.IsCurledEdge = false;
            this.sysPanel3.Location = new System.Drawing.Point(0, 36);
            this.sysPanel3.Movable = false;
            this.sysPanel3.Name = "sysPanel3";
            this.sysPanel3.PanelBorderColor = SysFramework.Tools.SysPanel.SysPanel.MyEnum.Default;
            this.sysPanel3.Size = new System.Drawing.Size(559, 261);
            this.sysPanel3.TabIndex = 2;
            this.sysPanel3.BackColor = Color.White;
            
            // 
            // sysDataGridView
            // 
            this.sysDataGridView.AllowUserToAddRows = false;
            this.sysDataGridView.AllowUserToDeleteRows = false;
            this.sysDataGridView.AllowUserToResizeRows = false;
            this.sysDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.sysDataGridView.BackgroundColor = System.Drawing.Color.White;
            this.sysDataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.AliceBlue;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.sysDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.sysDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.sysDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysDataGridView.EnableHeadersVisualStyles = false;
            this.sysDataGridView.GridColor = System.Drawing.Color.Orange;
            this.sysDataGridView.Location = new System.Drawing.Point(0, 0);
            this.sysDataGridView.Name = "sysDataGridView";
            this.sysDataGridView.PagingSize = 0;
            this.sysDataGridView.ReadOnly = true;
            this.sysDataGridView.RowHeadersVisible = false;
            this.sysDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.sysDataGridView.Size = new System.Drawing.Size(559, 261);
            this.sysDataGridView.TabIndex = 0;
            // 
            // sysPanel2
            // 
            this.sysPanel2.BackgroundImage = global::SelriVel.Tools.SearchUI.Properties.Resources.TitleBack;
            this.sysPanel2.Controls.Add(this.sysBtn_Close);
            this.sysPanel2.DoubleBuffer = false;
            this.sysPanel2.IsCurledEdge = false;
            this.sysPanel2.Location = new System.Drawing.Point(0, 297);
            this.sysPanel2.Movable = false;
            this.sysPanel2.Name = "sysPanel2";
            this.sysPanel2.PanelBorderColor = SysFramework.Tools.SysPanel.SysPanel.MyEnum.Default;
            this.sysPanel2.Size = new System.Drawing.Size(560, 37);
            this.sysPanel2.TabIndex = 1;
            // 
            // sysBtn_Close
            // 
            this.sysBtn_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sysBtn_Close.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysBtn_Close.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysBtn_Close.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysBtn_Close.Location = new System.Drawing.Point(474, 6);
            this.sysBtn_Close.Name = "sysBtn_Close";
            this.sysBtn_Close.Size = new System.Drawing.Size(75, 23);
            this.sysBtn_Close.TabIndex = 2;
            this.sysBtn_Close.Text = "Close";
            this.sysBtn_Close.UseCompatibleTextRendering = true;
            this.sysBtn_Close.UseVisualStyleBackColor = true;
            this.sysBtn_Close.Click += new System.EventHandler(this.sysButton_Close_Click);
            // 
            // pnlTitle
            // 
            this.pnlTitle.BackgroundImage = global::SelriVel.Tools.SearchUI.Properties.Resources.TitleBack;
            this.pnlTitle.Controls.Add(this.sysPictureBoxPrinoVexIcon);
            this.pnlTitle.Controls.Add(this.sysLabel_Title);
            this.pnlTitle.DoubleBuffer = false;
            this.pnlTitle.IsCurledEdge = false;
            this.pnlTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlTitle.Movable = true;
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.PanelBorderColor = SysFramework.Tools.SysPanel.SysPanel.MyEnum.Default;
            this.pnlTitle.Size = new System.Drawing.Size(560, 37);
            this.pnlTitle.TabIndex = 0;
            this.pnlTitle.BackColor = Color.Blue;
            // 
            // sysPictureBoxPrinoVexIcon
            // 
            this.sysPictureBoxPrinoVexIcon.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sysPictureBoxPrinoVexIcon.BackColor = System.Drawing.Color.Transparent;
            this.sysPictureBoxPrinoVexIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.sysPictureBoxPrinoVexIcon.Location = new System.Drawing.Point(9, 9);
            this.sysPictureBoxPrinoVexIcon.Margin = new System.Windows.Forms.Padding(0);
            this.sysPictureBoxPrinoVexIcon.Name = "sysPictureBoxPrinoVexIcon";
            this.sysPictureBoxPrinoVexIcon.Size = new System.Drawing.Size(15, 15);
            this.sysPictureBoxPrinoVexIcon.TabIndex = 71;
            this.sysPictureBoxPrinoVexIcon.TabStop = false;
            // 
            // sysLabel_Title
            // 
            this.sysLabel_Title.AutoSize = true;
            this.sysLabel_Title.BackColor = System.Drawing.Color.Transparent;
            this.sysLabel_Title.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLabel_Title.ForeColor = System.Drawing.Color.White;
            this.sysLabel_Title.Location = new System.Drawing.Point(30, 9);
            this.sysLabel_Title.Movable = true;
            this.sysLabel_Title.Name = "sysLabel_Title";
            this.sysLabel_Title.Size = new System.Drawing.Size(45, 15);
            this.sysLabel_Title.TabIndex = 70;
            this.sysLabel_Title.Text = "Index Status";
            // 
            // SearchStopIndexForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(561, 334);
            this.Controls.Add(this.sysPanelBackground);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SearchStopIndexForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "IndexStatusView";
            this.sysPanelBackground.ResumeLayout(false);
            this.sysPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sysDataGridView)).EndInit();
            this.sysPanel2.ResumeLayout(false);
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sysPictureBoxPrinoVexIcon)).EndInit();
            this.ResumeLayout(false);

            scrollPanel.Dock = DockStyle.Fill;
            scrollPanel.AutoScroll = true;
            scrollPanel.BackColor = Color.White;

            tableLayoutPanel.ColumnCount = 2;
            tableLayoutPanel.AutoSize = true;
            tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel.Dock = DockStyle.Top;
            tableLayoutPanel.Padding = new Padding(10);
            tableLayoutPanel.BackColor = Color.White;
            tableLayoutPanel.ColumnStyles.Clear();
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 80F)); // File column
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F)); // Status column


            this.sysPanel3.Controls.Add(this.scrollPanel);
            this.scrollPanel.Controls.Add(this.tableLayoutPanel);

        }
        
        #endregion

    }
}
