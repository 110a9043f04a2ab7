using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mapack;

namespace ZalsaTec
{
    /// <summary>
    /// Class to do a Least Squares fit of the map image to a mapping equation.
    /// </summary>
    public class LSFitImageToMap
    {
        /// <summary>
        /// Computed polynomial coefficients for the Image2Map equation
        /// Returns NULL if it is invalid.
        /// </summary>
        public Mapack.Matrix UV2XYPoly
        {
            get
            {
                return polyFituv2xy;
            }
            set { }
        }

        public Mapack.Matrix XY2UVPoly
        {
            get
            {
                return polyFitxy2uv;
            }
            set { }
        }

        public Mapack.Matrix ScaleUVForward
        {
            get
            {
                return ScaleUV.TForward;
            }
            set { }
        }

        public Mapack.Matrix ScaleUVInverse
        {
            get
            {
                return ScaleUV.TInverse;
            }
            set { }
        }

        public Mapack.Matrix ScaleXYForward
        {
            get
            {
                return ScaleXY.TForward;
            }
            set { }
        }

        public Mapack.Matrix ScaleXYInverse
        {
            get
            {
                return ScaleXY.TInverse;
            }
            set { }
        }

        Affine ScaleUV;
        Affine ScaleXY;

        /// <summary>
        /// Least squares fit polynomial solution.  Includes a translation and
        /// a scaler to get the problem well-centered.
        ///     Column 0 holds the U coefficients, column 1 the V coefficients.
        /// </summary>
        Mapack.Matrix polyFitxy2uv;

        /// <summary>
        /// Least squares fit polynomial solution
        /// </summary>
        Mapack.Matrix polyFituv2xy;

        // \f$ x = a + b*u + c*v + d*u^2 + e*v^2 + f*uv \f$
        private int order;                  
        private double u0;
        private double uScale;
        private double v0;
        private double vScale;
        private double x0;
        private double xScale;
        private double y0;
        private double yScale;
        public bool IsValid;

        public int Order
        {
            get
            {
                return order;
            }
            set { }
        }

        public LSFitImageToMap()
        {
            ScaleUV = new Affine();
            ScaleXY = new Affine();
        }
                
        /// <summary>
        /// Simple method to find the Image pixel (uhat, vhat) associated with a map point (x,y).
        /// </summary>
        /// <param name="XY"></param>
        /// <returns></returns>
        public Pointd xy2uv(Pointd XY)
        {
            Pointd UV = new Pointd();

            xy2uv(XY.X, XY.Y, out UV.X, out UV.Y);

            return UV;
        }

        /// <summary>
        /// Simple method to find the map point (xhat, yhat) associated with an Image pixel (u, v).
        /// </summary>
        /// <param name="UV"></param>
        /// <returns></returns>
        public Pointd uv2xy(Pointd UV)
        {
            Pointd XY = new Pointd();

            uv2xy(UV.X, UV.Y, out XY.X, out XY.Y);

            return XY;
        }

