using System;
using System.Windows.Forms;

namespace ZalsaTec
{
    /// <summary>
    /// Application entry point
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window exists; false makes controls draw text with GDI.
            Application.SetCompatibleTextRenderingDefault(false);
            // Returns only after the main window closes.
            Application.Run(new MainForm());
        }
    }
}
