using System;
using System.Windows.Forms;
using Mapack;

namespace ZalsaTec {
    // Provide some handy functions for use by any GNG related classes
	static class Extrapolator {
		/// <summary>
		/// Affine map from P space to Q space, built from three point pairs with P0 to Q0 as the
		/// origin; it returns the image of P3. Collinear P points make A singular, and Q0 is then
		/// returned.
		/// </summary>
		public static Pointd FindQfromP(Pointd P0, Pointd P1, Pointd P2, Pointd Q0, Pointd Q1, Pointd Q2, Pointd P3) {
			Matrix A, B, C;
            Pointd tmpPoint = new Pointd(0, 0);

            A = new Matrix(2, 2);
            C = new Matrix(2, 2);
			
            A[0, 0] = P1.X - P0.X;
			A[0, 1] = P1.Y - P0.Y;
			A[1, 0] = P2.X - P0.X;
			A[1, 1] = P2.Y - P0.Y;
			if(Math.Abs(A.Determinant) < 0.000001) {
                MessageBox.Show(string.Format("Singular A in Ax=b. Determinant:  {0}", A.Determinant), "Non-fatal Error in Extrapolator", MessageBoxButtons.OK);
                tmpPoint.X = Q0.X;
                tmpPoint.Y = Q0.Y;
            } else {
                C[0, 0] = Q1.X - Q0.X;
                C[0, 1] = Q1.Y - Q0.Y;
                C[1, 0] = Q2.X - Q0.X;
                C[1, 1] = Q2.Y - Q0.Y;
                // B is found from A*B = C, with rows of A and C being the offsets of P1, P2 and of
                // Q1, Q2.
                B = A.Solve(C);
                tmpPoint.X = Q0.X + B[0, 0] * (P3.X - P0.X) + B[1, 0] * (P3.Y - P0.Y);
                tmpPoint.Y = Q0.Y + B[0, 1] * (P3.X - P0.X) + B[1, 1] * (P3.Y - P0.Y);
            }
            return tmpPoint;
        }

        // Linear interpolation of X and Y. If the scale in one direction is (nearly) zero,
        // the scale of the other direction is used.
        // Returns Q0 if both directions are (nearly) zero.
        public static Pointd FindQfromP(Pointd P0, Pointd P1, Pointd Q0, Pointd Q1, Pointd P3, bool QisImage) {
            Pointd tmpPoint = new Pointd(0, 0);

            double dx = Math.Abs(P1.X - P0.X) < 0.000001 ? 0 : (Q1.X - Q0.X) / (P1.X - P0.X);
            double dy = Math.Abs(P1.Y - P0.Y) < 0.000001 ? 0 : (Q1.Y - Q0.Y) / (P1.Y - P0.Y);

            if(Math.Abs(dy) > 1e-20) {
                tmpPoint.Y = Q0.Y + (P3.Y - P0.Y) * dy;
            } else { // make up a scale in -y direction the same as +x direction
                if(QisImage)
                    tmpPoint.Y = Q0.Y - (P3.Y - P0.Y) * Math.Abs(dx);
                else
                    tmpPoint.Y = Q0.Y + (P3.Y - P0.Y) * Math.Abs(dx);
                }
            if(Math.Abs(dx) > 1e-20) {
                tmpPoint.X = Q0.X + (P3.X - P0.X) * dx;
            } else {// make up a scale in x direction the same as dy direction
                tmpPoint.X = Q0.X + (P3.X - P0.X) *Math.Abs(dy);
            }
            return tmpPoint;
        }

    }

}
