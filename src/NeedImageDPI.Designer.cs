namespace ZalsaTec
{
    partial class NeedImageDPI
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
            this.lable1 = new System.Windows.Forms.Label();
            this.TBX_dpi = new System.Windows.Forms.TextBox();
            this.BTN_OK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lable1
            // 
            this.lable1.AutoSize = true;
            this.lable1.Location = new System.Drawing.Point(12, 37);
            this.lable1.Name = "lable1";
            this.lable1.Size = new System.Drawing.Size(101, 13);
            this.lable1.TabIndex = 0;
            this.lable1.Text = "Can\'t determine DPI";
            // 
            // TBX_dpi
            // 
            this.TBX_dpi.Location = new System.Drawing.Point(49, 71);
            this.TBX_dpi.Name = "TBX_dpi";
            this.TBX_dpi.Size = new System.Drawing.Size(49, 20);
            this.TBX_dpi.TabIndex = 1;
            this.TBX_dpi.TextChanged += new System.EventHandler(this.TBX_dpi_TextChanged);
            // 
            // BTN_OK
            // 
            this.BTN_OK.Location = new System.Drawing.Point(134, 128);
            this.BTN_OK.Name = "BTN_OK";
            this.BTN_OK.Size = new System.Drawing.Size(49, 23);
            this.BTN_OK.TabIndex = 2;
            this.BTN_OK.Text = "OK";
            this.BTN_OK.UseVisualStyleBackColor = true;
            this.BTN_OK.Click += new System.EventHandler(this.BTN_OK_Click);
            // 
            // NeedImageDPI
            // 
            this.AcceptButton = this.BTN_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(339, 193);
            this.Controls.Add(this.BTN_OK);
            this.Controls.Add(this.TBX_dpi);
            this.Controls.Add(this.lable1);
            this.Name = "NeedImageDPI";
            this.Text = "Unknown Image Resolution";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lable1;
        private System.Windows.Forms.TextBox TBX_dpi;
        private System.Windows.Forms.Button BTN_OK;
    }
}
