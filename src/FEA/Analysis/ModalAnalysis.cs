/*
 * Computes the natural modes of a finite-element model from lumped DOF masses. Run builds or
 * reuses a DynamicSystem and factors the shifted matrix once. It then repeats inverse iteration on
 * a block of vectors, projecting onto the block and solving the small problem through
 * GeneralizedEigen and Jacobi, until the selected eigenvalues settle. The final vectors are
 * expanded to node DOFs, mass-normalized, given a fixed sign and wrapped as FEModes with
 * participation data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.FEA.Interop;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// The natural modes of an FEModel with lumped node masses: the lowest eigenpairs of
    /// K φ = ω² M φ at or above a starting frequency, by subspace iteration on the shifted
    /// matrix K − σM (σ = (2π·f start)², LDLᵀ factor), with the subspace eigenproblems solved by
    /// Jacobi rotations. DOFs without mass carry no inertia (they follow statically).
    /// </summary>
    public class ModalAnalysis
    {
        /// <summary>
        /// Caps the number of subspace iterations; when the cap is reached, Run reports the last
        /// estimates without signalling an error.
        /// </summary>
        private const int kMaxIterations = 80;
        private const double kTolerance = 1e-10;

        private readonly FEModel mModel;
        private readonly double[] mNodeMasses;
        /// <summary>
        /// Built on the first Run and kept, so later runs with other mode counts or start
        /// frequencies reuse it. The cancellation token reaches its construction only on that first
        /// run.
        /// </summary>
        private DynamicSystem mSystem;

        /// <param name="nodeMasses">The lumped mass of each global node DOF (node index × 6 + dof).</param>
        public ModalAnalysis(FEModel model, IReadOnlyList<double> nodeMasses)
        {
            mModel = model;
            // Sized to six DOFs per node: a shorter list leaves the remaining DOFs at zero mass,
            // extra entries are ignored, and negative masses become zero.
            mNodeMasses = new double[model.Nodes.Count * 6];
            for (int d = 0; d < mNodeMasses.Length && d < nodeMasses.Count; d++)
                mNodeMasses[d] = Math.Max(0, nodeMasses[d]);
        }

        internal ModalAnalysis(DynamicSystem system, double[] nodeMasses)
        {
            mModel = system.Model;
            mSystem = system;
            mNodeMasses = nodeMasses;
        }

        /// <summary>The total free mass along global X, Y and Z.</summary>
        public double[] TotalMass { get; private set; } = new double[3];

        /// <summary>
        /// Finds up to <paramref name="modes"/> modes at or above the starting frequency (Hz),
        /// lowest first; fewer when the model has fewer DOFs with mass.
        /// </summary>
        public IReadOnlyList<FEMode> Run(int modes, double startingFrequency, CancellationToken cancel = default)
        {
            if (mSystem == null)
                mSystem = new DynamicSystem(mModel, mNodeMasses, cancel);
            DynamicSystem sys = mSystem;
            int n = sys.Size;
            double[] mass = sys.Mass;
            TotalMass = new double[3];
            // Counts only translational DOFs (index mod 6 below 3) that have an equation. Equation
            // maps a node DOF to its equation index and is negative for a DOF that has none.
            for (int d = 0; d < sys.Equation.Length; d++)
                if (sys.Equation[d] >= 0 && d % 6 < 3)
                    TotalMass[d % 6] += mass[sys.Equation[d]];
            int massDofs = mass.Count(m => m > 0);
            int p = Math.Min(modes, massDofs);
            if (p <= 0)
                return new List<FEMode>();
            // Sets the subspace size q to the larger of 2p and p + 8, capped at the mass DOFs. For
            // example, p = 3 gives max(6, 11) = 11.
            int q = Math.Min(massDofs, Math.Max(2 * p, p + 8));

            // Turns the start frequency into an eigenvalue shift: 1 Hz gives σ = (2π)² ≈ 39.48,
            // and a start of 0 or below gives no shift.
            double shift = startingFrequency > 0 ? Math.Pow(2 * Math.PI * startingFrequency, 2) : 0;
            DynamicSystem.Factorization factor;
            try
            {
                factor = sys.Factor(1, -shift);
            }
            catch (FEAStopException) when (shift > 0)
            {
                // The shift hit an eigenvalue: move it off a little.
                shift *= 1 - 1e-6;
                // Retries only once; if the nudged shift also fails, the exception leaves Run.
                factor = sys.Factor(1, -shift);
            }

            // Starting vectors: the mass diagonal, then unit vectors at the DOFs with the largest
            // mass-to-stiffness ratios.
            double[] kd = sys.KDiagonal();
            var x = new double[q][];
            x[0] = (double[])mass.Clone();
            var order = Enumerable.Range(0, n).Where(i => mass[i] > 0).OrderByDescending(i => mass[i] / Math.Max(kd[i], 1e-300)).ToList();
            for (int j = 1; j < q; j++)
            {
                x[j] = new double[n];
                // order holds massDofs entries and q never exceeds massDofs, so each unit vector
                // lands on a different DOF.
                x[j][order[(j - 1) % order.Count]] = 1;
            }

            double[] previous = null;
            double[] mu = null;
            for (int iteration = 0; iteration < kMaxIterations; iteration++)
            {
                StaticAnalysis.CheckCancel(cancel);
                var y = new double[q][];
                var xb = new double[q][];
                for (int j = 0; j < q; j++)
                {
                    y[j] = new double[n];
                    for (int i = 0; i < n; i++)
                        y[j][i] = mass[i] * x[j][i];
                    xb[j] = (double[])y[j].Clone();
                    // One step of inverse iteration on M x. Solve works in place on xb[j], which
                    // is why y is cloned first.
                    factor.Solve(xb[j]);
                }
                var ar = new double[q, q];
                var mr = new double[q, q];
                // Builds the projected matrices with ar[a,b] = xbₐᵀ M x_b, equal to xbₐᵀ K̄ xb_b
                // because K̄ xb = M x, and mr[a,b] = xbₐᵀ M xb_b. Only b ≥ a is computed, then
                // mirrored.
                for (int a = 0; a < q; a++)
                    for (int b = a; b < q; b++)
                    {
                        double s = 0, t = 0;
                        for (int i = 0; i < n; i++)
                        {
                            s += xb[a][i] * y[b][i];
                            t += xb[a][i] * mass[i] * xb[b][i];
                        }
                        ar[a, b] = ar[b, a] = s;
                        mr[a, b] = mr[b, a] = t;
                    }
                // The μ are eigenvalues of the shifted problem, so each physical λ equals μ +
                // shift.
                GeneralizedEigen(ar, mr, out mu, out double[,] vectors);
                // The new block is xb times the subspace eigenvectors; since those are
                // mr-orthonormal, the new vectors are M-orthonormal.
                for (int j = 0; j < q; j++)
                {
                    x[j] = new double[n];
                    for (int a = 0; a < q; a++)
                    {
                        double c = vectors[a, j];
                        if (c != 0)
                            for (int i = 0; i < n; i++)
                                x[j][i] += c * xb[a][i];
                    }
                }
                double[] selected = Select(mu, shift, p).Select(j => mu[j]).ToArray();
                // Converges when every selected μ moves by at most 1e-10 of its λ (floored at
                // 1e-12) between iterations; a change in how many values are selected forces
                // another pass.
                if (previous != null && selected.Length == previous.Length
                    && selected.Zip(previous, (s, o) => Math.Abs(s - o) <= kTolerance * Math.Max(Math.Abs(s + shift), 1e-12)).All(ok => ok))
                    break;
                previous = selected;
            }

            var result = new List<FEMode>();
            foreach (int j in Select(mu, shift, p))
            {
                // Clamps a slightly negative λ from round-off to zero before its square root is
                // taken.
                double lambda = Math.Max(0, mu[j] + shift);
                double[] phi = sys.Expand(x[j]);
                double norm = 0;
                for (int i = 0; i < n; i++)
                    norm += mass[i] * x[j][i] * x[j][i];
                // Scales the mode to unit modal mass, φᵀ M φ = 1; a zero norm leaves the vector
                // unscaled.
                norm = norm > 0 ? 1 / Math.Sqrt(norm) : 1;
                // The largest translation is positive.
                int largest = 0;
                for (int d = 0; d < phi.Length; d++)
                    if (d % 6 < 3 && Math.Abs(phi[d]) > Math.Abs(phi[largest]))
                        largest = d;
                if (phi[largest] < 0)
                    norm = -norm;
                for (int d = 0; d < phi.Length; d++)
                    phi[d] *= norm;
                var gamma = new double[3];
                // Sums node mass times mode shape for each translation direction, counting only
                // DOFs that have an equation.
                for (int d = 0; d < phi.Length; d++)
                    if (d % 6 < 3)
                        gamma[d % 6] += mNodeMasses[d] * phi[d] * (sys.Equation[d] >= 0 ? 1 : 0);
                // Numbers the modes 1, 2, 3 in the order Select returns them, lowest λ first.
                result.Add(new FEMode(result.Count + 1, Math.Sqrt(lambda), phi, MassOfEquations(sys), gamma, TotalMass));
            }
            return result;
        }

        // The node-DOF masses the analysis used (only at equations).
        private static double[] MassOfEquations(DynamicSystem sys) => sys.Expand(sys.Mass);

        /// <summary>The subspace eigenvalues at or above the shift, lowest first, at most p.</summary>
        private static IEnumerable<int> Select(double[] mu, double shift, int p)
            => Enumerable.Range(0, mu.Length).Where(j => mu[j] >= -1e-9 * Math.Max(shift, Math.Abs(mu[j])) || shift == 0)
                .OrderBy(j => mu[j]).Take(p);

        /// <summary>
        /// Solves A v = μ B v for a small symmetric A and positive definite B: B = L Lᵀ, then the
        /// Jacobi eigenvalues of L⁻¹ A L⁻ᵀ. Vectors (columns) are B-orthonormal.
        /// </summary>
        internal static void GeneralizedEigen(double[,] a, double[,] b, out double[] values, out double[,] vectors)
        {
            // Cholesky factor B = L Lᵀ; a non-positive remainder is floored at 1e-300 so the
            // factor never divides by zero.
            int n = a.GetLength(0);
            var l = new double[n, n];
            for (int i = 0; i < n; i++)
                for (int j = 0; j <= i; j++)
                {
                    double s = b[i, j];
                    for (int k = 0; k < j; k++)
                        s -= l[i, k] * l[j, k];
                    if (i == j)
                        l[i, i] = Math.Sqrt(Math.Max(s, 1e-300));
                    else
                        l[i, j] = s / l[j, j];
                }
            // C = L⁻¹ A L⁻ᵀ.
            var w = new double[n, n];
            for (int c = 0; c < n; c++)
                for (int i = 0; i < n; i++)
                {
                    double s = a[i, c];
                    for (int k = 0; k < i; k++)
                        s -= l[i, k] * w[k, c];
                    w[i, c] = s / l[i, i];
                }
            var m = new double[n, n];
            // Solves m Lᵀ = w row by row; with w = L⁻¹ A from the loop above, this gives m = L⁻¹ A
            // L⁻ᵀ.
            for (int r = 0; r < n; r++)
                for (int i = 0; i < n; i++)
                {
                    double s = w[r, i];
                    for (int k = 0; k < i; k++)
                        s -= l[i, k] * m[r, k];
                    m[r, i] = s / l[i, i];
                }
            // Averages the two triangles to remove round-off asymmetry, because Jacobi treats the
            // matrix as symmetric.
            for (int i = 0; i < n; i++)
                for (int j = 0; j < i; j++)
                    m[i, j] = m[j, i] = 0.5 * (m[i, j] + m[j, i]);
            Jacobi(m, out values, out double[,] z);
            // v = L⁻ᵀ z.
            vectors = new double[n, n];
            // Back substitution solves Lᵀ v = z per column; since z is orthonormal, vᵀ B v = zᵀ z
            // = I.
            for (int c = 0; c < n; c++)
                for (int i = n - 1; i >= 0; i--)
                {
                    double s = z[i, c];
                    for (int k = i + 1; k < n; k++)
                        s -= l[k, i] * vectors[k, c];
                    vectors[i, c] = s / l[i, i];
                }
        }

        /// <summary>Cyclic Jacobi eigenvalues and vectors (columns) of a symmetric matrix.</summary>
        private static void Jacobi(double[,] a, out double[] values, out double[,] v)
        {
            int n = a.GetLength(0);
            v = new double[n, n];
            for (int i = 0; i < n; i++)
                v[i, i] = 1;
            // Runs at most 100 sweeps and stops when the upper off-diagonal sum of squares is at
            // most 1e-30 times the diagonal sum of squares.
            for (int sweep = 0; sweep < 100; sweep++)
            {
                double off = 0, scale = 0;
                for (int i = 0; i < n; i++)
                {
                    scale += a[i, i] * a[i, i];
                    for (int j = i + 1; j < n; j++)
                        off += a[i, j] * a[i, j];
                }
                if (off <= 1e-30 * Math.Max(scale, 1e-300))
                    break;
                for (int p = 0; p < n; p++)
                    for (int q = p + 1; q < n; q++)
                    {
                        if (a[p, q] == 0)
                            continue;
                        double theta = (a[q, q] - a[p, p]) / (2 * a[p, q]);
                        // Takes the smaller root of t² + 2θt − 1 = 0, so |t| ≤ 1 and the rotation
                        // never exceeds 45°. For [[2,1],[1,2]], θ = 0 gives c = s = 1/√2, and the
                        // passes below leave diagonal 1 and 3 with a zero off-diagonal.
                        double t = Math.Sign(theta == 0 ? 1 : theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                        double c = 1 / Math.Sqrt(t * t + 1), s = t * c;
                        // The column rotation followed by the row rotation forms Jᵀ A J in place,
                        // which zeroes a[p,q].
                        for (int k = 0; k < n; k++)
                        {
                            double akp = a[k, p], akq = a[k, q];
                            a[k, p] = c * akp - s * akq;
                            a[k, q] = s * akp + c * akq;
                        }
                        for (int k = 0; k < n; k++)
                        {
                            double apk = a[p, k], aqk = a[q, k];
                            a[p, k] = c * apk - s * aqk;
                            a[q, k] = s * apk + c * aqk;
                        }
                        // V accumulates every rotation, so its columns end up as the eigenvectors.
                        for (int k = 0; k < n; k++)
                        {
                            double vkp = v[k, p], vkq = v[k, q];
                            v[k, p] = c * vkp - s * vkq;
                            v[k, q] = s * vkp + c * vkq;
                        }
                    }
            }
            // Returns the values in diagonal order, unsorted; Run orders them through Select.
            values = new double[n];
            for (int i = 0; i < n; i++)
                values[i] = a[i, i];
        }
    }
}
