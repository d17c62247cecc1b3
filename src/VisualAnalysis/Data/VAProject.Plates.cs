using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Plate commands. A plate has three or four distinct corner nodes.
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// Null when the corners can make a plate in this model, otherwise why not.
        /// </summary>
        private string CheckPlateCorners(IReadOnlyList<IPoint3D> corners, Plate except)
        {
            if (corners.Count < 3 || corners.Count > 4)
            {
                return "A plate needs three or four corners.";
            }
            for (int i = 0; i < corners.Count; i++)
                for (int j = i + 1; j < corners.Count; j++)
                    if (corners[i].DistanceTo(corners[j]) <= mCriteria.NodalTolerance)
                        return "A plate's corners must be at different points.";
            var nodes = corners.Select(FindNode).ToList();
            if (nodes.All(n => n != null) && mModel.Plates.Any(p => p != except && p.NodeCount == nodes.Count && nodes.All(p.UsesNode)))
            {
                return "A plate already joins these nodes.";
            }
            return null;
        }

        /// <summary>
        /// Adds a plate with the next-plate settings at the corners, using the nodes there or new
        /// ones.
        /// </summary>
        public Change AddPlate(IEnumerable<IPoint3D> nodes)
        {
            var corners = nodes?.ToList() ?? new List<IPoint3D>();
            var template = mModel.NextPlateTemplate
                ?? new Plate(string.Empty, new List<Node>(), VAModel.DefaultPlateThickness.DoubleValue, false,
                             MaterialDatabase.DB.FindMaterial(VAModel.DefaultPlateMaterial.ValueText) ?? Steel.Default);
            return AddPlate(new Plate(template) { ID = 0, Name = string.Empty }, corners);
        }

        /// <summary>
        /// Adds the plate as it is (its corners become the model's nodes at those points).
        /// </summary>
        public Change AddPlate(Plate plate)
        {
            if (plate == null)
            {
                return Refuse("No plate was given.");
            }
            if (!string.IsNullOrEmpty(plate.Name) && mModel.Plates.Any(p => p.Name == plate.Name))
            {
                return Refuse($"A plate named {plate.Name} already exists.");
            }
            return AddPlate(plate, plate.Nodes.Cast<IPoint3D>().ToList());
        }

        private Change AddPlate(Plate plate, IReadOnlyList<IPoint3D> corners)
        {
            string error = CheckPlateCorners(corners, null);
            if (error != null)
            {
                return Refuse(error);
            }
            var change = new Change(ChangeType.Data);
            plate.SetNodes(corners.Select(p => NodeAt(p, null, change)).ToList());
            AddObject(plate, change);
            return Done(change);
        }

        /// <summary>
        /// Gives each plate its template's values. Refused as a whole when a plate would lack
        /// three distinct corners, have no thickness or take another plate's name.
        /// </summary>
        public Change ModifyPlates(ModificationSet<Plate> plates)
        {
            if (plates == null || plates.Count == 0)
            {
                return Refuse("No plates were given.");
            }
            foreach (var pair in plates)
            {
                if (!mModel.Plates.Contains(pair.Original))
                {
                    return Refuse($"Plate {pair.Original?.Name} is not in the model.");
                }
                if (pair.Template.Nodes.Distinct().Count() < 3 || pair.Template.Nodes.Distinct().Count() != pair.Template.NodeCount)
                {
                    return Refuse($"Plate {pair.Original.Name} needs three or four different corner nodes.");
                }
                if (pair.Template.Thickness <= 0)
                {
                    return Refuse($"Plate {pair.Original.Name} needs a positive thickness.");
                }
                if (pair.Template.Name != pair.Original.Name && mModel.Plates.Any(p => p != pair.Original && p.Name == pair.Template.Name))
                {
                    return Refuse($"A plate named {pair.Template.Name} already exists.");
                }
            }
            var change = new Change(ChangeType.Data);
            foreach (var pair in plates)
            {
                pair.Original.CopyFrom(pair.Template);
                change.Modify(pair.Original);
            }
            return Done(change);
        }

        /// <summary>
        /// Replaces the plate by plates with the corners given (the first keeps the plate itself);
        /// each new plate is a copy of it without corner releases.
        /// </summary>
        private void ReplacePlate(Plate plate, IEnumerable<IEnumerable<IPoint3D>> pieces, Change change)
        {
            var template = new Plate(plate);
            bool first = true;
            foreach (var corners in pieces)
            {
                var nodes = corners.Select(p => NodeAt(p, null, change)).ToList();
                if (first)
                {
                    plate.SetNodes(nodes);
                    change.Modify(plate);
                    first = false;
                    continue;
                }
                var piece = new Plate(string.Empty, nodes, template.Thickness, template.MembraneOnly, template.Material, template.StiffnessFactor);
                piece.Weightless = template.Weightless;
                AddObject(piece, change);
            }
        }

        /// <summary>
        /// The two triangles of a quadrilateral plate, cut along the diagonal from its first node.
        /// </summary>
        private static IEnumerable<IEnumerable<IPoint3D>> Triangles(Plate plate)
        {
            var n = plate.Nodes;
            return new[] { new IPoint3D[] { n[0], n[1], n[2] }, new IPoint3D[] { n[0], n[2], n[3] } };
        }

        /// <summary>
        /// The pieces of a plate cut into a grid: a quadrilateral into divisions1 × divisions2
        /// quadrilaterals (bilinear between its corners), a triangle into divisions1² triangles.
        /// </summary>
        private static IEnumerable<IEnumerable<IPoint3D>> Grid(Plate plate, int divisions1, int divisions2)
        {
            var n = plate.Nodes;
            if (plate.IsATriangle)
            {
                int d = divisions1;
                // Barycentric grid point i along n0→n1 and j along n0→n2 (i + j ≤ d).
                IPoint3D At(int i, int j) => new Point3D(
                    n[0].X + (i * (n[1].X - n[0].X) + j * (n[2].X - n[0].X)) / d,
                    n[0].Y + (i * (n[1].Y - n[0].Y) + j * (n[2].Y - n[0].Y)) / d,
                    n[0].Z + (i * (n[1].Z - n[0].Z) + j * (n[2].Z - n[0].Z)) / d);
                for (int j = 0; j < d; j++)
                {
                    for (int i = 0; i + j < d; i++)
                    {
                        yield return new[] { At(i, j), At(i + 1, j), At(i, j + 1) };
                        if (i + j + 1 < d)
                            yield return new[] { At(i + 1, j), At(i + 1, j + 1), At(i, j + 1) };
                    }
                }
                yield break;
            }
            IPoint3D Bilinear(int i, int j)
            {
                double u = (double)i / divisions1, v = (double)j / divisions2;
                double w0 = (1 - u) * (1 - v), w1 = u * (1 - v), w2 = u * v, w3 = (1 - u) * v;
                return new Point3D(w0 * n[0].X + w1 * n[1].X + w2 * n[2].X + w3 * n[3].X,
                                   w0 * n[0].Y + w1 * n[1].Y + w2 * n[2].Y + w3 * n[3].Y,
                                   w0 * n[0].Z + w1 * n[1].Z + w2 * n[2].Z + w3 * n[3].Z);
            }
            for (int j = 0; j < divisions2; j++)
                for (int i = 0; i < divisions1; i++)
                    yield return new[] { Bilinear(i, j), Bilinear(i + 1, j), Bilinear(i + 1, j + 1), Bilinear(i, j + 1) };
        }

        /// <summary>
        /// Splits the splitter's plates: quadrilaterals into two triangles, or each plate into a
        /// grid (Divisions1 by Divisions2; a triangle into Divisions1² triangles). Stops between
        /// plates when cancelled, keeping the plates split so far.
        /// </summary>
        public Change SplitPlates(PlateSplitter splitter, CancelTaskProgress progress)
        {
            var plates = splitter?.Plates.Where(p => mModel.Plates.Contains(p)).ToList();
            if (plates == null || !plates.Any())
            {
                return Refuse("Select the plates to split.");
            }
            if (splitter.IntoTriangles && plates.Any(p => p.IsATriangle))
            {
                return Refuse("Only quadrilateral plates can be split into triangles.");
            }
            if (!splitter.IntoTriangles && (splitter.Divisions1 < 1 || splitter.Divisions2 < 1 || splitter.Divisions1 * splitter.Divisions2 < 2
                                            || plates.Any(p => p.IsATriangle) && splitter.Divisions1 < 2))
            {
                return Refuse("Please specify the number of divisions (at least two plates).");
            }
            var change = new Change(ChangeType.Data);
            for (int i = 0; i < plates.Count && !(progress?.IsCancelRequested ?? false); i++)
            {
                if (progress != null)
                {
                    progress.ProgressFraction = (double)i / plates.Count;
                    progress.ProgressMessage = $"Splitting plate {plates[i].Name}";
                }
                ReplacePlate(plates[i], splitter.IntoTriangles ? Triangles(plates[i]) : Grid(plates[i], splitter.Divisions1, splitter.Divisions2), change);
            }
            return change.IsEmpty ? Refuse("No plate was split.") : Done(change);
        }

        /// <summary>
        /// Reverses each plate's node order, which turns its normal (local z) over.
        /// </summary>
        public Change ReverseLocalAxes(IEnumerable<Plate> plates)
        {
            var list = plates?.ToList() ?? new List<Plate>();
            if (!list.Any())
            {
                return Refuse("No plates were given.");
            }
            var change = new Change(ChangeType.Data);
            foreach (var plate in list)
            {
                plate.ReverseLocalAxes();
                change.Modify(plate);
            }
            return Done(change);
        }
    }
}
