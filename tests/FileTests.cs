/*
 * Exercises the program's file paths from end to end: control-point text files, the .aux.xml
 * written beside a scan, the batch file and GeoTIFF outputs of Georef, georeferencing attached to
 * a TIFF, opening and reading scans, and number formatting under a comma locale. Most tests build
 * a MainForm through the App helpers, drive its menus and dialogs, and then read back the files it
 * wrote to compare them with the marks. Files go to the temp folder and are overwritten on each
 * run. Steps that raise dialogs run inside App.Dismissing, and several asserts check the text it
 * returns.
 */
using System;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using OSGeo.GDAL;
using Xunit;
using ZalsaTec;

namespace MapGeoref.Tests
{
    public class FileTests
    {
        /// <summary>Georef's step that writes and runs the batch of the ticked outputs.</summary>
        static readonly MethodInfo MakeOutputFiles = typeof(Georef).GetMethod("MakeOutputFiles", BindingFlags.Instance | BindingFlags.NonPublic);

        [Fact]
        public void SavedControlPointsOpenAgainWithTheSameFit()
        {
            // The points file is reused further down for the malformed input.
            string scan = App.Scan("points"), file = Path.Combine(Path.GetTempPath(), "points.txt");
            MainForm form = App.FiveMarks(scan);
            form.SaveControlPointsFile(file);
            Assert.True(form.marksSaved);
            // The fit label text is kept so the reloaded marks can be shown to give exactly the
            // same fit.
            string fit = form.LblGridView.Text;
            form.Close();

            // Loading happens in a fresh form with the same scan and EPSG 4326, so nothing carries
            // over from the first form.
            form = App.Start();
            App.Open(form, scan);
            App.UseEpsg(form, "4326");
            // An empty string from LoadControlPoints means every line was read.
            Assert.Equal("", form.LoadControlPoints(file));
            Assert.Equal(5, form.dgv.RowCount);
            Assert.Equal(new Pointd(-119, 39), form.ControlMarks[4].MarkLonLat);
            Assert.Equal(App.Crossing(1, 1), form.ControlMarks[4].MarkUV);
            Assert.Equal(fit, form.LblGridView.Text);

            // The second line has a non-numeric third value. The error names the line by its
            // 1-based number. The count rising from 5 to 6 shows that lines before the bad one are
            // still added as marks.
            File.WriteAllLines(file, new[] { "-120, 40, 100, 100", "-119, 39, x, 300" });
            Assert.StartsWith("Line 2:", form.LoadControlPoints(file));
            Assert.Equal(6, form.ControlMarks.Count);
            App.Dismissing(form.Close);
        }

