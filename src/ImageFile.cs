using System;
using System.Linq;
using OSGeo.GDAL; // Geospatial Data Abstraction Library for working with maps
using OSGeo.OSR; // Part of GDAL, for Spatial Reference
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Policy;
using System.Resources;

namespace ZalsaTec
{
    public class ImageFile
    {
        public Bitmap ThumbImage;   // 24Bpp Microsoft DeviceIndependent Bitmap. Public is not a good design here,
                                    // but one place that I access this thing, I don't want to disambiguate bytes and pixels
        private Int32 scanHeight, scanWidth, thumbWidth, thumbHeight;
        private Double xdpi, ydpi, dpi;
        private Double scanAngle; // As measured by the rotation field of the Skew GCP
        private string scanFileName, thumbFileName;
        private Dataset DS;
        private CoordinateTransformation xformLonLat2XY, xformXY2LonLat;
        private Double[] geoT;
        private Pixel[] ColorTable;

        public Dataset DataSet { get { return DS; } set { } }
        public Double[] GeoT { get { return geoT; } set { } }
        public Int32 ScanHeight { get { return scanHeight; } set { } }
        public Int32 ScanWidth { get { return scanWidth; } set { } }
        public Double ScanAngle { get { return scanAngle; } set { scanAngle = value; } }
        /// <summary>
        /// Setting DPI overwrites both per-axis values, while setting XDPI or YDPI leaves DPI
        /// unchanged.
        /// </summary>
        public Double DPI { get { return dpi; } set { ydpi = xdpi = dpi = value; } }
        public Double XDPI { get { return xdpi; } set { xdpi = value; } }
        public Double YDPI { get { return ydpi; } set { ydpi = value; } }
		public Int32 ThumbHeight { get { return thumbHeight; } set { } }
        public Int32 ThumbWidth { get { return thumbWidth; } set { } }
        public String ScanFileName { get { return scanFileName; } set {  } }
        public String ThumbFileName { get { return thumbFileName; } set {  } }
        public Boolean IsPaletteFile {  get { return (ColorTable != null); } set {  } }
     
        public bool CloseFiles()
        {
            // This returns true only when there was a dataset to release. Calling it again is
            // harmless.
            if (DS != null)
            {
                DS.Dispose();
                DS = null;
                return true;
            }
            return false;
        }

