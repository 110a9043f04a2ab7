using System;
using System.Linq;
namespace ZalsaTec
{
    /// <summary>
    /// Transformation from <code>image coordinates (UV)</code> to <code>reale coordinates (XY)</code>
    /// This class is on top of the Affine class.
    /// Any transformation, based o linear coefficients can be imlemented by changing the parameter in GT.
    /// </summary>
    class Geotransform : Affine
    {
        private double[] gt;
        private double tU;
        private double tV;
        private double denomU;
        private double denomV;
        /// <summary>
        /// The constructor of the Geotransform class.
        /// </summary>
        /// <param name="GT">Parameters of the Geotransform (similar to Chapter 3.2 of https://gdal.org/tutorials/geotransforms_tut.html#geotransforms-tut)</param>
        public Geotransform(double[] GT)
        {
            gt = new double[6];
            // Any length other than 6 silently falls back to the identity mapping. A null array
            // throws here instead.
            if (GT.Length == 6)
            {
                for (int i = 0; i < 6; i++) gt[i] = GT[i];
                // These terms cache the inverse. Any change to gt must recompute them, or Inverse
                // keeps using the old mapping. Both are zero when gt[1]*gt[5] equals gt[2]*gt[4],
                // meaning the mapping cannot be inverted.
                denomU = gt[1] * gt[5] - gt[2] * gt[4];
                denomV = gt[4] * gt[2] - gt[1] * gt[5];
                tU = (-gt[0]) * gt[5] + gt[2] * (gt[3]);
                tV = (-gt[0]) * gt[4] + gt[1] * (gt[3]);
            }
            else
            {
                gt[0] = 0.0;
                gt[1] = 1.0;
                gt[2] = 0.0;
                gt[3] = 0.0;
                gt[4] = 0.0;
                gt[5] = 1.0;
                tV = tU = 0.0;
                denomV = denomU = 1.0;
            }
            // The rows hold the u coefficient, the v coefficient and the constant, so [u v 1]
            // times m gives [X Y]. This follows the GDAL layout X = gt[0] + gt[1]*u + gt[2]*v and
            // Y = gt[3] + gt[4]*u + gt[5]*v.
            Mapack.Matrix m = new Mapack.Matrix(3, 2);
            m[0, 0] = gt[1];
            m[1, 0] = gt[2];
            m[2, 0] = gt[0];
            m[0, 1] = gt[4];
            m[1, 1] = gt[5];
            m[2, 1] = gt[3];
            this.AddM(m); // m transforms UV to XY
        }
        /// <summary>
        /// A constructor, to extimate a Geotransform based on three points (affine transformation)
        /// </summary>
        /// <param name="XY1"> A point in the XY frame</param>
        /// <param name="XY2"> A point in the XY frame</param>
        /// <param name="XY3"> A point in the XY frame</param>
        /// <param name="UV1"> A point in the UV frame</param>
        /// <param name="UV2"> A point in the UV frame</param>
        /// <param name="UV3"> A point in the UV frame</param>
        public Geotransform(
            Pointd XY1, Pointd XY2, Pointd XY3, // Points in the XY frame
            Pointd UV1, Pointd UV2, Pointd UV3) // Point in the UV frame that correspod to the XY points in sequence
        {
            makeGT(XY1, XY2, XY3, UV1, UV2, UV3);
        }
        /// <summary>
        /// A constructor, to extimate a Geotransform based on three points (affine transformation)
        /// </summary>
        /// <param name="XY1"> A point in the XY frame</param>
        /// <param name="XY2"> A point in the XY frame</param>
        /// <param name="XY3"> A point in the XY frame</param>
        /// <param name="UV1"> A point in the UV frame</param>
        /// <param name="UV2"> A point in the UV frame</param>
        /// <param name="UV3"> A point in the UV frame</param>
        public Geotransform(
            Pointd XY1, Pointd XY2, Pointd XY3, // Points in the XY frame
            System.Drawing.Point UV1, System.Drawing.Point UV2, System.Drawing.Point UV3) // Point in the UV frame that correspod to the XY points in sequence
        {
            // Integer pixel positions are widened to Pointd so both constructors share one solver.
            makeGT(XY1, XY2, XY3, new Pointd(UV1.X, UV1.Y), new Pointd(UV2.X, UV2.Y), new Pointd(UV3.X, UV3.Y));
        }
        /// <summary>
        /// The getter hands out the internal array. Editing its elements changes gt but not m or
        /// the cached inverse terms. Assignments are ignored.
        /// </summary>
        public double[] GT
        {
            get
            {
                return gt;
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// A general function to extimate a Geotransform based on three Points (affine transformation)
        /// </summary>
        /// <param name="XY1"> A point in the XY frame</param>
        /// <param name="XY2"> A point in the XY frame</param>
        /// <param name="XY3"> A point in the XY frame</param>
        /// <param name="UV1"> A point in the UV frame</param>
        /// <param name="UV2"> A point in the UV frame</param>
        /// <param name="UV3"> A point in the UV frame</param>
        private void makeGT(Pointd XY1, Pointd XY2, Pointd XY3, Pointd UV1, Pointd UV2, Pointd UV3)
        {
            gt = new double[6];
            Mapack.Matrix A = new Mapack.Matrix(3, 3);
            Mapack.Matrix B = new Mapack.Matrix(3, 2);
            Mapack.Matrix x = new Mapack.Matrix(3, 1);
            // The forward transformation
            A[0, 0] = 1;
            A[0, 1] = UV1.X;
            A[0, 2] = UV1.Y;
            A[1, 0] = 1;
            A[1, 1] = UV2.X;
            A[1, 2] = UV2.Y;
            A[2, 0] = 1;
            A[2, 1] = UV3.X;
            A[2, 2] = UV3.Y;
            B[0, 0] = XY1.X;
            B[1, 0] = XY2.X;
            B[2, 0] = XY3.X;
            B[0, 1] = XY1.Y;
            B[1, 1] = XY2.Y;
            B[2, 1] = XY3.Y;
            // A is singular when the three UV points are collinear or repeated, so they must span
            // a triangle. Each column of x is solved on its own: column 0 gives the X coefficients
            // and column 1 gives the Y coefficients.
            x = A.Solve(B);
            // Now set the Geotransform
            gt[0] = x[0, 0];
            gt[1] = x[1, 0];
            gt[2] = x[2, 0];
            gt[3] = x[0, 1];
            gt[4] = x[1, 1];
            gt[5] = x[2, 1];
            Mapack.Matrix m = new Mapack.Matrix(3, 2);
            m[0, 0] = gt[1];
            m[1, 0] = gt[2];
            m[2, 0] = gt[0];
            m[0, 1] = gt[4];
            m[1, 1] = gt[5];
            m[2, 1] = gt[3];
            this.AddM(m); // m transforms UV to XY
            // Extract the parameters to shorten the computation for the inverse transformation.
            denomU = gt[1] * gt[5] - gt[2] * gt[4];
            denomV = gt[4] * gt[2] - gt[1] * gt[5];
            tU = (-gt[0]) * gt[5] + gt[2] * (gt[3]);
            tV = (-gt[0]) * gt[4] + gt[1] * (gt[3]);
        }
        /// <summary>
        /// Compute the position in the reale word (XY) corresponding to an arbitrary position in an image (UV)
        /// </summary>
        /// <param name="UV">A point in the image frame</param>
        /// <returns>Point in the XY frame</returns>
        public Pointd UV2XY(System.Drawing.Point UV)
        {
            return Forward(UV.X, UV.Y);
        }

        /// <summary>
        /// Compute the position in the reale word (XY) corresponding to an arbitrary position in an image (UV)
        /// </summary>
        /// <param name="UV">A point in the image frame</param>
        /// <returns>Point in the XY frame</returns>
        public Pointd UV2XY(Pointd UV)
        {
            return Forward(UV.X, UV.Y);
        }

        /// <summary>
        /// Compute the position in the image (UV), at an arbitrary position in the reale word (XY)
        /// </summary>
        /// <param name="XY">A point in the XY frame</param>
        /// <returns>Piont in the UV frame</returns>
        public System.Drawing.Point XY2UV(Pointd XY)
        {
            Pointd UV = Inverse(XY.X, XY.Y);
            // Floor rounds toward negative infinity, so -0.5 becomes -1, not 0, and positions left
            // of or above the image stay negative.
            return new System.Drawing.Point((int)Math.Floor(UV.X), (int)Math.Floor(UV.Y));
        }

        /// <summary>
        /// Compute the position in the image (UV), at an arbitrary position in the reale word (XY)
        /// </summary>
        /// <param name="XY">A point in the XY frame</param>
        /// <returns>Point in the UV frame</returns>
        public System.Drawing.Point XY2UV(System.Drawing.Point XY)
        {
            return XY2UV(new Pointd(XY.X, XY.Y));
        }

        /// <summary>
        /// Compute the position in the image (UV), at an arbitrary position in the reale word (XY)
        /// </summary>
        /// <param name="XY">A point in the XY frame</param>
        /// <param name="UV">Point in the UV frame</param>
        public void XY2UV(Pointd XY, out Pointd UV)
        {
            // Unlike the Point overloads, this one keeps the fractional UV and does no flooring.
            UV = Inverse(XY.X, XY.Y);
            return;
        }

        /// <summary>
        /// Compute the position in the image (UV), at an arbitrary position in the reale word (XY)
        /// </summary>
        /// <param name="XY">A point in the XY frame</param>
        /// <param name="UV">Point in the UV frame</param>
        public void XY2UV(System.Drawing.Point XY, out Pointd UV)
        {
            UV = Inverse(XY.X, XY.Y);
            return;
        }

        /// <summary>
        /// Check the validity of the Forward/Inverse functions by comparing the input and output values.
        /// </summary>
        /// <param name="UV">A point in the image frame</param>
        /// <returns>Euclidean distance between a point transformed from UV to XY and back to UV.</returns>
        public double CheckUVforInverse(System.Drawing.Point UV)
        {
            // Both trips floor to whole pixels. A result that lands just below an integer, such as
            // 4.9999999, floors to 4, so the returned distance can be 1 even for an exact mapping.
            Pointd tmp = UV2XY(UV);
            System.Drawing.Point UV2 = XY2UV(tmp);
            return Math.Sqrt(Math.Pow(UV.X - UV2.X, 2) + Math.Pow(UV.Y - UV2.Y, 2));
        }

        /// <summary>
        /// Check the validity of the Forward/Inverse functions by comparing the input and output values.
        /// </summary>
        /// <param name="XY">A point in the XY frame</param>
        /// <returns>Euclidean distance between a point transformed from XY to UV and back to XY.</returns>
        public double CheckXYforInverse(Pointd XY)
        {
            // The UV step floors, so the distance includes quantisation of up to one pixel
            // diagonal in XY units. With the example gt above, that is up to about 14.1, even with
            // no numeric error.
            System.Drawing.Point tmp = XY2UV(XY);
            Pointd XY2 = UV2XY(tmp);
            return Math.Sqrt(Math.Pow(XY.X - XY2.X, 2) + Math.Pow(XY.Y - XY2.Y, 2));
        }
    }
}
