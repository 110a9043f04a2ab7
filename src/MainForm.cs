/*
 * Main window logic for georeferencing a scanned map: it loads a scan, collects control marks that
 * pair a lon/lat with a scan pixel (U, V), and turns them into a least-squares fit used for
 * GeoTIFF and .aux.xml output. Marks live in ControlMarks, which is synced with the grid through
 * Misc.UpdateMarksFromDataView before work and Misc.UpdateGridViewFromMarks after it. Searching,
 * grid making and loading marks from a file all end by calling BTN_Fit_Click, which refits LSfit
 * and redraws. Export requires LSfit.IsValid. Shared state includes Misc.imageFile,
 * Misc.activeRegion (the drawn subarea, empty when none) and marksSaved, which gates the save
 * prompt on closing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("MapGeoref.Tests")]

namespace ZalsaTec
{
    /// <summary>
    /// Main window: the Map View tab (navigation view, current mark, grid of marks), the Map
    /// Information tab and the Preferences tab.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Every mark in order; CurrentMarkerNum indexes into this list.
        /// </summary>
        public List<MarkBox> ControlMarks { get; set; }
        /// <summary>Index of the current mark, -1 for none.</summary>
        public int CurrentMarkerNum = -1;
        public DGV dgv;
        public FRM_Preferences Preferences;
        public Panel prefLayoutPanel;
        public MapInformation MapInfo;
        public LSFitImageToMap LSfit = new LSFitImageToMap();
        public NavigationPanel NavPanel;
        public bool WantDeformationGrid;
        /// <summary>
        /// Starts true so closing with no edits does not prompt; searching sets it false and saving
        /// sets it true.
        /// </summary>
        public bool marksSaved = true;
        /// <summary>A fit needs at least three marks, and building a grid needs at least four.</summary>
        public int MinNeededForGridBuild = 4;
        public MarkType DefaultMarkType = MarkType.Plus;
        public Color MarkBoxColor = Color.Yellow;
        public Color HighlightColor = Color.FromArgb(255, 200, 80);
        public Color DarkerHightlightColor = Color.FromArgb(120, 90, 40);
        public int MarkBoxBorderWidth = 2;

        public Bitmap ThumbImage { get { return Misc.imageFile.ThumbImage; } }
        /// <summary>
        /// Projection at index 0, which the final fit, Make Grid and Georef all use.
        /// </summary>
        public MapProjection mapProj { get { return MapInfo.ProjList[0]; } }

        public MainForm()
        {
            InitializeComponent();
            ControlMarks = new List<MarkBox>();
            // Set before MapInformation, FRM_Preferences and NavigationPanel are built from this
            // form.
            Misc.Parent = this;
            GDALtools.SetEnvironment();

            MapInfo = new MapInformation(this);
            Preferences = new FRM_Preferences(this);
            NavPanel = new NavigationPanel(this);
            // Inset inside the group box. A 500 x 650 holder gives a 488 x 625 panel at (6, 19).
            NavPanel.Location = new Point(6, 19);
            NavPanel.Size = new Size(NavPanelHolder.Width - 12, NavPanelHolder.Height - 25);
            NavPanelHolder.Controls.Add(NavPanel);
            dgv = new DGV(this);
            dgv.insertColumnLabels(new string[] { "Mark Type", "Longitude", "Latitude", "U", "V", "Error" });

            TabMapInfo.Controls.Add(MapInfo.MapInfoHolder);
            // prefLayoutPanel is only read after FRM_Preferences has been built with this form.
            TabPreferences.Controls.Add(prefLayoutPanel);

            // Sizes are recorded after NavPanel is placed and before the SizeChanged handlers are
            // hooked, giving Misc.alignComponents a starting size.
            Misc.origNavPanelSize = NavPanel.Size;
            Misc.origNavPanelHolderSize = NavPanelHolder.Size;
            NavPanelHolder.SizeChanged += Misc.alignComponents;
            PnlBottomRight.SizeChanged += Misc.alignComponents;

            // Runs last, once every panel it could affect exists.
            Preferences.ReadPreferences();
        }

        public void updateMarkerTypeCell(DataGridViewImageCell imageCell, Image selectedImage, string tagName)
        {
            dgv.updateMarkerTypeCell(imageCell, selectedImage, tagName);
        }

        public void FindScanAngle()
        {
            Misc.jebSetScanAngle();
        }

        /// <summary>Keeps the help link at the top right of the map view.</summary>
        public void AdjustHelpControls()
        {
            // Right-aligned with an 8-pixel margin: a 500-wide holder and a 30-wide label put it
            // at x = 462. BringToFront keeps it above NavPanel, which is added to the same holder
            // after the label.
            HelpLabel.Location = new Point(NavPanelHolder.Width - HelpLabel.Width - 8, 0);
            HelpLabel.BringToFront();
        }

        void HelpLabel_Click(object sender, EventArgs e)
        {
            MessageBox.Show(MapViewHelp, "Map View");
        }

        public const string MapViewHelp =
            "Mouse: drag to pan, wheel to zoom, double-click to zoom in at a point, click a mark's box to make it current.\n" +
            "Buttons at the top right: zoom in, zoom out, add mark (then click the map), subarea (then drag a rectangle).\n" +
            "Keys: Space turns add-mark mode on and off; Tab, Right or Down go to the next mark; Backspace, Left or Up " +
            "to the previous one; Delete removes the current mark; + and - zoom; Escape goes to the grid.";

        //*** Fit
        /// <summary>
        /// Fits scan pixels to map XY. With several Best Fit candidates, each is fitted, they are
        /// ranked by RMS error, and the best is applied as a PROJ.4 string before the final fit.
        /// </summary>
        public void BTN_Fit_Click(object sender, EventArgs e)
        {
            // Ranking only happens with more than one candidate projection and at least three
            // marks. Otherwise only the single fit at 412 runs.
            if (MapInfo.ProjList.Count > 1 && ControlMarks.Count >= 3)
            {
                List<FitResult> results = new List<FitResult>();
                for (int i = 0; i < MapInfo.ProjList.Count; i++)
                    results.Add(new FitResult(FitMarks(MapInfo.ProjList[i]), MapInfo.ProjList[i].XYname, i));
                // Ascending RMS puts the best candidate first. ID keeps its index into ProjList,
                // so sorting does not lose which projection it was.
                results.Sort((a, b) => a.rmse.CompareTo(b.rmse));
                string ranking = "";
                // Right-aligned in 10 characters with two decimals, so 3.14159 prints as "
                // 3.14" before the name.
                foreach (FitResult r in results) ranking += String.Format("{0,10:f2}  {1}\n", r.rmse, r.name);
                MessageBox.Show(ranking, "Best Fit: RMS error in pixels");

                string p4;
                Misc.ExportToProj4(MapInfo.ProjList[results[0].ID].SRS, out p4);
                MapInfo.RBProj4Checked = true;
                MapInfo.TBProj4Text = p4;
                MapInfo.ApplyProj4String();
            }
            // The final fit always uses ProjList[0], whatever ApplyProj4String left there.
            double rms = FitMarks(MapInfo.ProjList[0]);
            Misc.UpdateGridViewFromMarks();
            // The RMS is only shown when the fit came out valid. Otherwise the label returns to
            // its plain text.
            LblGridView.Text = LSfit.IsValid ? String.Format("RMS error: {0:f2} pixels", rms) : "Control marks";
            FindScanAngle();
            Misc.redrawWorkingBox();
            // Guarded so the view is not redrawn before any scan is loaded.
            if (Misc.imageFile.ScanWidth > 0) NavPanel.updateDrawingView();
        }

        /// <summary>
        /// MarkXY of every mark through Proj, leave-one-out fits when CV errors are wanted, then
        /// the full fit. Returns its RMS pixel error.
        /// </summary>
        double FitMarks(MapProjection Proj)
        {
            foreach (MarkBox m in ControlMarks)
                m.MarkXY = (m.MarkLonLat.X >= -180 && m.MarkLonLat.Y >= -90) ? Proj.LLtoXY(m.MarkLonLat) : new Pointd(-1E10, -1E10);
            if (Preferences.WantCVErrors)
                for (int j = 0; j < ControlMarks.Count; j++) LSfit.Fit(ControlMarks, j, Preferences.WantLinear);
            return LSfit.Fit(ControlMarks, -1, Preferences.WantLinear);
        }

        //*** Search
        public void BTN_Search_Click(object sender, EventArgs e)
        {
            // No current mark (-1) means there is nothing to search.
            if (CurrentMarkerNum < 0) return;
            Misc.UpdateMarksFromDataView();
            SearchMark(ControlMarks[CurrentMarkerNum]);
            AfterSearch();
        }

        /// <summary>Searches every mark inside the drawn subarea, or every mark when none is drawn.</summary>
        void BTN_SearchActive_Click(object sender, EventArgs e)
        {
            Misc.UpdateMarksFromDataView();
            // A zero-size region, which ShowScan sets, means no subarea is drawn, so every mark is
            // searched.
            bool hasRegion = Misc.activeRegion.Width > 0 && Misc.activeRegion.Height > 0;
            foreach (MarkBox m in ControlMarks)
                if (!hasRegion || Misc.activeRegion.Contains(m.MarkUV)) SearchMark(m);
            AfterSearch();
        }

        void AfterSearch()
        {
            // Search moves marks, so they count as unsaved and closing the form will prompt.
            marksSaved = false;
            Misc.UpdateGridViewFromMarks();
            BTN_Fit_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Moves the mark to the pixel, inside the square of side 2 x the search radius around it,
        /// where the mark's shape is closest in colour to MarkColor.
        /// </summary>
        void SearchMark(MarkBox m)
        {
            Point[] arms = MarkBox.ShapeArms(m.Type);
            // A type with no arms has no shape to match, so the mark stays where it is.
            if (arms.Length == 0) return;
            int r = Preferences.markSearchRadius.Pixels, arm = m.TicLength / 2;
            Rectangle scan = new Rectangle(0, 0, Misc.imageFile.ScanWidth, Misc.imageFile.ScanHeight);
            // The candidate centres are a (2r+1)-pixel square clipped to the scan. With r = 5 and
            // the mark at (100, 100), that is (95, 95, 11, 11).
            Rectangle box = Rectangle.Intersect(new Rectangle(m.MarkUV.X - r, m.MarkUV.Y - r, 2 * r + 1, 2 * r + 1), scan);
            // The pixels read are the box grown by one arm length on each side, so every arm
            // sample of every candidate comes from one load. With arm = 5 the example area is (90,
            // 90, 21, 21).
            Rectangle area = Rectangle.Intersect(Rectangle.Inflate(box, arm, arm), scan);
            byte[] R, G, B;
            // When the box misses the scan, the short-circuit skips LoadPixels altogether.
            if (box.IsEmpty || !Misc.imageFile.LoadPixels(area.X, area.Y, area.Width, area.Height, out R, out G, out B)) return;

            double best = double.MaxValue;
            for (int v = box.Top; v < box.Bottom; v++)
                for (int u = box.Left; u < box.Right; u++)
                {
                    double sum = 0;
                    int n = 0;
                    foreach (Point a in arms)
                        for (int k = 0; k <= arm; k++)
                        {
                            int x = u + a.X * k - area.X, y = v + a.Y * k - area.Y;
                            // Samples outside the loaded area are skipped, so near the scan edge
                            // fewer pixels are averaged.
                            if (x < 0 || y < 0 || x >= area.Width || y >= area.Height) continue;
                            // The buffers are indexed row by row over the area, relative to its
                            // top-left corner.
                            int i = y * area.Width + x;
                            sum += Math.Pow(R[i] - m.MarkColor.R, 2) + Math.Pow(G[i] - m.MarkColor.G, 2) + Math.Pow(B[i] - m.MarkColor.B, 2);
                            n++;
                        }
                    // The score is the mean squared RGB distance to MarkColor. A strict less-than
                    // keeps the first of equal scores in top-to-bottom, left-to-right order. If no
                    // candidate has any samples, MarkUV is left unchanged.
                    if (n > 0 && sum / n < best)
                    {
                        best = sum / n;
                        m.MarkUV = new Point(u, v);
                    }
                }
        }

        //*** Make Grid
        /// <summary>Adds a mark at every graticule crossing inside the four corner marks.</summary>
        void BTN_MakeGrid_Click(object sender, EventArgs e)
        {
            Misc.UpdateMarksFromDataView();
            double lonMin, latMin, lonMax, latMax;
            string missing;
            if (!Misc.FindLonLatQuad(ControlMarks, out lonMin, out latMin, out lonMax, out latMax, out missing))
            {
                MessageBox.Show(missing, "Make Grid needs the four corner marks");
                return;
            }
            // The step converts minutes to degrees, so 15 minutes gives 0.25 degrees.
            double step = MapInfo.RoundLonLatMinutes / 60;
            if (step <= 0)
            {
                MessageBox.Show("Pick a rounding step in Map Information first.", "Make Grid");
                return;
            }
            // The copy is fixed before the loop, so duplicate checks and UV guesses only see the
            // marks that existed before this run.
            List<MarkBox> marks = new List<MarkBox>(ControlMarks);
            // Rounding the count absorbs floating-point error. A 1.0-degree span at 0.25 gives 4,
            // so i runs 0..4 and there are five columns.
            for (int i = 0; i <= Math.Round((lonMax - lonMin) / step); i++)
                for (int j = 0; j <= Math.Round((latMax - latMin) / step); j++)
                {
                    Pointd ll = Misc.RoundToMinutes(new Pointd(lonMin + i * step, latMin + j * step));
                    // Crossings that already carry a mark, within 1E-9 degrees in both axes, are
                    // skipped rather than doubled.
                    if (marks.Exists(m => Math.Abs(m.MarkLonLat.X - ll.X) < 1E-9 && Math.Abs(m.MarkLonLat.Y - ll.Y) < 1E-9))
                        continue;
                    Pointd xy = MapInfo.ProjList[0].LLtoXY(ll);
                    // The pixel position is guessed from the projected XY and the pre-existing
                    // marks. The next Fit or Search refines it.
                    MarkBox mark = new MarkBox(this, UVGuesser.GuessUV(xy, marks));
                    mark.MarkLonLat = ll;
                    mark.MarkXY = xy;
                    NavPanel.addControlPointFromFile(mark);
                }
            BTN_Fit_Click(this, e);
        }

        //*** File menu
        void OpenScanImage_Click(object sender, EventArgs e)
        {
            OpenImageForm form = new OpenImageForm();
            if (form.ShowDialog() != DialogResult.OK) return;
            // Images are only loaded here when the dialog has not already produced a thumbnail.
            if (Misc.imageFile.ThumbImage == null)
            {
                // Mono's System.Drawing does not map the backslashes of the nav image's path.
                double dpi = Misc.imageFile.DPI;
                Misc.imageFile.LoadImages(form.ScanFileName, form.NavFileName.Replace('\\', Path.DirectorySeparatorChar));
                // The DPI from before LoadImages is put back after it.
                Misc.imageFile.DPI = dpi;
            }
            if (Misc.imageFile.ThumbImage != null) ShowScan();
        }

        /// <summary>Shows the scan that Misc.imageFile holds; marks of an earlier scan go.</summary>
        public void ShowScan()
        {
            // Marks from an earlier scan are cleared, along with the subarea and fit validity,
            // because their pixel positions belong to the old image.
            if (ControlMarks.Count > 0) Misc.deleteAllMarkBoxes();
            Misc.activeRegion = new Rectangle();
            LSfit.IsValid = false;
            NavPanel.setNavImage(ThumbImage);
            // One rounded DPI, for example 299.7 giving 300, is shared by the three pixel-sized
            // preferences.
            Preferences.markDisplayWindowSize.DPI = Preferences.markSearchRadius.DPI = Preferences.markSize.DPI = (int)Math.Round(Misc.imageFile.DPI);
            Misc.alignComponents(this, EventArgs.Empty);
            Text = "Map Georeferencer - " + Path.GetFileName(Misc.imageFile.ScanFileName);
        }

        void OpenControlPoints_Click(object sender, EventArgs e)
        {
            if (Misc.imageFile.ScanWidth <= 0)
            {
                MessageBox.Show("Open a scan image first.");
                return;
            }
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Control points (*.txt)|*.txt|All Files (*.*)|*.*";
            if (dlg.ShowDialog() != DialogResult.OK) return;
            string problems = LoadControlPoints(dlg.FileName);
            if (problems.Length > 0) MessageBox.Show(problems, "Lines skipped");
        }

        /// <summary>
        /// Adds a mark for each "lon, lat, U, V" line and refits. Returns one line per line of the
        /// file that does not parse.
        /// </summary>
        public string LoadControlPoints(string fileName)
        {
            string problems = "";
            string[] lines = File.ReadAllLines(fileName);
            for (int n = 0; n < lines.Length; n++)
            {
                string[] f = lines[n].Split(',');
                double lon, lat;
                int u, v;
                // A line must split into exactly four comma-separated fields. Invariant culture
                // means "10.5" always uses a dot, and both number styles accept the spaces after
                // ", ". For example "10.5, 45.25, 1200, 830" gives a mark at pixel (1200, 830).
                if (f.Length == 4 && double.TryParse(f[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lon)
                    && double.TryParse(f[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                    && int.TryParse(f[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out u)
                    && int.TryParse(f[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                {
                    MarkBox mark = new MarkBox(this, new Point(u, v));
                    mark.MarkLonLat = new Pointd(lon, lat);
                    NavPanel.addControlPointFromFile(mark);
                }
                else if (lines[n].Trim().Length > 0)
                    problems += String.Format("Line {0}: {1}\n", n + 1, lines[n]);
            }
            // The refit runs even when no line parsed.
            BTN_Fit_Click(this, EventArgs.Empty);
            return problems;
        }

        void SaveControlPoints_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Control points (*.txt)|*.txt|All Files (*.*)|*.*";
            if (dlg.ShowDialog() == DialogResult.OK) SaveControlPointsFile(dlg.FileName);
        }

        /// <summary>Writes "lon, lat, U, V" for each mark, one a line.</summary>
        public void SaveControlPointsFile(string fileName)
        {
            Misc.UpdateMarksFromDataView();
            List<string> lines = new List<string>();
            foreach (MarkBox m in ControlMarks)
                lines.Add(String.Format(CultureInfo.InvariantCulture, "{0:R}, {1:R}, {2}, {3}", m.MarkLonLat.X, m.MarkLonLat.Y, m.MarkUV.X, m.MarkUV.Y));
            File.WriteAllLines(fileName, lines);
            // Only reached when the write succeeds. An exception leaves the marks marked unsaved.
            marksSaved = true;
        }

        void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // With nothing unsaved, or no marks at all, the form closes without asking.
            if (marksSaved || ControlMarks.Count == 0) return;
            DialogResult answer = MessageBox.Show("Save the control marks first?", "Unsaved control marks", MessageBoxButtons.YesNoCancel);
            if (answer == DialogResult.Yes) SaveControlPoints_Click(sender, e);
            // Cancel keeps the form open. So does Yes when the save dialog was dismissed, because
            // marksSaved is still false. No closes without saving.
            e.Cancel = answer == DialogResult.Cancel || (answer == DialogResult.Yes && !marksSaved);
        }

        void ExitMenu_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The Georef dialog for the current fit, over the drawn subarea or else the whole scan;
        /// null, after saying why, when there is no valid fit.
        /// </summary>
        public Georef MakeGeoref()
        {
            if (!LSfit.IsValid)
            {
                MessageBox.Show("Needs a valid fit: at least three marks with lon/lat, then Fit.");
                return null;
            }
            Rectangle r = Misc.activeRegion;
            // With no drawn subarea, the whole scan is used.
            if (r.Width <= 0 || r.Height <= 0) r = new Rectangle(0, 0, Misc.imageFile.ScanWidth, Misc.imageFile.ScanHeight);
            return new Georef(Path.GetDirectoryName(Misc.imageFile.ScanFileName), MapInfo.ProjList[0], Misc.imageFile, LSfit,
                ControlMarks, r.Left, r.Right, r.Top, r.Bottom, false);
        }

        void CreateGeoTiff_Click(object sender, EventArgs e)
        {
            Georef georef = MakeGeoref();
            if (georef != null) georef.ShowDialog();
        }

        void SaveAuxXml_Click(object sender, EventArgs e)
        {
            Georef georef = MakeGeoref();
            // The sidecar is named by appending ".aux.xml" to the full scan file name. The message
            // is shown only when MakeAux reports success.
            if (georef != null && georef.MakeAux(Misc.imageFile.ScanFileName, Misc.imageFile.ScanFileName + ".aux.xml", null))
                MessageBox.Show("Wrote " + Misc.imageFile.ScanFileName + ".aux.xml");
        }

        //*** View menu and options
        void DeformationGrid_CheckedChanged(object sender, EventArgs e)
        {
            // The choice is stored even with no scan loaded, so it applies once a scan is shown.
            WantDeformationGrid = DeformationGrid.Checked;
            if (Misc.imageFile.ScanWidth <= 0) return;
            if (WantDeformationGrid) NavPanel.updateDrawingView();
            else NavPanel.RemoveDeformationGrid();
        }

        void CbShowPredictions_CheckedChanged(object sender, EventArgs e)
        {
            Misc.redrawWorkingBox();
        }
    }
}
