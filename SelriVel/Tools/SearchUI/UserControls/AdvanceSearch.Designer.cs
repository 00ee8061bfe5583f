namespace SelriVel.Tools.SearchUI.UserControls
{
    partial class AdvanceSearch
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnl_Header = new System.Windows.Forms.Panel();
            this.lblHeader = new System.Windows.Forms.Label();
            this.btnExpand = new System.Windows.Forms.Button();
            this.pnlSearchButtons = new System.Windows.Forms.Panel();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnStopSearch = new System.Windows.Forms.Button();
            this.flowLayoutPnl_AdvanceSearch = new System.Windows.Forms.FlowLayoutPanel();
            this.pnl_Header.SuspendLayout();
            this.pnlSearchButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnl_Header
            // 
            this.pnl_Header.BackColor = System.Drawing.SystemColors.ControlLight;
            this.pnl_Header.Controls.Add(this.lblHeader);
            this.pnl_Header.Controls.Add(this.btnExpand);
            this.pnl_Header.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnl_Header.Name = "pnl_Header";
            this.pnl_Header.Size = new System.Drawing.Size(425, 26);
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.Location = new System.Drawing.Point(6, 6);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Text = "Advance Search";
            // 
            // btnExpand
            // 
            this.btnExpand.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnExpand.FlatAppearance.BorderSize = 0;
            this.btnExpand.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExpand.Name = "btnExpand";
            this.btnExpand.Size = new System.Drawing.Size(26, 26);
            this.btnExpand.UseVisualStyleBackColor = false;
            this.btnExpand.Click += new System.EventHandler(this.btnExpand_Click);
            // 
            // pnlSearchButtons
            // 
            this.pnlSearchButtons.Controls.Add(this.btnStopSearch);
            this.pnlSearchButtons.Controls.Add(this.btnSearch);
            this.pnlSearchButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlSearchButtons.Name = "pnlSearchButtons";
            this.pnlSearchButtons.Size = new System.Drawing.Size(50, 64);
            // 
            // btnSearch
            // 
            this.btnSearch.FlatAppearance.BorderSize = 0;
            this.btnSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSearch.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.search;
            this.btnSearch.Location = new System.Drawing.Point(9, 9);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(32, 32);
            this.btnSearch.UseVisualStyleBackColor = false;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnStopSearch
            // 
            this.btnStopSearch.FlatAppearance.BorderSize = 0;
            this.btnStopSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStopSearch.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.search_mail_new2;
            this.btnStopSearch.Location = new System.Drawing.Point(9, 9);
            this.btnStopSearch.Name = "btnStopSearch";
            this.btnStopSearch.Size = new System.Drawing.Size(32, 32);
            this.btnStopSearch.UseVisualStyleBackColor = false;
            this.btnStopSearch.Visible = false;
            this.btnStopSearch.Click += new System.EventHandler(this.btnStopSearch_Click);
            // 
            // flowLayoutPnl_AdvanceSearch
            // 
            this.flowLayoutPnl_AdvanceSearch.AutoScroll = true;
            this.flowLayoutPnl_AdvanceSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPnl_AdvanceSearch.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPnl_AdvanceSearch.Name = "flowLayoutPnl_AdvanceSearch";
            this.flowLayoutPnl_AdvanceSearch.WrapContents = false;
            // 
            // AdvanceSearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPnl_AdvanceSearch);
            this.Controls.Add(this.pnlSearchButtons);
            this.Controls.Add(this.pnl_Header);
            this.Name = "AdvanceSearch";
            this.Size = new System.Drawing.Size(425, 90);
            this.pnl_Header.ResumeLayout(false);
            this.pnl_Header.PerformLayout();
            this.pnlSearchButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        internal System.Windows.Forms.ToolTip toolTip1;
        internal System.Windows.Forms.Panel pnl_Header;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Button btnExpand;
        private System.Windows.Forms.Panel pnlSearchButtons;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnStopSearch;
        internal System.Windows.Forms.FlowLayoutPanel flowLayoutPnl_AdvanceSearch;
    }
}
