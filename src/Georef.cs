/*
 * A Windows Forms dialog that turns a scanned map, its marked control points and a fitted
 * polynomial into GeoTIFF outputs by writing cmd batch files of GDAL command-line tools and
 * running them. The constructor copies the scan bounds, projection, fit and marks into fields, and
 * the OK handler calls MakeOutputFiles. That method clears old outputs, then builds one batch:
 * gdal_translate embeds the GCPs, optional gdaladdo adds overviews, and gdalwarp projects the
 * result. When the rotated output is ticked, RotateAndExtract warps the projected file back to the
 * scan's orientation and writes a new geotransform through AttachGeorefInfo. GetRasterInfo and
 * MakeAux read georeferencing through GDAL and write an aux.xml file.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System.Globalization;

using OSGeo.OSR;
using OSGeo.GDAL;
using System.Reflection;

namespace ZalsaTec
{
    /// <summary>
    /// Most state arrives through the constructor, and the work runs from the OK button.
    /// colorInterp is set in MakeOutputFiles, and RotateAndExtract reads it later.
    /// </summary>
    public class Georef : Form
    {
        // NAD83UTM11projected
        // translated by (-2338701, 301075)
        // rotated by 5 degrees (CCW) to match Rotated's scan orientation.
        public Pointd knownP1XY = new Pointd(-2338701, 1097586);
        public Pointd knownP2XY = new Pointd(-301075, 3562886);
        public Pointd knownP3XY = new Pointd(1280486, 2262909);
        public Pointd knownP4XY = new Pointd(-754473, -212616);

        public Pointd knownP1UV = new Pointd(0,        3643);
        public Pointd knownP2UV = new Pointd(3011,     0   );
        public Pointd knownP3UV = new Pointd(5348,     1921);
        public Pointd knownP4UV = new Pointd(2341,     5579); 


        // From results of the scan of the same map
        //  with areas outside the map removed.
        // Marked points:
        //   wg1  2022.09000   ( 1496.08, 2313.96)  
        //   wg2  3734.11000   ( 6223.02, 2325.26)  
        //   wg3  4025.85000   ( 6223.13, 5350.84)  
        //   wg4  2019.96000   ( 1486.93, 5352.08)  

        public Pointd knownRotatedP1UVnoTrim = new Pointd(1496, 2314);
        public Pointd knownRotatedP2UVnoTrim = new Pointd(6223, 2325);
        public Pointd knownRotatedP3UVnoTrim = new Pointd(6223, 5351);
        public Pointd knownRotatedP4UVnoTrim = new Pointd(1487, 5352);

        /// <summary>
        /// When true, both generated batch files also run gdalinfo on their outputs.
        /// </summary>
        private bool sysavelTesting = false;
        /// <summary>
        /// Set only by the Cancel button.
        /// </summary>
        public bool canceled;
        /// <summary>
        /// The constructor and the folder dialog handler keep this ending in a backslash, so file
        /// names can be appended directly.
        /// </summary>
        public String outputFolder;
        /// <summary>
        /// Either " near " or " bilinear ". The spaces around the word let it be concatenated
        /// straight into gdalwarp command lines.
        /// </summary>
        public String colorInterp;
        /// <summary>
        /// Pixel bounds of the mapped area within the scan. They feed the -srcwin window and the
        /// corners projected in RotateAndExtract.
        /// </summary>
        public int umin, umax, vmin, vmax;
        /// <summary>
        /// Radians. The constructor's label shows it as degrees via angle*180/PI.
        /// </summary>
        public double angle;
        public MapProjection proj;
        public ImageFile iFile;
        public LSFitImageToMap lsFit;
        public List<MarkBox> marks;

        /// <summary>
        /// Chooses whether -a_srs gets WKT or a PROJ.4 string.
        /// </summary>
        public bool useWKT;

        /// <summary>
        /// Colour planes in row-major order. Bilinear indexes them as row*Cols+col.
        /// </summary>
        byte[] inR;
        byte[] inG;
        byte[] inB;

        // form

        public Georef
        (   String OutputFolder,
        	MapProjection Proj,
        	ImageFile Ifile,
        	LSFitImageToMap Lsfit,
            List<MarkBox> Marks,
            int Umin, int Umax, int Vmin, int Vmax,
            bool UseWKT)
        {
            // Controls are built before the size check, so the form exists even when the early
            // return leaves the fields at their defaults.
            InitializeComponent();
            // A zero-width or zero-height area returns here. outputFolder stays null and no label
            // or angle is set.
            if (Umin == Umax || Vmin == Vmax)
                return;
            canceled = false;
            outputFolder = OutputFolder;
            umax = Umax;
            vmax = Vmax;
            umin = Umin;
            vmin = Vmin;
            proj = Proj;
            iFile = Ifile;
            lsFit = Lsfit;
            marks = Marks;

            useWKT = UseWKT;
            if (!outputFolder.EndsWith("\\"))
                outputFolder += "\\";

              // Read from the shared Misc.imageFile rather than the Ifile argument.
              angle = -Misc.imageFile.ScanAngle;
              
            // Example: angle 0.17872 rad gives 0.17872*180/PI = 10.24, shown as "10.24 degrees".
            cb_Rotated.Text = String.Format("Projected and rotated {0:f2} degrees to match scan orientation",Math.Round(angle * 180 / Math.PI,2));
            // cb_Rotated autosizes, so the group box is widened to its new right edge plus a
            // margin.
            gb_OutFileTypes.Width = cb_Rotated.Right + 25;

            lbl_OutputFolder.Text = outputFolder;
            // The label autosizes to the folder path, so the button is moved to sit just past it.
            btn_changeOutputFolder.Left = lbl_OutputFolder.Right + 25;
            btn_OK.Enabled = true;

            // Palette images hold colour-table indices, and blending two indices does not give a
            // colour between them, so only nearest-pixel sampling is allowed.
            if (Ifile.IsPaletteFile) {
                rb_bilinear.Enabled = false;
                rb_nearest.Checked = true;
            } else {
                rb_bilinear.Enabled = true;
            }
            btn_OK.Select();
            btn_OK.Focus();
        }
        // end of form
        public static bool AttachGeorefInfo(String Filename, double[] GT, String WKT) {
        	// Filename is full image path and file name,
        	//	where Filename has already been cleaned, so file is presumed to exist.
        	// GT contains the GeoTransform (origin_x, pixel_x, Rot_1, origin_y, rot_2, pixel_y) used by GDAL
        	// WKT is the projection definition in well-known text used by GDAL
        	
            Dataset inDS;
            String directory, basename;
            CPLErr err;
            
            // The trailing backslash lets the world-file path be built by plain concatenation
            // below.
            directory = Path.GetDirectoryName(Filename)+"\\";
            basename = Path.GetFileNameWithoutExtension(Filename);
            
            try {
                // Opened for update so the geotransform and projection can be written in place. If
                // the open throws, a message is shown and false is returned.
                inDS = Gdal.Open(Filename, Access.GA_Update);
            } catch {
                MessageBox.Show("Couldn't recognize image type of\r\n"+Filename);
                return false;
            }
            
            // Delete any GDAL files that might cause trouble.
            if (File.Exists(directory+basename+".tfw"))
                File.Delete(directory+basename+".tfw");
            // Like the .tfw above, a .aux.xml sidecar can carry its own georeferencing. Both are
            // removed so only the values written here describe the file.
            if (File.Exists(Filename+".aux.xml"))
                File.Delete(Filename+".aux.xml");
                
            double[] calculatedGT;
            // Fewer than six entries, or null, gives a plain pixel grid with Y flipped. Origin (0,
            // rows), pixel size 1 and -1. With 1000 rows, row 0 maps to y = 1000 and row 999 to y
            // = 1.
            if (GT != null && Enumerable.Count(GT) > 5)
                calculatedGT = GT;
            else {
                calculatedGT = new double[6];
                calculatedGT[0] =  0;
                calculatedGT[1] =  1;
                calculatedGT[2] =  0;
                calculatedGT[3] =  inDS.RasterYSize;
                calculatedGT[4] =  0;
                calculatedGT[5] = -1;
            }
            // err is reassigned by SetProjection when a WKT is given, so the return value reflects
            // the last call made.
            err = inDS.SetGeoTransform(calculatedGT);
            
            if (WKT != null && WKT.Length>1)
                err = inDS.SetProjection(WKT);
            
            // Disposing closes the GDAL dataset, which is when pending changes are written to the
            // file.
            inDS.Dispose();
            if (err == CPLErr.CE_None)
                return true;
            else
                return false;
        }
        /// <summary>
        /// If the file is missing or cannot be opened, a message is shown and a RasterInfo is
        /// returned with only a zero-filled six-element gt set. Otherwise the projection, size,
        /// corners, origin latitude/longitude and default-domain metadata are filled in.
        /// </summary>
        public static RasterInfo GetRasterInfo(String Filename) {
        	// Saves data in a struct of type RasterInfo, most of which is specific to GDAL,
        	// to enable a geotiff file to be reconstructed.
        	// Not that this gets info only from GDAL, so it won't work if georef info is 
        	// entirely in some other way, given that GDAL is the central organization
        	// chosen for the rest of the software.
        	//	(e.g. avoid ENVI files that define georef info in an unexpected
        	// way that's unknown to GDAL.)
            int             rows, cols;
            double[]        gt;
            SpatialReference    sr, grsr;
            Dataset         ds;
            RasterInfo 		returnValues = new RasterInfo();
            // Preallocated because GetGeoTransform fills a caller-supplied array. It also means
            // the early returns still carry six entries.
            returnValues.gt = new double[6];
            
            sr = null;
            if (!File.Exists(Filename)) {
                MessageBox.Show("Tried to open nonexistent image file:\r\n"+Filename);
                return returnValues;
            }
            try {
                ds = Gdal.Open(Filename, Access.GA_ReadOnly);
            } catch {
                MessageBox.Show("Couldn't recognize image type of\r\n"+Filename);
                return returnValues;
            }
            returnValues.desc = ds.GetDescription();
            returnValues.projwkt = ds.GetProjectionRef();
            
            // An empty projection string skips all spatial-reference parsing, and sr stays null.
            if (returnValues.projwkt != "") {
            	// Copy projection info and parse for central latitude and central longitude
                sr = new SpatialReference(returnValues.projwkt);
                Misc.ExportToProj4(sr, out returnValues.proj4);
                
                // IsProjected returns an int; any positive value means a projected system.
                returnValues.isProjected = sr.IsProjected() > 0;
                
                // grsr starts empty and receives only the geographic part of sr, which is exported
                // as geogCSwkt.
                grsr = new SpatialReference("");
                grsr.CopyGeogCSFrom(sr);
                grsr.ExportToWkt(out returnValues.geogCSwkt);

                // -999 marks "not found". The checks after the corner computation replace it.
                returnValues.lat0 = -999;
                returnValues.lon0 = -999;
                // Example: "+proj=tmerc +lat_0=0 +lon_0=-117 +k=0.9996" splits into pieces such as
                // "lon_0=-117 ", and the text after '=' parses as -117. The trailing space is
                // accepted and the invariant culture expects '.' decimals. A string such as
                // "+proj=utm +zone=11" has neither key, so both stay -999.
                String[] proj4Pieces = returnValues.proj4.Split('+');
                for (int i = 0; i < proj4Pieces.Length; i++) {
                    String piece = proj4Pieces[i];
                    if (piece.Contains("lon_0")) {
                        int indexOfEquals = piece.IndexOf("=");
                        returnValues.lon0 = Convert.ToDouble(piece.Substring(indexOfEquals+1), CultureInfo.InvariantCulture);
                    } else if (piece.Contains("lat_0")) {
                        int indexOfEquals = piece.IndexOf("=");
                        returnValues.lat0 = Convert.ToDouble(piece.Substring(indexOfEquals+1), CultureInfo.InvariantCulture);
                    }
                }
            }
            // Copy raster info:  cols, rows, geotransform...
            returnValues.cols = ds.RasterXSize;
            returnValues.rows = ds.RasterYSize;
            ds.GetGeoTransform(returnValues.gt);
            
            // assign remaining values to struct
            rows = returnValues.rows;
            cols = returnValues.cols;
            gt = returnValues.gt;
            // Corners come from the affine form X = gt0 + col*gt1 + row*gt2, Y = gt3 + col*gt4 +
            // row*gt5. Example: gt {500000,30,0,4000000,0,-30} with 100 cols and 200 rows gives LR
            // = (503000, 3994000).
            returnValues.UL = new Pointd(gt[0]+0*gt[1]+0   *gt[2],gt[3]+0*gt[4]+0   *gt[5]);
            returnValues.LL = new Pointd(gt[0]+0*gt[1]+rows*gt[2],gt[3]+0*gt[4]+rows*gt[5]);
            returnValues.UR = new Pointd(gt[0]+cols*gt[1]+0   *gt[2],gt[3]+cols*gt[4]+0   *gt[5]);
            returnValues.LR = new Pointd(gt[0]+cols*gt[1]+rows*gt[2],gt[3]+cols*gt[4]+rows*gt[5]);
            // For a geographic system the missing lon_0 becomes the mean of the UL and LR x
            // values; for example -120 and -116 give -118. In every other case it becomes 0.
            if (returnValues.lon0 < -360) {
                if (sr != null && sr.IsGeographic() > 0)
                    returnValues.lon0 = (returnValues.UL.X + returnValues.LR.X) / 2;
                else
                    returnValues.lon0 = 0;
            }
            if (returnValues.lat0 < -360) {
                returnValues.lat0 = 0;
            }
            // The empty string selects GDAL's default metadata domain.
            returnValues.metadata = ds.GetMetadata("");

            returnValues.filename = Filename;

            ds.Dispose();
            return returnValues;
        }
        /// <summary>
        /// Snaps Value to Target when the two agree within a relative 1e-10. Example: Target 2 and
        /// Value 2.0000000001 differ by 5e-11 relatively, so Value becomes 2. For Target 0 an
        /// absolute 1e-10 test applies. If that fails, the else branch divides by zero, the result
        /// is Infinity, and Value is left unchanged.
        /// </summary>
        private void MapToTarget(ref double Value, double Target) {
            if (Target == 0 && Math.Abs(Value-Target) < 1E-10)
                Value = Target;
            else if (Math.Abs(Value-Target)/Math.Abs(Target) < 1E-10)
                Value = Target;
        }
        /// <summary>
        /// Returns Cancel when the user declines to overwrite. It returns Yes when the batch exit
        /// code is 0 and any rotated output was produced, and No otherwise.
        /// </summary>
        private DialogResult MakeOutputFiles() {
            // outputFolder     is of the form "c:\\user\\simple\\"

            if (rb_nearest.Checked)
                colorInterp = " near ";
            else
                colorInterp = " bilinear ";

            int                     rows, cols;
            bool                    ok, ok1;
            int                     newUmin, newUmax, newVmin, newVmax;
            string                  outString, warpParams;
            
            string GCPfile, Projectedfile, Rotatedfile, workingFolder;
            // Outputs that are not ticked are still written to the temp folder, because later
            // steps need them as inputs. They are deleted at the end.
            String directory = Path.GetTempPath();
            String basename = Path.GetFileNameWithoutExtension(iFile.ScanFileName);
            if (cb_GCP.Checked)
                GCPfile = outputFolder+basename+"_GCP.tif";
            else
                GCPfile = directory+basename+"_GCP.tif";
            if (cb_Projected.Checked)
                Projectedfile = outputFolder+basename+"_Projected.tif";
            else
                Projectedfile = directory+basename+"_Projected.tif";
            if (cb_Rotated.Checked)
                Rotatedfile = outputFolder+basename+"_Rotated.tif";
            else
                Rotatedfile = directory+basename+"_Rotated.tif";
                
            workingFolder = Path.GetTempPath();
            // One fixed batch name in the temp folder; any earlier copy is removed before it is
            // rewritten.
            String BatchFileName = workingFolder + "batch1.bat";
            if (File.Exists(BatchFileName))
                File.Delete(BatchFileName);

            // CleanOutputFolder may ask before overwriting, and it deletes all three target paths
            // before any tool runs.
            if (CleanOutputFolder(outputFolder,GCPfile,Projectedfile, Rotatedfile)
                       == DialogResult.Cancel)
                return DialogResult.Cancel;
            // Every output starts from the GCP file, so any ticked box runs this step.
            if ((cb_GCP.Checked || cb_Projected.Checked) || cb_Rotated.Checked) {
                // Make the GCPed file, if requested

                String proj4;
                // -a_srs accepts WKT or a PROJ.4 string. Quote doubles the inner quotes of WKT,
                // projected or geographic.
                if(useWKT)
                    proj.SRS.ExportToWkt(out proj4);
                else
                    Misc.ExportToProj4(proj.SRS, out proj4);
                
                // Quote doubles the inner quotes of WKT so cmd passes the definition as one
                // argument.
                outString = "gdal_translate -of gtiff -a_srs " + Quote(proj4);

                rows = iFile.ScanHeight;
                cols = iFile.ScanWidth;

                // extract subarea within their original-file values of umin,umax,vmin,vmax
                newUmin = Math.Max(umin, 0);
                // -srcwin takes an offset and a size, so the "max" values are really width and
                // height: umax-umin+1, capped at the full scan size. Example: umin 100, umax 4099
                // and 5000 columns give offset 100 and width 4000.
                newUmax = Math.Min(cols, umax-umin+1);
                newVmin = Math.Max(vmin, 0);
                newVmax = Math.Min(rows, vmax-vmin+1);
                outString = outString + string.Format(" -srcwin {0} {1} {2} {3} ", newUmin, newVmin, newUmax, newVmax);

                warpParams = "";
                // Add the gcps parameters, transforming map uv values to the extracted subarea.
                foreach (MarkBox box in marks) {
                    // Mark pixels are shifted into the extracted window. Example: u = 1500 with
                    // newUmin 100 becomes GCP pixel 1400. The invariant culture keeps '.' as the
                    // decimal separator in map coordinates.
                    warpParams += string.Format(CultureInfo.InvariantCulture, " -GCP {0} {1} {2:f3} {3:f3}", box.MarkUV.X-newUmin, box.MarkUV.Y-newVmin, box.MarkXY.X, box.MarkXY.Y);
                }
                outString += warpParams;
                // Compression control is done here:
                if (rb_Deflate.Checked) {
                    // PREDICTOR=2 stores horizontal differences before deflating.
                    outString += " -co COMPRESS=DEFLATE -co PREDICTOR=2 ";
                }
                if (rb_Jpeg.Checked) {
                    outString += " -co COMPRESS=JPEG -co QUALITY=75 ";
                }
                // Tiling is always requested for the GCP file.
                outString += " -co TILED=YES ";
                if (cb_Overviews.Checked) {
                	outString += " -co TILED=YES ";
                }
                // Quote pads each path with spaces, so arguments can be joined with + without
                // extra separators.
                outString = outString + Quote(iFile.ScanFileName) + Quote(GCPfile);

                btn_cancel.Enabled = true;
                // Example: with " bilinear " and fit order 2 this gives "gdalwarp -r bilinear
                // -multi -wm 500 -order 2 ". -order sets the polynomial order the warp fits to the
                // GCPs.
                string projectParams = "gdalwarp -r" + colorInterp + "-multi -wm 500 -order " + lsFit.Order + " ";
                projectParams = projectParams + Quote(GCPfile) + Quote(Projectedfile);

                StreamWriter b1 = new StreamWriter(BatchFileName);

                // "call" runs gdalshell.bat and then returns to this batch, so the later GDAL
                // commands run in whatever environment it sets up.
                string gdalshell = "call " + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\gdal\\gdalshell.bat ";
                
                // gdal_translate gcps to create and georeference GCPfile
                b1.WriteLine(gdalshell);
                b1.WriteLine("ECHO. ");
                b1.WriteLine("ECHO Adding GCPs to image...");
                b1.WriteLine(outString);
                b1.WriteLine("ECHO Output file: " + Path.GetFileName(GCPfile));
                if (cb_Overviews.Checked) {
                	// Add overviews to the GCP file if that was requested
                	b1.WriteLine("ECHO Adding overviews (pyramids) to image...");
                	// Averaged overview levels 2 through 64 are added to the GCP file. The
                	// --config options apply only to this gdaladdo run.
                	String overviewString = "gdaladdo -r average --config USE_RRD NO --config TILED YES " + Quote(GCPfile) + " 2 4 8 16 32 64";
                	b1.WriteLine(overviewString);
                	b1.WriteLine("ECHO Output file: " + GCPfile);
                }
                
                // projected image requires 
                if (cb_Projected.Checked || cb_Rotated.Checked) {
                    b1.WriteLine("ECHO. ");
                    b1.WriteLine("ECHO Projecting image ...");
                    b1.WriteLine(projectParams);
                    b1.WriteLine("ECHO Output file: " + Path.GetFileName(Projectedfile));
                }
                
                if (sysavelTesting) {
                	// If debugging, print some gdalinfo
                    b1.WriteLine("ECHO gdalinfo on " + Path.GetFileName(GCPfile));
                    b1.WriteLine("gdalinfo " + Quote(GCPfile));
                    if (cb_Projected.Checked || cb_Rotated.Checked) {
                    	b1.WriteLine("ECHO ");
                    	b1.WriteLine("ECHO gdalinfo on " + Path.GetFileName(Projectedfile));
                    	b1.WriteLine("gdalinfo " + Quote(Projectedfile));
                    }
                }
                // always pause at end...
                b1.WriteLine("Pause");
                // Because of the Pause written just before, the console waits for a key.
                // ExecuteBatch's wait therefore ends only after the user dismisses it.
                b1.Close();
                

                // The returned text is discarded; success is judged by ExitCode alone.
                outString = ExecuteBatch("\"" + BatchFileName + "\"",out int ExitCode, false, false, true);

                ok = ExitCode == 0;
            } else
                ok = true;

            // The rotated output is made from Projectedfile, which is why the warp also runs when
            // only Rotated is ticked; a warp that made no file fails it.
            if (cb_Rotated.Checked) {
                ok1 = File.Exists(Projectedfile) && RotateAndExtract(Projectedfile,Rotatedfile);
            } else
                ok1 = true;

            // Intermediate files that were not requested are removed from the temp folder here.
            if (!cb_GCP.Checked && File.Exists(GCPfile))
                File.Delete(GCPfile);
            if (!cb_Projected.Checked && File.Exists(Projectedfile))
                File.Delete(Projectedfile);
            if (File.Exists(Projectedfile)) {
            }
            if (File.Exists(Rotatedfile)) {
            }
            if (ok && ok1)
                return DialogResult.Yes;
            else
                return DialogResult.No;
        }
        /// <summary>
        /// Euclidean distance. The overloads accept any mix of Pointd and System.Drawing.Point and
        /// convert to double before squaring.
        /// </summary>
        private double dist(
            Pointd P1, Pointd P2){
            return Math.Sqrt(Math.Pow(P1.X-P2.X,2)+Math.Pow(P1.Y-P2.Y,2));
        }
        private double dist(
            Pointd P1, Point P2){
            return Math.Sqrt(Math.Pow((double)P1.X-P2.X,2)+Math.Pow(P1.Y-P2.Y,2));
        }
        private double dist(
            Point P1, Pointd P2){
            return Math.Sqrt(Math.Pow(P1.X-(double)P2.X,2)+Math.Pow(P1.Y-P2.Y,2));
        }
        private double dist(
            Point P1, Point P2){
            return Math.Sqrt(Math.Pow((double)P1.X-(double)P2.X,2)+
          	                 Math.Pow((double)P1.Y-(double)P2.Y,2));
        }
        /// <summary>
        /// Sums the six term-wise differences, each divided by GT1's term unless that term is
        /// within 1e-8 of zero. Example: {0,1,0,100,0,-1} against {0,1.01,0,100,0,-1} gives 0.01.
        /// </summary>
        private double CompareGTs(double[] GT1, double[] GT2) {
        	// not currently used, but may be need to detect double-distortion
        	// when georef info is lost...
            double sum = 0, diff;
            for (int i = 0; i < 6; i++) {
                diff = GT1[i]-GT2[i];
                if (Math.Abs(GT1[i]) > 1e-8)
                    sum = sum + Math.Abs(diff/GT1[i]);
                else
                    sum = sum + Math.Abs(diff);
            }
            return sum;
        }
        private bool Bilinear(
            double U, double V, int Cols, int Rows, out byte R, out byte G, out byte B) {
            
            double r;
            double rxy, gxy, bxy, rxY, gxY, bxY;
            int i, j, I, J;

            R = G = B = 0;
            i = Math.Max(0,(int)Math.Floor(U));
            j = Math.Max(0,(int)Math.Floor(V));
            I = Math.Min(Cols-1, i+1);
            J = Math.Min(Rows-1,j+1);

            r = U-i;
            rxy = (1-r)*inR[j*Cols+i] + r*inR[j*Cols+I];
            rxY = (1-r)*inR[J*Cols+i] + r*inR[J*Cols+I];
            gxy = (1-r)*inG[j*Cols+i] + r*inG[j*Cols+I];
            gxY = (1-r)*inG[J*Cols+i] + r*inG[J*Cols+I];
            bxy = (1-r)*inB[j*Cols+i] + r*inB[j*Cols+I];
            bxY = (1-r)*inB[J*Cols+i] + r*inB[J*Cols+I];

            r = V-j;
            R = (byte)Math.Max(0, Math.Min(255,((1-r)*rxy + r*rxY)));
            G = (byte)Math.Max(0, Math.Min(255,((1-r)*gxy + r*gxY)));
            B = (byte)Math.Max(0, Math.Min(255,((1-r)*bxy + r*bxY)));
            return true;
        }
        public DialogResult CleanOutputFolder(
            String OutFolder, String GCPfile, String Projectedfile, String Rotatedfile) {
            // Holds the list of names shown in the overwrite prompt.
            String outString = "Ouputfile(s) found:\n\n";

            //// prompt if no option to automatically over-write, and no over-write permission...
            if (cb_Prompt.Checked) {
                 // Only files whose path contains the output folder are listed, so intermediates
                 // in the temp folder are not offered in the prompt.
                 if(File.Exists(GCPfile) && GCPfile.Contains(OutFolder))
                    outString = outString + Path.GetFileName(GCPfile) +"\n";
                 if(File.Exists(Projectedfile) && Projectedfile.Contains(OutFolder))
                    outString = outString + Path.GetFileName(Projectedfile) +"\n";
                if(File.Exists(Rotatedfile) && Rotatedfile.Contains(OutFolder))
                    outString = outString + Path.GetFileName(Rotatedfile)+"\n";
                // The question is asked only when at least one name was appended above.
                if (   outString.Contains(Path.GetFileName(GCPfile))
                    || outString.Contains(Path.GetFileName(Projectedfile))
                    || outString.Contains(Path.GetFileName(Rotatedfile)) ) {
                    outString += "\nOK to over-write?";
                    if (MessageBox.Show( outString,"", MessageBoxButtons.OKCancel) 
                            ==DialogResult.Cancel)
                        return DialogResult.Cancel;
                }
            }

            // Erase output files that will cause problems with gdal_translate
            // Erase GCPfile
            // Erase Projectedfile
            if(File.Exists(GCPfile))
                File.Delete(GCPfile);
            if(File.Exists(Projectedfile))
                File.Delete(Projectedfile);
            if(File.Exists(Rotatedfile))
                File.Delete(Rotatedfile);
            
            return DialogResult.OK;
        }
        /// <summary>
        /// Optionally cuts the scan's mapped area into ExtractFile first and stops with false if
        /// that batch exits with a positive code. It then writes Auxfile as XML holding the
        /// polynomial order, the projection WKT, and matching source and target GCP lists.
        /// </summary>
        public bool MakeAux(String ScanFile, String Auxfile, String ExtractFile) {
        	// This doesn't need to be consistent with the bilinear outputs...
            int rows = iFile.ScanHeight, cols = iFile.ScanWidth;
            int newUmin, newUmax, newVmin, newVmax;
            double  GCPx, GCPy;
            int     ExitCode;
            string outString;

            String BatchFileName = System.IO.Path.GetTempPath() + "\\extract.bat";
            
            // These are the same window numbers MakeOutputFiles passes to -srcwin, so the GCP
            // offsets here line up with the extracted image.
            newUmin = Math.Max(umin, 0);
            newUmax = Math.Min(cols, umax-umin+1);
            newVmin = Math.Max(vmin, 0);
            newVmax = Math.Min(rows, vmax-vmin+1);

            if (ExtractFile != null) {
            	// Extract sub-image if requested.
                using (StreamWriter b = new StreamWriter(BatchFileName)) {
                    string gdalshell = "call " + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\gdal\\gdalshell.bat ";
                    b.WriteLine(gdalshell);
                    b.WriteLine("echo extracting subarea for AUX.xml file...");
                    outString = "gdal_translate -of gtiff ";
                    outString += string.Format(" -srcwin {0} {1} {2} {3} ", newUmin, newVmin, newUmax, newVmax);
                    outString = outString + Quote(iFile.ScanFileName) + Quote(ExtractFile);
                    b.WriteLine(outString);
                    b.WriteLine("pause");
                }
                outString = ExecuteBatch("\"" + BatchFileName + "\"",out ExitCode, false, false, true);
                if (ExitCode > 0) {
                    MessageBox.Show(
                        "Error extracting subarea for Aux.XML file.");
                    return false;
                }
            }

            // A clone is morphed, so proj.SRS keeps its original form for the other outputs.
            SpatialReference sr2 = proj.SRS.Clone();
            sr2.MorphToESRI();
            sr2.ExportToWkt(out String wkt);
            // Quotes in the WKT become &quot; entities inside the WKT element.
            wkt = wkt.Replace("\"", "&quot;");
            
            StreamWriter b1 = new StreamWriter(Auxfile);
            
            b1.WriteLine("<PAMDataset>");
            b1.WriteLine("  <Metadata/>");
            b1.WriteLine("  <Metadata domain =\"xml:ESRI\" format=\"xml\">");
                b1.WriteLine("    <GeodataXform xsi:type=\"typens:PolynomialXform\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:typens=\"http://www.esri.com/schemas/ArcGIS/10.0\">");
                b1.WriteLine("      <PolynomialOrder>"+lsFit.Order+"</PolynomialOrder>");
                if (proj.SRS.IsGeographic() > 0) {
                    b1.WriteLine("      <SpatialReference xsi:type=\"typens:GeographicCoordinateSystem\">");
                } else {
                    b1.WriteLine("      <SpatialReference xsi:type=\"typens:ProjectedCoordinateSystem\">");
                }
                b1.WriteLine("        <WKT>"+wkt+"</WKT>");
                b1.WriteLine("      </SpatialReference>");
                b1.WriteLine("      <SourceGCPs xsi:type=\"typens:ArrayOfDouble\">");
                foreach (MarkBox box in marks) {
                    // Source points use the pixel centre (+0.5) relative to the window and are
                    // divided by DPI. Y is measured up from the window's bottom. Example: mark
                    // (1500, 800), newUmin 100, newVmin 200, newVmax 3000 and 300 DPI give x =
                    // 1400.5/300 = 4.668 and y = (3000-600.5)/300 = 7.998. Math.Max(1, DPI) avoids
                    // dividing by zero.
                    GCPx = (box.MarkUV.X-newUmin+0.5) / Math.Max(1,iFile.XDPI);
                    GCPy = (newVmax-(box.MarkUV.Y-newVmin+0.5)) / Math.Max(1,iFile.YDPI);
                    b1.WriteLine(string.Format(CultureInfo.InvariantCulture, "          <Double>{0}</Double> <Double>{1}</Double> ",GCPx,GCPy));
                }
                b1.WriteLine("      </SourceGCPs>");
                b1.WriteLine("      <TargetGCPs xsi:type=\"typens:ArrayOfDouble\">");
                // Targets are written in the same marks order, so the nth source and nth target
                // form a pair.
                foreach (MarkBox box in marks) {
                    b1.WriteLine(string.Format(CultureInfo.InvariantCulture, "          <Double>{0}</Double> <Double>{1}</Double>", box.MarkXY.X, box.MarkXY.Y));
                }
                b1.WriteLine("      </TargetGCPs>");
                b1.WriteLine("    </GeodataXform>");
            b1.WriteLine("  </Metadata>");
            b1.WriteLine("</PAMDataset>");
            b1.Close();

            return true;
        }
        public bool RotateAndExtract(
            String InFile, String OutFile){
            // Produce a file containing a rotated subset of the projected file,
            //  thus producing, as Rotatedfile, a pseudo-scan file of the projected map.
            //
            // Output_image_size is determined by projecting the four corners of the input scan image.
            Geotransform    orgGT, newGT;

            // Must run after MakeOutputFiles has set colorInterp. The input is copied to the temp
            // folder so AttachGeorefInfo can rewrite the copy's georeferencing while InFile is
            // left unchanged.
            String Filename = InFile;
            String Name = Path.GetDirectoryName(OutFile);
            String TempFile = System.IO.Path.GetTempPath()+ Path.GetFileNameWithoutExtension(InFile)+"_Copy.tif";
            if (File.Exists(TempFile))
                File.Delete(TempFile);
            File.Copy(InFile, TempFile);
            
            double ScanAngle=-angle;
            String BatchFileName = System.IO.Path.GetTempPath() + "\\batch2.bat";

            // First, find the new geotransform called newGT...
            RasterInfo ri = GetRasterInfo(InFile);
            orgGT = new Geotransform(ri.gt);
            Pointd uvmin_vmin = default(Pointd);
            Pointd uvmax_vmin = default(Pointd);
            Pointd uvmax_vmax = default(Pointd);
            Pointd uvmin_vmax = default(Pointd);
            // The four scan corners go through the polynomial fit to map coordinates. They are
            // then turned into projected-raster pixels and back, which snaps each corner onto that
            // raster's pixel grid.
            lsFit.uv2xy(this.umin, this.vmin, out uvmin_vmin.X, out uvmin_vmin.Y);
            lsFit.uv2xy(this.umax, this.vmin, out uvmax_vmin.X, out uvmax_vmin.Y);
            lsFit.uv2xy(this.umax, this.vmax, out uvmax_vmax.X, out uvmax_vmax.Y);
            lsFit.uv2xy(this.umin, this.vmax, out uvmin_vmax.X, out uvmin_vmax.Y);
            Point xy_uvmin_vmin = orgGT.XY2UV(uvmin_vmin);
            Point xy_uvmax_vmin = orgGT.XY2UV(uvmax_vmin);
            Point xy_uvmax_vmax = orgGT.XY2UV(uvmax_vmax);
            Point xy_uvmin_vmax = orgGT.XY2UV(uvmin_vmax);
            Pointd xy_uvmin_vmin_XY = orgGT.UV2XY(xy_uvmin_vmin);
            Pointd xy_uvmax_vmin_XY = orgGT.UV2XY(xy_uvmax_vmin);
            Pointd xy_uvmax_vmax_XY = orgGT.UV2XY(xy_uvmax_vmax);
            Pointd xy_uvmin_vmax_XY = orgGT.UV2XY(xy_uvmin_vmax);
            uvmin_vmin = xy_uvmin_vmin_XY;
            uvmax_vmin = xy_uvmax_vmin_XY;
            uvmax_vmax = xy_uvmax_vmax_XY;
            uvmin_vmax = xy_uvmin_vmax_XY;
            // uv-limits free of rotation
            double minU = Math.Min(xy_uvmin_vmin.X,Math.Min(xy_uvmax_vmin.X,Math.Min(xy_uvmax_vmax.X,xy_uvmin_vmax.X)));
            double maxU = Math.Max(xy_uvmin_vmin.X,Math.Max(xy_uvmax_vmin.X,Math.Max(xy_uvmax_vmax.X,xy_uvmin_vmax.X)));
            double minV = Math.Min(xy_uvmin_vmin.Y,Math.Min(xy_uvmax_vmin.Y,Math.Min(xy_uvmax_vmax.Y,xy_uvmin_vmax.Y)));
            double maxV = Math.Max(xy_uvmin_vmin.Y,Math.Max(xy_uvmax_vmin.Y,Math.Max(xy_uvmax_vmax.Y,xy_uvmin_vmax.Y)));
            // after rotation
            Pointd topLeft_rotated_xy_uvmin_vmin = new Pointd(minU,minV);
            Pointd topLeft_rotated_xy_uvmax_vmin = new Pointd(maxU,minV);
            Pointd topLeft_rotated_xy_uvmax_vmax = new Pointd(maxU,maxV);
            Pointd topLeft_rotated_xy_uvmin_vmax = new Pointd(minU,maxV);
            // Everything is rotated about the box's top-left. The bounds are then recomputed from
            // the rotated box corners, so minU..maxV enclose the whole rotated image.
            Pointd originRotated = new Pointd(topLeft_rotated_xy_uvmin_vmin.X,topLeft_rotated_xy_uvmin_vmin.Y);
            Pointd rotated_xy_uvmin_vmin = RotatePoint(xy_uvmin_vmin, angle, originRotated);
            Pointd rotated_xy_uvmax_vmin = RotatePoint(xy_uvmax_vmin, angle, originRotated);
            Pointd rotated_xy_uvmax_vmax = RotatePoint(xy_uvmax_vmax, angle, originRotated);
            Pointd rotated_xy_uvmin_vmax = RotatePoint(xy_uvmin_vmax, angle, originRotated);
            Pointd revRotated_xy_uvmin_vmin = RotatePoint(topLeft_rotated_xy_uvmin_vmin, angle, originRotated);
            Pointd revRotated_xy_uvmax_vmin = RotatePoint(topLeft_rotated_xy_uvmax_vmin, angle, originRotated);
            Pointd revRotated_xy_uvmax_vmax = RotatePoint(topLeft_rotated_xy_uvmax_vmax, angle, originRotated);
            Pointd revRotated_xy_uvmin_vmax = RotatePoint(topLeft_rotated_xy_uvmin_vmax, angle, originRotated);
            minU = Math.Min(revRotated_xy_uvmin_vmin.X,Math.Min(revRotated_xy_uvmax_vmin.X,Math.Min(revRotated_xy_uvmax_vmax.X,revRotated_xy_uvmin_vmax.X)));
            maxU = Math.Max(revRotated_xy_uvmin_vmin.X,Math.Max(revRotated_xy_uvmax_vmin.X,Math.Max(revRotated_xy_uvmax_vmax.X,revRotated_xy_uvmin_vmax.X)));
            minV = Math.Min(revRotated_xy_uvmin_vmin.Y,Math.Min(revRotated_xy_uvmax_vmin.Y,Math.Min(revRotated_xy_uvmax_vmax.Y,revRotated_xy_uvmin_vmax.Y)));
            maxV = Math.Max(revRotated_xy_uvmin_vmin.Y,Math.Max(revRotated_xy_uvmax_vmin.Y,Math.Max(revRotated_xy_uvmax_vmax.Y,revRotated_xy_uvmin_vmax.Y)));

            // The window's offset and size in the rotated image come from where the rotated scan
            // corners land relative to that image's minimum. Height uses the umin/vmax corner and
            // width the umax/vmin corner.
            int rotatedVmin = (int)Math.Floor(rotated_xy_uvmin_vmin.Y-minV);
            int rotatedVmax = (int)Math.Floor(rotated_xy_uvmin_vmax.Y-minV);
            int rotatedUmin = (int)Math.Floor(rotated_xy_uvmin_vmin.X-minU);
            int rotatedUmax = (int)Math.Floor(rotated_xy_uvmax_vmin.X-minU);
            int rotatedWidth = rotatedUmax-rotatedUmin;
            int rotatedHeight = rotatedVmax-rotatedVmin;
            // Rotating the window corners back by -angle gives pixel positions in the projected
            // raster. orgGT turns those into map coordinates, and three corner pairs then define
            // newGT.
            Pointd rotatedBackToOrgTLuv = RotatePoint(new Pointd(rotatedUmin+minU,rotatedVmin+minV),   -angle, originRotated);
            Pointd rotatedBackToOrgTRuv = RotatePoint(new Pointd(rotatedUmax+minU,rotatedVmin+minV),   -angle, originRotated);
            Pointd rotatedBackToOrgLRuv = RotatePoint(new Pointd(rotatedUmax+minU,rotatedVmax+minV),   -angle, originRotated);
            Pointd rotatedBackToOrgLLuv = RotatePoint(new Pointd(rotatedUmin+minU,rotatedVmax+minV),   -angle, originRotated);
            Pointd rotatedBackToOrgTL = orgGT.UV2XY(rotatedBackToOrgTLuv);
            Pointd rotatedBackToOrgTR = orgGT.UV2XY(rotatedBackToOrgTRuv);
            Pointd rotatedBackToOrgLR = orgGT.UV2XY(rotatedBackToOrgLRuv);
            Pointd rotatedBackToOrgLL = orgGT.UV2XY(rotatedBackToOrgLLuv);
            newGT = new Geotransform(rotatedBackToOrgTL,rotatedBackToOrgTR,rotatedBackToOrgLR,new Pointd(0.5,0.5),new Pointd(rotatedWidth-1+0.5,0.5),new Pointd(rotatedWidth-1+0.5,rotatedHeight-1+0.5));
            // end of new logic for extracted area
            
            String gdalshell = "call " + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\gdal\\gdalshell.bat ";
            
            // Prepare for gdal_translate
            double[] projGT = {0, Math.Cos(ScanAngle), Math.Sin(ScanAngle), ri.rows, Math.Sin(ScanAngle), -Math.Cos(ScanAngle)};
            
            string tempFile = System.IO.Path.GetTempPath() + Path.GetFileNameWithoutExtension(Filename) + "Strip.tif";
            
            string tempTFW = System.IO.Path.GetTempPath() + Path.GetFileNameWithoutExtension(tempFile)+".tfw";
            string tempNoGeotiffTFW = System.IO.Path.GetTempPath() + Path.GetFileNameWithoutExtension(tempFile)+"Temp.tfw";
            string tempRotated = System.IO.Path.GetTempPath() + Path.GetFileNameWithoutExtension(Filename)+"rotatedTemp.tif";
            
            if (File.Exists(tempFile))
                File.Delete(tempFile);
            if (File.Exists(tempTFW))
                File.Delete(tempTFW);
            if (File.Exists(tempNoGeotiffTFW))
                File.Delete(tempNoGeotiffTFW);
            if (File.Exists(tempRotated))
            	File.Delete(tempRotated);
            if (File.Exists(OutFile))
                File.Delete(OutFile);
                
            // Also deletes any .tfw or .aux.xml sidecar next to the temp copy.
            AttachGeorefInfo(TempFile, projGT, null);

            // The same values are written as a world file. Its name later gets copied to match
            // tempFile, so the tag-free baseline TIFF is still read with this rotated grid.
            using (StreamWriter wld_out = new StreamWriter(tempNoGeotiffTFW)) {
	            wld_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,30:f16}", projGT[1]));
	            wld_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,30:f16}", projGT[2]));
	            wld_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,30:f16}", projGT[4]));
	            wld_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,30:f16}", projGT[5]));
	            wld_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,30:f16}", projGT[0]));
	            wld_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,30:f16}", projGT[3]));
            }

            using (StreamWriter b1 = new StreamWriter(BatchFileName)) {
                b1.WriteLine(gdalshell);
                // First extract a TIF file copy of InFile and write a TFW file similar to InFile
                b1.WriteLine ("Echo Removing geotiff tags...");
                // The baseline profile writes no GeoTIFF tags, so GDAL falls back to the .tfw
                // copied in next.
                b1.WriteLine ("gdal_translate -co profile=baseline" + Quote(TempFile) + Quote(tempFile));
                b1.WriteLine("ECHO Output file: " + Path.GetFileName(tempFile));
                string command = "copy " + Quote(tempNoGeotiffTFW)+Quote(tempTFW);
                command = "copy " + Quote(tempNoGeotiffTFW)+Quote(tempTFW);
                b1.WriteLine(command);
                // Then rotate
                b1.WriteLine("Echo Rotating to scan orientation...");
                // Warping to a north-up grid undoes the rotation encoded in the world file and
                // leaves the image in scan orientation.
                command = "gdalwarp -r " + colorInterp + Quote(tempFile)+Quote(tempRotated);
                b1.WriteLine(command);
                b1.WriteLine("ECHO Output file: " + Path.GetFileName(tempRotated));
                // Then extract the subimage that corresponds to the original file geotransform bounds...
                b1.WriteLine("Echo Extracting scan area...");
                // Cuts the scan-sized window found above out of the rotated image, applying the
                // chosen compression.
                command = string.Format("gdal_translate -srcwin {0} {1} {2} {3}", rotatedUmin, rotatedVmin, rotatedWidth, rotatedHeight);
                if (rb_Jpeg.Checked) {
                    command += " -co COMPRESS=JPEG -co QUALITY=75 ";
                } else if (rb_Deflate.Checked) {
                    command += " -co COMPRESS=DEFLATE -co PREDICTOR=2 ";
                }
                if (cb_Overviews.Checked) {
                    command += " -co TILED=YES ";
                }
                command = command + Quote(tempRotated)+Quote(OutFile);
                b1.WriteLine(command);
                if (cb_Overviews.Checked) {
                    // Add overviews to the extracted Rotated file if that was requested
                    b1.WriteLine("ECHO Adding overviews (pyramids) to image...");
                    String overviewString = "gdaladdo -r average --config USE_RRD NO --config TILED YES " + Quote(OutFile) + " 2 4 8 16 32 64";
                    b1.WriteLine(overviewString);
                    b1.WriteLine("ECHO Output file: " + OutFile);
                }
                
                if (sysavelTesting) {
                    // If testing, produce the gdalinfo of the output
                    b1.WriteLine("Echo after gdal_translate extract subarea...");
                    b1.WriteLine("gdalinfo " + Quote(OutFile));
                    b1.WriteLine("pause");
                }
            }
            // The GeoTIFF written by the batch is then given newGT and the output projection,
            // which puts real map coordinates on the rotated pixels.
            String outString = ExecuteBatch("\"" + BatchFileName + "\"",out int exitCode, false, false, true);
        	proj.SRS.ExportToWkt(out String projwkt);
        	AttachGeorefInfo(OutFile, newGT.GT, projwkt);
            // All temp files are removed; the result depends only on the batch exit code.
            if (File.Exists(BatchFileName))
                File.Delete(BatchFileName);
            if(File.Exists(TempFile))
                File.Delete(TempFile);
            if (File.Exists(tempFile))
                File.Delete(tempFile);
            if (File.Exists(tempRotated))
                File.Delete(tempRotated);
            if (File.Exists(tempNoGeotiffTFW))
                File.Delete(tempNoGeotiffTFW);

            if (File.Exists(tempTFW))
                File.Delete(tempTFW);
            return exitCode == 0;
        }
        /// <summary>
        /// Rotates P about COR, taking x toward y as positive. Example: (10, 0) about (0, 0) by
        /// PI/2 gives (0, 10), up to rounding.
        /// </summary>
        public Pointd RotatePoint(
        	 Pointd P, double Angle, Pointd COR) {
            return new Pointd(Math.Cos(Angle) * (P.X-COR.X) - Math.Sin(Angle) * (P.Y-COR.Y) + COR.X,
                             Math.Sin(Angle) * (P.X-COR.X) + Math.Cos(Angle) * (P.Y-COR.Y) + COR.Y);
        }
        public Pointd RotatePoint(
        	System.Drawing.Point P, double Angle, Pointd COR) {
            return RotatePoint(new Pointd(P.X,P.Y), Angle, COR);
        }
        /// <summary>
        /// Floors rather than rounds. For example, (3.7, -0.2) becomes (3, -1).
        /// </summary>
        public Point RotateUV(
        	 Point P, double Angle, Pointd COR) {
        	// given a map coordinate, return the corresponding rotated scan coordinate...
            Pointd rotation = RotatePoint(P, Angle, COR);
            return new Point((int)Math.Floor(rotation.X),(int)Math.Floor(rotation.Y));
        }
        private void btn_changeOutputFolder_Click(object sender, EventArgs e) {
            // The dialog starts at the current folder. Its SelectedPath is taken whichever button
            // closes it.
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.SelectedPath = outputFolder;
            dlg.ShowDialog();
            outputFolder = dlg.SelectedPath;
            if (!outputFolder.EndsWith("\\"))
                outputFolder = outputFolder + "\\";
            lbl_OutputFolder.Text = outputFolder;
            btn_changeOutputFolder.Left = lbl_OutputFolder.Right + 25;
        }
        /// <summary>
        /// Wraps text in quotes with a space on each side so pieces can be joined with +. WKT text
        /// (GEOGCS, which PROJCS also holds) gets its quotes doubled for cmd and doubled
        /// backslashes collapsed, e.g. GEOGCS["x"] becomes "GEOGCS[""x""]".
        /// </summary>
        private string Quote(string InString) {
            string OutString;
            // The test looks for "GEOGCS" anywhere in the text, ignoring case. Paths and PROJ.4
            // strings take the first branch with any inner quotes left as they are.
            if(!InString.ToUpper().Contains("GEOGCS")) {
                return ( " \"" + InString.Trim() + "\" " );
            } else {
                // "PROJ=\"LOCAL_CS\"[\"NAD83(HARN) UTM zone 11N\""
                OutString = " \"";
                String newIn = InString.Trim();
                for(int i = 0; i < newIn.Length; i++){
                    char c = newIn[i];
                    if (c == '"')
                        OutString = OutString + "\"\"";
                    else
                        OutString = OutString + c.ToString();
                }
                OutString = OutString + "\" ";
                // The replacement runs over the whole quoted result, including any path text
                // inside the WKT.
                return OutString.Replace(@"\\",@"\");
            }
        }
        /// <summary>
        /// Starts the batch, waits for it to exit and returns a text report. The report holds any
        /// captured output, a line with a nonzero exit code, and captured errors longer than 20
        /// characters once "The handle is invalid." lines are removed.
        /// </summary>
        private string ExecuteBatch(string BatchFile, out int ExitCode, bool RedirectStandardError, bool RedirectStandardOutput, bool UseShellExecute) {
            string Return2;
            Process p = new Process();
            p.StartInfo.FileName = BatchFile;
            // Mono has no command interpreter for the batch: the gdal folder's stand-in runs it.
            if (Type.GetType("Mono.Runtime") != null) {
                p.StartInfo.FileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\gdal\\cmd.exe";
                p.StartInfo.Arguments = BatchFile;
            }
            p.StartInfo.RedirectStandardError = RedirectStandardError;
            p.StartInfo.RedirectStandardOutput = RedirectStandardOutput;
            // Redirecting either stream forces UseShellExecute off, because .NET cannot redirect a
            // shell-executed process.
            if (RedirectStandardError | RedirectStandardOutput)
                p.StartInfo.UseShellExecute = false;
            else
                p.StartInfo.UseShellExecute = UseShellExecute;
            p.Start();
            // Output is read only after the process exits.
            p.WaitForExit();
            ExitCode = p.ExitCode;
            Return2 = "";
            if (p.StartInfo.RedirectStandardOutput) {
                Return2 = Return2 + p.StandardOutput.ReadToEnd() + "\n";
            }
            if (ExitCode != 0)
                Return2 = Return2 + "Batch exit code: " + ExitCode.ToString() + "\n";
            if (p.StartInfo.RedirectStandardError) {
                string s = p.StandardError.ReadToEnd();
                s = s.Replace("The handle is invalid.\r\n", "");
                if (s.Length > 20) {
                    Return2 = Return2 + "GDAL Error(s):\n" + s + "\n";
                }
            }
            p.Dispose();
            return Return2;
        }
        private void btn_cancel_Click(object sender, EventArgs e) {
            // Setting DialogResult on a modally shown form closes it.
            canceled = true;
            DialogResult = DialogResult.Cancel;
        }
        private void btn_OK_Click(object sender, EventArgs e) {
            btn_OK.Enabled = true;
            // A Cancel result leaves the form open so the choices can be changed. Yes or No
            // becomes the form's DialogResult, which closes it.
            DialogResult temp = MakeOutputFiles();
            if (!(temp == DialogResult.Cancel))
                DialogResult = temp;
        }
        private void Georef_FormClosed(object sender, FormClosedEventArgs e) {
            if (canceled) {
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initial choices are the GCP output, bilinear sampling, no compression and prompting
        /// before overwriting. The constructor rewrites cb_Rotated's text.
        /// </summary>
        private void InitializeComponent() {
            this.saveFileDialog1 = new SaveFileDialog();
            this.btn_cancel = new Button();
            this.lbl_OutputFolder = new Label();
            this.gb_interp = new GroupBox();
            this.rb_nearest = new RadioButton();
            this.rb_bilinear = new RadioButton();
            this.btn_OK = new Button();
            this.btn_changeOutputFolder = new Button();
            this.gb_OutFileTypes = new GroupBox();
            this.cb_Rotated = new CheckBox();
            this.cb_Projected = new CheckBox();
            this.cb_GCP = new CheckBox();
            this.cb_Prompt = new CheckBox();
            this.cb_Overviews = new CheckBox();
            this.gb_Compression = new GroupBox();
            this.rb_NoCompression = new RadioButton();
            this.rb_Jpeg = new RadioButton();
            this.rb_Deflate = new RadioButton();
            this.gb_interp.SuspendLayout();
            this.gb_OutFileTypes.SuspendLayout();
            this.gb_Compression.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_cancel
            // 
            this.btn_cancel.Location = new Point(268, 540);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new Size(75, 28);
            this.btn_cancel.TabIndex = 1;
            this.btn_cancel.Text = "Cancel";
            this.btn_cancel.UseVisualStyleBackColor = true;
            this.btn_cancel.Click += new EventHandler(this.btn_cancel_Click);
            // 
            // lbl_OutputFolder
            // 
            this.lbl_OutputFolder.AutoSize = true;
            this.lbl_OutputFolder.Location = new Point(28, 21);
            this.lbl_OutputFolder.Name = "lbl_OutputFolder";
            this.lbl_OutputFolder.Size = new Size(71, 13);
            this.lbl_OutputFolder.TabIndex = 3;
            this.lbl_OutputFolder.Text = "Output folder:";
            // 
            // gb_interp
            // 
            this.gb_interp.Controls.Add(this.rb_nearest);
            this.gb_interp.Controls.Add(this.rb_bilinear);
            this.gb_interp.Location = new Point(28, 64);
            this.gb_interp.Name = "gb_interp";
            this.gb_interp.Size = new Size(300, 92);
            this.gb_interp.TabIndex = 5;
            this.gb_interp.TabStop = false;
            this.gb_interp.Text = "Pixel Color Interpolation";
            // 
            // rb_nearest
            // 
            this.rb_nearest.AutoSize = true;
            this.rb_nearest.Location = new Point(17, 56);
            this.rb_nearest.Name = "rb_nearest";
            this.rb_nearest.Size = new Size(177, 17);
            this.rb_nearest.TabIndex = 7;
            this.rb_nearest.Text = "None (use color of nearest pixel)";
            this.rb_nearest.UseVisualStyleBackColor = true;
            // 
            // rb_bilinear
            // 
            this.rb_bilinear.AutoSize = true;
            this.rb_bilinear.Checked = true;
            this.rb_bilinear.Location = new Point(17, 23);
            this.rb_bilinear.Name = "rb_bilinear";
            this.rb_bilinear.Size = new Size(59, 17);
            this.rb_bilinear.TabIndex = 6;
            this.rb_bilinear.TabStop = true;
            this.rb_bilinear.Text = "Bilinear";
            this.rb_bilinear.UseVisualStyleBackColor = true;
            // 
            // btn_OK
            // 
            this.btn_OK.Location = new Point(115, 540);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new Size(75, 23);
            this.btn_OK.TabIndex = 6;
            this.btn_OK.Text = "OK";
            this.btn_OK.UseVisualStyleBackColor = true;
            this.btn_OK.Click += new EventHandler(this.btn_OK_Click);
            // 
            // btn_changeOutputFolder
            // 
            this.btn_changeOutputFolder.Location = new Point(410, 16);
            this.btn_changeOutputFolder.Name = "btn_changeOutputFolder";
            this.btn_changeOutputFolder.Size = new Size(75, 23);
            this.btn_changeOutputFolder.TabIndex = 7;
            this.btn_changeOutputFolder.Text = "Change...";
            this.btn_changeOutputFolder.UseVisualStyleBackColor = true;
            this.btn_changeOutputFolder.Click += new EventHandler(this.btn_changeOutputFolder_Click);
            // 
            // gb_OutFileTypes
            // 
            this.gb_OutFileTypes.Controls.Add(this.cb_Rotated);
            this.gb_OutFileTypes.Controls.Add(this.cb_Projected);
            this.gb_OutFileTypes.Controls.Add(this.cb_GCP);
            this.gb_OutFileTypes.Location = new Point(31, 184);
            this.gb_OutFileTypes.Name = "gb_OutFileTypes";
            this.gb_OutFileTypes.Size = new Size(396, 146);
            this.gb_OutFileTypes.TabIndex = 8;
            this.gb_OutFileTypes.TabStop = false;
            this.gb_OutFileTypes.Text = "Output File Type(s)";
            // 
            // cb_Rotated
            // 
            this.cb_Rotated.AutoSize = true;
            this.cb_Rotated.Location = new Point(14, 106);
            this.cb_Rotated.Name = "cb_Rotated";
            this.cb_Rotated.Size = new Size(321, 17);
            this.cb_Rotated.TabIndex = 2;
            this.cb_Rotated.Text = "Projected and rotated 10.24 degrees to match scan orientation";
            this.cb_Rotated.UseVisualStyleBackColor = true;
            // 
            // cb_Projected
            // 
            this.cb_Projected.AutoSize = true;
            this.cb_Projected.Location = new Point(14, 70);
            this.cb_Projected.Name = "cb_Projected";
            this.cb_Projected.Size = new Size(146, 17);
            this.cb_Projected.TabIndex = 1;
            this.cb_Projected.Text = "Projected (warped) image";
            this.cb_Projected.UseVisualStyleBackColor = true;
            // 
            // cb_GCP
            // 
            this.cb_GCP.AutoSize = true;
            this.cb_GCP.Checked = true;
            this.cb_GCP.CheckState = CheckState.Checked;
            this.cb_GCP.Location = new Point(14, 34);
            this.cb_GCP.Name = "cb_GCP";
            this.cb_GCP.Size = new Size(217, 17);
            this.cb_GCP.TabIndex = 0;
            this.cb_GCP.Text = "Raw scan with georeferencing metadata";
            this.cb_GCP.UseVisualStyleBackColor = true;
            // 
            // cb_Prompt
            // 
            this.cb_Prompt.AutoSize = true;
            this.cb_Prompt.Checked = true;
            this.cb_Prompt.CheckState = CheckState.Checked;
            this.cb_Prompt.Location = new Point(31, 503);
            this.cb_Prompt.Name = "cb_Prompt";
            this.cb_Prompt.Size = new Size(149, 17);
            this.cb_Prompt.TabIndex = 4;
            this.cb_Prompt.Text = "Prompt before over-writing";
            this.cb_Prompt.UseVisualStyleBackColor = true;
            // 
            // cb_Overviews
            // 
            this.cb_Overviews.AutoSize = true;
            this.cb_Overviews.Location = new Point(31, 476);
            this.cb_Overviews.Name = "cb_Overviews";
            this.cb_Overviews.Size = new Size(98, 17);
            this.cb_Overviews.TabIndex = 9;
            this.cb_Overviews.Text = "Add Overviews";
            this.cb_Overviews.UseVisualStyleBackColor = true;
            // 
            // gb_Compression
            // 
            this.gb_Compression.Controls.Add(this.rb_NoCompression);
            this.gb_Compression.Controls.Add(this.rb_Jpeg);
            this.gb_Compression.Controls.Add(this.rb_Deflate);
            this.gb_Compression.Location = new Point(31, 343);
            this.gb_Compression.Name = "gb_Compression";
            this.gb_Compression.Size = new Size(300, 112);
            this.gb_Compression.TabIndex = 8;
            this.gb_Compression.TabStop = false;
            this.gb_Compression.Text = "Compression";
            // 
            // rb_NoCompression
            // 
            this.rb_NoCompression.AutoSize = true;
            this.rb_NoCompression.Checked = true;
            this.rb_NoCompression.Location = new Point(17, 84);
            this.rb_NoCompression.Name = "rb_NoCompression";
            this.rb_NoCompression.Size = new Size(51, 17);
            this.rb_NoCompression.TabIndex = 8;
            this.rb_NoCompression.TabStop = true;
            this.rb_NoCompression.Text = "None";
            this.rb_NoCompression.UseVisualStyleBackColor = true;
            // 
            // rb_Jpeg
            // 
            this.rb_Jpeg.AutoSize = true;
            this.rb_Jpeg.Location = new Point(17, 56);
            this.rb_Jpeg.Name = "rb_Jpeg";
            this.rb_Jpeg.Size = new Size(113, 17);
            this.rb_Jpeg.TabIndex = 7;
            this.rb_Jpeg.Text = "Jpeg (Quality = 75)";
            this.rb_Jpeg.UseVisualStyleBackColor = true;
            // 
            // rb_Deflate
            // 
            this.rb_Deflate.AutoSize = true;
            this.rb_Deflate.Location = new Point(17, 28);
            this.rb_Deflate.Name = "rb_Deflate";
            this.rb_Deflate.Size = new Size(119, 17);
            this.rb_Deflate.TabIndex = 6;
            this.rb_Deflate.Text = "Deflate (zip method)";
            this.rb_Deflate.UseVisualStyleBackColor = true;
            // 
            // Georef
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(512, 586);
            this.Controls.Add(this.gb_Compression);
            this.Controls.Add(this.cb_Overviews);
            this.Controls.Add(this.cb_Prompt);
            this.Controls.Add(this.gb_OutFileTypes);
            this.Controls.Add(this.btn_changeOutputFolder);
            this.Controls.Add(this.btn_OK);
            this.Controls.Add(this.gb_interp);
            this.Controls.Add(this.lbl_OutputFolder);
            this.Controls.Add(this.btn_cancel);
            this.Name = "Georef";
            this.Text = "Create GeoTiff File";
            this.FormClosed += new FormClosedEventHandler(this.Georef_FormClosed);
            this.gb_interp.ResumeLayout(false);
            this.gb_interp.PerformLayout();
            this.gb_OutFileTypes.ResumeLayout(false);
            this.gb_OutFileTypes.PerformLayout();
            this.gb_Compression.ResumeLayout(false);
            this.gb_Compression.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private SaveFileDialog saveFileDialog1;
        private Button btn_cancel;
        private Label lbl_OutputFolder;
        private GroupBox gb_interp;
        private RadioButton rb_nearest;
        private RadioButton rb_bilinear;
        private Button btn_OK;
        private Button btn_changeOutputFolder;
        private GroupBox gb_OutFileTypes;
        private CheckBox cb_Rotated;
        private CheckBox cb_Projected;
        private CheckBox cb_GCP;
        private CheckBox cb_Prompt;
        private CheckBox cb_Overviews;
        private GroupBox gb_Compression;
        private RadioButton rb_NoCompression;
        private RadioButton rb_Jpeg;
        private RadioButton rb_Deflate;
    }
}
