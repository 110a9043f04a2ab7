// Stand-in for GDAL's C# bindings (namespace OSGeo.OSR), which no package registry serves.
// Each member hands on to the system's GDAL library (libgdal, OSR C API) by P/Invoke.
// Longitude comes first on every SpatialReference (GDAL 2's axis order), as the program expects.
using System;
using System.Runtime.InteropServices;

namespace OSGeo.OSR
{
    internal static class Native
    {
        const string Lib = "gdal";

        [DllImport(Lib)] internal static extern IntPtr OSRNewSpatialReference(string wkt);
        [DllImport(Lib)] internal static extern void OSRDestroySpatialReference(IntPtr h);
        [DllImport(Lib)] internal static extern void OSRSetAxisMappingStrategy(IntPtr h, int strategy);
        [DllImport(Lib)] internal static extern int OSRExportToWkt(IntPtr h, out IntPtr wkt);
        [DllImport(Lib)] internal static extern int OSRExportToPrettyWkt(IntPtr h, out IntPtr wkt, int simplify);
        [DllImport(Lib)] internal static extern int OSRExportToProj4(IntPtr h, out IntPtr proj4);
        [DllImport(Lib)] internal static extern int OSRImportFromWkt(IntPtr h, ref IntPtr wkt);
        [DllImport(Lib)] internal static extern int OSRImportFromProj4(IntPtr h, string proj4);
        [DllImport(Lib)] internal static extern int OSRImportFromEPSG(IntPtr h, int code);
        [DllImport(Lib)] internal static extern int OSRSetFromUserInput(IntPtr h, string definition);
        [DllImport(Lib)] internal static extern int OSRIsProjected(IntPtr h);
        [DllImport(Lib)] internal static extern int OSRIsGeographic(IntPtr h);
        [DllImport(Lib)] internal static extern double OSRGetProjParm(IntPtr h, string name, double defaultValue, out int err);
        [DllImport(Lib)] internal static extern IntPtr OSRGetAttrValue(IntPtr h, string key, int child);
        [DllImport(Lib)] internal static extern int OSRCopyGeogCSFrom(IntPtr h, IntPtr source);
        [DllImport(Lib)] internal static extern IntPtr OSRCloneGeogCS(IntPtr h);
        [DllImport(Lib)] internal static extern IntPtr OSRClone(IntPtr h);
        [DllImport(Lib)] internal static extern int OSRMorphToESRI(IntPtr h);
        [DllImport(Lib)] internal static extern IntPtr OCTNewCoordinateTransformation(IntPtr from, IntPtr to);
        [DllImport(Lib)] internal static extern int OCTTransform(IntPtr h, int count, double[] x, double[] y, double[] z);
        [DllImport(Lib)] internal static extern void VSIFree(IntPtr p);
        [DllImport(Lib)] internal static extern void CPLPushErrorHandler(ErrorHandler handler);
        [DllImport(Lib)] internal static extern void CPLPopErrorHandler();

        internal delegate void ErrorHandler(int errClass, int errNo, IntPtr message);
        /// <summary>Keeps GDAL quiet while a code is tried that may not exist.</summary>
        internal static readonly ErrorHandler Quiet = delegate { };

        /// <summary>Copies a string GDAL allocated, then frees it.</summary>
        internal static string Take(IntPtr p)
        {
            if (p == IntPtr.Zero) return "";
            string s = Marshal.PtrToStringAnsi(p);
            VSIFree(p);
            return s;
        }
    }

    /// <summary>
    /// This stub has no finalizer, so a native system is released only by Dispose; the real
    /// bindings' classes also release it when collected.
    /// </summary>
    public class SpatialReference : IDisposable
    {
        internal IntPtr Handle;

        public SpatialReference(string wkt) : this(Native.OSRNewSpatialReference(string.IsNullOrEmpty(wkt) ? null : wkt)) { }

        SpatialReference(IntPtr h)
        {
            Handle = h;
            Native.OSRSetAxisMappingStrategy(Handle, 0);    // OAMS_TRADITIONAL_GIS_ORDER
        }

        public int ExportToWkt(out string wkt)
        {
            IntPtr p;
            int err = Native.OSRExportToWkt(Handle, out p);
            wkt = Native.Take(p);
            return err;
        }

        public int ExportToPrettyWkt(out string wkt, int simplify)
        {
            IntPtr p;
            int err = Native.OSRExportToPrettyWkt(Handle, out p, simplify);
            wkt = Native.Take(p);
            return err;
        }

        public int ExportToProj4(out string proj4)
        {
            IntPtr p;
            int err = Native.OSRExportToProj4(Handle, out p);
            proj4 = Native.Take(p);
            return err;
        }

        public int ImportFromWkt(ref string wkt)
        {
            IntPtr start = Marshal.StringToHGlobalAnsi(wkt), p = start;
            try { return Native.OSRImportFromWkt(Handle, ref p); }
            finally { Marshal.FreeHGlobal(start); }
        }

        public int ImportFromProj4(string proj4) { return Native.OSRImportFromProj4(Handle, proj4); }

        /// <summary>EPSG code; a code EPSG lacks is looked up as an ESRI code (such as 102003).</summary>
        public int ImportFromEPSG(int code)
        {
            Native.CPLPushErrorHandler(Native.Quiet);
            int err = Native.OSRImportFromEPSG(Handle, code);
            if (err != 0 && Native.OSRSetFromUserInput(Handle, "ESRI:" + code) == 0) err = 0;
            Native.CPLPopErrorHandler();
            return err;
        }

        public int IsProjected() { return Native.OSRIsProjected(Handle); }
        public int IsGeographic() { return Native.OSRIsGeographic(Handle); }

        public double GetProjParm(string name, double defaultValue)
        {
            int err;
            return Native.OSRGetProjParm(Handle, name, defaultValue, out err);
        }

        public string GetAttrValue(string key, int child)
        {
            IntPtr p = Native.OSRGetAttrValue(Handle, key, child);
            return p == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(p);
        }

        public int CopyGeogCSFrom(SpatialReference source) { return Native.OSRCopyGeogCSFrom(Handle, source.Handle); }
        public SpatialReference CloneGeogCS() { return new SpatialReference(Native.OSRCloneGeogCS(Handle)); }
        public SpatialReference Clone() { return new SpatialReference(Native.OSRClone(Handle)); }
        public int MorphToESRI() { return Native.OSRMorphToESRI(Handle); }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero) Native.OSRDestroySpatialReference(Handle);
            Handle = IntPtr.Zero;
        }
    }

    /// <summary>
    /// No Dispose here, so the native transformation is never destroyed, unlike the real class,
    /// which is disposable.
    /// </summary>
    public class CoordinateTransformation
    {
        readonly IntPtr handle;
        // Kept so that the systems outlive the transformation.
        readonly SpatialReference from, to;

        public CoordinateTransformation(SpatialReference from, SpatialReference to)
        {
            this.from = from;
            this.to = to;
            handle = Native.OCTNewCoordinateTransformation(from.Handle, to.Handle);
            if (handle == IntPtr.Zero) throw new ApplicationException("No transformation between these coordinate systems");
        }

        /// <summary>Transforms xy[0], xy[1] (and xy[2] when given) in place.</summary>
        public void TransformPoint(double[] xy)
        {
            double[] x = { xy[0] }, y = { xy[1] }, z = { xy.Length > 2 ? xy[2] : 0 };
            if (Native.OCTTransform(handle, 1, x, y, z) == 0) x[0] = y[0] = double.PositiveInfinity;
            xy[0] = x[0];
            xy[1] = y[0];
            if (xy.Length > 2) xy[2] = z[0];
        }
    }
}
