namespace SelriVel.Tools.SearchUI
{
    partial class FiltersUserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanelFilters = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlFilterButtons = new System.Windows.Forms.Panel();
            this.m_lblSearchType = new System.Windows.Forms.Label();
            this.m_ComboBx_SearchType = new System.Windows.Forms.ComboBox();
            this.chkBoxOnlyAttachments = new System.Windows.Forms.CheckBox();
            this.toolStripAddCriteria = new System.Windows.Forms.ToolStrip();
            this.BtnAddCriteria = new System.Windows.Forms.ToolStripDropDownButton();
            this.MAIL = new System.Windows.Forms.ToolStripMenuItem();
            this.CALENDAR = new System.Windows.Forms.ToolStripMenuItem();
            this.ATTACHMENT = new System.Windows.Forms.ToolStripMenuItem();
            this.CONTACT = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlFilterButtons.SuspendLayout();
            this.toolStripAddCriteria.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Size = new System.Drawing.Size(640, 160);
            this.tableLayoutPanel1.TabIndex = 0;
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanelFilters, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlFilterButtons, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // flowLayoutPanelFilters
            // 
            this.flowLayoutPanelFilters.AutoScroll = true;
            this.flowLayoutPanelFilters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanelFilters.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanelFilters.WrapContents = false;
            this.flowLayoutPanelFilters.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanelFilters.TabIndex = 0;
            this.flowLayoutPanelFilters.Name = "flowLayoutPanelFilters";
            // 
            // pnlFilterButtons
            // 
            this.pnlFilterButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFilterButtons.Margin = new System.Windows.Forms.Padding(0);
            this.pnlFilterButtons.TabIndex = 1;
            this.pnlFilterButtons.Controls.Add(this.m_lblSearchType);
            this.pnlFilterButtons.Controls.Add(this.m_ComboBx_SearchType);
            this.pnlFilterButtons.Controls.Add(this.chkBoxOnlyAttachments);
            this.pnlFilterButtons.Controls.Add(this.toolStripAddCriteria);
            this.pnlFilterButtons.Name = "pnlFilterButtons";
            // 
            // m_lblSearchType
            // 
            this.m_lblSearchType.AutoSize = true;
            this.m_lblSearchType.Location = new System.Drawing.Point(3, 8);
            this.m_lblSearchType.TabIndex = 0;
            this.m_lblSearchType.Text = "Search mode";
            this.m_lblSearchType.Name = "m_lblSearchType";
            // 
            // m_ComboBx_SearchType
            // 
            this.m_ComboBx_SearchType.Location = new System.Drawing.Point(95, 4);
            this.m_ComboBx_SearchType.Size = new System.Drawing.Size(160, 21);
            this.m_ComboBx_SearchType.TabIndex = 1;
            this.m_ComboBx_SearchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ComboBx_SearchType.FormattingEnabled = true;
            this.m_ComboBx_SearchType.Name = "m_ComboBx_SearchType";
            this.m_ComboBx_SearchType.SelectedIndexChanged += new System.EventHandler(this.m_ComboBx_SearchType_SelectedIndexChanged);
            // 
            // chkBoxOnlyAttachments
            // 
            this.chkBoxOnlyAttachments.AutoSize = true;
            this.chkBoxOnlyAttachments.Location = new System.Drawing.Point(265, 6);
            this.chkBoxOnlyAttachments.TabIndex = 2;
            this.chkBoxOnlyAttachments.Text = "Only attachments";
            this.chkBoxOnlyAttachments.Name = "chkBoxOnlyAttachments";
            this.chkBoxOnlyAttachments.UseVisualStyleBackColor = true;
            this.chkBoxOnlyAttachments.CheckStateChanged += new System.EventHandler(this.chkBoxOnlyAttachments_CheckStateChanged);
            this.chkBoxOnlyAttachments.Click += new System.EventHandler(this.ControlClicked);
            // 
            // toolStripAddCriteria
            // 
            this.toolStripAddCriteria.AllowMerge = false;
            this.toolStripAddCriteria.Dock = System.Windows.Forms.DockStyle.Right;
            this.toolStripAddCriteria.Size = new System.Drawing.Size(120, 30);
            this.toolStripAddCriteria.TabIndex = 3;
            this.toolStripAddCriteria.CanOverflow = false;
            this.toolStripAddCriteria.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStripAddCriteria.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripAddCriteria.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BtnAddCriteria});
            this.toolStripAddCriteria.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStripAddCriteria.Name = "toolStripAddCriteria";
            this.toolStripAddCriteria.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripAddCriteria.Stretch = true;
            // 
            // BtnAddCriteria
            // 
            this.BtnAddCriteria.BackColor = System.Drawing.Color.Transparent;
            this.BtnAddCriteria.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddCriteria.Text = "Add criteria";
            this.BtnAddCriteria.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MAIL,
            this.CALENDAR,
            this.ATTACHMENT,
            this.CONTACT});
            this.BtnAddCriteria.Margin = new System.Windows.Forms.Padding(0);
            this.BtnAddCriteria.MergeAction = System.Windows.Forms.MergeAction.Remove;
            this.BtnAddCriteria.MergeIndex = 0;
            this.BtnAddCriteria.Name = "BtnAddCriteria";
            this.BtnAddCriteria.Overflow = System.Windows.Forms.ToolStripItemOverflow.Always;
            this.BtnAddCriteria.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.BtnAddCriteria.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.BtnAddCriteria_DropDownItemClicked);
            this.BtnAddCriteria.Click += new System.EventHandler(this.ControlClicked);
            // 
            // MAIL
            // 
            this.MAIL.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.Mail_Open;
            this.MAIL.Name = "MAIL";
            this.MAIL.Text = "Mail";
            this.MAIL.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.BtnAddCriteria_DropDownItemClicked);
            this.MAIL.Click += new System.EventHandler(this.MAIL_Click);
            // 
            // CALENDAR
            // 
            this.CALENDAR.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.Calendar;
            this.CALENDAR.Name = "CALENDAR";
            this.CALENDAR.Text = "Calendar";
            this.CALENDAR.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.BtnAddCriteria_DropDownItemClicked);
            // 
            // ATTACHMENT
            // 
            this.ATTACHMENT.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.Attachment;
            this.ATTACHMENT.Name = "ATTACHMENT";
            this.ATTACHMENT.Text = "Attachment";
            this.ATTACHMENT.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.BtnAddCriteria_DropDownItemClicked);
            // 
            // CONTACT
            // 
            this.CONTACT.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.Contact;
            this.CONTACT.Name = "CONTACT";
            this.CONTACT.Text = "Contact";
            this.CONTACT.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.BtnAddCriteria_DropDownItemClicked);
            // 
            // FiltersUserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Size = new System.Drawing.Size(640, 160);
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "FiltersUserControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.pnlFilterButtons.ResumeLayout(false);
            this.pnlFilterButtons.PerformLayout();
            this.toolStripAddCriteria.ResumeLayout(false);
            this.toolStripAddCriteria.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelFilters;
        private System.Windows.Forms.Panel pnlFilterButtons;
        private System.Windows.Forms.CheckBox chkBoxOnlyAttachments;
        private System.Windows.Forms.ToolStrip toolStripAddCriteria;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ToolStripMenuItem MAIL;
        private System.Windows.Forms.ToolStripMenuItem ATTACHMENT;
        private System.Windows.Forms.ToolStripMenuItem CALENDAR;
        private System.Windows.Forms.ToolStripMenuItem CONTACT;
        internal System.Windows.Forms.ToolStripDropDownButton BtnAddCriteria;
        internal System.Windows.Forms.ComboBox m_ComboBx_SearchType;
        private System.Windows.Forms.Label m_lblSearchType;
    }
}
