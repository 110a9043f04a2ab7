using System;
using System.Windows.Forms;
using System.Linq;

namespace ZalsaTec
{
    /// <summary>
    /// Form for selecting projections
    /// </summary>
    public class ProjectionCandidates: Form
    {
        #region Variables
        /// Designer
        /// <summary>
        /// List of all project selection check boxes
        /// </summary>
        public CheckBox[] CKB_Candidates;

        /// <summary>
        /// Counter for how many are checked
        /// </summary>
        int numChecked;

        /// <summary>
        /// Button for saving data in the form back to Main and closing the form
        /// </summary>
        private Button BTN_OK;

        /// <summary>
        /// Dummy control to be used as a basis for structuring the controls
        /// </summary>
        private CheckBox CB_Dummy;

        /// <summary>
        /// Label to header the window
        /// </summary>
        private Label LBL_header;

        // End Designer
        // ===================================================

        #endregion Variables

        /// <summary>
        /// designer created
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region public methods

        /// <summary>
        /// Constructor creates the whole form (after InitializeComponent)
        /// </summary>
        public ProjectionCandidates()
        {
            InitializeComponent();
            CB_Dummy.Visible = false;
            CB_Dummy.Text = "Lambert Azimuthal Equal Area";
            BTN_OK.Enabled = false;

            // One check box per supported projection
            CKB_Candidates = new CheckBox[MapProjection.ProjNames.Count()];

            int yStart = LBL_header.Bottom + 20;
            int ySpace = 12;
            int xStart = 40;
            int xNext = xStart + CB_Dummy.Width + 25;
            // Determine the number of items in the first column
            int column1 = MapProjection.ProjNames.Count() / 2 ;
            if (MapProjection.ProjNames.Count() % 2 != 0)
                column1++;                                              // if the total isn't even, the first column gets the extra item

            int k = 0;                // index into the candidate list
            int xTemp = xStart;
            int yTemp = yStart;
            int maxBottom = 0;
            foreach (string name in MapProjection.ProjNames)
            {
                CKB_Candidates[k] = new CheckBox();
                CKB_Candidates[k].Text = name;
                CKB_Candidates[k].Location = new System.Drawing.Point(xTemp, yTemp);
                CKB_Candidates[k].Visible = true;
                CKB_Candidates[k].Width = CB_Dummy.Width;
                CKB_Candidates[k].Height = CB_Dummy.Height;                             // to align with the dummy
                CKB_Candidates[k].CheckedChanged += new EventHandler(CB_CheckChange);   // using one event handler for them all
                this.Controls.Add(this.CKB_Candidates[k]);
                yTemp += CB_Dummy.Height + ySpace;                                      // space them down the column
                maxBottom = yTemp > maxBottom ? yTemp : maxBottom;                      // keep track so we can get below
                k++;
                if (k == column1)                                              // last one in column1, move to second column
                {
                    xTemp = xNext;
                    yTemp = yStart;
                }
            }
            BTN_OK.Top = maxBottom + 2 * ySpace;
            ClientSize = new System.Drawing.Size(xTemp + CB_Dummy.Width + xStart, BTN_OK.Bottom + 2 * ySpace);

            // center the OK button
            BTN_OK.Left = this.Width / 2 - BTN_OK.Width / 2;

            // position the header
            LBL_header.Left = this.Width / 2 - LBL_header.Width / 2;
            LBL_header.Left = xStart/2;
        }

        /// <summary>
        /// OK button clicked: warn if no candidate projection is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BTN_OK_Click(object sender, EventArgs e)
        {
            int nChecked = 0;
            foreach (CheckBox ckb in CKB_Candidates)
            {
                if (ckb.Checked)
                    nChecked++;
            }
            if (nChecked == 0)
                MessageBox.Show("Need to select at least one candidate projection for best fit");
        }
        /// <summary>
        /// Any check box changed: update the number selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CB_CheckChange(object sender, EventArgs e)
        {
            numChecked = 0;
            foreach (CheckBox ckb in CKB_Candidates)
            {
                if (ckb.Checked)
                    numChecked++;
            }
            if (numChecked == 0)
                BTN_OK.Enabled = false;
            else
                BTN_OK.Enabled = true;
        }
        #endregion public methods

        #region Designer Generated

        /// <summary>
        /// designer generated
        /// </summary>
        /// <param name="disposing"></param>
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
            this.BTN_OK = new System.Windows.Forms.Button();
            this.CB_Dummy = new System.Windows.Forms.CheckBox();
            this.LBL_header = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // BTN_OK
            // 
            this.BTN_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BTN_OK.Location = new System.Drawing.Point(205, 522);
            this.BTN_OK.Name = "BTN_OK";
            this.BTN_OK.Size = new System.Drawing.Size(50, 25);
            this.BTN_OK.TabIndex = 0;
            this.BTN_OK.Text = "OK";
            this.BTN_OK.UseVisualStyleBackColor = true;
            this.BTN_OK.Click += new System.EventHandler(this.BTN_OK_Click);
            // 
            // CB_Dummy
            // 
            this.CB_Dummy.AutoSize = true;
            this.CB_Dummy.Location = new System.Drawing.Point(46, 82);
            this.CB_Dummy.Name = "CB_Dummy";
            this.CB_Dummy.Size = new System.Drawing.Size(160, 17);
            this.CB_Dummy.TabIndex = 1;
            this.CB_Dummy.Text = "Albers Equal Area Projection";
            this.CB_Dummy.UseVisualStyleBackColor = true;
            this.CB_Dummy.CheckedChanged += new System.EventHandler(this.CB_CheckChange);
            // 
            // LBL_header
            // 
            this.LBL_header.AutoSize = true;
            this.LBL_header.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_header.Location = new System.Drawing.Point(15, 25);
            this.LBL_header.Name = "LBL_header";
            this.LBL_header.Size = new System.Drawing.Size(194, 17);
            this.LBL_header.TabIndex = 2;
            this.LBL_header.Text = "Select Candidates for Best Fit";
            // 
            // ProjectionCandidates
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(489, 573);
            this.Controls.Add(this.LBL_header);
            this.Controls.Add(this.CB_Dummy);
            this.Controls.Add(this.BTN_OK);
            this.Name = "ProjectionCandidates";
            this.Text = "Supported Projections";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Designer Generated
    }
}
