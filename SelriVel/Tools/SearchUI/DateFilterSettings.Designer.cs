namespace SelriVel.Tools.SearchUI
{
    partial class DateFilterSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel tblViewCompleted;
        private System.Windows.Forms.Panel pnlBottom;
        private SysFramework.Tools.SysPanel.SysPanel pnlTop;
        private System.Windows.Forms.Button btnCancel;
        private SysFramework.Tools.SysLabel.SysLabel lblHeader;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Button btnSave;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateFilterSettings));
            this.tblViewCompleted = new System.Windows.Forms.TableLayoutPanel();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlTop = new SysFramework.Tools.SysPanel.SysPanel();
            this.lblHeader = new SysFramework.Tools.SysLabel.SysLabel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.dtpReceiveEndDate = new System.Windows.Forms.DateTimePicker();
            this.dtpReceiveStartDate = new System.Windows.Forms.DateTimePicker();
            this.dtpSentEndDate = new System.Windows.Forms.DateTimePicker();
            this.chkReceiveDate = new System.Windows.Forms.CheckBox();
            this.chkSentDate = new System.Windows.Forms.CheckBox();
            this.dtpSentStartDate = new System.Windows.Forms.DateTimePicker();
            this.tblViewCompleted.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tblViewCompleted
            // 
            this.tblViewCompleted.ColumnCount = 1;
            this.tblViewCompleted.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblViewCompleted.Controls.Add(this.pnlBottom, 0, 2);
            this.tblViewCompleted.Controls.Add(this.pnlTop, 0, 0);
            this.tblViewCompleted.Controls.Add(this.pnlMain, 0, 1);
            this.tblViewCompleted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblViewCompleted.Location = new System.Drawing.Point(0, 0);
            this.tblViewCompleted.Margin = new System.Windows.Forms.Padding(0);
            this.tblViewCompleted.Name = "tblViewCompleted";
            this.tblViewCompleted.RowCount = 3;
            this.tblViewCompleted.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21F));
            this.tblViewCompleted.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblViewCompleted.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tblViewCompleted.Size = new System.Drawing.Size(566, 156);
            this.tblViewCompleted.TabIndex = 0;
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackgroundImage = global::SelriVel.Tools.SearchUI.Properties.Resources.back3;
            this.pnlBottom.Controls.Add(this.btnSave);
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBottom.Location = new System.Drawing.Point(0, 123);
            this.pnlBottom.Margin = new System.Windows.Forms.Padding(0);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(566, 33);
            this.pnlBottom.TabIndex = 1;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.BackColor = System.Drawing.SystemColors.Control;
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnSave.Location = new System.Drawing.Point(380, 3);
            this.btnSave.Margin = new System.Windows.Forms.Padding(0);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(80, 25);
            this.btnSave.TabIndex = 6;
            this.btnSave.Text = "OK";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnCancel.Location = new System.Drawing.Point(474, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 25);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.BackgroundImage = global::SelriVel.Tools.SearchUI.Properties.Resources.sectionheader;
            this.pnlTop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlTop.Controls.Add(this.lblHeader);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTop.DoubleBuffer = false;
            this.pnlTop.IsCurledEdge = false;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTop.Movable = true;
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.PanelBorderColor = SysFramework.Tools.SysPanel.SysPanel.MyEnum.Default;
            this.pnlTop.Size = new System.Drawing.Size(566, 21);
            this.pnlTop.TabIndex = 2;
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.ForeColor = System.Drawing.Color.White;
            this.lblHeader.Location = new System.Drawing.Point(3, 4);
            this.lblHeader.Movable = true;
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(66, 13);
            this.lblHeader.TabIndex = 67;
            this.lblHeader.Text = "Date Filter";
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(237)))), ((int)(((byte)(254)))));
            this.pnlMain.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlMain.Controls.Add(this.dtpReceiveEndDate);
            this.pnlMain.Controls.Add(this.dtpReceiveStartDate);
            this.pnlMain.Controls.Add(this.dtpSentEndDate);
            this.pnlMain.Controls.Add(this.chkReceiveDate);
            this.pnlMain.Controls.Add(this.chkSentDate);
            this.pnlMain.Controls.Add(this.dtpSentStartDate);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 21);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(566, 102);
            this.pnlMain.TabIndex = 3;
            // 
            // dtpReceiveEndDate
            // 
            this.dtpReceiveEndDate.Location = new System.Drawing.Point(346, 68);
            this.dtpReceiveEndDate.Margin = new System.Windows.Forms.Padding(0);
            this.dtpReceiveEndDate.Name = "dtpReceiveEndDate";
            this.dtpReceiveEndDate.Size = new System.Drawing.Size(200, 21);
            this.dtpReceiveEndDate.TabIndex = 11;
            // 
            // dtpReceiveStartDate
            // 
            this.dtpReceiveStartDate.Location = new System.Drawing.Point(114, 68);
            this.dtpReceiveStartDate.Margin = new System.Windows.Forms.Padding(0);
            this.dtpReceiveStartDate.Name = "dtpReceiveStartDate";
            this.dtpReceiveStartDate.Size = new System.Drawing.Size(200, 21);
            this.dtpReceiveStartDate.TabIndex = 10;
            // 
            // dtpSentEndDate
            // 
            this.dtpSentEndDate.Location = new System.Drawing.Point(346, 23);
            this.dtpSentEndDate.Margin = new System.Windows.Forms.Padding(0);
            this.dtpSentEndDate.Name = "dtpSentEndDate";
            this.dtpSentEndDate.Size = new System.Drawing.Size(200, 21);
            this.dtpSentEndDate.TabIndex = 9;
            // 
            // chkReceiveDate
            // 
            this.chkReceiveDate.AutoSize = true;
            this.chkReceiveDate.Location = new System.Drawing.Point(9, 68);
            this.chkReceiveDate.Margin = new System.Windows.Forms.Padding(0);
            this.chkReceiveDate.Name = "chkReceiveDate";
            this.chkReceiveDate.Size = new System.Drawing.Size(97, 17);
            this.chkReceiveDate.TabIndex = 8;
            this.chkReceiveDate.Text = "Receive Date :";
            this.chkReceiveDate.UseVisualStyleBackColor = true;
            // 
            // chkSentDate
            // 
            this.chkSentDate.AutoSize = true;
            this.chkSentDate.Location = new System.Drawing.Point(9, 23);
            this.chkSentDate.Margin = new System.Windows.Forms.Padding(0);
            this.chkSentDate.Name = "chkSentDate";
            this.chkSentDate.Size = new System.Drawing.Size(81, 17);
            this.chkSentDate.TabIndex = 7;
            this.chkSentDate.Text = "Sent Date :";
            this.chkSentDate.UseVisualStyleBackColor = true;
            // 
            // dtpSentStartDate
            // 
            this.dtpSentStartDate.Location = new System.Drawing.Point(114, 23);
            this.dtpSentStartDate.Margin = new System.Windows.Forms.Padding(0);
            this.dtpSentStartDate.Name = "dtpSentStartDate";
            this.dtpSentStartDate.Size = new System.Drawing.Size(200, 21);
            this.dtpSentStartDate.TabIndex = 6;
            // 
            // DateFilterSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(566, 156);
            this.Controls.Add(this.tblViewCompleted);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DateFilterSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ViewMoreFiles";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DateFilterSettings_FormClosing);
            this.tblViewCompleted.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Drawing.Font m_font = null;
        internal System.Windows.Forms.DateTimePicker dtpSentStartDate;
        internal System.Windows.Forms.DateTimePicker dtpReceiveEndDate;
        internal System.Windows.Forms.DateTimePicker dtpReceiveStartDate;
        internal System.Windows.Forms.DateTimePicker dtpSentEndDate;
        internal System.Windows.Forms.CheckBox chkSentDate;
        internal System.Windows.Forms.CheckBox chkReceiveDate;
        private bool m_IsCalcel = false;
    }
}
