using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using OSGeo.GDAL;

namespace ZalsaTec {
    static class GDALtools {
        public static string Dir;           // Location of gdal tools
        public static string GDAL_Translate;
        public static string GDAL_Warp;

        /// <summary>
        /// Searching runs on first use of the class, and the process exits if no GDAL is found.
        /// </summary>
        static GDALtools() {
            if(Dir == null) 
                FindGDALtools();
        }
        // Environment setup is done once, so gets/sets are less than efficient if steady-state.
        public static bool SetEnvironment() {
            if (Dir == null) return false;

            // Tools need to be able to find themselves (e.g. gdalwarp.exe needs to find gdal080.dll)
            string pathVar = System.Environment.GetEnvironmentVariable("PATH");
            string gdalDataDir = GDALtools.Dir + "\\gdal-data";

            // Put our gdal tools at the head of the path, so correct dlls are found
            pathVar = GDALtools.Dir + ";" + pathVar;

            System.Environment.SetEnvironmentVariable("PATH", pathVar, EnvironmentVariableTarget.Process);

            Gdal.SetConfigOption("GDAL_DATA", gdalDataDir);
            System.Environment.SetEnvironmentVariable("GDAL_DATA", gdalDataDir, EnvironmentVariableTarget.Process);
            return true;
        }

        // Set gdal tool directory to point to the first occurrence of a directory whose name contains "gdal".
        // (We assume that's the one we want, given a root (e.g. "C:\\").
        // If none exist, look in a sub dir
        public static bool FindGDALtools() {
            bool found = false;
            // Drives C through Z are tried in order, and the first drive that yields a match wins.
            for (int drive=Convert.ToInt16('C'); drive<=Convert.ToInt16('Z') && !found; drive++) {
                string oneroot = Convert.ToChar(drive) + ":";
                if(CheckDriveForGDAL(oneroot)) {
                    found = true;
                    break;
                }
            }
            if(!found) {
                string msg = "Can't find GDAL parent (see www.gdal.org).";
                MessageBox.Show(msg, "GDAL is Required");
                Dir = "";
                Environment.Exit(-1);
                return false;
            } else return true;
        }
        // Two code segments rolled into one routine
        private static bool CheckDriveForGDAL(string Drive) {
            string[] dirList;
            string testDir;
            // Search order per drive: a gdal folder beside the executable, then Program Files
            // (x86), Program Files, then osgeo4w. The first directory found returns. Because the
            // first candidate does not depend on the drive, it is checked again for every drive.
            for (int i = 0; i < 4; i++) {
                if (i == 0) testDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\gdal";
                else if (i == 1)
                    testDir = Drive + @"\Program Files (x86)";
                else if (i == 2)
                    testDir = Drive + @"\Program Files";
                else // OSGEO4w  release version within root directory
                    testDir = Drive + @"\osgeo4w";

                if (Directory.Exists(testDir)) {
                    // Alas. OSGEO4W has a different file structure: bin directory is one level down
                    if (testDir.ToLower().Contains("osgeo4w")) {
                        Dir = testDir + "\\bin";
                        if (File.Exists(Dir + "\\gdal_translate.exe")) GDAL_Translate = Dir + "\\gdal_translate.exe";
                        else if (File.Exists(Dir + "\\bin\\gdal_translate.exe")) GDAL_Translate = Dir + "\\bin\\gdal_translate.exe";
                        if (File.Exists(Dir + "\\gdalwarp.exe")) GDAL_Warp = Dir + "\\gdalwarp.exe";
                        else if (File.Exists(Dir + "\\bin\\gdalwarp.exe")) GDAL_Warp = Dir + "\\bin\\gdalwarp.exe";
                        return true;
                    }
                    // Check if parent is GDAL 
                    if (testDir.ToLower().Contains("gdal")) {
                        Dir = testDir;
                        if (File.Exists(Dir + "\\gdal_translate.exe")) GDAL_Translate = Dir + "\\gdal_translate.exe";
                        else if (File.Exists(Dir + "\\bin\\gdal_translate.exe")) GDAL_Translate = Dir + "\\bin\\gdal_translate.exe";
                        if (File.Exists(Dir + "\\gdalwarp.exe")) GDAL_Warp = Dir + "\\gdalwarp.exe";
                        else if (File.Exists(Dir + "\\bin\\gdalwarp.exe")) GDAL_Warp = Dir + "\\bin\\gdalwarp.exe";
                        return true;
                    }

                    // Check subdirs to see if any are GDAL
                    dirList = Directory.GetDirectories(testDir);
                    foreach (string dir in dirList) {
                        string upper = dir.ToUpper();
                        if (upper.Contains("GDAL")) {
                            Dir = dir;
                            if (File.Exists(Dir + "\\gdal_translate.exe")) GDAL_Translate = Dir + "\\gdal_translate.exe";
                            else if (File.Exists(Dir + "\\bin\\gdal_translate.exe")) GDAL_Translate = Dir + "\\bin\\gdal_translate.exe";
                            if (File.Exists(Dir + "\\gdalwarp.exe")) GDAL_Warp = Dir + "\\gdalwarp.exe";
                            else if (File.Exists(Dir + "\\bin\\gdalwarp.exe")) GDAL_Warp = Dir + "\\bin\\gdalwarp.exe";
                            // A folder that holds neither tool is passed over.
                            if (GDAL_Translate != null || GDAL_Warp != null) return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
