/*
 * Shows one control mark in a square child control: it cuts the full-resolution scan around the
 * mark and draws crosshair, search box, the mark's shape and, optionally, the fit's predicted
 * position onto a copy, which OnPaint shows. GetBitmap must run before anything reads origin,
 * since it decides where the piece sits on the scan. A click maps back through origin to a scan
 * pixel, moves the mark there and asks the main form to refit. The fit's results arrive through
 * the Hat properties, where -1 means no prediction yet.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalsaTec
{
    /// <summary>
    /// One control mark: its scan pixel, lon/lat and map XY, the fit's predictions, and the
    /// working-box view of the full-resolution scan around it.
    /// </summary>
    public class MarkBox : Control
    {
        MainForm mainForm;
        /// <summary>
        /// scanPiece is the raw cut-out and view the copy drawn over; clicks are bounded by
        /// scanPiece's size.
        /// </summary>
        Bitmap scanPiece, view;
        /// <summary>Scan pixel at the top left of scanPiece.</summary>
        Point origin;

        public MarkBox(MainForm mainForm, Point markUV)
        {
            this.mainForm = mainForm;
            MarkUV = markUV;
            // -1E10 marks the map XY as not yet known.
            MarkXY = new Pointd(-1E10, -1E10);
            // -1 means no prediction yet; DrawPointsOfInterest draws one only when X >= 0.
            MarkUVHat = MarkUVHatCross = MarkXYHat = MarkXYHatCross = new Pointd(-1, -1);
            Type = mainForm.DefaultMarkType;
            TicLength = mainForm.Preferences.markSize.Pixels;
            MarkColor = mainForm.Preferences.MarkColor;
            // Selectable and TabStop let the box take focus; double buffering with
            // AllPaintingInWmPaint avoids flicker as the view is repainted.
            SetStyle(ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            TabStop = true;
            Size = new Size(mainForm.Preferences.markDisplayWindowSize.Pixels, mainForm.Preferences.markDisplayWindowSize.Pixels);
            MouseClick += MarkBox_MouseClick;
        }

        public Point MarkUV { get; set; }
        public Pointd MarkXY { get; set; }
        public Pointd MarkLonLat { get; set; }
        public Pointd MarkUVHat { get; set; }
        public Pointd MarkUVHatCross { get; set; }
        public Pointd MarkXYHat { get; set; }
        public Pointd MarkXYHatCross { get; set; }
        public MarkType Type { get; set; }
        /// <summary>Mark size in pixels.</summary>
        public int TicLength { get; set; }
        /// <summary>Colour of the printed marks on the map.</summary>
        public Color MarkColor { get; set; }

        public Point CenterUV { get { return MarkUV; } }

        /// <summary>
        /// Euclidean distance from the mark to the fit's prediction: mark (103, 204) and prediction
        /// (100, 200) give 5 pixels. Before a fit it is measured to (-1, -1).
        /// </summary>
        public double PixelError { get { return Distance(MarkUVHat); } }
        public double PixelErrorCV { get { return Distance(MarkUVHatCross); } }

        double Distance(Pointd p)
        {
            return Math.Sqrt(Math.Pow(MarkUV.X - p.X, 2) + Math.Pow(MarkUV.Y - p.Y, 2));
        }

        /// <summary>
        /// Unit steps of the shape's arms from its centre (Plus: all four; TopTee: left, right and
        /// down; and so on).
        /// </summary>
        public static Point[] ShapeArms(MarkType type)
        {
            // Screen coordinates, so up is negative Y.
            Point left = new Point(-1, 0), right = new Point(1, 0), up = new Point(0, -1), down = new Point(0, 1);
            switch (type)
            {
                case MarkType.Plus: return new[] { left, right, up, down };
                case MarkType.TopTee: return new[] { left, right, down };
                case MarkType.BotTee: return new[] { left, right, up };
                case MarkType.LeftTee: return new[] { up, down, right };
                case MarkType.RightTee: return new[] { up, down, left };
                // A corner's arms leave the corner point, so TopLeftCorn reaches right and down.
                case MarkType.TopLeftCorn: return new[] { right, down };
                case MarkType.BotLeftCorn: return new[] { right, up };
                case MarkType.TopRightCorn: return new[] { left, down };
                case MarkType.BotRightCorn: return new[] { left, up };
                // Any other type draws no shape.
                default: return new Point[0];
            }
        }

        /// <summary>The scan at full resolution around the mark.</summary>
        public Bitmap GetBitmap()
        {
            // The piece is square and never larger than the scan, and its corner is clamped to
            // keep it inside: a 600 by 600 scan, Width 200 and mark (50, 550) give origin (0,
            // 400), so the mark sits off centre.
            int side = Math.Min(Width, Math.Min(Misc.imageFile.ScanWidth, Misc.imageFile.ScanHeight));
            origin = new Point(Math.Max(0, Math.Min(MarkUV.X - side / 2, Misc.imageFile.ScanWidth - side)),
                               Math.Max(0, Math.Min(MarkUV.Y - side / 2, Misc.imageFile.ScanHeight - side)));
            return Misc.imageFile.ExtractScanRectangle(new Rectangle(origin, new Size(side, side)));
        }

        /// <summary>
        /// Draws the scan piece with the crosshair and search box, the mark's shape and, when
        /// wanted, the fit's prediction.
        /// </summary>
        public void DrawPointsOfInterest()
        {
            // Nothing to draw before a scan is loaded or while the box has no width.
            if (Misc.imageFile.ScanWidth <= 0 || Width <= 0) return;
            scanPiece = GetBitmap();
            view = new Bitmap(scanPiece);
            // Mark position within the piece, off centre when origin was clamped.
            Point c = new Point(MarkUV.X - origin.X, MarkUV.Y - origin.Y);
            int radius = mainForm.Preferences.markSearchRadius.Pixels;
            using (Graphics g = Graphics.FromImage(view))
            using (Pen cross = new Pen(mainForm.Preferences.CrosshairColor), mark = new Pen(MarkColor, 2))
            {
                g.DrawLine(cross, 0, c.Y, view.Width, c.Y);
                g.DrawLine(cross, c.X, 0, c.X, view.Height);
                g.DrawRectangle(cross, c.X - radius, c.Y - radius, 2 * radius, 2 * radius);
                foreach (Point arm in ShapeArms(Type))
                    g.DrawLine(mark, c.X, c.Y, c.X + arm.X * TicLength / 2, c.Y + arm.Y * TicLength / 2);

                // The cross-validated prediction is shown when the preferences ask for CV errors.
                Pointd hat = mainForm.Preferences.WantCVErrors ? MarkUVHatCross : MarkUVHat;
                if (mainForm.CbShowPredictions.Checked && hat.X >= 0)
                {
                    // The prediction is a fractional scan position, moved into piece coordinates;
                    // the X drawn over it spans 12 pixels.
                    PointF p = new PointF((float)hat.X - origin.X, (float)hat.Y - origin.Y);
                    using (Pen pred = new Pen(mainForm.Preferences.PredictionColor, 2))
                    {
                        g.DrawLine(pred, p.X - 6, p.Y - 6, p.X + 6, p.Y + 6);
                        g.DrawLine(pred, p.X - 6, p.Y + 6, p.X + 6, p.Y - 6);
                    }
                }
            }
            // Invalidate makes OnPaint show the new view.
            Invalidate();
        }

        public void updatePropertiesAndDraw(int windowSize, int searchRadius)
        {
            // Size is set first because GetBitmap sizes the piece from Width.
            Size = new Size(windowSize, windowSize);
            DrawPointsOfInterest();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (view != null) e.Graphics.DrawImageUnscaled(view, 0, 0);
        }

        /// <summary>A click moves the mark to the clicked scan pixel and refits.</summary>
        void MarkBox_MouseClick(object sender, MouseEventArgs e)
        {
            Focus();
            // The box can be wider than the piece when the scan is small; clicks beyond the piece
            // are ignored.
            if (scanPiece == null || e.X >= scanPiece.Width || e.Y >= scanPiece.Height) return;
            MarkUV = new Point(origin.X + e.X, origin.Y + e.Y);
            mainForm.marksSaved = false;
            Misc.UpdateGridViewFromMarks();
            // Marks the session unsaved and refits with the mark at its new pixel.
            mainForm.BTN_Fit_Click(this, EventArgs.Empty);
        }
    }
}
