using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Load commands: adding, modifying, scaling and copying the loads of the service cases.
    /// A load goes only into a case of the project that takes loads, on an object of the model.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// Why the load cannot go into the case, or null.
        /// </summary>
        private string CheckNewLoad(Load load, LoadCase loadCase)
        {
            if (load == null)
                return "No load was given.";
            if (loadCase == null || !mLoadManager.AllCases.Contains(loadCase))
                return "The load case is not in the project.";
            if (!loadCase.AcceptsNewLoads)
                return $"Case {loadCase.Name} does not take loads.";
            if (!IsInModel(load.DataElement))
                return "The loaded object is not in the model.";
            return null;
        }

        /// <summary>
        /// True when the object is a node, member, plate, area or area side of the model.
        /// </summary>
        private bool IsInModel(object element)
        {
            switch (element)
            {
                case Node n: return mModel.Nodes.Contains(n);
                case Member m: return mModel.Members.Contains(m);
                case Plate p: return mModel.Plates.Contains(p);
                case Area a: return mModel.Areas.Contains(a);
                case AreaSide s: return mModel.AreaSides.Contains(s);
                default: return false;
            }
        }

        public Change AddLoad<T>(T load, LoadCase sc) where T : Load, new()
        {
            return AddLoads(new[] { load }, sc);
        }

        /// <summary>
        /// Adds the loads to the case; refused as a whole when one cannot go there.
        /// </summary>
        public Change AddLoads<T>(IEnumerable<T> loads, LoadCase sc) where T : Load
        {
            var list = loads?.ToList() ?? new List<T>();
            if (list.Count == 0)
                return Refuse("No loads were given.");
            string error = list.Select(l => CheckNewLoad(l, sc)).FirstOrDefault(e => e != null);
            if (error != null)
                return Refuse(error);
            var change = new Change(ChangeType.Data);
            foreach (var load in list)
            {
                mLoadManager.AddLoad(load, sc);
                change.Add(load);
            }
            return Done(change);
        }

        public Change ModifyLoad<T>(T original, T template) where T : Load, new()
        {
            return ModifyLoads(ModificationSet.Create(original, template));
        }

        /// <summary>
        /// Gives each load its template's values; a template in another case moves the load
        /// there.
        /// </summary>
        public Change ModifyLoads<T>(ModificationSet<T> loads) where T : Load, new()
        {
            if (loads == null || loads.Count == 0)
                return Refuse("No loads were given.");
            foreach (var pair in loads)
            {
                if (pair.Original == null || pair.Original.Parent == null || !pair.Original.Parent.ContainsLoad(pair.Original))
                    return Refuse("The load is not in the project.");
                var target = pair.Template?.Parent;
                if (pair.Template == null || (target != null && target != pair.Original.Parent && CheckNewLoad(pair.Original, target) != null))
                    return Refuse($"The load cannot be moved to case {target?.Name}.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var pair in loads)
            {
                mLoadManager.ModifyLoad(pair.Original, pair.Template);
                change.Modify(pair.Original);
            }
            return Done(change);
        }

        /// <summary>
        /// Multiplies the loads' magnitudes by the factor and then adds the increment.
        /// </summary>
        public Change ScaleLoads(IEnumerable<Load> loads, double factor, double increment)
        {
            var list = loads?.Where(l => l?.Parent != null && l.Parent.ContainsLoad(l)).ToList() ?? new List<Load>();
            if (list.Count == 0)
                return Refuse("No loads of the project were given.");
            mLoadManager.ScaleLoads(list, factor, increment);
            var change = new Change(ChangeType.Data);
            change.Modify(list);
            return Done(change);
        }

        /// <summary>
        /// A copy of the load (same case and values) on another object of the kind it loads, or
        /// null when the object is of another kind.
        /// </summary>
        private static Load CopyLoadTo(Load load, StructureObject target)
        {
            switch (load)
            {
                case NodeLoad nl when target is Node n: return new NodeLoad(nl, n);
                case MemberLoad ml when target is Member m: return new MemberLoad(ml, m);
                case PlateLoad pl when target is Plate p: return new PlateLoad(pl, p);
                case AreaSideLoad sl when target is AreaSide s: return new AreaSideLoad(sl, s);
                case AreaLoad al when target is Area a: return new AreaLoad(al) { Area = a };
                default: return null;
            }
        }

        /// <summary>
        /// Copies each selected load, in its case, onto every other selected model object of the
        /// kind it loads.
        /// </summary>
        public Change CopySelectedLoadsToOtherObjects(IGenerateCopiesControl copyControl, CancelTaskProgress progress)
        {
            var loads = SelectedLoads().ToList();
            var targets = SelectedModelObjects().ToList();
            var change = new Change(ChangeType.Data);
            foreach (var load in loads)
            {
                if (progress?.IsCancelRequested == true)
                    break;
                foreach (var target in targets.Where(t => !ReferenceEquals(t, load.DataElement)))
                {
                    var copy = CopyLoadTo(load, target);
                    if (copy != null)
                    {
                        mLoadManager.AddLoad(copy, load.Parent);
                        change.Add(copy);
                    }
                }
            }
            if (change.IsEmpty)
            {
                copyControl?.ReportNothingToCopy();
                return Refuse("Select loads and the objects to copy them to.");
            }
            return Done(change);
        }

        /// <summary>
        /// Copies the selected loads into the service cases the user picks (a load is not copied
        /// into its own case).
        /// </summary>
        public Change CopySelectedLoadsToOtherCases(IGenerateCopiesControl copyControl, CancelTaskProgress progress)
        {
            var loads = SelectedLoads().ToList();
            if (!loads.Any())
            {
                copyControl?.ReportNothingToCopy();
                return Refuse("Select the loads to copy.");
            }
            var cases = mLoadManager.ServiceCases.Where(c => c.AcceptsNewLoads).ToList();
            var chosen = new List<string>();
            if (copyControl == null || !copyControl.UserSelect(cases.Select(c => c.Name).Cast<object>().ToList(), chosen, "Service Cases"))
                return null;
            var change = new Change(ChangeType.Data);
            foreach (var target in cases.Where(c => chosen.Contains(c.Name)))
            {
                foreach (var load in loads.Where(l => l.Parent != target))
                {
                    if (progress?.IsCancelRequested == true)
                        return null;
                    var copy = load.Clone();
                    mLoadManager.AddLoad(copy, target);
                    change.Add(copy);
                }
            }
            if (change.IsEmpty)
                return Refuse("No other case was chosen.");
            return Done(change);
        }

        /// <summary>
        /// Runs the load helper (the user-load library tool); afterwards every user load of the
        /// project takes its magnitude from the library again.
        /// </summary>
        public Change RunLoadHelper()
        {
            if (!LoadHelper.Run())
                return Refuse("The load helper is not installed.");
            var change = new Change(ChangeType.Data);
            foreach (var load in mLoadManager.Loads.Where(l => l.IsUserLoad).ToList())
            {
                load.AssignUserLoad(load.UserLoadHelper);
                change.Modify(load);
            }
            return Done(change);
        }
    }
}
