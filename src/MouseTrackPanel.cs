/*
 * A panel laid over a map picture box that turns mouse input into map actions on its
 * NavigationPanel parent: placing a control point, dragging out a region rectangle, selecting a
 * marker, panning, wheel zoom and double-click zoom. setMapBox must be called before any event
 * arrives, because every handler and OnPaint reads thisParent, mainForm or mapBox. A mouse press
 * chooses the mode, mouse moves update either the region corners or the pan position, and the
 * release ends both. Where the Mono runtime is detected, the map image is painted as this panel's
 * background and every repaint of the map box invalidates the panel.
 */
using System;
using System.Windows;
using System.Dynamic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OSGeo.GDAL;
using OSGeo.OSR;


namespace ZalsaTec
{
    public class MouseTrackPanel : System.Windows.Forms.Panel
    {
        /// <summary>
        /// Press point in panel coordinates; panning measures the drag from it and region mode uses
        /// it as the fixed corner.
        /// </summary>
        private System.Drawing.Point mouseDownPos;
        /// <summary>
        /// NW and SE corners of the region rectangle; SE is kept at least one pixel beyond the
        /// press point, so the box never has zero size.
        /// </summary>
        private System.Drawing.Point mouseNWPos;
        private System.Drawing.Point mouseSEPos;
        /// <summary>
        /// Map box location at the moment of the press; the pan offset is applied to this, not to
        /// the current location.
        /// </summary>
        private System.Drawing.Point imageStartPos;

        private System.Windows.Forms.PictureBox mapBox;

        private NavigationPanel thisParent;
        private MainForm mainForm;

        private bool isMouseDown = false;
        /// <summary>
        /// Set on every wheel event and never cleared in this class.
        /// </summary>
        public bool isZooming = false;
        // Mono has no WS_EX_TRANSPARENT: there the map beneath is drawn as this panel's background.
        private static readonly bool noTransparency = Type.GetType("Mono.Runtime") != null;

        public MouseTrackPanel()
        {
            this.BackColor = System.Drawing.Color.FromArgb(80, 80, 80);
            this.DoubleBuffered = false;
            MouseUp += new MouseEventHandler(mouseUp);
            MouseEnter += new EventHandler(mouseEnter);
            MouseMove += new MouseEventHandler(mouseMove);
            MouseDown += new MouseEventHandler(mouseDown);
            MouseWheel += new MouseEventHandler(mouseWheel);

            DoubleClick += new EventHandler(doubleClick);

            GotFocus += new EventHandler(myGotFocus);
            LostFocus += new EventHandler(myLostFocus);
        }
        // This adds the borders to the map view panel
        // when it gets keyboard focus
        private void myGotFocus(object sender, EventArgs e)
        {
            mainForm.NavPanelHolder.Text = "** Map View **";
            thisParent.wantHighlight = true;
            thisParent.drawComponents(false);
        }

        // This removed the borders from the map view panel
        // when it looses keyboard focus
        private void myLostFocus(object sender, EventArgs e)
        {
            if (!mainForm.NavPanel.ContainsFocus)
            {
                mainForm.NavPanelHolder.Text = "Map View";
                thisParent.wantHighlight = false;
                thisParent.drawComponents(false);
            }
        }
        /// <summary>
        /// Draws outside the paint cycle through CreateGraphics, so the next repaint erases it. The
        /// 10-pixel pen is centred on the panel edge, so only about 5 pixels show inside.
        /// </summary>
        public void addHighlight()
        {
            Graphics g = CreateGraphics();
            Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
            using (Pen pen = new Pen(mainForm.HighlightColor, 10)) g.DrawRectangle(pen, rect);
            g.Dispose();
        }
        //------------------------------
        //---- set various elements ----
        //------------------------------
        public void setMapBox(PictureBox mapBox, NavigationPanel thisParent)
        {
            this.mapBox = mapBox;
            this.thisParent = thisParent;
            mainForm = thisParent.mainForm;
            if (noTransparency)
            {
                // Removing before adding leaves a single subscription if setMapBox is called more
                // than once.
                mapBox.Paint -= mapBox_Paint;
                mapBox.Paint += mapBox_Paint;
            }
        }
        private void mapBox_Paint(object sender, PaintEventArgs e)
        {
            // Keeps the copy of the map painted in OnPaintBackground in step with the map box.
            Invalidate();
        }
        //-----------------------------
        //---- Handle mouse events ----
        //-----------------------------
        private void mouseEnter(object sender, EventArgs e)
        {
            // Focus is taken on entry because wheel events go only to the focused control.
            // On Mono, a grid edit that the first call ends hands the focus on inside the grid.
            if (!Focus()) Focus();
        }
        /// <summary>
        /// Modes are checked in order: pending control point, then region drag, then marker hit or
        /// pan.
        /// </summary>
        private void mouseDown(object sender, MouseEventArgs e)
        {
            // For control point placement
            if (thisParent.addingControlPoint)
            {
                thisParent.addControlPointScreen(new Point(e.X, e.Y), "any");
                thisParent.addingControlPoint = false;
                // The new control point is taken to be the last grid row, index ControlMarks.Count
                // - 1.
                mainForm.dgv.FirstDisplayedScrollingRowIndex = mainForm.ControlMarks.Count - 1;
                mainForm.dgv.ClearSelection();
                mainForm.dgv.Rows[mainForm.ControlMarks.Count - 1].Selected = true;
            }
            // For clicking out a region
            else if (thisParent.regionDefining)
            {
                isMouseDown = true;
                thisParent.startRegionDefinition();

                mouseDownPos = e.Location;
                mouseNWPos = e.Location;
                // Starts the box at 1x1 pixels.
                mouseSEPos.X = e.Location.X + 1;
                mouseSEPos.Y = e.Location.Y + 1;
            }
            else
            {
                // Change the highlight of a marker
                int markerLocation = thisParent.scanForMarkerWindows(new Point(e.X, e.Y), "marker", true);
                // -1 means no marker under the cursor and starts a pan; a non-negative value is a
                // marker row index; any other value does nothing.
                if (markerLocation == -1)
                {
                    mouseDownPos = e.Location;
                    imageStartPos = mapBox.Location;
                    isMouseDown = true;
                }
                else if (markerLocation >= 0)   // There are markers here
                {
                    Misc.clearWorkingBoxPanel();
                    Misc.assignWorkingBoxPanel(markerLocation, "marker");
                    mainForm.CurrentMarkerNum = markerLocation;
                    mainForm.dgv.ClearSelection();
                    mainForm.dgv.Rows[markerLocation].Selected = true;
                    mainForm.dgv.FirstDisplayedScrollingRowIndex = markerLocation;
                    // Selected is set again below because moving the current cell can reset the
                    // row selection.
                    mainForm.dgv.CurrentCell = mainForm.dgv[1, mainForm.CurrentMarkerNum];
                    mainForm.dgv.Rows[markerLocation].Selected = true;
                    
                }
            }
        }
        private void mouseUp(object sender, MouseEventArgs e)
        {
            isMouseDown = false;
            if (thisParent.regionDefining)
                thisParent.DoneRegionDefining(mouseNWPos, mouseSEPos);            
            // Region mode and panning are both ended on every release, even after a marker click.
            thisParent.regionDefining = false;
            thisParent.donePanning();
        }
        private void mouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                // Example: map at (100,40), press at (200,200), cursor at (180,210) gives (80,50),
                // so the map follows the cursor.
                int newX = imageStartPos.X - (mouseDownPos.X - e.X);
                int newY = imageStartPos.Y - (mouseDownPos.Y - e.Y);