        public Bitmap LoadImages(string scanFileName, string thumbFileName)
        {
            if (LoadScanImage(scanFileName))
            {
                try
                {
                    // A failure to construct the thumbnail returns null without a message, and the
                    // scan stays loaded.
                    ThumbImage = new Bitmap(thumbFileName);
                } 
                catch (Exception e)
                {
		            return null;
		        }
                try
                {
                    // Thumbnails are normalised to 24bpp RGB, because the pointer copies elsewhere
                    // assume 3 bytes per pixel.
                    if(ThumbImage.PixelFormat != PixelFormat.Format24bppRgb)
                    {
                        ThumbImage = ConvertToRGB(ThumbImage);
                    }
                    this.thumbFileName = thumbFileName;
                    thumbHeight = ThumbImage.Height;
                    thumbWidth = ThumbImage.Width;
                    return ThumbImage;
                } 
                 catch (Exception e)
                {
		            MessageBox.Show("Error loading thumnail " + thumbFileName + "\n\nException: " + e.Message.ToString() + "\n\nMust be of type BMP, GIF, EXIF, JPG, PNG or TIFF");
		            return null;
		        }
            }
            else
            {
                return null;
            }
        }
        private Bitmap LoadThumbImage(string FileName)
        {
            try
            {
                ThumbImage = new Bitmap(FileName);
                if (ThumbImage.PixelFormat != PixelFormat.Format24bppRgb)
                {
                    ThumbImage = ConvertToRGB(ThumbImage);
                }
                thumbFileName = FileName;
                thumbHeight = ThumbImage.Height;
                thumbWidth = ThumbImage.Width;
                return ThumbImage;
            }
            catch (Exception e)
            {
                MessageBox.Show("Error loading thumnail " + FileName + "\n\nException: " + e.Message.ToString() +
                                            "\n\nMust be of type BMP, GIF, EXIF, JPG, PNG or TIFF");
                return null;
            }
        }
        public bool LoadScanImage(string ScanImageName) // returns true if successful
        {
            String M;
            try
            {
                // Any dataset that is already open is released before the new file is opened, so
                // one instance holds only one scan at a time.
                this.CloseFiles();
            }
            catch (Exception e)
            {
                M = "Exception closing file: " + e.Message.ToString();
                // This resets the state so that a failed close leaves no half-open dataset. The
                // open below is still attempted.
                scanHeight = scanWidth = 0; DS = null;
                xformXY2LonLat = xformLonLat2XY = null;
            }

            try { DS = Gdal.Open(ScanImageName, Access.GA_ReadOnly); } // DS holds image dimensions, projection parameters, etc.
            catch(Exception e)
            {
                String B = "GDAL could not open " + ScanImageName + "\n\n Exception message: " + e.Message.ToString();
                // GDAL rejects PDFs that carry no geospatial encoding, so the message suggests
                // this as a likely cause.
                if (B.Contains("Invalid PDF")) B += "\n\nIs this a geoPDF? (GDAL supports geoPDFs, but not all general PDFs)";
                MessageBox.Show(B);
                scanHeight = scanWidth = 0; DS = null;
                xformXY2LonLat = xformLonLat2XY = null;
                return false;
            }
            try
            {
                scanHeight = DS.RasterYSize;
                scanWidth = DS.RasterXSize;

                string[] md = DS.GetMetadata(""); // The only metadata I need is resolution, in case it's not "North Up"
                string units = "";
                int xres = 0, yres = 0;
                // Each metadata entry is a "KEY=value" string. Only the first part after '=' is
                // read, and Convert.ToInt32 throws on a non-integer value, which sends the whole
                // load to the catch below.
                foreach (string R in md)
                {
                    string[] C = R.Split('=');
                    if ((R.ToUpper().Contains("RESOLUTIONUNIT")) && (C.Length > 1))
                    {
                        units = C[1].ToUpper();
                    }
                    else if ((R.ToUpper().Contains("XRESOLUTION")) && (C.Length > 1))
                    {
                        xres = Convert.ToInt32(C[1]);
                    }
                    else if ((R.ToUpper().Contains("YRESOLUTION")) && (C.Length > 1))
                    {
                        yres = Convert.ToInt32(C[1]);
                    }
                }
                // A resolution given per centimetre is multiplied by 2.54, so 118 per cm becomes
                // about 300 dpi; any unit that is neither inch nor centimetre leaves the axis at
                // 0.
                if ((xres > 0) && (units.Contains("INCH"))) xdpi = xres;
                else if ((xres > 0) && ((units.Contains("CM")) || (units.Contains("CENTI")))) xdpi = Convert.ToDouble(xres) * 2.54;
                else xdpi = 0.0;
                if ((yres > 0) && (units.Contains("INCH"))) ydpi = yres;
                else if ((yres > 0) && ((units.Contains("CM")) || (units.Contains("CENTI")))) ydpi = Convert.ToDouble(yres) * 2.54;
                else ydpi = 0.0;
                // When only one axis reports a resolution, the other copies it, so a file with
                // just XResolution=300 per inch ends with xdpi = ydpi = dpi = 300.
                if (xdpi == 0.0) xdpi = ydpi; else if (ydpi == 0.0) ydpi = xdpi;
                dpi = Math.Max(xdpi, ydpi);

                // This must run before the rotation check below, because it allocates geoT and
                // fills it from the dataset.
                MakeTransforms();
                // This is called after MakeTransforms, even when MakeTransforms returns false. A
                // file with no projection still gets its palette and its geotransform.
                ColorTable = LoadColorTable();

                // Only the north-up terms of the geotransform are used by UV2XY and LL2UV. A
                // rotation or shear term is reported here and then dropped from every conversion.
                if ((geoT[2] != 0) || (geoT[4] != 0)) MessageBox.Show(ScanImageName + " \nhas rotation and/or shear, will ignore.");
                scanFileName = ScanImageName;
                return true;
            }
            catch (Exception e)
            {
                String B = "Exception after opening " + ScanImageName + "\n\n Exception mesage: " + e.Message.ToString();
                MessageBox.Show(B);
                scanHeight = scanWidth = 0; DS = null;
                xformXY2LonLat = xformLonLat2XY = null;
                return false;
            }

 
        }

