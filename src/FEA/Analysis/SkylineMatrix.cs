using System;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// A symmetric matrix in skyline (variable band) storage: row i keeps its columns from
    /// First(i) to the diagonal. Factor() makes the Cholesky factor L (A = L Lᵀ) in place and
    /// Solve() then solves for any number of right-hand sides.
    /// </summary>
    internal sealed class SkylineMatrix
    {
        private readonly int[] mFirst;
        private readonly long[] mStart;
        private readonly double[] mValues;
        private readonly double[] mDiagonal;

        /// <param name="first">For each row the lowest column index with a term.</param>
        public SkylineMatrix(int[] first)
        {
            int n = first.Length;
            mFirst = first;
            mStart = new long[n + 1];
            for (int i = 0; i < n; i++)
                mStart[i + 1] = mStart[i] + (i - first[i] + 1);
            mValues = new double[mStart[n]];
            mDiagonal = new double[n];
        }

        public int Size => mFirst.Length;

        public long Terms => mValues.LongLength;

        public int HalfBandwidth
        {
            get
            {
                int b = 0;
                for (int i = 0; i < mFirst.Length; i++)
                    b = Math.Max(b, i - mFirst[i]);
                return b;
            }
        }

        /// <summary>The diagonal before factoring.</summary>
        public double Diagonal(int i) => mDiagonal[i];

        /// <summary>Adds v to A(i, j) and A(j, i); only the lower triangle is stored, so add each pair once.</summary>
        public void Add(int i, int j, double v)
        {
            if (j > i)
                (i, j) = (j, i);
            mValues[mStart[i] + j - mFirst[i]] += v;
            if (i == j)
                mDiagonal[i] += v;
        }

        /// <summary>
        /// Cholesky factorisation. Returns -1, or the first row whose pivot is zero or negative
        /// (relative to its diagonal), which marks a mechanism.
        /// </summary>
        public int Factor()
        {
            int n = mFirst.Length;
            for (int i = 0; i < n; i++)
            {
                int fi = mFirst[i];
                long si = mStart[i] - fi;
                for (int j = fi; j < i; j++)
                {
                    int fj = mFirst[j];
                    long sj = mStart[j] - fj;
                    double s = mValues[si + j];
                    for (int k = Math.Max(fi, fj); k < j; k++)
                        s -= mValues[si + k] * mValues[sj + k];
                    mValues[si + j] = s / mValues[sj + j];
                }
                double d = mValues[si + i];
                for (int k = fi; k < i; k++)
                    d -= mValues[si + k] * mValues[si + k];
                if (d <= 1e-11 * Math.Abs(mDiagonal[i]) || mDiagonal[i] <= 0)
                    return i;
                mValues[si + i] = Math.Sqrt(d);
            }
            return -1;
        }

        /// <summary>Solves A x = b with the factor; b is replaced by x.</summary>
        public void Solve(double[] b)
        {
            int n = mFirst.Length;
            for (int i = 0; i < n; i++)
            {
                long si = mStart[i] - mFirst[i];
                double s = b[i];
                for (int k = mFirst[i]; k < i; k++)
                    s -= mValues[si + k] * b[k];
                b[i] = s / mValues[si + i];
            }
            for (int i = n - 1; i >= 0; i--)
            {
                long si = mStart[i] - mFirst[i];
                b[i] /= mValues[si + i];
                double x = b[i];
                for (int k = mFirst[i]; k < i; k++)
                    b[k] -= mValues[si + k] * x;
            }
        }
    }
}
