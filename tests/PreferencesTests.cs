/*
 * Drives the preferences tab of a running MainForm and checks that changes reach existing marks at
 * once. One test turns on CV errors and checks the predictions label, each mark's hat cross and
 * the grid's Error cell, then reads the colour chooser's private bitmap by reflection. The other
 * sets a size in inches and checks the marks' pixel size against the scan's dpi.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZalsaTec;

namespace MapGeoref.Tests
{
    public class PreferencesTests
    {
        [Fact]
        public void SettingsApplyToMarksAtOnceAndTheMarkColourChooserShowsTheCurrentMark()
        {
            MainForm form = App.FiveMarks(App.Scan("prefs"));
            // Tab 2 holds the preferences, and DoEvents lets the tab switch be processed before
            // that tab's controls are used.
            App.Find<TabControl>(form, "Tabs").SelectedIndex = 2;
            Application.DoEvents();

            App.Find<CheckBox>(form.prefLayoutPanel, "CB_CVErrors").Checked = true;
            Assert.Equal("Show CV Predictions", form.CbShowPredictions.Text);
            foreach (MarkBox m in form.ControlMarks) Assert.True(m.MarkUVHatCross.X > 0);
            // The grid shows PixelErrorCV rounded to two places, so the cell must equal the
            // rounded value.
            Assert.Equal(System.Math.Round(form.ControlMarks[4].PixelErrorCV, 2), form.dgv.Rows[4].Cells["Error"].Value);

            App.Dismissing(App.Find<Button>(form.prefLayoutPanel, "BTN_MarkColor").PerformClick);
            object chooser = typeof(FRM_Preferences).GetField("markColorChooser", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form.Preferences);
            Bitmap shown = (Bitmap)chooser.GetType().GetField("OrigBmp", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(chooser);
            Assert.Equal(new Size(200, 200), shown.Size);
            Assert.Equal(Color.Black.ToArgb(), shown.GetPixel(100, 100).ToArgb());
            App.Dismissing(form.Close);
        }

        [Fact]
        public void SizesInInchesFollowTheScansDpi()
        {
            MainForm form = App.Start();
            App.Open(form, App.Scan("dpi"), 300);
            App.ClickMark(form, App.Crossing(1, 1));
            App.Find<TabControl>(form, "Tabs").SelectedIndex = 2;
            Application.DoEvents();
            TextBox size = App.Find<TextBox>(form.prefLayoutPanel, "TBX_DisplayWindowSize");
            size.Text = "0.5in";
            Assert.Equal("", App.Dismissing(() => App.Raise(size, "OnLostFocus", System.EventArgs.Empty)));
            // At 300 dpi, 0.5 inches gives 0.5 × 300 = 150 pixels per side.
            Assert.Equal(new Size(150, 150), form.ControlMarks[0].Size);
            App.Dismissing(form.Close);
        }
    }
}