        [Fact]
        public void AuxXmlListsEveryMarkAndTheDeformationGridComesAndGoes()
        {
            string scan = App.Scan("aux");
            MainForm form = App.FiveMarks(scan);
            ToolStripMenuItem saveAux = App.Get<ToolStripMenuItem>(form, typeof(MainForm), "SaveAuxXml");
            App.Dismissing(saveAux.PerformClick);
            // Five marks on a geographic system give a first-order polynomial. The 20 Double
            // elements are four numbers for each of the five marks, and the mark at Crossing(1,1)
            // appears as -119 followed by 39.
            string aux = File.ReadAllText(scan + ".aux.xml");
            Assert.Contains("<PolynomialOrder>1</PolynomialOrder>", aux);
            Assert.Contains("GeographicCoordinateSystem", aux);
            Assert.Equal(20, aux.Split(new[] { "<Double>" }, System.StringSplitOptions.None).Length - 1);
            Assert.Contains("<Double>-119</Double> <Double>39</Double>", aux);

            Georef georef = form.MakeGeoref();
            // The output folder is the scan's folder, written with a trailing backslash.
            Assert.Equal(Path.GetDirectoryName(scan) + "\\", georef.outputFolder);
            Assert.Equal("Projected and rotated 0.00 degrees to match scan orientation", App.Find<CheckBox>(georef, "cb_Rotated").Text);
            // Ticking Projected and Rotated makes three GeoTIFFs, _GCP, _Projected and _Rotated,
            // which the loop below checks.
            App.Find<CheckBox>(georef, "cb_Projected").Checked = App.Find<CheckBox>(georef, "cb_Rotated").Checked = true;
            object made = null;
            App.Dismissing(() => made = MakeOutputFiles.Invoke(georef, null));
            Assert.Equal(DialogResult.Yes, made);
            string batch = File.ReadAllText(Path.GetTempPath() + "batch1.bat");
            // There is one -GCP option per mark. Each gives pixel and line, then longitude and
            // latitude to three decimals, as for the mark at (300, 300).
            Assert.Equal(5, batch.Split(new[] { " -GCP " }, System.StringSplitOptions.None).Length - 1);
            Assert.Contains(" -GCP 300 300 -119.000 39.000", batch);
            foreach (string output in new[] { "_GCP", "_Projected", "_Rotated" })
            {
                string tif = Path.ChangeExtension(scan, null) + output + ".tif";
                Assert.True(File.Exists(tif), tif);
                RasterInfo info = Georef.GetRasterInfo(tif);
                // A non-zero pixel width in the geotransform shows the file was georeferenced.
                // Only the _Projected and _Rotated outputs are checked for a lon/lat PROJ.4
                // string.
                Assert.NotEqual(0, info.gt[1]);
                if (output != "_GCP") Assert.Contains("+proj=longlat", info.proj4);
            }
            // Made again, the outputs are named before they are replaced, and Cancel keeps them.
            Assert.Contains("aux_Rotated.tif", App.Dismissing(() => made = MakeOutputFiles.Invoke(georef, null), DialogResult.Cancel));
            Assert.Equal(DialogResult.Cancel, made);
            Assert.True(File.Exists(Path.ChangeExtension(scan, null) + "_Rotated.tif"));
            // The WKT of a geographic system reaches gdal_translate whole.
            georef = form.MakeGeoref();
            georef.useWKT = true;
            App.Dismissing(() => made = MakeOutputFiles.Invoke(georef, null));
            Assert.Equal(DialogResult.Yes, made);

            ToolStripMenuItem grid = App.Get<ToolStripMenuItem>(form, typeof(MainForm), "DeformationGrid");
            // The grid is drawn in pure red on the scan picture. More than 100 sampled red pixels
            // means it is shown, and none means it was removed.
            grid.Checked = true;
            Assert.True(RedPixels(form) > 100);
            grid.Checked = false;
            Assert.Equal(0, RedPixels(form));
            App.Dismissing(form.Close);
        }

        /// <summary>
        /// Counts pixels of exactly Color.Red in the navigation panel's scan image, sampling every
        /// second column and row, so the count is about a quarter of the red pixels. For example, a
        /// 200 by 100 image gives 100 by 50 samples, or 5000.
        /// </summary>
        static int RedPixels(MainForm form)
        {
            PictureBox box = App.Get<PictureBox>(form.NavPanel, typeof(NavigationPanel), "scanPictureBox");
            Bitmap b = (Bitmap)box.Image;
            int n = 0;
            for (int y = 0; y < b.Height; y += 2)
                for (int x = 0; x < b.Width; x += 2)
                    if (b.GetPixel(x, y).ToArgb() == Color.Red.ToArgb()) n++;
            return n;
        }

        [Fact]
        public void AttachGeorefInfoWritesWhatGetRasterInfoReads()
        {
            string tif = Path.Combine(Path.GetTempPath(), "attach.tif");
            using (Bitmap b = new Bitmap(40, 30)) b.Save(tif, System.Drawing.Imaging.ImageFormat.Tiff);
            MapProjection laea = new MapProjection();
            laea.SetLLandXY("+proj=laea +lat_0=45 +lon_0=-100 +datum=WGS84 +units=m +no_defs");
            string wkt;
            laea.SRS.ExportToWkt(out wkt);
            // The geotransform is north-up, with 2-unit pixels starting from (500000, 4000000), on
            // a plain 40 by 30 TIFF with a LAEA system.
            double[] gt = { 500000, 2, 0, 4000000, 0, -2 };
            Assert.True(Georef.AttachGeorefInfo(tif, gt, wkt));

            RasterInfo info = Georef.GetRasterInfo(tif);
            Assert.Equal(gt, info.gt);
            Assert.Equal(40, info.cols);
            Assert.Equal(30, info.rows);
            Assert.True(info.isProjected);
            // lon0 and lat0 come back from the projection's own parameters, matching -100 and 45
            // in the PROJ.4 string above.
            Assert.Equal(-100, info.lon0);
            Assert.Equal(45, info.lat0);
            // LR is the lower-right corner: 500000 + 40 × 2 = 500080 and 4000000 + 30 × (-2) =
            // 3999940.
            Assert.Equal(new Pointd(500080, 3999940), info.LR);
            // The test expects GDAL to report a missing file by throwing rather than by returning
            // null.
            Assert.Throws<System.ApplicationException>(() => Gdal.Open(tif + ".missing", Access.GA_ReadOnly));
        }

