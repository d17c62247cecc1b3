/*
 * Solves a static case with nonlinear effects by repeatedly running a linear StaticAnalysis on a
 * freshly built copy of the model. Run first calls Solve at the full load. When partial results
 * are wanted and the full load fails, Run calls Solve again at smaller load fractions. Solve keeps
 * per-member and per-spring state arrays across its iterations: on/off flags, τb, secant
 * stiffnesses, pseudo loads and cable loads. Each iteration builds member copies through Copy and
 * a load case through WorkingCase, then updates the state from the results, so loads found in one
 * iteration are applied in the next. The model is rebuilt and factored again only when a state
 * changes; iterations that only change pseudo loads reuse the same analysis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.FEA.Interop;
using IXRARIX.FEA.Model;
using IXRARIX.FEA.Results;
using IXRARIX.FEA.Results.Engine;

namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// Static analysis of an FEModel with the nonlinear effects of NonlinearSettings, by
    /// iteration on the linear StaticAnalysis of a working copy of the model:
    /// - one-way members and springs in the wrong state are switched off (their stiffness is
    ///   reduced a millionfold, so their loads still reach the nodes) and switched on again when
    ///   their nodes move the right way; the matrix is factored again after each change;
    /// - nonlinear semi-rigid ends take the secant stiffness of their moment-rotation law;
    /// - the axial forces' geometric stiffness (P-Δ and P-δ) enters as pseudo loads: each member
    ///   is cut into segments, and the axial force along each segment's deflected chord gives
    ///   transverse point loads at the cuts, so member section forces include the second-order
    ///   moments;
    /// - AISC direct analysis: 0.8 EA and 0.8 τb EI (τb from the axial force and Py), plus
    ///   notional loads;
    /// - cable members carry the end forces of an elastic catenary between their displaced ends
    ///   (the difference to a straight bar of stiffness EA/L0 is a pseudo load).
    /// The iteration stops when no member or spring changes state, no stiffness changes and the
    /// change of the pseudo loads (the unbalanced force) and of the displacements are within the
    /// tolerances. When the full load does not converge and partial results are asked for, the
    /// largest load fraction that converges is found by bisection.
    /// </summary>
    public class NonlinearStaticAnalysis
    {
        /// <summary>
        /// Factor Copy applies to E and G of a switched-off member copy, so its axial, bending and
        /// torsion stiffness all drop by the same amount.
        /// </summary>
        private const double kInactive = 1e-6;
        /// <summary>
        /// Number of segments GeometricLoads cuts a frame member into (a truss member uses one), so
        /// a frame member's pseudo-load array holds 2 × (8 + 1) = 18 values.
        /// </summary>
        private const int kSegments = 8;

        /// <summary>
        /// The original model; it is only read, and every iteration builds its own copy from it.
        /// </summary>
        private readonly FEModel mModel;
        private readonly NonlinearSettings mSettings;
        private readonly AnalysisPerformance mPerformance;

        public NonlinearStaticAnalysis(FEModel model, NonlinearSettings settings, AnalysisPerformance performance = null)
        {
            mModel = model;
            // A null settings object is replaced by defaults, so later code never checks mSettings
            // for null.
            mSettings = settings ?? new NonlinearSettings();
            mPerformance = performance;
        }

        /// <summary>Counts and stiffness figures of the first factored matrix (null before).</summary>
        public AnalysisInformation Information { get; private set; }

        /// <summary>
        /// Solves the case. A mechanism at the first solution throws as StaticAnalysis does; a
        /// mechanism that one-way members make while iterating counts as not converging.
        /// </summary>
        public FENonlinearCaseResult Run(FELoadCase loadCase, CancellationToken cancel = default)
        {
            Attempt full;
            // A mechanism at full load is caught only when partial results are wanted; otherwise
            // the exception reaches the caller.
            try
            {
                full = Solve(loadCase, 1.0, cancel);
            }
            catch (FEAStopException e) when (e.TaskError == ETTaskError.NONPOSITIVE_DEFINITE_STIFFNESS && mSettings.ReportPartiallyConverged)
            {
                full = null;
            }
            // A converged full load is returned at once, and so is a non-converged one when
            // partial results are not asked for.
            if (full != null && (full.Converged || !mSettings.ReportPartiallyConverged))
                return new FENonlinearCaseResult(loadCase, full.Result, full.Iterations, full.Converged, 1.0, full.Cables);

            // Bisection on the load fraction: lo is the largest fraction known to converge and hi
            // the smallest known not to. Eight halvings narrow the interval to 1/256. For example,
            // if 0.5 converges and 0.75 does not, the next try is 0.625.
            double lo = 0, hi = 1;
            Attempt best = null;
            for (int step = 0; step < 8; step++)
            {
                double mid = (lo + hi) / 2;
                Attempt a;
                try
                {
                    a = Solve(loadCase, mid, cancel);
                }
                catch (FEAStopException e) when (e.TaskError == ETTaskError.NONPOSITIVE_DEFINITE_STIFFNESS)
                {
                    // Below full load a mechanism counts as a failure at that fraction, so hi
                    // moves down instead of the exception propagating.
                    a = null;
                }
                if (a != null && a.Converged)
                {
                    lo = mid;
                    best = a;
                }
                else
                    hi = mid;
            }
            // No fraction converged. If the full-load solve also threw, there is no result to
            // return and the instability is reported. Otherwise the non-converged full-load result
            // is returned with fraction 1.
            if (best == null)
            {
                if (full == null)
                    throw new FEAStopException("The structure is unstable under any part of the load " + loadCase.Name + ".", ETTaskError.NONPOSITIVE_DEFINITE_STIFFNESS);
                return new FENonlinearCaseResult(loadCase, full.Result, full.Iterations, false, 1.0, full.Cables);
            }
            // lo is always the fraction that best was solved at, because both are set together.
            return new FENonlinearCaseResult(loadCase, best.Result, best.Iterations, false, lo, best.Cables);
        }

        /// <summary>
        /// Outcome of one Solve at one load fraction; Cables holds each cable member's catenary
        /// from the last iteration that reached the cable step.
        /// </summary>
        private sealed class Attempt
        {
            public FECaseResult Result;
            public int Iterations;
            public bool Converged;
            public Dictionary<Member, CatenaryLength.Results> Cables;
        }

        /// <summary>True when the model has anything for this analysis to iterate on.</summary>
        public static bool IsNonlinear(FEModel model, NonlinearSettings settings)
            => settings.GeometricStiffness || settings.DirectAnalysis || settings.Cables.Count > 0
               || settings.MemberActions.Values.Any(a => a != OneWayAction.Normal) || settings.SpringActions.Values.Any(a => a != OneWayAction.Normal)
               || (settings.SemiRigidSecant && model.Members.Any(m => m.EndSprings.Any(s => s != null && s.Type != 0)));

        /// <summary>
        /// Iterates at one load fraction. The state arrays are indexed like mModel.Members and
        /// mModel.Springs and start linear: all members and springs are on, τb is 1, secants are at
        /// the laws' initial stiffness, and there are no pseudo or cable loads.
        /// </summary>
        private Attempt Solve(FELoadCase loadCase, double scale, CancellationToken cancel)
        {
            int nm = mModel.Members.Count, ns = mModel.Springs.Count, nn = mModel.Nodes.Count;
            var active = Enumerable.Repeat(true, nm).ToArray();
            var springActive = Enumerable.Repeat(true, ns).ToArray();
            var tau = Enumerable.Repeat(1.0, nm).ToArray();
            var secant = new double[nm][];
            for (int m = 0; m < nm; m++)
            {
                var ends = mModel.Members[m].EndSprings;
                // Only members with at least one nonlinear end law get a secant array: 12 entries,
                // one per end DOF, and 0 where there is no spring. A null entry makes Copy keep
                // the member's own end springs.
                if (mSettings.SemiRigidSecant && ends.Any(s => s != null && s.Type != 0))
                    secant[m] = ends.Select(s => s == null ? 0 : s.InitialStiffness).ToArray();
            }
            var pseudo = new double[nm][];
            var cableLoads = new double[nm][];
            var cables = new Dictionary<Member, CatenaryLength.Results>();
            // Gravity is scaled with the load fraction, so self weight follows the fraction in the
            // catenary weight and the notional loads too.
            double[] gravity = loadCase.Gravity == null ? null : new[] { loadCase.Gravity.X * scale, loadCase.Gravity.Y * scale, loadCase.Gravity.Z * scale };
            // Notional loads depend only on the applied loads, so they are computed once per
            // fraction and are not updated by the iteration.
            double[] notional = mSettings.DirectAnalysis ? NotionalLoads(loadCase, scale, gravity) : null;

            StaticAnalysis analysis = null;
            Member[] clones = null;
            FECaseResult r = null;
            double[] previous = null;
            bool rebuild = true;
            // At least one iteration runs even when IterationLimit is zero or negative.
            for (int iteration = 1; iteration <= Math.Max(1, mSettings.IterationLimit); iteration++)
            {
                StaticAnalysis.CheckCancel(cancel);
                // rebuild is true at the start and after any state change. A new FEModel is then
                // assembled so StaticAnalysis factors the new stiffness. Nodes and plates are
                // added as they are, while members and springs become new objects that carry the
                // current state.
                if (rebuild)
                {
                    var model = new FEModel { StructureType = mModel.StructureType, LockZeroStiffness = mModel.LockZeroStiffness };
                    foreach (FENode n in mModel.Nodes)
                        model.AddNode(n);
                    clones = new Member[nm];
                    for (int m = 0; m < nm; m++)
                        clones[m] = model.AddMember(Copy(mModel.Members[m], active[m], tau[m], secant[m]));
                    foreach (FEPlate p in mModel.Plates)
                        model.AddPlate(p);
                    for (int s = 0; s < ns; s++)
                    {
                        FESpring o = mModel.Springs[s];
                        // A switched-off spring gets zero stiffness, unlike a member, which keeps
                        // the kInactive fraction.
                        model.AddSpring(new FESpring(o.Name, o.Node, o.Direction, springActive[s] ? o.Stiffness : 0, o.IsRotational));
                    }
                    analysis = new StaticAnalysis(model, mPerformance);
                    rebuild = false;
                }
                // The load case is rebuilt every iteration, because pseudo and cable loads change
                // even when the matrix does not.
                FELoadCase lc = WorkingCase(loadCase, scale, clones, notional, pseudo, cableLoads);
                r = analysis.Run(lc, cancel);
                // Information comes from the first analysis only; later rebuilt analyses do not
                // replace it.
                Information ??= analysis.Information;

                // Global displacements are flattened at 6 per node in node order; Elongation and
                // Catenary read them at Node.Index × 6.
                var u = new double[nn * 6];
                for (int n = 0; n < nn; n++)
                    for (int i = 0; i < 6; i++)
                        u[n * 6 + i] = r.Nodes[n].Displacement((GlobalDOF)i);
                // A NaN displacement ends the loop, which falls through to a non-converged
                // Attempt.
                if (u.Any(double.IsNaN))
                    break;

                bool changed = false;
                double unbalanced = 0;

                // One-way members: off when in the wrong state, on again when the nodes move the right way.
                for (int m = 0; m < nm; m++)
                {
                    Member member = mModel.Members[m];
                    // Cables are handled by the catenary step, so they are never switched here;
                    // members with no action or a Normal action are skipped too.
                    if (mSettings.Cables.ContainsKey(member) || !mSettings.MemberActions.TryGetValue(member, out OneWayAction action) || action == OneWayAction.Normal)
                        continue;
                    bool tension = action == OneWayAction.TensionOnly;
                    if (active[m])
                    {
                        // Axial force at mid-length, where tension is positive. The force limit
                        // grows with EA and the load fraction but never uses less than 1e-3 of the
                        // full load. For example, EA = 2e6 at fraction 0.5 gives a limit of 1e-3.
                        double t = r.Members[m].ForcesAt(member.Length / 2)[0];
                        double limit = 1e-9 * member.E * member.A * Math.Max(scale, 1e-3);
                        if (tension ? t < -limit : t > limit)
                        {
                            active[m] = false;
                            changed = true;
                        }
                    }
                    else
                    {
                        // A switched-off member carries almost no force, so it is judged by its
                        // chord elongation instead: a tension-only member comes back when its ends
                        // move apart, and a compression-only member when they close.
                        double stretch = Elongation(member, u);
                        if (tension ? stretch > 0 : stretch < 0)
                        {
                            active[m] = true;
                            changed = true;
                        }
                    }
                }
                for (int s = 0; s < ns; s++)
                {
                    FESpring spring = mModel.Springs[s];
                    if (!mSettings.SpringActions.TryGetValue(spring, out OneWayAction action) || action == OneWayAction.Normal)
                        continue;
                    double d = r.Springs[s].Displacement;
                    bool tension = action == OneWayAction.TensionOnly;
                    // right is the state the spring should be in. Exactly zero displacement counts
                    // as right for either action, and the Abs(d) > 0 test means a spring that has
                    // not moved never switches.
                    bool right = tension ? d >= 0 : d <= 0;
                    if (springActive[s] != right && Math.Abs(d) > 0)
                    {
                        springActive[s] = right;
                        changed = true;
                    }
                }

                // Semi-rigid ends: the secant stiffness of the law at the rotation the moment gives.
                for (int m = 0; m < nm; m++)
                {
                    if (secant[m] == null || !active[m])
                        continue;
                    Member member = mModel.Members[m];
                    // DOFs 0 to 5 belong to end 1 and DOFs 6 to 11 to end 2; released DOFs and
                    // DOFs without a nonlinear law keep their value.
                    for (int d = 0; d < 12; d++)
                    {
                        SemiRigidConnection law = member.EndSprings[d];
                        if (law == null || law.Type == 0 || member.Releases[d] || secant[m][d] <= 0)
                            continue;
                        // The force is read where the spring sits: just past the rigid zone at end
                        // 1, or just before it at end 2. Negative rigid lengths count as zero.
                        double x = d < 6 ? Math.Max(0, member.RigidEnd1) : member.Length - Math.Max(0, member.RigidEnd2);
                        double f = Math.Abs(r.Members[m].ForcesAt(x)[d % 6]);
                        // The rotation is found from the force and the current secant, and the law
                        // gives the moment at that rotation. For example, f = 100 with k = 1000
                        // gives θ = 0.1. If the law carries 80 there, the new secant is 800 and
                        // the unbalanced sum grows by (100 − 80)² = 400.
                        double theta = f / secant[m][d];
                        double carried = Math.Abs(law.Moment(theta));
                        unbalanced += (f - carried) * (f - carried);
                        double k = theta > 1e-15 ? carried / theta : law.InitialStiffness;
                        // A relative change over 1e-4 triggers a rebuild. The floor at 1e-9 of the
                        // initial stiffness keeps the secant positive so the next θ = f / k stays
                        // finite.
                        if (Math.Abs(k - secant[m][d]) > 1e-4 * secant[m][d])
                        {
                            secant[m][d] = Math.Max(k, 1e-9 * law.InitialStiffness);
                            changed = true;
                        }
                    }
                }

                // Direct analysis: τb from the axial force.
                if (mSettings.DirectAnalysis)
                    for (int m = 0; m < nm; m++)
                    {
                        Member member = mModel.Members[m];
                        if (!mSettings.YieldForces.TryGetValue(member, out double py) || py <= 0 || !active[m])
                            continue;
                        // The ratio is compression over Py; tension gives 0.
                        double ratio = Math.Max(0, -r.Members[m].ForcesAt(member.Length / 2)[0]) / py;
                        // τb is 1 up to half of Py and 4r(1 − r) above that, floored at 0.05. For
                        // example, r = 0.75 gives 0.75, and r ≥ 1 gives 0.05.
                        double t = ratio <= 0.5 ? 1 : Math.Max(0.05, 4 * ratio * (1 - ratio));
                        if (Math.Abs(t - tau[m]) > 1e-3)
                        {
                            tau[m] = t;
                            changed = true;
                        }
                    }

                // Cables: the catenary's end forces less those of the straight bar.
                for (int m = 0; m < nm; m++)
                {
                    Member member = mModel.Members[m];
                    // l0 is the cable's unstressed length from the settings.
                    if (!mSettings.Cables.TryGetValue(member, out double l0))
                        continue;
                    CatenaryLength.Results cat = Catenary(member, l0, u, gravity);
                    cables[member] = cat;
                    // t is the straight bar's axial force. The bar's pull on the nodes along the
                    // undeformed chord is subtracted from the catenary end forces, so the nodal
                    // pseudo load is only their difference.
                    double t = r.Members[m].ForcesAt(0)[0];
                    double[] e = Chord(member);
                    double[] f1 = cat.EndForce(1), f2 = cat.EndForce(2);
                    var g = new double[6];
                    for (int i = 0; i < 3; i++)
                    {
                        g[i] = f1[i] - t * e[i];
                        g[3 + i] = f2[i] + t * e[i];
                    }
                    // The squared change from last iteration's cable loads adds to the unbalanced
                    // force; at the first iteration Difference compares with zero.
                    unbalanced += Difference(cableLoads[m], g);
                    cableLoads[m] = g;
                }

                // Geometric stiffness: the axial forces along the deflected segment chords.
                if (mSettings.GeometricStiffness)
                    for (int m = 0; m < nm; m++)
                    {
                        Member member = mModel.Members[m];
                        if (mSettings.Cables.ContainsKey(member))
                            continue;
                        // Switched-off members get no pseudo loads; dropping loads they had before
                        // still counts in the unbalanced sum.
                        double[] g = active[m] ? GeometricLoads(member, r.Members[m]) : null;
                        unbalanced += Difference(pseudo[m], g);
                        pseudo[m] = g;
                    }

                // The load norm is taken over the three translational components of the applied
                // statics, so the force test is relative to the total applied force.
                double loadNorm = Math.Sqrt(Enumerable.Range(0, 3).Sum(i => Math.Pow(r.Statics.Applied((GlobalDOF)i), 2)));
                // The tolerance is relative to the load, but never below the absolute tolerance,
                // so a case with near-zero net load can still converge.
                bool forceOk = Math.Sqrt(unbalanced) <= Math.Max(mSettings.ForceTolerance * loadNorm, mSettings.AbsoluteForceTolerance);
                // The displacement test passes outright only when no pseudo load or secant moment
                // changed. Otherwise it needs a previous iteration, so with a nonzero unbalanced
                // sum the first iteration can never converge.
                bool displacementOk = unbalanced == 0;
                if (previous != null)
                {
                    double du = Math.Sqrt(u.Select((v, i) => (v - previous[i]) * (v - previous[i])).Sum());
                    double un = Math.Sqrt(u.Sum(v => v * v));
                    displacementOk |= du <= mSettings.DisplacementTolerance * un;
                    // A divergence guard: a displacement norm more than 1e12 times the previous
                    // norm (or 1e12 when that is below 1) ends the loop.
                    if (un > 1e12 * Math.Max(1, Math.Sqrt(previous.Sum(v => v * v))))
                        break;
                }
                if (!changed && forceOk && displacementOk)
                    return new Attempt { Result = r, Iterations = iteration, Converged = true, Cables = cables };
                // Only state changes force a rebuild; changes in pseudo and cable loads alone
                // reuse the factored matrix.
                rebuild |= changed;
                previous = u;
            }
            // Iterations is reported as IterationLimit here, including when the loop left early
            // through the NaN or divergence checks.
            return new Attempt { Result = r, Iterations = mSettings.IterationLimit, Converged = false, Cables = cables };
        }

        /// <summary>
        /// Sum of squared entrywise differences b − a, where a missing array or entry counts as
        /// zero, so null against null is 0.
        /// </summary>
        private static double Difference(double[] a, double[] b)
        {
            int n = Math.Max(a?.Length ?? 0, b?.Length ?? 0);
            double s = 0;
            for (int i = 0; i < n; i++)
            {
                double d = (b != null && i < b.Length ? b[i] : 0) - (a != null && i < a.Length ? a[i] : 0);
                s += d * d;
            }
            return s;
        }

        /// <summary>The unit chord from end 1 to end 2 (undeformed).</summary>
        private static double[] Chord(Member member)
        {
            double[] p1 = member.EndPoint(1), p2 = member.EndPoint(2);
            double l = member.Length;
            return new[] { (p2[0] - p1[0]) / l, (p2[1] - p1[1]) / l, (p2[2] - p1[2]) / l };
        }

        /// <summary>
        /// Small-displacement elongation: the relative translation of node 2 over node 1, projected
        /// on the undeformed unit chord. For example, with chord (1, 0, 0), node 1 fixed and node 2
        /// moving 0.01 in x, the result is 0.01.
        /// </summary>
        private static double Elongation(Member member, double[] u)
        {
            double[] e = Chord(member);
            int a = member.Node1.Index * 6, b = member.Node2.Index * 6;
            return (u[b] - u[a]) * e[0] + (u[b + 1] - u[a + 1]) * e[1] + (u[b + 2] - u[a + 2]) * e[2];
        }

        /// <summary>The cable's catenary between its displaced ends.</summary>
        private CatenaryLength.Results Catenary(Member member, double l0, double[] u, double[] gravity)
        {
            // The catenary is solved between the displaced end points, using the translations
            // only.
            double[] p1 = member.EndPoint(1), p2 = member.EndPoint(2);
            int a = member.Node1.Index * 6, b = member.Node2.Index * 6;
            var s = new Point3D(p1[0] + u[a], p1[1] + u[a + 1], p1[2] + u[a + 2]);
            var e = new Point3D(p2[0] + u[b], p2[1] + u[b + 1], p2[2] + u[b + 2]);
            // g is the gravity magnitude, and Density · A · g is the cable weight per length.
            double g = gravity == null ? 0 : Math.Sqrt(gravity[0] * gravity[0] + gravity[1] * gravity[1] + gravity[2] * gravity[2]);
            // Up is opposite to gravity; without gravity the settings' Up is used, with +Y as the
            // default.
            var up = g > 0 ? new Vector3D(-gravity[0], -gravity[1], -gravity[2]) : new Vector3D(mSettings.Up?.X ?? 0, mSettings.Up?.Y ?? 1, mSettings.Up?.Z ?? 0);
            var input = new CatenaryLength.Input(s, e, l0, member.E * member.A, member.Density * member.A * g, up);
            try
            {
                return CatenaryLength.Solve(input);
            }
            catch (InvalidOperationException)
            {
                // When the weighted solve throws InvalidOperationException, the cable is solved
                // again without weight.
                return CatenaryLength.Solve(new CatenaryLength.Input(s, e, l0, member.E * member.A, 0, up));
            }
        }

        /// <summary>
        /// Transverse point loads (local y and z at kSegments + 1 cuts, or the two ends of a truss
        /// member) from the axial force along each deflected segment chord: T_k ψ_k − T_k-1 ψ_k-1.
        /// </summary>
        private static double[] GeometricLoads(Member member, FEMemberResult r)
        {
            // A truss member uses one segment, so it gets loads at its two ends only.
            int n = member.IsTruss ? 1 : kSegments;
            double l = member.Length, h = l / n;
            // Local y and z displacements are sampled at the n + 1 cuts, at spacing L / n.
            var dy = new double[n + 1];
            var dz = new double[n + 1];
            for (int k = 0; k <= n; k++)
            {
                double[] d = r.DisplacementsAt(l * k / n);
                dy[k] = d[1];
                dz[k] = d[2];
            }
            var g = new double[2 * (n + 1)];
            double previousY = 0, previousZ = 0;
            for (int k = 0; k <= n; k++)
            {
                double ty = 0, tz = 0;
                if (k < n)
                {
                    // The axial force at the segment's midpoint times the segment's chord slope
                    // gives the transverse component T ψ.
                    double t = r.ForcesAt(h * (k + 0.5))[0];
                    ty = t * (dy[k + 1] - dy[k]) / h;
                    tz = t * (dz[k + 1] - dz[k]) / h;
                }
                // Each cut gets the difference of the components of its two neighbouring segments,
                // so the loads on a member sum to zero. For example, segment values 2 and 3 give
                // 2, 1 and −3 at the three cuts. Entries alternate y, z per cut.
                g[2 * k] = ty - previousY;
                g[2 * k + 1] = tz - previousZ;
                previousY = ty;
                previousZ = tz;
            }
            return g;
        }

        /// <summary>The copy of a member the iteration solves with.</summary>
        private Member Copy(Member o, bool active, double tau, double[] secant)
        {
            // Only E and G are scaled, so a switched-off member loses axial, bending and torsion
            // stiffness by the same factor.
            double f = active ? 1 : kInactive;
            var c = new Member(o.Name, o.Node1, o.Node2)
            {
                E = o.E * f,
                G = o.G * f,
                A = o.A,
                Iy = o.Iy,
                Iz = o.Iz,
                J = o.J,
                ShearAreaY = o.ShearAreaY,
                ShearAreaZ = o.ShearAreaZ,
                Density = o.Density,
                Beta = o.Beta,
                ReferenceVector = o.ReferenceVector,
                IsTruss = o.IsTruss,
                RigidEnd1 = o.RigidEnd1,
                RigidEnd2 = o.RigidEnd2,
                Offset1 = o.Offset1,
                Offset2 = o.Offset2
            };
            for (int d = 0; d < 12; d++)
            {
                c.Releases[d] = o.Releases[d];
                // Nonlinear end laws become constant springs at the current secant; linear and
                // missing springs are copied unchanged.
                c.EndSprings[d] = secant != null && o.EndSprings[d] != null && o.EndSprings[d].Type != 0
                    ? SemiRigidConnection.AsConstant(secant[d]) : o.EndSprings[d];
            }
            if (mSettings.Cables.TryGetValue(o, out double l0) && l0 > 0)
            {
                // A straight bar as stiff as the cable can be (EA/L0); its weight is the catenary's.
                c.A = o.A * o.Length / l0;
                c.Density = 0;
                c.IsTruss = true;
            }
            else if (mSettings.DirectAnalysis)
            {
                // 0.8 on E reduces the axial and flexural stiffness, and τb reduces Iy and Iz
                // further. For a switched-off member this comes on top of kInactive.
                c.E *= 0.8;
                c.Iy *= tau;
                c.Iz *= tau;
            }
            return c;
        }

        /// <summary>The scaled case on the copies, with the notional and pseudo loads.</summary>
        private FELoadCase WorkingCase(FELoadCase o, double scale, Member[] clones, double[] notional, double[][] pseudo, double[][] cableLoads)
        {
            // Every applied load is scaled by the fraction, and member loads are moved to the
            // copies by Member.Index.
            var lc = new FELoadCase(o.Name);
            if (o.Gravity != null)
                lc.Gravity = new Vector3D(o.Gravity.X * scale, o.Gravity.Y * scale, o.Gravity.Z * scale);
            foreach (var (node, dof, value) in o.NodalLoads)
                lc.AddNodalLoad(node, dof, value * scale);
            foreach (var (node, dof, value) in o.SupportDisplacements)
                lc.AddSupportDisplacement(node, dof, value * scale);
            foreach (FEMemberLoad l in o.MemberLoads)
                lc.AddMemberLoad(new FEMemberLoad(clones[l.Member.Index], l.Type, l.Direction, l.Start, l.End, l.Magnitude1 * scale, l.Magnitude2 * scale));
            foreach (FEPlateLoad l in o.PlateLoads)
                lc.AddPlateLoad(new FEPlateLoad(l.Plate, l.Pressures.Select(p => p * scale).ToArray()));
            // Notional loads already include the fraction, so they are added unscaled; zero
            // entries are skipped.
            if (notional != null)
                for (int n = 0; n < mModel.Nodes.Count; n++)
                    for (int i = 0; i < 3; i++)
                        if (notional[n * 3 + i] != 0)
                            lc.AddNodalLoad(mModel.Nodes[n], (GlobalDOF)i, notional[n * 3 + i]);
            for (int m = 0; m < clones.Length; m++)
            {
                double[] g = pseudo[m];
                if (g != null)
                {
                    // The segment count is recovered from the array length 2(n + 1). Cut k lies at
                    // k · L / n on the copy, which matches where GeometricLoads sampled it.
                    int n = g.Length / 2 - 1;
                    for (int k = 0; k <= n; k++)
                    {
                        double x = clones[m].Length * k / n;
                        if (g[2 * k] != 0)
                            lc.AddMemberLoad(FEMemberLoad.PointForce(clones[m], FEMemberDirection.LocalY, x, g[2 * k]));
                        if (g[2 * k + 1] != 0)
                            lc.AddMemberLoad(FEMemberLoad.PointForce(clones[m], FEMemberDirection.LocalZ, x, g[2 * k + 1]));
                    }
                }
                // Cable loads are global translational forces at the two end nodes of the copy.
                double[] c = cableLoads[m];
                if (c != null)
                    for (int i = 0; i < 3; i++)
                    {
                        lc.AddNodalLoad(clones[m].Node1, (GlobalDOF)i, c[i]);
                        lc.AddNodalLoad(clones[m].Node2, (GlobalDOF)i, c[3 + i]);
                    }
            }
            return lc;
        }

        /// <summary>
        /// Notional loads (global, 3 per node): the ratio times the gravity (downward) load that
        /// reaches each node, along each horizontal global axis in the sense of the case's net
        /// load on that axis (positive when there is none). Member and plate loads reach their
        /// nodes by the lever rule.
        /// </summary>
        private double[] NotionalLoads(FELoadCase lc, double scale, double[] gravity)
        {
            int nn = mModel.Nodes.Count;
            var f = new double[nn * 3];
            // Accumulates share × force into the 3-per-node gravity-load array f.
            void Add(FENode node, double[] force, double share)
            {
                for (int i = 0; i < 3; i++)
                    f[node.Index * 3 + i] += share * force[i];
            }
            foreach (var (node, dof, value) in lc.NodalLoads)
                if ((int)dof < 3)
                {
                    var v = new double[3];
                    v[(int)dof] = value * scale;
                    Add(node, v, 1);
                }
            foreach (FEMemberLoad l in lc.MemberLoads)
            {
                if (l.Type == FEMemberLoadType.Thermal || l.Type == FEMemberLoadType.PointMoment)
                    continue;
                double[,] axes = l.Member.LocalAxes();
                var dir = new double[3];
                // Local directions take a row of the member's local axes. Later directions map to
                // a global unit vector, global axis (Direction − 3).
                for (int i = 0; i < 3; i++)
                    dir[i] = l.Direction <= FEMemberDirection.LocalZ ? axes[(int)l.Direction, i] : ((int)l.Direction - 3 == i ? 1 : 0);
                double total, at;
                if (l.Type == FEMemberLoadType.PointForce)
                {
                    total = l.Magnitude1;
                    at = l.Start;
                }
                else
                {
                    // A trapezoidal load's resultant and its centroid. For example, magnitudes 1
                    // and 3 over 0 to 4 give 8 at 0 + 4 · 7 / 12 ≈ 2.33.
                    double s = l.Magnitude1 + l.Magnitude2;
                    total = s / 2 * (l.End - l.Start);
                    at = Math.Abs(s) > 0 ? l.Start + (l.End - l.Start) * (l.Magnitude1 + 2 * l.Magnitude2) / (3 * s) : (l.Start + l.End) / 2;
                }
                // The lever fraction is clamped to [0, 1]; node 1 takes 1 − r and node 2 takes r,
                // and a zero-length member splits the load equally.
                double r = l.Member.Length > 0 ? Math.Max(0, Math.Min(1, at / l.Member.Length)) : 0.5;
                var v = dir.Select(d => d * total * scale).ToArray();
                Add(l.Member.Node1, v, 1 - r);
                Add(l.Member.Node2, v, r);
            }
            if (gravity != null)
            {
                foreach (Member m in mModel.Members)
                {
                    // Each member's weight goes half to each end.
                    double w = m.Density * m.A * m.Length;
                    var v = gravity.Select(g => g * w).ToArray();
                    Add(m.Node1, v, 0.5);
                    Add(m.Node2, v, 0.5);
                }
                foreach (FEPlate p in mModel.Plates)
                {
                    // A plate's weight is split equally between its nodes.
                    double w = p.Density * p.Thickness * Area(p);
                    var v = gravity.Select(g => g * w).ToArray();
                    foreach (FENode n in p.Nodes)
                        Add(n, v, 1.0 / p.Nodes.Count);
                }
            }
            foreach (FEPlateLoad l in lc.PlateLoads)
            {
                double[,] t = l.Plate.LocalAxes();
                double area = Area(l.Plate);
                int count = l.Plate.Nodes.Count;
                for (int k = 0; k < count && k < l.Pressures.Count; k++)
                    Add(l.Plate.Nodes[k], new[] { t[2, 0], t[2, 1], t[2, 2] }.Select(d => d * l.Pressures[k] * scale * area / count).ToArray(), 1);
            }

            // Up is normalised, with +Y as the default.
            double[] up = { mSettings.Up?.X ?? 0, mSettings.Up?.Y ?? 1, mSettings.Up?.Z ?? 0 };
            double ul = Math.Sqrt(up.Sum(x => x * x));
            for (int i = 0; i < 3; i++)
                up[i] /= ul;
            // The global axis with the largest Up component is taken as vertical and gets no
            // notional load.
            int vertical = Enumerable.Range(0, 3).OrderByDescending(i => Math.Abs(up[i])).First();
            var result = new double[nn * 3];
            for (int axis = 0; axis < 3; axis++)
            {
                if (axis == vertical)
                    continue;
                double net = 0;
                for (int n = 0; n < nn; n++)
                    net += f[n * 3 + axis];
                // The notional load on each horizontal axis follows the sign of the net load on
                // that axis; a net load of about zero gives +.
                double sign = net < -1e-12 ? -1 : 1;
                for (int n = 0; n < nn; n++)
                {
                    // Only nodes whose load points against Up get a notional load. For example, a
                    // ratio of 0.002 and a downward load of 1000 give 2 along each horizontal
                    // axis.
                    double down = -(f[n * 3] * up[0] + f[n * 3 + 1] * up[1] + f[n * 3 + 2] * up[2]);
                    if (down > 0)
                        result[n * 3 + axis] = sign * mSettings.NotionalLoadRatio * down;
                }
            }
            return result;
        }

        private static double Area(FEPlate p)
        {
            // Sums the cross products of consecutive vertices, a vector twice the area of a planar
            // polygon. For example, the unit square in XY gives z = 2 and an area of 1.
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < p.Nodes.Count; i++)
            {
                FENode a = p.Nodes[i], b = p.Nodes[(i + 1) % p.Nodes.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return Math.Sqrt(x * x + y * y + z * z) / 2;
        }
    }
}
