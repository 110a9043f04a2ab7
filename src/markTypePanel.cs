/*
 * A pop-up palette of ten picture buttons that lets the user choose a marker shape for one image
 * cell of a grid on the parent form. The constructor places nine 22x22 pictures in a
 * three-by-three block, with a wide "none" picture below it, and routes every button to the same
 * three handlers. Hovering swaps a picture to its lit image and leaving swaps it back. A click
 * hands the cell, the lit image and a shape name to the parent's updateMarkerTypeCell, then
 * disposes the palette.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OSGeo;
using OSGeo.OSR;
using OSGeo.GDAL;

namespace ZalsaTec
{
  internal class MarkTypePanel : Form
  {
    /// <summary>
    /// Parent form kept so button_Click can call back into updateMarkerTypeCell with the chosen
    /// marker.
    /// </summary>
    MainForm thisParent;
    /// <summary>
    /// Cell being edited; this class never changes it and only passes it back to the parent with
    /// the choice.
    /// </summary>
    DataGridViewImageCell thisImageCell;
    PictureBox buttonPlus;
    PictureBox buttonTopTee; 
    PictureBox buttonBotTee; 
    PictureBox buttonLeftTee; 
    PictureBox buttonRightTee;
    PictureBox buttonTopLeftCorn;
    PictureBox buttonBotLeftCorn;
    PictureBox buttonTopRightCorn;
    PictureBox buttonBotRightCorn;

    /// <summary>
    /// Choice for "no marker": it is 64 pixels wide so it spans all three columns of the block
    /// above it.
    /// </summary>
    PictureBox buttonNone; 

    /// <summary>
    /// The palette only stores the parent and the cell it gets here; everything else it needs comes
    /// from Misc image streams.
    /// </summary>
    public MarkTypePanel(MainForm thisParent, DataGridViewImageCell thisImageCell)
    {
      this.thisParent = thisParent;
      this.thisImageCell = thisImageCell;

      this.BackColor = Color.White;

      buttonPlus = new PictureBox();
      buttonTopTee = new PictureBox();
      buttonBotTee = new PictureBox();
      buttonLeftTee = new PictureBox();
      buttonRightTee = new PictureBox();
      buttonTopLeftCorn = new PictureBox();
      buttonBotLeftCorn = new PictureBox();
      buttonTopRightCorn = new PictureBox();
      buttonBotRightCorn = new PictureBox();

      buttonNone = new PictureBox();

      // Layout is held off while ten controls get their positions and are added, then resumed once
      // at the end.
      SuspendLayout();

      buttonPlus.Cursor = Cursors.Hand;
      // Columns sit at x = 0, 21, 42 and rows at y = 0, 21, 42, so neighbouring 22-pixel pictures
      // overlap by one pixel and the block is 42 + 22 = 64 pixels across, the client width set
      // below.
      buttonPlus.Location = new Point(21, 21);
      buttonPlus.Name = "buttonPlus";
      buttonPlus.Image = Misc.ImageFromStart(Misc.streamPlus);
      buttonPlus.Size = new Size(22, 22);

      // All ten buttons share the same Click, MouseEnter and MouseLeave handlers, and each handler
      // works out which button fired from the sender.
      buttonPlus.Click += new EventHandler(button_Click);
      buttonPlus.MouseEnter += new EventHandler(button_MouseEnter);
      buttonPlus.MouseLeave += new EventHandler(button_MouseLeave);

      buttonTopTee.Cursor = Cursors.Hand;
      buttonTopTee.Location = new Point(21, 0);
      buttonTopTee.Name = "buttonTopTee";
      buttonTopTee.Image = Misc.ImageFromStart(Misc.streamTopTee);
      buttonTopTee.Size = new Size(22, 22);

      buttonTopTee.Click += new EventHandler(button_Click);
      buttonTopTee.MouseEnter += new EventHandler(button_MouseEnter);
      buttonTopTee.MouseLeave += new EventHandler(button_MouseLeave);

      buttonBotTee.Cursor = Cursors.Hand;
      buttonBotTee.Location = new Point(21, 42);
      buttonBotTee.Name = "buttonBotTee";
      buttonBotTee.Image = Misc.ImageFromStart(Misc.streamBotTee);
      buttonBotTee.Size = new Size(22, 22);

      buttonBotTee.Click += new EventHandler(button_Click);
      buttonBotTee.MouseEnter += new EventHandler(button_MouseEnter);
      buttonBotTee.MouseLeave += new EventHandler(button_MouseLeave);

      buttonLeftTee.Cursor = Cursors.Hand;
      buttonLeftTee.Location = new Point(0, 21);
      buttonLeftTee.Name = "buttonLeftTee";
      buttonLeftTee.Image = Misc.ImageFromStart(Misc.streamLeftTee);
      buttonLeftTee.Size = new Size(22, 22);

      buttonLeftTee.Click += new EventHandler(button_Click);
      buttonLeftTee.MouseEnter += new EventHandler(button_MouseEnter);
      buttonLeftTee.MouseLeave += new EventHandler(button_MouseLeave);

      buttonRightTee.Cursor = Cursors.Hand;
      buttonRightTee.Location = new Point(42, 21);
      buttonRightTee.Name = "buttonRightTee";
      buttonRightTee.Image = Misc.ImageFromStart(Misc.streamRightTee);
      buttonRightTee.Size = new Size(22, 22);

      buttonRightTee.Click += new EventHandler(button_Click);
      buttonRightTee.MouseEnter += new EventHandler(button_MouseEnter);
      buttonRightTee.MouseLeave += new EventHandler(button_MouseLeave);

      buttonTopLeftCorn.Cursor = Cursors.Hand;
      buttonTopLeftCorn.Location = new Point(0, 0);
      buttonTopLeftCorn.Name = "buttonTopLeftCorn";
      buttonTopLeftCorn.Image = Misc.ImageFromStart(Misc.streamTopLeftCorn);
      buttonTopLeftCorn.Size = new Size(22, 22);

      buttonTopLeftCorn.Click += new EventHandler(button_Click);
      buttonTopLeftCorn.MouseEnter += new EventHandler(button_MouseEnter);
      buttonTopLeftCorn.MouseLeave += new EventHandler(button_MouseLeave);

      buttonBotLeftCorn.Cursor = Cursors.Hand;
      buttonBotLeftCorn.Location = new Point(0, 42);
      buttonBotLeftCorn.Name = "buttonBotLeftCorn";
      buttonBotLeftCorn.Image = Misc.ImageFromStart(Misc.streamBotLeftCorn);
      buttonBotLeftCorn.Size = new Size(22, 22);

      buttonBotLeftCorn.Click += new EventHandler(button_Click);
      buttonBotLeftCorn.MouseEnter += new EventHandler(button_MouseEnter);
      buttonBotLeftCorn.MouseLeave += new EventHandler(button_MouseLeave);

      buttonTopRightCorn.Cursor = Cursors.Hand;
      buttonTopRightCorn.Location = new Point(42, 0);
      // The handlers match the sender against field references, so this Name string plays no part
      // in which marker is chosen.
      buttonTopRightCorn.Name = "buttonZoomIn";
      buttonTopRightCorn.Image = Misc.ImageFromStart(Misc.streamTopRightCorn);
      buttonTopRightCorn.Size = new Size(22, 22);

      buttonTopRightCorn.Click += new EventHandler(button_Click);
      buttonTopRightCorn.MouseEnter += new EventHandler(button_MouseEnter);
      buttonTopRightCorn.MouseLeave += new EventHandler(button_MouseLeave);

      buttonBotRightCorn.Cursor = Cursors.Hand;
      buttonBotRightCorn.Location = new Point(42, 42);
      buttonBotRightCorn.Name = "buttonBotRightCorn";
      buttonBotRightCorn.Image = Misc.ImageFromStart(Misc.streamBotRightCorn);
      buttonBotRightCorn.Size = new Size(22, 22);

      buttonBotRightCorn.Click += new EventHandler(button_Click);
      buttonBotRightCorn.MouseEnter += new EventHandler(button_MouseEnter);
      buttonBotRightCorn.MouseLeave += new EventHandler(button_MouseLeave);

      buttonNone.Cursor = Cursors.Hand;
      buttonNone.Location = new Point(0, 63);
      buttonNone.Name = "buttonNone";
      buttonNone.Image = Misc.ImageFromStart(Misc.streamNone);
      buttonNone.Size = new Size(64, 22);

      buttonNone.Click += new EventHandler(button_Click);
      buttonNone.MouseEnter += new EventHandler(button_MouseEnter);
      buttonNone.MouseLeave += new EventHandler(button_MouseLeave);

      // 
      // stage
      // 
      ClientSize = new Size(64, 64);
      // WinForms puts controls added earlier higher in the z-order, so where the one-pixel edges
      // overlap, the centre picture draws over its neighbours.
      Controls.Add(buttonPlus);
      Controls.Add(buttonTopTee);
      Controls.Add(buttonBotTee);
      Controls.Add(buttonLeftTee);
      Controls.Add(buttonRightTee);
      Controls.Add(buttonTopLeftCorn);
      Controls.Add(buttonBotLeftCorn);
      Controls.Add(buttonTopRightCorn);
      Controls.Add(buttonBotRightCorn);
      Controls.Add(buttonNone);

      // Passing false resumes layout without forcing an immediate layout pass. The positions are
      // already set explicitly.
      ResumeLayout(false);

      // Losing focus counts as cancelling (on Mono, being deactivated: a window manager moves the
      // focus off the palette as it opens). The palette disposes without notifying the parent, and
      // the cell keeps its old marker.
      if (Type.GetType("Mono.Runtime") != null) this.Deactivate += new EventHandler(this_LostFocus);
      else this.LostFocus += new EventHandler(this_LostFocus);
    }

    /// <summary>
    /// Runs on LostFocus, or on Deactivate under Mono. The Disposing check skips a second Dispose
    /// if disposing the form itself raises the event while the first disposal is still under way.
    /// </summary>
    private void this_LostFocus(object sender, EventArgs e)
    {
      if (!Disposing) Dispose();
    }

    private void button_Click(object sender, EventArgs e)
    {
      // Each branch compares the sender to one field in turn. The parent gets the lit image rather
      // than the plain one, together with a shape name that matches the stream's name. A sender
      // that matches no branch calls nothing but still reaches Dispose below.
      if (sender.Equals(buttonPlus))      thisParent.updateMarkerTypeCell(thisImageCell, Misc.ImageFromStart(Misc.streamPlusLit), "Plus");
      else if (sender.Equals(buttonTopTee))    thisParent.updateMarkerTypeCell(thisImageCell, Misc.ImageFromStart(Misc.streamTopTeeLit), "TopTee");
      else if (sender.Equals(buttonBotTee))    thisParent.updateMarkerTypeCell(thisImageCell, Misc.ImageFromStart(Misc.streamBotTeeLit), "BotTee");
      else if (sender.Equals(buttonLeftTee))   thisParent.updateMarkerTypeCell(thisImageCell, Misc.ImageFromStart(Misc.streamLeftTeeLit), "LeftTee");
      else if (sender.Equals(buttonRightTee)) thisParent.updateMarkerTypeCell(thisImageCell, Misc.ImageFromStart(Misc.streamRightTeeLit), "RightTee");
      else if (sender.Equals(buttonTopLeftCorn)) thisParent.updateMarkerTypeCell(thisImageCell, Misc.ImageFromStart(Misc.streamTopLeftCornLit), "TopLeftCorn");
      else if (sender.Equals(buttonBotLeftCorn)) thisParent.updateMarkerTypeCell(thisImageCell, Misc.ImageFromStart(Misc.streamBotLeftCornLit), "BotLeftCorn");
      else if (sender.Equals(buttonTopRightCorn)) thisParent.updateMarkerTypeCell(thisImageCell, Misc.ImageFromStart(Misc.streamTopRightCornLit), "TopRightCorn");
      else if (sender.Equals(buttonBotRightCorn)) thisParent.updateMarkerTypeCell(thisImageCell, Misc.ImageFromStart(Misc.streamBotRightCornLit), "BotRightCorn");
      else if (sender.Equals(buttonNone)) thisParent.updateMarkerTypeCell(thisImageCell, Misc.ImageFromStart(Misc.streamNoneLit), "None");


      // Disposal comes after the callback, so the parent receives the choice while the palette and
      // its images still exist. If disposal raises the focus event, this_LostFocus sees Disposing
      // and does nothing.
      Dispose();
    }
    
    /// <summary>
    /// Each entry loads a fresh lit image from its stream, using the same stream per button that
    /// button_Click sends to the parent. What the user hovers over therefore matches what the cell
    /// will show.
    /// </summary>
    private void button_MouseEnter(object sender, EventArgs e)
    {
      if (sender.Equals(buttonPlus))      buttonPlus.Image = Misc.ImageFromStart(Misc.streamPlusLit);
      else if (sender.Equals(buttonTopTee))    buttonTopTee.Image = Misc.ImageFromStart(Misc.streamTopTeeLit);
      else if (sender.Equals(buttonBotTee))    buttonBotTee.Image = Misc.ImageFromStart(Misc.streamBotTeeLit);
      else if (sender.Equals(buttonLeftTee))   buttonLeftTee.Image = Misc.ImageFromStart(Misc.streamLeftTeeLit);
      else if (sender.Equals(buttonRightTee)) buttonRightTee.Image = Misc.ImageFromStart(Misc.streamRightTeeLit);
      else if (sender.Equals(buttonTopLeftCorn)) buttonTopLeftCorn.Image = Misc.ImageFromStart(Misc.streamTopLeftCornLit);
      else if (sender.Equals(buttonBotLeftCorn)) buttonBotLeftCorn.Image = Misc.ImageFromStart(Misc.streamBotLeftCornLit);
      else if (sender.Equals(buttonTopRightCorn)) buttonTopRightCorn.Image = Misc.ImageFromStart(Misc.streamTopRightCornLit);
      else if (sender.Equals(buttonBotRightCorn)) buttonBotRightCorn.Image = Misc.ImageFromStart(Misc.streamBotRightCornLit);
      else if (sender.Equals(buttonNone))     buttonNone.Image = Misc.ImageFromStart(Misc.streamNoneLit);
    }

    /// <summary>
    /// Undoes button_MouseEnter by reloading the plain stream the constructor assigned, so a button
    /// the pointer has left looks as it did when the palette opened.
    /// </summary>
    private void button_MouseLeave(object sender, EventArgs e)
    {
      if (sender.Equals(buttonPlus))      buttonPlus.Image = Misc.ImageFromStart(Misc.streamPlus);
      else if (sender.Equals(buttonTopTee))    buttonTopTee.Image = Misc.ImageFromStart(Misc.streamTopTee);
      else if (sender.Equals(buttonBotTee))    buttonBotTee.Image = Misc.ImageFromStart(Misc.streamBotTee);
      else if (sender.Equals(buttonLeftTee))   buttonLeftTee.Image = Misc.ImageFromStart(Misc.streamLeftTee);
      else if (sender.Equals(buttonRightTee)) buttonRightTee.Image = Misc.ImageFromStart(Misc.streamRightTee);
      else if (sender.Equals(buttonTopLeftCorn)) buttonTopLeftCorn.Image = Misc.ImageFromStart(Misc.streamTopLeftCorn);
      else if (sender.Equals(buttonBotLeftCorn)) buttonBotLeftCorn.Image = Misc.ImageFromStart(Misc.streamBotLeftCorn);
      else if (sender.Equals(buttonTopRightCorn)) buttonTopRightCorn.Image = Misc.ImageFromStart(Misc.streamTopRightCorn);
      else if (sender.Equals(buttonBotRightCorn)) buttonBotRightCorn.Image = Misc.ImageFromStart(Misc.streamBotRightCorn);
      else if (sender.Equals(buttonNone))     buttonNone.Image = Misc.ImageFromStart(Misc.streamNone);
    }
  }
}