        /// <summary>
        /// Perform a least squares fit of the MarkBox points by fitting to the image coordinates.
        /// </summary>
        /// <param name="MarkBox">List of points</param>
        /// <param name="jSkip"></param>
        /// <param name="ForceLinear"></param>
        /// <returns>Root mean square of the image error.</returns>
        public double Fit(List<MarkBox> MarkBox, int jSkip, bool ForceLinear)
        {
            // A jSkip inside the list means leave-one-out: the skipped mark is fitted without and
            // then predicted as a cross-check. Any other value fits all marks.
            bool IsCross = (jSkip >= 0 && jSkip < MarkBox.Count);
            IsValid = false;
            int N;
            int nTerms = 6;

            if (IsCross)
                N = MarkBox.Count-1;            // number of rows in our least squares equation
            else
                N = MarkBox.Count;

            // Fewer than three usable equations cannot fix even the three linear terms. Every
            // mark's predictions are flagged as (-1,-1), and -999 is returned as a sentinel.
            if (N < 3)
            {
                        for (int i = 0; i < MarkBox.Count; i++)
                        {
                            MarkBox[i].MarkUVHat = new Pointd(-1, -1);
                            MarkBox[i].MarkUVHatCross = new Pointd(-1, -1);
                        }
                return -999;
            }

            // The quadratic form needs six terms, so fewer than six equations, or a forced linear
            // fit, drops to the plane a+bu+cv.
            if (N < 6 ||  ForceLinear)
            {
                nTerms = 3;
                order = 1;
            }
            else
            {
                nTerms = 6;
                order = 2; 
            }

            Mapack.Matrix xMatrix = new Mapack.Matrix(N, nTerms), xMatrixI = new Mapack.Matrix(N, nTerms);
            Mapack.Matrix uvMatrix = new Mapack.Matrix(N, 2), uvMatrixI = new Mapack.Matrix(N, 2);
            int Rank, Nullity;

            // Scaling comes from every mark, including a skipped one, so cross-check fits share
            // one normalization.
            if (BuildScalers(MarkBox) == false)
            {
                return double.PositiveInfinity;
            }

            int q = 0;
 
            for (int j = 0; j < MarkBox.Count; j++)
            {
                if (j == jSkip)
                    continue;

                double M, N_;
                // Both sides are normalized to roughly unit range before forming squared terms,
                // which keeps the normal equations well conditioned.
                ScaleXY.Forward(MarkBox[j].MarkXY.X, MarkBox[j].MarkXY.Y, out M, out N_);

                double u, v;
                ScaleUV.Forward(MarkBox[j].MarkUV.X, (double)(MarkBox[j].MarkUV.Y), out u, out v);

                xMatrix[q, 0] = 1.0;
                xMatrix[q, 1] = M;              // x
                xMatrix[q, 2] = N_;             // y

                xMatrixI[q, 0] = 1.0;
                xMatrixI[q, 1] = u;
                xMatrixI[q, 2] = v;

                if (nTerms > 5)
                {
                    xMatrix[q, 3] = M * M;
                    xMatrix[q, 4] = N_ * N_;
                    xMatrix[q, 5] = M * N_;

                    xMatrixI[q, 3] = u * u;
                    xMatrixI[q, 4] = v * v;
                    xMatrixI[q, 5] = u * v;
                }

                uvMatrix[q, 0] = u;
                uvMatrix[q, 1] = v;

                uvMatrixI[q, 0] = M;
                uvMatrixI[q, 1] = N_;

                q++;
            }

            // Guards against a jSkip that matched no row, which would leave the matrices short.
            if (q != N)
                throw new ArgumentException("Error building Least Squares matrices");

            double ErrorNorm;

            // LU of a non-square N-by-k matrix is used only as a quick rank test. A singular
            // result abandons the fit with +infinity.
            LuDecomposition Puvd = new LuDecomposition(uvMatrix);

            if (!Puvd.NonSingular)
            {
                return double.PositiveInfinity;
            }

            Puvd = new LuDecomposition(xMatrix);

            if (!Puvd.NonSingular)
            {
                return double.PositiveInfinity;
            }

            try
            {
                // SVD gives the least-squares solution of the overdetermined system. Rows are the
                // polynomial terms, columns are u and v.
                SingularValueDecomposition Solveit = new SingularValueDecomposition(xMatrix);
                polyFitxy2uv = Solveit.Solve(uvMatrix, out Rank, out Nullity);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return double.PositiveInfinity;
            }

            Puvd = new LuDecomposition(uvMatrixI);

            if (!Puvd.NonSingular)
            {
                return double.PositiveInfinity;
            }

            Puvd = new LuDecomposition(xMatrixI);

            if (!Puvd.NonSingular)
            {
                return double.PositiveInfinity;
            }

            try
            {
                SingularValueDecomposition Solveit = new SingularValueDecomposition(xMatrixI);
 
                polyFituv2xy = Solveit.Solve(uvMatrixI, out Rank, out Nullity);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return double.PositiveInfinity;
            }

            // In a cross-check only the skipped mark gets its *HatCross values, and the error is
            // its plain pixel distance, not an RMS.
            if (IsCross)
            {
                // Reconstitute the cross marks and leave the valid marks untouched
                double UhatC, VhatC, XhatC, YhatC;

                xy2uv(MarkBox[jSkip].MarkXY.X, MarkBox[jSkip].MarkXY.Y, out UhatC, out VhatC);
                uv2xy(MarkBox[jSkip].MarkUV.X, (double)(MarkBox[jSkip].MarkUV.Y), out XhatC, out YhatC);
                MarkBox[jSkip].MarkUVHatCross = new Pointd(UhatC, VhatC);
                MarkBox[jSkip].MarkXYHatCross = new Pointd(XhatC, YhatC);

                ErrorNorm = Math.Pow(MarkBox[jSkip].MarkUV.X - UhatC, 2) + Math.Pow(MarkBox[jSkip].MarkUV.Y - VhatC, 2);

                // A leave-one-out fit omits one mark, so it is not marked valid for general use.
                IsValid = false; // overall, it can't be trusted as it might not be used.

                return Math.Sqrt(ErrorNorm);
            }

            ErrorNorm = 0;
            for (int i = 0; i < MarkBox.Count; i++)
            {
                double UhatC, VhatC, XhatC, YhatC;

                xy2uv(MarkBox[i].MarkXY.X, MarkBox[i].MarkXY.Y, out UhatC, out VhatC);
                uv2xy(MarkBox[i].MarkUV.X, (double)(MarkBox[i].MarkUV.Y), out XhatC, out YhatC); 
                MarkBox[i].MarkUVHat = new Pointd(UhatC, VhatC);
                MarkBox[i].MarkXYHat = new Pointd(XhatC, YhatC);

                ErrorNorm += Math.Pow(MarkBox[i].MarkUV.X - UhatC, 2) + Math.Pow(MarkBox[i].MarkUV.Y - VhatC, 2);
            }

            IsValid = true;

            // RMS pixel error over all marks. Two marks off by 3 and 4 pixels give sqrt(25/2),
            // about 3.54.
            return Math.Sqrt(ErrorNorm / (double)MarkBox.Count);
        }

