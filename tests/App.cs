using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ZalsaTec;

namespace MapGeoref.Tests
{
    /// <summary>Starts the main window as Program does, and makes scans to work on.</summary>
    static class App
    {
        public static readonly string Dir = Path.GetDirectoryName(typeof(App).Assembly.Location);

        public static MainForm Start()
        {
            string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NotAquad");
            Directory.CreateDirectory(prefs);
            File.Copy(Path.Combine(Dir, "Preferences.xml"), Path.Combine(prefs, "Preferences.xml"), true);
            Misc.activeRegion = new Rectangle();
            Misc.imageFile = new ImageFile();
            MainForm form = new MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// A 600 x 600 white scan with black plus marks at (100 + 200 i, 100 + 200 j), i and j
        /// from 0 to 2: a 2 by 2 degree graticule whose crossing (i, j) is lon -120 + i,
        /// lat 40 - j; and a top left corner mark at (200, 450).
        /// </summary>
        public static string Scan(string name)
        {
            string file = Path.Combine(Path.GetTempPath(), name + ".png");
            using (Bitmap b = new Bitmap(600, 600, PixelFormat.Format24bppRgb))
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.White);
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                    {
                        int u = 100 + 200 * i, v = 100 + 200 * j;
                        g.FillRectangle(Brushes.Black, u - 25, v, 51, 1);
                        g.FillRectangle(Brushes.Black, u, v - 25, 1, 51);
                    }
                g.FillRectangle(Brushes.Black, 200, 450, 26, 1);     // a top left corner at (200, 450)
                g.FillRectangle(Brushes.Black, 200, 450, 1, 26);
                b.Save(file, ImageFormat.Png);
            }
            return file;
        }

        public static Point Crossing(int i, int j) { return new Point(100 + 200 * i, 100 + 200 * j); }

        /// <summary>Opens a scan with the nav image at 100%, as OpenImageForm's OK leaves it.</summary>
        public static void Open(MainForm form, string scan, double dpi = 0)
        {
            ImageFile file = new ImageFile();
            file.LoadImages(scan, scan);
            if (dpi > 0) file.DPI = dpi;
            Misc.imageFile = file;
            form.ShowScan();
        }

        /// <summary>Applies an EPSG code in the Map Information tab, as a user does.</summary>
        public static string UseEpsg(MainForm form, string code)
        {
            Find<TabControl>(form, "Tabs").SelectedIndex = 1;
            Application.DoEvents();
            Find<TextBox>(form.MapInfo.MapInfoHolder, "TB_Epsg").Text = code;
            string said = Dismissing(() => Find<Button>(form.MapInfo.MapInfoHolder, "BTN_ApplyEpsg").PerformClick());
            Find<TabControl>(form, "Tabs").SelectedIndex = 0;
            Application.DoEvents();
            return said;
        }

        /// <summary>The map view's mouse event at scan pixel uv.</summary>
        public static MouseEventArgs OnMap(MainForm form, Point uv)
        {
            Point p = (Point)typeof(NavigationPanel).GetMethod("mapToScreen", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form.NavPanel, new object[] { uv });
            return new MouseEventArgs(MouseButtons.Left, 1, p.X - form.NavPanel.Width, p.Y - form.NavPanel.Height, 0);
        }

        /// <summary>Add-mark mode, then a click on the map view over scan pixel uv.</summary>
        public static void ClickMark(MainForm form, Point uv)
        {
            form.NavPanel.addControlPointButtonPressed();
            Raise(form.NavPanel.mouseTrackPanel, "OnMouseDown", OnMap(form, uv));
        }

        /// <summary>Types text into a grid cell and leaves it.</summary>
        public static void Type(MainForm form, int row, string column, string text)
        {
            form.dgv.Rows[row].Cells[column].Value = text;
            Raise(form.dgv, "OnCellLeave", new DataGridViewCellEventArgs(form.dgv.Columns[column].Index, row));
        }

        /// <summary>Four marks on the corner crossings of the scan's graticule, with their lon/lat.</summary>
        public static void CornerMarks(MainForm form)
        {
            int row = 0;
            foreach (Point ij in new[] { new Point(0, 0), new Point(2, 0), new Point(0, 2), new Point(2, 2) })
            {
                ClickMark(form, Crossing(ij.X, ij.Y));
                Type(form, row, "Longitude", (-120 + ij.X).ToString());
                Type(form, row++, "Latitude", (40 - ij.Y).ToString());
            }
        }

        /// <summary>A started window on scan, in EPSG 4326, with the four corner marks and one at crossing (1, 1).</summary>
        public static MainForm FiveMarks(string scan)
        {
            MainForm form = Start();
            Open(form, scan);
            UseEpsg(form, "4326");
            CornerMarks(form);
            ClickMark(form, Crossing(1, 1));
            return form;
        }

        public static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }

        /// <summary>Reads a private field that type declares.</summary>
        public static T Get<T>(object o, Type type, string field)
        {
            return (T)type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        /// <summary>Runs action, answering each modal dialog it opens; returns the dialogs' texts.</summary>
        public static string Dismissing(Action action, DialogResult answer = DialogResult.OK)
        {
            string texts = "";
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f.Modal)
                    {
                        foreach (FieldInfo fi in f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                            if (fi.FieldType == typeof(string)) texts += fi.GetValue(f) + "\n";
                        f.DialogResult = answer;
                        f.Close();
                        break;
                    }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); }
            return texts;
        }
    }
}
