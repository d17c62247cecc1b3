using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering;
using IXRARIX.FEA.Interop;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// The equations of motion of an FEModel for the dynamic analyses: the stiffness K (the same
    /// elements, supports and locked DOFs as StaticAnalysis, skyline storage in reverse Cuthill-McKee node order) and a
    /// lumped, diagonal mass M over the free DOFs. Factor(cK, cM) makes the LDLᵀ factor of
    /// cK·K + cM·M, which may be indefinite (a shifted eigenproblem); its negative pivots count the
    /// eigenvalues below the shift.
    /// </summary>
    internal sealed class DynamicSystem
    {
        private readonly FEModel mModel;
        private readonly MemberElement[] mMembers;
        private readonly PlateElement[] mPlates;
        private readonly int[] mFirst;
        private readonly long[] mStart;
        private readonly double[] mK;

        /// <param name="nodeMasses">Mass per global node DOF (nodes × 6); null for none.</param>
        public DynamicSystem(FEModel model, IReadOnlyList<double> nodeMasses, CancellationToken cancel)
        {
            mModel = model;
            int nodes = model.Nodes.Count;
            StaticAnalysis.CheckNodeNumbers(model);
            mMembers = model.Members.Select(m => new MemberElement(m)).ToArray();
            mPlates = model.Plates.Select(p => new PlateElement(p)).ToArray();
            var elements = StaticAnalysis.Elements(model, mMembers, mPlates).ToList();
            StaticAnalysis.CheckCancel(cancel);

            // Supports, structure-type DOFs and DOFs without stiffness are not equations.
            Fixed = StaticAnalysis.FixedDofs(model);
            Equation = StaticAnalysis.NumberEquations(elements, Fixed, StaticAnalysis.LockedDofs(model, elements, Fixed), out int count);
            Size = count;

            mFirst = StaticAnalysis.Profile(elements, Equation, count);
            mStart = new long[count + 1];
            for (int i = 0; i < count; i++)
                mStart[i + 1] = mStart[i] + (i - mFirst[i] + 1);
            mK = new double[mStart[count]];
            foreach (var (k, en) in elements)
                for (int a = 0; a < en.Length * 6; a++)
                {
                    int ea = Equation[en[a / 6] * 6 + a % 6];
                    if (ea < 0)
                        continue;
                    for (int b = 0; b < en.Length * 6; b++)
                    {
                        int eb = Equation[en[b / 6] * 6 + b % 6];
                        if (eb >= 0 && eb <= ea && k[a, b] != 0)
                            mK[mStart[ea] + eb - mFirst[ea]] += k[a, b];
                    }
                }

            Mass = new double[count];
            if (nodeMasses != null)
                for (int d = 0; d < nodes * 6 && d < nodeMasses.Count; d++)
                    if (Equation[d] >= 0 && nodeMasses[d] > 0)
                        Mass[Equation[d]] = nodeMasses[d];
        }

        /// <summary>The equation of each global node DOF (node × 6 + dof), -1 for none.</summary>
        public int[] Equation { get; }

        /// <summary>Whether each global node DOF is supported (or removed by the structure type).</summary>
        public bool[] Fixed { get; }

        /// <summary>The number of equations.</summary>
        public int Size { get; }

        /// <summary>The lumped mass of each equation.</summary>
        public double[] Mass { get; }

        public FEModel Model => mModel;

        /// <summary>K·x over the equations.</summary>
        public double[] MultiplyK(double[] x)
        {
            var r = new double[Size];
            for (int i = 0; i < Size; i++)
            {
                long s = mStart[i] - mFirst[i];
                double sum = 0;
                for (int j = mFirst[i]; j < i; j++)
                {
                    double k = mK[s + j];
                    sum += k * x[j];
                    r[j] += k * x[i];
                }
                r[i] += sum + mK[s + i] * x[i];
            }
            return r;
        }

        /// <summary>The diagonal of K over the equations.</summary>
        public double[] KDiagonal()
        {
            var r = new double[Size];
            for (int i = 0; i < Size; i++)
                r[i] = mK[mStart[i] + i - mFirst[i]];
            return r;
        }

        /// <summary>K·u over all node DOFs (element by element, supports included).</summary>
        public double[] MultiplyFullK(double[] u) => StaticAnalysis.MultiplyElements(StaticAnalysis.Elements(mModel, mMembers, mPlates), u);

        /// <summary>
        /// The global nodal loads (nodes × 6) of a load case: nodal loads plus the loads equivalent
        /// to the member, plate and self-weight loads (as StaticAnalysis applies them).
        /// </summary>
        public double[] LoadVector(FELoadCase loadCase) => StaticAnalysis.LoadVector(mModel, mMembers, mPlates, loadCase);

        /// <summary>The equation values of a node-DOF vector.</summary>
        public double[] Reduce(double[] full)
        {
            var r = new double[Size];
            for (int d = 0; d < full.Length; d++)
                if (Equation[d] >= 0)
                    r[Equation[d]] = full[d];
            return r;
        }

        /// <summary>A node-DOF vector (nodes × 6) of equation values; other DOFs zero.</summary>
        public double[] Expand(double[] x)
        {
            var full = new double[Equation.Length];
            for (int d = 0; d < full.Length; d++)
                if (Equation[d] >= 0)
                    full[d] = x[Equation[d]];
            return full;
        }

        /// <summary>
        /// The LDLᵀ factor of cK·K + cM·M. Throws FEAStopException(NONPOSITIVE_DEFINITE_STIFFNESS)
        /// naming the node when a pivot vanishes.
        /// </summary>
        public Factorization Factor(double cK, double cM)
        {
            var a = new double[mK.Length];
            for (long i = 0; i < a.Length; i++)
                a[i] = cK * mK[i];
            var diagonal = new double[Size];
            for (int i = 0; i < Size; i++)
            {
                long ii = mStart[i] + i - mFirst[i];
                a[ii] += cM * Mass[i];
                diagonal[i] = a[ii];
            }
            var d = new double[Size];
            int negative = 0;
            for (int i = 0; i < Size; i++)
            {
                int fi = mFirst[i];
                long si = mStart[i] - fi;
                for (int j = fi; j < i; j++)
                {
                    int fj = mFirst[j];
                    long sj = mStart[j] - fj;
                    double s = a[si + j];
                    for (int k = Math.Max(fi, fj); k < j; k++)
                        s -= a[si + k] * a[sj + k];
                    a[si + j] = s;
                }
                double dii = a[si + i];
                for (int k = fi; k < i; k++)
                {
                    double l = a[si + k] / d[k];
                    dii -= l * a[si + k];
                    a[si + k] = l;
                }
                if (Math.Abs(dii) <= 1e-12 * Math.Abs(diagonal[i]) || diagonal[i] == 0)
                {
                    int dof = Array.IndexOf(Equation, i);
                    FENode node = mModel.Nodes[dof / 6];
                    throw new FEAStopException("The structure is unstable (a mechanism) at node " + node.Name + ", " + (GlobalDOF)(dof % 6) + ".",
                                               ETTaskError.NONPOSITIVE_DEFINITE_STIFFNESS, node);
                }
                if (dii < 0)
                    negative++;
                d[i] = dii;
                a[si + i] = dii;
            }
            return new Factorization(this, a, d, negative);
        }

        /// <summary>An LDLᵀ factor; Solve replaces b by the solution.</summary>
        internal sealed class Factorization
        {
            private readonly DynamicSystem mSystem;
            private readonly double[] mL;
            private readonly double[] mD;

            public Factorization(DynamicSystem system, double[] l, double[] d, int negative)
            {
                mSystem = system;
                mL = l;
                mD = d;
                NegativePivots = negative;
            }

            /// <summary>The number of negative pivots (eigenvalues below the shift).</summary>
            public int NegativePivots { get; }

            public void Solve(double[] b)
            {
                int n = mD.Length;
                int[] first = mSystem.mFirst;
                long[] start = mSystem.mStart;
                for (int i = 0; i < n; i++)
                {
                    long si = start[i] - first[i];
                    double s = b[i];
                    for (int k = first[i]; k < i; k++)
                        s -= mL[si + k] * b[k];
                    b[i] = s;
                }
                for (int i = 0; i < n; i++)
                    b[i] /= mD[i];
                for (int i = n - 1; i >= 0; i--)
                {
                    long si = start[i] - first[i];
                    double x = b[i];
                    for (int k = first[i]; k < i; k++)
                        b[k] -= mL[si + k] * x;
                }
            }
        }
    }
}
