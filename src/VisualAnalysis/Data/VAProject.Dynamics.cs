using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.FEA;
using IXRARIX.FEA.Analysis;
using IXRARIX.FEA.Model;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using Member = IXRARIX.VisualAnalysis.Data.Structure.Member;
using FEMember = IXRARIX.FEA.Model.Member;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The dynamic and moving-load stage of the analysis: mode shapes (lumped masses from a mass
    /// case's loads and the node masses), response-spectrum cases (CQC or SRSS of the modal
    /// responses), time histories (Newmark integration, one result case per time step), and
    /// moving-load cases (influence lines for a unit load stepped along the member chain, and the
    /// high and low envelopes of the truck driven along it). Every dynamic result is recovered
    /// by the static analysis from the loads that hold the structure in its deformed shape.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// The acceleration of gravity in the model's units (in/s²): loads over it give masses,
        /// and spectral and ground accelerations in g are multiplied by it.
        /// </summary>
        public const double GravityAcceleration = 386.4;

        /// <summary>
        /// True when a dynamic or moving-load case is included in the analysis.
        /// </summary>
        private bool HasDynamicCases => mLoadManager.ModeShapeCases.Any(c => c.IncludeInAnalysis)
            || mLoadManager.ResponseCases.Any(c => c.IncludeInAnalysis)
            || mLoadManager.TimeHistoryCases.Any(c => c.IncludeInAnalysis)
            || mLoadManager.MovingLoadCases.Any(c => c.IncludeInAnalysis);

        /// <summary>
        /// Analyzes the dynamic and moving-load cases included in the analysis and adds their
        /// result cases. A case that cannot be analyzed adds a warning and no results.
        /// </summary>
        private void AnalyzeDynamics(EngineModel build, StaticAnalysis analysis, List<ResultCase> results, CancellationToken cancel, EventTaskProgress progress)
        {
            var modes = new Dictionary<ModeShapeCase, (IReadOnlyList<FEMode> Modes, List<ModeShapeResultCase> Results)>();
            (IReadOnlyList<FEMode> Modes, List<ModeShapeResultCase> Results) ModesOf(ModeShapeCase mc)
            {
                if (!modes.TryGetValue(mc, out var found))
                    modes[mc] = found = AnalyzeModes(build, analysis, mc, cancel);
                return found;
            }

            foreach (var mc in mLoadManager.ModeShapeCases.Where(c => c.IncludeInAnalysis))
            {
                cancel.ThrowIfCancellationRequested();
                Message(progress, mc.Name);
                results.AddRange(ModesOf(mc).Results);
            }
            foreach (var rc in mLoadManager.ResponseCases.Where(c => c.IncludeInAnalysis))
            {
                cancel.ThrowIfCancellationRequested();
                if (rc.ModeShapeCase == null || rc.Spectrum == null)
                {
                    build.Warn($"The response case {rc.Name} needs a mode shape case and a spectrum; it was not analyzed.");
                    continue;
                }
                Message(progress, rc.Name);
                var response = AnalyzeResponse(build, analysis, rc, ModesOf(rc.ModeShapeCase).Modes, cancel);
                if (response != null)
                    results.Add(response);
            }
            foreach (var th in mLoadManager.TimeHistoryCases.Where(c => c.IncludeInAnalysis))
            {
                cancel.ThrowIfCancellationRequested();
                Message(progress, th.Name);
                results.AddRange(AnalyzeTimeHistory(build, analysis, th, cancel));
            }
            foreach (var ml in mLoadManager.MovingLoadCases.Where(c => c.IncludeInAnalysis))
            {
                cancel.ThrowIfCancellationRequested();
                string invalid = ml.IsValid();
                if (invalid != null)
                {
                    build.Warn($"The moving load case {ml.Name} was not analyzed: {invalid}");
                    continue;
                }
                Message(progress, ml.Name);
                results.AddRange(AnalyzeMovingLoad(build, analysis, ml, cancel));
            }
        }

        private static void Message(EventTaskProgress progress, string name)
        {
            if (progress != null)
                progress.ProgressMessage = "Analyzing " + name;
        }

        #region Mass

        /// <summary>
        /// The lumped masses: the loads of the mass case (a service case or a combination, by
        /// name; none for null) along the mass direction over gravity, plus the node masses.
        /// </summary>
        private double[] NodeMasses(EngineModel build, string massCase, Cartesian direction)
        {
            var cases = new List<(FELoadCase, double)>();
            var found = massCase == null ? null : mLoadManager.FindCase(massCase);
            if (found is ServiceCase sc)
                cases.Add((EngineLoadCase(build, sc), 1.0));
            else if (found is FactoredCombination fc)
                cases.AddRange(fc.CasesAndFactors.Keys.Select(c => (EngineLoadCase(build, c), fc.EffectiveFactor(c))));
            else if (massCase != null)
                build.Warn($"The mass case {massCase} does not exist; only the node masses are used.");
            double[] masses = LumpedMass.FromLoads(build.Model, cases, (int)direction, GravityAcceleration);
            foreach (var pair in build.Nodes)
                if (pair.Key.TranslationalMass > 0)
                    LumpedMass.AddNodeMass(masses, pair.Value, pair.Key.TranslationalMass);
            return masses;
        }

        #endregion

        #region Mode shapes

        /// <summary>
        /// The modes of a mode shape case and their result cases (each mode's shape scaled to a
        /// largest translation of one, with the inertia forces' member forces and reactions).
        /// </summary>
        private (IReadOnlyList<FEMode>, List<ModeShapeResultCase>) AnalyzeModes(EngineModel build, StaticAnalysis analysis, ModeShapeCase mc, CancellationToken cancel)
        {
            var masses = NodeMasses(build, mc.MassCombination, mc.MassLoadDirection);
            var modal = new ModalAnalysis(build.Model, masses);
            var found = modal.Run(mc.Modes, mc.StartingFrequency, cancel);
            if (found.Count == 0)
                build.Warn($"The mode shape case {mc.Name} has no mass; no modes were found.");
            else if (found.Count < mc.Modes)
                build.Warn($"The mode shape case {mc.Name} found only {found.Count} of {mc.Modes} modes (the model has too few masses).");
            var list = new List<ModeShapeResultCase>();
            foreach (var mode in found)
            {
                cancel.ThrowIfCancellationRequested();
                var rc = new ModeShapeResultCase(mc, mode.Number, mode.Frequency,
                    new[] { mode.MassFraction(0), mode.MassFraction(1), mode.MassFraction(2) },
                    new[] { mode.EffectiveMass(0), mode.EffectiveMass(1), mode.EffectiveMass(2) });
                double largest = mode.LargestTranslation();
                var fe = analysis.Run(mode.EquivalentLoads(build.Model, rc.FullName, largest > 0 ? 1 / largest : 1), cancel);
                FillResults(build, analysis, rc, fe);
                list.Add(rc);
            }
            return (found, list);
        }

        #endregion

        #region Response spectrum

        /// <summary>
        /// A response-spectrum case: each mode's response to the spectrum (Γ·Sa(T)·g/ω² times its
        /// shape, the directions added with their scales), combined value by value by CQC (with
        /// the case's damping) or SRSS; signed results take the sign of the dominant mode.
        /// </summary>
        private ResultCase AnalyzeResponse(EngineModel build, StaticAnalysis analysis, ResponseCase rc, IReadOnlyList<FEMode> modes, CancellationToken cancel)
        {
            var used = modes.Where(m => m.Omega > 0).ToList();
            if (used.Count == 0)
            {
                build.Warn($"The response case {rc.Name} has no modes to combine.");
                return null;
            }
            double[] scales = { rc.XScale, rc.YScale, rc.ZScale };
            var modal = new List<ResultCase>();
            foreach (var mode in used)
            {
                cancel.ThrowIfCancellationRequested();
                double sa = rc.Spectrum.Acceleration(mode.Period) * GravityAcceleration;
                double factor = 0;
                for (int d = 0; d < 3; d++)
                    factor += scales[d] * mode.ParticipationFactor(d);
                factor *= sa / (mode.Omega * mode.Omega);
                var part = new ResultCase(rc, rc.Name, ResultCaseType.Static);
                FillResults(build, analysis, part, analysis.Run(mode.EquivalentLoads(build.Model, rc.Name, factor), cancel));
                modal.Add(part);
            }
            int n = used.Count;
            var rho = new double[n, n];
            double zeta = rc.ResponseMethod == ResponseAnalysisMethod.CQC_Method ? rc.CQCPercentDamping / 100.0 : 0;
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                {
                    if (i == j)
                        rho[i, j] = 1;
                    else if (zeta > 0)
                    {
                        double r = used[j].Omega / used[i].Omega;
                        rho[i, j] = 8 * zeta * zeta * (1 + r) * Math.Pow(r, 1.5)
                                    / ((1 - r * r) * (1 - r * r) + 4 * zeta * zeta * r * (1 + r) * (1 + r));
                    }
                }
            var result = new ResultCase(rc, rc.Name, ResultCaseType.Static);
            var groups = modal.SelectMany(c => c.Results).GroupBy(r => (r.GetType(), (object)r.DataObject ?? r));
            foreach (var group in groups)
            {
                var parts = group.ToList();
                if (parts.Count != n)
                    continue;
                result.Add(CombineModal(build, parts, rho, rc.CreateSignedResults, rc.Name));
            }
            result.HasLoads = true;
            return result;
        }

        /// <summary>
        /// The modal combination of one value: √(Σ ρij ri rj), with the sign of the largest
        /// modal value when signed.
        /// </summary>
        private static double Combine(double[] r, double[,] rho, bool signed)
        {
            double s = 0;
            int dominant = 0;
            for (int i = 0; i < r.Length; i++)
            {
                if (Math.Abs(r[i]) > Math.Abs(r[dominant]))
                    dominant = i;
                for (int j = 0; j < r.Length; j++)
                    s += rho[i, j] * r[i] * r[j];
            }
            double v = Math.Sqrt(Math.Max(0, s));
            return signed && r[dominant] < 0 ? -v : v;
        }

        /// <summary>
        /// Combines the modal results of one object (node, member, plate, cable or spring) value
        /// by value.
        /// </summary>
        private static Result CombineModal(EngineModel build, List<Result> parts, double[,] rho, bool signed, string name)
        {
            int n = parts.Count;
            double Value(Func<Result, double> get) => Combine(parts.Select(get).ToArray(), rho, signed);
            double[] Values(Func<Result, IReadOnlyList<double>> get)
            {
                var lists = parts.Select(get).ToList();
                int count = lists.Min(l => l.Count);
                var v = new double[count];
                var r = new double[n];
                for (int k = 0; k < count; k++)
                {
                    for (int i = 0; i < n; i++)
                        r[i] = lists[i][k];
                    v[k] = Combine(r, rho, signed);
                }
                return v;
            }
            switch (parts[0])
            {
                case NodeResult node:
                {
                    var d = DegreesOfFreedom.DOFs.Select(dof => Value(p => ((NodeResult)p).Displacement(dof))).ToArray();
                    var r = DegreesOfFreedom.DOFs.Select(dof => Value(p => ((NodeResult)p).Reaction(dof))).ToArray();
                    return new NodeResult(node.ModelObject, d, r);
                }
                case MemberResult member:
                {
                    var core = member.Core;
                    var offsets = Enumerable.Range(0, core.Locations).Select(core.Offset).ToList();
                    double[][] Kind<T>() where T : struct, Enum
                        => Enum.GetValues(typeof(T)).Cast<T>().Select(k => Values(p => ((MemberResult)p).Values(k))).ToArray();
                    var line = new LineResult(core.Length, offsets, Kind<MemberForce>(), Kind<MemberDisplacement>(), Kind<MemberStress>(), name);
                    return new MemberResult(member.ModelObject, member.UndisplacedLocation, line);
                }
                case SpringResult spring:
                {
                    var d = DegreesOfFreedom.DOFs.Select(dof => Value(p => ((SpringResult)p).Displacement(dof))).ToArray();
                    return new SpringResult(spring.Spring, spring.Spring.Node, spring.IsRotational, Value(p => ((SpringResult)p).LocalForce),
                        Value(p => ((SpringResult)p).LocalDisplacement()), d);
                }
                case CableResult cable:
                {
                    var values = Enum.GetValues(typeof(CableResults)).Cast<CableResults>().Select(k => Values(p => ((CableResult)p).Values(k))).ToArray();
                    int count = values[0].Length;
                    var ratios = Enumerable.Range(0, count).Select(i => count > 1 ? i / (double)(count - 1) : 0).ToArray();
                    return new CableResult(cable.ModelObject, ratios, values, CableAxes(cable.ModelObject));
                }
                case PlateResult plate:
                {
                    if (!build.Plates.TryGetValue(plate.ModelObject, out var fe))
                        return null;
                    var t = fe.LocalAxes();
                    double[] Row(int i) => new[] { t[i, 0], t[i, 1], t[i, 2] };
                    PlateResultLocation At(int k)
                    {
                        IPlateResultLocation L(Result p) => ((PlateResult)p).AllLocations[k];
                        double thickness = ((PlateResultLocation)L(parts[0])).Thickness;
                        double N(PlateLocalStress s) => Value(p => L(p)[s, PlatePlane.MidPlane] * thickness);
                        double F(PlateLocalForce f) => Value(p => L(p)[f]);
                        double D(PlateDisplacement d) => Value(p => L(p)[d]);
                        return new PlateResultLocation(N(PlateLocalStress.SigmaX), N(PlateLocalStress.SigmaY), N(PlateLocalStress.TauXY),
                            F(PlateLocalForce.MomentX), F(PlateLocalForce.MomentY), F(PlateLocalForce.MomentXY), F(PlateLocalForce.ShearX), F(PlateLocalForce.ShearY),
                            thickness, Row(0), Row(1), Row(2), D(PlateDisplacement.GlobalX), D(PlateDisplacement.GlobalY), D(PlateDisplacement.GlobalZ),
                            Value(p => L(p).BearingPressure));
                    }
                    int corners = plate.AllLocations.Count - 1;
                    return new PlateResult(plate.ModelObject, plate.ModelObject.Nodes.Cast<IPoint3D>().ToList(),
                        Enumerable.Range(0, corners).Select(At).ToList(), At(corners));
                }
                default:
                    return null;
            }
        }

        #endregion

        #region Time history

        /// <summary>
        /// A time history case: Newmark integration of its loads (or support motions) times its
        /// forcing function, with the mass of its mass case; one result case per time step.
        /// </summary>
        private List<ResultCase> AnalyzeTimeHistory(EngineModel build, StaticAnalysis analysis, TimeHistoryCase th, CancellationToken cancel)
        {
            var list = new List<ResultCase>();
            if (th.TimeSteps < 1 || th.TimeStepSize <= 0)
            {
                build.Warn($"The time history case {th.Name} needs at least one time step of positive size.");
                return list;
            }
            var masses = NodeMasses(build, th.MassCombination, th.MassDirection);
            th.GetForcingFunction(out double[] time, out double[] x, out double[] y, out double[] z);
            var loading = (TimeHistoryLoading)(int)th.LoadType;
            var engine = new TimeHistoryAnalysis(build.Model, masses)
            {
                Beta = th.NewmarkBeta,
                Gamma = th.NewmarkGamma,
                DampingRatio = th.NewmarkDelta,
                AccelerationUnit = GravityAcceleration
            };
            // Applied forces have one forcing function, the X factors (the case dialogs show no Y or
            // Z for them), which scales all of the case's loads.
            var axisLoads = loading == TimeHistoryLoading.AppliedForces ? new[] { CaseLoads(build, th) } : null;
            foreach (var step in engine.Run(loading, axisLoads, th.TimeStepSize, x, y, z, cancel))
            {
                cancel.ThrowIfCancellationRequested();
                var rc = new TimeHistoryResultCase(th, step.Time);
                FillResults(build, analysis, rc, analysis.Run(step.EquivalentLoads, cancel));
                foreach (var nr in rc.NodeResults)
                {
                    if (build.Nodes.TryGetValue(nr.ModelObject, out var fe) && fe.Index >= 0)
                        nr.SetMotion(Enumerable.Range(fe.Index * 6, 6).Select(d => step.Velocities[d]).ToArray(),
                                     Enumerable.Range(fe.Index * 6, 6).Select(d => step.Accelerations[d]).ToArray());
                }
                rc.HasLoads = th.LoadCount > 0;
                list.Add(rc);
            }
            return list;
        }

        /// <summary>
        /// The engine loads of a case's node, member and plate loads.
        /// </summary>
        private FELoadCase CaseLoads(EngineModel build, LoadCase c)
        {
            var lc = new FELoadCase(c.Name);
            foreach (var load in c.NodeLoads)
                if (load.Node != null && build.Nodes.TryGetValue(load.Node, out var fe))
                    AddNodeLoad(build, lc, fe, load.Type, load.Magnitude);
            foreach (var load in c.MemberLoads)
                if (load.Member != null && build.Members.TryGetValue(load.Member, out var pieces))
                    AddMemberLoad(build, lc, load, pieces);
            foreach (var load in c.PlateLoads)
                if (load.Plate != null && build.Plates.TryGetValue(load.Plate, out var fe)
                    && load.LoadType != PlateLoadType.TemperatureChange && load.LoadType != PlateLoadType.ThermalGradient)
                    lc.AddPlateLoad(new FEPlateLoad(fe, Enumerable.Range(0, fe.Nodes.Count).Select(load.GetNodePressure).ToArray()));
            return lc;
        }

        #endregion

        #region Moving loads

        /// <summary>
        /// A moving load case: the influence lines (a unit load in the case's direction at the
        /// load stepping points of each chain member, in chain order) and the high and low
        /// envelopes of the truck's axles (and lane load over the chain) placed with each axle at
        /// each stepping point, driven forward and, when reversible, backward.
        /// </summary>
        private List<ResultCase> AnalyzeMovingLoad(EngineModel build, StaticAnalysis analysis, MovingLoadCase ml, CancellationToken cancel)
        {
            var list = new List<ResultCase>();
            var chain = Chain(ml.MovingLoadMembers.ToList());
            int points = Math.Max(2, mCriteria.LoadSteppingPoints);
            var stations = new List<(double At, ResultCase Case)>();
            double start = 0;
            foreach (var (member, reversed) in chain)
            {
                if (!build.Members.TryGetValue(member, out var pieces))
                    continue;
                double length = member.Length;
                for (int k = 0; k < points; k++)
                {
                    cancel.ThrowIfCancellationRequested();
                    double t = k / (double)(points - 1);
                    double offset = reversed ? (1 - t) * length : t * length;
                    var lc = new FELoadCase(ml.Name);
                    AddMovingLoad(lc, pieces, ml.Direction, offset, 1.0);
                    var rc = new InfluenceLineResultCase(ml, $"{ml.Name} {member.Name} @{t:0.####}", member);
                    FillResults(build, analysis, rc, analysis.Run(lc, cancel));
                    rc.HasLoads = true;
                    list.Add(rc);
                    stations.Add((start + t * length, rc));
                }
                start += length;
            }
            if (stations.Count < 2 || ml.Truck == null)
                return list;

            // The lane load over the whole chain: the influence lines integrated by the trapezoid rule.
            double chainLength = start;
            ResultCase lane = null;
            if (ml.Truck.LaneLoad != 0)
            {
                var parts = new List<(ResultCase, double)>();
                for (int j = 0; j + 1 < stations.Count; j++)
                {
                    double w = ml.Truck.LaneLoad * (stations[j + 1].At - stations[j].At) / 2;
                    if (w != 0)
                    {
                        parts.Add((stations[j].Case, w));
                        parts.Add((stations[j + 1].Case, w));
                    }
                }
                lane = ResultCase.Superpose(ml, ml.Name + " lane", parts);
            }

            // The truck with each axle at each stepping point.
            var axles = ml.Truck.AxleLoads;
            var placements = new List<ResultCase>();
            var seen = new HashSet<(int, long)>();
            foreach (int sense in ml.IsReversible ? new[] { 1, -1 } : new[] { 1 })
                foreach (var axle in axles.DefaultIfEmpty(null))
                    foreach (var station in stations)
                    {
                        cancel.ThrowIfCancellationRequested();
                        // Forward the first axle leads (axle k at front − offset k); backward it trails.
                        double front = axle == null ? 0 : station.At + sense * axle.Offset;
                        if (!seen.Add((sense, (long)Math.Round(front / Math.Max(chainLength, 1e-9) * 1e9))))
                            continue;
                        var parts = new List<(ResultCase, double)>();
                        foreach (var a in axles)
                        {
                            double at = front - sense * a.Offset;
                            if (at < -1e-9 * chainLength || at > chainLength * (1 + 1e-9))
                                continue;
                            int j = stations.FindLastIndex(s => s.At <= at + 1e-12 * chainLength);
                            j = Math.Max(0, Math.Min(stations.Count - 2, j));
                            double span = stations[j + 1].At - stations[j].At;
                            double r = span > 0 ? Math.Max(0, Math.Min(1, (at - stations[j].At) / span)) : 0;
                            parts.Add((stations[j].Case, a.Magnitude * (1 - r)));
                            parts.Add((stations[j + 1].Case, a.Magnitude * r));
                        }
                        if (lane != null)
                            parts.Add((lane, 1.0));
                        if (parts.Count > 0)
                            placements.Add(ResultCase.Superpose(ml, $"{ml.Name} @ {front:G6}", parts));
                    }
            if (placements.Count > 0)
            {
                list.Add(new EnvelopeResultCase(ml, ml.Name, true, placements));
                list.Add(new EnvelopeResultCase(ml, ml.Name, false, placements));
            }
            return list;
        }

        /// <summary>
        /// The chain's members in order from its free start, each with whether it runs against the
        /// chain (its end 2 comes first).
        /// </summary>
        private static List<(Member Member, bool Reversed)> Chain(List<Member> members)
        {
            var chain = new List<(Member, bool)>();
            if (members.Count == 0)
                return chain;
            Node start = members[0].Node1;
            if (members.Count > 1 && (members[1].Node1 == start || members[1].Node2 == start))
                start = members[0].Node2;
            foreach (var m in members)
            {
                bool reversed = m.Node2 == start || (m.Node1 != start && m.Node2.IsClose(start, 1e-6));
                chain.Add((m, reversed));
                start = reversed ? m.Node1 : m.Node2;
            }
            return chain;
        }

        /// <summary>
        /// A point force (or moment) of a moving load at a distance along a member, on the piece
        /// that holds it.
        /// </summary>
        private static void AddMovingLoad(FELoadCase lc, List<MemberPiece> pieces, MemberLoadDirection direction, double at, double magnitude)
        {
            FEMemberDirection d;
            bool moment = false;
            switch (direction)
            {
                case MemberLoadDirection.ForceGlobalX: d = FEMemberDirection.GlobalX; break;
                case MemberLoadDirection.ForceGlobalY: d = FEMemberDirection.GlobalY; break;
                case MemberLoadDirection.ForceGlobalZ: d = FEMemberDirection.GlobalZ; break;
                case MemberLoadDirection.MomentGlobalX: d = FEMemberDirection.GlobalX; moment = true; break;
                case MemberLoadDirection.MomentGlobalY: d = FEMemberDirection.GlobalY; moment = true; break;
                case MemberLoadDirection.MomentGlobalZ: d = FEMemberDirection.GlobalZ; moment = true; break;
                case MemberLoadDirection.ShearLocalY: d = FEMemberDirection.LocalY; break;
                case MemberLoadDirection.ShearLocalZ: d = FEMemberDirection.LocalZ; break;
                case MemberLoadDirection.MomentLocalY: d = FEMemberDirection.LocalY; moment = true; break;
                case MemberLoadDirection.MomentLocalZ: d = FEMemberDirection.LocalZ; moment = true; break;
                case MemberLoadDirection.Torsion: d = FEMemberDirection.LocalX; moment = true; break;
                default: d = FEMemberDirection.LocalX; break;
            }
            var piece = pieces.FirstOrDefault(p => at <= p.End + 1e-9) ?? pieces.Last();
            double local = Math.Max(0, Math.Min(piece.Element.Length, at - piece.Start));
            lc.AddMemberLoad(moment ? FEMemberLoad.PointMoment(piece.Element, d, local, magnitude)
                                    : FEMemberLoad.PointForce(piece.Element, d, local, magnitude));
        }

        #endregion

        #region Results

        /// <summary>
        /// Fills a dynamic or moving-load result case from the engine's results (as the service
        /// cases' results are mapped): nodes, members, cables, plates, springs and the statics check.
        /// </summary>
        private void FillResults(EngineModel build, StaticAnalysis analysis, ResultCase rc, FECaseResult fe)
            => FillResults(build, analysis, rc, fe, false);

        #endregion
    }
}
