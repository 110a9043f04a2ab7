/*
 * A dialog that picks a mark colour. It shows an enlarged centre crop of a bitmap, and the user
 * either clicks a pixel in it or uses a colour dialog. The swatch button's BackColor holds the
 * colour chosen so far. LoadValues must run before the crop can be drawn, and MarkColor takes the
 * swatch colour only on OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace ZalsaTec
{
    public class MarkColorChooser : Form
    {
        FRM_Preferences parent;

        public Color MarkColor;

        Bitmap ZoomedBmp;
        Bitmap OrigBmp;

        int ZoomFactor;

        private PictureBox pb_Mark;
        private Button btn_OK;
        private Button btn_Cancel;
        private Label label1;
        private Button btn_wantDialog;
        private Label lbl_ColorButton;
        private TrackBar tbar_zoom;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label lbl_RGB;

        private IContainer components = null;


        public MarkColorChooser(FRM_Preferences parentform)
        {
            parent = parentform; //not sure we need this

            
            InitializeComponent();

            // The trackbar runs from 1 to 16, so ZoomFactor is never zero when DrawZoomedBmp
            // divides by it.
            ZoomFactor = tbar_zoom.Value;

        }

        public void LoadValues (Bitmap parentbmp, Color markColor)
        {
            OrigBmp = parentbmp;

            MarkColor = btn_wantDialog.BackColor = markColor;

            lbl_RGB.Text = RGBText();

            DrawZoomedBmp();
        }

        private void DrawZoomedBmp()
        {
            int W = pb_Mark.Width;
            int H = pb_Mark.Height;

            // Example: with a 200x200 box and zoom 4, w = h = 50, so a 1000x800 source gives
            // source rectangle (475,375,50,50), stretched to 200x200.
            int w = W / ZoomFactor;
            int h = H / ZoomFactor;


            Rectangle dRect = new Rectangle(0, 0, W, H);
            // Frees the old enlarged bitmap before replacing it, because it is rebuilt on every
            // zoom change.
            if (ZoomedBmp != null) ZoomedBmp.Dispose();
            ZoomedBmp = new Bitmap(W, H);

            int Cols = OrigBmp.Width / 2;
            int Rows = OrigBmp.Height / 2; 

            // For a source narrower than w, the crop becomes nearly the full width; a width of 30
            // gives eW = 14, a 28-pixel span from x = 1.
            int eW = OrigBmp.Width < w ? OrigBmp.Width / 2 - 1 : w / 2;
            int eH = OrigBmp.Height < h ? OrigBmp.Height / 2 - 1 : h / 2;

            using (Graphics g = Graphics.FromImage(ZoomedBmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                // Nearest-neighbour keeps each source pixel a solid block, so a click samples a
                // real source colour and not a blend.
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

                g.DrawImage(OrigBmp, dRect, Cols - eW, Rows - eH, 2 * eW, 2 * eH, GraphicsUnit.Pixel);
            }

            pb_Mark.Image = ZoomedBmp;
        }

        private void pb_Mark_Click(object sender, EventArgs e)
        {
            int X = ((MouseEventArgs)e).X;
            int Y = ((MouseEventArgs)e).Y;

            // ZoomedBmp is the same size as pb_Mark, so the click coordinates index it directly.
            btn_wantDialog.BackColor = ZoomedBmp.GetPixel(X, Y);

            lbl_RGB.Text = RGBText();

            btn_wantDialog.Refresh();
            lbl_RGB.Refresh();
        }

        private void btn_OK_Click(object sender, EventArgs e)
        {
            // Cancel skips this line, so MarkColor keeps the colour passed to LoadValues.
            MarkColor = btn_wantDialog.BackColor;
            this.Close();
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btn_wantDialog_Click(object sender, EventArgs e)
        {
            ColorDialog CD = new ColorDialog();
            CD.Color = ((Button)sender).BackColor;

            DialogResult DR = CD.ShowDialog();
            if (DR == DialogResult.OK)
            {
                ((Button)sender).BackColor = CD.Color;

                lbl_RGB.Text = RGBText();

                ((Button)sender).Refresh();
                lbl_RGB.Refresh();
            }
        }

        private string RGBText()
        {
            return "(" + btn_wantDialog.BackColor.R.ToString() + ","
                     + btn_wantDialog.BackColor.G.ToString() + ","
                     + btn_wantDialog.BackColor.B.ToString() + ")";
        }

        private void tbar_zoom_ValueChanged(object sender, EventArgs e)
        {
            ZoomFactor = tbar_zoom.Value;
            DrawZoomedBmp();
            pb_Mark.Refresh();
        }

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
            this.pb_Mark = new PictureBox();
            this.btn_OK = new Button();
            this.btn_Cancel = new Button();
            this.label1 = new Label();
            this.btn_wantDialog = new Button();
            this.lbl_ColorButton = new Label();
            this.tbar_zoom = new TrackBar();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.lbl_RGB = new Label();
            ((ISupportInitialize)(this.pb_Mark)).BeginInit();
            ((ISupportInitialize)(this.tbar_zoom)).BeginInit();
            this.SuspendLayout();
            // 
            // pb_Mark
            // 
            this.pb_Mark.Location = new Point(67, 80);
            this.pb_Mark.Name = "pb_Mark";
            this.pb_Mark.Size = new Size(200, 200);
            this.pb_Mark.TabIndex = 0;
            this.pb_Mark.TabStop = false;
            this.pb_Mark.Click += new EventHandler(this.pb_Mark_Click);
            // 
            // btn_OK
            // 
            this.btn_OK.DialogResult = DialogResult.OK;
            this.btn_OK.Location = new Point(67, 425);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new Size(75, 23);
            this.btn_OK.TabIndex = 1;
            this.btn_OK.Text = "OK";
            this.btn_OK.UseVisualStyleBackColor = true;
            this.btn_OK.Click += new EventHandler(this.btn_OK_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = DialogResult.Cancel;
            this.btn_Cancel.Location = new Point(212, 425);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new Size(75, 23);
            this.btn_Cancel.TabIndex = 2;
            this.btn_Cancel.Text = "Cancel";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Click += new EventHandler(this.btn_Cancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(29, 49);
            this.label1.Name = "label1";
            this.label1.Size = new Size(163, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Click Image To Select Pixel Color";
            // 
            // btn_wantDialog
            // 
            this.btn_wantDialog.BackColor = Color.AliceBlue;
            this.btn_wantDialog.FlatStyle = FlatStyle.Flat;
            this.btn_wantDialog.Location = new Point(67, 345);
            this.btn_wantDialog.Name = "btn_wantDialog";
            this.btn_wantDialog.Size = new Size(40, 40);
            this.btn_wantDialog.TabIndex = 4;
            this.btn_wantDialog.UseVisualStyleBackColor = false;
            this.btn_wantDialog.Click += new EventHandler(this.btn_wantDialog_Click);
            // 
            // lbl_ColorButton
            // 
            this.lbl_ColorButton.AutoSize = true;
            this.lbl_ColorButton.Location = new Point(29, 324);
            this.lbl_ColorButton.Name = "lbl_ColorButton";
            this.lbl_ColorButton.Size = new Size(157, 13);
            this.lbl_ColorButton.TabIndex = 5;
            this.lbl_ColorButton.Text = "Or Click Box to Set RGB Values";
            // 
            // tbar_zoom
            // 
            this.tbar_zoom.Location = new Point(306, 80);
            this.tbar_zoom.Maximum = 16;
            this.tbar_zoom.Minimum = 1;
            this.tbar_zoom.Name = "tbar_zoom";
            this.tbar_zoom.Orientation = Orientation.Vertical;
            this.tbar_zoom.RightToLeft = RightToLeft.No;
            this.tbar_zoom.Size = new Size(45, 200);
            this.tbar_zoom.TabIndex = 6;
            this.tbar_zoom.TickFrequency = 4;
            this.tbar_zoom.Value = 1;
            this.tbar_zoom.ValueChanged += new EventHandler(this.tbar_zoom_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(299, 53);
            this.label3.Name = "label3";
            this.label3.Size = new Size(67, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Zoom Factor";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(336, 86);
            this.label4.Name = "label4";
            this.label4.Size = new Size(24, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "16x";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(336, 178);
            this.label5.Name = "label5";
            this.label5.Size = new Size(18, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "8x";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(336, 261);
            this.label6.Name = "label6";
            this.label6.Size = new Size(18, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "1x";
            // 
            // lbl_RGB
            // 
            this.lbl_RGB.AutoSize = true;
            this.lbl_RGB.Location = new Point(123, 359);
            this.lbl_RGB.Name = "lbl_RGB";
            this.lbl_RGB.Size = new Size(63, 13);
            this.lbl_RGB.TabIndex = 11;
            this.lbl_RGB.Text = "RGB (0,0,0)";
            // 
            // MarkColorChooser
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(510, 477);
            this.Controls.Add(this.lbl_RGB);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbar_zoom);
            this.Controls.Add(this.lbl_ColorButton);
            this.Controls.Add(this.btn_wantDialog);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_OK);
            this.Controls.Add(this.pb_Mark);
            this.Name = "MarkColorChooser";
            this.Text = "Search Mark Pattern Color";
            ((ISupportInitialize)(this.pb_Mark)).EndInit();
            ((ISupportInitialize)(this.tbar_zoom)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
