/*
 * Holds the program's coordinate reference system pair: srs, which is projected or geographic, and
 * llSRS, the geographic system beneath it, plus the two GDAL transformations between them.
 * SetLLandXY, SetLLSRS and SetXYSRS each build a candidate SpatialReference and return false,
 * leaving the current state as it was, when GDAL or the checks reject it. Only an accepted
 * candidate is handed to Use, which replaces both systems and rebuilds the transformations.
 * SetXYSRS turns a row of the Projections table and the caller's parameters into a PROJ.4 string,
 * with -999 meaning a parameter was not given. Until a projected system is set, LLtoXY and XYtoLL
 * return their input unchanged.
 */
using System;
using System.Globalization;
using OSGeo.OSR;

namespace ZalsaTec
{
    /// <summary>
    /// A map projection: the projected (XY) system and the geographic (lon/lat) system it rests
    /// on, with conversions between them. Longitude always comes first.
    /// </summary>
    public class MapProjection
    {
        /// <summary>
        /// Projections offered by the Pick list and the Best Fit candidates: name, PROJ.4 form,
        /// and the parameters each needs.
        /// </summary>
        static readonly string[,] Projections =
        {
            { "Albers Equal Area",            "+proj=aea",   "lon_0 lat_0 lat_1 lat_2" },
            { "Albers USGS Alaska",           "+proj=aea",   "lon_0 lat_0 lat_1 lat_2" },
            { "Albers USGS Hawaii",           "+proj=aea",   "lon_0 lat_0 lat_1 lat_2" },
            { "Albers USGS Lower 48",         "+proj=aea",   "lon_0 lat_0 lat_1 lat_2" },
            { "Lambert Conformal Conic",      "+proj=lcc",   "lon_0 lat_0 lat_1 lat_2" },
            { "Lambert Azimuthal Equal Area", "+proj=laea",  "lon_0 lat_0" },
            { "Transverse Mercator",          "+proj=tmerc", "lon_0 lat_0" },
            { "UTM",                          "+proj=utm",   "zone" },
            { "Mercator",                     "+proj=merc",  "lon_0 lat_ts" },
        };

        /// <summary>
        /// Marks a parameter the user left empty: Parm leaves it out of the PROJ.4 string and Check
        /// reports it as missing. CheckParmValues also compares the int zone with it, so a zone of
        /// -999 counts as not given.
        /// </summary>
        const double NotGiven = -999;

        /// <summary>
        /// Starts as an empty system, neither projected nor geographic, so SetLLSRS takes its
        /// geographic-only branch until a projection is set.
        /// </summary>
        SpatialReference srs = new SpatialReference("");
        /// <summary>
        /// Null until the first successful Set call; until then SetXYSRS uses WGS 84 (EPSG 4326)
        /// instead.
        /// </summary>
        SpatialReference llSRS;
        /// <summary>
        /// Both null whenever srs is not projected, which Transform treats as the identity.
        /// </summary>
        CoordinateTransformation toXY, toLL;

        public static string[] ProjNames
        {
            get
            {
                // Built fresh on each get, in row order, so the Pick list follows the order of
                // Projections.
                string[] names = new string[Projections.GetLength(0)];
                for (int i = 0; i < names.Length; i++) names[i] = Projections[i, 0];
                return names;
            }
        }

        public SpatialReference SRS { get { return srs; } }

        public string XYname { get; set; }

        /// <summary>
        /// Takes "EPSG:n", a PROJ.4 string or WKT; false, with nothing changed, when GDAL rejects it.
        /// </summary>
        public bool SetLLandXY(string definition)
        {
            SpatialReference t = new SpatialReference("");
            int err, code;
            // The prefix test ignores case, so "epsg:4326" works; a non-numeric code sets err to 1
            // without calling GDAL. Any other string containing "+proj" is read as PROJ.4 and
            // everything else as WKT.
            if (definition.StartsWith("EPSG:", StringComparison.OrdinalIgnoreCase))
                err = int.TryParse(definition.Substring(5), out code) ? t.ImportFromEPSG(code) : 1;
            else if (definition.Contains("+proj"))
                err = t.ImportFromProj4(definition);
            else
                err = t.ImportFromWkt(ref definition);
            // Also rejects definitions GDAL parses but that are neither projected nor geographic,
            // such as a geocentric system.
            if (err != 0 || (t.IsProjected() == 0 && t.IsGeographic() == 0)) return false;

            // For a geographic definition the clone is that same geographic system, so Use builds
            // no transformations and coordinates pass through unchanged.
            Use(t, t.CloneGeogCS());
            return true;
        }

