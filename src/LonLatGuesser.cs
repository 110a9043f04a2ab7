/*
 * Estimates the longitude/latitude of a new image pixel from marks that pair image pixels with
 * known lon/lat. Each GuessLonLat call copies the marks into the shared pWork array and sorts them
 * by squared pixel distance to the new pixel. It then interpolates from the two or three nearest,
 * using an exact affine fit for three points or per-axis slopes for two, and works either directly
 * in lon/lat or in a map projection's planar XY. Each call also shrinks the rounding step to the
 * smallest nonzero spacing between marks and keeps it for later calls, and RoundToMinutes snaps
 * the result to that step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Mapack;

namespace ZalsaTec
{
    /// <summary>
    /// This class takes a list of MarkBox objects which associate known points on the map with known UV locations on 
    /// the source image.  It then computes the apparent map lon lat of some new UV image point.
    /// </summary>
    public class LonLatGuesser
    {
        /// <summary>
        /// Scratch array rebuilt on every GuessLonLat call; it holds one entry per mark and is
        /// sorted nearest-first.
        /// </summary>
        private PWORK[] pWork;

        public double LongitudeRoundMinutes
        {
            get
            {
                return LonRoundMinutes;
            }
            set
            {
                LonRoundMinutes = value;
            }
        }

        public double LatitudeRoundMinutes
        {
            get
            {
                return LatRoundMinutes;
            }
            set
            {
                LatRoundMinutes = value;
            }
        }

        /// <summary>
        /// The 60-minute initializers are replaced by every constructor: the default one sets 0,
        /// which means no rounding.
        /// </summary>
        double LonRoundMinutes = 60;
        double LatRoundMinutes = 60;

        public LonLatGuesser()
        {
            LonRoundMinutes = 0;
            LatRoundMinutes = 0;
        }

        public LonLatGuesser(double LonRoundMinutes, double LatRoundMinutes)
        {
            this.LonRoundMinutes = LonRoundMinutes;
            this.LatRoundMinutes = LatRoundMinutes;
        }

        /// <summary>
        /// Honors a projection
        /// </summary>

        public Pointd GuessLonLat(Point UVnew, List<MarkBox> Marks, string Proj4String)
        {
            MapProjection MapP = new MapProjection();

            // A string shorter than 5 characters, or one SetLLandXY rejects, falls back to
            // unprojected interpolation in raw lon/lat.
            if (Proj4String.Length < 5 || !(MapP.SetLLandXY(Proj4String)))
                return GuessLonLat(UVnew, Marks);
            else
            {
                return GuessLonLat(UVnew, Marks, MapP);
            }
        }

        /// <summary>
        /// Honors a projection
        /// </summary>
        /// <param name="UVnew"></param>
        /// <param name="Marks"></param>
        /// <param name="Proj"></param>
        /// <returns></returns>

        public Pointd GuessLonLat(Point UVnew, List<MarkBox> Marks, MapProjection Proj)
        {
            // With no marks there is nothing to interpolate, and one mark can only echo its own
            // lon/lat.
            if (Marks.Count == 0)
                return new Pointd(0, 0);
            else if (Marks.Count == 1)
                return new Pointd(Marks[0].MarkLonLat.X, Marks[0].MarkLonLat.Y);

            pWork = new PWORK[Marks.Count];

            int i, j;

            Pointd LLNew;

            // The search starts at the current step in degrees and can only shrink it. A step of 0
            // stays 0, because no spacing is below 0, so rounding stays disabled.
            double DeltaLXMin = LonRoundMinutes / 60;
            double DeltaLYMin = LatRoundMinutes / 60;

            for (i = 0; i < Marks.Count; i++)
            {
                pWork[i].LL = Marks[i].MarkLonLat;
                pWork[i].UV = Marks[i].MarkUV;
                pWork[i].d = Math.Pow(UVnew.X - Marks[i].MarkUV.X, 2) + Math.Pow(UVnew.Y - Marks[i].MarkUV.Y, 2);
                // XY is filled only on this projected path; GuessLonLat without a projection
                // leaves it at default.
                pWork[i].XY = Proj.LLtoXY(pWork[i].LL);

                for (j = i + 1; j < Marks.Count; j++)
                {
                    double dLX = Math.Abs(Marks[i].MarkLonLat.X - Marks[j].MarkLonLat.X);
                    double dLY = Math.Abs(Marks[i].MarkLonLat.Y - Marks[j].MarkLonLat.Y);

                    // Example: a step of 60 minutes starts at 1 degree; marks at lon 10.0 and
                    // 10.25 give 0.25, so the step becomes 15.0 minutes. Spacings of 1e-10 or less
                    // are treated as the same coordinate.
                    if (dLX > 1e-10 && dLX < DeltaLXMin)
                        DeltaLXMin = dLX;

                    if (dLY > 1e-10 && dLY < DeltaLYMin)
                        DeltaLYMin = dLY;
                }
            }

            // The new step persists into later calls. A spacing under 0.05 minute rounds to 0.0,
            // which turns rounding off from then on.
            LonRoundMinutes = Math.Round(DeltaLXMin * 60, 1);
            LatRoundMinutes = Math.Round(DeltaLYMin * 60, 1);

            // Ascending squared distance puts the nearest marks at indices 0, 1 and 2, which the
            // interpolation below uses.
            Array.Sort(pWork, delegate(PWORK pA, PWORK pB) { return pA.d.CompareTo(pB.d); });

            Pointd PNew = new Pointd(1e50, 1e50);

            // Unlike the unprojected path, the three nearest marks are used as they are, with no
            // search for non-collinear ones.
            if (pWork.Length == 2)
            {
                PNew = GuessXY(pWork[0].UV, pWork[1].UV,
                    pWork[0].XY, pWork[1].XY, UVnew);
            }
            else
            {
                PNew = GuessXY(pWork[0].UV, pWork[1].UV, pWork[2].UV,
                    pWork[0].XY, pWork[1].XY, pWork[2].XY, UVnew);
            }

            LLNew = Proj.XYtoLL(PNew);

            // If the projection's inverse yields a non-finite point, the nearest mark's lon/lat is
            // returned instead.
            if (double.IsInfinity(LLNew.X) || double.IsNaN(LLNew.X) | double.IsInfinity(LLNew.Y) || double.IsNaN(LLNew.Y))
            {
                return pWork[0].LL;
            }

            LLNew = RoundToMinutes(LLNew);

            if (double.IsInfinity(LLNew.X) || double.IsNaN(LLNew.X) | double.IsInfinity(LLNew.Y) || double.IsNaN(LLNew.Y))
            {
                return pWork[0].LL;
            }

            return LLNew;
        }

        public Pointd GuessLonLat(Point UVnew, List<MarkBox> Marks)
        {
            if (Marks.Count == 0)
                return new Pointd(0, 0);
            else if (Marks.Count == 1)
                return new Pointd(Marks[0].MarkLonLat.X, Marks[0].MarkLonLat.Y);

            pWork = new PWORK[Marks.Count];

            int i, j;

            double DeltaLXMin = LonRoundMinutes / 60;
            double DeltaLYMin = LatRoundMinutes / 60;

            for (i = 0; i < Marks.Count; i++)
            {
                pWork[i].LL = Marks[i].MarkLonLat;
                pWork[i].UV = Marks[i].MarkUV;
                pWork[i].d = Math.Pow(UVnew.X - Marks[i].MarkUV.X, 2) + Math.Pow(UVnew.Y - Marks[i].MarkUV.Y, 2);

                for (j = i + 1; j < Marks.Count; j++)
                {
                    double DeltaLX, DeltaLY;

                    DeltaLX = Math.Abs(Marks[i].MarkLonLat.X - Marks[j].MarkLonLat.X);
                    DeltaLY = Math.Abs(Marks[i].MarkLonLat.Y - Marks[j].MarkLonLat.Y);

                    if (DeltaLX > 1e-10 && DeltaLX < DeltaLXMin)
                        DeltaLXMin = DeltaLX;

                    if (DeltaLY > 1e-10 && DeltaLY < DeltaLYMin)
                        DeltaLYMin = DeltaLY;
                }
            }

            LonRoundMinutes = Math.Round(DeltaLXMin * 60, 1);
            LatRoundMinutes = Math.Round(DeltaLYMin * 60, 1);

            Array.Sort(pWork, delegate(PWORK p1, PWORK p2) { return p1.d.CompareTo(p2.d); });

            // Two marks allow only the per-axis slope estimate.
            if (Marks.Count == 2)
                return GuessLL(pWork[0].UV, pWork[1].UV,
                                                pWork[0].LL, pWork[1].LL, UVnew);

            // Looks for the first mark from index 2 on such that the three points neither all
            // share one longitude nor all share one latitude. Example: if marks 0 and 1 are at lon
            // 10, a candidate at lon 10 is skipped.
            for (i = 2; i < Marks.Count; i++)
            {
                if ((pWork[0].LL.X != pWork[i].LL.X || pWork[0].LL.X != pWork[1].LL.X) && (pWork[0].LL.Y != pWork[i].LL.Y || pWork[0].LL.Y != pWork[1].LL.Y))
                    break;
            }

            // If no mark qualified, the loop ran to the end, and the third-nearest mark is used
            // anyway.
            if (i >= Marks.Count)
                return GuessLL(pWork[0].UV, pWork[1].UV, pWork[2].UV, pWork[0].LL, pWork[1].LL, pWork[2].LL, UVnew);
            else
                return GuessLL(pWork[0].UV, pWork[1].UV, pWork[i].UV, pWork[0].LL, pWork[1].LL, pWork[i].LL, UVnew);

        }

        private Pointd GuessLL(Point UV0, Point UV1, Point UV2, Pointd LL0, Pointd  LL1, Pointd LL2, Point UVnew)
        {
            Pointd xNew = GuessXY(UV0, UV1, UV2, LL0, LL1, LL2, UVnew);

            return RoundToMinutes(xNew);                       
        }

        /// <summary>
        /// Linear estimate of XY at UVnew
        /// </summary>
        /// <param name="UV0"></param>
        /// <param name="UV1"></param>
        /// <param name="UV2"></param>
        /// <param name="XY0"></param>
        /// <param name="XY1"></param>
        /// <param name="XY2"></param>
        /// <param name="UVnew"></param>
        /// <returns></returns>
        private Pointd GuessXY(Point UV0, Point UV1, Point UV2, Pointd XY0, Pointd XY1, Pointd XY2, Point UVnew)
        {
            // Solves A·b = x, where the rows of A are the pixel offsets of points 1 and 2 from
            // point 0, and the rows of x are their XY offsets. Column 0 of b holds dX/du and
            // dX/dv, and column 1 holds dY/du and dY/dv.
            Matrix A = new Matrix(2, 2);
            Matrix b, x = new Matrix(2, 2);

            A[0, 0] = UV1.X - UV0.X;
            A[0, 1] = UV1.Y - UV0.Y;
            A[1, 0] = UV2.X - UV0.X;
            A[1, 1] = UV2.Y - UV0.Y;

            // Pixel coordinates are integers, so this catches three pixels that lie on one line.
            // The nearest point is then returned unchanged after a message box.
            if (Math.Abs(A.Determinant) < 1e-6)
            {
                // this could happen if the values are exactly on a line

                MessageBox.Show(String.Format("Singular A in Ax=b. Determinant:  {0}", A.Determinant),
                    "Non-fatal Error in LonLatGuesser", MessageBoxButtons.OK);

                return new Pointd(XY0.X, XY0.Y);
            }
                        
            x[0, 0] = XY1.X - XY0.X;         // X
            x[0, 1] = XY1.Y - XY0.Y;         // Y
            x[1, 0] = XY2.X - XY0.X;
            x[1, 1] = XY2.Y - XY0.Y;

            b = A.Solve(x);

            // Example: UV0=(0,0), UV1=(10,0), UV2=(0,10) with XY0=(0,0), XY1=(1,0), XY2=(0,2) give
            // b=[0.1 0; 0 0.2]. UVnew=(5,5) then yields (0.5, 1.0).
            double xNew = XY0.X + b[0,0] * (UVnew.X - UV0.X) + (b[1,0] * (UVnew.Y - UV0.Y));
            double yNew = XY0.Y + b[0,1] * (UVnew.X - UV0.X) + (b[1,1] * (UVnew.Y - UV0.Y));

            return new Pointd(xNew, yNew);
        }

        private Pointd GuessLL(Point UV0, Point UV1, Pointd LL0, Pointd LL1, Point UVnew)
        {
            double YNew, XNew;
            double deltaX, deltaY;

            // Pixel coordinates are integers, so a difference under 0.001 means the two pixels
            // share that axis, and its slope is set to 0 rather than divided by zero.
            deltaX = (Math.Abs(UV1.X - UV0.X) < 0.001) ? 0 : (LL1.X - LL0.X) / (UV1.X - UV0.X);
            deltaY = (Math.Abs(UV1.Y - UV0.Y) < 0.001) ? 0 : (LL1.Y - LL0.Y) / (UV1.Y - UV0.Y);

            if (Math.Abs(deltaY) > 1e-20)
            {
                YNew = LL0.Y + ((UVnew.Y - UV0.Y) * deltaY);
            }
            else
            {
                // With no latitude slope, the longitude slope is borrowed and scaled by
                // cos(latitude), with latitude falling as v grows. Example: deltaX=0.01, lat 60,
                // Δv=20 gives 60 − 20·0.01·0.5 = 59.9.
                YNew = LL0.Y - ((UVnew.Y - UV0.Y) * Math.Abs(deltaX) * Math.Cos(LL0.Y * Math.PI / 180));
            }

            if (Math.Abs(deltaX) > 1e-20)
            {
                XNew = LL0.X + ((UVnew.X - UV0.X) * deltaX);
            }
            else
            {
                // With no longitude slope, the latitude slope is divided by cos(latitude). If both
                // slopes are 0, the result is LL0.
                XNew = LL0.X + ((UVnew.X - UV0.X) * Math.Abs(deltaY) / Math.Cos(LL0.Y * Math.PI / 180));
            }

            Pointd llNew = new Pointd();
            llNew = RoundToMinutes(new Pointd(XNew, YNew));

            return llNew;
        }

        /// <summary>
        /// Simple linear estimate of XY
        /// </summary>
        /// <param name="UV0"></param>
        /// <param name="UV1"></param>
        /// <param name="P0"></param>
        /// <param name="P1"></param>
        /// <param name="UVnew"></param>
        /// <returns></returns>
        private Pointd GuessXY(Point UV0, Point UV1, Pointd P0, Pointd P1, Point UVnew)
        {
            double YNew, XNew;
            double deltaX, deltaY;

            // This is the same two-point scheme in planar XY, so the borrowed slope is used
            // without the cosine correction.
            deltaX = (Math.Abs(UV1.X - UV0.X) < 0.001) ? 0 : (P1.X - P0.X) / (UV1.X - UV0.X);
            deltaY = (Math.Abs(UV1.Y - UV0.Y) < 0.001) ? 0 : (P1.Y - P0.Y) / (UV1.Y - UV0.Y);

            if (Math.Abs(deltaY) > 1e-20)
            {
                YNew = P0.Y + ((UVnew.Y - UV0.Y) * deltaY);
            }
            else
            {
                YNew = P0.Y - ((UVnew.Y - UV0.Y) * Math.Abs(deltaX));
            }

            if (Math.Abs(deltaX) > 1e-20)
            {
                XNew = P0.X + ((UVnew.X - UV0.X) * deltaX);
            }
            else
            {
                XNew = P0.X + ((UVnew.X - UV0.X) * Math.Abs(deltaY));
            }

            return new Pointd(XNew, YNew);
        }

        public Pointd RoundToMinutes(Pointd P)
        {
            if (double.IsNaN(P.X) || double.IsInfinity(P.X) ||
                double.IsNaN(P.Y) || double.IsInfinity(P.Y))
            {
                return P;
            }

            // Works on the magnitude in arc-seconds so that the remainder is sign-independent; the
            // sign is restored afterwards.
            double TmpX = Math.Abs(P.X) * 3600;
            double TmpY = Math.Abs(P.Y) * 3600;
            // IEEERemainder measures from the nearest multiple of the step, so subtracting it
            // rounds to the nearest step rather than down. Example: 10.12° with a 15-minute step
            // gives 36432 s, remainder 432 of 900, and the result is 10.0°.
            double DXMinutes = Math.IEEERemainder(TmpX, LonRoundMinutes * 60);
            double DYMinutes = Math.IEEERemainder(TmpY, LatRoundMinutes * 60);

            // if Round is 0, then no rounding is to be done.

            double dX;
            // When the step is 0 the remainder computed above is not used and the coordinate
            // passes through as it is.
            if (LongitudeRoundMinutes > 0)
                dX = (Math.Sign(P.X) * (TmpX - DXMinutes) / 3600);
            else
                dX = P.X;
            double dY;
            if (LatitudeRoundMinutes > 0)
                dY = (Math.Sign(P.Y) * (TmpY - DYMinutes) / 3600);
            else
                dY = P.Y;
            return new Pointd(dX, dY);
        }

        /// <summary>
        /// Per-mark working record: its lon/lat, projected XY, pixel, and d, the squared pixel
        /// distance to the point being guessed.
        /// </summary>
        public struct PWORK
        {
            public Pointd LL;
            public Pointd XY;
            public Point UV;
            public double d;
        }
    }
}
