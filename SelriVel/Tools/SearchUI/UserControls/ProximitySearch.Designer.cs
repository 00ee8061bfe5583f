namespace SelriVel.Tools.SearchUI.UserControls
{
    partial class ProximitySearch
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
            if (disposing && (components != null))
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
            this.tableLayout_Proximity = new System.Windows.Forms.TableLayoutPanel();
            this.textBox_ProximityGlobalSearch = new System.Windows.Forms.TextBox();
            this.pnlDistanceLabel = new System.Windows.Forms.Panel();
            this.lblDistance = new System.Windows.Forms.Label();
            this.pnlDistanceNumericControl = new System.Windows.Forms.Panel();
            this.numericUpDown_Distance = new System.Windows.Forms.NumericUpDown();
            this.btnStopProximitySearch = new System.Windows.Forms.Button();
            this.btnSearch = new System.Windows.Forms.Button();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlStopSearch = new System.Windows.Forms.Panel();
            this.tableLayout_Proximity.SuspendLayout();
            this.pnlDistanceLabel.SuspendLayout();
            this.pnlDistanceNumericControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Distance)).BeginInit();
            this.pnlTop.SuspendLayout();
            this.pnlStopSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayout_Proximity
            // 
            this.tableLayout_Proximity.BackColor = System.Drawing.Color.Transparent;
            this.tableLayout_Proximity.ColumnCount = 3;
            this.tableLayout_Proximity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 170F));
            this.tableLayout_Proximity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayout_Proximity.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayout_Proximity.Controls.Add(this.pnlDistanceNumericControl, 1, 1);
            this.tableLayout_Proximity.Controls.Add(this.pnlDistanceLabel, 0, 1);
            this.tableLayout_Proximity.Controls.Add(this.pnlTop, 0, 0);
            this.tableLayout_Proximity.Controls.Add(this.pnlStopSearch, 2, 1);
            this.tableLayout_Proximity.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayout_Proximity.Location = new System.Drawing.Point(0, 0);
            this.tableLayout_Proximity.Name = "tableLayout_Proximity";
            this.tableLayout_Proximity.RowCount = 3;
            this.tableLayout_Proximity.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayout_Proximity.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayout_Proximity.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayout_Proximity.Size = new System.Drawing.Size(425, 90);
            this.tableLayout_Proximity.TabIndex = 1;
            this.tableLayout_Proximity.Click += new System.EventHandler(this.tableLayout_Proximity_Click);
            // 
            // textBox_ProximityGlobalSearch
            // 
            this.textBox_ProximityGlobalSearch.AcceptsReturn = true;
            this.textBox_ProximityGlobalSearch.AcceptsTab = true;
            this.textBox_ProximityGlobalSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_ProximityGlobalSearch.HideSelection = false;
            this.textBox_ProximityGlobalSearch.Location = new System.Drawing.Point(10, 10);
            this.textBox_ProximityGlobalSearch.Margin = new System.Windows.Forms.Padding(0);
            this.textBox_ProximityGlobalSearch.Name = "textBox_ProximityGlobalSearch";
            this.textBox_ProximityGlobalSearch.Size = new System.Drawing.Size(351, 20);
            this.textBox_ProximityGlobalSearch.TabIndex = 16;
            this.textBox_ProximityGlobalSearch.Click += new System.EventHandler(this.textBox_ProximityGlobalSearch_Click);
            // 
            // pnlDistanceLabel
            // 
            this.pnlDistanceLabel.Controls.Add(this.lblDistance);
            this.pnlDistanceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDistanceLabel.Location = new System.Drawing.Point(0, 40);
            this.pnlDistanceLabel.Margin = new System.Windows.Forms.Padding(0);
            this.pnlDistanceLabel.Name = "pnlDistanceLabel";
            this.pnlDistanceLabel.Size = new System.Drawing.Size(170, 50);
            this.pnlDistanceLabel.TabIndex = 0;
            // 
            // lblDistance
            // 
            this.lblDistance.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblDistance.AutoSize = true;
            this.lblDistance.Location = new System.Drawing.Point(7, 19);
            this.lblDistance.Name = "lblDistance";
            this.lblDistance.Size = new System.Drawing.Size(130, 13);
            this.lblDistance.TabIndex = 0;
            this.lblDistance.Text = "Distance between words :";
            // 
            // pnlDistanceNumericControl
            // 
            this.pnlDistanceNumericControl.Controls.Add(this.numericUpDown_Distance);
            this.pnlDistanceNumericControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDistanceNumericControl.Location = new System.Drawing.Point(170, 40);
            this.pnlDistanceNumericControl.Margin = new System.Windows.Forms.Padding(0);
            this.pnlDistanceNumericControl.Name = "pnlDistanceNumericControl";
            this.pnlDistanceNumericControl.Size = new System.Drawing.Size(205, 50);
            this.pnlDistanceNumericControl.TabIndex = 1;
            // 
            // numericUpDown_Distance
            // 
            this.numericUpDown_Distance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDown_Distance.Location = new System.Drawing.Point(19, 15);
            this.numericUpDown_Distance.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDown_Distance.Name = "numericUpDown_Distance";
            this.numericUpDown_Distance.Size = new System.Drawing.Size(172, 20);
            this.numericUpDown_Distance.TabIndex = 1;
            // 
            // btnStopProximitySearch
            // 
            this.btnStopProximitySearch.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnStopProximitySearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnStopProximitySearch.FlatAppearance.BorderSize = 0;
            this.btnStopProximitySearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStopProximitySearch.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.search_mail_new2;
            this.btnStopProximitySearch.Location = new System.Drawing.Point(9, 9);
            this.btnStopProximitySearch.Margin = new System.Windows.Forms.Padding(0);
            this.btnStopProximitySearch.Name = "btnStopProximitySearch";
            this.btnStopProximitySearch.Size = new System.Drawing.Size(32, 32);
            this.btnStopProximitySearch.TabIndex = 18;
            this.btnStopProximitySearch.UseMnemonic = false;
            this.btnStopProximitySearch.UseVisualStyleBackColor = true;
            this.btnStopProximitySearch.Visible = false;
            this.btnStopProximitySearch.Click += new System.EventHandler(this.btnStopProximitySearch_Click);
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnSearch.FlatAppearance.BorderSize = 0;
            this.btnSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSearch.Image = global::SelriVel.Tools.SearchUI.Properties.Resources.search;
            this.btnSearch.Location = new System.Drawing.Point(15, 15);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(0);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(21, 21);
            this.btnSearch.TabIndex = 18;
            this.btnSearch.UseVisualStyleBackColor = false;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // pnlTop
            // 
            this.tableLayout_Proximity.SetColumnSpan(this.pnlTop, 2);
            this.pnlTop.Controls.Add(this.textBox_ProximityGlobalSearch);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(375, 40);
            this.pnlTop.TabIndex = 3;
            // 
            // pnlStopSearch
            // 
            this.pnlStopSearch.Controls.Add(this.btnStopProximitySearch);
            this.pnlStopSearch.Controls.Add(this.btnSearch);
            this.pnlStopSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlStopSearch.Location = new System.Drawing.Point(375, 40);
            this.pnlStopSearch.Margin = new System.Windows.Forms.Padding(0);
            this.pnlStopSearch.Name = "pnlStopSearch";
            this.pnlStopSearch.Size = new System.Drawing.Size(50, 50);
            this.pnlStopSearch.TabIndex = 4;
            // 
            // ProximitySearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayout_Proximity);
            this.Name = "ProximitySearch";
            this.Size = new System.Drawing.Size(425, 90);
            this.tableLayout_Proximity.ResumeLayout(false);
            this.pnlDistanceLabel.ResumeLayout(false);
            this.pnlDistanceLabel.PerformLayout();
            this.pnlDistanceNumericControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_Distance)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlStopSearch.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayout_Proximity;
        private System.Windows.Forms.Button btnStopProximitySearch;
        private System.Windows.Forms.Label lblDistance;
        private System.Windows.Forms.Panel pnlDistanceLabel;
        private System.Windows.Forms.Panel pnlDistanceNumericControl;
        private System.Windows.Forms.Button btnSearch;
        internal System.Windows.Forms.TextBox textBox_ProximityGlobalSearch;
        internal System.Windows.Forms.NumericUpDown numericUpDown_Distance;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlStopSearch;
    }
}
