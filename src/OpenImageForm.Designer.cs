namespace ZalsaTec
{
    partial class OpenImageForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BTN_Ok = new System.Windows.Forms.Button();
            this.BTN_Cancel = new System.Windows.Forms.Button();
            this.CB_NavSize = new System.Windows.Forms.ComboBox();
            this.BTN_MakeNavImage = new System.Windows.Forms.Button();
            this.BTN_LoadScan = new System.Windows.Forms.Button();
            this.LBL_PickSize = new System.Windows.Forms.Label();
            this.LBL_Question = new System.Windows.Forms.Label();
            this.LBL_FileInfo = new System.Windows.Forms.Label();
            this.PB_HelpIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PB_HelpIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // BTN_Ok
            // 
            this.BTN_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BTN_Ok.Location = new System.Drawing.Point(32, 288);
            this.BTN_Ok.Name = "BTN_Ok";
            this.BTN_Ok.Size = new System.Drawing.Size(75, 23);
            this.BTN_Ok.TabIndex = 0;
            this.BTN_Ok.Text = "Ok";
            this.BTN_Ok.UseVisualStyleBackColor = true;
            this.BTN_Ok.Click += new System.EventHandler(this.BTN_Ok_Click);
            // 
            // BTN_Cancel
            // 
            this.BTN_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BTN_Cancel.Location = new System.Drawing.Point(259, 288);
            this.BTN_Cancel.Name = "BTN_Cancel";
            this.BTN_Cancel.Size = new System.Drawing.Size(75, 23);
            this.BTN_Cancel.TabIndex = 1;
            this.BTN_Cancel.Text = "Cancel";
            this.BTN_Cancel.UseVisualStyleBackColor = true;
            this.BTN_Cancel.Click += new System.EventHandler(this.BTN_Cancel_Click);
            // 
            // CB_NavSize
            // 
            this.CB_NavSize.FormattingEnabled = true;
            this.CB_NavSize.Location = new System.Drawing.Point(29, 93);
            this.CB_NavSize.Name = "CB_NavSize";
            this.CB_NavSize.Size = new System.Drawing.Size(233, 21);
            this.CB_NavSize.TabIndex = 2;
            this.CB_NavSize.SelectedIndexChanged += new System.EventHandler(this.CB_NavSize_SelectedIndexChanged);
            this.CB_NavSize.SelectionChangeCommitted += new System.EventHandler(this.CB_NavSize_SelectionChangeCommitted);
            // 
            // BTN_MakeNavImage
            // 
            this.BTN_MakeNavImage.Location = new System.Drawing.Point(121, 288);
            this.BTN_MakeNavImage.Name = "BTN_MakeNavImage";
            this.BTN_MakeNavImage.Size = new System.Drawing.Size(118, 23);
            this.BTN_MakeNavImage.TabIndex = 4;
            this.BTN_MakeNavImage.Text = "Make Nav Image";
            this.BTN_MakeNavImage.UseVisualStyleBackColor = true;
            this.BTN_MakeNavImage.Click += new System.EventHandler(this.BTN_MakeNav_Click);
            // 
            // BTN_LoadScan
            // 
            this.BTN_LoadScan.Location = new System.Drawing.Point(29, 31);
            this.BTN_LoadScan.Name = "BTN_LoadScan";
            this.BTN_LoadScan.Size = new System.Drawing.Size(118, 23);
            this.BTN_LoadScan.TabIndex = 6;
            this.BTN_LoadScan.Text = "Load Scan File";
            this.BTN_LoadScan.UseVisualStyleBackColor = true;
            this.BTN_LoadScan.Click += new System.EventHandler(this.BTN_LoadScan_Click);
            // 
            // LBL_PickSize
            // 
            this.LBL_PickSize.AutoSize = true;
            this.LBL_PickSize.Location = new System.Drawing.Point(29, 73);
            this.LBL_PickSize.Name = "LBL_PickSize";
            this.LBL_PickSize.Size = new System.Drawing.Size(82, 13);
            this.LBL_PickSize.TabIndex = 7;
            this.LBL_PickSize.Text = "Nav image size:";
            // 
            // LBL_Question
            // 
            this.LBL_Question.AutoSize = true;
            this.LBL_Question.Font = new System.Drawing.Font("Script MT Bold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Question.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.LBL_Question.Location = new System.Drawing.Point(269, 93);
            this.LBL_Question.Name = "LBL_Question";
            this.LBL_Question.Size = new System.Drawing.Size(13, 19);
            this.LBL_Question.TabIndex = 8;
            this.LBL_Question.Text = "i";
            this.LBL_Question.Click += new System.EventHandler(this.LBL_Question_Click);
            // 
            // LBL_FileInfo
            // 
            this.LBL_FileInfo.Location = new System.Drawing.Point(32, 170);
            this.LBL_FileInfo.Name = "LBL_FileInfo";
            this.LBL_FileInfo.Size = new System.Drawing.Size(501, 102);
            this.LBL_FileInfo.TabIndex = 9;
            this.LBL_FileInfo.Text = "12345678901234567890123456789012345678901234567890123456789012345678901234567890";
            // 
            // PB_HelpIcon
            // 
            this.PB_HelpIcon.Location = new System.Drawing.Point(337, 64);
            this.PB_HelpIcon.Name = "PB_HelpIcon";
            this.PB_HelpIcon.Size = new System.Drawing.Size(47, 48);
            this.PB_HelpIcon.TabIndex = 10;
            this.PB_HelpIcon.TabStop = false;
            // 
            // OpenImageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(593, 323);
            this.Controls.Add(this.PB_HelpIcon);
            this.Controls.Add(this.LBL_FileInfo);
            this.Controls.Add(this.LBL_Question);
            this.Controls.Add(this.LBL_PickSize);
            this.Controls.Add(this.BTN_LoadScan);
            this.Controls.Add(this.BTN_MakeNavImage);
            this.Controls.Add(this.CB_NavSize);
            this.Controls.Add(this.BTN_Cancel);
            this.Controls.Add(this.BTN_Ok);
            this.Name = "OpenImageForm";
            this.Text = "Open Scan";
            ((System.ComponentModel.ISupportInitialize)(this.PB_HelpIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion

        private System.Windows.Forms.Button BTN_Ok;
        private System.Windows.Forms.Button BTN_Cancel;
        private System.Windows.Forms.ComboBox CB_NavSize;
        private System.Windows.Forms.Button BTN_MakeNavImage;
        private System.Windows.Forms.Button BTN_LoadScan;
        private System.Windows.Forms.Label LBL_PickSize;
        private System.Windows.Forms.Label LBL_Question;
        private System.Windows.Forms.Label LBL_FileInfo;
        private System.Windows.Forms.PictureBox PB_HelpIcon;
    }
}
