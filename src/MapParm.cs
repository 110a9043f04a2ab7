/*
 * Names six map parameters, lon_0 through GCSindex, as enum keys.
 */
using System.Windows.Forms;
using System.Windows;
using System.Drawing;
using OSGeo.GDAL;
using OSGeo.OSR;
using Point = System.Drawing.Point;

namespace ZalsaTec
{
    public enum MapParm
    {
        lon_0,
        lat_0,
        lat_1,
        lat_2,
        UTMzone,
        GCSindex
    }
} // namespace
