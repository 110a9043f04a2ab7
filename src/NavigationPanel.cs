/*
 * Shows a zoomable, pannable view of a reduced copy of a scanned map and lets the user place
 * control marks, drag out an active region and overlay a deformation grid. redrawImage samples
 * every perPixelZoom-th thumbnail pixel around scanCenterPoint into navImage, then paints the
 * active region and mark boxes on top; the result goes into scanPictureBox, a canvas three times
 * the panel size that rests at (-Width, -Height). Points move between three spaces (panel or
 * canvas pixels, thumbnail pixels for mapImage and scanCenterPoint, and full scan pixels for mark
 * CenterUV and Misc.activeRegion) through screenToMap and mapToScreen. setNavImage and
 * drawComponents must run before any zoom, pan or mark method, since those read mapImage,
 * navImage, canvasSize and zoomControlPanel. Most other state lives on MainForm and the static
 * Misc class.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;


namespace ZalsaTec
{
    public class NavigationPanel : Panel
    {
        #region Vars

        /// <summary>
        /// Owning form; marks, preferences, the fit, the projection and the grid view are all read
        /// from and written to it.
        /// </summary>
        public MainForm mainForm;

        /// <summary>
        /// Either the same object as mapImageNoDeformation or a clone of it with grid lines drawn
        /// on; redrawImage samples whichever one is current.
        /// </summary>
        Bitmap mapImage;    //the bitmap that contains the map
        /// <summary>
        /// Kept so that each grid redraw starts from an unmarked copy, and so that
        /// RemoveDeformationGrid can restore the plain map.
        /// </summary>
        Bitmap mapImageNoDeformation;  // the map without the deformation grid

        /// <summary>
        /// Output buffer the size of the canvas, rebuilt by createNavImage; redrawImage fills it
        /// and then draws the overlays on it in place.
        /// </summary>
        Bitmap navImage;        //the pan and zoom navigation overview map
        /// <summary>
        /// The last bitmap handed back by redrawImage, which is navImage itself once the overlays
        /// have been drawn.
        /// </summary>
        Bitmap markerImage;
        /// <summary>
        /// Fills the whole panel and stays in front of the picture box; myLostFocus checks it so
        /// that moving focus into it keeps the highlight.
        /// </summary>
        public MouseTrackPanel mouseTrackPanel;
        /// <summary>
        /// Canvas three times the panel size; dragging moves it, and the panel shows its middle
        /// third while it rests at (-Width, -Height).
        /// </summary>
        PictureBox scanPictureBox;
        ZoomControlsPanel zoomControlPanel;

        /// <summary>
        /// Zoom that fits the whole thumbnail into the panel, from findInitialZoom; redrawImage
        /// uses it as the upper limit for perPixelZoom.
        /// </summary>
        int initialPixelZoom;
        /// <summary>
        /// Always three times the panel size, set in drawComponents; one third of it is the panel
        /// offset used when converting to panel coordinates.
        /// </summary>
        Size canvasSize;
        /// <summary>
        /// Thumbnail pixels per canvas pixel, so a larger value zooms out; the buttons step it by
        /// 2, and redrawImage clamps it to 1..initialPixelZoom.
        /// </summary>
        int perPixelZoom;

        TextBox debugBox;

        /// <summary>
        /// Pen width for grid lines in thumbnail pixels; the old value is kept only for the title
        /// text in DrawDeformationGrid.
        /// </summary>
        int gridLineWidth, oldgridLineWidth;

        /// <summary>
        /// Thumbnail pixel shown at the centre of the canvas; panning, zooming and
        /// ensureMarkerInView move it.
        /// </summary>
        Point scanCenterPoint;
        public Color backgroundColor;
        public Color highlightColor;

        /// <summary>
        /// Chooses the fill colour for canvas pixels outside the map: highlightColor while focused,
        /// backgroundColor otherwise.
        /// </summary>
        public bool wantHighlight;

        /// <summary>
        /// On-screen mark boxes are held between these sizes whatever the zoom, so marks stay
        /// visible when zoomed out and small when zoomed in.
        /// </summary>
        int minMarkDrawSize = 15;
        int maxMarkDrawSize = 20;

        Size mainImageOffset = new Size(0, 0);

        public int debugCount = 0;

        /// <summary>
        /// Guards against re-entry: when set, redrawImage returns the current image, and the zoom
        /// methods do nothing.
        /// </summary>
        bool isUpdatingView = false;
        ArrayList controlPoints = new ArrayList();
        /// <summary>
        /// Toggled by Space or set by addControlPointButtonPressed, and exposed through
        /// addingControlPoint.
        /// </summary>
        bool isAddingControlPoint = false;
        bool isRegionDefining = false;


        #endregion


        #region public functions

        /*****************************************************************************************/
        //constructor
        /*****************************************************************************************/
        public NavigationPanel(MainForm mainForm)
        {
            // Stored first, since highlightColor is read from the form a few lines below.
            this.mainForm = mainForm;

            //Setup the user controls:
            scanPictureBox = new PictureBox();

            // Fixed dark grey; it is copied into backgroundColor and fills blank canvas areas when
            // the panel has no focus.
            BackColor = Color.FromArgb(80, 80, 80);
            // Layout and picture-box init are left open here; drawComponents calls EndInit and
            // ResumeLayout, so it must run after construction.
            SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(scanPictureBox)).BeginInit();

            mouseTrackPanel = new MouseTrackPanel();

            // The focus handlers change the caption and the blank colour, then re-render without
            // recomputing the zoom.
            GotFocus += new System.EventHandler(myGotFocus);
            LostFocus += new System.EventHandler(myLostFocus);


            highlightColor = mainForm.DarkerHightlightColor;
            // Captured after BackColor is set, so blank pixels outside the map match the panel
            // around the canvas.
            backgroundColor = BackColor;
            gridLineWidth = 1;
            oldgridLineWidth = 1;

        }


        private void myGotFocus(object sender, EventArgs e)
        {
            // Asterisks in the holder's caption show that the map view holds the keyboard focus.
            mainForm.NavPanelHolder.Text = "** Map View **";
            wantHighlight = true;
            drawComponents(false);
        }

        private void myLostFocus(object sender, EventArgs e)
        {
            // Focus moving to the mouse-tracking child still counts as being inside the view, so
            // the highlight and the caption stay as they are.
            if (!mouseTrackPanel.ContainsFocus)
            {
                mainForm.NavPanelHolder.Text = "Map View";
                wantHighlight = false;
                drawComponents(false);
            }
        }



        /*****************************************************************************************/
        //Process keystroke
        /*****************************************************************************************/
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg,
            System.Windows.Forms.Keys keyData)
        {

            // Space toggles add-mark mode and keeps the zoom panel's add button in step with the
            // flag.
            if (keyData == System.Windows.Forms.Keys.Space)
            {
                if (!isAddingControlPoint)
                {
                    zoomControlPanel.selectControlAdd(true);
                    isAddingControlPoint = true;
                }
                else
                {
                    zoomControlPanel.selectControlAdd(false);
                    isAddingControlPoint = false;
                }
                return true;     // Indicate that the keystroke was handled.

            }
            else if (keyData == System.Windows.Forms.Keys.Escape)
            {
                // 0 means no next or previous box, just reassert highlight
                Misc.cycleWorkingBox(0);
                // Escape reasserts the current box, restores the grid's highlight and returns
                // keyboard focus to the grid.
                mainForm.dgv.addHighlight();
                mainForm.dgv.Focus();
                return true;
            }
            else if ((keyData == System.Windows.Forms.Keys.Tab))
            {
                // Tab, Right and Down move to the next mark, and Back, Left and Up move to the
                // previous one; each then scrolls the view so the mark shows.
                Misc.cycleWorkingBox(1);
                Misc.ensureMarkerVisibility();
                return true;
            }
            else if (keyData == System.Windows.Forms.Keys.Back)
            {
                Misc.cycleWorkingBox(-1);
                Misc.ensureMarkerVisibility();
                return true;
            }
            else if (keyData == System.Windows.Forms.Keys.Right ||
                     keyData == System.Windows.Forms.Keys.Down)
            {
                Misc.cycleWorkingBox(1);
                Misc.ensureMarkerVisibility();
                return true;
            }
            else if (keyData == System.Windows.Forms.Keys.Left ||
                     keyData == System.Windows.Forms.Keys.Up)
            {
                Misc.cycleWorkingBox(-1);
                Misc.ensureMarkerVisibility();
                return true;
            }
            else if (keyData == System.Windows.Forms.Keys.Delete)
            {
                // Deleting a mark changes the fit inputs, so the fit is run again straight away.
                Misc.deleteCurrentMarkBox();
                mainForm.BTN_Fit_Click(this, new EventArgs());
                return true;
            }
            else if (keyData == (Keys.Oemplus | Keys.Shift))
            {
                // Plus is matched as Shift with the plus/equals key, and minus as the bare minus
                // key; both go through the same clamped zoom as the buttons.
                zoomInButtonPressed();
                return true;
            }
            else if (keyData == System.Windows.Forms.Keys.OemMinus)
            {
                // Keys not listed above fall through to the base class.
                zoomOutButtonPressed();
                return true;
            }
            else
                return base.ProcessCmdKey(ref msg, keyData);

        }



        /*****************************************************************************************/
        //Utility fn
        /*****************************************************************************************/
        public void setNavImage(Bitmap thumbImage)
        {
            // Both fields point to the same bitmap, so no grid shows until DrawDeformationGrid
            // makes a separate clone.
            mapImage = mapImageNoDeformation = thumbImage;
        }

        public void RemoveDeformationGrid()
        {
            // Points the view back at the undeformed bitmap and re-renders; any grid clone is left
            // behind here and is not disposed.
            mapImage = mapImageNoDeformation;
            redrawImage();
        }

        public void DrawDeformationGrid()
        {
            // Ten divisions per axis, giving 11 lines in each direction, each drawn as 10 straight
            // segments.
            int numDots = 10;
            // Returns with nothing drawn until both the thumbnail and the form's ThumbImage exist.
            if (mapImage == null || mainForm.ThumbImage == null) return;


            //determines the line-width, 1% of the map image height
            gridLineWidth = Math.Max(1, (int)(0.01 * mapImage.Height));
            gridLineWidth = 1;
            // Width grows with the zoom because redrawImage keeps only every perPixelZoom-th
            // pixel; at zoom 4 a 4-pixel line always has one sampled pixel on it.
            if (perPixelZoom != 0) gridLineWidth *= perPixelZoom;
            // The grid is scaled from scan size to mapImage size, so a size mismatch with
            // ThumbImage is shown to the user; drawing still goes on.
            if (mapImage.Width != mainForm.ThumbImage.Width ||
                mapImage.Height != mainForm.ThumbImage.Height)
            {
                MessageBox.Show(String.Format("Thumb w x h: {0}x{1}  \nMapImage w x h:{2}x{3}",
                    mainForm.ThumbImage.Width, mainForm.ThumbImage.Height,
                    mapImage.Width, mapImage.Height));
            }

            if(!mainForm.LSfit.IsValid && gridLineWidth!=oldgridLineWidth )
            {
                mainForm.Text = String.Format("  New linewidth: {0}  Old: {1}  Zoom: {2}", 
                    gridLineWidth,oldgridLineWidth,perPixelZoom);
            }
            mainForm.Text = String.Format("  New linewidth: {0}  Old: {1}  Zoom: {2}",
                    gridLineWidth, oldgridLineWidth, perPixelZoom);
            // The current width is remembered for the comparison on the next call.
            oldgridLineWidth = gridLineWidth;

            // A grid is only drawn while the fit is valid; otherwise the else branch falls back to
            // the plain map.
            if (mainForm.LSfit.IsValid)
            {
                // Only a grid clone is disposed here; disposing the shared original would also
                // break mapImageNoDeformation.
                if (mapImage != mapImageNoDeformation) mapImage.Dispose();
                // Each redraw starts from a fresh copy, so lines from an earlier zoom or fit never
                // pile up.
                mapImage = (Bitmap)mapImageNoDeformation.Clone();

            Graphics graph = Graphics.FromImage((Bitmap)mapImage);
            int x0,y0,x1,y1;
            x0=y0=0;
            // Last pixel index of the scan, so the four corners below are the scan's own corner
            // pixels in u/v.
            x1 = Misc.imageFile.ScanWidth-1;
            y1 = Misc.imageFile.ScanHeight-1;
            /////////////////////////////////////////////////////////
            double xmin, xmax, ymin, ymax;
            
            //try raster corners first:
            Pointd  UL = mainForm.LSfit.uv2xy(new Pointd(x0,y1)),
                    LL = mainForm.LSfit.uv2xy(new Pointd(x0,y0)),
                    LR = mainForm.LSfit.uv2xy(new Pointd(x1, y0)),
                    UR = mainForm.LSfit.uv2xy(new Pointd(x1, y1));

            // Bounding box of the four corners after mapping through the fit to x/y; the grid
            // spans this box evenly.
            xmin = Math.Min(UL.X, Math.Min(LL.X, Math.Min(LR.X, UR.X)));
            xmax = Math.Max(UL.X, Math.Max(LL.X, Math.Max(LR.X, UR.X)));
            ymin = Math.Min(UL.Y, Math.Min(LL.Y, Math.Min(LR.Y, UR.Y)));
            ymax = Math.Max(UL.Y, Math.Max(LL.Y, Math.Max(LR.Y, UR.Y)));


            Pointd ll = mainForm.mapProj.XYtoLL(xmin, ymin);
            Pointd ul = mainForm.mapProj.XYtoLL(xmin, ymax);
            Pointd ur = mainForm.mapProj.XYtoLL(xmax, ymax);
            Pointd lr = mainForm.mapProj.XYtoLL(xmax, ymin);

            double xx, yy, xxnext, yynext;
            double u, v, unext,vnext;
            int gridU, gridV, nextGridU, nextGridV;

            // First pass draws lines of constant x: for each of the 11 x values, 10 segments step
            // along y, and each end goes back through xy2uv to scan pixels.
            for (int u_step = 0; u_step <= numDots; u_step++)
            {
                // Evenly spaced x; for example, with xmin 0, xmax 1000 and u_step 3 this gives xx
                // = 300.
                xx = xmin + u_step * (xmax - xmin) / numDots;
                for (int v_step = 0; v_step < numDots; v_step++)
                {
                    yy = ymin + v_step * (ymax - ymin) / numDots;

                    yynext = ymin + (v_step + 1) * (ymax - ymin) / numDots;

                    mainForm.LSfit.xy2uv(xx, yy, out u, out v);
                    mainForm.LSfit.xy2uv(xx, yynext, out unext, out vnext);

                    // Scan pixels are scaled to thumbnail pixels; for example, with a
                    // 500-pixel-wide thumbnail of a 5000-pixel scan, u = 1234 becomes 123.4,
                    // rounded to 123.
                    gridU = (int)Math.Round(u * ((double)mapImage.Width / (double)Misc.imageFile.ScanWidth));
                    nextGridU = (int)Math.Round(unext * ((double)mapImage.Width / (double)Misc.imageFile.ScanWidth));
                    gridV = (int)Math.Round(v * ((double)mapImage.Height / (double)Misc.imageFile.ScanHeight));
                    nextGridV = (int)Math.Round(vnext * ((double)mapImage.Height / (double)Misc.imageFile.ScanHeight));
                    using (Pen pen = new Pen(Color.Red, gridLineWidth)) graph.DrawLine(pen, gridU, gridV,
                        nextGridU, nextGridV);
                }

            }


             // Second pass swaps the roles: lines of constant y made of 10 segments along x, drawn
             // in magenta so the two families can be told apart.
             for (int v_step = 0; v_step <= numDots; v_step++)
                {
                    yy = ymin + v_step * (ymax - ymin) / numDots;
                    for (int u_step = 0; u_step < numDots; u_step++)
                    {
                        xx = xmin + u_step * (xmax - xmin) / numDots;

                    xxnext = xmin + (u_step + 1) * (xmax - xmin) / numDots;

                    mainForm.LSfit.xy2uv(xx, yy, out u, out v);
                    mainForm.LSfit.xy2uv(xxnext, yy, out unext, out vnext);

                    gridU = (int)Math.Round(u * ((double)mapImage.Width / (double)Misc.imageFile.ScanWidth));
                    nextGridU = (int)Math.Round(unext * ((double)mapImage.Width / (double)Misc.imageFile.ScanWidth));
                    gridV = (int)Math.Round(v * ((double)mapImage.Height / (double)Misc.imageFile.ScanHeight));
                    nextGridV = (int)Math.Round(vnext * ((double)mapImage.Height / (double)Misc.imageFile.ScanHeight));
                    using (Pen pen = new Pen(Color.Magenta, gridLineWidth)) graph.DrawLine(pen, gridU, gridV,
                        nextGridU, nextGridV);
                }

            }
        
            // The Graphics is released before redrawImage locks mapImage's bits for sampling.
            graph.Dispose();
            }

            else RemoveDeformationGrid();

        }

        /// <summary>
        /// Adds a MarkBox that is already built, such as one read from a file; unlike
        /// addControlPointScreen, it guesses no lon/lat and does not refit.
        /// </summary>
        public void addControlPointFromFile(MarkBox mbox)
        {
            // Turns off the zoom panel's add button; isAddingControlPoint itself is not changed
            // here.
            zoomControlPanel.selectControlAdd(false);

            
            mbox.Type = mainForm.DefaultMarkType;
            mbox.DrawPointsOfInterest();

            mainForm.ControlMarks.Add(mbox);

            mainForm.marksSaved = false;
            mainForm.LblGridView.Text = String.Format("Processed mark {0}", 
                mainForm.ControlMarks.Count);
            mainForm.SaveControlPoints.Enabled = true;
            
            // A fit needs at least three marks, so the Fit button is enabled only from the third
            // mark on.
            if (mainForm.ControlMarks.Count > 2) 
                mainForm.BtnFit.Enabled = true;

            // The working panel shows only the newest mark after it is cleared.
            Misc.clearWorkingBoxPanel();
            mainForm.WorkingBoxPanel.Controls.Add(mainForm.ControlMarks[mainForm.ControlMarks.Count - 1]);


            // A row is appended for the new mark before the grid is refreshed from the marks list.
            int ind = mainForm.dgv.Rows.Add();

            // The newest mark becomes current, so it is drawn with the highlighted outline.
            mainForm.CurrentMarkerNum = mainForm.ControlMarks.Count - 1;

            redrawImage();
            Misc.UpdateGridViewFromMarks();
            /////////////////////////////////////////////////////////////
            if (mainForm.ControlMarks.Count > 3)
            {
                if (mainForm.MapInfo.GridExists)
                    mainForm.BtnMakeGrid.Enabled = true;
                else
                    mainForm.BtnMakeGrid.Enabled = false;
            }

        }

        public void addControlPointScreen(Point assignPoint, string type)
        {
            // The click is in panel pixels; screenToMap returns scan pixels, which are the units
            // used for mark positions.
            Point imageCoords = screenToMap(assignPoint); 
            
            zoomControlPanel.selectControlAdd(false);
            MarkBox newMark = new MarkBox(mainForm, imageCoords);

            newMark.Type = mainForm.DefaultMarkType;
            // The same minute value is passed for both arguments of the guesser.
            LonLatGuesser llGuesser = new LonLatGuesser(mainForm.MapInfo.RoundLonLatMinutes,
                mainForm.MapInfo.RoundLonLatMinutes);

            // Edits made in the grid are pulled into the marks first, so the guess uses the
            // lon/lat values now on screen.
            Misc.UpdateMarksFromDataView();
            // With no projection the guess comes from the existing marks alone; otherwise the
            // first projection in the list is used too.
            if (mainForm.MapInfo.ProjList.Count < 1)
                newMark.MarkLonLat = llGuesser.GuessLonLat(imageCoords, mainForm.ControlMarks);
            else
            {
                newMark.MarkLonLat = llGuesser.GuessLonLat(imageCoords, mainForm.ControlMarks,
                    mainForm.MapInfo.ProjList[0]);
            }

            // MarkUV is set to the same scan point that was given to the constructor, before the
            // points of interest are drawn.
            newMark.MarkUV = imageCoords;
            newMark.DrawPointsOfInterest();
            mainForm.ControlMarks.Add(newMark);

            mainForm.marksSaved = false;
            mainForm.SaveControlPoints.Enabled = true;

            if (mainForm.ControlMarks.Count > 2)
                mainForm.BtnFit.Enabled = true;

            Misc.clearWorkingBoxPanel();
            mainForm.WorkingBoxPanel.Controls.Add(mainForm.ControlMarks[mainForm.ControlMarks.Count - 1]);

            int ind = mainForm.dgv.Rows.Add();

            mainForm.CurrentMarkerNum = mainForm.ControlMarks.Count - 1;
            redrawImage();
            Misc.UpdateGridViewFromMarks();
            // Each mark placed on screen triggers an immediate refit, unlike marks loaded from a
            // file.
            mainForm.BTN_Fit_Click(this, new EventArgs());
            /////////////////////////////////////////////////////////////
            if (mainForm.ControlMarks.Count > 3 && mainForm.MapInfo.GridExists)
                mainForm.BtnMakeGrid.Enabled = true;
            else
                mainForm.BtnMakeGrid.Enabled = false;

        }

        public void startRegionDefinition()
        {
            // Only clears the zoom panel's region button; the region itself is set later by
            // DoneRegionDefining.
            zoomControlPanel.selectRegionDefine(false);
        }

        public void DoneRegionDefining(Point startPoint, Point endPoint)
        {

            // A drag shorter than 3 pixels clears the region; for example, (10,10) to (12,11)
            // gives 4 + 1 = 5, which is under 9.
            if (Math.Pow(startPoint.X - endPoint.X, 2) +
                Math.Pow(startPoint.Y - endPoint.Y, 2) < 9)
            {
                // An empty rectangle has zero width, so drawActiveRegion draws nothing for it.
                Misc.activeRegion = new Rectangle();

            }
            else
            {
                Point imageStart = screenToMap(startPoint);
                Point imageEnd = screenToMap(endPoint);

                // Width and height are end minus start, in scan pixels.
                Misc.activeRegion = new Rectangle(imageStart.X, imageStart.Y,
                    imageEnd.X - imageStart.X, imageEnd.Y - imageStart.Y);


                /*---- NEW ERROR CHECKING ----- */
                if (Misc.activeRegion.X < 0)
                {
                    // A region wholly left of the scan resets to the full scan; one partly left is
                    // trimmed, so X -50 with width 200 becomes X 0 with width 150.
                    if (Misc.activeRegion.X + Misc.activeRegion.Width < 0)
                    {
                        Misc.activeRegion.X = 0;
                        Misc.activeRegion.Width = Misc.imageFile.ScanWidth;
                        Misc.activeRegion.Y = 0;
                        Misc.activeRegion.Height = Misc.imageFile.ScanHeight;
                    }
                    else
                    {
                        Misc.activeRegion.Width += Misc.activeRegion.X;
                        Misc.activeRegion.X = 0;
                    }
                }
                else if (Misc.activeRegion.X > Misc.imageFile.ScanWidth)
                {
                    // A region that starts past the right edge also resets to the full scan.
                    Misc.activeRegion.X = 0;
                    Misc.activeRegion.Width = Misc.imageFile.ScanWidth;
                    Misc.activeRegion.Y = 0;
                    Misc.activeRegion.Height = Misc.imageFile.ScanHeight;
                }

                if (Misc.activeRegion.X + Misc.activeRegion.Width > Misc.imageFile.ScanWidth)
                {
                    // Trims at the right edge; for example, with ScanWidth 1000, X 900 and width
                    // 300, the width becomes 100.
                    Misc.activeRegion.Width = Misc.imageFile.ScanWidth - Misc.activeRegion.X;
                }

                if (Misc.activeRegion.Y < 0)
                {
                    // The same rules apply to Y: wholly above the scan resets to the full scan,
                    // and partly above is trimmed to start at 0.
                    if (Misc.activeRegion.Y + Misc.activeRegion.Height < 0)
                    {
                        Misc.activeRegion.Y = 0;
                        Misc.activeRegion.Height = Misc.imageFile.ScanHeight;
                        Misc.activeRegion.X = 0;
                        Misc.activeRegion.Width = Misc.imageFile.ScanWidth;
                    }
                    else
                    {
                        Misc.activeRegion.Height += Misc.activeRegion.Y;
                        Misc.activeRegion.Y = 0;
                    }
                }
                else if (Misc.activeRegion.Y > Misc.imageFile.ScanHeight)
                {
                    Misc.activeRegion.Y = 0;
                    Misc.activeRegion.Height = Misc.imageFile.ScanHeight;
                    Misc.activeRegion.X = 0;
                    Misc.activeRegion.Width = Misc.imageFile.ScanWidth;
                }

                if (Misc.activeRegion.Y + Misc.activeRegion.Height > Misc.imageFile.ScanHeight)
                {
                    // Trims at the bottom edge in the same way as the right edge.
                    Misc.activeRegion.Height = Misc.imageFile.ScanHeight - Misc.activeRegion.Y;
                }
                /*---- END ERROR CHECKING ----- */
            }
            // Re-rendered so that the new rectangle, or its removal, shows at once.
            scanPictureBox.Image = redrawImage();
        }

        public bool addingControlPoint
        {
            get { return isAddingControlPoint; }
            set { isAddingControlPoint = value; }
        }
        public bool regionDefining
        {
            get { return isRegionDefining; }
            set { isRegionDefining = value; }
        }

        public void assignDebugBox(TextBox debugBox)
        {
            // Stored only; the text box is not written to anywhere in this class.
            this.debugBox = debugBox;
        }

        
        public void drawComponents(bool NeedInitialZoom)
        {
            // The zoom controls are created on the first call only; later calls just place them
            // again for the current width.
            if (zoomControlPanel == null)
                zoomControlPanel = new ZoomControlsPanel(Width, 23, this);
            // Sits at the top right as a strip 23 pixels high.
            zoomControlPanel.Location = new Point(Width - zoomControlPanel.ComponentWidth, 0);

            // The canvas is three times the panel size and offset by one panel size; for a 400x300
            // panel it is 1200x900 at (-400,-300).
            canvasSize = new Size(Width * 3, Height * 3);
            scanPictureBox.Width = canvasSize.Width;
            scanPictureBox.Height = canvasSize.Height;
            scanPictureBox.Location = new Point(Width * -1, Height * -1);

            mouseTrackPanel.Location = new Point(0, 0);
            mouseTrackPanel.Size = Size;
            // The tracking panel covers exactly the visible area and is given the picture box and
            // this panel for panning and clicks.
            mouseTrackPanel.setMapBox(scanPictureBox, this);

            Controls.Add(zoomControlPanel);
            Controls.Add(mouseTrackPanel);
            Controls.Add(scanPictureBox);

            ((System.ComponentModel.ISupportInitialize)(scanPictureBox)).EndInit();

            ResumeLayout(false);

            // The tracking panel goes above the picture box to receive mouse input, and the zoom
            // controls go above both.
            mouseTrackPanel.BringToFront();
            zoomControlPanel.BringToFront();

            // Nothing is rendered until the scan's size is known, since the scale factors divide
            // by it.
            if (Misc.imageFile.ScanHeight > 0 && Misc.imageFile.ScanWidth > 0)
            {
                // Zoom and centre are reset only when asked; the focus handlers pass false to keep
                // the user's current view.
                if (NeedInitialZoom) findInitialZoom();
                // navImage is rebuilt each time so it matches the current canvas size after a
                // resize.
                createNavImage();

                scanPictureBox.Image = redrawImage();
            }
            zoomControlPanel.BringToFront();
        }


        public void panning(Point assignPoint)
        {
            // Only moves the canvas; no resampling happens until donePanning.
            scanPictureBox.Location = assignPoint;
        }


        // returns the index of the marker box to have moved to if mouse is on a marker,
        // otherwise returns -1
        public int scanForMarkerWindows(Point assignPoint, string type, bool mouseDown)
        {
            // Hit-test in panel coordinates, using a box sized the same way as in
            // drawControlRegionWindows.
            int markerIndex = 0;
            bool foundMarker = false;

            // Twice the preference window size in scan pixels, converted to thumbnail pixels; for
            // example, a 50-pixel window at 1/10 scale gives 10.
            double ww = 2 * mainForm.Preferences.markDisplayWindowSize.Pixels * 
                ((double)mapImage.Width / (double)Misc.imageFile.ScanWidth);
            double hh = 2 * mainForm.Preferences.markDisplayWindowSize.Pixels *
                ((double)mapImage.Height / (double)Misc.imageFile.ScanHeight);

            // Half-extent in canvas pixels, held to 15..20, so the hit area is 31 to 41 pixels
            // across at any zoom.
            int tempActualWidth = (int)(ww / 2) / perPixelZoom;
            int tempActualHeight = (int)(hh / 2) / perPixelZoom;


            tempActualHeight = Math.Max(minMarkDrawSize, Math.Min(maxMarkDrawSize, tempActualHeight));
            tempActualWidth = Math.Max(minMarkDrawSize, Math.Min(maxMarkDrawSize, tempActualWidth));

            /* Determine when foundMarker is true, and if it is, which mark it is by index value */
            foreach (MarkBox box in mainForm.ControlMarks)
            {
                // mapToScreen gives canvas coordinates; subtracting a third of the canvas turns
                // them into panel coordinates, as the canvas rests at (-Width, -Height).
                Point tempCenterPoint = mapToScreen(box.CenterUV);
                tempCenterPoint.X -= canvasSize.Width / 3;
                tempCenterPoint.Y -= canvasSize.Height / 3;

                if (assignPoint.X >= tempCenterPoint.X - tempActualWidth
                    && assignPoint.X <= tempCenterPoint.X + tempActualWidth
                    && assignPoint.Y >= tempCenterPoint.Y - tempActualHeight
                    && assignPoint.Y <= tempCenterPoint.Y + tempActualHeight)
                {
                    foundMarker = true;
                    // The cursor becomes a hand while it is over a mark, as feedback that the mark
                    // can be picked.
                    if (Cursor != Cursors.Hand)
                    {
                        Cursor = Cursors.Hand;
                    }

                    /* Only used when the mouse is clicked */
                    if (mouseDown)
                    {
                        // Only a click changes the current mark; hovering just changes the cursor.
                        mainForm.CurrentMarkerNum = markerIndex;
                    }

                    // The first matching mark in list order wins when boxes overlap.
                    return markerIndex;
                }

                markerIndex++;
            }
            // The arrow is restored once the pointer leaves every mark.
            if (!foundMarker && Cursor == Cursors.Hand)
            {
                Cursor = Cursors.Arrow;
            }
            return -1;
        }

        public void ensureMarkerInView()
        {
            // Returns without change for no current mark (-1) or an index past the end of the
            // list.
            if (mainForm.CurrentMarkerNum < 0 ||
                mainForm.CurrentMarkerNum > mainForm.ControlMarks.Count - 1) return;
            
            
            Point projectedScreenLocation = mapToScreen
                (mainForm.ControlMarks[mainForm.CurrentMarkerNum].CenterUV);
            // The middle third of the canvas is the part visible in the panel when the canvas
            // rests.
            if (projectedScreenLocation.X > canvasSize.Width / 3
            && projectedScreenLocation.X < canvasSize.Width / 3 * 2
            && projectedScreenLocation.Y > canvasSize.Height / 3
            && projectedScreenLocation.Y < canvasSize.Height / 3 * 2)
            {
                //do nothing
            }
            else 
            {
                Point scanCenterPointRelative = mainForm.ControlMarks[mainForm.CurrentMarkerNum].CenterUV;
                // Recentres on the mark, converted from scan to thumbnail pixels; nothing is
                // redrawn here, so the caller has to re-render.
                double xcoordWithinMap = (double)mainForm.ControlMarks[mainForm.CurrentMarkerNum].CenterUV.X *
                    ((double)mapImage.Width / (double)Misc.imageFile.ScanWidth);
                double ycoordWithinMap = (double)mainForm.ControlMarks[mainForm.CurrentMarkerNum].CenterUV.Y*
                    ((double)mapImage.Height / (double)Misc.imageFile.ScanHeight);

                scanCenterPoint = new Point((int)xcoordWithinMap, (int)ycoordWithinMap);

            }
        }

        public void donePanning()
        {
            // How far the canvas was dragged from its rest position; dragging right by 50 on a
            // 400-wide panel gives Location.X -350, so dispX is -50.
            double dispX = (Width * -1) - (scanPictureBox.Location.X);
            double dispY = (Height * -1) - (scanPictureBox.Location.Y);

            // Canvas pixels become thumbnail pixels through the zoom; at zoom 4 the drag above
            // moves the centre left by 200.
            int newX = scanCenterPoint.X + (int)(dispX * perPixelZoom);
            int newY = scanCenterPoint.Y + (int)(dispY * perPixelZoom);

            scanCenterPoint = new Point(newX, newY);

            // The centre is kept within the thumbnail, so panning can never leave the map
            // entirely.
            scanCenterPoint.X = (scanCenterPoint.X < 0 ? 0 : scanCenterPoint.X);
            scanCenterPoint.X = (scanCenterPoint.X > mapImage.Width ? mapImage.Width : scanCenterPoint.X);

            scanCenterPoint.Y = (scanCenterPoint.Y < 0 ? 0 : scanCenterPoint.Y);
            scanCenterPoint.Y = (scanCenterPoint.Y > mapImage.Height ? mapImage.Height : scanCenterPoint.Y);

            // The new image is set before the canvas moves back to rest, so the map content stays
            // where the user left it.
            scanPictureBox.Image = redrawImage();
            scanPictureBox.Location = new Point(Width * -1, Height * -1);
        }

        public void zoomInButtonPressed()
        {
            if (!isUpdatingView)
            {
                // Steps the zoom in by 2; redrawImage clamps the result, so 1 - 2 = -1 renders at
                // 1.
                perPixelZoom -= 2;
                scanPictureBox.Image = redrawImage();
                // Clears the tracking panel's zoom state once the view has been redrawn.
                mouseTrackPanel.isZooming = false;
            }
        }

        public void zoomOutButtonPressed()
        {
            if (!isUpdatingView)
            {
                // Steps the zoom out by 2, and redrawImage holds it at initialPixelZoom, the
                // fit-to-panel zoom.
                perPixelZoom += 2;
                scanPictureBox.Image = redrawImage();
                mouseTrackPanel.isZooming = false;
            }
        }

        public void centerPointZoom(Point assignPoint)
        {
            if (!isUpdatingView)
            {
                // screenToMap gives scan pixels; the centre is kept in thumbnail pixels.
                Point newCenter = screenToMap(assignPoint);
                scanCenterPoint = new Point((int)(newCenter.X * ((double)mapImage.Width / (double)Misc.imageFile.ScanWidth)),
                    (int)(newCenter.Y * ((double)mapImage.Height / (double)Misc.imageFile.ScanHeight)));
                // After recentring on the clicked point, zooms in one step just as the zoom-in
                // button does.
                perPixelZoom -= 2;
                scanPictureBox.Image = redrawImage();
            }
        }

        public void addControlPointButtonPressed()
        {
            // Unlike Space, this does not update the zoom panel's button.
            isAddingControlPoint = true;
        }



        #endregion


        #region private functions

        /*****************************************************************************************/
        //Utility fn
        /*****************************************************************************************/
        private void findInitialZoom()
        {
            // The larger of the two ratios, rounded up, makes the whole thumbnail fit the panel;
            // 2000x1000 in a 400x300 panel gives ratios 5 and 3.33, so zoom 5.
            double xRatio = (double)mapImage.Width / (double)Width;
            double yRatio = (double)mapImage.Height / (double)Height;

            perPixelZoom = (xRatio <= yRatio) ? (int)Math.Ceiling(yRatio) : (int)Math.Ceiling(xRatio);
            // Remembered as the most zoomed-out level that redrawImage allows.
            initialPixelZoom = perPixelZoom;
            // The view starts centred on the thumbnail.
            scanCenterPoint = new Point(mapImage.Width / 2, mapImage.Height / 2);

        }

        private void createNavImage()
        {
            // The old buffer is disposed before it is replaced, so repeated resizes don't keep old
            // bitmaps alive.
            if (navImage != null) navImage.Dispose();
            navImage = new Bitmap(canvasSize.Width, canvasSize.Height);
        }

        /*****************************************************************************************/
        //pixelUpdate function.
        //this function does the pixel by pixel copy/scale that updates the view
        /*****************************************************************************************/
        private unsafe Bitmap redrawImage()
        {
            // When a render is already in progress, the image on display is returned unchanged.
            if (isUpdatingView) return (Bitmap)scanPictureBox.Image;    //update is in progress

            // The zoom is clamped here rather than in the callers, so every zoom path ends in the
            // range 1..initialPixelZoom.
            if (perPixelZoom < 1) 
			{
				perPixelZoom = 1;
			}
            if (perPixelZoom > initialPixelZoom)
			{
                perPixelZoom = initialPixelZoom;
			}
            
            // Set before the bits are locked and cleared after they are unlocked, so a re-entrant
            // call cannot lock the same bitmaps twice.
            isUpdatingView = true;     //mark the update as in progress
            
            int mapW = mapImage.Width;
            int mapH = mapImage.Height;
            int navW = navImage.Width;
            int navH = navImage.Height;

            int navMidX = navImage.Width / 2;
            int navMidY = navImage.Height / 2;

            // The grid, when wanted, is drawn on a fresh copy of the undeformed map before sampling.
            if (mainForm.WantDeformationGrid)
                DrawDeformationGrid();

            // Both bitmaps are locked in the same 24-bit format, so pixels can be copied directly
            // between them.
            BitmapData mapData = mapImage.LockBits(new Rectangle(0, 0, mapW, mapH),
            ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

            BitmapData navData = navImage.LockBits(new Rectangle(0, 0, navW, navH),
                ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);

            // Thumbnail x sampled at canvas column 0; with centre 1000, zoom 2 and a 1200-wide
            // canvas, mapX is -200, so columns under 100 are blank.
            int mapX = scanCenterPoint.X - perPixelZoom * navMidX;
            int mapMidXplus = scanCenterPoint.X + perPixelZoom * navMidX;
            int mapY = scanCenterPoint.Y - perPixelZoom * navMidY;
            int mapMidYplus = scanCenterPoint.Y + perPixelZoom * navMidY;

            BmpPixel* navPixel;
            BmpPixel* mapPixel;

            BmpPixel pixelBlank;
            if (wantHighlight)
                pixelBlank = new BmpPixel(highlightColor.R, highlightColor.G, highlightColor.B);
            else
                pixelBlank = new BmpPixel(backgroundColor.R, backgroundColor.G, backgroundColor.B);

            /* 
             * Looks unsafe, but a dereferenced pointer cannot be out
             * of bounds because of the logic of the loops here. The
             * case that the pointer is used but should be BG color, 
             * a pixelBlank color is copied to the location by the else 
             * statement.
             */
            for (int y = 0; y < navH; y++)
            {
                // The row start comes from Stride, because rows can be padded beyond width times
                // pixel size.
                navPixel = (BmpPixel*)((byte*)navData.Scan0 + (y * navData.Stride));
                // Nearest-neighbour sampling: canvas row y reads thumbnail row mapY + y * zoom,
                // with no averaging over the skipped pixels.
                int navTestY = mapY + y * perPixelZoom;
                // Rows outside the thumbnail are filled wholly with the blank colour in the else
                // branch.
                if (navTestY >= 0 && navTestY < mapH)
                { 
                    long mapTestLine = (long)mapData.Scan0 + (navTestY * mapData.Stride);
                    for (int x = 0; x < navW; x++)
                    {
                        int navTestX = mapX + x * perPixelZoom;
                        if (navTestX >= 0 && navTestX < mapW)
                        {
                            // Index navTestX is inside 0..mapW-1 on a locked row, so the read
                            // stays inside the thumbnail's data.
                            mapPixel = (BmpPixel*)(mapTestLine) + navTestX;

                            *navPixel = *mapPixel;
                        }
                        else
                        {
                            *navPixel = pixelBlank;
                        }
                        
                        // The pointer advances on both branches, so every canvas pixel in the row
                        // is written exactly once.
                        navPixel++;
                    }
                }
                else
                {
                    for (int x = 0; x < navW; x++)
                    {
                        *navPixel = pixelBlank;
                        
                        navPixel++;
                        
                    }
                }
            }

            // Both bitmaps are unlocked before the overlays draw with Graphics, which cannot be
            // used on a locked bitmap.
            navImage.UnlockBits(navData);
            mapImage.UnlockBits(mapData);
            isUpdatingView = false;     //update is done

            // The region outline is drawn first and the mark boxes over it, both in place on
            // navImage, which is then returned.
            markerImage = drawControlRegionWindows(drawActiveRegion(navImage));
            
            return markerImage;                 //telling that the view layer has been updated
        }

        public void updateDrawingView()
        {
            // Re-renders and shows the result; used when other code changes the marks or the
            // region.
            scanPictureBox.Image = redrawImage();
        }

        private void checkActiveRegion()
        {
        }

        private Bitmap drawActiveRegion(Bitmap regionImage)
        {
            // Only a region with positive width and height is drawn, so the empty rectangle set on
            // a short drag draws nothing.
            if (Misc.activeRegion.Width > 0 && Misc.activeRegion.Height > 0)
            {
                Graphics regionGraphics = Graphics.FromImage(regionImage);
                // SourceCopy writes pen pixels directly instead of blending them with the map
                // underneath.
                regionGraphics.CompositingMode = CompositingMode.SourceCopy;

                // Dashes 5 units on and 3 off, in units of the pen width.
                float[] pattern = new float[] { 5, 3, 5, 3 };
                Pen regionBoxPen1 = new Pen(Color.White, 2);
                Pen regionBoxPen2 = new Pen(Color.Black, 2);

                regionBoxPen1.DashPattern = pattern;
                regionBoxPen2.DashPattern = pattern;
                // Both corners go from scan pixels to canvas pixels; the size is their difference.
                Point regionLocation = mapToScreen(new Point(Misc.activeRegion.Left, Misc.activeRegion.Top));
                Point regionLocation2 = mapToScreen(new Point(
                    Misc.activeRegion.Left + Misc.activeRegion.Width, 
                    Misc.activeRegion.Top + Misc.activeRegion.Height));

                // A black outline offset by one pixel under a white one gives a two-tone dashed
                // border that shows on both light and dark maps.
                regionGraphics.DrawRectangle(regionBoxPen2,
                    new Rectangle(new Point(regionLocation.X + 1, regionLocation.Y + 1),
                    new Size(regionLocation2.X - regionLocation.X,
                    regionLocation2.Y - regionLocation.Y)));

                regionGraphics.DrawRectangle(regionBoxPen1,
                    new Rectangle(regionLocation,
                    new Size(regionLocation2.X - regionLocation.X,
                    regionLocation2.Y - regionLocation.Y)));                
                regionGraphics.Dispose(); regionBoxPen1.Dispose(); regionBoxPen2.Dispose();
            }

            return regionImage;
        }

        private Bitmap drawControlRegionWindows(Bitmap navImage)
        {
            // Draws on the bitmap it is given, which redrawImage passes in as navImage, and
            // returns that same object.
            Graphics markerGraphics = Graphics.FromImage(navImage);

            markerGraphics.CompositingMode = CompositingMode.SourceCopy;
            Pen markBoxPen = new Pen(mainForm.MarkBoxColor, mainForm.MarkBoxBorderWidth);

            Pen myWhitePen = new Pen(Color.White, mainForm.MarkBoxBorderWidth);
            Pen myBlackPen = new Pen(Color.Black, mainForm.MarkBoxBorderWidth);

            int markerIndex = 0;

            foreach(MarkBox mark in mainForm.ControlMarks)
            {
                // Canvas coordinates are used here, since the boxes are drawn onto the full canvas
                // bitmap.
                Point centerPoint = mapToScreen(mark.CenterUV);

                // Marks whose centre lies off the canvas are skipped.
                if (centerPoint.X >= 0 && centerPoint.X <= canvasSize.Width &&
                    centerPoint.Y >= 0 && centerPoint.Y <= canvasSize.Height)
                {
                    if (mainForm.CurrentMarkerNum != -1)
                    {
                        markBoxPen.Dispose();
                        markBoxPen = new Pen(mainForm.MarkBoxColor, mainForm.MarkBoxBorderWidth);
                    }

                    // The same preference-based size as in scanForMarkerWindows, in thumbnail
                    // pixels.
                    double ww = 2 * mainForm.Preferences.markDisplayWindowSize.Pixels *
                        ((double)mapImage.Width / (double)Misc.imageFile.ScanWidth);
                    double hh = 2 * mainForm.Preferences.markDisplayWindowSize.Pixels *
                        ((double)mapImage.Height / (double)Misc.imageFile.ScanHeight);



                    // Full box size in canvas pixels, held to 15..20; for example, ww 10 at zoom 1
                    // gives 10, raised to 15.
                    int w = (int)(ww / perPixelZoom);
                    int h = (int)(hh / perPixelZoom);
                    w = Math.Max(minMarkDrawSize, Math.Min(maxMarkDrawSize, w));
                    h = Math.Max(minMarkDrawSize, Math.Min(maxMarkDrawSize, h));

                    int left = centerPoint.X - w / 2;
                    int top = centerPoint.Y - h / 2;

                    Point boxLocation = new Point(left, top);
                    Size boxSize = new Size(w, h);
                    Rectangle markBox = new Rectangle(boxLocation, boxSize);

                    // Other marks get a single outline; the current mark also gets a black outer
                    // and a white inner outline, offset by the border width.
                    if (mainForm.CurrentMarkerNum != markerIndex)
                    {
                        markerGraphics.DrawRectangle(markBoxPen, markBox);

                    }
                    else
                    {
                        //code to draw current mark box
                        markerGraphics.DrawRectangle(markBoxPen, markBox);
                        Rectangle tempBox = new Rectangle(
                            markBox.X - mainForm.MarkBoxBorderWidth,
                            markBox.Y - mainForm.MarkBoxBorderWidth,
                            markBox.Width + (mainForm.MarkBoxBorderWidth * 2),
                            markBox.Height + (mainForm.MarkBoxBorderWidth * 2));
                        markerGraphics.DrawRectangle(myBlackPen, tempBox);
                        tempBox = new Rectangle(
                            markBox.X + mainForm.MarkBoxBorderWidth,
                            markBox.Y + mainForm.MarkBoxBorderWidth,
                            markBox.Width - (mainForm.MarkBoxBorderWidth * 2),
                            markBox.Height - (mainForm.MarkBoxBorderWidth * 2));
                        markerGraphics.DrawRectangle(myWhitePen, tempBox);
                    }
                }

                // The index counts every mark, including those skipped off-canvas, so it stays
                // aligned with CurrentMarkerNum.
                markerIndex++;
            }
            markerGraphics.Dispose(); markBoxPen.Dispose(); myWhitePen.Dispose(); myBlackPen.Dispose();
            return navImage;
        }

        //transformation from screen space to map image space
        private Point screenToMap(Point screenPoint)
        {
            // The offset from the panel centre is scaled by the zoom and added to the centre; with
            // centre 500, panel width 400, click 300 and zoom 2, the result is 700.
            int mapImageX = scanCenterPoint.X - (mouseTrackPanel.Width / 2 - screenPoint.X) * perPixelZoom;
            int mapImageY = scanCenterPoint.Y - (mouseTrackPanel.Height / 2 - screenPoint.Y) * perPixelZoom;

            //hack, this offsets things into absolute image space if the image is smaller than the canvas
            mapImageX *= (int)Math.Round((double)Misc.imageFile.ScanWidth / (double)mapImage.Width);
            // The factor is a rounded integer ratio; with a 5000-wide scan and a 500-wide
            // thumbnail, 700 becomes 7000 scan pixels.
            mapImageY *= (int)Math.Round((double)Misc.imageFile.ScanHeight / (double)mapImage.Height);

            Point mapPoint = new Point(mapImageX, mapImageY);
            return mapPoint;
        }


        //transformation from mapimage space to screen space
        private Point mapToScreen(Point mapPoint)
        {
            // The same rounded integer scale as in screenToMap, so the two conversions use the
            // same factor.
            int scaleX = (int)Math.Round((double)Misc.imageFile.ScanWidth / (double)mapImage.Width);
            int scaleY = (int)Math.Round((double)Misc.imageFile.ScanHeight / (double)mapImage.Height);
            // A scan smaller than about half the thumbnail rounds to 0, so 1 is used to avoid
            // dividing by zero.
            if (scaleX == 0) scaleX = 1;
            if (scaleY == 0) scaleY = 1;

            //hack, this brings absolute image space back into map image space
            mapPoint.X /= scaleX;
            mapPoint.Y /= scaleY;

            // Measured from the canvas centre, not the panel centre; with a 1200-wide canvas,
            // centre 700, point 800 and zoom 2, screenX is 600 + 50 = 650.
            int screenX = (canvasSize.Width / 2) - ((scanCenterPoint.X - mapPoint.X) / perPixelZoom);
            int screenY = (canvasSize.Height / 2) - ((scanCenterPoint.Y - mapPoint.Y) / perPixelZoom);

            return new Point(screenX, screenY);
        }

        #endregion

    }
}
