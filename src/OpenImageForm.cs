/*
 * A dialog for choosing a scan image and for choosing or building a smaller navigation image from
 * it. Loading a scan reads its size and DPI, asking through NeedImageDPI when the DPI is missing,
 * then fills the size dropdown and picks a default. Each change of selection recomputes the
 * percentage in outSize, the nav file path and whether that file is a plain copy. EnsureLayout
 * then enables buttons according to which files exist on disk. Make Nav Image copies the scan or
 * runs gdal_translate. OK loads both files into the ImageFile and publishes it through
 * Misc.imageFile.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OSGeo.GDAL;

namespace ZalsaTec
{
    public partial class OpenImageForm : Form
    {
        /// <summary>
        /// StartLayout sets both names to a single space, and failure or cancel sets them to empty,
        /// so file existence checks fail until a scan is chosen.
        /// </summary>
        public string ScanFileName, NavFileName;
        /// <summary>
        /// Set by SetNavFileName; true means the nav image is a byte copy of the scan rather than
        /// gdal_translate output.
        /// </summary>
        private bool navIsCopy;
        /// <summary>
        /// Mirrors the DialogResult set on OK or Cancel, for callers that read it after the form
        /// closes.
        /// </summary>
        public DialogResult openResult;
        private string info;
        /// <summary>
        /// The nav size as a percentage string without the percent sign, taken from the selected
        /// dropdown item; for example " 25% (3000 x 2250)" gives "25".
        /// </summary>
        private string outSize;
        private string navImageDir;
        private ImageFile ifile;
        private int vGap = 20, hGap = 15;
        private int minClientHeight = 500;
        private int maxPathLength = 80;
        private int iconSize = 25;
        /// <summary>
        /// The resolution read from the scan on load, written back to the ImageFile on OK.
        /// </summary>
        private double dpi;
        private ToolTip tips = new ToolTip();

        public OpenImageForm()
        {
            InitializeComponent();
            ifile = new ImageFile();
            ScanFileName = NavFileName = "";
            BTN_Ok.Enabled = false;
            BTN_Cancel.Enabled = true;
            CB_NavSize.Enabled = false;
            LBL_Question.Enabled = true;

            int penWidth = 2;
            // The bitmap is iconSize plus one pen width on each side, 29 pixels here, so the
            // 2-pixel circle is not clipped; the picture box is one pen width larger again.
            PB_HelpIcon.Height = PB_HelpIcon.Width = iconSize + 3*penWidth;
            var ib = new Bitmap(iconSize+(2*penWidth), iconSize+(2*penWidth));
            using (var graphics = Graphics.FromImage(ib))
            {
                using (Pen pen = new Pen(Color.DodgerBlue,2)) graphics.DrawEllipse(pen,penWidth,penWidth, iconSize, iconSize);
            }
            PB_HelpIcon.Image = ib;

            info = "Before georeferencing you need to identify ground control marks in the scanned map. ";
            info += "Panning and zooming a very large image for GCPs " +
                    "can be slow, and a low-resolution version will work better. ";
            info += "The dropdown menu lets you create a thumbnail or use the full scan as the navigation image (your choice).\n";
            info += "\nThumbnails are used only for display purposes in the Map View tab. ";
            info += "All other processing is done using the full scan.";

            LBL_PickSize.Left = BTN_LoadScan.Left = LBL_FileInfo.Left;
            LBL_Question.Left = CB_NavSize.Right + hGap;
            // Centres the circle on the "i" label; BringToFront below keeps the label above the
            // picture box so it stays visible and clickable.
            PB_HelpIcon.Left = (int)Math.Round(LBL_Question.Left + (LBL_Question.Width / 2.0) - (PB_HelpIcon.Width / 2));
            PB_HelpIcon.Top = (int)Math.Round(LBL_Question.Top + (LBL_Question.Height / 2.0) - (PB_HelpIcon.Height / 2));
            LBL_Question.BringToFront();


            minClientHeight = BTN_LoadScan.Bottom + vGap + LBL_FileInfo.Height + vGap + BTN_Cancel.Height + (2*vGap);
            ClientSize = new System.Drawing.Size(ClientSize.Width, Math.Max(minClientHeight, BTN_Ok.Bottom + (2*vGap)));
            tips.SetToolTip(LBL_Question, "Click for explantion.");
            tips.SetToolTip(PB_HelpIcon, "Click for explanation.");
            dpi = 0;
            // StartLayout resets the form to the no-scan state, and EnsureLayout then disables
            // everything except loading, because no scan file exists yet.
            StartLayout();
            EnsureLayout();
        }

        private void StartLayout()
        {
            ScanFileName = NavFileName = " ";
            CB_NavSize.Items.Clear();
            CB_NavSize.Items.Add("100% of scan image");
            // Items.Clear leaves no selection, so setting index 0 raises SelectedIndexChanged,
            // which reruns SetNavFileName and EnsureLayout with the placeholder names.
            CB_NavSize.SelectedIndex = 0;
            CB_NavSize.Enabled = false;
            CB_NavSize.Visible = true;
            BTN_MakeNavImage.Visible = true;
            LBL_PickSize.Visible = true;
            LBL_Question.Visible = true;


            LBL_FileInfo.Visible = false;

            
            // Stacks the label, dropdown, file info and button row from top to bottom with vGap
            // spacing, then sizes the client area to fit the buttons plus 2*vGap.
            LBL_PickSize.Top = BTN_LoadScan.Bottom + vGap;
            CB_NavSize.Top = LBL_PickSize.Bottom + (vGap / 3);
            LBL_FileInfo.Top = CB_NavSize.Bottom + vGap;
            BTN_Cancel.Top = BTN_MakeNavImage.Top = BTN_Ok.Top = LBL_FileInfo.Bottom + vGap;
            minClientHeight = BTN_Ok.Bottom + (2*vGap);
            ClientSize = new System.Drawing.Size(ClientSize.Width, Math.Max(minClientHeight, BTN_Ok.Bottom + (2*vGap)));
        }

        private void CB_ThumbSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            BTN_MakeNavImage.Focus();
        }

        private bool MakeTIFFcompatibleNavFile()
        {
            // The DPI is read before CloseFiles; BTN_Ok_Click restores it on the ImageFile from
            // this field after it reloads the images.
            dpi = ifile.DPI;
            ifile.CloseFiles();
            if (navIsCopy)
            {
                System.IO.File.Copy(ScanFileName, NavFileName);
            }
            else
            {
                // Quoted because the tool path and file paths may contain spaces. The tool is started
                // by its plain name, which Windows and Mono both take whole; Mono finds no quoted one.
                string p1 = "\"" + GDALtools.GDAL_Translate + "\"";

                string p2 = " -of gtiff ";
                // At 100% no -outsize is passed, so the file is only converted to GeoTIFF; for
                // outSize "25" the arguments become -of gtiff -outsize 25% 25% followed by the
                // quoted scan and nav paths.
                if (outSize != "100")
                    p2 += "-outsize " + outSize + "% " + outSize + "% ";
                p2 += " \"" + ScanFileName + "\"  \"" + NavFileName + "\"";
                using (var p = System.Diagnostics.Process.Start(GDALtools.GDAL_Translate, p2))
                {
                    // Polls every 500 ms on the UI thread, so the form does not respond until the
                    // tool exits.
                    while (!p.HasExited)
                        System.Threading.Thread.Sleep(500);
                    Cursor.Current = System.Windows.Forms.Cursors.Arrow;
                    // A nonzero exit code shows the command line, clears both file names and
                    // returns false so the caller can reset the layout.
                    if (p.ExitCode != 0)
                    {
                        string msg = "GDAL issued error code " + p.ExitCode.ToString() + ". Command issued was:\n";
                        msg += p1;
                        msg += p2;
                        MessageBox.Show(msg, "GDAL Error");
                        ScanFileName = NavFileName = "";
                        BTN_LoadScan.Enabled = true;
                        BTN_Ok.Enabled = false;
                        BTN_MakeNavImage.Visible = true;
                        CB_NavSize.Visible = true;
                        LBL_Question.Visible = true;

                        return false;
                    }
                }
            }
            // Reached after a copy or a successful conversion; the nav image now exists, so OK is
            // offered and Make Nav Image is not.
            BTN_Ok.Enabled = true;
            BTN_MakeNavImage.Enabled = false;
            return true;
        }

        private void BTN_LoadScan_Click(object sender, EventArgs e)
        {
            OpenScan();
        }

        /// <summary>
        /// Returns true only when a file is picked and LoadScanImage accepts it. A load failure
        /// returns false without rebuilding the layout, while cancelling the file dialog resets the
        /// form and closes it with Cancel.
        /// </summary>
        public bool OpenScan()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = "..";
            BTN_Ok.Enabled = false;
            dlg.Filter = "Common image Files (*.tif, *.jpg, *.png, *.gif|*.tif;*.jpg; *.png; *.gif|All Files (*.*)|*.*";
            dlg.Title = "Select Scan Image File";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                ScanFileName = dlg.FileName;
                if (!ifile.LoadScanImage(ScanFileName))
                {
                    return false;
                }
                else
                {
                    int[] thumbSizes = { 50, 25, 10, 5, 1 };

                    // A DPI of 0 means the file carried none. The dialog returns 600 unless the
                    // user accepted another positive value, and the else branch also falls back to
                    // 600.
                    if (ifile.DPI == 0)
                    {
                        NeedImageDPI dpiform = new NeedImageDPI(ScanFileName);
                        dpiform.ShowDialog();
                        if (dpiform.DPI > 0)
                        {
                            ifile.DPI = dpiform.DPI;
                        }
                        else
                        {
                            ifile.DPI = 600;
                        }
                    }
                    dpi = ifile.DPI;

                    const int maxSafeImageSize = 300000;
                    // The target percentage used to choose the default size: 300000 divided by the
                    // longer side, for example 25 for a 12000 x 9000 scan.
                    double percentLimit = (maxSafeImageSize / (double)Math.Max(ifile.ScanHeight, ifile.ScanWidth));

                    // Nav images go into a fixed folder under the temp path, created on first use,
                    // so EnsureLayout finds an existing file with the same name there.
                    navImageDir = System.IO.Path.GetTempPath() + "NotAquad";
                    if (!System.IO.Directory.Exists(navImageDir))
                        System.IO.Directory.CreateDirectory(navImageDir);
                    NavFileName = navImageDir + "\\" + System.IO.Path.GetFileNameWithoutExtension(ScanFileName) + "_Nav.tif";
                    this.Text = "Opened scan file: " + System.IO.Path.GetFileName(ScanFileName);
                    LBL_PickSize.Text = "Nav image size:";
                    CB_NavSize.Items.Clear();
                    CB_NavSize.Items.Add(string.Format("100% of scan ({0} x {1})", ifile.ScanWidth, ifile.ScanHeight));
                    CB_NavSize.SelectedIndex = 0;
                    // Starts as the distance from 100% to the target, so a smaller size is
                    // selected only if it is closer.
                    double mDist = Math.Abs(100 - (percentLimit));
                    // Lists each size whose two sides both exceed 1000 pixels and selects the one
                    // nearest the target. For 12000 x 9000 with a target of 25, 50% (6000 x 4500)
                    // is selected and then replaced by 25% (3000 x 2250), while 10% is skipped
                    // because 900 is not above 1000.
                    foreach (int ts in thumbSizes)           // offer the largest, down to desired size
                    {
                        int w = (int)Math.Round(ifile.ScanWidth * ((double)ts / 100));
                        int h = (int)Math.Round(ifile.ScanHeight * ((double)ts / 100));
                        if (w > 1000 && h > 1000)
                        {
                            CB_NavSize.Items.Add(String.Format("{0,3:d}% ({1} x {2})", ts, w, h));
                            if (Math.Abs(percentLimit - ts) < mDist)
                            {
                                CB_NavSize.SelectedIndex = CB_NavSize.Items.Count - 1;
                                mDist = Math.Abs(percentLimit - ts);
                            }
                        }
                    }
                    // Recomputes the nav name and the copy flag for the final selection.
                    SetNavFileName();
                    CB_NavSize.Focus();
                    CB_NavSize.Enabled = LBL_Question.Enabled = true;
                    BTN_MakeNavImage.Enabled = true;

                    ClientSize = new System.Drawing.Size(ClientSize.Width, Math.Max(minClientHeight, BTN_Ok.Bottom + (2*vGap)));
                    EnsureLayout();
                    return true;
                }
            }
            else
            {
                // Cancelling the file dialog clears the names, restores the empty layout and
                // closes the form with Cancel.
                ScanFileName = NavFileName = "";
                BTN_Ok.Enabled = false;
                StartLayout();
                openResult = System.Windows.Forms.DialogResult.Cancel;
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return false;
            }

        }

        private void SetNavFileName()
        {
            string p1 = System.IO.Path.GetFileNameWithoutExtension(ScanFileName);
            string p2 = System.IO.Path.GetExtension(ScanFileName).ToLower();
            // Reads the percentage from the first three characters of the selected item, so items
            // must keep the right-aligned three-character prefix built in OpenScan; "100% of scan"
            // gives "100".
            outSize = ((string)CB_NavSize.Items[CB_NavSize.SelectedIndex]).Substring(0, 3).Replace(" ", "");
            // A full-size tif, jpg, gif or png scan is marked to be copied under a _100 name; a
            // reduced size is marked for conversion, so 25% of map.jpg gives map_25.jpg in the nav
            // folder.
            if ((outSize == "100" && (p2 == ".tif" || p2 == ".jpg" || p2 == ".gif" || p2 == ".png")) || p2 == ".bmp")
            {
                NavFileName = navImageDir + "\\" + p1 + "_100" + p2;
                navIsCopy = true;
            }
            else
            {
                NavFileName = navImageDir + "\\" + p1 + "_" + outSize + p2;
                navIsCopy = false;
            }

        }

        /// <summary>
        /// Rebuilds the file info text and the button states from whether the scan and nav files
        /// exist on disk, so it can be called after any change.
        /// </summary>
        private void EnsureLayout()
        {
            ClientSize = new System.Drawing.Size(ClientSize.Width, Math.Max(minClientHeight, ClientSize.Height));
            // Pins the button row to the bottom of the form, 2*vGap above the edge.
            BTN_MakeNavImage.Top = BTN_Cancel.Top = BTN_Ok.Top = ClientSize.Height - BTN_Cancel.Height - (2*vGap);
            if (!System.IO.File.Exists(ScanFileName))
            {
                CB_NavSize.Enabled = false;
                BTN_Ok.Visible = true;
                BTN_MakeNavImage.Visible = true;

                BTN_MakeNavImage.Enabled = false;
                BTN_Ok.Enabled = false;
                BTN_LoadScan.Focus();
            }
            else
            {
                CB_NavSize.Enabled = true;
                LBL_FileInfo.Text = "Scan image:\n" + ifile.ScanFileName + "\n";
                LBL_FileInfo.Text += String.Format("({0} x {1})", ifile.ScanWidth, ifile.ScanHeight);

                string dispNavName = NavFileName;

                string[] parts = NavFileName.Split(new Char[] { System.IO.Path.DirectorySeparatorChar, 
                                    System.IO.Path.AltDirectorySeparatorChar });

                // A long path keeps "..." plus its last three segments, preceded by as much of its
                // start as fits in 80 characters. With a 30-character tail, the first 50
                // characters are kept; a tail of 80 or more is shown alone.
                if (dispNavName.Length > maxPathLength && parts.Length > 2)
                {
                    string lastparts = "..." + System.IO.Path.DirectorySeparatorChar 
                                     + parts[parts.Length - 3] + System.IO.Path.DirectorySeparatorChar 
                                     + parts[parts.Length - 2] + System.IO.Path.DirectorySeparatorChar 
                                     + parts[parts.Length - 1];
                    dispNavName = NavFileName.Substring(0, Math.Max(0, maxPathLength-lastparts.Length)) + lastparts;
                }
                if (System.IO.File.Exists(NavFileName))
                    LBL_FileInfo.Text += "\n\nNav image:\n" + dispNavName + "\n";
                else
                    LBL_FileInfo.Text += "\n\nNav image (pending):\n" + dispNavName + "\n";
                // The expected nav size from the percentage; for example 25 on a 12000 x 9000 scan
                // gives 3000 x 2250.
                int outwidth = (int)Math.Round(.01 * Convert.ToDouble(outSize) * ifile.ScanWidth);
                int outheight = (int)Math.Round(.01 * Convert.ToDouble(outSize) * ifile.ScanHeight);
                LBL_FileInfo.Text += String.Format("({0} x {1})", outwidth, outheight);
                LBL_FileInfo.Visible = true;
                // An existing nav file at this path means OK can be used without making the file
                // again.
                if (System.IO.File.Exists(NavFileName))
                {
                    BTN_Ok.Visible = true;
                    BTN_MakeNavImage.Visible = true;
                    BTN_MakeNavImage.Enabled = false;
                    BTN_Ok.Enabled = true;
                    BTN_Ok.Focus();
                }
                else
                {
                    BTN_Ok.Enabled = false;
                    BTN_MakeNavImage.Visible = true;
                    BTN_MakeNavImage.Enabled = true;
                    BTN_MakeNavImage.Focus();
                }
            }
        }

        private void PrepareForBadExit()
        {
            ScanFileName = NavFileName = "";
            BTN_Ok.Enabled = false;

        }

        private void PrepareForCleanExit()
        {
            // EnsureLayout rewrites this text in full and adds the nav details.
            LBL_FileInfo.Text = "Scan image:\n" + ifile.ScanFileName + "\n";
            LBL_FileInfo.Text += String.Format("({0} x {1})", ifile.ScanWidth, ifile.ScanHeight);
            EnsureLayout();
            BTN_Ok.Visible = true;
            BTN_Ok.Enabled = true;
            BTN_Ok.Focus();
        }

        private void BTN_Ok_Click(object sender, EventArgs e)
        {
            // Loads both images, reapplies the DPI captured on load, and publishes the ImageFile
            // through Misc.imageFile before closing with OK.
            ifile.LoadImages(ScanFileName, NavFileName);
            ifile.DPI = dpi;
            Misc.imageFile = ifile;
            openResult = System.Windows.Forms.DialogResult.OK;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void LBL_Question_Click(object sender, EventArgs e)
        {
            MessageBox.Show(info, "Navigation Images", MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        private void BTN_MakeNav_Click(object sender, EventArgs e)
        {
            // On failure the file names have already been cleared, so StartLayout returns the form
            // to its no-scan state with Cancel focused.
            if (MakeTIFFcompatibleNavFile())
            {
                PrepareForCleanExit();
                EnsureLayout();
            }
            else
            {
                BTN_MakeNavImage.Visible = true;
                BTN_MakeNavImage.Enabled = false;
                BTN_Ok.Visible = true;
                BTN_Ok.Enabled = false;
                StartLayout();
                BTN_Cancel.Focus();
            }
        }

        private void CB_NavSize_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Fires only when the user picks an item. It updates the nav name, then offers OK when
            // that nav file already exists and Make Nav Image otherwise.
            SetNavFileName();
            if (!System.IO.File.Exists(ScanFileName))
            {
                MessageBox.Show("no scan file named '" + System.IO.Path.GetFileName(ScanFileName) + "'!!!");
            }
            else if (System.IO.File.Exists(NavFileName))
            {
                BTN_Ok.Enabled = true;
                BTN_MakeNavImage.Enabled = false;

            }
            else
            {
                BTN_Ok.Enabled = false;
                BTN_MakeNavImage.Enabled = true;
            }
        }

        private void CB_NavSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 always stands for full size; the other items carry their percentage in their
            // first three characters.
            if (this.CB_NavSize.SelectedIndex == 0)
                outSize = "100";
            else
                outSize = ((string)this.CB_NavSize.Items[CB_NavSize.SelectedIndex]).Substring(0, 3).Replace(" ", "");
            SetNavFileName();
            EnsureLayout();
        }

        private void BTN_Cancel_Click(object sender, EventArgs e)
        {
            // Sets openResult as well, so callers that read it see Cancel.
            openResult = System.Windows.Forms.DialogResult.Cancel;
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
    }
}