        private Pixel[] LoadColorTable()
        {
            // From https://www.codeproject.com/articles/736130/csharp-gdal-library-wrapper-with-raster-read-write-test:
            // GDAL Data Pointers:
            //	  Band 1   - Red
            //	  Band 2   -  Green
            //	  Band	 3 -	Blue
            //	  Band 4 -	 Alpha
            //	  if Layers count = 5, then:
            //	  Band 5 - Band Color Interpetation,
            //		 if there is a color map, then Band4 and Band5 read colormap.

            Band b = DS.GetRasterBand(1);
            // A palette is present only when band 1 is palette-indexed. Otherwise this returns
            // null, and IsPaletteFile reports false.
            if (b.GetColorInterpretation() == ColorInterp.GCI_PaletteIndex)
            {
                OSGeo.GDAL.ColorTable gdalCT = b.GetColorTable();
                int ctsize = gdalCT.GetCount();
                Pixel[] arCT = new Pixel[ctsize];
                for (int n = 0; n < ctsize; n++)
                {
                    ColorEntry currEntry = gdalCT.GetColorEntry(n);

                    // Only the first three colour entry components are kept. They are cast to
                    // Byte, so values outside 0..255 wrap around.
                    arCT[n].r = (Byte)currEntry.c1;
                    arCT[n].g = (Byte)currEntry.c2;
                    arCT[n].b = (Byte)currEntry.c3;
                }
                return arCT;
            }
            else
            {
                return null;
            }
        }

        public struct Pixel
        {
            public Byte b; public Byte g; public Byte r;
            public Pixel(Byte R, Byte G, Byte B)
            {
                r = R; g = G; b = B;
            }
        }
        public struct BGRPixel
        {
            public Byte b; public Byte g; public Byte r;
            public BGRPixel(Byte R, Byte G, Byte B)
            {
                r = R; g = G; b = B;
            }
        }

        private bool MakeTransforms()
        {
            geoT = new Double[6];
            DS.GetGeoTransform(geoT);
            SpatialReference sr0, sr1;
            String P;
            P = DS.GetProjectionRef();
            // An empty projection string means the file has no georeference. Pixel conversions
            // then still work through geoT, but lon/lat conversions return false.
            if (P == "")
            {
                xformLonLat2XY = xformXY2LonLat = null;
                return false;
            }
            // Both transforms are built only for a projected system. sr1 is the geographic system
            // that the projection is based on, so the transform pair converts between grid metres
            // and degrees.
            sr0 = new SpatialReference(P);
            if (sr0.IsProjected() == 0)
            {
                xformLonLat2XY = xformXY2LonLat = null;
                return false;
            }

            sr1 = new SpatialReference("");
            sr1.CopyGeogCSFrom(sr0);
            xformXY2LonLat = new CoordinateTransformation(sr0, sr1);
            xformLonLat2XY = new CoordinateTransformation(sr1, sr0);
            return true;
        }

        /// <summary>
        /// This returns false, with Lon and Lat set to 0, when the image has no projected reference
        /// system.
        /// </summary>
        public bool UV2LL(Int32 U, Int32 V, out Double Lon, out Double Lat) // Scan pixel to LonLat
        {
            Lon = Lat = 0.0;
            if (xformXY2LonLat == null) return false;
            Double[] coords;
            coords = new Double[2];
            UV2XY(U, V, out coords[0], out coords[1]);
            xformXY2LonLat.TransformPoint(coords);
            Lon = coords[0]; Lat = coords[1];
            return true;
        }

        public bool LL2XY(Double Lon, Double Lat, out Double X, out Double Y) // LonLat to X,Y grid in the underlying projection (could be UTM)
        {

            X = Y = 0.0;
            if (xformXY2LonLat == null) return false;
            Double[] coords = new Double[2] { Lon, Lat };
            xformLonLat2XY.TransformPoint(coords);
            X = coords[0]; Y = coords[1];
            return true;

        }

