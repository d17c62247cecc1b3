using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Results;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using PlateCheckResult = IXRARIX.Design.Plates.Results.CheckResult;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Design runs: the unity checks of design members against the analysis results, the search
    /// for the lightest section of a design group (one group or all), the search for the lightest
    /// slab bars of a design mesh, applying what a search chose, and handing connection groups and
    /// foundations to the separate design programs (VAConnect, QuickFooting).
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// A check passes at or below this unity.
        /// </summary>
        private const double kUnityLimit = 1.0;

        private const string kNoResults = "There are no analysis results to design with. Please analyze the model first.";

        #region Member checks

        /// <summary>
        /// The result cases a member design is checked against: those of service cases and of
        /// combinations meant for design (not NoDesign).
        /// </summary>
        private List<ResultCase> DesignResultCases()
        {
            return mResults.Where(rc => rc.Parent is ServiceCase
                    || (rc.Parent is FactoredCombination fc && fc.CombinationType != CombinationType.NoDesign))
                .ToList();
        }

        /// <summary>
        /// The moments of inertia (strong, weak) of a database or parametric section, or null for
        /// a section whose stiffness is not known here.
        /// </summary>
        private static (double Strong, double Weak)? Stiffness(ISection section)
        {
            if (section is DB_Base shape && shape.Ix > 0 && shape.Iy > 0)
                return (shape.Ix, shape.Iy);
            if ((section as MemberSection)?.ParametricShape?.Properties is { } p && p.Ix > 0 && p.Iy > 0)
                return (p.Ix, p.Iy);
            return null;
        }

        /// <summary>
        /// The result cases the strength checks of the parameters are made with: the strength
        /// (and user) combinations for LRFD, the allowable ones for ASD; when the design cases
        /// hold none of them, every design case, which the warning says.
        /// </summary>
        private static IReadOnlyList<ResultCase> StrengthCases(ParametersBuilder parameters, IReadOnlyList<ResultCase> cases, List<string> warnings)
        {
            bool asd = MemberDesigner.IsASD(parameters);
            var strength = cases.Where(rc => rc.Parent is FactoredCombination fc && (asd
                    ? fc.CombinationType == CombinationType.Allowable || fc.CombinationType == CombinationType.AllowableAndDeflections
                    : fc.CombinationType == CombinationType.Strength || fc.CombinationType == CombinationType.User))
                .ToList();
            if (strength.Count > 0)
                return strength;
            if (parameters.DesignType != MemberDesignType.Generic)
                warnings.Add($"There are no {(asd ? "allowable" : "strength")} combinations; the strength checks were made with every design case.");
            return cases;
        }

        /// <summary>
        /// The unity checks of a design member given <paramref name="section"/> and the group's
        /// parameters: the strength checks of its code (MemberDesigner) in the strength cases,
        /// and the deflection limits every design type shares. The analysis was made with the
        /// member's own section, so when another section is tried the forces are those of the
        /// analysis and its deflections are those of the analysis scaled by the ratio of the
        /// moments of inertia.
        /// </summary>
        private static MemberCheck CheckMember(DesignMember member, ISection section, ParametersBuilder parameters, IReadOnlyList<ResultCase> cases)
        {
            var checks = new List<IXRARIX.Design.Members.Results.CheckResult>();
            var warnings = new List<string>();
            var errors = new List<string>();

            var analyzed = Stiffness(member.Member.Section.Shape);
            var tried = Stiffness(section);
            double strongScale = 1, weakScale = 1;
            if (section.SectionName != member.Member.Section.SectionName)
            {
                if (analyzed == null || tried == null)
                    errors.Add($"The stiffness of {section.SectionName} or of {member.Member.Section.SectionName} is not known, so the deflections of {member.Name} cannot be found.");
                else
                {
                    strongScale = analyzed.Value.Strong / tried.Value.Strong;
                    weakScale = analyzed.Value.Weak / tried.Value.Weak;
                }
            }

            bool any = false;
            foreach (var rc in cases)
            {
                var result = rc.MemberResults.FirstOrDefault(r => r.ModelObject == member.Member);
                if (result == null)
                    continue;
                any = true;
                AddDeflectionCheck(checks, result, rc, parameters.StrongDeflectionLimit, MemberDisplacement.Dy, strongScale, "Strong Deflection");
                AddDeflectionCheck(checks, result, rc, parameters.WeakDeflectionLimit, MemberDisplacement.Dz, weakScale, "Weak Deflection");
            }
            if (!any)
                errors.Add($"The analysis has no results for {member.Name}.");
            else
            {
                foreach (var rc in StrengthCases(parameters, cases, warnings))
                {
                    var result = rc.MemberResults.FirstOrDefault(r => r.ModelObject == member.Member);
                    if (result != null && result.Locations > 0)
                        MemberDesigner.AddStrengthChecks(checks, warnings, errors, member, section, parameters, result);
                }
            }

            return new MemberCheck(checks, warnings, errors);
        }

        /// <summary>
        /// The kind of deflection limit a service case or combination takes from its load sources
        /// (a case's self weight counts as dead load): live only, wind only (the load sources hold
        /// no snow), dead plus live, or other.
        /// </summary>
        private static DeflectionCaseType DeflectionCase(IResultParent parent)
        {
            var cases = parent is FactoredCombination fc ? fc.CasesAndFactors.Where(p => p.Value != 0).Select(p => p.Key) : new[] { parent as ServiceCase };
            var sources = cases.SelectMany(c => c.SelfWeightType == ServiceCase.SelfWeight.Exclude ? new[] { c.LoadSource } : new[] { c.LoadSource, LoadSource.Dead_Loads })
                .Distinct().ToList();
            if (sources.Count == 0)
                return DeflectionCaseType.Other;
            if (sources.All(s => s == LoadSource.Live_Loads))
                return DeflectionCaseType.LiveOnly;
            if (sources.All(s => s.IsWind()))
                return DeflectionCaseType.WindOrSnow;
            return sources.Count == 2 && sources.Contains(LoadSource.Dead_Loads) && sources.Contains(LoadSource.Live_Loads)
                ? DeflectionCaseType.DeadPlusLive : DeflectionCaseType.Other;
        }

        /// <summary>
        /// The deflection check of one direction in one result case: the largest deflection along
        /// the member against the limit of the case's kind (DeflectionCase).
        /// </summary>
        private static void AddDeflectionCheck(List<IXRARIX.Design.Members.Results.CheckResult> checks, MemberResult result, ResultCase rc,
            DeflectionLimit limit, MemberDisplacement direction, double scale, string title)
        {
            if (limit == null || result.Locations == 0)
                return;
            // Strength and allowable-stress combinations are not deflection cases.
            if (rc.Parent is FactoredCombination fc && (fc.CombinationType == CombinationType.Strength || fc.CombinationType == CombinationType.Allowable))
                return;

            double raw = limit.RawLimit(DeflectionCase(rc.Parent));
            if (raw <= 0)
                return;
            bool total = limit.Type == DeflectionType.TotalSpanRatio;
            double worst = 0, at = 0;
            for (int i = 0; i < result.Locations; i++)
            {
                double offset = result.Offset(i);
                double value = Math.Abs(total ? result.ValueAtOffset(direction, offset) : result.RelativeDisplacementAtOffset(direction, offset)) * scale;
                if (value > worst)
                {
                    worst = value;
                    at = offset;
                }
            }
            double allowed = limit.IsRatioLimit ? result.Length / raw : raw;
            string group = limit.IsRatioLimit ? $"{rc.FullName}: L/{raw:0}" : $"{rc.FullName}: {Unit.ShowWithUnit(raw, ETUnit.LENGTH_SMALL_UNIT)}";
            checks.Add(new IXRARIX.Design.Members.Results.CheckResult(new CheckType(title), new CheckPoint(at, rc),
                new CheckUnity(worst, allowed, ETUnit.LENGTH_SMALL_UNIT, group)));
        }

        /// <summary>
        /// Checks every member of a group with <paramref name="section"/> (null: each member's own
        /// section), or null when a member fails to give a check.
        /// </summary>
        private static List<MemberCheck> CheckGroup(DesignGroup group, ISection section, IReadOnlyList<ResultCase> cases)
        {
            return group.Members.Select(m => CheckMember(m, section ?? m.Section, group.Parameters, cases)).ToList();
        }

        /// <summary>
        /// Gives each member of the groups its checks with its design section (the chosen one, or
        /// its own); without analysis results the checks are left empty.
        /// </summary>
        private void RecheckGroups(IEnumerable<DesignGroup> groups)
        {
            var cases = DesignResultCases();
            if (cases.Count == 0)
                return;
            foreach (var group in groups)
            {
                foreach (var member in group.Members)
                    member.Check = CheckMember(member, member.Section, group.Parameters, cases);
            }
        }

        /// <summary>
        /// Gives each plate of the meshes whose checks are enabled its flexure checks
        /// (PlateDesigner) from the strength combinations, or every design case when there are
        /// none; without analysis results the checks are left empty.
        /// </summary>
        private void RecheckMeshes(IEnumerable<DesignMesh> meshes)
        {
            var cases = DesignResultCases();
            if (cases.Count == 0)
                return;
            var strength = cases.Where(rc => rc.Parent is FactoredCombination fc
                    && (fc.CombinationType == CombinationType.Strength || fc.CombinationType == CombinationType.User))
                .ToList();
            foreach (var mesh in meshes)
            {
                foreach (var plate in mesh.Plates)
                {
                    if (!mesh.Parameters.Enabled)
                    {
                        plate.Check = null;
                        continue;
                    }
                    plate.Check = strength.Count > 0
                        ? PlateDesigner.Check(plate, mesh.Parameters, strength, null)
                        : PlateDesigner.Check(plate, mesh.Parameters, cases, "There are no strength combinations; the slab was designed with every design case.");
                }
            }
        }

        /// <summary>
        /// The design checks of the whole project against the analysis results: every design
        /// group's members and every design mesh's plates. The pipeline's design stage runs it.
        /// </summary>
        private void RunProjectDesignChecks()
        {
            RecheckGroups(mDesign.DesignGroups);
            RecheckMeshes(mDesign.DesignMeshes);
        }

        #endregion

        #region Member optimization

        /// <summary>
        /// Tries the sizes the search offers, lightest first, on every member of the group and
        /// returns those that pass strength and deflection (at most <paramref name="toReturn"/>; all when null), each with
        /// its worst unity and governing check. A cancelled search returns what it found so far.
        /// </summary>
        public Task<OptimizationResultSet> OptimizeAsync(DesignGroup group, ISectionSearchParameters parameters, EventTaskProgress progress, CancellationToken cancel, int? toReturn)
        {
            var cases = DesignResultCases();
            return Task.Run(() => Optimize(group, parameters, cases, progress, cancel, toReturn));
        }

        private static OptimizationResultSet Optimize(DesignGroup group, ISectionSearchParameters parameters, IReadOnlyList<ResultCase> cases,
            EventTaskProgress progress, CancellationToken cancel, int? toReturn)
        {
            if (group == null || parameters == null)
                return new OptimizationResultSet("There is no design group or search to optimize.");
            string invalid = group.ValidateForOptimization();
            if (invalid != null)
                return new OptimizationResultSet(invalid);
            if (cases.Count == 0)
                return new OptimizationResultSet(kNoResults);

            var size = group.Parameters.SizeConstraints ?? SizeConstraint.None;
            var candidates = parameters.Candidates().Where(s => Fits(s, size)).ToList();
            if (candidates.Count == 0)
                return new OptimizationResultSet($"No size of {parameters.Description} meets the size constraints of \"{group.Name}\".");

            var found = new List<OptimizationResult>();
            for (int i = 0; i < candidates.Count && !cancel.IsCancellationRequested; i++)
            {
                var section = candidates[i];
                if (progress != null)
                {
                    progress.ProgressMessage = $"Checking {section.SectionName}";
                    progress.ProgressPercent = 100 * i / candidates.Count;
                }
                var checks = CheckGroup(group, section, cases);
                if (checks.Any(c => c.HasError()))
                    continue;
                var worst = checks.Select(c => c.WorstCheck()).Where(c => c != null)
                    .OrderByDescending(c => c.Unity, CheckUnityComparer.Instance).FirstOrDefault();
                double unity = worst?.Unity?.Ratio ?? 0;
                if (unity > kUnityLimit)
                    continue;
                found.Add(new OptimizationResult(section, unity, worst?.CheckTitle ?? "None"));
                if (toReturn.HasValue && found.Count >= toReturn.Value)
                    break;
            }
            return new OptimizationResultSet(found);
        }

        /// <summary>
        /// A database or parametric section within the depth and width limits; sections whose
        /// size is not known pass.
        /// </summary>
        private static bool Fits(ISection section, SizeConstraint size)
        {
            double depth, width;
            if (section is DB_Base shape)
            {
                depth = shape.Depth;
                width = shape.Width;
            }
            else if ((section as MemberSection)?.ParametricShape is { } parametric)
            {
                depth = parametric.Depth;
                width = parametric.Width;
            }
            else
                return true;
            if (size.MinimumDepth.HasValue && depth < size.MinimumDepth.Value) return false;
            if (size.MaximumDepth.HasValue && depth > size.MaximumDepth.Value) return false;
            if (size.MinimumWidth.HasValue && width < size.MinimumWidth.Value) return false;
            if (size.MaximumWidth.HasValue && width > size.MaximumWidth.Value) return false;
            return true;
        }

        /// <summary>
        /// Finds the lightest passing size of every design group that can be optimized, each
        /// searched in its first member's database category. Groups with no passing size are
        /// left out. <paramref name="globalProgress"/> follows the groups and
        /// <paramref name="localProgress"/> the sizes of the current group.
        /// </summary>
        public Task<IReadOnlyList<GroupOptimization>> OptimizeAllAsync(EventTaskProgress globalProgress, EventTaskProgress localProgress, CancellationToken cancel)
        {
            var groups = mDesign.DesignGroups.ToList();
            var cases = DesignResultCases();
            return Task.Run(() =>
            {
                var results = new List<GroupOptimization>();
                if (cases.Count == 0)
                    return (IReadOnlyList<GroupOptimization>)results;
                for (int i = 0; i < groups.Count && !cancel.IsCancellationRequested; i++)
                {
                    var group = groups[i];
                    if (globalProgress != null)
                    {
                        globalProgress.ProgressMessage = $"Optimizing {group.Name}";
                        globalProgress.ProgressPercent = 100 * i / groups.Count;
                    }
                    if (group.ValidateForOptimization() != null)
                        continue;
                    var search = group.InitializeOptimization();
                    var set = Optimize(group, search, cases, localProgress, cancel, 1);
                    var best = set.Results.FirstOrDefault();
                    if (best != null)
                        results.Add(new GroupOptimization(group.Name, best.Section, search));
                }
                return (IReadOnlyList<GroupOptimization>)results;
            });
        }

        /// <summary>
        /// Gives the members of each group whose result is kept the section the optimization
        /// chose (waiting to be synchronized into the model) and checks them with it.
        /// </summary>
        public Change ApplyOptimization(IEnumerable<GroupOptimization> results)
        {
            var kept = results?.Where(r => r != null && r.Apply && r.Section != null).ToList() ?? new List<GroupOptimization>();
            if (kept.Count == 0)
                return Refuse("No optimization result was chosen to apply.");
            var change = new Change(ChangeType.Design);
            var groups = new List<DesignGroup>();
            foreach (var result in kept)
            {
                var group = mDesign.DesignGroups.FirstOrDefault(g => g.Name == result.GroupName);
                if (group == null)
                    return Refuse($"The design group \"{result.GroupName}\" is not in the project.");
                foreach (var member in group.Members)
                {
                    member.DesignSection = new MemberSection(result.Section);
                    change.Modify(member);
                }
                change.Modify((BaseData)group);
                groups.Add(group);
            }
            RecheckGroups(groups);
            return Done(change);
        }

        #endregion

        #region Slab optimization

        private static IEnumerable<SlabLayer> OptimizedLayers(ISlabReinforcement reinforcement, SlabOptimizationSettings settings)
        {
            if (reinforcement is SingleMatReinforcement)
            {
                if (settings.OptimizeSingleX) yield return new SlabLayer(null, true, "Flexure x-bars");
                if (settings.OptimizeSingleY) yield return new SlabLayer(null, false, "Flexure y-bars");
            }
            else
            {
                if (settings.OptimizeTopX) yield return new SlabLayer(true, true, "Flexure top x-bars");
                if (settings.OptimizeTopY) yield return new SlabLayer(true, false, "Flexure top y-bars");
                if (settings.OptimizeBottomX) yield return new SlabLayer(false, true, "Flexure bottom x-bars");
                if (settings.OptimizeBottomY) yield return new SlabLayer(false, false, "Flexure bottom y-bars");
            }
        }

        /// <summary>
        /// The reinforcement with one layer's bars replaced.
        /// </summary>
        private static ISlabReinforcement WithBars(ISlabReinforcement reinforcement, SlabLayer layer, SlabRebarSet bars)
        {
            switch (reinforcement)
            {
                case SingleMatReinforcement single:
                    return single.WithMat(layer.X ? single.Mat.WithXBars(bars) : single.Mat.WithYBars(bars));
                case TwoMatReinforcement two:
                    var mat = layer.Positive == true ? two.Top : two.Bottom;
                    mat = layer.X ? mat.WithXBars(bars) : mat.WithYBars(bars);
                    return layer.Positive == true ? two.WithTopMat(mat) : two.WithBottomMat(mat);
                default:
                    throw new IXRARIXException("Add a new slab reinforcement type?");
            }
        }

        /// <summary>
        /// The steel a plate needs in a layer with the given reinforcement: the area its check
        /// found for the reinforcement it was made with, scaled by the ratio of the effective
        /// depths (the lever arm of the bars); null when the check could not work it out.
        /// </summary>
        private static double? Required(ConcretePlateCheck check, double thickness, ISlabReinforcement checkedWith, ISlabReinforcement with, SlabLayer layer)
        {
            double? required = check.AsReqd(layer.Positive, layer.X);
            if (required == null)
                return null;
            double d0 = checkedWith.GetD(layer.MomentSign, layer.X, thickness);
            double d = with.GetD(layer.MomentSign, layer.X, thickness);
            return d > 0 && d0 > 0 ? required.Value * d0 / d : required;
        }

        /// <summary>
        /// The checks of the plates with new reinforcement: the flexure and spacing checks of the
        /// layers are made again (steel required against steel provided); the other checks carry over.
        /// </summary>
        private static List<ConcretePlateCheck> RecheckPlates(IReadOnlyList<(DesignPlate Plate, ConcretePlateCheck Check)> plates,
            ConcreteSlabParameterBuilder parameters, ISlabReinforcement checkedWith, ISlabReinforcement with)
        {
            var layers = SlabLayer.All(with).ToList();
            var checks = new List<ConcretePlateCheck>();
            foreach (var (plate, check) in plates)
            {
                double thickness = plate.Thickness ?? 0;
                var results = check.Checks.Where(c => !layers.Any(l => l.Title == c.CheckTitle || l.SpacingTitle == c.CheckTitle)).ToList();
                var required = new List<KeyValuePair<Tuple<bool?, bool>, double?>>();
                foreach (var layer in layers)
                {
                    if (PlateDesigner.SpacingCheck(parameters, thickness, with, layer) is { } spacing)
                        results.Add(spacing);
                    double? need = Required(check, thickness, checkedWith, with, layer);
                    required.Add(new KeyValuePair<Tuple<bool?, bool>, double?>(Tuple.Create(layer.Positive, layer.X), need));
                    if (need == null)
                        continue;
                    double provided = with.GetBars(layer.MomentSign, layer.X).AreaPerInch;
                    // The moments did not change, so the place that governs carries over.
                    var governing = check.Checks.FirstOrDefault(c => c.CheckTitle == layer.Title)?.Point;
                    results.Add(new PlateCheckResult(layer.Title, provided > 0
                        ? new CheckUnity(need.Value / provided, "As required / As provided")
                        : new CheckUnity(need.Value, ETUnit.AREA_SMALL_UNIT, "No bars are provided.", "As required / As provided"), governing));
                }
                checks.Add(new ConcretePlateCheck(results, check.Warnings, check.Errors, required));
            }
            return checks;
        }

        /// <summary>
        /// Finds, for each layer the settings optimize, the bars of least steel per unit width
        /// (bar sizes and spacings within the settings' limits) that give every plate of the mesh
        /// the steel its check requires within the largest spacing its thickness allows, and returns the reinforcement with its new checks; null
        /// when the plates have no usable checks or no bars are enough.
        /// </summary>
        public Task<Tuple<ISlabReinforcement, IReadOnlyList<ConcretePlateCheck>>> OptimizeMeshReinforcement(DesignMesh mesh,
            SlabOptimizationSettings searchParams, ISlabReinforcement initialReinforcing, EventTaskProgress progress, CancellationToken cancel)
        {
            var plates = mesh?.Plates.Select(p => (Plate: p, Check: p.Check as ConcretePlateCheck)).ToList()
                ?? new List<(DesignPlate Plate, ConcretePlateCheck Check)>();
            var parameters = mesh?.Parameters;
            var checkedWith = parameters?.Reinforcement;
            return Task.Run(() =>
            {
                if (searchParams == null || initialReinforcing == null || checkedWith == null || searchParams.Error() != null
                    || plates.Count == 0 || plates.Any(p => p.Check == null || p.Check.HasError()))
                    return null;

                var sizes = Rebar.Sizes(searchParams.UseMetricBars)
                    .Where(s => Rebar.RebarDiameter(s) >= Rebar.RebarDiameter(searchParams.MinBarSize) - 1e-9
                             && Rebar.RebarDiameter(s) <= Rebar.RebarDiameter(searchParams.MaxBarSize) + 1e-9)
                    .ToList();
                var spacings = new List<double>();
                double step = searchParams.SpacingIncrement > 0 ? searchParams.SpacingIncrement : searchParams.MaxBarSpacing - searchParams.MinBarSpacing;
                for (double s = searchParams.MaxBarSpacing; s >= searchParams.MinBarSpacing - 1e-9; s -= step)
                {
                    spacings.Add(s);
                    if (step <= 0)
                        break;
                }
                var options = sizes.SelectMany(size => spacings.Select(spacing => new SlabRebarSet(size, spacing)))
                    .OrderBy(b => b.AreaPerInch).ThenByDescending(b => b.Spacing).ToList();
                if (options.Count == 0)
                    return null;

                var layers = OptimizedLayers(initialReinforcing, searchParams).ToList();
                var reinforcement = initialReinforcing;
                for (int i = 0; i < layers.Count; i++)
                {
                    cancel.ThrowIfCancellationRequested();
                    var layer = layers[i];
                    if (progress != null)
                    {
                        progress.ProgressMessage = $"Optimizing {layer.Title.Substring("Flexure ".Length)}";
                        progress.ProgressPercent = 100 * i / layers.Count;
                    }
                    SlabRebarSet chosen = null;
                    foreach (var bars in options)
                    {
                        cancel.ThrowIfCancellationRequested();
                        var trial = WithBars(reinforcement, layer, bars);
                        bool enough = true;
                        foreach (var (plate, check) in plates)
                        {
                            double? need = Required(check, plate.Thickness ?? 0, checkedWith, trial, layer);
                            if (need == null)
                                return null;
                            if (need.Value > bars.AreaPerInch || bars.Spacing > (PlateDesigner.MaxSpacing(parameters, plate.Thickness ?? 0) ?? double.MaxValue))
                            {
                                enough = false;
                                break;
                            }
                        }
                        if (enough)
                        {
                            chosen = bars;
                            break;
                        }
                    }
                    if (chosen == null)
                        return null;
                    reinforcement = WithBars(reinforcement, layer, chosen);
                }
                if (progress != null)
                    progress.ProgressMessage = "Checking the plates";
                IReadOnlyList<ConcretePlateCheck> checks = RecheckPlates(plates, parameters, checkedWith, reinforcement);
                return Tuple.Create(reinforcement, checks);
            });
        }

        /// <summary>
        /// Gives the mesh the reinforcement and search settings of the optimization and checks its
        /// plates with the new bars.
        /// </summary>
        public Change ApplyMeshOptimization(MeshOptimization result)
        {
            if (result?.Mesh == null || result.Reinforcement == null)
                return Refuse("There is no slab optimization to apply.");
            var mesh = result.Mesh;
            if (!mDesign.DesignMeshes.Contains(mesh))
                return Refuse($"The design mesh \"{mesh.Name}\" is not in the project.");

            var plates = mesh.Plates.Select(p => (Plate: p, Check: p.Check as ConcretePlateCheck)).ToList();
            var checkedWith = mesh.Parameters.Reinforcement;
            mesh.Parameters.Reinforcement = result.Reinforcement;
            if (result.Settings != null)
                mesh.Parameters.OptimizationSettings = result.Settings;

            var change = new Change(ChangeType.Design);
            change.Modify((BaseData)mesh);
            if (checkedWith != null && plates.All(p => p.Check != null))
            {
                var checks = RecheckPlates(plates, mesh.Parameters, checkedWith, result.Reinforcement);
                for (int i = 0; i < plates.Count; i++)
                    plates[i].Plate.Check = checks[i];
            }
            else
            {
                foreach (var plate in mesh.Plates)
                    plate.Check = null;
                change.DeleteUnityChecks = true;
            }
            foreach (var plate in mesh.Plates)
                change.Modify(plate);
            return Done(change);
        }

        #endregion

        #region Outside design programs

        /// <summary>
        /// Hands a connection group to VAConnect, the connection design program; the messages go
        /// to <paramref name="message"/>. Without the program nothing is designed and the change
        /// says why.
        /// </summary>
        public Change DesignCxnGroup(ConnectionGroup group, Action<string> message)
        {
            if (group == null || !mDesign.ConnectionGroups.Contains(group))
                return Refuse("The connection group is not in the project.");
            if (group.Count == 0)
                return Refuse($"The connection group \"{group.Name}\" has no connections.");
            message?.Invoke($"Designing connection group \"{group.Name}\" in VAConnect...");
            string error = IXRARIX.VAConnect.ConnectionDesigner.Design(group.Name, group.ConnectionType.ToString(),
                group.Connections.Select(c => c.Name).ToList());
            if (error != null)
            {
                message?.Invoke(error);
                return Refuse(error);
            }
            return Refuse($"VAConnect returned no design for \"{group.Name}\".");
        }

        /// <summary>
        /// Hands the selected foundation, with the reactions of the analysis, to the footing design
        /// program (QuickFooting, shown as VisualFoundation). Without the program nothing is
        /// designed and the change says why.
        /// </summary>
        public Change DesignSelectedFoundation()
        {
            var selected = mModel.Foundations.Where(f => f.IsSelected).ToList();
            if (selected.Count != 1)
                return Refuse("Please select a single foundation to design.");
            if (!mResults.Any())
                return Refuse(kNoResults);
            var foundation = selected[0];
            string error = IXRARIX.QuickFooting.FootingDesigner.Design("the current project", foundation.Name, foundation.NetArea, foundation.Thickness, mResults.Count);
            return Refuse(error ?? $"QuickFooting returned no design for \"{foundation.Name}\".");
        }

        #endregion
    }
}
