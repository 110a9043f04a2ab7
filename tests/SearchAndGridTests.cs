/*
 * Exercises the search buttons, grid building and the mark type palette on a running MainForm.
 * Each test sets up a scan and marks through the App helpers, then checks mark positions, counts
 * or grid cells. Dialogs raised by a button are closed by App.Dismissing, whose returned text some
 * tests inspect.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZalsaTec;

namespace MapGeoref.Tests
{
    public class SearchAndGridTests
    {
        /// <summary>
        /// Only the type name matters to these tests, so the cell gets a new blank 22×22 bitmap as
        /// its image.
        /// </summary>
        static void SetType(MainForm form, int row, string type)
        {
            form.updateMarkerTypeCell((System.Windows.Forms.DataGridViewImageCell)form.dgv.Rows[row].Cells["Mark Type"], new Bitmap(22, 22), type);
        }

        [Fact]
        public void SearchMovesMarksOntoTheirPrintedShapes()
        {
            MainForm form = App.Start();
            App.Open(form, App.Scan("search"));
            App.ClickMark(form, new Point(104, 96));
            form.BtnSearch.PerformClick();
            Assert.Equal(new Point(100, 100), form.ControlMarks[0].MarkUV);
            // The grid's U column follows the moved mark: a click at (104,96) snaps to (100,100).
            Assert.Equal(100, form.dgv.Rows[0].Cells["U"].Value);

            App.ClickMark(form, new Point(208, 456));
            SetType(form, 1, "TopLeftCorn");
            form.BtnSearch.PerformClick();
            // With the type set to TopLeftCorn, the click at (208,456) is moved to (200,450).
            Assert.Equal(new Point(200, 450), form.ControlMarks[1].MarkUV);

            App.ClickMark(form, new Point(306, 296));
            SetType(form, 2, "None");
            form.BtnSearch.PerformClick();
            // With type None, search leaves the mark where it was clicked.
            Assert.Equal(new Point(306, 296), form.ControlMarks[2].MarkUV);

            App.ClickMark(form, new Point(504, 96));
            App.ClickMark(form, new Point(496, 504));
            // A region dragged left of the press point and then back to its right ends at the press point.
            form.NavPanel.regionDefining = true;
            App.Raise(form.NavPanel.mouseTrackPanel, "OnMouseDown", App.OnMap(form, new Point(400, 0)));
            App.Raise(form.NavPanel.mouseTrackPanel, "OnMouseMove", App.OnMap(form, new Point(200, 100)));
            App.Raise(form.NavPanel.mouseTrackPanel, "OnMouseMove", App.OnMap(form, new Point(600, 200)));
            App.Raise(form.NavPanel.mouseTrackPanel, "OnMouseUp", App.OnMap(form, new Point(600, 200)));
            // The region spans from the press point (400,0) to the release point (600,200), so it
            // is 200 by 200.
            Assert.Equal(new Rectangle(400, 0, 200, 200), Misc.activeRegion);
            App.Dismissing(form.BtnSearchActive.PerformClick);
            // Only mark 3 at (504,96) lies inside the region and snaps to (500,100). Mark 4 at
            // (496,504) lies below y = 200, so it keeps its position.
            Assert.Equal(new Point(500, 100), form.ControlMarks[3].MarkUV);
            Assert.Equal(new Point(496, 504), form.ControlMarks[4].MarkUV);
            App.Dismissing(form.Close);
        }

        [Fact]
        public void MakeGridAddsAMarkAtEveryOtherCrossing()
        {
            MainForm form = App.Start();
            App.Open(form, App.Scan("grid"));
            App.UseEpsg(form, "4326");
            App.CornerMarks(form);
            Assert.True(form.BtnMakeGrid.Enabled);
            App.Dismissing(form.BtnMakeGrid.PerformClick);
            // The grid adds five marks after the four corner marks.
            Assert.Equal(9, form.ControlMarks.Count);
            for (int i = 4; i < 9; i++)
            {
                MarkBox m = form.ControlMarks[i];
                // Adding 120 to the longitude and taking the latitude from 40 gives the
                // App.Crossing arguments, so longitude -119 and latitude 39 map to Crossing(1,1).
                Point crossing = App.Crossing((int)m.MarkLonLat.X + 120, 40 - (int)m.MarkLonLat.Y);
                Assert.True(m.MarkLonLat.X % 1 == 0 && m.MarkLonLat.Y % 1 == 0);
                Assert.InRange(m.MarkUV.X - crossing.X, -2, 2);
                Assert.InRange(m.MarkUV.Y - crossing.Y, -2, 2);
            }
            App.Dismissing(form.Close);
        }

        [Fact]
        public void MakeGridNamesAMissingCorner()
        {
            MainForm form = App.Start();
            App.Open(form, App.Scan("gridmissing"));
            App.CornerMarks(form);
            App.Type(form, 3, "Longitude", "-119");
            Assert.True(form.BtnMakeGrid.Enabled);
            string said = App.Dismissing(form.BtnMakeGrid.PerformClick);
            Assert.Contains("Missing bottom right", said);
            Assert.DoesNotContain("Missing top left", said);
            // The message names only the bottom right corner, and the mark count stays at four.
            Assert.Equal(4, form.ControlMarks.Count);
            App.Dismissing(form.Close);
        }

        [Fact]
        public void APickInTheMarkTypePaletteSetsTheCellAndTheMarkAndLeavingItCancels()
        {
            MainForm form = App.FiveMarks(App.Scan("palette"));
            DataGridViewCell cell = form.dgv.Rows[2].Cells["Mark Type"];
            App.Raise(form.dgv, "OnCellClick", new DataGridViewCellEventArgs(cell.ColumnIndex, 2));
            Form palette = Application.OpenForms.OfType<Form>().Single(f => f.GetType().Name == "MarkTypePanel");
            palette.GetType().GetMethod("button_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(palette, new object[] { App.Get<PictureBox>(palette, palette.GetType(), "buttonTopTee"), EventArgs.Empty });
            Assert.True(palette.IsDisposed);
            Assert.Equal("TopTee", cell.Tag);
            // The pick only changes the cell's Tag, and this call copies it into the marks.
            Misc.UpdateMarksFromDataView();
            Assert.Equal(MarkType.TopTee, form.ControlMarks[2].Type);

            App.Raise(form.dgv, "OnCellClick", new DataGridViewCellEventArgs(cell.ColumnIndex, 2));
            palette = Application.OpenForms.OfType<Form>().Single(f => f.GetType().Name == "MarkTypePanel");
            // Mono raises OnDeactivate where other runtimes raise OnLostFocus. Either way, leaving
            // the palette disposes it and keeps the cell's Tag unchanged.
            App.Raise(palette, Type.GetType("Mono.Runtime") != null ? "OnDeactivate" : "OnLostFocus", EventArgs.Empty);
            Assert.True(palette.IsDisposed);
            Assert.Equal("TopTee", cell.Tag);
            App.Dismissing(form.Close);
        }
    }
}
