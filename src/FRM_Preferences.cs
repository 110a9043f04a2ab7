/*
 * Holds the user's preferences: spreadsheet error thresholds and their shading colors, mark panel
 * sizes, crosshair, prediction and mark colors, and three display and fit options. These values
 * are saved as XML under the local application data folder. The form's own controls are the
 * storage: most public properties read and write a text box, a button's BackColor or a check
 * state, while the three sizes live in MapLength objects that turn typed text into pixels. Edits
 * are checked in KeyPress, Leave and LostFocus handlers and pushed out through UpdateParent.
 * ReadPreferences and WritePreferences move the same set of values between the controls and the
 * file.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace ZalsaTec
{
    public partial class FRM_Preferences : Form
    {
        /// <summary>
        /// Owning window; the constructor hands it the preferences panel, and the handlers read its
        /// marks, map info and grid.
        /// </summary>
        private MainForm mainForm;
        /// <summary>
        /// Full path of the per-user folder; the constructor builds it and creates the folder.
        /// </summary>
        public String preferenceFolder;
        /// <summary>
        /// Replaced in the constructor by the full path in preferenceFolder, and later by whatever
        /// file the open or save-as dialogs pick, so reads and writes follow the last file chosen.
        /// </summary>
        public String preferencesXMLFile = "preferences.xml";

        /// <summary>
        /// These three sizes are kept as typed text, which may carry a unit; consumers read the
        /// pixel value through the int properties below.
        /// </summary>
        public MapLength markSearchRadius;
        public MapLength markDisplayWindowSize;
        public MapLength markSize;

        /// <summary>
        /// Built once in the constructor and reused by every mark color click.
        /// </summary>
        private MarkColorChooser markColorChooser; 

        //Internal Properties and Defaults
        public int Threshold1
        {
            // No backing field: the text box is the value. Convert.ToInt32 throws on empty text or
            // text such as 2.5, so callers that can meet user input wrap this getter in try/catch.
            get
            {
                return Convert.ToInt32(TBX_Threshold1.Text);
            }
            set
            {
                TBX_Threshold1.Text = value.ToString();
            }
        }
        public int Threshold2
        {
            get
            {
                return Convert.ToInt32(TBX_Threshold2.Text);
            }
            set
            {
                TBX_Threshold2.Text = value.ToString();
            }
        }
        public int Threshold3
        {
            get
            {
                return Convert.ToInt32(TBX_Threshold3.Text);
            }
            set
            {
                TBX_Threshold3.Text = value.ToString();
            }
        }
        /// <summary>
        /// Each color property uses its swatch button's BackColor as storage, so picking a color in
        /// a dialog changes the property directly.
        /// </summary>
        public Color Threshold1Color
        {
            get
            {
                return BTN_Threshold1.BackColor;
            }
            set
            {
                BTN_Threshold1.BackColor = value;
            }
        }
        public Color Threshold2Color
        {
            get
            {
                return BTN_Threshold2.BackColor;
            }
            set
            {
                BTN_Threshold2.BackColor = value;
            }
        }
        public Color Threshold3Color
        {
            get
            {
                return BTN_Threshold3.BackColor;
            }
            set
            {
                BTN_Threshold3.BackColor = value;
            }
        }
        public Color Threshold4Color
        {
            get
            {
                return BTN_Threshold4.BackColor;
            }
            set
            {
                BTN_Threshold4.BackColor = value;
            }
        }
        public Color CrosshairColor
        {
            get
            {
                return BTN_CrosshairColor.BackColor;
            }
            set
            {
                BTN_CrosshairColor.BackColor = value;
            }
        }
        public Color MarkColor
        {
            get
            {
                return BTN_MarkColor.BackColor;
            }
            set
            {
                BTN_MarkColor.BackColor = value;
            }
        }
        public Color PredictionColor
        {
            get
            {
                return BTN_PredictionColor.BackColor;
            }
            set
            {
                BTN_PredictionColor.BackColor = value;
            }
        }
        /// <summary>
        /// Returns the MapLength pixel conversion of the stored text; assignments to this property
        /// are ignored.
        /// </summary>
        public int MarkDisplayWindowSize
        {
            get
            {
                return markDisplayWindowSize.Pixels;
            }
            set
            {
            }
        }
        public int MarkSearchRadius
        {
            get
            {
                return markSearchRadius.Pixels;
            }
            set
            {
            }
        }
        public int MarkSize
        {
            get
            {
                return markSize.Pixels;
            }
            set
            {
            }
        }
        /// <summary>
        /// Check boxes and the radio button back these flags, so setting one raises its
        /// CheckedChanged handler, which calls UpdateParent.
        /// </summary>
        public bool WantLinear
        {
            get
            {
                return cb_LinearFit.Checked;
            }
            set
            {
                cb_LinearFit.Checked = value;
            }
        }
        public bool WantCVErrors
        {
            get
            {
                return CB_CVErrors.Checked;
            }
            set
            {
                CB_CVErrors.Checked = value;
            }
        }
        /// <summary>
        /// Only RB_DMS is stored; RB_DD is its partner in the same group box, so false here leaves
        /// decimal degrees as the selection when RB_DD is checked.
        /// </summary>
        public bool WantDMS
        {
            get
            {
                return RB_DMS.Checked;
            }
            set
            {
                RB_DMS.Checked = value;
            }
        }

        public FRM_Preferences(MainForm thisParent)
        {
            mainForm = thisParent;
            // Every property set below writes into a control, so the controls must exist before
            // any default is assigned.
            InitializeComponent(); //must come first, windows designer call...
            // Directory.CreateDirectory does nothing if the folder is already there, so this is
            // safe on every start.
            preferenceFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\NotAquad";
            preferencesXMLFile = preferenceFolder + @"\Preferences.xml";
            Directory.CreateDirectory(preferenceFolder);

            // Gives the main form the panel that holds all preference controls; the form itself
            // has no control box.
            mainForm.prefLayoutPanel = PNL_Preferences;

            ToolTip tt = new ToolTip();  //default preferences tooltips
            tt.SetToolTip(TBX_MarkSize, "Used for pattern matching and display of marks");
            tt.SetToolTip(TBX_SearchRadius, "Image area used when pattern matching (green box in mark panel)");
            tt.SetToolTip(TBX_DisplayWindowSize, "Display window width");
            tt.SetToolTip(BTN_CrosshairColor, "Click to change color");
            tt.SetToolTip(BTN_PredictionColor, "Click to change color");
            tt.SetToolTip(BTN_Threshold1, "Click to change color");
            tt.SetToolTip(BTN_Threshold2, "Click to change color");
            tt.SetToolTip(BTN_Threshold3, "Click to change color");
            tt.SetToolTip(BTN_Threshold4, "Click to change color");
            tt.SetToolTip(BTN_MarkColor, "Click to change color");

            // Labels reuse their text box's tip so hovering either shows the same text.
            tt.SetToolTip(LBL_WindowSize, tt.GetToolTip(TBX_DisplayWindowSize));
            tt.SetToolTip(LBL_MarkSize, tt.GetToolTip(TBX_MarkSize));
            tt.SetToolTip(LBL_SearchRegionSize, tt.GetToolTip(TBX_SearchRadius));

            tt.SetToolTip(cb_LinearFit, "No quadratic polynomials; linear fit regardless of GCP count.");


            // Defaults used until a preferences file is read; the strings go through MapLength's
            // own parsing.
            markSearchRadius = new MapLength("25");  //in pixels
            markDisplayWindowSize = new MapLength("200");  //in pixels
            markSize = new MapLength("50");  //in pixels
            Threshold1 = 2;
            Threshold2 = 5;
            Threshold3 = 10;
            CrosshairColor = Color.Green;
            PredictionColor = Color.Red;
            MarkColor = Color.Black;
            Threshold1Color = Color.FromArgb(241, 238, 246);
            Threshold2Color = Color.FromArgb(215, 181, 216);
            Threshold3Color = Color.FromArgb(223, 101, 176);
            Threshold4Color = Color.FromArgb(221, 28, 119);
            WantCVErrors = false;
            WantDMS = true;
            WantLinear = false;          

            // Created after the color defaults so the chooser is built against a fully initialised
            // form.
            markColorChooser = new MarkColorChooser(this);

            // Pushes the defaults into the level labels and controls.
            UpdateForm();
        }
        /// <summary>
        /// Rebuilds the derived level labels from the thresholds. For thresholds 2, 5 and 10 the
        /// labels read "&lt; 2 pixels", "2 - 5 pixels", "5 - 10 pixels" and "&gt; 10 pixels". The
        /// three sizes are copied from their MapLength text into the boxes. Because the other
        /// properties are stored in the controls, those assignments re-apply the controls' current
        /// values.
        /// </summary>
        public void UpdateForm()
        {
            TBX_Threshold1.Text = Threshold1.ToString();
            TBX_Threshold2.Text = Threshold2.ToString();
            TBX_Threshold3.Text = Threshold3.ToString();
            LBL_Level1.Text = "< " + Threshold1.ToString() + " pixels";
            LBL_Level2.Text = Threshold1.ToString() + " - " + Threshold2.ToString() + " pixels";
            LBL_Level3.Text = Threshold2.ToString() + " - " + Threshold3.ToString() + " pixels";
            LBL_Level4.Text = "> " + Threshold3.ToString() + " pixels";
            TBX_DisplayWindowSize.Text = markDisplayWindowSize.Text;
            TBX_SearchRadius.Text = markSearchRadius.Text;
            TBX_MarkSize.Text = markSize.Text;
            BTN_CrosshairColor.BackColor = CrosshairColor;
            BTN_PredictionColor.BackColor = PredictionColor;
            BTN_MarkColor.BackColor = MarkColor;
            BTN_Threshold1.BackColor = Threshold1Color;
            BTN_Threshold2.BackColor = Threshold2Color;
            BTN_Threshold3.BackColor = Threshold3Color;
            CB_CVErrors.Checked = WantCVErrors;
            RB_DMS.Checked = WantDMS;
            cb_LinearFit.Checked = WantLinear;
        }

        /*Event Handlers*/
        private void ColorButtonClick(object sender, EventArgs e)
        {
            // The mark color gets the custom chooser, seeded with the current marker's bitmap,
            // only when there is at least one control mark. With none, it falls through to the
            // plain ColorDialog like the other swatches.
            if (sender == BTN_MarkColor && mainForm.ControlMarks.Count > 0)
            {
                Bitmap b = mainForm.ControlMarks[mainForm.CurrentMarkerNum].GetBitmap();
                markColorChooser.LoadValues(b, BTN_MarkColor.BackColor);
                if (markColorChooser.ShowDialog() == DialogResult.OK)
                {
                    BTN_MarkColor.BackColor = markColorChooser.MarkColor;
                }
            }
            else
            {
                // The dialog opens on the button's current color; cancel leaves it unchanged.
                CDG_SelectColor.Color = ((Button)sender).BackColor;
                DialogResult dr = CDG_SelectColor.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    ((Button)sender).BackColor = CDG_SelectColor.Color;
                }
            }
            // Runs whether or not a new color was accepted.
            UpdateParent();
        }
        /// <summary>
        /// Enables Save only when every checked field is non-empty, and applies the values in that
        /// case.
        /// </summary>
        private void BTN_Apply_Click(object sender, EventArgs e)
        {
            if (CheckTextFields())
            {
                BTN_Save.Enabled = true;
                UpdateParent();
            }
            else
            {
                BTN_Save.Enabled = false;
            }
        }
        /// <summary>
        /// Tests only for empty text in the display size, search radius and three threshold boxes.
        /// It does not parse them, and it shows a message box before returning false.
        /// </summary>
        private bool CheckTextFields()
        {
            if (TBX_DisplayWindowSize.Text != "" && TBX_SearchRadius.Text != "" &&
                TBX_Threshold1.Text != "" && TBX_Threshold2.Text != "" && TBX_Threshold3.Text != "")
            {
                return true;
            }
            else
            {
                MessageBox.Show("Preferences contain empty fields.");
                return false;
            }
        }
        /// <summary>
        /// GetElementsByTagName searches all descendants, so each value is found by tag name under
        /// the first PreferencesList element regardless of the Preferences wrapper or element
        /// order. A missing tag gives a null element, and bad numbers or color fields throw. Both
        /// land in the catch block.
        /// </summary>
        public void ReadPreferences()
        {
            String RGB;
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities named in
            // the file.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(preferencesXMLFile);
                XmlNodeList preferences = xmlDoc.GetElementsByTagName("PreferencesList");
                XmlElement e = (XmlElement)preferences[0];
                // The chained assignment sets the MapLength and its text box to the same string,
                // so the two stay in step.
                markDisplayWindowSize.Text = TBX_DisplayWindowSize.Text = e.GetElementsByTagName("MarkDisplayWindowSize")[0].InnerText;

                markSearchRadius.Text = TBX_SearchRadius.Text = e.GetElementsByTagName("MarkSearchRadius")[0].InnerText;

                markSize.Text = TBX_MarkSize.Text = e.GetElementsByTagName("MarkPatternSize")[0].InnerText;

                RGB = e.GetElementsByTagName("CrosshairColor")[0].InnerText;
                // Each color is stored as "R,G,B"; "215,181,216" becomes R 215, G 181, B 216 with
                // full alpha. A component above 255 makes FromArgb throw.
                CrosshairColor = Color.FromArgb(ParseRBGValues(RGB, 0), ParseRBGValues(RGB, 1), ParseRBGValues(RGB, 2));

                RGB = e.GetElementsByTagName("PredictionColor")[0].InnerText;
                PredictionColor = Color.FromArgb(ParseRBGValues(RGB, 0), ParseRBGValues(RGB, 1), ParseRBGValues(RGB, 2));

                RGB = e.GetElementsByTagName("MarkColor")[0].InnerText;
                MarkColor = Color.FromArgb(ParseRBGValues(RGB, 0), ParseRBGValues(RGB, 1), ParseRBGValues(RGB, 2));

                Threshold1 = Convert.ToInt32(e.GetElementsByTagName("ThresholdLevel1")[0].InnerText);
                Threshold2 = Convert.ToInt32(e.GetElementsByTagName("ThresholdLevel2")[0].InnerText);
                Threshold3 = Convert.ToInt32(e.GetElementsByTagName("ThresholdLevel3")[0].InnerText);

                RGB = e.GetElementsByTagName("ThresholdColor1")[0].InnerText;
                Threshold1Color = Color.FromArgb(ParseRBGValues(RGB, 0), ParseRBGValues(RGB, 1), ParseRBGValues(RGB, 2));

                RGB = e.GetElementsByTagName("ThresholdColor2")[0].InnerText;
                Threshold2Color = Color.FromArgb(ParseRBGValues(RGB, 0), ParseRBGValues(RGB, 1), ParseRBGValues(RGB, 2));

                RGB = e.GetElementsByTagName("ThresholdColor3")[0].InnerText;
                Threshold3Color = Color.FromArgb(ParseRBGValues(RGB, 0), ParseRBGValues(RGB, 1), ParseRBGValues(RGB, 2));

                RGB = e.GetElementsByTagName("ThresholdColor4")[0].InnerText;
                Threshold4Color = Color.FromArgb(ParseRBGValues(RGB, 0), ParseRBGValues(RGB, 1), ParseRBGValues(RGB, 2));

                WantCVErrors = Convert.ToBoolean(e.GetElementsByTagName("WantCVErrors")[0].InnerText);
                WantDMS = Convert.ToBoolean(e.GetElementsByTagName("WantDMS")[0].InnerText);
                WantLinear = Convert.ToBoolean(e.GetElementsByTagName("WantLinear")[0].InnerText);

            }
            catch (Exception)
            {
                // Values read before the failing element keep their file values, and
                // WritePreferences saves the current mix back to the same path.
                MessageBox.Show("Preference file does not exist or is not properly formed.  A new\nXML file will be created with default preference values.");
                WritePreferences();
            }
            // Runs after success or failure, so the labels and controls always reflect what was
            // loaded and the result is applied.
            UpdateForm();
            Misc.applyPreferences();
        }

        /// <summary>
        /// The element order written here differs from the read order, which is harmless because
        /// the reader looks elements up by name. Any exception is caught and reported in a message
        /// box, so callers are not told of failure.
        /// </summary>
        public void WritePreferences()
        {
            try
            {
                // A null encoding gives UTF-8. The document is built in memory, and an existing
                // file at this path is overwritten only once it is complete.
                MemoryStream buffer = new MemoryStream();
                XmlTextWriter textWriter = new XmlTextWriter(buffer, null);
                textWriter.Formatting = Formatting.Indented;
                // Opens the document  
                textWriter.WriteStartDocument();
                // Write first element  
                textWriter.WriteStartElement("PreferencesList");
                // ReadPreferences ignores this wrapper and looks under PreferencesList.
                textWriter.WriteStartElement("Preferences");

                textWriter.WriteStartElement("MarkDisplayWindowSize");
                // The size text is written as typed, unit suffix included, so it round-trips
                // through MapLength unchanged.
                textWriter.WriteString(Convert.ToString(markDisplayWindowSize.Text));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("MarkPatternSize");
                textWriter.WriteString(Convert.ToString(markSize.Text));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("MarkSearchRadius");
                textWriter.WriteString(Convert.ToString(markSearchRadius.Text));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("CrosshairColor");
                // Alpha is dropped; a color such as FromArgb(241, 238, 246) is written as
                // "241,238,246".
                textWriter.WriteString(Convert.ToString(CrosshairColor.R + "," + CrosshairColor.G + "," + CrosshairColor.B));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("PredictionColor");
                textWriter.WriteString(Convert.ToString(PredictionColor.R + "," + PredictionColor.G + "," + PredictionColor.B));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("MarkColor");
                textWriter.WriteString(Convert.ToString(MarkColor.R + "," + MarkColor.G + "," + MarkColor.B));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("ThresholdLevel1");
                textWriter.WriteString(Convert.ToString(Threshold1));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("ThresholdLevel2");
                textWriter.WriteString(Convert.ToString(Threshold2));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("ThresholdLevel3");
                textWriter.WriteString(Convert.ToString(Threshold3));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("ThresholdColor1");
                textWriter.WriteString(Convert.ToString(Threshold1Color.R + "," + Threshold1Color.G + "," + Threshold1Color.B));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("ThresholdColor2");
                textWriter.WriteString(Convert.ToString(Threshold2Color.R + "," + Threshold2Color.G + "," + Threshold2Color.B));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("ThresholdColor3");
                textWriter.WriteString(Convert.ToString(Threshold3Color.R + "," + Threshold3Color.G + "," + Threshold3Color.B));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("ThresholdColor4");
                textWriter.WriteString(Convert.ToString(Threshold4Color.R + "," + Threshold4Color.G + "," + Threshold4Color.B));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("WantCVErrors");
                // Convert.ToString of a bool gives "True" or "False", which Convert.ToBoolean
                // accepts on read.
                textWriter.WriteString(Convert.ToString(WantCVErrors));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("WantDMS");
                textWriter.WriteString(Convert.ToString(WantDMS));
                textWriter.WriteEndElement();

                textWriter.WriteStartElement("WantLinear");
                textWriter.WriteString(Convert.ToString(WantLinear));
                textWriter.WriteEndElement();

                textWriter.WriteEndElement();
                textWriter.WriteEndElement();

                // Ends the document
                // Close the XmlTextWriter
                textWriter.WriteEndDocument();
                // Flush pushes the writer's buffered output into the memory stream before its
                // bytes are copied out.
                textWriter.Flush();
                File.WriteAllBytes(preferencesXMLFile, buffer.ToArray());
                textWriter.Close();
                MessageBox.Show("Preferences saved to:\n" + preferencesXMLFile);
            }
            catch (Exception e)
            {
                MessageBox.Show("Could not write preferences file:\n" + preferencesXMLFile + "\n\nError:\n" + e.ToString());
            }
        }
        /// <summary>
        /// Splits on commas and converts the field at the given index, 0 for red through 2 for
        /// blue. A field list shorter than the index throws, which ReadPreferences catches.
        /// </summary>
        private int ParseRBGValues(string colorField, int colorIndex)
        {
            String[] vals = colorField.Split(',');
            return Convert.ToInt32(vals[colorIndex]);
        }

        /// <summary>
        /// Single exit point for live changes; every handler that should take effect at once routes
        /// through here.
        /// </summary>
        public void UpdateParent()
        {
            Misc.applyPreferences();
        }

        /// <summary>
        /// Applies and writes without the empty-field check that BTN_Save_Click performs.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateParent();
            WritePreferences();
        }

        private void openFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "XML Files|*.xml";
            openFileDialog1.Title = "Select an XML File";
            openFileDialog1.FileName = preferencesXMLFile;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                //load in custom xml file, which needs to at least match format of preferences.xml
                XmlDocument tempXMLDoc = new XmlDocument();
                // As in ReadPreferences, external resources are not resolved while checking the
                // chosen file.
                tempXMLDoc.XmlResolver = null;
                // A file that is not well-formed XML leaves the document empty.
                try { tempXMLDoc.Load(openFileDialog1.FileName); } catch (XmlException) { }
                // XmlNodeList's indexer returns null when no element matches, so this catches
                // files without the root tag, and empty documents.
                if (tempXMLDoc.GetElementsByTagName("PreferencesList")[0] == null)
                {
                    MessageBox.Show("Invalid preferences XML file.");
                }
                else
                {
                    // The path changes only after the root check passes; ReadPreferences then
                    // loads the file again and reports any missing inner element itself.
                    preferencesXMLFile = openFileDialog1.FileName;
                    this.Text = "Preferences File: " + Path.GetFileName(preferencesXMLFile);
                    ReadPreferences();
                }
            }
        }

        /// <summary>
        /// Cancelling leaves preferencesXMLFile and the title unchanged; only an accepted name is
        /// written.
        /// </summary>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            saveFileDialog1.DefaultExt = "xml";
            saveFileDialog1.Filter = "XML Files|*.xml";
            saveFileDialog1.FileName = preferencesXMLFile;

            saveFileDialog1.AddExtension = true;
            saveFileDialog1.RestoreDirectory = true;

            saveFileDialog1.Title = "Save preferences XML file";
            saveFileDialog1.InitialDirectory = "";
            // Determine whether the user selected a file from the saveFileDialog1.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                preferencesXMLFile = saveFileDialog1.FileName;
                this.Text = "Preferences File: " + Path.GetFileName(preferencesXMLFile);
                WritePreferences();
            }
            saveFileDialog1.Dispose();
            saveFileDialog1 = null;
        }
        /// <summary>
        /// Non-numeric text becomes defaultVal, and the value is then clamped to [minVal, maxVal].
        /// Text shorter than minVal is also replaced by minVal. For min "10" and max "500", "5"
        /// becomes "10" and "700" becomes "500".
        /// </summary>
        private void validateInputString(TextBox textBox, String minVal, String maxVal, String defaultVal)
        {
            if (!isNumeric(textBox.Text)) textBox.Text = defaultVal;
            if (textBox.Text.Length < minVal.Length)
                textBox.Text = minVal;
            else if (int.Parse(textBox.Text) < int.Parse(minVal))
                textBox.Text = minVal;
            else if (int.Parse(textBox.Text) > int.Parse(maxVal))
                textBox.Text = maxVal;
            UpdateParent();
        }
        /// <summary>
        /// Accepts any number double can parse with NumberStyles.Any and the current culture; the
        /// parsed value is discarded.
        /// </summary>
        private bool isNumeric(String checkString)
        {
            double test = 0;
            return double.TryParse(checkString, System.Globalization.NumberStyles.Any,
                            null, out test);
        }
        /// <summary>
        /// temp saves the old text and DPI so a rejected entry can be rolled back.
        /// </summary>
        private bool validateMapLength(MapLength mapLength, String testString)
        {
            /*Tests user input for numeric and unit of measure correctness, backing out changes if it isn't a valid input.*/
            MapLength temp = new MapLength(mapLength.Text);
            temp.DPI = mapLength.DPI;
            mapLength.Text = testString;  // Text is parsed for units here.
            // A result of zero or fewer pixels is treated as rejection; the text box keeps the bad
            // entry while the MapLength returns to its old text.
            if (mapLength.Pixels <= 0)
            {
                String msg = "Invalid size. Enter value in pixels, inches or mm.  Examples:";
                msg += "\n     100";
                msg += "\n    .1in";
                msg += "\n   10mm";
                MessageBox.Show(msg);
                mapLength.Text = temp.Text;
                return false;
            }
            else
            {
                UpdateParent();
                return true;
            }
        }
        private void TBX_DisplayWindowSize_KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        /// <summary>
        /// Refocusing on rejection keeps the cursor in the box until a size with a positive pixel
        /// value is entered; the other two size boxes behave the same.
        /// </summary>
        private void TBX_DisplayWindowSize_LostFocus(object sender, EventArgs e)
        {
            if (!validateMapLength(markDisplayWindowSize, TBX_DisplayWindowSize.Text))
                TBX_DisplayWindowSize.Focus();
        }
        private void TBX_SearchRadius_KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        private void TBX_SearchRadius_LostFocus(object sender, EventArgs e)
        {
            if (!validateMapLength(markSearchRadius, TBX_SearchRadius.Text))
                TBX_SearchRadius.Focus();
        }
        private void TBX_MarkSize_KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        private void TBX_MarkSize_LostFocus(object sender, EventArgs e)
        {
            if (!validateMapLength(markSize, TBX_MarkSize.Text))
                TBX_MarkSize.Focus();
        }
        /// <summary>
        /// KeyPress fires before the character is inserted, so every Text check here sees the
        /// previous contents. Control keys such as Backspace pass. Other non-digits are suppressed,
        /// except '.', which is allowed only when the text has no dot yet: splitting "2.5" on '.'
        /// gives two parts.
        /// </summary>
        private void TBX_Threshold1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar))
            {
                if (e.KeyChar.ToString() != ".")
                {
                    if (!System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), "\\d+"))
                        e.Handled = true;
                }
                else
                {
                    string[] paramArr = TBX_Threshold1.Text.Split('.');
                    if (paramArr.Length > 1)
                    {
                        e.Handled = true;
                    }
                }
                // "." and "" are skipped because Double.Parse would throw on them. Typing 7 into
                // "1" applies with the old "1", and the Leave handler later settles the final
                // value.
                if (TBX_Threshold1.Text != "." && TBX_Threshold1.Text.Length > 0 && Double.Parse(TBX_Threshold1.Text) > 0 )
                    UpdateParent();
            }
        }
        private void TBX_Threshold2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar))
            {
                if (e.KeyChar.ToString() != ".")
                {
                    if (!System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), "\\d+"))
                        e.Handled = true;
                }
                else
                {
                    string[] paramArr = TBX_Threshold2.Text.Split('.');
                    if (paramArr.Length > 1)
                    {
                        e.Handled = true;
                    }
                }
                if (TBX_Threshold2.Text != "." && TBX_Threshold2.Text.Length > 0 && Double.Parse(TBX_Threshold2.Text) > 0)
                    UpdateParent();            }
        }
        private void TBX_Threshold3_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar))
            {
                if (e.KeyChar.ToString() != ".")
                {
                    if (!System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), "\\d+"))
                        e.Handled = true;
                }
                else
                {
                    string[] paramArr = TBX_Threshold3.Text.Split('.');
                    if (paramArr.Length > 1)
                    {
                        e.Handled = true;
                    }
                }
                if (TBX_Threshold3.Text != "." && TBX_Threshold3.Text.Length > 0 && Double.Parse(TBX_Threshold3.Text) > 0)
                    UpdateParent();
            }
        }
        /// <summary>
        /// Writes the file only after the empty-field check passes and the values have been
        /// applied.
        /// </summary>
        private void BTN_Save_Click(object sender, EventArgs e)
        {
            if (CheckTextFields())
            {
                UpdateParent();
                WritePreferences();
            }
        }

        private void cb_LinearFit_CheckedChanged(object sender, EventArgs e)
        {
            UpdateParent();
        }

        private void CB_CVErrors_CheckedChanged(object sender, EventArgs e)
        {
            UpdateParent();
        }

        /// <summary>
        /// CheckedChanged on RB_DMS also fires when it is unchecked, so choosing decimal degrees
        /// applies the change too, even though RB_DD has no handler.
        /// </summary>
        private void RB_DMS_CheckedChanged(object sender, EventArgs e)
        {
            if (RB_DMS.Checked && mainForm.MapInfo.RoundLonLatMinutes == 0)
            { 
            }
            UpdateParent();
        }
        
        /// <summary>
        /// On bad text, Threshold1 falls back to one below Threshold2. The two Max steps then
        /// restore the order Threshold1 &lt; Threshold2 &lt; Threshold3. With 2, 5, 10, entering 12
        /// gives Threshold2 = max(13, 5) = 13 and Threshold3 = max(14, 10) = 14. The grid is then
        /// re-shaded.
        /// </summary>
        private void TBX_Threshold1_Leave(object sender, EventArgs e)
        {
            try
            {
                Threshold1 = Convert.ToInt32(TBX_Threshold1.Text);
            }
            catch (Exception)
            {
                Threshold1 = Threshold2 - 1;
            }
            Threshold2 = Math.Max(Threshold1 + 1, Threshold2);
            Threshold3 = Math.Max(Threshold2 + 1, Threshold3);
            // The setters have just rewritten the boxes as integers, so the labels built from them
            // show the normalised values.
            LBL_Level1.Text = "< " + TBX_Threshold1.Text + " pixels";
            LBL_Level2.Text = TBX_Threshold1.Text + " - " + TBX_Threshold2.Text + " pixels";
            LBL_Level3.Text = TBX_Threshold2.Text + " - " + TBX_Threshold3.Text + " pixels";
            LBL_Level4.Text = "> " + TBX_Threshold3.Text + " pixels";
            mainForm.dgv.shadeErrorCells();
        }

        /// <summary>
        /// Pushes both neighbours apart from the new middle value. With 2, 5, 10, entering 1 gives
        /// Threshold1 = min(0, 2) = 0 while Threshold3 stays at max(2, 10) = 10. Bad text falls
        /// back to one above Threshold1.
        /// </summary>
        private void TBX_Threshold2_Leave(object sender, EventArgs e)
        {
            try
            {
                Threshold2 = Convert.ToInt32(TBX_Threshold2.Text);
            }
            catch (Exception)
            {
                Threshold2 = Threshold1 + 1;
            }
            Threshold1 = Math.Min(Threshold2 - 1, Threshold1);
            Threshold3 = Math.Max(Threshold2 + 1, Threshold3);
            LBL_Level1.Text = "< " + TBX_Threshold1.Text + " pixels";
            LBL_Level2.Text = TBX_Threshold1.Text + " - " + TBX_Threshold2.Text + " pixels";
            LBL_Level3.Text = TBX_Threshold2.Text + " - " + TBX_Threshold3.Text + " pixels";
            LBL_Level4.Text = "> " + TBX_Threshold3.Text + " pixels";
            mainForm.dgv.shadeErrorCells();
        }

        /// <summary>
        /// Cascades downward: Threshold2 is capped below the new Threshold3, then Threshold1 below
        /// Threshold2. With 2, 5, 10, entering 1 gives Threshold2 = 0 and Threshold1 = -1. Bad text
        /// falls back to one above Threshold2.
        /// </summary>
        private void TBX_Threshold3_Leave(object sender, EventArgs e)
        {
            try
            {
                Threshold3 = Convert.ToInt32(TBX_Threshold3.Text);
            }
            catch (Exception)
            {
                Threshold3 = Threshold2 + 1;
            }
            Threshold2 = Math.Min(Threshold3 - 1, Threshold2);
            Threshold1 = Math.Min(Threshold2 - 1, Threshold1);
            LBL_Level1.Text = "< " + TBX_Threshold1.Text + " pixels";
            LBL_Level2.Text = TBX_Threshold1.Text + " - " + TBX_Threshold2.Text + " pixels";
            LBL_Level3.Text = TBX_Threshold2.Text + " - " + TBX_Threshold3.Text + " pixels";
            LBL_Level4.Text = "> " + TBX_Threshold3.Text + " pixels";
            mainForm.dgv.shadeErrorCells();
        }
    }
}
