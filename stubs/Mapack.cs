// Stand-in for the Mapack matrix library, which no package registry serves.
// It hands the work on to MathNet.Numerics.
using MathNet.Numerics.LinearAlgebra;

namespace Mapack
{
    public class Matrix
    {
        internal readonly Matrix<double> M;

        public Matrix(int rows, int columns) { M = Matrix<double>.Build.Dense(rows, columns); }
        internal Matrix(Matrix<double> m) { M = m; }

        public double this[int row, int column]
        {
            get { return M[row, column]; }
            set { M[row, column] = value; }
        }

        public int Rows { get { return M.RowCount; } }
        public int Columns { get { return M.ColumnCount; } }
        public Matrix Inverse { get { return new Matrix(M.Inverse()); } }
        public double Determinant { get { return M.Determinant(); } }

        /// <summary>Solves this * X = B; least squares when this is not square.</summary>
        public Matrix Solve(Matrix b)
        {
            return new Matrix(Rows == Columns ? M.LU().Solve(b.M) : M.QR().Solve(b.M));
        }

        public static Matrix operator *(Matrix a, Matrix b) { return new Matrix(a.M * b.M); }
    }

    public class LuDecomposition
    {
        readonly bool nonSingular;

        public LuDecomposition(Matrix a)
        {
            nonSingular = a.Rows >= a.Columns && a.M.ForAll(x => !double.IsNaN(x) && !double.IsInfinity(x)) && a.M.Rank() == a.Columns;
        }

        /// <summary>True when the matrix has full column rank (and only finite values).</summary>
        public bool NonSingular { get { return nonSingular; } }
    }

    public class SingularValueDecomposition
    {
        readonly Matrix<double> a;

        public SingularValueDecomposition(Matrix a) { this.a = a.M; }

        /// <summary>Least-squares solution of A * X = B through the pseudo-inverse.</summary>
        public Matrix Solve(Matrix b, out int rank, out int nullity)
        {
            var svd = a.Svd(true);
            rank = svd.Rank;
            nullity = a.ColumnCount - rank;
            return new Matrix(svd.Solve(b.M));
        }
    }
}
