using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Foundation commands: a footing outline (a loop of vertices in a plane) with a thickness.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// The thickness a new foundation starts with (12 in).
        /// </summary>
        private const double DefaultFoundationThickness = 12.0;

        /// <summary>
        /// Adds a foundation through the selected vertices and nodes (taken in order around
        /// their centre), or, when fewer than three are selected, on the outline of the one
        /// selected area.
        /// </summary>
        public Change AddFoundation()
        {
            var points = mModel.Vertices.Where(v => v.IsSelected).Cast<IPoint3D>().Concat(SelectedNodes()).ToList();
            var area = mModel.Areas.Where(a => a.IsSelected).ToList();
            if (points.Count < 3 && area.Count == 1)
                points = area[0].Vertices.Cast<IPoint3D>().ToList();
            else
                points = OrderAroundCentre(points);
            var polygon = Polygon3D.TryConstructPolygon3D(points);
            if (polygon == null || !polygon.IsWellDefined)
                return Refuse("Select one area, or at least three vertices or nodes in a plane, to outline the foundation.");

            var change = new Change(ChangeType.Data);
            var vertices = points.Select(p => VertexAt(p, change)).ToList();
            var foundation = new Foundation(mModel.NextName<Foundation>(), vertices, DefaultFoundationThickness);
            mModel.Add(foundation);
            change.Add((BaseData)foundation);
            return Done(change);
        }

        /// <summary>
        /// Gives each foundation its template's name and thickness; refused when a name is taken
        /// or a thickness is not positive.
        /// </summary>
        public Change ModifyFoundations(ModificationSet<Foundation> foundations)
        {
            if (foundations == null || foundations.Count == 0)
                return Refuse("No foundations were given.");
            foreach (var pair in foundations)
            {
                if (!mModel.Foundations.Contains(pair.Original) || pair.Template == null)
                    return Refuse($"Foundation {pair.Original?.Name} is not in the model.");
                if (pair.Template.Thickness <= 0)
                    return Refuse("A foundation must have a positive thickness.");
                if (pair.Template.Name != pair.Original.Name && mModel.Foundations.Any(f => f != pair.Original && f.Name == pair.Template.Name))
                    return Refuse($"A foundation named {pair.Template.Name} already exists.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var pair in foundations)
            {
                pair.Original.CopyFrom(pair.Template);
                change.Modify((BaseData)pair.Original);
            }
            return Done(change);
        }
    }
}
