/*
 * Keeps a 2D affine transform as a 3x3 matrix that multiplies points written as row vectors [p q
 * 1], and keeps its inverse up to date beside it. Each Add method builds one simple matrix,
 * multiplies it onto the right of A, then rebuilds Ainv from the new A, so the order of calls sets
 * the order of the steps. Forward and Inverse map single points through A or Ainv, and Init resets
 * both to identity.
 */
using System;
using Mapack;

namespace ZalsaTec
{
    //simple class to migrate 3x3 ProcrstMatrix class to MapInfo Tab's 3x2 Matrix class
    class Affine
    {
        /// <summary>
        /// A point maps as [p q 1] times A; every matrix built here keeps its third column at
        /// 0,0,1, so the result needs no division.
        /// </summary>
        Matrix A; //forward transform
        /// <summary>
        /// Rebuilt from A after every Add call, so Inverse only does a multiply per point.
        /// </summary>
        Matrix Ainv; //inverse transform

        //create an identity matrix
        public Affine()
        {
            A = new Matrix(3,3);
            Ainv = new Matrix(3,3);
            Init();
        }

        public Matrix TForward
        {
            get { return A; }
            set { }
        }

        public Matrix TInverse
        {
            get { return Ainv; }
            set { }
        }

        public void AddTranslation (double ptrans, double qtrans)
        {
           // too far, will hurt matrix Range
           if ( (Math.Abs(ptrans) > 1.0E10) || ( Math.Abs(qtrans) > 1.0E10))
             return;

           // The offset sits in the bottom row because points are row vectors; any offset above
           // 1e10 in size is skipped by the check above, which leaves A unchanged.
           Matrix TRANSLATION = new Matrix(3, 3);

           TRANSLATION[0, 0] = 1.0;
           TRANSLATION[0, 1] = 0.0;
           TRANSLATION[0, 2] = 0.0;

           TRANSLATION[1, 0] = 0.0;
           TRANSLATION[1, 1] = 1.0;
           TRANSLATION[1, 2] = 0.0;

           TRANSLATION[2, 0] = ptrans;
           TRANSLATION[2, 1] = qtrans;
           TRANSLATION[2, 2] = 1.0;

           // Multiplying on the right runs this step after all the earlier ones.
           A = A * TRANSLATION;

           Ainv = A.Inverse;
        }


        public void AddScale(double pscale, double qscale)
        {
            // too close to zero for comfort
            if ((Math.Abs(pscale) < 1.0E-10) || (Math.Abs(qscale) < 1.0E-10))
                return;

            // The check above skips any scale below 1e-10 in size, which keeps A invertible for
            // the rebuild of Ainv.
            Matrix SCALE = new Matrix(3, 3);

            SCALE[0, 0] = pscale;
            SCALE[0, 1] = 0.0;
            SCALE[0, 2] = 0.0;

            SCALE[1, 0] = 0.0;
            SCALE[1, 1] = qscale;
            SCALE[1, 2] = 0.0;

            SCALE[2, 0] = 0.0;
            SCALE[2, 1] = 0.0;
            SCALE[2, 2] = 1.0;

            A = A * SCALE;

            Ainv = A.Inverse;
        }


        public void AddRotation (double Theta)
        {
            Matrix ROTATE = new Matrix(3, 3);

            // Theta is in radians; with Theta = pi/2 the point (1,0) goes to (0,1), which is
            // counterclockwise when y points up.
            ROTATE[0, 0] = Math.Cos(Theta);
            ROTATE[0, 1] = Math.Sin(Theta);
            ROTATE[0, 2] = 0.0;

            ROTATE[1, 0] = -Math.Sin(Theta);
            ROTATE[1, 1] = Math.Cos(Theta);
            ROTATE[1, 2] = 0.0;

            ROTATE[2, 0] = 0.0;
            ROTATE[2, 1] = 0.0;
            ROTATE[2, 2] = 1.0;

            A = A * ROTATE;

            Ainv = A.Inverse;
        }
    
        //call with the transpose of the Affine matrix you would normally pass to MapInfo Tab
        public void AddM(Matrix M)
        {
            // Only the first two columns of M are read, and the third column of MM is forced to
            // 0,0,1.
            if ((M.Rows != 3) || (M.Columns < 2))
                throw new ArgumentException("Need 3x2 matrix for AddM");

            Matrix MM = new Matrix(3, 3);

            MM[0, 0] = M[0, 0];
            MM[0, 1] = M[0, 1];
            MM[0, 2] = 0.0;

            MM[1, 0] = M[1, 0];
            MM[1, 1] = M[1, 1];
            MM[1, 2] = 0.0;

            MM[2, 0] = M[2, 0];
            MM[2, 1] = M[2, 1];
            MM[2, 2] = 1.0;

            A = A * MM;

            Ainv = A.Inverse;
        }

        //set to identity matrix
        public void Init()
        {
            A[0, 0] = 1.0;
            A[0, 1] = 0.0;
            A[0, 2] = 0.0;

            A[1, 0] = 0.0;
            A[1, 1] = 1.0;
            A[1, 2] = 0.0;

            A[2, 0] = 0.0;
            A[2, 1] = 0.0;
            A[2, 2] = 1.0;

            // Identity is its own inverse, so Ainv is set to A with no inversion.
            Ainv = A;
        }

        #region TRANSFORMATION_ROUTINES

        public Pointd Forward(double p, double q)
        {
            // Example: after Init and AddTranslation(5,-2), Forward(1,1) gives (6,-1).
            return new Pointd(p * A[0, 0] + q * A[1, 0] + A[2, 0],
                              p * A[0, 1] + q * A[1, 1] + A[2, 1]);
        }


        public Pointd Inverse(double p, double q)
        {
            // Uses the same formula as Forward with Ainv, so Inverse(Forward(p,q)) gives back
            // (p,q) up to rounding.
            return new Pointd(p * Ainv[0, 0] + q * Ainv[1, 0] + Ainv[2, 0],
                              p * Ainv[0, 1] + q * Ainv[1, 1] + Ainv[2, 1]);
        }

        public void Forward(double p, double q, out double r, out double s)
        {
            r = p * A[0, 0] + q * A[1, 0] + A[2, 0];
            s = p * A[0, 1] + q * A[1, 1] + A[2, 1];
        }


        public void Inverse(double p, double q, out double r, out double s)
        {
            r = p * Ainv[0, 0] + q * Ainv[1, 0] + Ainv[2, 0];
            s = p * Ainv[0, 1] + q * Ainv[1, 1] + Ainv[2, 1];
        }
        #endregion
    }
}
