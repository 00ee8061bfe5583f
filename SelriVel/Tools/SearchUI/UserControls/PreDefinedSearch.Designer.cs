namespace SelriVel.Tools.SearchUI.UserControls
{
    partial class PreDefinedSearch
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
            this.lblCategory = new System.Windows.Forms.Label();
            this.comboBox_Category = new System.Windows.Forms.ComboBox();
            this.lblTemplate = new System.Windows.Forms.Label();
            this.comboBox_ExpressionTemplate = new System.Windows.Forms.ComboBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnStopSearch = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblCategory
            // 
            this.lblCategory.AutoSize = true;
            this.lblCategory.Location = new System.Drawing.Point(7, 14);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Text = "Category :";
            // 
            // comboBox_Category
            // 
            this.comboBox_Category.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_Category.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Category.Location = new System.Drawing.Point(90, 10);
            this.comboBox_Category.Name = "comboBox_Category";
            this.comboBox_Category.Size = new System.Drawing.Size(275, 21);
            this.comboBox_Category.SelectedIndexChanged += new System.EventHandler(this.comboBox_Category_SelectedIndexChanged);
            this.comboBox_Category.Click += new System.EventHandler(this.comboBox_Click);
            // 
            // lblTemplate
            // 
            this.lblTemplate.AutoSize = true;
            this.lblTemplate.Location = new System.Drawing.Point(7, 50);
            this.lblTemplate.Name = "lblTemplate";
            this.lblTemplate.Text = "Template :";
            // 
            // comboBox_ExpressionTemplate
            // 
            this.comboBox_ExpressionTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_ExpressionTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_ExpressionTemplate.Location = new System.Drawing.Point(90, 46);
            this.comboBox_ExpressionTemplate.Name = "comboBox_ExpressionTemplate";
            this.comboBox_ExpressionTemplate.Size = new System.Drawing.Size(275, 21);
            this.comboBox_ExpressionTemplate.Click += new System.EventHandler(this.comboBox_Click);
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearch.FlatAppearance.BorderSize = 0;
            this.btnSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSearch.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.search;
            this.btnSearch.Location = new System.Drawing.Point(380, 40);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(32, 32);
            this.btnSearch.UseVisualStyleBackColor = false;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnStopSearch
            // 
            this.btnStopSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStopSearch.FlatAppearance.BorderSize = 0;
            this.btnStopSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStopSearch.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.search_mail_new2;
            this.btnStopSearch.Location = new System.Drawing.Point(380, 40);
            this.btnStopSearch.Name = "btnStopSearch";
            this.btnStopSearch.Size = new System.Drawing.Size(32, 32);
            this.btnStopSearch.UseVisualStyleBackColor = false;
            this.btnStopSearch.Visible = false;
            this.btnStopSearch.Click += new System.EventHandler(this.btnStopSearch_Click);
            // 
            // PreDefinedSearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.comboBox_Category);
            this.Controls.Add(this.lblTemplate);
            this.Controls.Add(this.comboBox_ExpressionTemplate);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.btnStopSearch);
            this.Name = "PreDefinedSearch";
            this.Size = new System.Drawing.Size(425, 90);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblCategory;
        internal System.Windows.Forms.ComboBox comboBox_Category;
        private System.Windows.Forms.Label lblTemplate;
        internal System.Windows.Forms.ComboBox comboBox_ExpressionTemplate;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnStopSearch;
    }
}
