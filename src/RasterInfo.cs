/*
 * Bundles a raster's row and column counts, four corner points, a double array, projection and
 * description strings, metadata and a projected flag into one struct of public fields.
 */
using System.Windows.Forms;
using System.Windows;
using System.Drawing.Imaging;
using OSGeo.GDAL;
using OSGeo.OSR;

namespace ZalsaTec
{
    public struct RasterInfo
    {
        public int rows, cols;

        public Pointd UL, LL, UR, LR;
        public double[] gt;
        public double lon0, lat0;
        public string projwkt,  proj4, desc, filename, geogCSwkt;
        public string[] metadata;
        public bool isProjected;
    }
} // namespace
