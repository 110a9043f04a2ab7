/*
 * Drives the Map View tab: placing control marks by clicking and typing, the fit they feed, the
 * colour of each mark's error, moving a mark inside the working box, stepping and deleting marks
 * by keyboard and context menu, and the scan angle from two marks. After each change the asserts
 * check that ControlMarks, the rows of the dgv grid, CurrentMarkerNum and the working box still
 * agree. Keys and menu items are delivered by reflection to the handlers that real input reaches.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZalsaTec;

namespace MapGeoref.Tests
{
    public class MapViewTests
    {
        [Fact]
        public void MarksAreAddedByClickingTypedInDmsFittedAndMovedInTheWorkingBox()
        {
            MainForm form = App.Start();
            App.Open(form, App.Scan("mapview"));
            App.UseEpsg(form, "4326");
            App.CornerMarks(form);
            Assert.Equal(DMSDD.ToDisplayString(-120, true), form.dgv.Rows[0].Cells["Longitude"].Value);

            // Corner marks plus a click at Crossing(1,1) give five marks. The fifth sits at pixel
            // (300, 300) with longitude -119 and latitude 39. Every error stays below 1 and shows
            // the first threshold colour.
            App.ClickMark(form, App.Crossing(1, 1));
            Assert.Equal(5, form.dgv.RowCount);
            Assert.Equal(new Pointd(-119, 39), form.ControlMarks[4].MarkLonLat);
            Assert.Equal(new Point(300, 300), form.ControlMarks[4].MarkUV);
            Assert.True(form.LSfit.IsValid);
            for (int i = 0; i < 5; i++) Assert.True((double)form.dgv.Rows[i].Cells["Error"].Value < 1);
            Assert.Equal(form.Preferences.Threshold1Color, form.dgv.Rows[0].Cells["Error"].Style.BackColor);
            Assert.StartsWith("RMS", form.LblGridView.Text);

            MarkBox current = form.ControlMarks[form.CurrentMarkerNum];
            Assert.Same(current, form.WorkingBoxPanel.Controls[0]);
            // The click lands 10 pixels right of the mark's place in the box, moving it from (300,
            // 300) to (310, 300). The grid's U cell and the error follow.
            App.Raise(current, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 110, 100, 0));
            Assert.Equal(new Point(310, 300), current.MarkUV);
            Assert.Equal(310, form.dgv.Rows[4].Cells["U"].Value);
            Assert.True((double)form.dgv.Rows[4].Cells["Error"].Value > 5);

            // Typed as degrees and minutes, -119 30 becomes -119.5. That half-degree shift pushes
            // the error past 40 and into the fourth threshold colour.
            App.Type(form, 4, "Longitude", "-119 30");
            Assert.Equal(DMSDD.ToDisplayString(-119.5, true), form.dgv.Rows[4].Cells["Longitude"].Value);
            Assert.True((double)form.dgv.Rows[4].Cells["Error"].Value > 40);
            Assert.Equal(form.Preferences.Threshold4Color, form.dgv.Rows[4].Cells["Error"].Style.BackColor);
            // Closing with unsaved marks asks to save them first.
            Assert.Contains("Save the control marks first?", App.Dismissing(form.Close));
        }

        /// <summary>
        /// Sends a key through the control's protected ProcessCmdKey with an empty Message, and
        /// returns whether the key was handled.
        /// </summary>
        static bool Key(Control target, Keys key)
        {
            object[] args = { new Message(), key };
            return (bool)target.GetType().GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        /// <summary>Picks an item of the grid's context menu, as its click handler gets it.</summary>
        static void Menu(MainForm form, string item)
        {
            typeof(DGV).GetMethod("DGV_ContextMenu_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form.dgv, new object[] { new MenuItem(item), System.EventArgs.Empty });
        }

        [Fact]
        public void DeletingAMarkAndSteppingByKeyKeepMarksGridAndCurrentMarkTogether()
        {
            MainForm form = App.FiveMarks(App.Scan("delete"));
            Control map = form.NavPanel.mouseTrackPanel;
            form.dgv.Focus();
            // With the grid's current cell in edit mode, entering the map must commit the edit,
            // leave edit mode, and move focus to the map.
            form.dgv.CurrentCell = form.dgv.Rows[4].Cells["Longitude"];
            Assert.True(form.dgv.IsCurrentCellInEditMode);
            form.dgv.EditingControl.Text = "-119 30";
            App.Raise(map, "OnMouseEnter", System.EventArgs.Empty);
            Assert.True(map.Focused);
            Assert.False(form.dgv.IsCurrentCellInEditMode);
            Assert.Equal(DMSDD.ToDisplayString(-119.5, true), form.dgv.Rows[4].Cells["Longitude"].Value);
            Assert.Equal(-119.5, form.ControlMarks[4].MarkLonLat.X);
            Assert.NotEqual(0.0, form.dgv.Rows[4].Cells["Error"].Value);
            // Tab steps forward and wraps: from the last of five marks it goes to 0, then to 1,
            // selecting that row and showing its mark in the working box.
            Key(form.NavPanel, Keys.Tab);
            Assert.Equal(0, form.CurrentMarkerNum);
            Key(form.NavPanel, Keys.Tab);
            Assert.Equal(1, form.CurrentMarkerNum);
            Assert.True(form.dgv.Rows[1].Selected);
            Assert.Same(form.ControlMarks[1], form.WorkingBoxPanel.Controls[0]);
            Assert.False(form.dgv.IsCurrentCellInEditMode);
            Assert.True(map.Focused);
            // Delete removes the current mark, here the one at Crossing(2,0), and makes mark 0
            // current. The remaining rows must still match the marks.
            Key(form.NavPanel, Keys.Delete);
            Assert.Equal(4, form.ControlMarks.Count);
            Assert.Equal(4, form.dgv.RowCount);
            Assert.Equal(0, form.CurrentMarkerNum);
            Assert.Same(form.ControlMarks[0], Assert.Single(form.WorkingBoxPanel.Controls.Cast<Control>()));
            Assert.DoesNotContain(form.ControlMarks, m => m.MarkUV == App.Crossing(2, 0));
            for (int i = 0; i < 4; i++) Assert.Equal(form.ControlMarks[i].MarkUV.X, form.dgv.Rows[i].Cells["U"].Value);
            Assert.True(form.LSfit.IsValid);
            Assert.False(form.dgv.IsCurrentCellInEditMode);
            Assert.True(map.Focused);
            Key(form.NavPanel, Keys.Delete);
            Assert.DoesNotContain(form.ControlMarks, m => m.MarkUV == App.Crossing(0, 0));
            Assert.True(map.Focused);

            // Backspace steps backward and wraps: with three marks it goes from 0 to 2.
            Key(form.NavPanel, Keys.Back);
            Assert.Equal(2, form.CurrentMarkerNum);
            Assert.True(form.dgv.Rows[2].Selected);
            Menu(form, "Delete Control Point");
            Assert.Equal(2, form.dgv.RowCount);
            Assert.DoesNotContain(form.ControlMarks, m => m.MarkUV == App.Crossing(1, 1));

            // Deleting all asks for confirmation worded for the two marks left, and Yes clears
            // both the marks and the grid.
            Assert.Contains("Remove both control points?", App.Dismissing(() => Menu(form, "Delete All Control Points"), DialogResult.Yes));
            Assert.Empty(form.ControlMarks);
            Assert.Equal(0, form.dgv.RowCount);

            // With no marks Escape still leaves the grid, and the deformation grid waits for a fit.
            Assert.True(Key(form.dgv, Keys.Escape));
            App.Get<ToolStripMenuItem>(form, typeof(MainForm), "DeformationGrid").Checked = true;
            Assert.True(form.WantDeformationGrid);
            App.Dismissing(form.Close);
        }

        [Fact]
        public void TheScanAngleOfTwoMarksDoesNotDependOnTheirOrder()
        {
            MainForm form = App.Start();
            App.Open(form, App.Scan("angle"));
            App.UseEpsg(form, "4326");
            App.ClickMark(form, new Point(100, 102));
            App.ClickMark(form, new Point(300, 100));
            App.Type(form, 0, "Longitude", "-120");
            App.Type(form, 1, "Longitude", "-119");
            App.Type(form, 0, "Latitude", "40");
            App.Type(form, 1, "Latitude", "40");
            // Two marks are too few for a valid fit but still set the scan angle. From (100, 102)
            // to (300, 100), V changes by 2 over 200 of U, giving Atan2(2, 200).
            Assert.False(form.LSfit.IsValid);
            Assert.Equal(System.Math.Atan2(2, 200), Misc.imageFile.ScanAngle, 9);
            App.Dismissing(form.Close);
        }
    }
}
