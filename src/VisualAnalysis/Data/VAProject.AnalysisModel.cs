/*
 * Turns the project's model and meshes into an engine model, runs one static analysis per included
 * service case and maps the engine's results back onto the project's objects. BuildEngineModel
 * fills an EngineModel whose dictionaries link each project object to its engine element.
 * EngineLoadCase uses those maps to place loads and FillResults uses them to read results, so
 * objects left out of the build get neither. Analyze runs everything in order: build, then each
 * case's load case, run and mapping, then the nonlinear and dynamic passes, then combinations,
 * superposition cases and envelopes. GenerateAreaLoads works on its own; EngineLoadCase uses
 * whatever generated loads it last stored.
 */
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
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.FEA;
using IXRARIX.FEA.Analysis;
using IXRARIX.FEA.Interop;
using IXRARIX.FEA.Model;
using IXRARIX.FEA.Results;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Meshing;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using Member = IXRARIX.VisualAnalysis.Data.Structure.Member;
using FEMember = IXRARIX.FEA.Model.Member;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// The analysis stage of the pipeline: the project's model turned into the engine's model
    /// (members split at the member-mesh ratios, meshed plates and soil springs included), one
    /// engine load case per service case included in the analysis, the engine's results mapped
    /// into result cases, and the combinations, superposition cases and envelopes made from them
    /// by superposition. Also the load generation stage (area loads spread onto members or
    /// meshed plates).
    /// </summary>
    public partial class VAProject
    {
        #region Engine model

        /// <summary>
        /// Stiffness of a spring marked infinitely stiff.
        /// </summary>
        private const double kInfiniteSpringStiffness = 1e10;

        /// <summary>
        /// Stiffness of a rigid link: E (ksi) and section properties (in², in⁴) far above any
        /// real member's.
        /// </summary>
        private const double kRigidLinkE = 29000.0 * 1000.0;
        /// <summary>
        /// Rigid links get this area. kRigidLinkE is 29,000 × 1000 = 29,000,000.
        /// </summary>
        private const double kRigidLinkArea = 1000.0;
        /// <summary>
        /// Rigid links use this one value for both bending inertias and the torsion constant (see
        /// AddMember).
        /// </summary>
        private const double kRigidLinkInertia = 1.0e5;

        /// <summary>
        /// One piece of a model member in the engine model: from Start to End along the member.
        /// </summary>
        private sealed class MemberPiece
        {
            /// <summary>
            /// The engine member for this piece.
            /// </summary>
            public FEMember Element;
            /// <summary>
            /// Distance along the member from Node1 where the piece starts. Pieces run in order, so
            /// each Start equals the previous End, the first Start is 0 and the last End is the
            /// member's length.
            /// </summary>
            public double Start;
            public double End;
        }

        /// <summary>
        /// The engine model and how the project's objects map to it.
        /// </summary>
        private sealed class EngineModel
        {
            /// <summary>
            /// The model under construction. Every element added below goes into it.
            /// </summary>
            public readonly FEModel Model = new FEModel();
            /// <summary>
            /// Only the project's nodes (model and mesh) are keyed here. Split nodes made inside
            /// members are only in Grid, so FillResults gives them no node result.
            /// </summary>
            public readonly Dictionary<Node, FENode> Nodes = new Dictionary<Node, FENode>();
            /// <summary>
            /// Pieces are listed from Node1 to Node2, the order MemberResultOf and the load
            /// placement rely on.
            /// </summary>
            public readonly Dictionary<Member, List<MemberPiece>> Members = new Dictionary<Member, List<MemberPiece>>();
            public readonly Dictionary<Cable, FEMember> Cables = new Dictionary<Cable, FEMember>();
            public readonly Dictionary<Plate, FEPlate> Plates = new Dictionary<Plate, FEPlate>();
            public readonly Dictionary<Spring, FESpring> Springs = new Dictionary<Spring, FESpring>();
            /// <summary>
            /// Kept so MemberResultOf can compute stresses with the same values the stiffness used.
            /// </summary>
            public readonly Dictionary<Member, SectionValues> Sections = new Dictionary<Member, SectionValues>();
            /// <summary>
            /// Each text appears once; add only through Warn.
            /// </summary>
            public readonly List<string> Warnings = new List<string>();
            /// <summary>
            /// A spatial hash of engine nodes by cell index. Near uses it to reuse a node at a
            /// split point instead of making a coincident one.
            /// </summary>
            public readonly Dictionary<(long, long, long), List<FENode>> Grid = new Dictionary<(long, long, long), List<FENode>>();
            /// <summary>
            /// The merge distance. BuildEngineModel sets it from the model's nodal tolerance, at
            /// least 1e-9.
            /// </summary>
            public double Tolerance;

            /// <summary>
            /// The cell size is twice the tolerance, so any node within tolerance of p lies in p's
            /// cell or a neighbouring one. Example: tolerance 0.01 gives cells of 0.02, and x =
            /// 0.05 falls in cell floor(2.5) = 2.
            /// </summary>
            public (long, long, long) Cell(IPoint3D p)
            {
                // The 1e-9 floor keeps the cell size above zero when the tolerance is zero.
                double cell = Math.Max(2 * Tolerance, 1e-9);
                return ((long)Math.Floor(p.X / cell), (long)Math.Floor(p.Y / cell), (long)Math.Floor(p.Z / cell));
            }

            public void Store(FENode n)
            {
                var c = Cell(n);
                if (!Grid.TryGetValue(c, out var list))
                    Grid[c] = list = new List<FENode>();
                // A cell holds every node stored in it; nothing here merges coincident nodes.
                list.Add(n);
            }

            /// <summary>
            /// Searches the 27 cells around p. It returns the first node within tolerance that it
            /// finds, which need not be the closest one.
            /// </summary>
            public FENode Near(IPoint3D p)
            {
                var (cx, cy, cz) = Cell(p);
                for (long i = cx - 1; i <= cx + 1; i++)
                    for (long j = cy - 1; j <= cy + 1; j++)
                        for (long k = cz - 1; k <= cz + 1; k++)
                            if (Grid.TryGetValue((i, j, k), out var list))
                            {
                                // Squared distances are compared, so no square root is taken.
                                var n = list.FirstOrDefault(o => (o.X - p.X) * (o.X - p.X) + (o.Y - p.Y) * (o.Y - p.Y) + (o.Z - p.Z) * (o.Z - p.Z) <= Tolerance * Tolerance);
                                if (n != null)
                                    return n;
                            }
                // Null means no node lies within tolerance, and the caller makes a new one.
                return null;
            }

            public void Warn(string warning)
            {
                // The check is a linear scan, so a warning repeated for many objects is stored
                // once.
                if (!Warnings.Contains(warning))
                    Warnings.Add(warning);
            }
        }

        /// <summary>
        /// The section values the analysis and the stresses need: area, moments of inertia about
        /// local z (strong) and y (weak), torsion constant and the elastic moduli to each fibre.
        /// </summary>
        private struct SectionValues
        {
            /// <summary>
            /// Iz pairs with the strong axis and Iy with the weak one. The four S values are the
            /// elastic moduli to the +y, −y, +z and −z fibres.
            /// </summary>
            public double A, Iz, Iy, J, SzPlusY, SzMinusY, SyPlusZ, SyMinusZ;
        }

        /// <summary>
        /// The section values of a member's section. Database and parametric shapes give their
        /// own; a custom section (area and depth only) is taken as a solid rectangle of that area
        /// and depth.
        /// </summary>
        private static SectionValues SectionOf(MemberSection section)
        {
            // All zero by default. A null section gives a member with no stiffness at all.
            var v = new SectionValues();
            if (section == null)
                return v;
            // Good(x, f) returns f when x is NaN, zero or negative. Example: Good(-1, 5) is 5 and
            // Good(3, 5) is 3.
            double Good(double x, double fallback) => double.IsNaN(x) || x <= 0 ? fallback : x;
            // Database shapes take the shape's own value first and the property record's second.
            // The shape's x axis becomes local z, its strong axis. When J is missing it falls back
            // to 1% of Iz + Iy: Iz 100 and Iy 20 give J 1.2.
            if (section.Shape is DB_Base shape)
            {
                var p = shape.Properties;
                v.A = Good(shape.Area, p?.Area ?? 0);
                v.Iz = Good(shape.Ix, p?.Ix ?? 0);
                v.Iy = Good(shape.Iy, p?.Iy ?? 0);
                v.J = Good(shape.J, 0.01 * (v.Iz + v.Iy));
                // The signed fibre moduli from the property record come first, then the shape's
                // symmetric Sx or Sy, then 0.
                v.SzPlusY = Good(p?.SxPlus ?? double.NaN, Good(shape.Sx, 0));
                v.SzMinusY = Good(p?.SxMinus ?? double.NaN, Good(shape.Sx, 0));
                v.SyPlusZ = Good(p?.SyPlus ?? double.NaN, Good(shape.Sy, 0));
                v.SyMinusZ = Good(p?.SyMinus ?? double.NaN, Good(shape.Sy, 0));
                return v;
            }
            // Parametric area and inertias are taken as given, with no Good check. J comes from
            // the shape's own J when it is positive, otherwise from the polar moment Ip.
            var parametric = section.ParametricShape;
            if (parametric?.Properties != null)
            {
                var p = parametric.Properties;
                v.A = p.Area;
                v.Iz = p.Ix;
                v.Iy = p.Iy;
                v.J = Good(parametric.J ?? double.NaN, p.Ip);
                v.SzPlusY = Good(p.SxPlus, 0);
                v.SzMinusY = Good(p.SxMinus, 0);
                v.SyPlusZ = Good(p.SyPlus, 0);
                v.SyMinusZ = Good(p.SyMinus, 0);
                return v;
            }
            // A custom section is treated as a solid rectangle of width b = area/depth. Example:
            // area 12 and depth 6 give b 2, Iz 36, Iy 4, Sz 12, Sy 4 and J = 8·6/3·(1 − 0.63·2/6)
            // = 12.64.
            double a = section.Area, d = section.Depth;
            if (a > 0 && d > 0)
            {
                double b = a / d;
                double thin = Math.Min(b, d), thick = Math.Max(b, d);
                v.A = a;
                v.Iz = b * d * d * d / 12;
                v.Iy = d * b * b * b / 12;
                // The usual approximate torsion constant of a solid rectangle, with thin and thick
                // its short and long sides.
                v.J = thin * thin * thin * thick / 3 * (1 - 0.63 * thin / thick);
                v.SzPlusY = v.SzMinusY = b * d * d / 6;
                v.SyPlusZ = v.SyMinusZ = d * b * b / 6;
            }
            else
            {
                // With no positive area or depth, only the area is kept as given; the section has
                // no bending or torsion stiffness.
                v.A = a;
            }
            return v;
        }

        /// <summary>
        /// The result stations of the members from the project's performance setting.
        /// </summary>
        private AnalysisPerformance Performance(int memberCount)
        {
            // A custom setting is used as it stands. The built-in one below is used when the
            // option is not Custom or no custom value exists.
            if (mCriteria.Performance == PerformanceOption.Custom && mCriteria.CustomPerformance != null)
                return mCriteria.CustomPerformance;
            // Each member type gets at least three result stations, whatever the built-in table
            // returns.
            int Sections(ETMemberType type) => Math.Max(3, AnalysisCriteria.BuiltInMemberSections(mCriteria.Performance, type, memberCount));
            return new AnalysisPerformance(Sections(ETMemberType.NOLOAD_MEMBERTYPE), Sections(ETMemberType.UNIFORM_MEMBERTYPE),
                Sections(ETMemberType.PARTIAL_MEMBERTYPE), Sections(ETMemberType.POINT_MEMBERTYPE), Sections(ETMemberType.TIMESTEP_MEMBERTYPE));
        }

        /// <summary>
        /// The engine node at a node of the project (made on first use, with its supports).
        /// </summary>
        private static FENode EngineNode(EngineModel build, Node node)
        {
            // Each project node becomes at most one engine node; later calls return the same one.
            if (build.Nodes.TryGetValue(node, out var fe))
                return fe;
            // The node's support fixes or frees each of the six degrees of freedom. A node without
            // a support is left as the engine makes it.
            fe = build.Model.AddNode(node.Name, node.X, node.Y, node.Z);
            if (node.Support != null)
            {
                foreach (var dof in DegreesOfFreedom.DOFs)
                    fe.SetFixed(dof, node.Support.IsFixed(dof));
            }
            // Recorded in both Nodes and Grid, so members split at this point reuse it through
            // Near.
            build.Nodes[node] = fe;
            build.Store(fe);
            return fe;
        }

        /// <summary>
        /// Builds the engine model from the project's model and mesh.
        /// </summary>
        private EngineModel BuildEngineModel(CancellationToken cancel)
        {
            // The tolerance gets the same 1e-9 floor GenerateAreaLoads uses, so node matching
            // never divides by or compares against zero.
            var build = new EngineModel { Tolerance = Math.Max(mModel.NodalTolerance, 1e-9) };
            var model = build.Model;
            // PlaneFrame and Plane both become the engine's PlaneFrame, SpaceTruss becomes
            // SpaceTruss, and every other type becomes SpaceFrame.
            switch (mCriteria.StructureType)
            {
                case StructureType.PlaneFrame:
                case StructureType.Plane:
                    model.StructureType = FEStructureType.PlaneFrame;
                    break;
                case StructureType.SpaceTruss:
                    model.StructureType = FEStructureType.SpaceTruss;
                    break;
                default:
                    model.StructureType = FEStructureType.SpaceFrame;
                    break;
            }
            model.LockZeroStiffness = mCriteria.LockZeroStiffness;
            // Plane structures use the plane-frame engine type, but their members are still marked
            // truss, as in SpaceTruss.
            bool truss = mCriteria.StructureType == StructureType.SpaceTruss || mCriteria.StructureType == StructureType.Plane;

            // Nodes: the model's, then the mesh's; supported area sides support the nodes on them.
            var allNodes = mModel.Nodes.Concat(Mesh?.DataNodes ?? Enumerable.Empty<Node>()).ToList();
            // All nodes are made before any element, so members, plates and springs find their end
            // nodes already in the grid.
            foreach (var node in allNodes)
                EngineNode(build, node);
            // Only sides with a support that is not free and with both vertices set can support
            // nodes.
            var supportedSides = mModel.AreaSides.Where(s => s.Support != null && !s.Support.IsFree && s.V1 != null && s.V2 != null).ToList();
            // Only the model's own nodes are checked against supported sides here, not the mesh's
            // nodes.
            foreach (var node in mModel.Nodes)
            {
                // When a node lies on several supported sides, the first side in the list wins.
                var side = supportedSides.FirstOrDefault(s => OnSegment(s.V1, s.V2, node, build.Tolerance));
                // The side's support replaces the node's own only when the node has none, has a
                // free one, or the side is set to override user supports.
                if (side != null && (node.Support == null || node.Support.IsFree || side.OverrideUserNodeSupports))
                {
                    foreach (var dof in DegreesOfFreedom.DOFs)
                        build.Nodes[node].SetFixed(dof, side.Support.IsFixed(dof));
                }
            }

            // Members, split at the member-mesh ratios.
            foreach (var member in mModel.Members)
            {
                // Cancellation is checked per member, so a large model stops between members.
                cancel.ThrowIfCancellationRequested();
                // Members missing a node, or not longer than the tolerance, are left out and get
                // no pieces, loads or results.
                if (member.Node1 == null || member.Node2 == null || member.Length <= build.Tolerance)
                    continue;
                AddMember(build, member, truss);
            }

            // Cables: two-force (truss) members; the nonlinear pass solves them as catenaries unless
            // the criteria neglect it.
            foreach (var cable in mModel.Cables)
            {
                if (cable.Node1 == null || cable.Node2 == null || cable.StraightLength <= build.Tolerance)
                    continue;
                // Cables are single straight truss elements, never split.
                var e = model.AddMember(cable.Name, EngineNode(build, cable.Node1), EngineNode(build, cable.Node2));
                e.IsTruss = true;
                // A cable without material gets zero modulus, shear modulus and density.
                e.E = cable.Material?.E ?? 0;
                e.G = cable.Material?.G ?? 0;
                e.A = cable.Area;
                e.Density = cable.Material?.Gamma ?? 0;
                build.Cables[cable] = e;
                // The same text is added for every cable, but Warn keeps it once.
                if (mCriteria.NeglectNonLinear)
                    build.Warn("Cables are analyzed as straight two-force members (no sag).");
            }

            // Plates: the model's and the meshed ones.
            foreach (var plate in mModel.Plates.Concat(Mesh?.DataPlates ?? Enumerable.Empty<Plate>()))
            {
                cancel.ThrowIfCancellationRequested();
                var corners = plate.Nodes;
                // Only plates with three or four distinct corners are built; others are skipped
                // without a warning.
                if (corners.Count < 3 || corners.Count > 4 || corners.Distinct().Count() != corners.Count)
                    continue;
                var fe = new FEPlate(plate.Name, corners.Select(n => EngineNode(build, n)).ToList())
                {
                    Thickness = plate.Thickness,
                    E = (plate.Material?.E ?? 0) * (plate.StiffnessFactor > 0 ? plate.StiffnessFactor : 1),
                    Nu = plate.Material?.Nu ?? 0,
                    Density = plate.Weightless ? 0 : plate.Material?.Gamma ?? 0,
                    MembraneOnly = plate.MembraneOnly
                };
                // The map keeps the element AddPlate returns, which is the one the results are
                // indexed by.
                build.Plates[plate] = model.AddPlate(fe);
                if (plate.HasReleases)
                    build.Warn("Plate corner releases are not analyzed; the plates are connected at every corner.");
            }

            // Springs: the model's and the soil springs under the mesh.
            foreach (var spring in mModel.Springs.Concat(MeshSprings))
            {
                // Springs without a node or direction are skipped and get no result.
                if (spring.Node == null || spring.Direction == null)
                    continue;
                // Infinitely stiff springs get 1e10. FillResults later adds their forces back into
                // the node reactions.
                double k = spring.InfinitelyStiff ? kInfiniteSpringStiffness : spring.Stiffness;
                build.Springs[spring] = model.AddSpring(spring.Name, EngineNode(build, spring.Node), new Vector3D(spring.Direction), k,
                    spring.SpringType == DOFType.Rotational);
                // The spring itself is still added; only the one-way behaviour is dropped.
                if (spring.Action != OneWayAction.Normal && spring.Action != OneWayAction.TwoWay)
                    build.Warn("One-way springs are analyzed as two-way springs (linear analysis).");
            }
            return build;
        }

        /// <summary>
        /// Adds a member as one engine member per piece between its member-mesh ratios.
        /// </summary>
        private void AddMember(EngineModel build, Member member, bool truss)
        {
            // Stations are the piece boundaries as distances. Example: length 10 with mesh ratios
            // 0.25 and 0.5 gives 0, 2.5, 5, 10, that is three pieces.
            double length = member.Length;
            // Ratios at 0 or 1, or outside that range, are dropped, so no piece has zero length at
            // an end.
            var ratios = (MemberMeshResults?.Results(member.ID) ?? Enumerable.Empty<double>()).Where(r => r > 0 && r < 1).ToList();
            var stations = new List<double> { 0 };
            stations.AddRange(ratios.Select(r => r * length));
            stations.Add(length);

            // Local y sets the offset direction and is the engine's reference vector.
            member.GetLocalAxes(out _, out Vector3D y, out Vector3D z);
            // Rigid links ignore their section and use the fixed area and inertias above.
            var values = member.IsARigidLink ? new SectionValues { A = kRigidLinkArea, Iz = kRigidLinkInertia, Iy = kRigidLinkInertia, J = kRigidLinkInertia } : SectionOf(member.Section);
            build.Sections[member] = values;
            double e = member.IsARigidLink ? kRigidLinkE : member.Material?.E ?? 0;
            // A rigid link's G is E/2.6, about 11.15 million.
            double g = member.IsARigidLink ? kRigidLinkE / 2.6 : member.Material?.G ?? 0;

            // Offsets of the centerline (only where they add stiffness).
            IVector3D offset = null;
            // Offsets enter the engine model only when the criteria say offsets add stiffness;
            // otherwise the centreline runs node to node.
            if (mCriteria.OffsetsAddStiffness)
            {
                // With beam tops at the nodes, a beam drops by half its depth, plus its own y
                // offset unless offsets are ignored. Example: depth 12 and no offset give oy = −6.
                double oy = mCriteria.BeamTopAtNodes && member.FramingType == Framing.Beam
                    ? -(member.Section?.Depth ?? 0) / 2 + (mCriteria.IgnoreOffsets ? 0 : member.OffsetY)
                    : member.OffsetY;
                // The z offset is never changed by the beam-top setting.
                double oz = member.OffsetZ;
                // The offset is turned into a global vector oy·y + oz·z. A zero offset leaves it
                // null.
                if (oy != 0 || oz != 0)
                    offset = new Vector3D(oy * y.X + oz * z.X, oy * y.Y + oz * z.Y, oy * y.Z + oz * z.Z);
            }
            // Only a warning; the section values above are used unchanged.
            if (member.IsTapered)
                build.Warn("Tapered members are analyzed with the section at their start.");
            if (member.Action != OneWayAction.Normal && member.Action != OneWayAction.TwoWay)
                build.Warn("Tension-only and compression-only members are analyzed as two-way members (linear analysis).");

            var pieces = new List<MemberPiece>();
            // The first piece starts at Node1's engine node.
            FENode previous = EngineNode(build, member.Node1);
            for (int i = 1; i < stations.Count; i++)
            {
                FENode next;
                // The last station always ends at Node2's engine node, never at a new one.
                if (i == stations.Count - 1)
                    next = EngineNode(build, member.Node2);
                else
                {
                    var at = member.PointAtRatio(stations[i] / length);
                    next = build.Near(at);
                    if (next == null)
                    {
                        next = build.Model.AddNode($"{member.Name}@{stations[i] / length:0.####}", at.X, at.Y, at.Z);
                        build.Store(next);
                    }
                }
                // A member that is split gets pieces named with ".1", ".2" and so on; an unsplit
                // member keeps its own name.
                var fe = build.Model.AddMember(stations.Count > 2 ? $"{member.Name}.{i}" : member.Name, previous, next);
                fe.E = e;
                fe.G = g;
                // Each stiffness factor scales its own property. The section values stored in
                // Sections are not scaled.
                fe.A = values.A * member.StiffnessFactor(MemberStiffness.Axial);
                fe.J = values.J * member.StiffnessFactor(MemberStiffness.Torsion);
                fe.Iy = values.Iy * member.StiffnessFactor(MemberStiffness.WeakBending);
                fe.Iz = values.Iz * member.StiffnessFactor(MemberStiffness.StrongBending);
                // Weightless members and rigid links carry no self weight.
                fe.Density = member.Weightless || member.IsARigidLink ? 0 : member.Material?.Gamma ?? 0;
                fe.ReferenceVector = y;
                // Beta stays 0; the orientation comes from the reference vector alone.
                fe.Beta = 0;
                fe.IsTruss = truss;
                // Every piece gets the same offset at both ends, so the offset line stays parallel
                // to the member.
                fe.Offset1 = offset;
                fe.Offset2 = offset;
                // Only the first piece takes the start's rigid length (capped at the piece's
                // length) and the start releases.
                if (i == 1)
                {
                    fe.RigidEnd1 = Math.Min(member.RigidLength1, stations[i] - stations[i - 1]);
                    SetEnd(fe, member, 0);
                }
                if (i == stations.Count - 1)
                {
                    // Only the last piece takes the end's rigid length, capped to what is left
                    // after RigidEnd1. Example: one piece of length 10 with rigid lengths 3 and 9
                    // gives 3 and 7.
                    fe.RigidEnd2 = Math.Min(member.RigidLength2, stations[i] - stations[i - 1] - fe.RigidEnd1);
                    SetEnd(fe, member, 1);
                }
                pieces.Add(new MemberPiece { Element = fe, Start = stations[i - 1], End = stations[i] });
                previous = next;
            }
            build.Members[member] = pieces;
        }

        /// <summary>
        /// The releases and semi-rigid springs of a member end (0 start, 1 end) on an engine member.
        /// </summary>
        private static void SetEnd(FEMember fe, Member member, int end)
        {
            foreach (var dof in DegreesOfFreedom.DOFs)
            {
                // The array index is end·6 + dof: the start uses 0–5 and the end uses 6–11.
                int i = end * 6 + (int)dof;
                fe.Releases[i] = member.IsReleased(end, dof);
                var spring = member.SemiRigidEnds?.Get(end, dof);
                if (spring != null)
                {
                    // A semi-rigid spring replaces a release at the same index: the release is
                    // cleared and the spring set.
                    fe.Releases[i] = false;
                    fe.EndSprings[i] = spring;
                }
            }
        }

        #endregion

        #region Engine loads

        /// <summary>
        /// The engine load case of a service case: self weight, node, member, plate, area
        /// (generated) and area-side loads, and support settlements.
        /// </summary>
        private FELoadCase EngineLoadCase(EngineModel build, ServiceCase sc)
        {
            var lc = new FELoadCase(sc.Name);
            var vertical = mCriteria.VerticalDirection;
            // Each factor is the self weight multiplier along one global axis. Gravity stays null
            // when all three are zero, and MapResults uses that to decide whether self weight
            // applies.
            double gx = sc.SelfWeightFactor(Cartesian.X, vertical), gy = sc.SelfWeightFactor(Cartesian.Y, vertical), gz = sc.SelfWeightFactor(Cartesian.Z, vertical);
            if (gx != 0 || gy != 0 || gz != 0)
                lc.Gravity = new Vector3D(gx, gy, gz);

            foreach (var load in sc.NodeLoads)
            {
                // Loads on nodes that were not built are skipped without a warning.
                if (load.Node == null || !build.Nodes.TryGetValue(load.Node, out var fe))
                    continue;
                AddNodeLoad(build, lc, fe, load.Type, load.Magnitude);
            }
            foreach (var load in sc.MemberLoads)
            {
                // Loads on members that were skipped in the build are dropped.
                if (load.Member == null || !build.Members.TryGetValue(load.Member, out var pieces))
                    continue;
                AddMemberLoad(build, lc, load, pieces);
            }
            foreach (var load in sc.PlateLoads)
            {
                if (load.Plate == null || !build.Plates.TryGetValue(load.Plate, out var fe))
                    continue;
                // Thermal plate loads pass alpha × change as a uniform strain, or alpha × gradient
                // as a curvature strain.
                if (load.LoadType == PlateLoadType.TemperatureChange || load.LoadType == PlateLoadType.ThermalGradient)
                {
                    double alpha = load.Plate.Material?.Alpha ?? 0;
                    lc.AddPlateLoad(load.LoadType == PlateLoadType.TemperatureChange
                        ? FEPlateLoad.Thermal(fe, alpha * load.ThermalIncrease, 0)
                        : FEPlateLoad.Thermal(fe, 0, alpha * load.ThermalGradient));
                    continue;
                }
                // The pressure at each corner comes from the load by corner index.
                lc.AddPlateLoad(new FEPlateLoad(fe, Enumerable.Range(0, fe.Nodes.Count).Select(load.GetNodePressure).ToArray()));
            }
            foreach (var load in sc.GeneratedMemberLoads)
            {
                if (load.Member == null || !build.Members.TryGetValue(load.Member, out var pieces))
                    continue;
                // A generated load is split into global X, Y and Z parts. Each part's magnitudes
                // are scaled by that component of the direction.
                var d = load.LoadDirection;
                var parts = new[] { (FEMemberDirection.GlobalX, d.X), (FEMemberDirection.GlobalY, d.Y), (FEMemberDirection.GlobalZ, d.Z) };
                foreach (var (direction, component) in parts)
                {
                    // Parts with a component below 1e-12 are skipped, so no empty loads reach the
                    // engine.
                    if (Math.Abs(component) < 1e-12)
                        continue;
                    AddDistributed(lc, pieces, direction, load.StartOffset, load.EndOffset, component * load.StartMagnitude, component * load.EndMagnitude);
                }
            }
            foreach (var load in sc.GeneratedPlateLoads)
            {
                if (load.Plate == null || !build.Plates.TryGetValue(load.Plate, out var fe))
                    continue;
                AddGeneratedPlateLoad(lc, load, fe);
            }
            foreach (var load in sc.AreaSideLoads)
            {
                // A side load needs both vertices to find the nodes on its side.
                if (load.Side?.V1 == null || load.Side.V2 == null)
                    continue;
                AddSideLoad(build, lc, load);
            }
            return lc;
        }

        /// <summary>
        /// Type values 0–5 are forces and moments along global degrees of freedom. Values 6–11 are
        /// settlements or rotations of degree t − 6, so type 8 moves degree 2.
        /// </summary>
        private static void AddNodeLoad(EngineModel build, FELoadCase lc, FENode node, NodeLoadType type, double magnitude)
        {
            int t = (int)type;
            if (t < 6)
            {
                lc.AddNodalLoad(node, (GlobalDOF)t, magnitude);
                return;
            }
            var dof = (GlobalDOF)(t - 6);
            // The warning is given, but the support displacement is still passed to the engine.
            if (!node.IsFixed(dof))
                build.Warn($"A settlement or support rotation at node {node.Name} is ignored: the node is not supported in {dof}.");
            lc.AddSupportDisplacement(node, dof, magnitude);
        }

        /// <summary>
        /// A member load on the pieces of its member.
        /// </summary>
        private void AddMemberLoad(EngineModel build, FELoadCase lc, MemberLoad load, List<MemberPiece> pieces)
        {
            var member = load.Member;
            FEMemberDirection direction;
            bool moment = load.IsMoment;
            // Force and moment directions along the same axis map to the same engine direction;
            // the moment flag tells them apart. Anything else, axial included, maps to LocalX.
            switch (load.Direction)
            {
                case MemberLoadDirection.ForceGlobalX:
                case MemberLoadDirection.MomentGlobalX: direction = FEMemberDirection.GlobalX; break;
                case MemberLoadDirection.ForceGlobalY:
                case MemberLoadDirection.MomentGlobalY: direction = FEMemberDirection.GlobalY; break;
                case MemberLoadDirection.ForceGlobalZ:
                case MemberLoadDirection.MomentGlobalZ: direction = FEMemberDirection.GlobalZ; break;
                case MemberLoadDirection.ShearLocalY:
                case MemberLoadDirection.MomentLocalY: direction = FEMemberDirection.LocalY; break;
                case MemberLoadDirection.ShearLocalZ:
                case MemberLoadDirection.MomentLocalZ: direction = FEMemberDirection.LocalZ; break;
                default: direction = FEMemberDirection.LocalX; break;
            }

            switch (load.LoadType)
            {
                case MemberLoadType.SinglePoint:
                {
                    // The position is clamped to the member. The load goes to the first piece
                    // whose end reaches it, so a load exactly at a split point lands at the end of
                    // the earlier piece.
                    double at = Math.Max(0, Math.Min(member.Length, load.StartOffset));
                    var piece = pieces.FirstOrDefault(p => at <= p.End + 1e-9) ?? pieces.Last();
                    // The position within the piece is clamped again, so rounding cannot move it
                    // outside the element.
                    double local = Math.Max(0, Math.Min(piece.Element.Length, at - piece.Start));
                    lc.AddMemberLoad(moment ? FEMemberLoad.PointMoment(piece.Element, direction, local, load.StartMagnitude)
                                            : FEMemberLoad.PointForce(piece.Element, direction, local, load.StartMagnitude));
                    return;
                }
                case MemberLoadType.TempChange:
                {
                    // A temperature change acts on every piece as alpha × change, with no offsets.
                    double alpha = member.Material?.Alpha ?? 0;
                    foreach (var piece in pieces)
                        lc.AddMemberLoad(FEMemberLoad.Thermal(piece.Element, alpha * load.StartMagnitude));
                    return;
                }
                case MemberLoadType.TempGradient:
                {
                    // A gradient bending about local z runs across local y, and about y across z.
                    double alpha = member.Material?.Alpha ?? 0;
                    // A MomentLocalY gradient runs across local z; every other direction runs
                    // across local y.
                    var across = load.Direction == MemberLoadDirection.MomentLocalY ? FEMemberDirection.LocalZ : FEMemberDirection.LocalY;
                    foreach (var piece in pieces)
                        lc.AddMemberLoad(FEMemberLoad.ThermalGradient(piece.Element, across, alpha * load.StartMagnitude));
                    return;
                }
            }

            // Axial strain is passed straight through as strain, with no alpha.
            if (load.Direction == MemberLoadDirection.StrainAxial)
            {
                foreach (var piece in pieces)
                    lc.AddMemberLoad(FEMemberLoad.Thermal(piece.Element, load.StartMagnitude));
                return;
            }
            // Distributed moments are never projected.
            if (moment)
            {
                AddDistributed(lc, pieces, direction, load.StartOffset, load.EndOffset, load.StartMagnitude, load.EndMagnitude, true);
                return;
            }
            double w1 = load.StartMagnitude, w2 = load.EndMagnitude;
            // Projected loads are scaled by the sine of the angle between the member and the
            // load's global axis. Example: a member whose x has Y component 0.5 scales a Y load by
            // √0.75 ≈ 0.866.
            if (load.IsProjected && (direction == FEMemberDirection.GlobalX || direction == FEMemberDirection.GlobalY || direction == FEMemberDirection.GlobalZ))
            {
                var x = member.LocalX;
                double along = direction == FEMemberDirection.GlobalX ? x.X : direction == FEMemberDirection.GlobalY ? x.Y : x.Z;
                double factor = Math.Sqrt(Math.Max(0, 1 - along * along));
                w1 *= factor;
                w2 *= factor;
            }
            AddDistributed(lc, pieces, direction, load.StartOffset, load.EndOffset, w1, w2);
        }

        /// <summary>
        /// A linearly varying distributed load (a moment per length when moment is set) from a to b
        /// along the member, split over the pieces.
        /// </summary>
        private static void AddDistributed(FELoadCase lc, List<MemberPiece> pieces, FEMemberDirection direction, double a, double b, double w1, double w2, bool moment = false)
        {
            // A reversed range is swapped together with its magnitudes, so the load shape is kept.
            if (b < a)
            {
                (a, b) = (b, a);
                (w1, w2) = (w2, w1);
            }
            // W interpolates linearly. A zero-length range gives w1 everywhere.
            double W(double x) => b - a <= 0 ? w1 : w1 + (w2 - w1) * (x - a) / (b - a);
            foreach (var piece in pieces)
            {
                // Each piece takes the part of the range it overlaps. Example: pieces 0–5 and 5–10
                // and a load from 2 to 8 rising from 1 to 4 give 1→2.5 on local 2–5 of the first
                // piece and 2.5→4 on local 0–3 of the second.
                double s = Math.Max(a, piece.Start), e = Math.Min(b, piece.End);
                // Overlaps shorter than 1e-9 of the piece length, or shorter than 1e-9 for short
                // pieces, are skipped.
                if (e - s <= 1e-9 * Math.Max(1, piece.End - piece.Start))
                    continue;
                lc.AddMemberLoad(moment ? FEMemberLoad.LinearMoment(piece.Element, direction, s - piece.Start, e - piece.Start, W(s), W(e))
                                        : FEMemberLoad.Linear(piece.Element, direction, s - piece.Start, e - piece.Start, W(s), W(e)));
            }
        }

        /// <summary>
        /// A generated plate load: a pressure normal to the plate as a plate load, otherwise the
        /// corner pressures times each corner's share of the area as nodal forces.
        /// </summary>
        private static void AddGeneratedPlateLoad(FELoadCase lc, AreaPlateLoad load, FEPlate fe)
        {
            // Row 2 of the local axes is the plate's normal.
            var axes = fe.LocalAxes();
            var d = load.LoadDirection;
            int n = fe.Nodes.Count;
            double normal = d.X * axes[2, 0] + d.Y * axes[2, 1] + d.Z * axes[2, 2];
            // A direction within 1e-9 of the normal, either way, becomes a pressure, signed by
            // which way the direction points.
            if (Math.Abs(Math.Abs(normal) - 1) < 1e-9)
            {
                lc.AddPlateLoad(new FEPlateLoad(fe, Enumerable.Range(0, n).Select(i => normal * load.Magnitude(i)).ToArray()));
                return;
            }
            // Otherwise each corner takes an equal share of the area. Example: a quad of area 8
            // with magnitude 2 at a corner gives that corner 2·8/4 = 4, spread along the
            // direction's components.
            double area = PlateArea(fe);
            for (int i = 0; i < n; i++)
            {
                double f = load.Magnitude(i) * area / n;
                lc.AddNodalLoad(fe.Nodes[i], GlobalDOF.DX, f * d.X);
                lc.AddNodalLoad(fe.Nodes[i], GlobalDOF.DY, f * d.Y);
                lc.AddNodalLoad(fe.Nodes[i], GlobalDOF.DZ, f * d.Z);
            }
        }

        /// <summary>
        /// Half the length of the polygon's vector area. Example: the unit square in XY gives a z
        /// sum of 2, so area 1; the sign of the winding does not matter.
        /// </summary>
        private static double PlateArea(FEPlate fe)
        {
            double x = 0, y = 0, z = 0;
            var p = fe.Nodes;
            for (int i = 0; i < p.Count; i++)
            {
                var a = p[i];
                var b = p[(i + 1) % p.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return Math.Sqrt(x * x + y * y + z * z) / 2;
        }

        /// <summary>
        /// An area-side load (per length of the side) on the engine nodes along the side, each
        /// taking its tributary length; settlements and rotations go to every node on the side.
        /// </summary>
        private static void AddSideLoad(EngineModel build, FELoadCase lc, AreaSideLoad load)
        {
            // Every engine node within tolerance of the side counts, split and mesh nodes
            // included, ordered by distance from V1.
            var side = load.Side;
            double length = side.Length;
            var on = build.Model.Nodes.Where(n => OnSegment(side.V1, side.V2, n, build.Tolerance))
                .Select(n => (Node: n, At: Math.Sqrt((n.X - side.V1.X) * (n.X - side.V1.X) + (n.Y - side.V1.Y) * (n.Y - side.V1.Y) + (n.Z - side.V1.Z) * (n.Z - side.V1.Z))))
                .OrderBy(p => p.At).ToList();
            // A load with no nodes to act on adds nothing but a warning.
            if (on.Count == 0)
            {
                build.Warn($"The load on area side {side.Name} has no node to act on.");
                return;
            }
            // A settlement or rotation applies its full magnitude at every node on the side.
            if (load.IsSettlement || load.IsRotation)
            {
                foreach (var p in on)
                    AddNodeLoad(build, lc, p.Node, load.Type, load.Magnitude);
                return;
            }
            // Each node takes the load over half of each neighbouring interval; the first and last
            // reach out to the side's ends. Example: length 6, nodes at 0, 3 and 6, and magnitude
            // 2 give 3, 6 and 3, which sum to 2·6.
            for (int i = 0; i < on.Count; i++)
            {
                double from = i == 0 ? 0 : (on[i - 1].At + on[i].At) / 2;
                double to = i == on.Count - 1 ? length : (on[i].At + on[i + 1].At) / 2;
                // The load type is used directly as the global degree, so only force types 0–5
                // reach this line.
                lc.AddNodalLoad(on[i].Node, (GlobalDOF)(int)load.Type, load.Magnitude * (to - from));
            }
        }

        #endregion

        #region Load generation

        /// <summary>
        /// Spreads each service case's area loads: onto the plates of the area's mesh when the
        /// area is meshed and the load asks for plates (or no member carries it), otherwise onto the
        /// members lying in the area, the total load shared along their lengths.
        /// </summary>
        private void GenerateAreaLoads(CancellationToken cancel, out List<string> warnings)
        {
            // Warnings are collected here and returned to the caller, not put in an EngineModel.
            warnings = new List<string>();
            double tol = Math.Max(mModel.NodalTolerance, 1e-9);
            // Loads are built for all cases first and stored together below, so no case's loads
            // change while the others are still being worked out.
            var generated = new List<(ServiceCase Case, List<AreaMemberLoad> Members, List<AreaPlateLoad> Plates)>();
            foreach (var sc in mLoadManager.ServiceCases)
            {
                cancel.ThrowIfCancellationRequested();
                var memberLoads = new List<AreaMemberLoad>();
                var plateLoads = new List<AreaPlateLoad>();
                foreach (var load in sc.AreaLoads)
                {
                    var area = load.Area;
                    // Loads on missing areas, or on areas with fewer than three vertices, are
                    // skipped without a warning.
                    if (area == null || area.Vertices.Count < 3)
                        continue;
                    Func<IPoint3D, double> pressure = PressureOf(load);
                    var direction = load.DirectionVector;
                    // Mesh plates come only from an auto-meshed area when a mesh exists, matched
                    // by the area's ID.
                    var meshPlates = area.AutoMeshPlates && Mesh != null
                        ? Mesh.DataPlates.OfType<MeshedPlate>().Where(p => p.AreaID == area.ID).Cast<Plate>().ToList()
                        : new List<Plate>();
                    var members = MembersInArea(area, tol);
                    // Plates are used when the load asks for them, or when there are plates but no
                    // members.
                    if (meshPlates.Count > 0 && (load.LoadPlates || members.Count == 0))
                    {
                        foreach (var plate in meshPlates)
                            plateLoads.Add(new AreaPlateLoad(plate, direction, plate.Nodes.Select(pressure)));
                        continue;
                    }
                    if (members.Count == 0)
                    {
                        warnings.Add($"The load on area {area.Name} in {sc.Name} has no member or meshed plate to act on.");
                        continue;
                    }
                    // The total is the pressure at the centroid times the net area, shared equally
                    // per unit length over all members in the area. Example: total 120 over
                    // members of length 10 and 20 gives 4 per length on each.
                    double total = pressure(area.Centroid) * area.NetArea;
                    double lengths = members.Sum(m => m.Length);
                    double w = lengths > 0 ? total / lengths : 0;
                    foreach (var m in members)
                    {
                        // Every member gets a uniform load over its whole length in the load's
                        // direction.
                        memberLoads.Add(new AreaMemberLoad(m, new Line3D(m.Node1, m.Node2), direction, MemberLoadType.Uniform, 0, m.Length, w, w));
                    }
                }
                generated.Add((sc, memberLoads, plateLoads));
            }
            // Storing happens under the pipeline lock. The check inside it means a run cancelled
            // before this point stores nothing.
            lock (mPipelineLock)
            {
                cancel.ThrowIfCancellationRequested();
                foreach (var (sc, members, plates) in generated)
                    sc.SetGeneratedLoads(members, plates);
            }
        }

        /// <summary>
        /// The pressure of an area load at a point.
        /// </summary>
        private Func<IPoint3D, double> PressureOf(AreaLoad load)
        {
            // Linear loads vary along one global axis. Wind is worked out once per load from the
            // criteria and used as a constant. Uniform loads use their field value. Any other kind
            // gives zero.
            switch (load.MagnitudeData)
            {
                case AreaLoad.Linear linear:
                    return p => linear.PressureAt(linear.LinearAxis == Cartesian.X ? p.X : linear.LinearAxis == Cartesian.Y ? p.Y : p.Z);
                case AreaLoad.Wind wind:
                    double value = wind.Magnitude(load, mCriteria);
                    return p => value;
                case AreaLoad.Uniform uniform:
                    return p => uniform.Field;
                default:
                    return p => 0;
            }
        }

        /// <summary>
        /// The members lying in the area's plane with their middle inside or on its boundary.
        /// </summary>
        private List<Member> MembersInArea(Area area, double tol)
        {
            // Builds 2D coordinates in the area's plane: origin at the first corner, u along the
            // first edge and v = n × u.
            var plane = area.Plane;
            var corners = area.Vertices.Cast<IPoint3D>().ToList();
            // Without a plane or three corners, no member is in the area.
            if (plane == null || corners.Count < 3)
                return new List<Member>();
            var n = new Vector3D(area.NormalDirection);
            n.Normalize();
            var u = new Vector3D(corners[1], corners[0], true);
            var v = n.Cross(u);
            var o = corners[0];
            (double, double) Map(IPoint3D p) => ((p.X - o.X) * u.X + (p.Y - o.Y) * u.Y + (p.Z - o.Z) * u.Z, (p.X - o.X) * v.X + (p.Y - o.Y) * v.Y + (p.Z - o.Z) * v.Z);
            var polygon = corners.Select(Map).ToList();
            bool Inside((double X, double Y) p)
            {
                // Points within tolerance of an edge count as inside, so members on the boundary
                // are included.
                for (int i = 0; i < polygon.Count; i++)
                {
                    var a = polygon[i];
                    var b = polygon[(i + 1) % polygon.Count];
                    double dx = b.Item1 - a.Item1, dy = b.Item2 - a.Item2, len2 = dx * dx + dy * dy;
                    double t = len2 > 0 ? Math.Max(0, Math.Min(1, ((p.X - a.Item1) * dx + (p.Y - a.Item2) * dy) / len2)) : 0;
                    double ex = a.Item1 + t * dx - p.X, ey = a.Item2 + t * dy - p.Y;
                    if (ex * ex + ey * ey <= tol * tol)
                        return true;
                }
                // Even-odd ray casting along +X for points away from the edges.
                bool inside = false;
                for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
                {
                    var a = polygon[i];
                    var b = polygon[j];
                    if ((a.Item2 > p.Y) != (b.Item2 > p.Y) && p.X < (b.Item1 - a.Item1) * (p.Y - a.Item2) / (b.Item2 - a.Item2) + a.Item1)
                        inside = !inside;
                }
                return inside;
            }
            // A member counts only if both ends lie within tolerance of the plane and its middle
            // is inside, so a member crossing the boundary is judged by its middle alone.
            return mModel.Members.Where(m => m.Node1 != null && m.Node2 != null && m.Length > tol
                    && Math.Abs(plane.DistanceTo(m.Node1)) <= tol && Math.Abs(plane.DistanceTo(m.Node2)) <= tol
                    && Inside(Map(m.MidPoint())))
                .ToList();
        }

        #endregion

        #region Analysis and results

        /// <summary>
        /// Analyzes every service case included in the analysis and makes the combinations,
        /// superposition cases and envelopes. Null when cancelled. A mechanism gives no results and
        /// the engine's message as warnings.
        /// </summary>
        private List<ResultCase> Analyze(CancellationToken cancel, EventTaskProgress progress, out AnalysisTaskInfo info)
        {
            var results = new List<ResultCase>();
            var cases = mLoadManager.ServiceCases.Where(c => c.IncludeInAnalysis).ToList();
            var build = BuildEngineModel(cancel);
            var model = build.Model;
            // With nothing to analyze, the result is an empty list with empty info. Null is kept
            // for cancellation.
            if ((cases.Count == 0 && !HasDynamicCases) || (model.Members.Count == 0 && model.Plates.Count == 0 && model.Springs.Count == 0))
            {
                info = new AnalysisTaskInfo((IEnumerable<string>)null, null);
                return results;
            }

            // One analysis object serves every case, so the model is set up once.
            var analysis = new StaticAnalysis(model, Performance(model.Members.Count));
            var serviceResults = new Dictionary<ServiceCase, ResultCase>();
            try
            {
                for (int i = 0; i < cases.Count; i++)
                {
                    cancel.ThrowIfCancellationRequested();
                    var sc = cases[i];
                    if (progress != null)
                    {
                        progress.ProgressMessage = "Analyzing " + sc.Name;
                        // Progress is a whole percentage of the cases started so far.
                        progress.ProgressPercent = 100 * i / cases.Count;
                    }
                    var lc = EngineLoadCase(build, sc);
                    var fe = analysis.Run(lc, cancel);
                    // Each service case's result is kept by case, so combinations can find it
                    // below.
                    var rc = MapResults(build, analysis, sc, lc, fe);
                    serviceResults[sc] = rc;
                    results.Add(rc);
                }
                // The nonlinear and dynamic passes run only after every static case has succeeded,
                // and work from these results.
                AnalyzeNonlinear(build, serviceResults, results, cancel);
                AnalyzeDynamics(build, analysis, results, cancel, progress);
            }
            catch (FEAStopException e) when (e.TaskError == ETTaskError.Cancel || cancel.IsCancellationRequested)
            {
                // Null results and info tell the caller the run was cancelled, not that it failed.
                info = null;
                return null;
            }
            catch (FEAStopException e) when (e.TaskError == ETTaskError.NONPOSITIVE_DEFINITE_STIFFNESS)
            {
                // A non-positive-definite stiffness gives warnings (the build's, the engine
                // message and its details) and no results. It is not an error.
                var warnings = new List<string>(build.Warnings) { e.Message };
                warnings.AddRange(e.ErrorDetails);
                info = new AnalysisTaskInfo(warnings, analysis.Information);
                return new List<ResultCase>();
            }
            catch (FEAStopException e)
            {
                // Any other engine stop becomes a pipeline error with no results.
                info = new AnalysisTaskInfo(new PipelineError(e.TaskErrorName + ": " + e.Message, e.ErrorDetails), analysis.Information);
                return new List<ResultCase>();
            }

            // Combinations, superposition cases and envelopes.
            var combinations = new List<ResultCase>();
            foreach (var fc in mLoadManager.FactoredCombinations.Where(c => c.IncludeInAnalysis))
            {
                cancel.ThrowIfCancellationRequested();
                // Only cases that were analyzed take part. Each one's factor comes from the
                // combination's effective factor.
                var parts = fc.CasesAndFactors.Keys.Where(serviceResults.ContainsKey)
                    .Select(sc => (serviceResults[sc], fc.EffectiveFactor(sc))).ToList();
                if (parts.Count == 0)
                    continue;
                var rc = Combine(fc, fc.Name, parts);
                combinations.Add(rc);
                results.Add(rc);
            }
            foreach (var sp in mLoadManager.ResultSuperpositionCases.Where(c => c.IncludeInAnalysis))
            {
                // Parts are matched by full name against all results so far, combinations and
                // earlier superposition cases included. A part that names a later case is not
                // found and is dropped.
                var parts = sp.DependentCases.Select(d => (results.FirstOrDefault(r => r.FullName == d.CaseName), d.Factor))
                    .Where(p => p.Item1 != null).ToList();
                if (parts.Count == 0)
                    continue;
                results.Add(Combine(sp, sp.Name, parts));
            }
            if (mLoadManager.CalculateEnvelopes && combinations.Count > 1)
            {
                // Envelopes group the combinations by type. A group needs at least two, and it
                // gets two envelope cases, one with the flag true and one with it false.
                foreach (var group in combinations.GroupBy(c => ((FactoredCombination)c.Parent).Type))
                {
                    var list = group.ToList();
                    if (list.Count < 2)
                        continue;
                    string name = group.Key.ToString();
                    results.Add(new EnvelopeResultCase(null, name, true, list));
                    results.Add(new EnvelopeResultCase(null, name, false, list));
                }
            }
            if (progress != null)
                progress.ProgressPercent = 100;
            info = new AnalysisTaskInfo(build.Warnings, analysis.Information);
            return results;
        }

        /// <summary>
        /// The factored sum of result cases, with the factored sum of their statics checks.
        /// </summary>
        private static ResultCase Combine(IResultParent parent, string name, List<(ResultCase Case, double Factor)> parts)
        {
            var rc = ResultCase.Superpose(parent, name, parts);
            // A statics check is made only when every part has one. The factored applied loads and
            // reactions are then summed per degree of freedom.
            if (parts.All(p => p.Case.StaticsCheck != null))
            {
                var applied = new double[6];
                var reactions = new double[6];
                foreach (var (c, f) in parts)
                    foreach (var dof in DegreesOfFreedom.DOFs)
                    {
                        applied[(int)dof] += f * c.StaticsCheck.Applied(dof);
                        reactions[(int)dof] += f * c.StaticsCheck.Reaction(dof);
                    }
                rc.StaticsCheck = new StaticsCheck(applied, reactions);
            }
            return rc;
        }

        /// <summary>
        /// The result case of a service case from the engine's results.
        /// </summary>
        private ResultCase MapResults(EngineModel build, StaticAnalysis analysis, ServiceCase sc, FELoadCase lc, FECaseResult fe)
        {
            var rc = new ResultCase(sc, sc.Name, ResultCaseType.Static);
            FillResults(build, analysis, rc, fe, true);
            // A case counts as loaded when it has entered loads, self weight or generated loads.
            rc.HasLoads = sc.LoadCount > 0 || lc.Gravity != null || sc.GeneratedMemberLoads.Any() || sc.GeneratedPlateLoads.Any();
            if (lc.Gravity != null)
                rc.SetSelfWeight(new[] { SelfWeightOf(build, lc.Gravity) });
            return rc;
        }

        /// <summary>
        /// Fills a result case from the engine's results: nodes (the reactions with the forces of
        /// infinitely stiff springs), members, cables, plates, the area sides of meshed areas when
        /// <paramref name="areaSides"/>, springs and the statics check.
        /// </summary>
        private void FillResults(EngineModel build, StaticAnalysis analysis, ResultCase rc, FECaseResult fe, bool areaSides)
        {
            // Nodes: displacements and reactions (with the forces of infinitely stiff springs).
            var stiffSpringReactions = new Dictionary<FENode, double[]>();
            // Infinitely stiff springs act like supports, so their forces, reversed along their
            // unit direction, are added to the reactions at their node. Rotational springs go into
            // moments 3–5.
            foreach (var pair in build.Springs.Where(p => p.Key.InfinitelyStiff))
            {
                var s = fe.Springs[pair.Value.Index];
                var d = new Vector3D(pair.Key.Direction);
                d.Normalize();
                if (!stiffSpringReactions.TryGetValue(pair.Value.Node, out var r))
                    stiffSpringReactions[pair.Value.Node] = r = new double[6];
                int o = pair.Value.IsRotational ? 3 : 0;
                r[o] -= s.Force * d.X;
                r[o + 1] -= s.Force * d.Y;
                r[o + 2] -= s.Force * d.Z;
            }
            // Only project nodes get a node result; split nodes inside members do not.
            foreach (var pair in build.Nodes)
            {
                var nr = fe.Nodes[pair.Value.Index];
                var disp = DegreesOfFreedom.DOFs.Select(nr.Displacement).ToArray();
                var reac = DegreesOfFreedom.DOFs.Select(nr.Reaction).ToArray();
                if (stiffSpringReactions.TryGetValue(pair.Value, out var extra))
                    for (int i = 0; i < 6; i++)
                        reac[i] += extra[i];
                rc.Add(new NodeResult(pair.Key, disp, reac));
            }

            // Members: the pieces' results stitched together at stations along the whole member.
            foreach (var pair in build.Members)
                rc.Add(MemberResultOf(build, analysis, pair.Key, pair.Value, fe, rc.FullName));

            // Cables.
            foreach (var pair in build.Cables)
                rc.Add(CableResultOf(pair.Key, pair.Value, fe));

            // Plates.
            var bearing = BearingPressures(build, fe);
            foreach (var pair in build.Plates)
                rc.Add(PlateResultOf(pair.Key, pair.Value, fe, bearing));

            // Area sides of meshed areas.
            if (areaSides)
                foreach (var side in mModel.AreaSides)
                    foreach (var area in side.Areas)
                        rc.Add(AreaSideResultOf(build, side, area, mModel.AreaSides.Where(s => s.IsOn(area)).ToList(), fe));

            // Springs.
            foreach (var pair in build.Springs)
            {
                var s = fe.Springs[pair.Value.Index];
                var nr = fe.Nodes[pair.Value.Node.Index];
                rc.Add(new SpringResult(pair.Key, pair.Key.Node, pair.Value.IsRotational, s.Force, s.Displacement,
                    DegreesOfFreedom.DOFs.Select(nr.Displacement).ToArray()));
            }

            // The statics check is the engine's own. Combine later sums these checks with factors.
            rc.StaticsCheck = fe.Statics;
        }

        /// <summary>
        /// The self weight of the analyzed model for a gravity vector, at the centre of the weight.
        /// </summary>
        private (IPoint3D Weight, IPoint3D Location, double Factor) SelfWeightOf(EngineModel build, IVector3D gravity)
        {
            // The location is the weight-weighted average of element centres. Elements with zero
            // or negative weight are left out.
            double total = 0, cx = 0, cy = 0, cz = 0;
            void Add(double weight, IPoint3D at)
            {
                if (weight <= 0)
                    return;
                total += weight;
                cx += weight * at.X;
                cy += weight * at.Y;
                cz += weight * at.Z;
            }
            foreach (var m in build.Members.Keys)
                Add(m.Weight, m.MidPoint());
            foreach (var c in build.Cables.Keys)
                Add(c.Weight, new Point3D((c.Node1.X + c.Node2.X) / 2, (c.Node1.Y + c.Node2.Y) / 2, (c.Node1.Z + c.Node2.Z) / 2));
            foreach (var p in build.Plates.Keys)
                Add(p.Weight, p.Centroid);
            // With no weight, the location is a default point and the total is 0.
            var location = total > 0 ? new Point3D(cx / total, cy / total, cz / total) : new Point3D();
            // The weight vector is gravity × total weight, and the factor is always 1.
            return (new Point3D(gravity.X * total, gravity.Y * total, gravity.Z * total), location, 1.0);
        }

        /// <summary>
        /// A member's result at stations along its whole length (the performance setting's count,
        /// plus the split points), taken from the piece that holds each station.
        /// </summary>
        private static MemberResult MemberResultOf(EngineModel build, StaticAnalysis analysis, Member member, List<MemberPiece> pieces, FECaseResult fe, string when)
        {
            // Stations are evenly spaced over the whole member, using the largest station count of
            // any piece, plus the split points. Example: length 10, count 5 and a split at 4 give
            // 0, 2.5, 4, 5, 7.5 and 10.
            double length = member.Length;
            var pieceResults = pieces.Select(p => fe.Members[p.Element.Index]).ToList();
            int count = pieceResults.Max(r => r.Offsets.Count);
            var offsets = Enumerable.Range(0, count).Select(i => length * i / (count - 1))
                .Concat(pieces.Skip(1).Select(p => p.Start))
                .OrderBy(x => x).ToList();
            // Walking backwards removes stations closer than 1e-9 of the length to the one before,
            // such as a split point that matches an even station.
            for (int i = offsets.Count - 1; i > 0; i--)
                if (offsets[i] - offsets[i - 1] <= 1e-9 * Math.Max(1, length))
                    offsets.RemoveAt(i);

            var forces = Enumerable.Range(0, 6).Select(_ => new double[offsets.Count]).ToArray();
            var displacements = Enumerable.Range(0, 6).Select(_ => new double[offsets.Count]).ToArray();
            for (int i = 0; i < offsets.Count; i++)
            {
                double x = offsets[i];
                // A station at a split point is read from the end of the earlier piece. Anything
                // past the last piece uses the last piece.
                int k = pieces.FindIndex(p => x <= p.End + 1e-9 * Math.Max(1, length));
                if (k < 0)
                    k = pieces.Count - 1;
                var piece = pieces[k];
                var r = pieceResults[k];
                double local = Math.Max(0, Math.Min(piece.Element.Length, x - piece.Start));
                var f = r.ForcesAt(local);
                var d = r.DisplacementsAt(local);
                var t = piece.Element.LocalAxes();
                for (int j = 0; j < 6; j++)
                    forces[j][i] = f[j];
                // The local displacements come first. The global ones use the transposed axes:
                // each global component g is the sum over k of d[k]·t[k, g].
                displacements[(int)MemberDisplacement.Dx][i] = d[0];
                displacements[(int)MemberDisplacement.Dy][i] = d[1];
                displacements[(int)MemberDisplacement.Dz][i] = d[2];
                for (int g = 0; g < 3; g++)
                    displacements[(int)MemberDisplacement.GlobalDX + g][i] = d[0] * t[0, g] + d[1] * t[1, g] + d[2] * t[2, g];
            }
            // A member with no stored section values gets zeros.
            var s = build.Sections.TryGetValue(member, out var values) ? values : new SectionValues();
            // Rigid links pass area 0.
            var core = LineResult.Create(length, offsets, forces, displacements, member.IsARigidLink ? 0 : s.A,
                s.SyPlusZ, s.SyMinusZ, s.SzPlusY, s.SzMinusY, when);
            return new MemberResult(member, new Line3D(member.Node1, member.Node2), core);
        }

        /// <summary>
        /// A cable's tension, stress and displacements (straight between its nodes).
        /// </summary>
        private static CableResult CableResultOf(Cable cable, FEMember element, FECaseResult fe)
        {
            var r = fe.Members[element.Index];
            // A cable's tension is the axial force at its start and is the same at every station.
            double force = r.ForcesAt(0)[0];
            var n1 = fe.Nodes[element.Node1.Index];
            var n2 = fe.Nodes[element.Node2.Index];
            // Cables report 11 evenly spaced stations; displacements are interpolated linearly
            // between the end nodes.
            const int stations = 11;
            var ratios = Enumerable.Range(0, stations).Select(i => i / (double)(stations - 1)).ToArray();
            var values = new double[5][];
            values[(int)CableResults.Force] = ratios.Select(_ => force).ToArray();
            // Stress is 0 when the cable area is not positive.
            values[(int)CableResults.Stress] = ratios.Select(_ => cable.Area > 0 ? force / cable.Area : 0).ToArray();
            for (int g = 0; g < 3; g++)
            {
                var dof = (GlobalDOF)g;
                values[(int)CableResults.GlobalDX + g] = ratios.Select(t => n1.Displacement(dof) + t * (n2.Displacement(dof) - n1.Displacement(dof))).ToArray();
            }
            return new CableResult(cable, ratios, values, CableAxes(cable));
        }

        /// <summary>
        /// A cable's local axes {x, y, z} as rows: x along the chord, y the cable's local y, z = x × y.
        /// </summary>
        private static double[][] CableAxes(Cable cable)
        {
            // x runs along the chord. z = x × y is normalized, but y is not made square to x.
            var x = new Vector3D(cable.Node2, cable.Node1, true);
            var y = new Vector3D(cable.LocalY);
            y.Normalize();
            var z = x.Cross(y);
            z.Normalize();
            return new[] { new[] { x.X, x.Y, x.Z }, new[] { y.X, y.Y, y.Z }, new[] { z.X, z.Y, z.Z } };
        }

        /// <summary>
        /// The bearing pressure at each engine node carrying a soil spring: the spring's
        /// compression divided by the node's share of the meshed plates' area.
        /// </summary>
        private Dictionary<FENode, double> BearingPressures(EngineModel build, FECaseResult fe)
        {
            // Only soil springs (mesh springs that were built) give bearing pressures. With none,
            // the map is empty.
            var result = new Dictionary<FENode, double>();
            var soil = MeshSprings.Where(build.Springs.ContainsKey).ToList();
            if (soil.Count == 0)
                return result;
            var tributary = new Dictionary<FENode, double>();
            foreach (var pair in build.Plates)
            {
                // Each plate's area is split equally among its corners, summed over every built
                // plate. Example: a node shared by four unit quads gets 1, so a spring force of 5
                // gives pressure 5.
                double share = PlateArea(pair.Value) / pair.Value.Nodes.Count;
                foreach (var n in pair.Value.Nodes)
                    tributary[n] = (tributary.TryGetValue(n, out var a) ? a : 0) + share;
            }
            foreach (var spring in soil)
            {
                var fs = build.Springs[spring];
                // Nodes with no plate area get no pressure. Several springs on one node add up.
                if (tributary.TryGetValue(fs.Node, out var area) && area > 0)
                    result[fs.Node] = (result.TryGetValue(fs.Node, out var p) ? p : 0) + fe.Springs[fs.Index].Force / area;
            }
            return result;
        }

        /// <summary>
        /// The forces along an area side of a meshed area: at each mesh node on the side, the
        /// forces the area's plates take from that node, per unit length of the side (the node's
        /// share of the side: half of each neighbouring interval); a node where sides of the area
        /// meet (a corner) gives each of them an equal part of its forces. Axial is along the in-plane
        /// outward normal (tension positive), in-plane shear along the side (V1 to V2), flexural
        /// shear along the area's normal and the flexural moment about the side. Null when the
        /// area has no meshed plates or no mesh node lies on the side.
        /// </summary>
        private static AreaSideResult AreaSideResultOf(EngineModel build, AreaSide side, Area area, IReadOnlyList<AreaSide> areaSides, FECaseResult fe)
        {
            // Sides with a missing vertex, or not longer than the tolerance, give no result.
            if (side.V1 == null || side.V2 == null || side.Length <= build.Tolerance)
                return null;
            // Only this area's meshed plates count.
            var plates = build.Plates.Where(p => p.Key is MeshedPlate mp && mp.AreaID == area.ID).Select(p => p.Value).ToList();
            if (plates.Count == 0)
                return null;
            // t runs along the side and n is the area's normal. o = n × t lies in the plane across
            // the side; its sign is fixed below.
            var t = new Vector3D(side.V2, side.V1, true);
            t.Normalize();
            var n = new Vector3D(area.NormalDirection);
            n.Normalize();
            var o = n.Cross(t);
            o.Normalize();

            // The nodes on the side, with the forces they give the plates and the plates' centre.
            var onSide = new Dictionary<FENode, (double[] Force, double Cx, double Cy, double Cz)>();
            // Side nodes add up the nodal forces from each plate that holds them, and also the sum
            // of those plates' centres.
            foreach (var plate in plates)
            {
                var r = fe.Plates[plate.Index];
                double cx = plate.Nodes.Average(v => v.X), cy = plate.Nodes.Average(v => v.Y), cz = plate.Nodes.Average(v => v.Z);
                for (int i = 0; i < plate.Nodes.Count; i++)
                {
                    var node = plate.Nodes[i];
                    if (!OnSegment(side.V1, side.V2, node, build.Tolerance))
                        continue;
                    var f = r.NodalForces(i);
                    if (onSide.TryGetValue(node, out var sum))
                    {
                        for (int k = 0; k < 6; k++)
                            sum.Force[k] += f[k];
                        onSide[node] = (sum.Force, sum.Cx + cx, sum.Cy + cy, sum.Cz + cz);
                    }
                    else
                        onSide[node] = (f, cx, cy, cz);
                }
            }
            // A side needs at least two nodes to give a result.
            if (onSide.Count < 2)
                return null;

            // The outward normal points away from the plates along the side.
            double dot = 0;
            // Each node's average plate centre is taken relative to the node and projected on o. A
            // positive total means o points into the plates, so o is flipped to point outward.
            foreach (var p in onSide)
            {
                int count = plates.Count(pl => pl.Nodes.Contains(p.Key));
                dot += (p.Value.Cx / count - p.Key.X) * o.X + (p.Value.Cy / count - p.Key.Y) * o.Y + (p.Value.Cz / count - p.Key.Z) * o.Z;
            }
            if (dot > 0)
                o = new Vector3D(-o.X, -o.Y, -o.Z);

            // At is the distance along the side from V1.
            double At(FENode p) => (p.X - side.V1.X) * t.X + (p.Y - side.V1.Y) * t.Y + (p.Z - side.V1.Z) * t.Z;
            var nodes = onSide.Keys.OrderBy(At).ToList();
            var points = new List<ISideResultLocation>();
            for (int i = 0; i < nodes.Count; i++)
            {
                // Each node takes half of each neighbouring interval; end nodes stop at their own
                // position, not at the side's ends. Example: nodes at 0, 2 and 4 give shares 1, 2
                // and 1.
                double from = i == 0 ? At(nodes[i]) : (At(nodes[i - 1]) + At(nodes[i])) / 2;
                double to = i == nodes.Count - 1 ? At(nodes[i]) : (At(nodes[i]) + At(nodes[i + 1])) / 2;
                double share = to - from;
                // Nodes at the same position give zero share and are skipped.
                if (share <= 0)
                    continue;
                var node = nodes[i];
                // At a node where two of the area's sides meet, parts is 2 and each side takes
                // half the forces. The lowest value is 1.
                double parts = Math.Max(1, areaSides.Count(s => s.V1 != null && s.V2 != null && OnSegment(s.V1, s.V2, node, build.Tolerance)));
                var f = onSide[node].Force.Select(v => v / parts).ToArray();
                // Along projects the force (offset 0) or moment (offset 3) on a direction and
                // divides by the share, giving a value per length.
                double Along(IVector3D d, int o0) => (f[o0] * d.X + f[o0 + 1] * d.Y + f[o0 + 2] * d.Z) / share;
                var moved = fe.Nodes[node.Index];
                // The values go in as axial along o, in-plane shear along t, flexural shear along
                // n and moment about t, followed by the node's global displacement.
                points.Add(new SideResultLocation(nodes[i].X, nodes[i].Y, nodes[i].Z, Along(o, 0), Along(t, 0), Along(n, 0), Along(t, 3),
                    new Vector3D(moved.Displacement(GlobalDOF.DX), moved.Displacement(GlobalDOF.DY), moved.Displacement(GlobalDOF.DZ))));
            }
            return points.Count < 2 ? null : new AreaSideResult(side, area, points);
        }

        /// <summary>
        /// A plate's forces at its corners and centre, with the corners' global displacements.
        /// </summary>
        private static PlateResult PlateResultOf(Plate plate, FEPlate element, FECaseResult fe, Dictionary<FENode, double> bearing)
        {
            // Corner forces are in the plate's local axes, given as the three axis rows.
            var r = fe.Plates[element.Index];
            var t = element.LocalAxes();
            // Row(i) gives local axis i as a global vector.
            double[] Row(int i) => new[] { t[i, 0], t[i, 1], t[i, 2] };
            var corners = new List<PlateResultLocation>();
            double cx = 0, cy = 0, cz = 0, cb = 0;
            for (int i = 0; i < element.Nodes.Count; i++)
            {
                var f = r.NodeForces[i];
                var n = fe.Nodes[element.Nodes[i].Index];
                double dx = n.Displacement(GlobalDOF.DX), dy = n.Displacement(GlobalDOF.DY), dz = n.Displacement(GlobalDOF.DZ);
                // Corners with no bearing pressure get 0.
                double b = bearing.TryGetValue(element.Nodes[i], out var p) ? p : 0;
                cx += dx;
                cy += dy;
                cz += dz;
                cb += b;
                corners.Add(new PlateResultLocation(f[FEPlateResult.Nx], f[FEPlateResult.Ny], f[FEPlateResult.Nxy], f[FEPlateResult.Mx], f[FEPlateResult.My],
                    f[FEPlateResult.Mxy], f[FEPlateResult.Qx], f[FEPlateResult.Qy], element.Thickness, Row(0), Row(1), Row(2), dx, dy, dz, b));
            }
            // The centre's displacement and bearing are the averages of the corners' values; its
            // forces come from the engine.
            int count = element.Nodes.Count;
            var c = r.CentreForces;
            var centre = new PlateResultLocation(c[FEPlateResult.Nx], c[FEPlateResult.Ny], c[FEPlateResult.Nxy], c[FEPlateResult.Mx], c[FEPlateResult.My],
                c[FEPlateResult.Mxy], c[FEPlateResult.Qx], c[FEPlateResult.Qy], element.Thickness, Row(0), Row(1), Row(2), cx / count, cy / count, cz / count, cb / count);
            // The plate keeps its project corners for drawing, in the same order as the engine
            // element's nodes.
            return new PlateResult(plate, plate.Nodes.Cast<IPoint3D>().ToList(), corners, centre);
        }

        #endregion
    }
}
