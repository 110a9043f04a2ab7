namespace ZalsaTec
{
    partial class FRM_Preferences
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox GBX_Thresholds;
        private System.Windows.Forms.Button BTN_Threshold1;
        private System.Windows.Forms.TextBox TBX_Threshold1;
        private System.Windows.Forms.Label LBL_Level1;
        private System.Windows.Forms.Button BTN_Save;
        private System.Windows.Forms.Button BTN_Threshold3;
        private System.Windows.Forms.TextBox TBX_Threshold3;
        private System.Windows.Forms.Button BTN_Threshold2;
        private System.Windows.Forms.TextBox TBX_Threshold2;
        private System.Windows.Forms.GroupBox GBX_ThumbDimensions;
        private System.Windows.Forms.Label LBL_WindowSize;
        private System.Windows.Forms.TextBox TBX_DisplayWindowSize;
        private System.Windows.Forms.GroupBox GBX_Crosshair;
        private System.Windows.Forms.Button BTN_CrosshairColor;
        private System.Windows.Forms.Label LBL_CrosshairColor;
        private System.Windows.Forms.ColorDialog CDG_SelectColor;
        private System.Windows.Forms.FolderBrowserDialog FBD_SelectFolder;
        private System.Windows.Forms.Button BTN_Threshold4;
        private System.Windows.Forms.Label LBL_Level4;
        private System.Windows.Forms.Label LBL_Level3;
        private System.Windows.Forms.Label LBL_Level2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox TBX_SearchRadius;
        private System.Windows.Forms.Label LBL_SearchRegionSize;
        private System.Windows.Forms.Button BTN_PredictionColor;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel PNL_Preferences;
        private System.Windows.Forms.CheckBox CB_CVErrors;
        private System.Windows.Forms.GroupBox GBX_dmsdd;
        private System.Windows.Forms.RadioButton RB_DD;
        private System.Windows.Forms.RadioButton RB_DMS;
        private System.Windows.Forms.TextBox TBX_MarkSize;
        private System.Windows.Forms.Label LBL_MarkSize;
        public System.Windows.Forms.CheckBox cb_LinearFit;
        private System.Windows.Forms.Button BTN_MarkColor;
        private System.Windows.Forms.Label LBL_MarkColor;
        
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
            this.GBX_Thresholds = new System.Windows.Forms.GroupBox();
            this.CB_CVErrors = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.LBL_Level4 = new System.Windows.Forms.Label();
            this.LBL_Level3 = new System.Windows.Forms.Label();
            this.LBL_Level2 = new System.Windows.Forms.Label();
            this.BTN_Threshold4 = new System.Windows.Forms.Button();
            this.BTN_Threshold3 = new System.Windows.Forms.Button();
            this.TBX_Threshold3 = new System.Windows.Forms.TextBox();
            this.BTN_Threshold2 = new System.Windows.Forms.Button();
            this.TBX_Threshold2 = new System.Windows.Forms.TextBox();
            this.LBL_Level1 = new System.Windows.Forms.Label();
            this.BTN_Threshold1 = new System.Windows.Forms.Button();
            this.TBX_Threshold1 = new System.Windows.Forms.TextBox();
            this.BTN_Save = new System.Windows.Forms.Button();
            this.GBX_ThumbDimensions = new System.Windows.Forms.GroupBox();
            this.BTN_MarkColor = new System.Windows.Forms.Button();
            this.LBL_MarkColor = new System.Windows.Forms.Label();
            this.LBL_MarkSize = new System.Windows.Forms.Label();
            this.TBX_MarkSize = new System.Windows.Forms.TextBox();
            this.TBX_SearchRadius = new System.Windows.Forms.TextBox();
            this.LBL_SearchRegionSize = new System.Windows.Forms.Label();
            this.TBX_DisplayWindowSize = new System.Windows.Forms.TextBox();
            this.LBL_WindowSize = new System.Windows.Forms.Label();
            this.GBX_Crosshair = new System.Windows.Forms.GroupBox();
            this.BTN_PredictionColor = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.BTN_CrosshairColor = new System.Windows.Forms.Button();
            this.LBL_CrosshairColor = new System.Windows.Forms.Label();
            this.CDG_SelectColor = new System.Windows.Forms.ColorDialog();
            this.FBD_SelectFolder = new System.Windows.Forms.FolderBrowserDialog();
            this.PNL_Preferences = new System.Windows.Forms.Panel();
            this.GBX_dmsdd = new System.Windows.Forms.GroupBox();
            this.RB_DD = new System.Windows.Forms.RadioButton();
            this.RB_DMS = new System.Windows.Forms.RadioButton();
            this.cb_LinearFit = new System.Windows.Forms.CheckBox();
            this.GBX_Thresholds.SuspendLayout();
            this.GBX_ThumbDimensions.SuspendLayout();
            this.GBX_Crosshair.SuspendLayout();
            this.PNL_Preferences.SuspendLayout();
            this.GBX_dmsdd.SuspendLayout();
            this.SuspendLayout();
            // 
            // GBX_Thresholds
            // 
            this.GBX_Thresholds.Controls.Add(this.CB_CVErrors);
            this.GBX_Thresholds.Controls.Add(this.label7);
            this.GBX_Thresholds.Controls.Add(this.label5);
            this.GBX_Thresholds.Controls.Add(this.label4);
            this.GBX_Thresholds.Controls.Add(this.label6);
            this.GBX_Thresholds.Controls.Add(this.LBL_Level4);
            this.GBX_Thresholds.Controls.Add(this.LBL_Level3);
            this.GBX_Thresholds.Controls.Add(this.LBL_Level2);
            this.GBX_Thresholds.Controls.Add(this.BTN_Threshold4);
            this.GBX_Thresholds.Controls.Add(this.BTN_Threshold3);
            this.GBX_Thresholds.Controls.Add(this.TBX_Threshold3);
            this.GBX_Thresholds.Controls.Add(this.BTN_Threshold2);
            this.GBX_Thresholds.Controls.Add(this.TBX_Threshold2);
            this.GBX_Thresholds.Controls.Add(this.LBL_Level1);
            this.GBX_Thresholds.Controls.Add(this.BTN_Threshold1);
            this.GBX_Thresholds.Controls.Add(this.TBX_Threshold1);
            this.GBX_Thresholds.Location = new System.Drawing.Point(175, 3);
            this.GBX_Thresholds.Name = "GBX_Thresholds";
            this.GBX_Thresholds.Size = new System.Drawing.Size(195, 239);
            this.GBX_Thresholds.TabIndex = 0;
            this.GBX_Thresholds.TabStop = false;
            this.GBX_Thresholds.Text = "Spreadsheet Error Thresholds";
            // 
            // CB_CVErrors
            // 
            this.CB_CVErrors.AutoSize = true;
            this.CB_CVErrors.Location = new System.Drawing.Point(9, 203);
            this.CB_CVErrors.Name = "CB_CVErrors";
            this.CB_CVErrors.Size = new System.Drawing.Size(100, 17);
            this.CB_CVErrors.TabIndex = 7;
            this.CB_CVErrors.Text = "Show CV Errors";
            this.CB_CVErrors.UseVisualStyleBackColor = true;
            this.CB_CVErrors.CheckedChanged += new System.EventHandler(this.CB_CVErrors_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(4, 19);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(63, 13);
            this.label7.TabIndex = 15;
            this.label7.Text = "Insignificant";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 107);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(44, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "Medium";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(4, 61);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "Small";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 163);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(34, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "Large";
            // 
            // LBL_Level4
            // 
            this.LBL_Level4.AutoSize = true;
            this.LBL_Level4.ForeColor = System.Drawing.Color.Gray;
            this.LBL_Level4.Location = new System.Drawing.Point(114, 163);
            this.LBL_Level4.Name = "LBL_Level4";
            this.LBL_Level4.Size = new System.Drawing.Size(13, 13);
            this.LBL_Level4.TabIndex = 11;
            this.LBL_Level4.Text = "4";
            // 
            // LBL_Level3
            // 
            this.LBL_Level3.AutoSize = true;
            this.LBL_Level3.ForeColor = System.Drawing.Color.Gray;
            this.LBL_Level3.Location = new System.Drawing.Point(114, 127);
            this.LBL_Level3.Name = "LBL_Level3";
            this.LBL_Level3.Size = new System.Drawing.Size(13, 13);
            this.LBL_Level3.TabIndex = 10;
            this.LBL_Level3.Text = "3";
            // 
            // LBL_Level2
            // 
            this.LBL_Level2.AutoSize = true;
            this.LBL_Level2.ForeColor = System.Drawing.Color.Gray;
            this.LBL_Level2.Location = new System.Drawing.Point(114, 81);
            this.LBL_Level2.Name = "LBL_Level2";
            this.LBL_Level2.Size = new System.Drawing.Size(13, 13);
            this.LBL_Level2.TabIndex = 9;
            this.LBL_Level2.Text = "2";
            // 
            // BTN_Threshold4
            // 
            this.BTN_Threshold4.BackColor = System.Drawing.Color.Red;
            this.BTN_Threshold4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_Threshold4.Location = new System.Drawing.Point(65, 159);
            this.BTN_Threshold4.Name = "BTN_Threshold4";
            this.BTN_Threshold4.Size = new System.Drawing.Size(39, 20);
            this.BTN_Threshold4.TabIndex = 8;
            this.BTN_Threshold4.UseVisualStyleBackColor = false;
            this.BTN_Threshold4.Click += new System.EventHandler(this.ColorButtonClick);
            // 
            // BTN_Threshold3
            // 
            this.BTN_Threshold3.BackColor = System.Drawing.Color.Yellow;
            this.BTN_Threshold3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_Threshold3.Location = new System.Drawing.Point(65, 123);
            this.BTN_Threshold3.Name = "BTN_Threshold3";
            this.BTN_Threshold3.Size = new System.Drawing.Size(39, 20);
            this.BTN_Threshold3.TabIndex = 6;
            this.BTN_Threshold3.UseVisualStyleBackColor = false;
            this.BTN_Threshold3.Click += new System.EventHandler(this.ColorButtonClick);
            // 
            // TBX_Threshold3
            // 
            this.TBX_Threshold3.Location = new System.Drawing.Point(7, 123);
            this.TBX_Threshold3.Name = "TBX_Threshold3";
            this.TBX_Threshold3.Size = new System.Drawing.Size(42, 20);
            this.TBX_Threshold3.TabIndex = 5;
            this.TBX_Threshold3.Text = "3";
            this.TBX_Threshold3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_Threshold3_KeyPress);
            this.TBX_Threshold3.Leave += new System.EventHandler(this.TBX_Threshold3_Leave);
            // 
            // BTN_Threshold2
            // 
            this.BTN_Threshold2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
            this.BTN_Threshold2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_Threshold2.Location = new System.Drawing.Point(65, 77);
            this.BTN_Threshold2.Name = "BTN_Threshold2";
            this.BTN_Threshold2.Size = new System.Drawing.Size(39, 20);
            this.BTN_Threshold2.TabIndex = 4;
            this.BTN_Threshold2.UseVisualStyleBackColor = false;
            this.BTN_Threshold2.Click += new System.EventHandler(this.ColorButtonClick);
            // 
            // TBX_Threshold2
            // 
            this.TBX_Threshold2.Location = new System.Drawing.Point(7, 77);
            this.TBX_Threshold2.Name = "TBX_Threshold2";
            this.TBX_Threshold2.Size = new System.Drawing.Size(42, 20);
            this.TBX_Threshold2.TabIndex = 3;
            this.TBX_Threshold2.Text = "2.5";
            this.TBX_Threshold2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_Threshold2_KeyPress);
            this.TBX_Threshold2.Leave += new System.EventHandler(this.TBX_Threshold2_Leave);
            // 
            // LBL_Level1
            // 
            this.LBL_Level1.AutoSize = true;
            this.LBL_Level1.ForeColor = System.Drawing.Color.Gray;
            this.LBL_Level1.Location = new System.Drawing.Point(114, 39);
            this.LBL_Level1.Name = "LBL_Level1";
            this.LBL_Level1.Size = new System.Drawing.Size(13, 13);
            this.LBL_Level1.TabIndex = 0;
            this.LBL_Level1.Text = "1";
            // 
            // BTN_Threshold1
            // 
            this.BTN_Threshold1.BackColor = System.Drawing.Color.White;
            this.BTN_Threshold1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_Threshold1.Location = new System.Drawing.Point(65, 35);
            this.BTN_Threshold1.Name = "BTN_Threshold1";
            this.BTN_Threshold1.Size = new System.Drawing.Size(39, 20);
            this.BTN_Threshold1.TabIndex = 2;
            this.BTN_Threshold1.UseVisualStyleBackColor = false;
            this.BTN_Threshold1.Click += new System.EventHandler(this.ColorButtonClick);
            // 
            // TBX_Threshold1
            // 
            this.TBX_Threshold1.AcceptsReturn = true;
            this.TBX_Threshold1.Location = new System.Drawing.Point(7, 35);
            this.TBX_Threshold1.Name = "TBX_Threshold1";
            this.TBX_Threshold1.Size = new System.Drawing.Size(42, 20);
            this.TBX_Threshold1.TabIndex = 1;
            this.TBX_Threshold1.Text = "2";
            this.TBX_Threshold1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_Threshold1_KeyPress);
            this.TBX_Threshold1.Leave += new System.EventHandler(this.TBX_Threshold1_Leave);
            // 
            // BTN_Save
            // 
            this.BTN_Save.Location = new System.Drawing.Point(130, 392);
            this.BTN_Save.Name = "BTN_Save";
            this.BTN_Save.Size = new System.Drawing.Size(113, 24);
            this.BTN_Save.TabIndex = 2;
            this.BTN_Save.Text = "Save preferences";
            this.BTN_Save.UseVisualStyleBackColor = true;
            this.BTN_Save.Click += new System.EventHandler(this.BTN_Save_Click);
            // 
            // GBX_ThumbDimensions
            // 
            this.GBX_ThumbDimensions.Controls.Add(this.BTN_MarkColor);
            this.GBX_ThumbDimensions.Controls.Add(this.LBL_MarkColor);
            this.GBX_ThumbDimensions.Controls.Add(this.LBL_MarkSize);
            this.GBX_ThumbDimensions.Controls.Add(this.TBX_MarkSize);
            this.GBX_ThumbDimensions.Controls.Add(this.TBX_SearchRadius);
            this.GBX_ThumbDimensions.Controls.Add(this.LBL_SearchRegionSize);
            this.GBX_ThumbDimensions.Controls.Add(this.TBX_DisplayWindowSize);
            this.GBX_ThumbDimensions.Controls.Add(this.LBL_WindowSize);
            this.GBX_ThumbDimensions.Location = new System.Drawing.Point(3, 3);
            this.GBX_ThumbDimensions.Name = "GBX_ThumbDimensions";
            this.GBX_ThumbDimensions.Size = new System.Drawing.Size(154, 202);
            this.GBX_ThumbDimensions.TabIndex = 4;
            this.GBX_ThumbDimensions.TabStop = false;
            this.GBX_ThumbDimensions.Text = "Active Mark Panel";
            // 
            // BTN_MarkColor
            // 
            this.BTN_MarkColor.BackColor = System.Drawing.Color.Black;
            this.BTN_MarkColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_MarkColor.Location = new System.Drawing.Point(104, 166);
            this.BTN_MarkColor.Name = "BTN_MarkColor";
            this.BTN_MarkColor.Size = new System.Drawing.Size(39, 20);
            this.BTN_MarkColor.TabIndex = 9;
            this.BTN_MarkColor.UseVisualStyleBackColor = false;
            this.BTN_MarkColor.Click += new System.EventHandler(this.ColorButtonClick);
            // 
            // LBL_MarkColor
            // 
            this.LBL_MarkColor.AutoSize = true;
            this.LBL_MarkColor.Location = new System.Drawing.Point(6, 169);
            this.LBL_MarkColor.Name = "LBL_MarkColor";
            this.LBL_MarkColor.Size = new System.Drawing.Size(58, 13);
            this.LBL_MarkColor.TabIndex = 8;
            this.LBL_MarkColor.Text = "Mark Color";
            // 
            // LBL_MarkSize
            // 
            this.LBL_MarkSize.AutoSize = true;
            this.LBL_MarkSize.Location = new System.Drawing.Point(6, 113);
            this.LBL_MarkSize.Name = "LBL_MarkSize";
            this.LBL_MarkSize.Size = new System.Drawing.Size(91, 13);
            this.LBL_MarkSize.TabIndex = 7;
            this.LBL_MarkSize.Text = "Mark Tick Length";
            // 
            // TBX_MarkSize
            // 
            this.TBX_MarkSize.Location = new System.Drawing.Point(11, 129);
            this.TBX_MarkSize.Name = "TBX_MarkSize";
            this.TBX_MarkSize.Size = new System.Drawing.Size(55, 20);
            this.TBX_MarkSize.TabIndex = 6;
            this.TBX_MarkSize.Text = "80";
            this.TBX_MarkSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_MarkSize_KeyPress);
            this.TBX_MarkSize.LostFocus += new System.EventHandler(this.TBX_MarkSize_LostFocus);
            // 
            // TBX_SearchRadius
            // 
            this.TBX_SearchRadius.Location = new System.Drawing.Point(11, 83);
            this.TBX_SearchRadius.Name = "TBX_SearchRadius";
            this.TBX_SearchRadius.Size = new System.Drawing.Size(55, 20);
            this.TBX_SearchRadius.TabIndex = 5;
            this.TBX_SearchRadius.Text = "200";
            this.TBX_SearchRadius.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_SearchRadius_KeyPress);
            this.TBX_SearchRadius.LostFocus += new System.EventHandler(this.TBX_SearchRadius_LostFocus);
            // 
            // LBL_SearchRegionSize
            // 
            this.LBL_SearchRegionSize.AutoSize = true;
            this.LBL_SearchRegionSize.Location = new System.Drawing.Point(6, 66);
            this.LBL_SearchRegionSize.Name = "LBL_SearchRegionSize";
            this.LBL_SearchRegionSize.Size = new System.Drawing.Size(77, 13);
            this.LBL_SearchRegionSize.TabIndex = 4;
            this.LBL_SearchRegionSize.Text = "Search Radius";
            // 
            // TBX_DisplayWindowSize
            // 
            this.TBX_DisplayWindowSize.Location = new System.Drawing.Point(9, 36);
            this.TBX_DisplayWindowSize.Name = "TBX_DisplayWindowSize";
            this.TBX_DisplayWindowSize.Size = new System.Drawing.Size(55, 20);
            this.TBX_DisplayWindowSize.TabIndex = 1;
            this.TBX_DisplayWindowSize.Text = "200";
            this.TBX_DisplayWindowSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBX_DisplayWindowSize_KeyPress);
            this.TBX_DisplayWindowSize.LostFocus += new System.EventHandler(this.TBX_DisplayWindowSize_LostFocus);
            // 
            // LBL_WindowSize
            // 
            this.LBL_WindowSize.AutoSize = true;
            this.LBL_WindowSize.Location = new System.Drawing.Point(6, 20);
            this.LBL_WindowSize.Name = "LBL_WindowSize";
            this.LBL_WindowSize.Size = new System.Drawing.Size(106, 13);
            this.LBL_WindowSize.TabIndex = 0;
            this.LBL_WindowSize.Tag = " ";
            this.LBL_WindowSize.Text = "Display Window Size";
            // 
            // GBX_Crosshair
            // 
            this.GBX_Crosshair.Controls.Add(this.BTN_PredictionColor);
            this.GBX_Crosshair.Controls.Add(this.label8);
            this.GBX_Crosshair.Controls.Add(this.BTN_CrosshairColor);
            this.GBX_Crosshair.Controls.Add(this.LBL_CrosshairColor);
            this.GBX_Crosshair.Location = new System.Drawing.Point(3, 223);
            this.GBX_Crosshair.Name = "GBX_Crosshair";
            this.GBX_Crosshair.Size = new System.Drawing.Size(154, 75);
            this.GBX_Crosshair.TabIndex = 5;
            this.GBX_Crosshair.TabStop = false;
            this.GBX_Crosshair.Text = "Crosshair Colors";
            // 
            // BTN_PredictionColor
            // 
            this.BTN_PredictionColor.BackColor = System.Drawing.Color.Blue;
            this.BTN_PredictionColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_PredictionColor.Location = new System.Drawing.Point(104, 44);
            this.BTN_PredictionColor.Name = "BTN_PredictionColor";
            this.BTN_PredictionColor.Size = new System.Drawing.Size(39, 20);
            this.BTN_PredictionColor.TabIndex = 9;
            this.BTN_PredictionColor.UseVisualStyleBackColor = false;
            this.BTN_PredictionColor.Click += new System.EventHandler(this.ColorButtonClick);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(8, 48);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(54, 13);
            this.label8.TabIndex = 8;
            this.label8.Text = "Prediction";
            // 
            // BTN_CrosshairColor
            // 
            this.BTN_CrosshairColor.BackColor = System.Drawing.Color.Red;
            this.BTN_CrosshairColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_CrosshairColor.Location = new System.Drawing.Point(104, 18);
            this.BTN_CrosshairColor.Name = "BTN_CrosshairColor";
            this.BTN_CrosshairColor.Size = new System.Drawing.Size(39, 20);
            this.BTN_CrosshairColor.TabIndex = 7;
            this.BTN_CrosshairColor.UseVisualStyleBackColor = false;
            this.BTN_CrosshairColor.Click += new System.EventHandler(this.ColorButtonClick);
            // 
            // LBL_CrosshairColor
            // 
            this.LBL_CrosshairColor.AutoSize = true;
            this.LBL_CrosshairColor.Location = new System.Drawing.Point(6, 21);
            this.LBL_CrosshairColor.Name = "LBL_CrosshairColor";
            this.LBL_CrosshairColor.Size = new System.Drawing.Size(75, 13);
            this.LBL_CrosshairColor.TabIndex = 0;
            this.LBL_CrosshairColor.Text = "Mark Location";
            // 
            // PNL_Preferences
            // 
            this.PNL_Preferences.Controls.Add(this.cb_LinearFit);
            this.PNL_Preferences.Controls.Add(this.GBX_dmsdd);
            this.PNL_Preferences.Controls.Add(this.GBX_ThumbDimensions);
            this.PNL_Preferences.Controls.Add(this.GBX_Thresholds);
            this.PNL_Preferences.Controls.Add(this.BTN_Save);
            this.PNL_Preferences.Controls.Add(this.GBX_Crosshair);
            this.PNL_Preferences.Location = new System.Drawing.Point(12, 27);
            this.PNL_Preferences.Name = "PNL_Preferences";
            this.PNL_Preferences.Size = new System.Drawing.Size(373, 438);
            this.PNL_Preferences.TabIndex = 10;
            // 
            // GBX_dmsdd
            // 
            this.GBX_dmsdd.Controls.Add(this.RB_DD);
            this.GBX_dmsdd.Controls.Add(this.RB_DMS);
            this.GBX_dmsdd.Location = new System.Drawing.Point(175, 262);
            this.GBX_dmsdd.Name = "GBX_dmsdd";
            this.GBX_dmsdd.Size = new System.Drawing.Size(195, 86);
            this.GBX_dmsdd.TabIndex = 6;
            this.GBX_dmsdd.TabStop = false;
            this.GBX_dmsdd.Text = "Lon/Lat Display";
            // 
            // RB_DD
            // 
            this.RB_DD.AutoSize = true;
            this.RB_DD.Location = new System.Drawing.Point(11, 52);
            this.RB_DD.Name = "RB_DD";
            this.RB_DD.Size = new System.Drawing.Size(106, 17);
            this.RB_DD.TabIndex = 1;
            this.RB_DD.Text = "Decimal Degrees";
            this.RB_DD.UseVisualStyleBackColor = true;
            // 
            // RB_DMS
            // 
            this.RB_DMS.AutoSize = true;
            this.RB_DMS.Checked = true;
            this.RB_DMS.Location = new System.Drawing.Point(11, 26);
            this.RB_DMS.Name = "RB_DMS";
            this.RB_DMS.Size = new System.Drawing.Size(79, 17);
            this.RB_DMS.TabIndex = 0;
            this.RB_DMS.TabStop = true;
            this.RB_DMS.Text = "DD MM SS";
            this.RB_DMS.UseVisualStyleBackColor = true;
            this.RB_DMS.CheckedChanged += new System.EventHandler(this.RB_DMS_CheckedChanged);
            // 
            // cb_LinearFit
            // 
            this.cb_LinearFit.AutoSize = true;
            this.cb_LinearFit.Location = new System.Drawing.Point(14, 315);
            this.cb_LinearFit.Name = "cb_LinearFit";
            this.cb_LinearFit.Size = new System.Drawing.Size(93, 17);
            this.cb_LinearFit.TabIndex = 7;
            this.cb_LinearFit.Text = "Linear Fit Only";
            this.cb_LinearFit.UseVisualStyleBackColor = true;
            this.cb_LinearFit.CheckedChanged += new System.EventHandler(this.cb_LinearFit_CheckedChanged);
            // 
            // FRM_Preferences
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(447, 594);
            this.ControlBox = false;
            this.Controls.Add(this.PNL_Preferences);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FRM_Preferences";
            this.ShowInTaskbar = false;
            this.Text = "Preferences";
            this.GBX_Thresholds.ResumeLayout(false);
            this.GBX_Thresholds.PerformLayout();
            this.GBX_ThumbDimensions.ResumeLayout(false);
            this.GBX_ThumbDimensions.PerformLayout();
            this.GBX_Crosshair.ResumeLayout(false);
            this.GBX_Crosshair.PerformLayout();
            this.PNL_Preferences.ResumeLayout(false);
            this.PNL_Preferences.PerformLayout();
            this.GBX_dmsdd.ResumeLayout(false);
            this.GBX_dmsdd.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
