namespace ZalsaTec
{
    partial class MainForm
    {
        #region Windows Form Designer generated code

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

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenScanImage = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenControlPoints = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveControlPoints = new System.Windows.Forms.ToolStripMenuItem();
            this.CreateGeoTiff = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveAuxXml = new System.Windows.Forms.ToolStripMenuItem();
            this.ExitMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.viewMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.DeformationGrid = new System.Windows.Forms.ToolStripMenuItem();
            this.Tabs = new System.Windows.Forms.TabControl();
            this.TabMapView = new System.Windows.Forms.TabPage();
            this.TabMapInfo = new System.Windows.Forms.TabPage();
            this.TabPreferences = new System.Windows.Forms.TabPage();
            this.SplitMain = new System.Windows.Forms.SplitContainer();
            this.SplitRight = new System.Windows.Forms.SplitContainer();
            this.NavPanelHolder = new System.Windows.Forms.GroupBox();
            this.WorkingBoxPanelHolder = new System.Windows.Forms.GroupBox();
            this.WorkingBoxPanel = new System.Windows.Forms.Panel();
            this.PnlBottomRight = new System.Windows.Forms.Panel();
            this.LblGridView = new System.Windows.Forms.Label();
            this.BtnMakeGrid = new System.Windows.Forms.Button();
            this.BtnSearch = new System.Windows.Forms.Button();
            this.BtnSearchActive = new System.Windows.Forms.Button();
            this.BtnFit = new System.Windows.Forms.Button();
            this.CbShowPredictions = new System.Windows.Forms.CheckBox();
            this.HelpLabel = new System.Windows.Forms.Label();
            this.btnTips = new System.Windows.Forms.ToolTip(this.components);
            this.menuStrip.SuspendLayout();
            this.Tabs.SuspendLayout();
            this.TabMapView.SuspendLayout();
            this.SplitMain.Panel1.SuspendLayout();
            this.SplitMain.Panel2.SuspendLayout();
            this.SplitMain.SuspendLayout();
            this.SplitRight.Panel1.SuspendLayout();
            this.SplitRight.Panel2.SuspendLayout();
            this.SplitRight.SuspendLayout();
            this.NavPanelHolder.SuspendLayout();
            this.WorkingBoxPanelHolder.SuspendLayout();
            this.PnlBottomRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.fileMenu, this.viewMenu });
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(1000, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // fileMenu
            // 
            this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.OpenScanImage, this.OpenControlPoints, this.SaveControlPoints, this.CreateGeoTiff, this.SaveAuxXml, this.ExitMenu });
            this.fileMenu.Name = "fileMenu";
            this.fileMenu.Text = "&File";
            this.OpenScanImage.Name = "OpenScanImage";
            this.OpenScanImage.Text = "Open Scan Image...";
            this.OpenScanImage.Click += new System.EventHandler(this.OpenScanImage_Click);
            this.OpenControlPoints.Name = "OpenControlPoints";
            this.OpenControlPoints.Text = "Open Control Points...";
            this.OpenControlPoints.Click += new System.EventHandler(this.OpenControlPoints_Click);
            this.SaveControlPoints.Enabled = false;
            this.SaveControlPoints.Name = "SaveControlPoints";
            this.SaveControlPoints.Text = "Save Control Points...";
            this.SaveControlPoints.Click += new System.EventHandler(this.SaveControlPoints_Click);
            this.CreateGeoTiff.Name = "CreateGeoTiff";
            this.CreateGeoTiff.Text = "Create GeoTIFF...";
            this.CreateGeoTiff.Click += new System.EventHandler(this.CreateGeoTiff_Click);
            this.SaveAuxXml.Name = "SaveAuxXml";
            this.SaveAuxXml.Text = "Save ESRI .aux.xml...";
            this.SaveAuxXml.Click += new System.EventHandler(this.SaveAuxXml_Click);
            this.ExitMenu.Name = "ExitMenu";
            this.ExitMenu.Text = "Exit";
            this.ExitMenu.Click += new System.EventHandler(this.ExitMenu_Click);
            // 
            // viewMenu
            // 
            this.viewMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.DeformationGrid });
            this.viewMenu.Name = "viewMenu";
            this.viewMenu.Text = "&View";
            this.DeformationGrid.CheckOnClick = true;
            this.DeformationGrid.Name = "DeformationGrid";
            this.DeformationGrid.Text = "Deformation Grid";
            this.DeformationGrid.CheckedChanged += new System.EventHandler(this.DeformationGrid_CheckedChanged);
            // 
            // Tabs
            // 
            this.Tabs.Controls.Add(this.TabMapView);
            this.Tabs.Controls.Add(this.TabMapInfo);
            this.Tabs.Controls.Add(this.TabPreferences);
            this.Tabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Tabs.Location = new System.Drawing.Point(0, 24);
            this.Tabs.Name = "Tabs";
            this.Tabs.SelectedIndex = 0;
            this.Tabs.Size = new System.Drawing.Size(1000, 676);
            this.Tabs.TabIndex = 1;
            // 
            // TabMapView
            // 
            this.TabMapView.Controls.Add(this.SplitMain);
            this.TabMapView.Name = "TabMapView";
            this.TabMapView.Text = "Map View";
            this.TabMapInfo.AutoScroll = true;
            this.TabMapInfo.Name = "TabMapInfo";
            this.TabMapInfo.Text = "Map Information";
            this.TabPreferences.AutoScroll = true;
            this.TabPreferences.Name = "TabPreferences";
            this.TabPreferences.Text = "Preferences";
            // 
            // SplitMain
            // 
            this.SplitMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.SplitMain.Name = "SplitMain";
            this.SplitMain.Size = new System.Drawing.Size(992, 650);
            this.SplitMain.SplitterDistance = 500;
            this.SplitMain.Panel1.Controls.Add(this.NavPanelHolder);
            this.SplitMain.Panel2.Controls.Add(this.SplitRight);
            // 
            // SplitRight
            // 
            this.SplitRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitRight.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.SplitRight.Name = "SplitRight";
            this.SplitRight.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.SplitRight.Size = new System.Drawing.Size(488, 650);
            this.SplitRight.SplitterDistance = 240;
            this.SplitRight.Panel1.Controls.Add(this.WorkingBoxPanelHolder);
            this.SplitRight.Panel2.Controls.Add(this.PnlBottomRight);
            // 
            // NavPanelHolder
            // 
            this.NavPanelHolder.Controls.Add(this.HelpLabel);
            this.NavPanelHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NavPanelHolder.Name = "NavPanelHolder";
            this.NavPanelHolder.Size = new System.Drawing.Size(500, 650);
            this.NavPanelHolder.Text = "Map View";
            // 
            // HelpLabel
            // 
            this.HelpLabel.AutoSize = true;
            this.HelpLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.HelpLabel.ForeColor = System.Drawing.Color.DodgerBlue;
            this.HelpLabel.Name = "HelpLabel";
            this.HelpLabel.Text = "Help";
            this.HelpLabel.Click += new System.EventHandler(this.HelpLabel_Click);
            // 
            // WorkingBoxPanelHolder
            // 
            this.WorkingBoxPanelHolder.Controls.Add(this.WorkingBoxPanel);
            this.WorkingBoxPanelHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WorkingBoxPanelHolder.Name = "WorkingBoxPanelHolder";
            this.WorkingBoxPanelHolder.Text = "Current Mark";
            this.WorkingBoxPanel.Name = "WorkingBoxPanel";
            this.WorkingBoxPanel.Size = new System.Drawing.Size(200, 200);
            // 
            // PnlBottomRight
            // 
            this.PnlBottomRight.Controls.Add(this.LblGridView);
            this.PnlBottomRight.Controls.Add(this.BtnMakeGrid);
            this.PnlBottomRight.Controls.Add(this.BtnSearch);
            this.PnlBottomRight.Controls.Add(this.BtnSearchActive);
            this.PnlBottomRight.Controls.Add(this.BtnFit);
            this.PnlBottomRight.Controls.Add(this.CbShowPredictions);
            this.PnlBottomRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PnlBottomRight.Name = "PnlBottomRight";
            this.LblGridView.AutoSize = true;
            this.LblGridView.Location = new System.Drawing.Point(6, 8);
            this.LblGridView.Name = "LblGridView";
            this.LblGridView.Text = "Control marks";
            this.BtnMakeGrid.Enabled = false;
            this.BtnMakeGrid.Location = new System.Drawing.Point(6, 380);
            this.BtnMakeGrid.Name = "BtnMakeGrid";
            this.BtnMakeGrid.Size = new System.Drawing.Size(75, 23);
            this.BtnMakeGrid.Text = "Make Grid";
            this.BtnMakeGrid.Click += new System.EventHandler(this.BTN_MakeGrid_Click);
            this.BtnSearch.Enabled = false;
            this.BtnSearch.Location = new System.Drawing.Point(87, 380);
            this.BtnSearch.Name = "BtnSearch";
            this.BtnSearch.Size = new System.Drawing.Size(75, 23);
            this.BtnSearch.Text = "Search";
            this.BtnSearch.Click += new System.EventHandler(this.BTN_Search_Click);
            this.BtnSearchActive.Enabled = false;
            this.BtnSearchActive.Location = new System.Drawing.Point(168, 380);
            this.BtnSearchActive.Name = "BtnSearchActive";
            this.BtnSearchActive.Size = new System.Drawing.Size(90, 23);
            this.BtnSearchActive.Text = "Search Active";
            this.BtnSearchActive.Click += new System.EventHandler(this.BTN_SearchActive_Click);
            this.BtnFit.Enabled = false;
            this.BtnFit.Location = new System.Drawing.Point(264, 380);
            this.BtnFit.Name = "BtnFit";
            this.BtnFit.Size = new System.Drawing.Size(60, 23);
            this.BtnFit.Text = "Fit";
            this.BtnFit.Click += new System.EventHandler(this.BTN_Fit_Click);
            this.CbShowPredictions.AutoSize = true;
            this.CbShowPredictions.Location = new System.Drawing.Point(334, 383);
            this.CbShowPredictions.Name = "CbShowPredictions";
            this.CbShowPredictions.Text = "Show Predictions";
            this.CbShowPredictions.CheckedChanged += new System.EventHandler(this.CbShowPredictions_CheckedChanged);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.Tabs);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = "Map Georeferencer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.NavPanelHolder.ResumeLayout(false);
            this.NavPanelHolder.PerformLayout();
            this.WorkingBoxPanelHolder.ResumeLayout(false);
            this.PnlBottomRight.ResumeLayout(false);
            this.PnlBottomRight.PerformLayout();
            this.SplitRight.Panel1.ResumeLayout(false);
            this.SplitRight.Panel2.ResumeLayout(false);
            this.SplitRight.ResumeLayout(false);
            this.SplitMain.Panel1.ResumeLayout(false);
            this.SplitMain.Panel2.ResumeLayout(false);
            this.SplitMain.ResumeLayout(false);
            this.TabMapView.ResumeLayout(false);
            this.Tabs.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileMenu;
        private System.Windows.Forms.ToolStripMenuItem OpenScanImage;
        private System.Windows.Forms.ToolStripMenuItem OpenControlPoints;
        public System.Windows.Forms.ToolStripMenuItem SaveControlPoints;
        private System.Windows.Forms.ToolStripMenuItem CreateGeoTiff;
        private System.Windows.Forms.ToolStripMenuItem SaveAuxXml;
        private System.Windows.Forms.ToolStripMenuItem ExitMenu;
        private System.Windows.Forms.ToolStripMenuItem viewMenu;
        private System.Windows.Forms.ToolStripMenuItem DeformationGrid;
        private System.Windows.Forms.TabControl Tabs;
        private System.Windows.Forms.TabPage TabMapView;
        private System.Windows.Forms.TabPage TabMapInfo;
        private System.Windows.Forms.TabPage TabPreferences;
        private System.Windows.Forms.SplitContainer SplitMain;
        private System.Windows.Forms.SplitContainer SplitRight;
        public System.Windows.Forms.GroupBox NavPanelHolder;
        public System.Windows.Forms.GroupBox WorkingBoxPanelHolder;
        public System.Windows.Forms.Panel WorkingBoxPanel;
        public System.Windows.Forms.Panel PnlBottomRight;
        public System.Windows.Forms.Label LblGridView;
        public System.Windows.Forms.Button BtnMakeGrid;
        public System.Windows.Forms.Button BtnSearch;
        public System.Windows.Forms.Button BtnSearchActive;
        public System.Windows.Forms.Button BtnFit;
        public System.Windows.Forms.CheckBox CbShowPredictions;
        private System.Windows.Forms.Label HelpLabel;
        public System.Windows.Forms.ToolTip btnTips;
    }
}
