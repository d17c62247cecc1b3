using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Converting;
using IXRARIX.VisualAnalysis.Data.Integration;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Exchange with other programs: DXF drawings out and in, SDNF files in, and the hand-off to
    /// the legacy converter (VA 12/11/10 files, SketchUp).
    /// </summary>
    public partial class VAProject
    {
        /// <summary>
        /// The project's load manager, for filling a merge project (TextImport).
        /// </summary>
        internal LoadManager EditableLoadManager => mLoadManager;

        #region Legacy

        /// <summary>
        /// Hands the project to the legacy converter, which writes it to <paramref name="path"/> in
        /// the format the command names ("WriteVA12", "WriteVA11", "WriteVA10", "WriteSketchUp").
        /// </summary>
        /// <returns>A description of the error, or null on success.</returns>
        public string ExportLegacy(string command, string path, CancelTaskProgress progress)
        {
            progress?.StartNew(command);
            if (progress?.IsCancelRequested == true)
            {
                return null;
            }
            try
            {
                return LegacyVA.ExportProject(command, path, ToLegacyXml());
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// The project as the legacy converter takes it, in the form <see cref="Read(XElement, out string, out string)"/>
        /// reads back: the title, the nodes (name and coordinates), the members (name, end nodes,
        /// section and material) and the plates (name, nodes, thickness and material).
        /// </summary>
        private XElement ToLegacyXml()
        {
            string D(double value) => value.ToString("R", CultureInfo.InvariantCulture);
            return new XElement("Project",
                new XElement("Title", mCriteria.ProjectTitle ?? string.Empty),
                mModel.Nodes.Select(n => new XElement("Node",
                    new XAttribute("Name", n.Name), new XAttribute("X", D(n.X)), new XAttribute("Y", D(n.Y)), new XAttribute("Z", D(n.Z)))),
                mModel.Members.Select(m => new XElement("Member",
                    new XAttribute("Name", m.Name), new XAttribute("Node1", m.Node1.Name), new XAttribute("Node2", m.Node2.Name),
                    new XAttribute("Section", m.Section?.SectionName ?? string.Empty), new XAttribute("Material", m.Material?.ShortName ?? string.Empty))),
                mModel.Plates.Select(p => new XElement("Plate",
                    new XAttribute("Name", p.Name), new XAttribute("Nodes", string.Join(",", p.Nodes.Select(n => n.Name))),
                    new XAttribute("Thickness", D(p.Thickness)), new XAttribute("Material", p.Material?.ShortName ?? string.Empty))));
        }

        #endregion

        #region QuickFooting

        /// <summary>
        /// Hands each foundation of the project, with the number of result cases whose reactions
        /// go with it, to QuickFooting (the footing design program) under the project's name. The
        /// model does not change; when the program designs nothing, the change says why.
        /// </summary>
        public Change ExportToQuickFooting(string projectName)
        {
            var foundations = mModel.Foundations.ToList();
            if (!foundations.Any())
            {
                return Refuse("The project has no foundations to export to QuickFooting.");
            }
            var errors = foundations
                .Select(f => IXRARIX.QuickFooting.FootingDesigner.Design(projectName, f.Name, f.NetArea, f.Thickness, mResults.Count))
                .Where(e => e != null).ToList();
            if (errors.Any())
            {
                return Refuse(errors.Count == 1 ? errors[0] : $"{errors.First()} ({errors.Count} foundations were not exported.)");
            }
            return new Change(ChangeType.Data);
        }

        #endregion

        #region DXF

        /// <summary>
        /// Writes the model to a DXF file: nodes as points, members as lines and plates as
        /// polygons, each on the layer the user names, scaled by the control's unit factor.
        /// </summary>
        /// <returns>True if the file was written; false if the user cancelled or it failed.</returns>
        public bool ExportDxf(string filePath, IDXFExportControl control)
        {
            if (control == null)
            {
                return false;
            }
            control.SetInitialCounts(mModel.Nodes.Count, mModel.Members.Count, mModel.Plates.Count,
                mModel.Nodes.Count(n => n.IsSelected), mModel.Members.Count(m => m.IsSelected), mModel.Plates.Count(p => p.IsSelected));
            if (!control.CollectInput())
            {
                return false;
            }

            bool selected = control.UseSelectedItems;
            // The unit factor is the model length (inches) of one file unit.
            double factor = 1.0 / control.UnitFactor;
            bool swap = control.SwapYandZ;
            IPoint3D Out(IPoint3D p) => swap
                ? new Point3D(p.X * factor, p.Z * factor, p.Y * factor)
                : new Point3D(p.X * factor, p.Y * factor, p.Z * factor);

            var points = control.ExportNodes
                ? mModel.Nodes.Where(n => !selected || n.IsSelected).Select(Out).ToList()
                : new List<IPoint3D>();
            var lines = control.ExportMembers
                ? mModel.Members.Where(m => !selected || m.IsSelected).Select(m => (ILine3D)new Line3D(Out(m.Node1), Out(m.Node2))).ToList()
                : new List<ILine3D>();
            var polygons = control.ExportPlates
                ? mModel.Plates.Where(p => !selected || p.IsSelected)
                    .Select(p => Polygon3D.TryConstructPolygon3D(p.Nodes.Select(Out)))
                    .Where(p => p != null).Cast<IPolygon3D>().ToList()
                : new List<IPolygon3D>();

            try
            {
                new CadlibDXF().WriteCADFile(filePath, polygons, control.PlateLayer, lines, control.MemberLayer, points, control.NodeLayer);
                return true;
            }
            catch (Exception e)
            {
                Log.Error($"DXF export to {filePath} failed: {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Reads a CAD file, asks the user which layers and options to use, and adds its shapes to
        /// the model: closed shapes as areas, lines as members and points as nodes.
        /// </summary>
        /// <returns>The change; null if the user cancelled.</returns>
        public Change ImportDxf(string filePath, IDXFImportControl control, CancelTaskProgress progress)
        {
            ICadProcessor processor;
            try
            {
                processor = new CadFileProcessor(filePath);
            }
            catch (Exception e)
            {
                return Refuse($"Could not read \"{filePath}\": {e.Message}");
            }
            if (control == null || !control.CollectInput(processor))
            {
                return null;
            }

            CadFileObjects shapes;
            try
            {
                shapes = processor.ProcessCadFile(control.SelectedLayers, control.Options);
            }
            catch (Exception e)
            {
                return Refuse(e.Message);
            }
            if (progress?.IsCancelRequested == true)
            {
                return null;
            }

            var change = new Change(ChangeType.Data);
            var material = control.Options.DefaultMaterial;
            foreach (var polygon in shapes.Polygons)
            {
                var vertices = polygon.Item.CornerPoints.Select(p => VertexAt(p, change)).ToList();
                if (vertices.Distinct().Count() < 3)
                {
                    continue;
                }
                var area = new Area(FreeName(mModel.Areas, polygon.Name), vertices);
                if (material != null)
                {
                    area.Mesh = area.Mesh.WithMaterial(material);
                }
                mModel.Add(area);
                change.Add((IXRARIX.Data.BaseData)area);
            }
            foreach (var line in shapes.Lines)
            {
                var node1 = NodeAt(line.Item.StartPoint, null, change);
                var node2 = NodeAt(line.Item.EndPoint, null, change);
                if (node1 == node2)
                {
                    continue;
                }
                var member = NewMember(FreeName(mModel.Members, line.Name), node1, node2);
                if (material != null)
                {
                    member.Material = material;
                }
                mModel.Add(member);
                change.Add(member);
            }
            foreach (var point in shapes.Points)
            {
                NodeAt(point.Item, FreeName(mModel.Nodes, point.Name), change);
            }
            if (change.IsEmpty)
            {
                return Refuse("No shapes were found on the chosen layers.");
            }
            mModel.UpdateAreaSides(change);
            return Done(change);
        }

        /// <summary>
        /// The vertex at the point: the existing one within the nodal tolerance, or a new one added
        /// to the model (and to the change).
        /// </summary>
        private Vertex VertexAt(IPoint3D point, Change change)
        {
            double tolerance = mCriteria.NodalTolerance;
            var vertex = mModel.Vertices.FirstOrDefault(v => IPoint3DExtensions.DistanceSquaredTo(v, point) <= tolerance * tolerance);
            if (vertex == null)
            {
                vertex = new Vertex(string.Empty, point.X, point.Y, point.Z);
                mModel.Add(vertex);
                change.Add(vertex);
            }
            return vertex;
        }

        /// <summary>
        /// The name, when no object of the list has it yet; otherwise empty (the model then gives
        /// the next free name).
        /// </summary>
        private static string FreeName<T>(IEnumerable<T> existing, string name) where T : StructureObject
        {
            if (string.IsNullOrWhiteSpace(name) || existing.Any(o => o.Name == name))
            {
                return string.Empty;
            }
            return name;
        }

        #endregion

        #region SDNF

        /// <summary>
        /// Adds the members and plates of an SDNF file to the model, with nodes at their ends
        /// (existing nodes within the nodal tolerance are used).
        /// </summary>
        public Change ImportFromSDNF(string path, CancelTaskProgress progress)
        {
            var error = SDNF.Read(path, out var members, out var plates);
            if (error != null)
            {
                return Refuse(error);
            }

            var change = new Change(ChangeType.Data);
            var unknown = new SortedSet<string>();
            foreach (var record in members)
            {
                if (progress?.IsCancelRequested == true)
                {
                    return null;
                }
                var node1 = NodeAt(record.Start, null, change);
                var node2 = NodeAt(record.End, null, change);
                if (node1 == node2)
                {
                    continue;
                }
                var member = NewMember(FreeName(mModel.Members, record.Name), node1, node2);
                var section = TextImport.ParseSection(record.Section, mModel.MemberSections);
                if (section != null)
                {
                    member.Section = section;
                }
                else if (!string.IsNullOrWhiteSpace(record.Section))
                {
                    unknown.Add(record.Section);
                }
                var material = FindMaterial(record.Grade);
                if (material != null)
                {
                    member.Material = material;
                }
                else if (!string.IsNullOrWhiteSpace(record.Grade))
                {
                    unknown.Add(record.Grade);
                }
                if (Enum.TryParse(record.MemberClass, true, out Framing framing))
                {
                    member.FramingType = framing;
                }
                member.Beta = record.Rotation * Math.PI / 180.0;
                member.ReleaseFx1 = record.StartReleases[0];
                member.ReleaseFy1 = record.StartReleases[1];
                member.ReleaseFz1 = record.StartReleases[2];
                member.ReleaseMx1 = record.StartReleases[3];
                member.ReleaseMy1 = record.StartReleases[4];
                member.ReleaseMz1 = record.StartReleases[5];
                member.ReleaseFx2 = record.EndReleases[0];
                member.ReleaseFy2 = record.EndReleases[1];
                member.ReleaseFz2 = record.EndReleases[2];
                member.ReleaseMx2 = record.EndReleases[3];
                member.ReleaseMy2 = record.EndReleases[4];
                member.ReleaseMz2 = record.EndReleases[5];
                mModel.Add(member);
                change.Add(member);
            }
            foreach (var record in plates)
            {
                if (progress?.IsCancelRequested == true)
                {
                    return null;
                }
                var nodes = record.Corners.Select(c => NodeAt(c, null, change)).ToList();
                if (nodes.Distinct().Count() < 3)
                {
                    continue;
                }
                var template = mModel.NextPlateTemplate;
                var material = FindMaterial(record.Grade) ?? template?.Material ?? Steel.Default;
                var plate = new Plate(FreeName(mModel.Plates, record.Name), nodes, record.Thickness > 0 ? record.Thickness : template?.Thickness ?? 6.0,
                    false, material);
                mModel.Add(plate);
                change.Add(plate);
            }
            if (change.IsEmpty)
            {
                return Refuse("The SDNF file added nothing to the model.");
            }
            if (unknown.Any())
            {
                change.Warning = "These sections or grades were not found and the defaults were used: " + string.Join(", ", unknown);
            }
            return Done(change);
        }

        private static Material FindMaterial(string grade)
        {
            return MaterialDatabase.DB.FindMaterial(grade);
        }

        #endregion
    }
}
