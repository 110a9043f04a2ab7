// Stand-in for GDAL's C# bindings (namespace OSGeo.GDAL), which no package registry serves.
// Each member hands on to the system's GDAL library (libgdal, C API) by P/Invoke.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OSGeo.GDAL
{
    public enum Access { GA_ReadOnly = 0, GA_Update = 1 }

    public enum CPLErr { CE_None = 0, CE_Debug = 1, CE_Warning = 2, CE_Failure = 3, CE_Fatal = 4 }

    public enum ColorInterp
    {
        GCI_Undefined = 0, GCI_GrayIndex = 1, GCI_PaletteIndex = 2, GCI_RedBand = 3, GCI_GreenBand = 4,
        GCI_BlueBand = 5, GCI_AlphaBand = 6
    }

    internal static class Native
    {
        internal const string Lib = "gdal";

        [DllImport(Lib)] internal static extern void GDALAllRegister();
        [DllImport(Lib)] internal static extern IntPtr GDALOpen(string file, Access access);
        [DllImport(Lib)] internal static extern void GDALClose(IntPtr ds);
        [DllImport(Lib)] internal static extern IntPtr CPLGetLastErrorMsg();
        [DllImport(Lib)] internal static extern void CPLErrorReset();
        [DllImport(Lib)] internal static extern void CPLSetConfigOption(string key, string value);
        [DllImport(Lib)] internal static extern void VSIFree(IntPtr p);
        [DllImport(Lib)] internal static extern int GDALGetRasterXSize(IntPtr ds);
        [DllImport(Lib)] internal static extern int GDALGetRasterYSize(IntPtr ds);
        [DllImport(Lib)] internal static extern int GDALGetRasterCount(IntPtr ds);
        [DllImport(Lib)] internal static extern IntPtr GDALGetRasterBand(IntPtr ds, int band);
        [DllImport(Lib)] internal static extern IntPtr GDALGetProjectionRef(IntPtr ds);
        [DllImport(Lib)] internal static extern CPLErr GDALSetProjection(IntPtr ds, string wkt);
        [DllImport(Lib)] internal static extern CPLErr GDALGetGeoTransform(IntPtr ds, [Out] double[] gt);
        [DllImport(Lib)] internal static extern CPLErr GDALSetGeoTransform(IntPtr ds, double[] gt);
        [DllImport(Lib)] internal static extern IntPtr GDALGetMetadata(IntPtr obj, string domain);
        [DllImport(Lib)] internal static extern IntPtr GDALGetDescription(IntPtr obj);
        [DllImport(Lib)] internal static extern ColorInterp GDALGetRasterColorInterpretation(IntPtr band);
        [DllImport(Lib)] internal static extern IntPtr GDALGetRasterColorTable(IntPtr band);
        [DllImport(Lib)] internal static extern int GDALGetColorEntryCount(IntPtr table);
        [DllImport(Lib)] internal static extern IntPtr GDALGetColorEntry(IntPtr table, int i);
        [DllImport(Lib)] internal static extern CPLErr GDALRasterIO(IntPtr band, int rwFlag, int x, int y, int w, int h,
            [In, Out] byte[] buffer, int bufW, int bufH, int type, int pixelSpace, int lineSpace);

        internal static string Text(IntPtr p) { return p == IntPtr.Zero ? "" : Marshal.PtrToStringAnsi(p); }

        /// <summary>Reads a NULL-terminated list of C strings; the list stays GDAL's.</summary>
        internal static string[] List(IntPtr p)
        {
            List<string> items = new List<string>();
            if (p != IntPtr.Zero)
                for (IntPtr s; (s = Marshal.ReadIntPtr(p, items.Count * IntPtr.Size)) != IntPtr.Zero; )
                    items.Add(Marshal.PtrToStringAnsi(s));
            return items.ToArray();
        }
    }

    public static class Gdal
    {
        /// <summary>
        /// Drivers are registered here, on first use of Gdal, whereas the real bindings leave this
        /// to an explicit Gdal.AllRegister call, which this stub lacks.
        /// </summary>
        static Gdal() { Native.GDALAllRegister(); }

        /// <summary>
        /// Opens a raster, reading `\` as a path separator as GDAL does on Windows; throws with
        /// GDAL's message when it can't.
        /// </summary>
        public static Dataset Open(string fileName, Access access)
        {
            Native.CPLErrorReset();
            // Backslashes become forward slashes on every platform; the real bindings pass the
            // path to GDALOpen as given, where a backslash separates folders only on Windows.
            IntPtr h = Native.GDALOpen(fileName.Replace('\\', '/'), access);
            if (h == IntPtr.Zero)
            {
                string msg = Native.Text(Native.CPLGetLastErrorMsg());
                throw new ApplicationException(msg.Length > 0 ? msg : "GDAL could not open " + fileName);
            }
            return new Dataset(h);
        }

        public static void SetConfigOption(string key, string value) { Native.CPLSetConfigOption(key, value); }
    }

    public class Dataset : IDisposable
    {
        IntPtr handle;
        internal Dataset(IntPtr h) { handle = h; }

        public int RasterXSize { get { return Native.GDALGetRasterXSize(handle); } }
        public int RasterYSize { get { return Native.GDALGetRasterYSize(handle); } }
        public int RasterCount { get { return Native.GDALGetRasterCount(handle); } }
        /// <summary>
        /// An out-of-range band index gives a Band around a null handle here, where the real
        /// bindings return null.
        /// </summary>
        public Band GetRasterBand(int i) { return new Band(Native.GDALGetRasterBand(handle, i)); }
        public string GetProjectionRef() { return Native.Text(Native.GDALGetProjectionRef(handle)); }
        public CPLErr SetProjection(string wkt) { return Native.GDALSetProjection(handle, wkt); }
        public void GetGeoTransform(double[] gt) { Native.GDALGetGeoTransform(handle, gt); }
        public CPLErr SetGeoTransform(double[] gt) { return Native.GDALSetGeoTransform(handle, gt); }
        public string[] GetMetadata(string domain) { return Native.List(Native.GDALGetMetadata(handle, domain)); }
        public string GetDescription() { return Native.Text(Native.GDALGetDescription(handle)); }

        public void Dispose()
        {
            if (handle != IntPtr.Zero) Native.GDALClose(handle);
            handle = IntPtr.Zero;
        }
    }

    public class Band
    {
        readonly IntPtr handle;
        internal Band(IntPtr h) { handle = h; }

        public ColorInterp GetColorInterpretation() { return Native.GDALGetRasterColorInterpretation(handle); }

        public ColorTable GetColorTable()
        {
            IntPtr t = Native.GDALGetRasterColorTable(handle);
            return t == IntPtr.Zero ? null : new ColorTable(t);
        }

        /// <summary>Reads a window into bytes (GDT_Byte).</summary>
        public CPLErr ReadRaster(int x, int y, int w, int h, byte[] buffer, int bufW, int bufH, int pixelSpace, int lineSpace)
        {
            return Native.GDALRasterIO(handle, 0, x, y, w, h, buffer, bufW, bufH, 1, pixelSpace, lineSpace);
        }
    }

    public class ColorTable
    {
        readonly IntPtr handle;
        internal ColorTable(IntPtr h) { handle = h; }
        public int GetCount() { return Native.GDALGetColorEntryCount(handle); }

        public ColorEntry GetColorEntry(int i)
        {
            IntPtr e = Native.GDALGetColorEntry(handle, i);
            return new ColorEntry { c1 = Marshal.ReadInt16(e, 0), c2 = Marshal.ReadInt16(e, 2), c3 = Marshal.ReadInt16(e, 4), c4 = Marshal.ReadInt16(e, 6) };
        }
    }

    public class ColorEntry
    {
        public short c1, c2, c3, c4;
    }
}