        /// <summary>
        /// Calculates (uhat, vhat) from (X, Y) using a forward scale
        /// the polynomial fit and a backward scale.
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="uhat"></param>
        /// <param name="vhat"></param>
        public void xy2uv(double X, double Y, out double uhat, out double vhat)
        {
            // Both fitted polynomials live in scaled space, so input is scaled forward and the
            // result is mapped back by the UV inverse.
            double x, y;

            ScaleXY.Forward(X, Y, out x, out y);

            double utmp = polyFitxy2uv[0, 0] + polyFitxy2uv[1, 0] * x + polyFitxy2uv[2, 0] * y;
            double vtmp = polyFitxy2uv[0, 1] + polyFitxy2uv[1, 1] * x + polyFitxy2uv[2, 1] * y;

            // Row count tells the fitted order: six rows carry the quadratic terms, three rows are
            // linear only.
            if (polyFitxy2uv.Rows > 5)
            {
                utmp += polyFitxy2uv[3, 0] * x * x + polyFitxy2uv[4, 0] * y * y + polyFitxy2uv[5, 0] * x * y;
                vtmp += polyFitxy2uv[3, 1] * x * x + polyFitxy2uv[4, 1] * y * y + polyFitxy2uv[5, 1] * x * y;
            }

            ScaleUV.Inverse(utmp, vtmp, out uhat, out vhat);
        }

        /// <summary>
        /// Image to Map.  Calculates (xhat, yhat) from (U, V) using a forward scale
        /// the polynomial fit and a backward scale.
        /// </summary>
        /// <param name="U"></param>
        /// <param name="V"></param>
        /// <param name="xhat"></param>
        /// <param name="yhat"></param>
        public void uv2xy(double U, double V, out double xhat, out double yhat)
        {
            double x, y, u, v;

            ScaleUV.Forward(U, V, out u, out v);

            x = polyFituv2xy[0, 0] + polyFituv2xy[1, 0] * u + polyFituv2xy[2, 0] * v;
            y = polyFituv2xy[0, 1] + polyFituv2xy[1, 1] * u + polyFituv2xy[2, 1] * v;

            if (polyFituv2xy.Rows > 5)
            {
                x += polyFituv2xy[3, 0] * u * u + polyFituv2xy[4, 0] * v * v + polyFituv2xy[5, 0] * u * v;
                y += polyFituv2xy[3, 1] * u * u + polyFituv2xy[4, 1] * v * v + polyFituv2xy[5, 1] * u * v;
            }

            ScaleXY.Inverse(x, y, out xhat, out yhat);
        }

