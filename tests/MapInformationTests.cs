/*
 * Tests the Map Information tab and MapProjection. The map projection is set from an EPSG code, a
 * PROJ.4 string, picked parameters, or a best fit over candidates; conversion and validation are
 * also checked directly on MapProjection. UI tests select the tab first, type into named controls
 * of MapInfoHolder, and read the result back as the WKT of the first projection in ProjList.
 * Rejected input is reported in a dialog whose text the tests check, and the previous projection
 * stays in place.
 */
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZalsaTec;

namespace MapGeoref.Tests
{
    public class MapInformationTests
    {
        /// <summary>
        /// Exports the first projection of ProjList as WKT. The UI tests compare against this,
        /// whichever input set the projection.
        /// </summary>
        static string Wkt(MainForm form)
        {
            string wkt;
            form.MapInfo.ProjList[0].SRS.ExportToWkt(out wkt);
            return wkt;
        }

        /// <summary>
        /// Selects the second tab, Map Information, and lets pending messages run so the tab switch
        /// is handled before the test uses its controls.
        /// </summary>
        static MainForm StartOnTab()
        {
            MainForm form = App.Start();
            App.Find<TabControl>(form, "Tabs").SelectedIndex = 1;
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Types a code and applies it, returning the text App.Dismissing collected so callers can
        /// check for a rejection message.
        /// </summary>
        static string ApplyEpsg(MainForm form, string code)
        {
            App.Find<TextBox>(form.MapInfo.MapInfoHolder, "TB_Epsg").Text = code;
            return App.Dismissing(() => App.Find<Button>(form.MapInfo.MapInfoHolder, "BTN_ApplyEpsg").PerformClick());
        }

        [Fact]
        public void EpsgAndProj4InputsReplaceTheProjectionAndBadInputKeepsTheLastValidOne()
        {
            MainForm form = StartOnTab();
            ApplyEpsg(form, "32611");
            Assert.Contains("UTM zone 11N", Wkt(form));
            // An unknown code is refused with a message, and the UTM zone 11N system stays.
            Assert.Contains("Can't recognize 999999", ApplyEpsg(form, "999999"));
            Assert.Contains("UTM zone 11N", Wkt(form));

            Control holder = form.MapInfo.MapInfoHolder;
            App.Find<RadioButton>(holder, "RB_Proj4").Checked = true;
            App.Find<TextBox>(holder, "TB_Proj4").Text = "+proj=laea +lat_0=45 +lon_0=-100 +datum=WGS84 +units=m +no_defs";
            App.Find<Button>(holder, "BTN_ApplyProj4").PerformClick();
            Assert.Contains("Lambert_Azimuthal_Equal_Area", Wkt(form));

            // PROJ.4 input that can't be interpreted is refused the same way, and the LAEA system
            // stays.
            App.Find<TextBox>(holder, "TB_Proj4").Text = "+proj=nonsense";
            Assert.Contains("can't interpret", App.Dismissing(() => App.Find<Button>(holder, "BTN_ApplyProj4").PerformClick()));
            Assert.Contains("Lambert_Azimuthal_Equal_Area", Wkt(form));
            form.Close();
        }

        [Fact]
        public void PickBuildsTheChosenProjectionOnTheChosenDatumAndReportsMissingValues()
        {
            MainForm form = StartOnTab();
            Control holder = form.MapInfo.MapInfoHolder;
            App.Find<RadioButton>(holder, "RB_Pick").Checked = true;
            ComboBox names = App.Find<ComboBox>(holder, "CB_ProjNames"), datums = App.Find<ComboBox>(holder, "CB_GeogCS");
            // Lambert Conformal Conic is given no lat_2, so the message names that parameter.
            names.SelectedItem = "Lambert Conformal Conic";
            datums.SelectedIndex = datums.FindString("4269 : NAD83");
            App.Find<TextBox>(holder, "TB_lon0").Text = "-100";
            App.Find<TextBox>(holder, "TB_lat0").Text = "40";
            App.Find<TextBox>(holder, "TB_lat1").Text = "33";
            App.Find<TextBox>(holder, "TB_lat2").Text = "";
            Button apply = App.Find<Button>(holder, "BTN_ApplyMapParameters");
            // The apply button is enabled directly before each click rather than through the
            // inputs.
            apply.Enabled = true;
            Assert.Contains("lat_2", App.Dismissing(() => apply.PerformClick()));

            App.Find<TextBox>(holder, "TB_lat2").Text = "45";
            apply.Enabled = true;
            App.Dismissing(() => apply.PerformClick());
            string wkt = Wkt(form);
            // With both parallels the result is the 2SP variant on NAD83. GetProjParm returns its
            // -999 default only if standard_parallel_2 is absent.
            Assert.Contains("Lambert_Conformal_Conic_2SP", wkt);
            Assert.Contains("North_American_Datum_1983", wkt);
            Assert.Equal(45, form.MapInfo.ProjList[0].SRS.GetProjParm("standard_parallel_2", -999));
            form.Close();
        }

        [Fact]
        public void BestFitBuildsOneProjectionPerCheckedCandidate()
        {
            MainForm form = StartOnTab();
            Control holder = form.MapInfo.MapInfoHolder;
            // The candidates form is a private field of MapInformation, read by reflection so its
            // check boxes can be set.
            ProjectionCandidates candidates = (ProjectionCandidates)typeof(MapInformation)
                .GetField("ProjCanForm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form.MapInfo);
            foreach (CheckBox box in candidates.CKB_Candidates)
                box.Checked = box.Text == "Albers Equal Area" || box.Text == "Lambert Conformal Conic" || box.Text == "Lambert Azimuthal Equal Area";
            // Choosing the fit option can raise a dialog, so the step runs inside App.Dismissing.
            App.Dismissing(() => App.Find<RadioButton>(holder, "RB_Fit").Checked = true);
            App.Find<TextBox>(holder, "TB_lon0").Text = "-96";
            App.Find<TextBox>(holder, "TB_lat0").Text = "37.5";
            App.Find<TextBox>(holder, "TB_lat1").Text = "29.5";
            App.Find<TextBox>(holder, "TB_lat2").Text = "45.5";
            // Applying builds one projection per ticked candidate, each named by XYname, in the
            // order listed.
            App.Dismissing(() => App.Find<Button>(holder, "BTN_ApplyMapParameters").PerformClick());
            Assert.Equal(new[] { "Albers Equal Area", "Lambert Conformal Conic", "Lambert Azimuthal Equal Area" },
                form.MapInfo.ProjList.ConvertAll(p => p.XYname));

            // A fit ranks the candidates and applies the best as a PROJ.4 string.
            App.Find<TabControl>(form, "Tabs").SelectedIndex = 0;
            App.Open(form, App.Scan("bestfit"));
            // Four corner marks start the fit. Its ranking text lists the candidates, and
            // afterwards ProjList holds only the chosen one, set through the PROJ.4 option.
            string ranking = App.Dismissing(() => App.CornerMarks(form));
            Assert.Contains("Albers Equal Area", ranking);
            Assert.Contains("Lambert Azimuthal Equal Area", ranking);
            Assert.Single(form.MapInfo.ProjList);
            Assert.True(form.MapInfo.RBProj4Checked);
            Assert.True(form.LSfit.IsValid);
            App.Dismissing(form.Close);
        }

        [Fact]
        public void ConvertsBetweenLonLatAndUtmZone11()
        {
            MapProjection utm = new MapProjection();
            // Longitude -117 is the central meridian of UTM zone 11, so the easting is exactly the
            // false easting of 500000. The round trip back must agree to nine decimals.
            Assert.True(utm.SetLLandXY("EPSG:32611"));
            Pointd xy = utm.LLtoXY(new Pointd(-117, 34));
            Assert.Equal(500000, xy.X, 3);
            Assert.Equal(3762155.98, xy.Y, 2);
            Pointd ll = utm.XYtoLL(xy);
            Assert.Equal(-117, ll.X, 9);
            Assert.Equal(34, ll.Y, 9);
        }

        [Fact]
        public void RejectsBadDefinitionsAndParameters()
        {
            MapProjection p = new MapProjection();
            Assert.True(p.SetLLandXY("EPSG:4326"));
            Assert.False(p.SetLLandXY("EPSG:x"));
            // SetLLSRS refuses a projected code, so SRS stays geographic and LLtoXY returns its
            // input unchanged.
            Assert.False(p.SetLLSRS("EPSG:32611"));
            Assert.Equal(1, p.SRS.IsGeographic());
            Assert.Equal(new Pointd(-117, 34), p.LLtoXY(new Pointd(-117, 34)));
            // -999 stands for a missing parameter. Albers without lat_1 is reported, as are a
            // lon_0 of 200 and UTM zone 61.
            Assert.Contains("lat_1", p.CheckParmValues("Albers Equal Area", -96, 37.5, -999, 45, -999, 1));
            Assert.Contains("lon_0 not in range", p.CheckParmValues("Mercator", 200, 0, -999, -999, -999, 1));
            Assert.Contains("UTM zone", p.CheckParmValues("UTM", -999, -999, -999, -999, 61, 1));
            // A negative zone is accepted and builds a southern-hemisphere UTM, shown by +south.
            // Zone 0 is refused.
            Assert.Equal("", p.CheckParmValues("UTM", -999, -999, -999, -999, -33, 1));
            Assert.False(p.SetXYSRS("UTM", -999, -999, -999, -999, 0, 1, 0, 0));
            Assert.True(p.SetXYSRS("UTM", -999, -999, -999, -999, -33, 1, 0, 0));
            Assert.Contains("+south", Proj4(p));
        }

        /// <summary>
        /// Exports the system as a PROJ.4 string for the +south check.
        /// </summary>
        static string Proj4(MapProjection p)
        {
            string s;
            p.SRS.ExportToProj4(out s);
            return s;
        }
    }
}
