using System.Drawing;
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
        [Fact]
        public void SavedControlPointsOpenAgainWithTheSameFit()
        {
            string scan = App.Scan("points"), file = Path.Combine(Path.GetTempPath(), "points.txt");
            MainForm form = App.FiveMarks(scan);
            form.SaveControlPointsFile(file);
            Assert.True(form.marksSaved);
            string fit = form.LblGridView.Text;
            form.Close();

            form = App.Start();
            App.Open(form, scan);
            App.UseEpsg(form, "4326");
            Assert.Equal("", form.LoadControlPoints(file));
            Assert.Equal(5, form.dgv.RowCount);
            Assert.Equal(new Pointd(-119, 39), form.ControlMarks[4].MarkLonLat);
            Assert.Equal(App.Crossing(1, 1), form.ControlMarks[4].MarkUV);
            Assert.Equal(fit, form.LblGridView.Text);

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
            ToolStripMenuItem saveAux = (ToolStripMenuItem)typeof(MainForm).GetField("SaveAuxXml", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            App.Dismissing(saveAux.PerformClick);
            string aux = File.ReadAllText(scan + ".aux.xml");
            Assert.Contains("<PolynomialOrder>1</PolynomialOrder>", aux);
            Assert.Contains("GeographicCoordinateSystem", aux);
            Assert.Equal(20, aux.Split(new[] { "<Double>" }, System.StringSplitOptions.None).Length - 1);
            Assert.Contains("<Double>-119</Double> <Double>39</Double>", aux);

            Georef georef = form.MakeGeoref();
            Assert.Equal(Path.GetDirectoryName(scan) + "\\", georef.outputFolder);
            Assert.Equal("Projected and rotated 0.00 degrees to match scan orientation", App.Find<CheckBox>(georef, "cb_Rotated").Text);
            File.Delete(Path.GetTempPath() + "batch1.bat");
            // The batch is written, then started: a Windows step that Mono cannot run.
            try { typeof(Georef).GetMethod("MakeOutputFiles", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(georef, null); }
            catch (TargetInvocationException) { }
            string batch = File.ReadAllText(Path.GetTempPath() + "batch1.bat");
            Assert.Equal(5, batch.Split(new[] { " -GCP " }, System.StringSplitOptions.None).Length - 1);
            Assert.Contains(" -GCP 300 300 -119.000 39.000", batch);

            ToolStripMenuItem grid = (ToolStripMenuItem)typeof(MainForm).GetField("DeformationGrid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            grid.Checked = true;
            Assert.True(RedPixels(form) > 100);
            grid.Checked = false;
            Assert.Equal(0, RedPixels(form));
            App.Dismissing(form.Close);
        }

        static int RedPixels(MainForm form)
        {
            PictureBox box = (PictureBox)typeof(NavigationPanel).GetField("scanPictureBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form.NavPanel);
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
            double[] gt = { 500000, 2, 0, 4000000, 0, -2 };
            Assert.True(Georef.AttachGeorefInfo(tif, gt, wkt));

            RasterInfo info = Georef.GetRasterInfo(tif);
            Assert.Equal(gt, info.gt);
            Assert.Equal(40, info.cols);
            Assert.Equal(30, info.rows);
            Assert.True(info.isProjected);
            Assert.Equal(-100, info.lon0);
            Assert.Equal(45, info.lat0);
            Assert.Equal(new Pointd(500080, 3999940), info.LR);
            Assert.Throws<System.ApplicationException>(() => Gdal.Open(tif + ".missing", Access.GA_ReadOnly));
        }
    }
}
