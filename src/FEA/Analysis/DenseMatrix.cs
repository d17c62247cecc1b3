/*
 * Provides dense linear-algebra kernels on plain arrays: products, the congruence Tᵀ K T, a
 * pivoted inverse, and a solver that tolerates singular symmetric systems. None of them changes
 * its inputs, because Inverse and SolveSemiDefinite work on clones. Sizes are taken from the
 * arrays and never compared with each other, so callers must pass conforming shapes.
 */
using System;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// Small dense matrix helpers for element matrices (12×12, 24×24 and smaller).
    /// </summary>
    internal static class DenseMatrix
    {
        public static double[] Multiply(double[,] a, double[] x)
        {
            // Computes y = A x with n entries, one per row of A; x must have at least m entries.
            int n = a.GetLength(0), m = a.GetLength(1);
            var y = new double[n];
            for (int i = 0; i < n; i++)
            {
                double s = 0;
                for (int j = 0; j < m; j++)
                    s += a[i, j] * x[j];
                y[i] = s;
            }
            return y;
        }

        public static double[] TransposeMultiply(double[,] a, double[] x)
        {
            int n = a.GetLength(0), m = a.GetLength(1);
            var y = new double[m];
            // Computes y = Aᵀ x of length m by adding row i of A scaled by x[i]; this works
            // because the new array starts at zero.
            for (int i = 0; i < n; i++)
                for (int j = 0; j < m; j++)
                    y[j] += a[i, j] * x[i];
            return y;
        }

        public static double[,] Multiply(double[,] a, double[,] b)
        {
            int n = a.GetLength(0), m = a.GetLength(1), p = b.GetLength(1);
            var c = new double[n, p];
            // The loop order is i, k, j, so a zero aik skips its whole row of b.
            for (int i = 0; i < n; i++)
                for (int k = 0; k < m; k++)
                {
                    double aik = a[i, k];
                    if (aik == 0)
                        continue;
                    for (int j = 0; j < p; j++)
                        c[i, j] += aik * b[k, j];
                }
            return c;
        }

        /// <summary>Tᵀ K T.</summary>
        public static double[,] Congruent(double[,] t, double[,] k)
        {
            // With T n×m and K n×n, kt = K T is n×m. The loop then adds t[r,i]·kt[r,j] over r,
            // which gives the m×m result Tᵀ(K T) and skips zero entries of T.
            double[,] kt = Multiply(k, t);
            int n = t.GetLength(0), m = t.GetLength(1);
            var c = new double[m, m];
            for (int r = 0; r < n; r++)
                for (int i = 0; i < m; i++)
                {
                    double tri = t[r, i];
                    if (tri == 0)
                        continue;
                    for (int j = 0; j < m; j++)
                        c[i, j] += tri * kt[r, j];
                }
            return c;
        }

        /// <summary>Inverse by Gauss-Jordan elimination with partial pivoting.</summary>
        public static double[,] Inverse(double[,] a)
        {
            int n = a.GetLength(0);
            var m = (double[,])a.Clone();
            var inv = new double[n, n];
            for (int i = 0; i < n; i++)
                inv[i, i] = 1;
            for (int c = 0; c < n; c++)
            {
                // Partial pivoting: the row at or below c with the largest magnitude in column c
                // becomes the pivot. Only an exactly zero pivot is treated as singular.
                int p = c;
                for (int r = c + 1; r < n; r++)
                    if (Math.Abs(m[r, c]) > Math.Abs(m[p, c]))
                        p = r;
                if (m[p, c] == 0)
                    throw new FEAStopException("Singular element matrix.", Interop.ETTaskError.BAD_MODEL);
                // The same swap is applied to inv so that inv keeps recording every row operation
                // done to m.
                if (p != c)
                    for (int j = 0; j < n; j++)
                    {
                        (m[p, j], m[c, j]) = (m[c, j], m[p, j]);
                        (inv[p, j], inv[c, j]) = (inv[c, j], inv[p, j]);
                    }
                double d = m[c, c];
                for (int j = 0; j < n; j++)
                {
                    m[c, j] /= d;
                    inv[c, j] /= d;
                }
                // Clears column c in every other row, above and below, which makes this
                // Gauss-Jordan. After the last column m is the identity and inv holds A⁻¹.
                for (int r = 0; r < n; r++)
                {
                    if (r == c || m[r, c] == 0)
                        continue;
                    double f = m[r, c];
                    for (int j = 0; j < n; j++)
                    {
                        m[r, j] -= f * m[c, j];
                        inv[r, j] -= f * inv[c, j];
                    }
                }
            }
            return inv;
        }

        /// <summary>
        /// Solves A x = b for a symmetric positive semi-definite A by elimination without pivoting;
        /// an unknown whose pivot vanishes (relative to its diagonal) is set to zero.
        /// </summary>
        public static double[] SolveSemiDefinite(double[,] a, double[] b)
        {
            int n = b.Length;
            var m = (double[,])a.Clone();
            var y = (double[])b.Clone();
            var skip = new bool[n];
            for (int p = 0; p < n; p++)
            {
                // The reduced pivot is measured against the original diagonal. For [[1,1],[1,1]],
                // the second pivot drops to 0 after the first row is eliminated, so x[1] is
                // skipped and left at 0, and x[0] = y[0].
                if (Math.Abs(m[p, p]) <= 1e-10 * Math.Abs(a[p, p]) || a[p, p] == 0)
                {
                    skip[p] = true;
                    continue;
                }
                for (int r = p + 1; r < n; r++)
                {
                    double f = m[r, p] / m[p, p];
                    if (f == 0)
                        continue;
                    // Starts at column p because columns to the left of p are never read again;
                    // their stale values simply stay in m.
                    for (int j = p; j < n; j++)
                        m[r, j] -= f * m[p, j];
                    y[r] -= f * y[p];
                }
            }
            var x = new double[n];
            // A skipped unknown keeps x = 0, so it contributes nothing to the rows above it.
            for (int p = n - 1; p >= 0; p--)
            {
                if (skip[p])
                    continue;
                double s = y[p];
                for (int j = p + 1; j < n; j++)
                    s -= m[p, j] * x[j];
                x[p] = s / m[p, p];
            }
            return x;
        }
    }
}
