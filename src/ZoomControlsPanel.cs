/*
 * Builds a black vertical strip of four 22-pixel image buttons for zoom in, zoom out, add mark and
 * define region, and forwards their clicks to the owning NavigationPanel. Each button image comes
 * from an embedded GIF resource with a lit variant, swapped in on hover or while its mode is
 * active. The add-mark and region buttons work as a toggle pair: switching one on clears the
 * other's flag on the parent and resets its image. Mouse-leave handlers read the parent's
 * addingControlPoint and regionDefining flags, so a button whose mode is active stays lit.
 */
using System;
using System.Windows.Forms;
using System.Windows;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using OSGeo.GDAL;
using OSGeo.OSR;
using Point = System.Drawing.Point;

namespace ZalsaTec
{
    class ZoomControlsPanel : Panel
    {
        int parentWidth;
        /// <summary>
        /// This is the width the panel sizes its client area to; it is exposed through
        /// ComponentWidth.
        /// </summary>
        int componentWidth;

        PictureBox buttonZoomIn;
        PictureBox buttonZoomOut;
        PictureBox buttonControlAdd;
        PictureBox buttonRegionDefine;

        /// <summary>
        /// This is the owning panel. It receives the zoom and add-mark requests and holds the mode
        /// flags that this class both reads and writes.
        /// </summary>
        NavigationPanel thisParent;

        Assembly thisExe;
        /// <summary>
        /// Each stream is opened once in the constructor and reread for every later image swap
        /// through Misc.ImageFromStart. GetManifestResourceStream returns null when no resource has
        /// the given name.
        /// </summary>
        Stream zoomInStream, zoomInLitStream, zoomOutStream, zoomOutLitStream, controlAddStream, controlAddLitStream, regionDefineStream, regionDefineLitStream;

