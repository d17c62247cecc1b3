using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Data;
using IXRARIX.FEA;
using IXRARIX.FEA.Results;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The results of one analysed case (a service case, combination, mode, time step, influence
    /// line or envelope): one result per model object, set by the analysis, with summaries and
    /// extremes computed from them. Result cases are recomputed, never written to project files.
    /// The design checks record the result case they were made with (ICheckCase).
    /// </summary>
    public class ResultCase : IXRARIX.Design.Results.ICheckCase
    {
        #region Constructor

        public ResultCase(IResultParent parent, string fullName, ResultCaseType resultCaseType)
        {
            Parent = parent;
            FullName = fullName ?? parent?.Name;
            ResultCaseType = resultCaseType;
        }

        /// <summary>
        /// The factored sum of case results (load combinations and result superposition): each
        /// object's result is the sum of its results in the given cases times the factors.
        /// Self weight is summed likewise; its centre is the weighted mean of the centres.
        /// </summary>
        public static ResultCase Superpose(IResultParent parent, string fullName, IEnumerable<(ResultCase Case, double Factor)> parts)
        {
            var list = parts.Where(p => p.Case != null).ToList();
            var result = new ResultCase(parent, fullName, ResultCaseType.Static);
            result.Fill(list.Select(p => p.Case), results =>
            {
                var factors = results.Select(r => list.First(p => p.Case == r.Case).Factor).ToList();
                switch (results[0])
                {
                    case NodeResult _: return NodeResult.Combine(results.Cast<NodeResult>().Zip(factors));
                    case MemberResult _: return MemberResult.Combine(results.Cast<MemberResult>().Zip(factors), fullName);
                    case PlateResult _: return PlateResult.Combine(results.Cast<PlateResult>().Zip(factors));
                    case CableResult _: return CableResult.Combine(results.Cast<CableResult>().Zip(factors));
                    case SpringResult _: return SpringResult.Combine(results.Cast<SpringResult>().Zip(factors));
                    case AreaSideResult _: return AreaSideResult.Combine(results.Cast<AreaSideResult>().Zip(factors));
                    default: return null;
                }
            });
            result.IncludesGeometricK = list.Any(p => p.Case.IncludesGeometricK);
            result.HasNonlinearElements = list.Any(p => p.Case.HasNonlinearElements);
            result.Scale = list.Count == 0 ? 1 : list.Min(p => p.Case.Scale);
            result.HasLoads = list.Any(p => p.Case.HasLoads && p.Factor != 0);
            result.SetSelfWeight(list.Select(p => ((IXRARIX.Core.Interfaces.IPoint3D)p.Case.SelfWeight, (IXRARIX.Core.Interfaces.IPoint3D)p.Case.SelfWeightLocation, p.Factor)));
            return result;
        }

        #endregion

        #region Properties

        /// <summary>The case that produced these results.</summary>
        public IResultParent Parent { get; }

        /// <summary>The case that produced these results, as the design checks name it.</summary>
        IBaseData IXRARIX.Design.Results.ICheckCase.Parent => (IBaseData)Parent;

        /// <summary>The unique name of the result case, shown everywhere it is listed.</summary>
        public string FullName { get; }

        public ResultCaseType ResultCaseType { get; }

        /// <summary>The load fraction the solution reached: 1 when fully converged, less when partly.</summary>
        public double Scale { get; set; } = 1.0;

        /// <summary>True when the solution included geometric stiffness (P-delta, direct analysis).</summary>
        public bool IncludesGeometricK { get; set; }

        /// <summary>True when one-way members or springs made the solution nonlinear.</summary>
        public bool HasNonlinearElements { get; set; }

        /// <summary>True when the case carries any loads.</summary>
        public bool HasLoads { get; set; }

        /// <summary>
        /// The load case (service case or combination) whose loads this result case comes from; null for cases made
        /// otherwise (dynamic, superposition, envelopes).
        /// </summary>
        public LoadCase Loads => Parent as LoadCase;

        /// <summary>The (possibly factored) weight of the model in the case, per global direction.</summary>
        public Point3D SelfWeight { get; private set; } = new Point3D();

        /// <summary>The centre of the self weight.</summary>
        public Point3D SelfWeightLocation { get; private set; } = new Point3D();

        /// <summary>True when the case carries self weight.</summary>
        public bool HasSelfWeight => !(SelfWeight.X == 0 && SelfWeight.Y == 0 && SelfWeight.Z == 0);

        /// <summary>The equilibrium check, for cases that have one.</summary>
        public StaticsCheck StaticsCheck { get; set; }

        public IEnumerable<Result> Results => mResults;

        public IEnumerable<NodeResult> NodeResults => mResults.OfType<NodeResult>();

        public IEnumerable<MemberResult> MemberResults => mResults.OfType<MemberResult>();

        public IEnumerable<PlateResult> PlateResults => mResults.OfType<PlateResult>();

        public IEnumerable<CableResult> CableResults => mResults.OfType<CableResult>();

        public IEnumerable<SpringResult> SpringResults => mResults.OfType<SpringResult>();

        public IEnumerable<AreaSideResult> AreaSideResults => mResults.OfType<AreaSideResult>();

        #endregion

        #region Summaries

        /// <summary>Extreme global node translations of the case.</summary>
        public GlobalDisplacementSummary DisplacementSummary => Extremes.NodeExtremes.DisplacementResults;

        public ResultCaseExtremes Extremes => mExtremes ?? (mExtremes = new ResultCaseExtremes(this));

        public NodeExtremes NodeExtremes => Extremes.NodeExtremes;

        public MemberExtremes MemberExtremes => Extremes.MemberExtremes;

        public PlateExtremes PlateExtremes => Extremes.PlateExtremes;

        /// <summary>Extreme cable results; null when the case has no cable results.</summary>
        public CableExtremes CableExtremes => Extremes.CableExtremes;

        public AreaSideResultSummary AreaSideExtremes => Extremes.AreaSideExtremes;

        /// <summary>The largest node displacement in the direction; zero without node results.</summary>
        public double MaximumDisplacement(GlobalDOF dof) => NodeResults.Select(r => r.Displacement(dof)).DefaultIfEmpty(0).Max();

        /// <summary>The smallest node displacement in the direction; zero without node results.</summary>
        public double MinimumDisplacement(GlobalDOF dof) => NodeResults.Select(r => r.Displacement(dof)).DefaultIfEmpty(0).Min();

        #endregion

        #region Methods

        /// <summary>Adds the result of a model object; it then belongs to this case.</summary>
        public void Add(Result result)
        {
            if (result == null)
                return;
            result.Case = this;
            mResults.Add(result);
            mExtremes = null;
        }

        public void AddRange(IEnumerable<Result> results)
        {
            foreach (var result in results)
                Add(result);
        }

        /// <summary>True when the result is one of this case's results.</summary>
        public bool Contains(Result result) => result != null && result.Case == this && mResults.Contains(result);

        /// <summary>
        /// Sets the self weight from parts (weight, centre, factor): the weights are summed with
        /// their factors, and the centre is their mean weighted by the magnitude of each weight.
        /// </summary>
        public void SetSelfWeight(IEnumerable<(IXRARIX.Core.Interfaces.IPoint3D Weight, IXRARIX.Core.Interfaces.IPoint3D Location, double Factor)> parts)
        {
            double x = 0, y = 0, z = 0, cx = 0, cy = 0, cz = 0, total = 0;
            foreach (var (weight, location, factor) in parts)
            {
                if (weight == null)
                    continue;
                x += factor * weight.X;
                y += factor * weight.Y;
                z += factor * weight.Z;
                double magnitude = Math.Abs(factor) * Math.Sqrt(weight.X * weight.X + weight.Y * weight.Y + weight.Z * weight.Z);
                if (location != null && magnitude > 0)
                {
                    cx += magnitude * location.X;
                    cy += magnitude * location.Y;
                    cz += magnitude * location.Z;
                    total += magnitude;
                }
            }
            SelfWeight = new Point3D(x, y, z);
            SelfWeightLocation = total > 0 ? new Point3D(cx / total, cy / total, cz / total) : new Point3D();
        }

        public override string ToString() => FullName;

        /// <summary>
        /// Adds, for every model object that has results in the cases, the result that
        /// <paramref name="make"/> builds from that object's results (in case order).
        /// </summary>
        protected void Fill(IEnumerable<ResultCase> cases, Func<IReadOnlyList<Result>, Result> make)
        {
            var groups = cases.SelectMany(c => c.mResults)
                .GroupBy(r => (r.GetType(), (object)r.DataObject ?? r));
            foreach (var group in groups)
                Add(make(group.ToList()));
        }

        #endregion

        #region Private

        private readonly List<Result> mResults = new List<Result>();
        private ResultCaseExtremes mExtremes;

        #endregion
    }
}
