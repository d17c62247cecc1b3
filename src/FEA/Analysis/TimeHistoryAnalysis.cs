using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.FEA.Interop;
using IXRARIX.FEA.Model;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// A linear time history of an FEModel with lumped node masses by Newmark integration
    /// (β, γ; β = 1/4, γ = 1/2 is the unconditionally stable average acceleration rule) with
    /// Rayleigh damping C = a·M + b·K giving the damping ratio at the two lowest frequencies.
    /// The forcing is a function of time per global axis X, Y, Z (one factor per step) that
    /// scales applied loads, imposes a ground displacement on the supports, a ground acceleration
    /// (relative displacements are the result) or an acceleration of the masses. Each step gives
    /// the static loads that hold the structure in its deformed shape (applied loads less the
    /// inertia and damping forces), which StaticAnalysis turns into results.
    /// </summary>
    public class TimeHistoryAnalysis
    {
        private readonly FEModel mModel;
        private readonly double[] mNodeMasses;

        /// <param name="nodeMasses">The lumped mass of each global node DOF (node index × 6 + dof).</param>
        public TimeHistoryAnalysis(FEModel model, IReadOnlyList<double> nodeMasses)
        {
            mModel = model;
            mNodeMasses = new double[model.Nodes.Count * 6];
            for (int d = 0; d < mNodeMasses.Length && d < nodeMasses.Count; d++)
                mNodeMasses[d] = Math.Max(0, nodeMasses[d]);
        }

        public double Beta { get; set; } = 0.25;

        public double Gamma { get; set; } = 0.5;

        /// <summary>The fraction of critical damping (0 for none).</summary>
        public double DampingRatio { get; set; }

        /// <summary>The acceleration one unit of an acceleration factor stands for (g in model units).</summary>
        public double AccelerationUnit { get; set; } = 1.0;

        /// <summary>
        /// Integrates from rest over the steps of the factors (x[i], y[i], z[i] at time i·timeStep).
        /// <paramref name="axisLoads"/> holds the applied loads that the X, Y and Z factors scale
        /// (used for TimeHistoryLoading.AppliedForces; entries may be null).
        /// </summary>
        public IReadOnlyList<FETimeStep> Run(TimeHistoryLoading loading, IReadOnlyList<FELoadCase> axisLoads, double timeStep,
                                             IReadOnlyList<double> x, IReadOnlyList<double> y, IReadOnlyList<double> z, CancellationToken cancel = default)
        {
            if (timeStep <= 0 || Beta <= 0)
                throw new FEAStopException("The time step and Newmark Beta must be positive.", ETTaskError.BAD_MODEL);
            var sys = new DynamicSystem(mModel, mNodeMasses, cancel);
            int n = sys.Size;
            double[] mass = sys.Mass;
            int steps = Math.Min(x.Count, Math.Min(y.Count, z.Count));
            var factors = new[] { x, y, z };

            // The load pattern each axis factor scales (equations), and for support motions the
            // unit support displacement of each axis.
            var patterns = new double[3][];
            var unitSupport = new double[3][];
            for (int a = 0; a < 3; a++)
            {
                var full = new double[sys.Equation.Length];
                switch (loading)
                {
                    case TimeHistoryLoading.AppliedForces:
                        if (axisLoads != null && a < axisLoads.Count && axisLoads[a] != null)
                            full = sys.LoadVector(axisLoads[a]);
                        break;
                    case TimeHistoryLoading.SupportAccelerations:
                    case TimeHistoryLoading.AppliedAcceleration:
                        double sign = loading == TimeHistoryLoading.SupportAccelerations ? -1 : 1;
                        for (int d = a; d < full.Length; d += 6)
                            full[d] = sign * mNodeMasses[d] * AccelerationUnit;
                        break;
                    case TimeHistoryLoading.SupportDisplacements:
                        unitSupport[a] = new double[full.Length];
                        for (int node = 0; node < mModel.Nodes.Count; node++)
                            if (mModel.Nodes[node].IsFixed((GlobalDOF)a))
                                unitSupport[a][node * 6 + a] = 1;
                        full = sys.MultiplyFullK(unitSupport[a]);
                        for (int d = 0; d < full.Length; d++)
                            full[d] = -full[d];
                        break;
                }
                patterns[a] = sys.Reduce(full);
            }
            double[] Force(int step)
            {
                var f = new double[n];
                for (int a = 0; a < 3; a++)
                {
                    double c = factors[a][step];
                    if (c != 0)
                        for (int i = 0; i < n; i++)
                            f[i] += c * patterns[a][i];
                }
                return f;
            }

            // Rayleigh damping from the two lowest modes.
            double cM = 0, cK = 0;
            if (DampingRatio > 0)
            {
                var modes = new ModalAnalysis(sys, mNodeMasses).Run(2, 0, cancel);
                if (modes.Count > 0)
                {
                    double w1 = modes[0].Omega, w2 = modes.Count > 1 ? modes[1].Omega : w1;
                    if (w1 + w2 > 0)
                    {
                        cM = 2 * DampingRatio * w1 * w2 / (w1 + w2);
                        cK = 2 * DampingRatio / (w1 + w2);
                    }
                }
            }
            double[] Damping(double[] v)
            {
                var r = cK != 0 ? sys.MultiplyK(v) : new double[n];
                for (int i = 0; i < n; i++)
                    r[i] = cK * r[i] + cM * mass[i] * v[i];
                return r;
            }

            double dt = timeStep, beta = Beta, gamma = Gamma;
            double a0 = 1 / (beta * dt * dt), a1 = gamma / (beta * dt), a2 = 1 / (beta * dt), a3 = 1 / (2 * beta) - 1;
            double a4 = gamma / beta - 1, a5 = dt / 2 * (gamma / beta - 2);
            var effective = sys.Factor(1 + a1 * cK, a0 + a1 * cM);

            var u = new double[n];
            var v0 = new double[n];
            var acc = new double[n];
            double[] f0 = Force(0);
            for (int i = 0; i < n; i++)
                acc[i] = mass[i] > 0 ? f0[i] / mass[i] : 0;

            var result = new List<FETimeStep> { Step(sys, loading, axisLoads, unitSupport, factors, 0, dt, u, v0, f0, acc, Damping(v0)) };
            for (int step = 1; step < steps; step++)
            {
                StaticAnalysis.CheckCancel(cancel);
                double[] f = Force(step);
                var mPart = new double[n];
                var cPart = new double[n];
                for (int i = 0; i < n; i++)
                {
                    mPart[i] = a0 * u[i] + a2 * v0[i] + a3 * acc[i];
                    cPart[i] = a1 * u[i] + a4 * v0[i] + a5 * acc[i];
                }
                double[] cTerm = Damping(cPart);
                var rhs = new double[n];
                for (int i = 0; i < n; i++)
                    rhs[i] = f[i] + mass[i] * mPart[i] + cTerm[i];
                effective.Solve(rhs);
                for (int i = 0; i < n; i++)
                {
                    double an = a0 * (rhs[i] - u[i]) - a2 * v0[i] - a3 * acc[i];
                    v0[i] += dt * ((1 - gamma) * acc[i] + gamma * an);
                    acc[i] = an;
                    u[i] = rhs[i];
                }
                result.Add(Step(sys, loading, axisLoads, unitSupport, factors, step, dt, u, v0, f, acc, Damping(v0)));
            }
            return result;
        }

        /// <summary>
        /// A step's result: its displacements, velocities and accelerations and the static loads
        /// holding them (the applied or ground-motion loads less M·a and C·v; support motions as
        /// support displacements).
        /// </summary>
        private FETimeStep Step(DynamicSystem sys, TimeHistoryLoading loading, IReadOnlyList<FELoadCase> axisLoads, double[][] unitSupport,
                                IReadOnlyList<double>[] factors, int step, double dt, double[] u, double[] velocity, double[] force, double[] acc, double[] damping)
        {
            double time = step * dt;
            var lc = new FELoadCase("t=" + time.ToString("G6"));
            var full = sys.Expand(u);
            var nodal = new double[sys.Size];
            for (int i = 0; i < sys.Size; i++)
                nodal[i] = -sys.Mass[i] * acc[i] - damping[i];
            if (loading == TimeHistoryLoading.AppliedForces)
            {
                double gx = 0, gy = 0, gz = 0;
                for (int a = 0; a < 3; a++)
                {
                    FELoadCase source = axisLoads != null && a < axisLoads.Count ? axisLoads[a] : null;
                    double c = factors[a][step];
                    if (source == null || c == 0)
                        continue;
                    foreach (var (node, dof, value) in source.NodalLoads)
                        lc.AddNodalLoad(node, dof, c * value);
                    foreach (FEMemberLoad l in source.MemberLoads)
                        lc.AddMemberLoad(new FEMemberLoad(l.Member, l.Type, l.Direction, l.Start, l.End, c * l.Magnitude1, c * l.Magnitude2));
                    foreach (FEPlateLoad l in source.PlateLoads)
                        lc.AddPlateLoad(new FEPlateLoad(l.Plate, l.Pressures.Select(p => c * p).ToArray()) { Strain = c * l.Strain, Curvature = c * l.Curvature });
                    if (source.Gravity != null)
                    {
                        gx += c * source.Gravity.X;
                        gy += c * source.Gravity.Y;
                        gz += c * source.Gravity.Z;
                    }
                }
                if (gx != 0 || gy != 0 || gz != 0)
                    lc.Gravity = new Vector3D(gx, gy, gz);
            }
            else if (loading == TimeHistoryLoading.SupportDisplacements)
            {
                for (int a = 0; a < 3; a++)
                {
                    double c = factors[a][step];
                    for (int d = 0; d < full.Length; d++)
                        if (unitSupport[a] != null && unitSupport[a][d] != 0 && c != 0)
                        {
                            lc.AddSupportDisplacement(mModel.Nodes[d / 6], (GlobalDOF)(d % 6), c);
                            full[d] += c;
                        }
                }
            }
            else
            {
                for (int i = 0; i < sys.Size; i++)
                    nodal[i] += force[i];
            }
            for (int d = 0; d < full.Length; d++)
            {
                int e = sys.Equation[d];
                if (e >= 0 && nodal[e] != 0)
                    lc.AddNodalLoad(mModel.Nodes[d / 6], (GlobalDOF)(d % 6), nodal[e]);
            }
            return new FETimeStep(time, full, sys.Expand(velocity), sys.Expand(acc), lc);
        }
    }
}