        public ZoomControlsPanel(int parentWidth, int componentWidth, NavigationPanel thisParent)
        {
            ToolTip tTip = new ToolTip();
            // Resource names are looked up in the executing assembly, so they must match the
            // embedded names exactly, including the NotAquad.Graphics prefix.
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            zoomInStream = thisExe.GetManifestResourceStream("NotAquad.Graphics.ZoomIn.gif");
            zoomInLitStream = thisExe.GetManifestResourceStream("NotAquad.Graphics.ZoomInLit.gif");
            zoomOutStream = thisExe.GetManifestResourceStream("NotAquad.Graphics.ZoomOut.gif");
            zoomOutLitStream = thisExe.GetManifestResourceStream("NotAquad.Graphics.ZoomOutLit.gif");
            controlAddStream = thisExe.GetManifestResourceStream("NotAquad.Graphics.AddControlMark.gif");
            controlAddLitStream = thisExe.GetManifestResourceStream("NotAquad.Graphics.AddControlMarkLit.gif");
            regionDefineStream = thisExe.GetManifestResourceStream("NotAquad.Graphics.Region.gif");
            regionDefineLitStream = thisExe.GetManifestResourceStream("NotAquad.Graphics.RegionLit.gif");

            this.parentWidth = parentWidth;
            this.componentWidth = componentWidth;
            this.thisParent = thisParent;
            this.BackColor = Color.Black;

            buttonZoomIn = new PictureBox();
            buttonZoomOut = new PictureBox();
            buttonControlAdd = new PictureBox();
            buttonRegionDefine = new PictureBox();

            // Layout is suspended while the four buttons are configured and added, then resumed at
            // the end without forcing a layout pass.
            this.SuspendLayout();

            buttonZoomIn.Cursor = Cursors.Hand;
            // The buttons sit at y = 1, 22, 43 and 64, a step of 21 for 22-pixel-high images, so
            // neighbouring buttons overlap by one pixel.
            buttonZoomIn.Location = new System.Drawing.Point(1, 1);
            buttonZoomIn.Name = "buttonZoomIn";
            buttonZoomIn.Image = Misc.ImageFromStart(zoomInStream);
            buttonZoomIn.Size = new System.Drawing.Size(22, 22);
            buttonZoomIn.TabIndex = 1;
            buttonZoomIn.TabStop = false;
            buttonZoomIn.Click += new System.EventHandler(buttonZoomIn_Click);
            buttonZoomIn.MouseEnter += new System.EventHandler(buttonZoomIn_MouseEnter);
            buttonZoomIn.MouseLeave += new System.EventHandler(buttonZoomIn_MouseLeave);
            tTip.SetToolTip(buttonZoomIn, "Click to zoom in (or use scroll wheel when inside map)");

            buttonZoomOut.Cursor = Cursors.Hand;
            buttonZoomOut.Location = new System.Drawing.Point(1, 22);
            buttonZoomOut.Name = "buttonZoomOut";
            buttonZoomOut.Image = Misc.ImageFromStart(zoomOutStream);
            buttonZoomOut.Size = new System.Drawing.Size(22, 22);
            buttonZoomOut.TabIndex = 2;
            buttonZoomOut.TabStop = false;
            buttonZoomOut.Click += new System.EventHandler(buttonZoomOut_Click);
            buttonZoomOut.MouseEnter += new System.EventHandler(buttonZoomOut_MouseEnter);
            buttonZoomOut.MouseLeave += new System.EventHandler(buttonZoomOut_MouseLeave);
            tTip.SetToolTip(buttonZoomOut, "Click to zoom out (or use scroll wheel when inside map)");

            buttonControlAdd.Cursor = Cursors.Hand;
            buttonControlAdd.Location = new System.Drawing.Point(1, 43);
            buttonControlAdd.Name = "buttonControlAdd";
            buttonControlAdd.Image = Misc.ImageFromStart(controlAddStream);
            buttonControlAdd.Size = new System.Drawing.Size(22, 22);
            buttonControlAdd.TabIndex = 2;
            buttonControlAdd.TabStop = false;
            buttonControlAdd.Click += new System.EventHandler(buttonControlAdd_Click);
            buttonControlAdd.MouseEnter += new System.EventHandler(buttonControlAdd_MouseEnter);
            buttonControlAdd.MouseLeave += new System.EventHandler(buttonControlAdd_MouseLeave);
            tTip.SetToolTip(buttonControlAdd, "Add mark: Click here or use space bar, then click map to add mark");

            buttonRegionDefine.Cursor = Cursors.Hand;
            buttonRegionDefine.Location = new System.Drawing.Point(1, 64);
            buttonRegionDefine.Name = "regionDefine";
            buttonRegionDefine.Image = Misc.ImageFromStart(regionDefineStream);
            buttonRegionDefine.Size = new System.Drawing.Size(22, 22);
            buttonRegionDefine.TabIndex = 3;
            buttonRegionDefine.TabStop = false;
            buttonRegionDefine.Click += new System.EventHandler(buttonRegionDefine_Click);
            buttonRegionDefine.MouseEnter += new System.EventHandler(buttonRegionDefine_MouseEnter);
            buttonRegionDefine.MouseLeave += new System.EventHandler(buttonRegionDefine_MouseLeave);
            tTip.SetToolTip(buttonRegionDefine, "Select subarea: Click to clear any existing subarea, then click map and drag to create rectangle");

            // The height 22*4-1 = 87 covers the last button, which spans from y 64 to 86.
            this.ClientSize = new System.Drawing.Size(this.componentWidth, 22 * 4 - 1);
            this.Controls.Add(buttonZoomIn);
            this.Controls.Add(buttonZoomOut);
            this.Controls.Add(buttonControlAdd);
            this.Controls.Add(buttonRegionDefine);
            this.ResumeLayout(false);

        } // ZoomControlsPanel constructor

        public int ComponentWidth
        {
            get { return componentWidth; }
            // The setter discards the assigned value, so the width fixed at construction stays in
            // effect.
            set { return; }
        }

