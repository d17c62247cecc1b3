using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Spring commands: spring supports on nodes, their stiffness, and soil springs under plates.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// Why the spring cannot be in the model, or null.
        /// </summary>
        private string CheckSpring(Spring spring)
        {
            if (spring?.Node == null || !mModel.Nodes.Contains(spring.Node))
                return "A spring must be on a node of the model.";
            if (new Vector3D(spring.Direction).IsZero())
                return $"Spring {spring.Name} has no direction.";
            if (!spring.InfinitelyStiff && spring.Stiffness < 0)
                return $"Spring {spring.Name} has a negative stiffness.";
            return null;
        }

        /// <summary>
        /// Adds the springs; one without a name, or with a name already used, gets the next free
        /// name.
        /// </summary>
        public Change AddSprings(IEnumerable<Spring> newSprings)
        {
            var springs = newSprings?.Where(s => s != null).ToList() ?? new List<Spring>();
            if (springs.Count == 0)
                return Refuse("No springs were given.");
            string error = springs.Select(CheckSpring).FirstOrDefault(e => e != null);
            if (error != null)
                return Refuse(error);
            var change = new Change(ChangeType.Data);
            foreach (var spring in springs)
            {
                if (string.IsNullOrWhiteSpace(spring.Name) || mModel.Springs.Any(s => s.Name == spring.Name))
                    spring.Name = mModel.NextName<Spring>();
                spring.ID = 0;
                mModel.Add(spring);
                change.Add(spring);
            }
            return Done(change);
        }

        /// <summary>
        /// Gives each spring its template's values; refused as a whole when one would be invalid
        /// or take another spring's name.
        /// </summary>
        public Change ModifySprings(ModificationSet<Spring> springs)
        {
            if (springs == null || springs.Count == 0)
                return Refuse("No springs were given.");
            foreach (var pair in springs)
            {
                if (!mModel.Springs.Contains(pair.Original))
                    return Refuse($"Spring {pair.Original?.Name} is not in the model.");
                string error = CheckSpring(pair.Template);
                if (error != null)
                    return Refuse(error);
                if (pair.Template.Name != pair.Original.Name && mModel.Springs.Any(s => s != pair.Original && s.Name == pair.Template.Name))
                    return Refuse($"A spring named {pair.Template.Name} already exists.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var pair in springs)
            {
                pair.Original.CopyFrom(pair.Template);
                change.Modify(pair.Original);
            }
            return Done(change);
        }

        /// <summary>
        /// Multiplies the stiffness of each (not infinitely stiff) spring by the factor and adds
        /// the translational or rotational increment; refused when a stiffness would become
        /// negative.
        /// </summary>
        public Change AdjustSpringStiffness(IEnumerable<Spring> springs, double factor, double axialIncrement, double rotationalIncrement)
        {
            var list = springs?.Where(s => mModel.Springs.Contains(s) && !s.InfinitelyStiff).ToList() ?? new List<Spring>();
            if (list.Count == 0)
                return Refuse("No springs of finite stiffness were given.");
            double NewStiffness(Spring s) => s.Stiffness * factor + (s.SpringType == DOFType.Rotational ? rotationalIncrement : axialIncrement);
            var negative = list.FirstOrDefault(s => NewStiffness(s) < 0);
            if (negative != null)
                return Refuse($"Spring {negative.Name} would have a negative stiffness.");
            var change = new Change(ChangeType.Data);
            foreach (var spring in list)
            {
                spring.Stiffness = NewStiffness(spring);
                change.Modify(spring);
            }
            return Done(change);
        }

        /// <summary>
        /// Supports the selected plates on soil: every node of them gets a translational spring
        /// along the plates' normal, of stiffness subgrade modulus times the node's tributary
        /// area (its share of each plate's area); a spring of the node along that line is
        /// replaced. The selected areas get soil springs in their mesh settings.
        /// </summary>
        public Change GenerateSoilSprings(SoilSpringGenerator gen, CancelTaskProgress progress)
        {
            string error = gen == null ? "No soil spring settings were given." : gen.IsValid();
            if (error != null)
                return Refuse(error);
            var plates = mModel.Plates.Where(p => p.IsSelected).ToList();
            var areas = mModel.Areas.Where(a => a.IsSelected).ToList();
            if (plates.Count == 0 && areas.Count == 0)
                return Refuse("Select the plates or areas that rest on soil.");

            var tributary = new Dictionary<Node, double>();
            var normals = new Dictionary<Node, Vector3D>();
            foreach (var plate in plates)
            {
                double share = plate.Area / plate.NodeCount;
                foreach (var node in plate.ReferencedNodes)
                {
                    tributary[node] = tributary.TryGetValue(node, out double a) ? a + share : share;
                    var n = normals.TryGetValue(node, out Vector3D sum) ? sum : new Vector3D();
                    normals[node] = new Vector3D(n.X + plate.Normal.X * share, n.Y + plate.Normal.Y * share, n.Z + plate.Normal.Z * share);
                }
            }

            var change = new Change(ChangeType.Data);
            var action = gen.CompressionOnly ? OneWayAction.CompressionOnly : OneWayAction.Normal;
            foreach (var pair in tributary)
            {
                if (progress?.IsCancelRequested == true)
                    return null;
                var direction = normals[pair.Key];
                if (direction.Normalize() != null)
                    continue;
                double stiffness = gen.SubgradeModulus * pair.Value;
                var existing = mModel.Springs.FirstOrDefault(s => s.Node == pair.Key && s.SpringType == DOFType.Translational
                    && DoubleUtility.IsZeroWithTolerance(new Vector3D(s.Direction).Cross(direction).Length, 1e-6));
                if (existing != null)
                {
                    existing.Stiffness = stiffness;
                    existing.InfinitelyStiff = false;
                    existing.Action = action;
                    change.Modify(existing);
                    continue;
                }
                var spring = new Spring(mModel.NextName<Spring>(), pair.Key, direction, stiffness, DOFType.Translational, false, action);
                mModel.Add(spring);
                change.Add(spring);
            }
            foreach (var area in areas)
            {
                area.Mesh = area.Mesh.WithCreateSoilSprings(true).WithSoilSubgrade(gen.SubgradeModulus).WithSoilSpringsBottomFace(gen.BottomFace);
                change.Modify((BaseData)area);
            }
            if (change.IsEmpty)
                return Refuse("The selected plates have no area.");
            return Done(change);
        }
    }
}
