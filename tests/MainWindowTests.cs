/*
 * Checks the main window's starting layout: three tabs, the six columns of the mark grid, a
 * default Albers projection, a 200-pixel working box, and a help label in the right half of the
 * navigation area whose click shows keyboard help.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZalsaTec;

namespace MapGeoref.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void StartsWithTabsGridAndDefaultProjection()
        {
            MainForm form = App.Start();
            TabControl tabs = App.Find<TabControl>(form, "Tabs");
            Assert.Equal(new[] { "Map View", "Map Information", "Preferences" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
            Assert.Equal(new[] { "Mark Type", "Longitude", "Latitude", "U", "V", "Error" }, form.dgv.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));
            Assert.Contains("Albers", App.Find<TextBox>(form.MapInfo.MapInfoHolder, "TB_wkt").Text);
            Assert.Equal(200, form.WorkingBoxPanel.Width);
            Label help = App.Find<Label>(form.NavPanelHolder, "HelpLabel");
            Assert.True(help.Right <= form.NavPanelHolder.Width && help.Left > form.NavPanelHolder.Width / 2);
            // The help text comes up in a dialog, so the click runs inside App.Dismissing.
            Assert.Contains("Space turns add-mark mode on and off", App.Dismissing(() => App.Raise(help, "OnClick", System.EventArgs.Empty)));
            form.Close();
        }
    }
}