        /// <summary>
        /// Sets the geographic system (datum) from "EPSG:n". A projected SRS keeps its projection
        /// on the new datum; with no projection yet, SRS is the geographic system.
        /// </summary>
        public bool SetLLSRS(string epsg)
        {
            SpatialReference ll = new SpatialReference("");
            int code;
            // Only an "EPSG:n" code naming a geographic system is accepted; a projected code such
            // as EPSG:32633 fails the IsGeographic test and nothing changes.
            if (!epsg.StartsWith("EPSG:", StringComparison.OrdinalIgnoreCase) || !int.TryParse(epsg.Substring(5), out code)
                || ll.ImportFromEPSG(code) != 0 || ll.IsGeographic() == 0) return false;

            SpatialReference t = ll.Clone();
            // With a projection, a clone of srs gets the new datum so its projection parameters
            // survive; if GDAL refuses the swap, the clone is dropped and the old state stays.
            // Without one, srs becomes a copy of ll.
            if (srs.IsProjected() > 0)
            {
                t = srs.Clone();
                if (t.CopyGeogCSFrom(ll) != 0) return false;
            }
            Use(t, ll);
            return true;
        }

        /// <summary>
        /// Sets the named projection on the current datum (WGS 84 when none is set yet).
        /// </summary>
        public bool SetXYSRS(string name, double lon0, double lat0, double lat1, double lat2, int zone, double scale,
            double fe, double fn)
        {
            int row = Find(name);
            // Any message from CheckParmValues makes this return false; the text itself is for
            // callers that show it.
            if (row < 0 || CheckParmValues(name, lon0, lat0, lat1, lat2, zone, scale) != "") return false;

            string p4 = Projections[row, 1];
            // UTM takes only the zone, its sign choosing the hemisphere: zone -33 gives "+proj=utm
            // +zone=33 +south". Mercator's lat0 argument is written as lat_ts.
            if (row == Find("UTM"))
                p4 += " +zone=" + Math.Abs(zone) + (zone < 0 ? " +south" : "");
            else if (row == Find("Mercator"))
                p4 += Parm("lon_0", lon0) + Parm("lat_ts", lat0) + Parm("x_0", fe) + Parm("y_0", fn);
            else
            {
                // The other rows share one form, and the four Albers rows build identical strings,
                // so their parallels come only from the arguments. lat_1 and lat_2 are added
                // whenever given, even where the row does not list them: lon0 -96, lat0 23, lat1
                // 29.5, lat2 45.5, fe and fn 0 give "+proj=aea +lat_0=23 +lon_0=-96 +lat_1=29.5
                // +lat_2=45.5 +x_0=0 +y_0=0".
                p4 += Parm("lat_0", lat0) + Parm("lon_0", lon0) + Parm("lat_1", lat1) + Parm("lat_2", lat2);
                // Only Transverse Mercator takes the scale factor, although CheckParmValues
                // validates it for every projection.
                if (row == Find("Transverse Mercator")) p4 += Parm("k", scale);
                p4 += Parm("x_0", fe) + Parm("y_0", fn);
            }

            SpatialReference t = new SpatialReference("");
            // The new projection sits on the current datum.
            SpatialReference ll = llSRS;
            if (ll == null)
            {
                ll = new SpatialReference("");
                ll.ImportFromEPSG(4326);
            }
            // The ellipsoid and units in the string only let GDAL parse it; CopyGeogCSFrom then
            // replaces that geographic part with ll's datum.
            if (t.ImportFromProj4(p4 + " +ellps=WGS84 +units=m +no_defs") != 0 || t.CopyGeogCSFrom(ll) != 0) return false;

            Use(t, ll);
            // Set only on this path; SetLLandXY and SetLLSRS leave it as it was.
            XYname = name;
            return true;
        }

