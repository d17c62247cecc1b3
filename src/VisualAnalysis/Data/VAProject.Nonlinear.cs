using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.FEA;
using IXRARIX.FEA.Analysis;
using IXRARIX.FEA.Interop;
using IXRARIX.FEA.Model;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using Member = IXRARIX.VisualAnalysis.Data.Structure.Member;
using FEMember = IXRARIX.FEA.Model.Member;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The nonlinear part of the analysis stage: with one-way members or springs, cables or
    /// nonlinear semi-rigid ends (unless the criteria neglect them), every service case is solved
    /// again by iteration and its result replaced by a NonLinearStaticResultCase of the same name;
    /// with the P-delta or AISC direct analysis method, each factored combination (each service
    /// case when there are none) is also solved second order, named "… Second Order" or
    /// "… D.A.M.". The direct analysis method uses 0.8 EA and 0.8 EI and, since the yield
    /// strengths are not known here, τb = 1 with the notional loads raised to 0.003 of the
    /// gravity load (AISC 360 C2.3(c)).
    /// </summary>
    public partial class VAProject
    {
        /// <summary>The result case name suffix of a second-order analysis.</summary>
        public static string SecondOrderSuffix(StaticAnalysisMethod method)
            => method == StaticAnalysisMethod.AISCDirect ? " D.A.M." : " Second Order";

        /// <summary>
        /// The engine's iteration settings from the criteria for an engine model.
        /// </summary>
        private NonlinearSettings NonlinearSettingsFor(EngineModel build, bool secondOrder)
        {
            var vertical = mCriteria.VerticalDirection;
            var settings = new NonlinearSettings
            {
                IterationLimit = Math.Max(1, mCriteria.NonlinearIterationLimit),
                ForceTolerance = mCriteria.ForceTolerance,
                AbsoluteForceTolerance = mCriteria.AbsoluteForceTolerance,
                DisplacementTolerance = mCriteria.DisplacementTolerance,
                ReportPartiallyConverged = mCriteria.ReportPartiallyConverged,
                GeometricStiffness = secondOrder,
                DirectAnalysis = secondOrder && mCriteria.StaticAnalysisMethod == StaticAnalysisMethod.AISCDirect,
                NotionalLoadRatio = 0.003,
                SemiRigidSecant = !mCriteria.NeglectNonLinear,
                Up = new Vector3D(vertical == Cartesian.X ? 1 : 0, vertical == Cartesian.Y ? 1 : 0, vertical == Cartesian.Z ? 1 : 0)
            };
            if (!mCriteria.NeglectNonLinear)
            {
                foreach (var pair in build.Members.Where(p => p.Key.Action != OneWayAction.Normal))
                    foreach (var piece in pair.Value)
                        settings.MemberActions[piece.Element] = pair.Key.Action;
                foreach (var pair in build.Springs.Where(p => p.Key.Action != OneWayAction.Normal))
                    settings.SpringActions[pair.Value] = pair.Key.Action;
                foreach (var pair in build.Cables)
                    settings.Cables[pair.Value] = Math.Max(pair.Key.CatenaryLength, pair.Key.StraightLength);
            }
            return settings;
        }

        /// <summary>
        /// Runs the nonlinear analyses after the linear solution of the service cases (and before
        /// the combinations are made from <paramref name="serviceResults"/>): replaces the service
        /// results when the model has nonlinear elements and adds the second-order cases. Cases
        /// that do not converge keep their linear result and add a warning (or, when partial
        /// results are asked for, give a result with Scale below 1).
        /// </summary>
        private void AnalyzeNonlinear(EngineModel build, Dictionary<ServiceCase, ResultCase> serviceResults, List<ResultCase> results, CancellationToken cancel)
        {
            var method = mCriteria.StaticAnalysisMethod;
            var performance = Performance(build.Model.Members.Count);
            var firstOrder = NonlinearSettingsFor(build, false);
            if (NonlinearStaticAnalysis.IsNonlinear(build.Model, firstOrder))
            {
                var analysis = new NonlinearStaticAnalysis(build.Model, firstOrder, performance);
                foreach (var sc in serviceResults.Keys.ToList())
                {
                    cancel.ThrowIfCancellationRequested();
                    var lc = EngineLoadCase(build, sc);
                    var rc = SolveNonlinear(build, analysis, sc, sc.Name, lc, false, cancel);
                    if (rc == null)
                        continue;
                    int index = results.IndexOf(serviceResults[sc]);
                    if (index >= 0)
                        results[index] = rc;
                    serviceResults[sc] = rc;
                }
            }
            if (method == StaticAnalysisMethod.FirstOrder)
                return;

            var second = new NonlinearStaticAnalysis(build.Model, NonlinearSettingsFor(build, true), performance);
            var combinations = mLoadManager.FactoredCombinations.Where(c => c.IncludeInAnalysis).ToList();
            var targets = combinations.Count > 0
                ? combinations.Select(c => ((IResultParent)c, c.Name, c.CasesAndFactors.Keys.Where(serviceResults.ContainsKey).Select(sc => (sc, c.EffectiveFactor(sc))).ToList()))
                : serviceResults.Keys.Select(sc => ((IResultParent)sc, sc.Name, new List<(ServiceCase, double)> { (sc, 1.0) }));
            foreach (var (parent, name, parts) in targets.ToList())
            {
                cancel.ThrowIfCancellationRequested();
                if (parts.Count == 0)
                    continue;
                var lc = CombinedLoadCase(build, name, parts);
                var rc = SolveNonlinear(build, second, parent, name + SecondOrderSuffix(method), lc, true, cancel);
                if (rc != null)
                    results.Add(rc);
            }
        }

        /// <summary>
        /// The factored sum of the engine load cases of service cases.
        /// </summary>
        private FELoadCase CombinedLoadCase(EngineModel build, string name, List<(ServiceCase Case, double Factor)> parts)
        {
            var lc = new FELoadCase(name);
            double gx = 0, gy = 0, gz = 0;
            foreach (var (sc, factor) in parts)
            {
                var one = EngineLoadCase(build, sc);
                if (one.Gravity != null)
                {
                    gx += factor * one.Gravity.X;
                    gy += factor * one.Gravity.Y;
                    gz += factor * one.Gravity.Z;
                }
                foreach (var (node, dof, value) in one.NodalLoads)
                    lc.AddNodalLoad(node, dof, factor * value);
                foreach (var (node, dof, value) in one.SupportDisplacements)
                    lc.AddSupportDisplacement(node, dof, factor * value);
                foreach (var l in one.MemberLoads)
                    lc.AddMemberLoad(new FEMemberLoad(l.Member, l.Type, l.Direction, l.Start, l.End, factor * l.Magnitude1, factor * l.Magnitude2));
                foreach (var l in one.PlateLoads)
                    lc.AddPlateLoad(new FEPlateLoad(l.Plate, l.Pressures.Select(p => factor * p).ToArray()));
            }
            if (gx != 0 || gy != 0 || gz != 0)
                lc.Gravity = new Vector3D(gx, gy, gz);
            return lc;
        }

        /// <summary>
        /// Solves one case by iteration and maps it into a NonLinearStaticResultCase (cables as
        /// catenaries); null, with a warning, when it did not converge and no partial result is
        /// wanted.
        /// </summary>
        private NonLinearStaticResultCase SolveNonlinear(EngineModel build, NonlinearStaticAnalysis analysis, IResultParent parent, string name,
                                                         FELoadCase lc, bool geometric, CancellationToken cancel)
        {
            FENonlinearCaseResult fe;
            try
            {
                fe = analysis.Run(lc, cancel);
            }
            catch (FEAStopException e) when (e.TaskError == ETTaskError.NONPOSITIVE_DEFINITE_STIFFNESS)
            {
                build.Warn($"{name}: {e.Message}");
                return null;
            }
            if (!fe.Converged && fe.Scale >= 1)
            {
                build.Warn($"{name} did not converge in {fe.Iterations} iterations.");
                return null;
            }
            var sc = parent as ServiceCase;
            var mapped = MapResults(build, null, sc, lc, fe);
            var rc = new NonLinearStaticResultCase(parent, name, fe.Iterations, fe.Converged)
            {
                Scale = fe.Scale,
                IncludesGeometricK = geometric,
                StaticsCheck = mapped.StaticsCheck,
                HasLoads = mapped.HasLoads || lc.NodalLoads.Count > 0 || lc.MemberLoads.Count > 0 || lc.PlateLoads.Count > 0 || lc.Gravity != null
            };
            rc.AddRange(mapped.Results.Where(r => !(r is CableResult)).ToList());
            foreach (var pair in build.Cables)
            {
                fe.Cables.TryGetValue(pair.Value, out var catenary);
                rc.Add(catenary != null ? CatenaryResultOf(pair.Key, pair.Value, catenary) : mapped.CableResults.FirstOrDefault(c => c.ModelObject == pair.Key));
            }
            if (lc.Gravity != null)
                rc.SetSelfWeight(new[] { SelfWeightOf(build, lc.Gravity) });
            if (!fe.Converged)
                build.Warn($"{name} converged only under {fe.Scale:P0} of its load.");
            return rc;
        }

        /// <summary>
        /// A cable's result from its catenary: the tension and stress at stations along its
        /// unstressed length, and the displacement of each station from where it hangs under its
        /// own weight between the undisplaced nodes.
        /// </summary>
        private CableResult CatenaryResultOf(Cable cable, FEMember element, CatenaryLength.Results catenary)
        {
            const int stations = 21;
            var ratios = Enumerable.Range(0, stations).Select(i => i / (double)(stations - 1)).ToArray();
            double l0 = catenary.Input.UnstressedLength;
            var vertical = mCriteria.VerticalDirection;
            var up = new Vector3D(vertical == Cartesian.X ? 1 : 0, vertical == Cartesian.Y ? 1 : 0, vertical == Cartesian.Z ? 1 : 0);
            CatenaryLength.Results reference;
            try
            {
                reference = CatenaryLength.Solve(new CatenaryLength.Input(cable.Node1, cable.Node2, l0, catenary.Input.AxialStiffness,
                    (cable.Material?.Gamma ?? 0) * cable.Area, up));
            }
            catch (InvalidOperationException)
            {
                reference = catenary;
            }
            var values = new double[5][];
            values[(int)CableResults.Force] = ratios.Select(t => catenary.Tension(t * l0)).ToArray();
            values[(int)CableResults.Stress] = ratios.Select(t => cable.Area > 0 ? catenary.Tension(t * l0) / cable.Area : 0).ToArray();
            var moved = ratios.Select(t => catenary.Location(t * l0, out _)).ToArray();
            var still = ratios.Select(t => reference.Location(t * l0, out _)).ToArray();
            values[(int)CableResults.GlobalDX] = moved.Select((p, i) => p.X - still[i].X).ToArray();
            values[(int)CableResults.GlobalDY] = moved.Select((p, i) => p.Y - still[i].Y).ToArray();
            values[(int)CableResults.GlobalDZ] = moved.Select((p, i) => p.Z - still[i].Z).ToArray();
            return new CableResult(cable, ratios, values, CableAxes(cable));
        }
    }
}