        /// <summary>
        /// Only swaps the add-mark image between lit and plain and leaves the parent's flags
        /// untouched; the region click uses it to unlight this button.
        /// </summary>
        public void selectControlAdd(bool state)
        { 
            if(state)
                buttonControlAdd.Image = Misc.ImageFromStart(controlAddLitStream);
            else
                buttonControlAdd.Image = Misc.ImageFromStart(controlAddStream);
        }
        /// <summary>
        /// Same as selectControlAdd for the region button, except that switching it off also
        /// restores the parent's default cursor, undoing the cross cursor set when region mode
        /// starts.
        /// </summary>
        public void selectRegionDefine(bool state)
        { 
            if (state)
                buttonRegionDefine.Image = Misc.ImageFromStart(regionDefineLitStream);
            else
            {
                buttonRegionDefine.Image = Misc.ImageFromStart(regionDefineStream);
                thisParent.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Hover on a zoom button only swaps in the lit image, because zoom has no persistent mode
        /// to reflect.
        /// </summary>
        void buttonZoomIn_MouseEnter(object sender, EventArgs e)
        {
            buttonZoomIn.Image = Misc.ImageFromStart(zoomInLitStream);
        }
        void buttonZoomIn_MouseLeave(object sender, EventArgs e)
        {
            buttonZoomIn.Image = Misc.ImageFromStart(zoomInStream);
        }
        void buttonZoomIn_Click(object sender, EventArgs e)
        {
            // Zooming itself is done by the parent; this button only forwards the click.
            thisParent.zoomInButtonPressed();
        }
        void buttonZoomOut_MouseEnter(object sender, EventArgs e)
        {
            buttonZoomOut.Image = Misc.ImageFromStart(zoomOutLitStream);
        }
        void buttonZoomOut_MouseLeave(object sender, EventArgs e)
        {
            buttonZoomOut.Image = Misc.ImageFromStart(zoomOutStream);
        }
        void buttonZoomOut_Click(object sender, EventArgs e)
        {
            thisParent.zoomOutButtonPressed();
        }
        void buttonControlAdd_MouseEnter(object sender, EventArgs e)
        {
            buttonControlAdd.Image = Misc.ImageFromStart(controlAddLitStream);
        }
        void buttonControlAdd_MouseLeave(object sender, EventArgs e)
        {
            // While the parent is still in add-mark mode, the lit image is kept after the pointer
            // leaves, so the active state stays visible.
            if (!thisParent.addingControlPoint)
                buttonControlAdd.Image = Misc.ImageFromStart(controlAddStream);
            else
                buttonControlAdd.Image = Misc.ImageFromStart(controlAddLitStream);
        }
        void buttonControlAdd_Click(object sender, EventArgs e)
        {
            // Entering add-mark mode first clears region mode along with its image and cursor,
            // then asks the parent to begin. Clicking again while the mode is active only clears
            // the flag and the image.
            if (!thisParent.addingControlPoint)
            {
                thisParent.regionDefining = false;
                buttonControlAdd.Image = Misc.ImageFromStart(controlAddLitStream);
                selectRegionDefine(false);
                thisParent.addControlPointButtonPressed();
            }
            else
            {
                thisParent.addingControlPoint = false;
                buttonControlAdd.Image = Misc.ImageFromStart(controlAddStream);
            }
        }
        void buttonRegionDefine_MouseEnter(object sender, EventArgs e)
        {
            buttonRegionDefine.Image = Misc.ImageFromStart(regionDefineLitStream);
        }
        void buttonRegionDefine_MouseLeave(object sender, EventArgs e)
        {
            // As with the add-mark button, an active region mode keeps the button lit after the
            // pointer leaves.
            if (!thisParent.regionDefining)
                buttonRegionDefine.Image = Misc.ImageFromStart(regionDefineStream);
            else
                buttonRegionDefine.Image = Misc.ImageFromStart(regionDefineLitStream);
        }
        void buttonRegionDefine_Click(object sender, EventArgs e)
        {
            // An existing region is cleared and the parent redrawn on every click, before the mode
            // toggles. A rectangle with zero width or height counts as no region, so nothing is
            // redrawn for it.
            if (Misc.activeRegion.Width > 0 && Misc.activeRegion.Height > 0)
            {
                Misc.activeRegion = new Rectangle();
                thisParent.drawComponents(false);
            }
            // Turning region mode on switches add-mark mode off and sets a cross cursor on the
            // parent. Turning it off restores the default cursor.
            if (!thisParent.regionDefining)
            {
                thisParent.regionDefining = true;
                thisParent.addingControlPoint = false;
                buttonRegionDefine.Image = Misc.ImageFromStart(regionDefineLitStream);
                selectControlAdd(false);
                thisParent.Cursor = Cursors.Cross;
            }
            else
            {
                thisParent.regionDefining = false;
                buttonRegionDefine.Image = Misc.ImageFromStart(regionDefineStream);
                thisParent.Cursor = Cursors.Default;
            }
        }
    } // class
} // namespace