        [Fact]
        public void OpenScanImageMakesAHalfSizeNavImageAndMarksLandOnScanPixels()
        {
            string scan = Path.Combine(Path.GetTempPath(), "openscan.png"), nav = Path.Combine(Path.GetTempPath(), "NotAquad", "openscan_50.png");
            using (Bitmap b = new Bitmap(4400, 3300, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.White);
                // The black cross is centred on (2000, 1500). One bar is 101 by 4 and spans x 1950
                // to 2050; the other is 4 by 101 and spans y 1450 to 1550.
                g.FillRectangle(Brushes.Black, 1950, 1498, 101, 4);
                g.FillRectangle(Brushes.Black, 1998, 1450, 4, 101);
                b.Save(scan, System.Drawing.Imaging.ImageFormat.Png);
            }
            // The navigation image is deleted first, so the open sequence has to make it again.
            File.Delete(nav);
            MainForm form = App.Start();
            string preselected = null;
            bool busy = false;
            int clicks = 0;
            // Opening a scan runs nested modal dialogs, so a timer polling every 100 ms answers
            // whichever modal form is on top.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                // A common file dialog shows as a modal form whose private owner field holds the
                // FileDialog. Its file name box and open button are reached by reflection.
                FieldInfo owner = top == null ? null : top.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
                if (owner != null && owner.GetValue(top) is FileDialog)
                {
                    App.Get<Control>(owner.GetValue(top), typeof(FileDialog), "fileNameComboBox").Text = scan;
                    App.Get<Button>(owner.GetValue(top), typeof(FileDialog), "openSaveButton").PerformClick();
                }
                else if (top is NeedImageDPI)
                {
                    App.Find<TextBox>(top, "TBX_dpi").Text = "300";
                    App.Find<Button>(top, "BTN_OK").PerformClick();
                }
                else if (top is OpenImageForm && !busy)
                {
                    if (++clicks > 5) { top.Close(); return; }     // a step that fails would repeat for ever
                    Button load = App.Find<Button>(top, "BTN_LoadScan"), make = App.Find<Button>(top, "BTN_MakeNavImage"), ok = App.Find<Button>(top, "BTN_Ok");
                    // Buttons are tried from the last step to the first (OK, then make navigation
                    // image, then load scan), so each tick moves the dialog on by one step.
                    Button next = ok.Enabled ? ok : make.Enabled ? make : load;
                    // The navigation size is read just before the image is made. Half of 4400 by
                    // 3300 is 2200 by 1650.
                    if (next == make) preselected = App.Find<ComboBox>(top, "CB_NavSize").Text;
                    // The click runs later through BeginInvoke so the tick can return. The busy
                    // flag holds back further clicks while that click, and any dialog it opens, is
                    // still running.
                    busy = true;
                    top.BeginInvoke(new Action(() => { next.PerformClick(); busy = false; }));
                }
                else if (top != null && !(top is OpenImageForm)) top.Close();     // not the scan dialog while its file dialog closes
            };
            timer.Start();
            // The timer is stopped in finally so it cannot keep answering dialogs after a failure.
            try { App.Get<ToolStripMenuItem>(form, typeof(MainForm), "OpenScanImage").PerformClick(); }
            finally { timer.Stop(); }