        public bool UV2XY(Int32 U, Int32 V, out Double X, out Double Y ) // pixel location to X,Y grid in the underlying projection (could be UTM)
        {

            // This is the affine geotransform with its rotation terms left out. For example, with
            // geoT = {500000, 2, 0, 4200000, 0, -2}, pixel (10, 20) maps to X = 500020 and Y =
            // 4199960. No projection is needed, so this always succeeds once geoT is set.
            X = geoT[0] + U * geoT[1];
            Y = geoT[3] + V * geoT[5];
            return true;
        }
        public bool LL2UV(Double Lon, Double Lat, out Int32 U, out Int32 V) // LonLat to pixel location
        {
            U = V = 0;
            // A zero pixel size would make the division below meaningless, and an image with no
            // projected reference system has no X and Y, so the conversion is refused and U and V
            // stay 0.
            if ((geoT[1] == 0) || (geoT[5] == 0)) return false;
            Double X, Y;
            if (!LL2XY(Lon, Lat, out X, out Y)) return false;
            // This inverts UV2XY and rounds to the nearest pixel. With the same geoT, X = 500021
            // gives U = round(10.5) = 10, because Math.Round rounds halves to even.
            U = (int)Math.Round( (X - geoT[0]) / geoT[1]);
            V = (int)Math.Round( (Y - geoT[3]) / geoT[5]);

            return true;
        }
        public Bitmap ExtractThumbRectangleSlow(Rectangle R) // Mainly for scratch bitmaps, not much speed issue here
        {
            // A rectangle larger than the thumbnail in either dimension is replaced by the whole
            // thumbnail. Otherwise it is shifted, not shrunk, so that it lies on the thumbnail,
            // and its size is kept.
            if ((R.Width > thumbWidth) || (R.Height > thumbHeight))
            {
                R = new Rectangle(0, 0, thumbWidth, thumbHeight); // Should always fit on thumb
            }
            else
            {
                if (R.Top < 0) R.Y = 0;
                if (R.Bottom > thumbHeight - 1) R.Y = thumbHeight - R.Height;
                if (R.Left < 0) R.X = 0;
                if (R.Right > thumbWidth - 1) R.X = thumbWidth - R.Width;
            }
            // Clone needs the rectangle to lie inside the image, or it throws.
            return ThumbImage.Clone(R, PixelFormat.Format24bppRgb);
        }
        public unsafe Bitmap ExtractThumbRectangle(Rectangle rect) // Used only to pull snippets from the thumbnail, just easier to code;
                                                                   // this is not in any performance-critical loops.
        {
            if ((rect.Width > thumbWidth) || (rect.Height > thumbHeight))
            {
                rect = new Rectangle(0, 0, thumbWidth, thumbHeight); // Should always fit on thumb
            }
            else
            {
                if (rect.Top < 0) rect.Y = 0;
                if (rect.Bottom > thumbHeight - 1) rect.Y = thumbHeight -  rect.Height;
                if (rect.Left < 0) rect.X = 0;
                if (rect.Right > thumbWidth - 1) rect.X = thumbWidth - rect.Width;
            }

            Bitmap ExtractedBitmap = new Bitmap(rect.Width, rect.Height);

            // Get bitmap data for both.
            BitmapData sourceData = ThumbImage.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            BitmapData targetData = ExtractedBitmap.LockBits(
                new Rectangle(0, 0, rect.Width, rect.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);

            // Copy pixels over to dst
            for (int y = 0; y < rect.Height; y++)
            {
                // Each row starts at Scan0 plus y times Stride. The stride of the source is that
                // of the full thumbnail, while the stride of the target is that of the snippet.
                BmpPixel* sourcePixel = (BmpPixel*)((long)sourceData.Scan0 + y * sourceData.Stride);
                BmpPixel* targetPixel = (BmpPixel*)((long)targetData.Scan0 + y * targetData.Stride);

                for (int x = 0; x < rect.Width; x++)
                {
                    *targetPixel = *sourcePixel;
                    sourcePixel++;
                    targetPixel++;
                }
            }

            // Both bitmaps must be unlocked before the result is used or the thumbnail is locked
            // again.
            ExtractedBitmap.UnlockBits(targetData);
            ThumbImage.UnlockBits(sourceData);

            return ExtractedBitmap;
        }
        public Bitmap ExtractScanRectangle(Rectangle outRect)
        {
            // This should never fail; any async calls against the scan image should be checked to make sure they are
            // legit already(e.g., the ElementRectangle over a GCP)
            Size S = new Size(outRect.Width, outRect.Height); // Hold on to the desired width/height
 
            outRect.X = Math.Max(0, outRect.X);  // offsetting does not work with rectangle edge:
            outRect.Y = Math.Max(0, outRect.Y);  // if it's too big, cut off appropriately at the MapArea
            // A window that runs past the right or bottom edge is slid back inside the image, and
            // its requested size is kept. If the requested size is larger than the scan, the
            // origin becomes negative.
            if (outRect.Right > scanWidth) { outRect.X = scanWidth - S.Width; outRect.Width = S.Width; }
            if (outRect.Bottom > scanHeight) { outRect.Y = scanHeight - S.Height; outRect.Height = S.Height; }


            // A blank bitmap of the requested size is returned when the window cannot be
            // delivered. Callers therefore always receive the size they asked for.
            if (S.Width != outRect.Width || S.Height != outRect.Height) // check that the math works
            {
 
                String s = String.Format("Can't deliver extract rectangle of proper size." + Environment.NewLine +
                    "Wanted ({0}x{1}), got ({2}x{3})", S.Width, S.Height, outRect.Width, outRect.Height) + 
                    Environment.NewLine;
                MessageBox.Show(s);
                return new Bitmap(S.Width, S.Height);
            }

            if (outRect.Width > scanWidth || outRect.Height > scanHeight) // don't try to grab bigger than an entire scan image!
            {
                String s = String.Format("Extract rectangle larger than scan image (left, top, right ,bottom ,width, height):" +
                            Environment.NewLine + "{0:d5} {1:d5} {2:d5} {3:d5} {4:d5} {5:d5}",
                            outRect.Left, outRect.Top, outRect.Right, outRect.Bottom, outRect.Width, outRect.Height) + Environment.NewLine;
                MessageBox.Show(s);
                return new Bitmap(S.Width, S.Height);
            }

            try
            {
                Byte[] Red, Green, Blue;
                LoadPixels(outRect.Left, outRect.Top, outRect.Width, outRect.Height, out Red, out Green, out Blue);

                return CopyRGBArraysToBitmap(Red, Green, Blue, outRect.Width, outRect.Height, outRect.Width, outRect.Height);
            }
            catch
            {
                String s = String.Format("Problem extracting rectangle (left, top, right ,bottom ,width, height):" +
                            Environment.NewLine + "{0:d5} {1:d5} {2:d5} {3:d5} {4:d5} {5:d5}",
                            outRect.Left, outRect.Top, outRect.Right, outRect.Bottom, outRect.Width, outRect.Height) + Environment.NewLine;
                MessageBox.Show(s);
                return new Bitmap(outRect.Width, outRect.Height);
            }
        }
        public BmpPixel[,] ExtractScanSwath(Int32 SwathTop, Int32 SwathHeight)
		{
            try
            {
                // A swath spans the full scan width and SwathHeight rows, starting at SwathTop.
                if ((SwathTop < 0) || (SwathTop + SwathHeight > scanHeight))
                {
                    MessageBox.Show("Bad swath arguments. SwathTop, SwathHeight are: " +
                                string.Format("{0:d5} {1:d5}", SwathTop, SwathHeight));
                    return new BmpPixel[scanWidth, SwathHeight];
                }
                Byte[] Red, Green, Blue;
                if (LoadPixels(0, SwathTop, scanWidth, SwathHeight, out Red, out Green, out Blue))
                    return CopyRGBArraysTo2dArray(Red, Green, Blue, scanWidth, SwathHeight);
                return new BmpPixel[scanWidth, SwathHeight];
            }
            catch
            {
                MessageBox.Show("Error extracting swath. SwathTop, SwathHeight are: " +
                                string.Format("{0:d5} {1:d5}", SwathTop, SwathHeight));
                return new BmpPixel[scanWidth, SwathHeight];
            }
		}
        public Bitmap MakeBitmap(Int32 X0, Int32 Y0, Int32 InCols, Int32 InRows, Int32 OutCols, Int32 OutRows) 
        // Bitmap is either drawn for a thumbnail or to snap on a GCP, as "seen" in the scan image
        {
            Byte[] Red, Green, Blue; // GDAL returns unsigned bytes in Red[], Green[], Blue[] frmt
            if (LoadPixels(X0, Y0, InCols, InRows, out Red, out Green, out Blue))
                return CopyRGBArraysToBitmap(Red, Green, Blue, InCols, InRows, OutCols, OutRows);
            else return new Bitmap(OutCols, OutRows);
        }
        public unsafe Bitmap CopyRGBArraysToBitmap(Byte[] R, Byte[] G, Byte[] B, Int32 InCols, Int32 InRows, Int32 OutCols, Int32 OutRows) // copies straight across
        {
            // Only the first InCols x InRows pixels are written. If the output size is larger, the
            // remaining pixels stay as created.
            Bitmap out_img = new Bitmap(OutCols, OutRows); // Output bitmap, just initializes typed field, no actual data
            BitmapData targetData = out_img.LockBits(new Rectangle(0, 0, OutCols, OutRows),
                            ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            int Cntr = 0;
            for (int Rw = 0; Rw < InRows; Rw++)
            {
                for (int Col = 0; Col < InCols; Col++)
                {
                    // The address is computed per pixel from Stride, because rows of a 24bpp
                    // bitmap are padded to a multiple of 4 bytes. With 3 bytes per pixel, column 5
                    // sits at byte offset 15 in its row.
                    BmpPixel* outPixel = (BmpPixel*)((long)targetData.Scan0 + Rw * targetData.Stride + Col * 3);
                    outPixel->red = R[Cntr];
                    outPixel->green = G[Cntr];
                    outPixel->blue = B[Cntr];
                    Cntr++;
                }
            }
            out_img.UnlockBits(targetData);
            return out_img;
        }
        public BmpPixel[,] CopyRGBArraysTo2dArray(Byte[] R, Byte[] G, Byte[] B, Int32 Cols, Int32 Rows) // for scan snips, adjust on transfer
        {
            // Very quick and dirty now, BmpPixel could just be used in place of R, G, B
            BmpPixel[,] out_img = new BmpPixel[Cols, Rows];
            // The check relies on all three arrays having the same length, which LoadPixels
            // guarantees.
            if (R.Length != (Rows * Cols))
            {
                MessageBox.Show("Wrong length of GDAL byte arrays (" + R.Length.ToString() + "), expected " + (Rows * Cols).ToString());
                return out_img;
            }
            int Cntr = 0; // First byte R[0] is upper left corner of image
            for (int Rw = 0; Rw < Rows; Rw++)
            {
                for (int Col = 0; Col < Cols; Col++)
                {
                    out_img[Col, Rw].blue = B[Cntr];
                    out_img[Col, Rw].green = G[Cntr];
                    out_img[Col, Rw].red = R[Cntr];
                    Cntr++;
                }
            }
            return out_img;
        }
        public bool LoadPixels(Int32 X0, Int32 Y0, Int32 Cols, Int32 Rows, out Byte[] R, out Byte[] G, out Byte[] B) 
            // Load RBG data from the raster, will convert BW range to RGB
        {
            // "Point of Interest" (POI) is the upper left corner of a snippet of the scan image at the computed scan resolution
            // that is to be drawn on the target GCP. (X0, Y0) are pixel coordinates. Cols, Rows are the desired snippet size.
            R = new Byte[Cols * Rows];
            G = new Byte[Cols * Rows];
            B = new Byte[Cols * Rows];
            // The window must lie completely inside the raster. The arrays are allocated before
            // this check, so callers receive zero-filled arrays of the right size even when this
            // returns false.
            if ((X0 < 0 || Y0 < 0) || (X0 + Cols > DS.RasterXSize) || Y0 + Rows > DS.RasterYSize) // bullet-proof
            {
                MessageBox.Show("LoadPixels probem: window extent out of bounds");
                return false;
            }
            // A dataset with three or more bands is read as separate R, G and B planes from its
            // first three bands (an alpha band is left out). Two bands fall through and return
            // true with all-black arrays.
            if (DS.RasterCount >= 3) // rarely used
            {
                // Each band fills a row-major array of Cols*Rows values, starting with the
                // upper-left pixel of the window. Pixel and line spacing of 0 lets GDAL use the
                // tight default.
                if ( DS.GetRasterBand(1).ReadRaster (X0, Y0, Cols, Rows, R, Cols, Rows, 0, 0) != CPLErr.CE_None
                  || DS.GetRasterBand(2).ReadRaster (X0, Y0, Cols, Rows, G, Cols, Rows, 0, 0) != CPLErr.CE_None
                  || DS.GetRasterBand(3).ReadRaster (X0, Y0, Cols, Rows, B, Cols, Rows, 0, 0) != CPLErr.CE_None)
                {
                    MessageBox.Show("LoadPixels problem with ReadRaster");
                    return false;
                }
            }
            else if (DS.RasterCount == 1) // Most common, really
            {
                Band b = DS.GetRasterBand(1); // Captures the TIF color paletts, too
                if(b.GetColorInterpretation() == ColorInterp.GCI_PaletteIndex) // 1 palette-driven band of color coded scans, use a table
                {
                    Byte[] P = new Byte[Cols * Rows];
                    if(b.ReadRaster(X0, Y0, Cols, Rows, P, Cols, Rows, 0, 0) != CPLErr.CE_None)
                    {
                        MessageBox.Show("LoadPixels problem with ReadRaster");
                        return false;
                    }
                    for (int i = 0; i < Cols * Rows; i++)
                    {
                        // Each palette index is looked up in the table read at load time. An index
                        // at or beyond the table's size throws IndexOutOfRangeException.
                        R[i] = ColorTable[P[i]].r;
                        G[i] = ColorTable[P[i]].g;
                        B[i] = ColorTable[P[i]].b;
                    }
                }
                else
                {
                    if (b.ReadRaster(X0, Y0, Cols, Rows, R, Cols, Rows, 0, 0) != CPLErr.CE_None)
                    {
                        MessageBox.Show("LoadPixels problem with ReadRaster");
                        return false;
                    }
                    // A single band without a palette is treated as grey, so one value is copied
                    // into all three channels.
                    for (int i = 0; i < Cols * Rows; i++)
                        G[i] = B[i] = R[i]; // B&W image
                }
            }
            return true;
        }
        private unsafe Bitmap ConvertToRGB(Bitmap oldBitmap)
        {
            Rectangle srcRect = new Rectangle(0, 0, oldBitmap.Width, oldBitmap.Height);
            Bitmap newBitmap = new Bitmap(srcRect.Width, srcRect.Height, PixelFormat.Format24bppRgb);

            // Asking LockBits for Format24bppRgb makes GDI+ convert the source format during the
            // lock, so the loop copies only plain 3-byte pixels.
            BitmapData sourceData = oldBitmap.LockBits(srcRect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            BitmapData targetData = newBitmap.LockBits(
                new Rectangle(0, 0, srcRect.Width, srcRect.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);

            // Copy pixels over to dst
            for(int y = 0; y < srcRect.Height; y ++)
            {
                BmpPixel* sourcePixel = (BmpPixel*)((long)sourceData.Scan0 + y * sourceData.Stride);
                BmpPixel* targetPixel = (BmpPixel*)((long)targetData.Scan0 + y * targetData.Stride);

                for (int x = 0; x < srcRect.Width; x ++)
                {
                    *targetPixel = *sourcePixel;
                    sourcePixel++;
                    targetPixel++;
                }
            }

            newBitmap.UnlockBits(targetData);
            ThumbImage.UnlockBits(sourceData);
            oldBitmap.Dispose();
           
            return newBitmap;
        }
    }
}