        /// <summary>
        /// Checks how well the forward and inverse fits undo each other at a known point.
        /// </summary>
        /// <param name="KnownUV"></param>
        /// <param name="KnownXY"></param>
        /// <param name="errUV"></param>
        /// <param name="errXY"></param>
        public void TestForInverse(Pointd KnownUV, Pointd KnownXY, out double errUV, out double errXY)
        {
            // Round trips XY to UV to XY, then UV to XY to UV. Each error measures how far the two
            // independent fits are from being exact inverses.
            Pointd FitUV = xy2uv(KnownXY);
            Pointd FitXY = uv2xy(FitUV);

            errXY = Math.Sqrt(Math.Pow(FitXY.X - KnownXY.X, 2) + Math.Pow(FitXY.Y - KnownXY.Y, 2));

            FitXY = uv2xy(KnownUV);
            FitUV = xy2uv(FitXY);

            errUV = Math.Sqrt(Math.Pow(FitUV.X - KnownUV.X, 2) + Math.Pow(FitUV.Y - KnownUV.Y, 2));
        }

        private bool BuildScalers(List<MarkBox> MBox)
        {
            // Only maxima are gathered for u and v because the image origin stays at zero. uMax
            // and vMax must be nonzero or the scale becomes infinite.
            double xMax = -1e+90, xMin = 1e+90, yMax = -1e+90, yMin = 1e+90, uMax = -1e+90, vMax = -1e+90;

            ScaleXY.Init();

            foreach (MarkBox m in MBox)
            {
                // Any non-finite map coordinate makes normalization impossible, so the whole fit
                // is refused.
                if (double.IsNaN(m.MarkXY.Y) || double.IsInfinity(m.MarkXY.Y) ||
                    double.IsNaN(m.MarkXY.X) || double.IsInfinity(m.MarkXY.X))
                {
                  return false;
                }
                xMin = Math.Min(xMin, m.MarkXY.X);
                xMax = Math.Max(xMax, m.MarkXY.X);
                yMin = Math.Min(yMin, m.MarkXY.Y);
                yMax = Math.Max(yMax, m.MarkXY.Y);

                uMax = Math.Max(uMax, m.MarkUV.X);
                vMax = Math.Max(vMax, m.MarkUV.Y);
            }
            u0 = 0;
            v0 = 0;
            // One shared scale keeps the image aspect ratio. A 2000 by 1000 pixel image maps to u
            // in 0 to 1 and v in 0 to 0.5.
            uScale = 1 / (Math.Max(uMax, vMax));
            vScale = uScale;

            // x,y need not be scaled independently.  Image sizes will not be.
            x0 = xMin;
            y0 = yMin;
            // The larger map extent sets one shared scale. Identical marks give a zero span and an
            // infinite scale.
            xScale = 1 / (Math.Max(Math.Abs(xMax - xMin), Math.Abs(yMax - yMin)));
            yScale = xScale;

            ScaleXY.AddTranslation(-(x0), -(y0));
            ScaleXY.AddScale(xScale, yScale);
            
            ScaleUV.Init();
            ScaleUV.AddTranslation(-(u0), -(v0));
            ScaleUV.AddScale(uScale, vScale);

            return true;
        }
    }

    /// <summary>
    /// Lon Lat Point
    /// </summary>
    public struct Pointd
    {
        public double X;
        public double Y;
        public Pointd(double X, double Y)
        {
            this.X = X;
            this.Y = Y;
        }
    }

    public struct LLUV
    {
        /// <summary>
        /// GPS point
        /// </summary>
        public int u;
        public int v;
        public double lon;
        public double lat;
        public LLUV(double lon, double lat, int u, int v)
        {
            this.lon = lon;
            this.lat = lat;
            this.u = u;
            this.v = v;
        }
    }

    /// <summary>
    /// Lon Lat Point
    /// </summary>
    public struct xLL
    {
        public double lon;
        public double lat;
        public xLL(double lon, double lat)
        {
            this.lon = lon;
            this.lat = lat;
        }
    }

    public struct BmpPixel
    {
        public byte blue;
        public byte green;
        public byte red;
        public BmpPixel(byte R, byte G, byte B)
        {
            red = R;
            green = G;
            blue = B;
        }
    }

    public struct FitResult
    {
        public int ID;
        public double rmse;
        public string name;
        public FitResult(double r, string s, int id)
        {
            rmse = r;
            name = s;
            ID = id;
        }
    }
}