                if (thisParent.regionDefining)
                {
                    // On each axis the corner on the cursor's side follows it and the other goes back
                    // to the press point. Pressing at (50,50) and moving to (30,70) gives NW (30,50)
                    // and SE (51,70).
                    if (e.Location.X < mouseDownPos.X) { mouseNWPos.X = e.Location.X; mouseSEPos.X = mouseDownPos.X + 1; } else { mouseNWPos.X = mouseDownPos.X; mouseSEPos.X = e.Location.X; }
                    if (e.Location.Y < mouseDownPos.Y) { mouseNWPos.Y = e.Location.Y; mouseSEPos.Y = mouseDownPos.Y + 1; } else { mouseNWPos.Y = mouseDownPos.Y; mouseSEPos.Y = e.Location.Y; }
                    // Refresh paints at once, so OnPaint redraws the rectangle during the drag.
                    this.Refresh();
                }
                else
                {
                    thisParent.panning(new Point(newX, newY));
                }
            }
            else
            {
                thisParent.scanForMarkerWindows(new Point(e.X, e.Y), "marker", false);
            }
        }
        private void mouseWheel(object sender, MouseEventArgs e)
        {
            isZooming = true;
            // Any delta that is not positive, zero included, zooms out.
            if (e.Delta > 0)
            {
                thisParent.zoomInButtonPressed();
            }
            else
            {
                thisParent.zoomOutButtonPressed();
            }
        }

        private void doubleClick(object sender, EventArgs e)
        {
            MouseEventArgs args = e as MouseEventArgs;
            // The point is in panel coordinates, the same space the press and move handlers use.
            thisParent.centerPointZoom(new Point(args.X, args.Y));
        }
        //------------------
        // Things for transparency
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams par = base.CreateParams;
                // 0x20 is WS_EX_TRANSPARENT, so windows beneath are painted before this one.
                par.ExStyle |= 0x20;    // Turn on trasparency
                return par;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Outside a region drag nothing is drawn, leaving the panel see-through.
            if (thisParent.regionDefining && isMouseDown)
            {                
                Rectangle myRect = new Rectangle(this.Location, this.Size);
                // Location is in parent coordinates, so this repaints the parent and its children
                // under the panel, wiping the previous rectangle.
                this.Parent.Invalidate(myRect, true);
                Graphics g = e.Graphics;
                float[] pattern = new float[] { 5, 3, 5, 3 };
                Pen p1 = new Pen(Color.White, 2);
                Pen p2 = new Pen(Color.Black, 2);
                p1.DashPattern = pattern;
                p2.DashPattern = pattern;
                // Example: NW (30,50) and SE (51,70) give a 21x20 box.
                Size boxSize = new Size(mouseSEPos.X - mouseNWPos.X, mouseSEPos.Y - mouseNWPos.Y);
                // A black dashed box shifted one pixel under the white one keeps the outline
                // visible on light and dark map areas.
                g.DrawRectangle(p2, new Rectangle(mouseNWPos.X + 1, mouseNWPos.Y + 1, boxSize.Width, boxSize.Height));
                g.DrawRectangle(p1, new Rectangle(mouseNWPos.X, mouseNWPos.Y, boxSize.Width, boxSize.Height));
                p1.Dispose(); p2.Dispose();
            }
        }
        /// <summary>
        /// Paints no BackColor, so the map underneath shows.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // mapBox.Left - Left places the image where the map sits relative to this panel.
            // Without Mono nothing is painted here, not even BackColor.
            if (noTransparency && mapBox != null && mapBox.Image != null)
                e.Graphics.DrawImageUnscaled(mapBox.Image, mapBox.Left - Left, mapBox.Top - Top);
        }
    }
}
