/*
 * Estimates a UV position for a new XY point from existing marks. It ranks the marks by squared
 * distance, pushing those without a positive UV to the end, and passes the three nearest to
 * Extrapolator.FindQfromP. The result is rounded to an integer Point, or is (0,0) when fewer than
 * three usable marks exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows;
using System.Drawing;
using System.Drawing.Imaging;
using OSGeo.GDAL;
using OSGeo.OSR;
using Point = System.Drawing.Point;

namespace ZalsaTec
{
    static class UVGuesser
    {
        public struct PWORK
        {
            public Pointd LL, XY, UV;
            public double d;
            PWORK(Pointd ll, Pointd xy, Pointd uv, double dist)
            {
                LL = ll;
                XY = xy;
                UV = uv;
                d = dist;
            }
        }
        public static Point GuessUV(Pointd xyNew, List<MarkBox> Marks)
        {
            // Three reference points are the minimum the extrapolator takes, so with fewer marks
            // no estimate is attempted.
            if (Marks.Count < 3) return new Point(0, 0) ;

            PWORK[] WKA = new PWORK[Marks.Count];

            for (int i = 0; i < Marks.Count; i++)
            {
                WKA[i].LL = Marks[i].MarkLonLat;
                WKA[i].XY = Marks[i].MarkXY;
                WKA[i].UV.X = Marks[i].MarkUV.X;
                WKA[i].UV.Y = Marks[i].MarkUV.Y;
                // A mark with a zero or negative UV coordinate gets a distance of 1e50 so it sorts
                // last. Squared distance is enough because only the ordering matters.
                if (WKA[i].UV.X > 0 && WKA[i].UV.Y > 0)
                {
                    WKA[i].d = Math.Pow(xyNew.X - Marks[i].MarkXY.X, 2) + Math.Pow(xyNew.Y - Marks[i].MarkXY.Y, 2);
                }
                else
                    WKA[i].d = 1e50;
            }
            if (WKA.Length < 3) return new Point(0, 0);

            Array.Sort(WKA, (pA, pB) => pA.d.CompareTo(pB.d));

            Pointd retPt;
            // If even the third-nearest mark still holds the 1e50 sentinel, fewer than three marks
            // have a positive UV. In that case the result falls back to (0,0).
            if (WKA[2].d > 1e40) retPt.X = retPt.Y = 0;
            else retPt = Extrapolator.FindQfromP(WKA[0].XY, WKA[1].XY, WKA[2].XY, WKA[0].UV, WKA[1].UV, WKA[2].UV, xyNew);
            return new Point((int)Math.Round(retPt.X), (int)Math.Round(retPt.Y));
        } // GuessUV
    } // class
} // namespace