            Assert.StartsWith(" 50% (2200 x 1650)", preselected);
            Assert.True(File.Exists(nav));
            Assert.Equal(300, Misc.imageFile.DPI);
            Assert.Equal(new Size(2200, 1650), Misc.imageFile.ThumbImage.Size);
            // The centre of the cross at (2000, 1500) lands on (1000, 750) in the half-size image,
            // and the pixel there is black.
            Assert.Equal(Color.Black.ToArgb(), Misc.imageFile.ThumbImage.GetPixel(1000, 750).ToArgb());
            App.ClickMark(form, new Point(2000, 1500));
            // The mark is placed in full-scan pixels, not navigation-image pixels.
            Assert.Equal(new Point(2000, 1500), form.ControlMarks[0].MarkUV);
            // A double click zooms in on the point clicked.
            App.Raise(form.NavPanel.mouseTrackPanel, "OnDoubleClick", App.OnMap(form, new Point(2000, 1500)));
            // After the zoom, the clicked scan point maps to within 4 pixels of the map panel's
            // centre.
            MouseEventArgs centre = App.OnMap(form, new Point(2000, 1500));
            Assert.InRange(centre.X - form.NavPanel.mouseTrackPanel.Width / 2, -4, 4);
            Assert.InRange(centre.Y - form.NavPanel.mouseTrackPanel.Height / 2, -4, 4);
            App.Dismissing(form.Close);
        }

        [Fact]
        public void ScansAreReadWithTheirResolutionInEitherUnitAndTheirFirstThreeBands()
        {
            string rgba = Path.Combine(Path.GetTempPath(), "rgba.png"), cm = Path.Combine(Path.GetTempPath(), "percm.tif");
            using (Bitmap b = new Bitmap(40, 30, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                b.SetPixel(10, 10, Color.FromArgb(255, 200, 100, 50));
                b.Save(rgba, System.Drawing.Imaging.ImageFormat.Png);
            }
            ImageFile file = new ImageFile();
            Assert.NotNull(file.LoadImages(rgba, rgba));
            // The 32-bit PNG has an alpha band. Reading the pixel back as opaque RGB 200, 100, 50
            // shows that only the first three bands are used.
            Assert.Equal(Color.FromArgb(200, 100, 50).ToArgb(), file.ExtractScanRectangle(new Rectangle(10, 10, 5, 5)).GetPixel(0, 0).ToArgb());
            int u, v;
            // With no georeferencing, converting a longitude and latitude to scan pixels reports
            // false.
            Assert.False(file.LL2UV(-120, 40, out u, out v));

            // gdal_translate must be on the path. TIFF resolution unit 3 is centimetres, so 118
            // pixels per centimetre reads as 118 × 2.54 = 299.72 DPI.
            System.Diagnostics.Process.Start("gdal_translate", "-q -mo TIFFTAG_XRESOLUTION=118 -mo TIFFTAG_YRESOLUTION=118 -mo TIFFTAG_RESOLUTIONUNIT=3 " + rgba + " " + cm).WaitForExit();
            file = new ImageFile();
            Assert.NotNull(file.LoadImages(cm, rgba));
            Assert.Equal(118 * 2.54, file.DPI, 9);
        }

        [Fact]
        public void ProjectionNumbersAndOutputsKeepTheirDotUnderACommaLocale()
        {
            System.Globalization.CultureInfo was = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The culture is changed for this thread only and restored in finally, so other tests
            // keep their own.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                MainForm form = App.Start();
                string proj4;
                Misc.ExportToProj4(form.MapInfo.ProjList[0].SRS, out proj4);
                // PROJ.4 output keeps the dot, while the text box shows a value with the locale's
                // comma, 29,5.
                Assert.Contains("+lat_0=37.5 ", proj4);
                Assert.Equal("29,5", App.Find<TextBox>(form.MapInfo.MapInfoHolder, "TB_lat1").Text);

                string scan = App.Scan("comma");
                App.Open(form, scan);
                App.UseEpsg(form, "4326");
                App.CornerMarks(form);
                App.ClickMark(form, App.Crossing(1, 1));
                // The longitude is typed with a comma and read as -119.5. The aux XML and batch
                // file still write dots.
                App.Type(form, 4, "Longitude", "-119,5");
                App.Dismissing(App.Get<ToolStripMenuItem>(form, typeof(MainForm), "SaveAuxXml").PerformClick);
                Assert.Contains("<Double>100.5</Double>", File.ReadAllText(scan + ".aux.xml"));
                App.Dismissing(() => MakeOutputFiles.Invoke(form.MakeGeoref(), null));
                Assert.Contains(" -GCP 300 300 -119.500 39.000", File.ReadAllText(Path.GetTempPath() + "batch1.bat"));
                App.Dismissing(form.Close);
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = was; }
        }
    }
}