        public void ParmsNeeded(string name, out bool lon0, out bool lat0, out bool lat1, out bool lat2, out bool zone,
            out bool alpha)
        {
            int row = Find(name);
            // An unknown name yields all false, since "" contains none of the keys.
            string needs = row < 0 ? "" : Projections[row, 2];
            lon0 = needs.Contains("lon_0");
            // Mercator lists lat_ts, which is entered through the lat0 value; no row needs alpha.
            lat0 = needs.Contains("lat_0") || needs.Contains("lat_ts");
            lat1 = needs.Contains("lat_1");
            lat2 = needs.Contains("lat_2");
            zone = needs.Contains("zone");
            alpha = false;
        }

        /// <summary>
        /// "" when every parameter the projection needs is given and in range; otherwise one line
        /// per problem.
        /// </summary>
        public string CheckParmValues(string name, double lon0, double lat0, double lat1, double lat2, int zone, double scale)
        {
            bool needLon0, needLat0, needLat1, needLat2, needZone, needAlpha;
            ParmsNeeded(name, out needLon0, out needLat0, out needLat1, out needLat2, out needZone, out needAlpha);
            // For an unknown name every need is false, so only this line and the scale line can
            // appear.
            string msg = Find(name) < 0 ? "Unknown projection " + name + "\n" : "";
            // Each check adds at most one line: lat_1 = 95 gives "lat_1 not in range [-90, 90]",
            // and -999 gives "Missing value for lat_1".
            msg += Check(needLon0, "lon_0", lon0, 180) + Check(needLat0, "lat_0", lat0, 90)
                 + Check(needLat1, "lat_1", lat1, 90) + Check(needLat2, "lat_2", lat2, 90);
            if (needZone && (zone == NotGiven || zone == 0 || Math.Abs(zone) > 60))
                msg += "UTM zone must be 1 to 60, negative for the southern hemisphere\n";
            // Checked for every projection, so callers must pass a positive scale, such as 1, even
            // where it is unused.
            if (scale <= 0) msg += "Scale factor must be positive\n";
            return msg;
        }

        /// <summary>
        /// X is longitude and Y latitude, in degrees, on llSRS.
        /// </summary>
        public Pointd LLtoXY(Pointd lonlat)
        {
            return Transform(toXY, lonlat.X, lonlat.Y);
        }

        public Pointd XYtoLL(Pointd xy)
        {
            return Transform(toLL, xy.X, xy.Y);
        }

        public Pointd XYtoLL(double x, double y)
        {
            return Transform(toLL, x, y);
        }

        /// <summary>
        /// Replaces both systems together so srs and llSRS always match; the transformations are
        /// cleared first so that a geographic xy keeps none from an earlier projection.
        /// </summary>
        void Use(SpatialReference xy, SpatialReference ll)
        {
            srs = xy;
            llSRS = ll;
            toXY = toLL = null;
            if (xy.IsProjected() > 0)
            {
                toXY = new CoordinateTransformation(ll, xy);
                toLL = new CoordinateTransformation(xy, ll);
            }
        }

        /// <summary>A geographic (or empty) SRS maps each point to itself.</summary>
        static Pointd Transform(CoordinateTransformation ct, double x, double y)
        {
            double[] p = { x, y };
            // TransformPoint writes the result back into p.
            if (ct != null) ct.TransformPoint(p);
            return new Pointd(p[0], p[1]);
        }

        static int Find(string name)
        {
            // Exact, case-sensitive match on the display name; the first matching row wins.
            for (int i = 0; i < Projections.GetLength(0); i++)
                if (Projections[i, 0] == name) return i;
            return -1;
        }

        static string Parm(string key, double value)
        {
            // "R" with the invariant culture writes a round-trippable number with a point as
            // decimal separator in any locale, e.g. 29.5 gives " +lat_1=29.5".
            return value == NotGiven ? "" : " +" + key + "=" + value.ToString("R", CultureInfo.InvariantCulture);
        }

        static string Check(bool needed, string key, double value, double limit)
        {
            if (!needed) return "";
            if (value == NotGiven) return "Missing value for " + key + "\n";
            // limit is 180 for longitude and 90 for latitudes; the bounds themselves pass.
            if (Math.Abs(value) > limit) return key + " not in range [" + -limit + ", " + limit + "]\n";
            return "";
        }
    }
}
