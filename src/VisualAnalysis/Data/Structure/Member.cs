using System;
using System.IO;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Materials;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// A frame member between two nodes: its section and material, the rotation Beta of its
    /// section about its axis, end releases and semi-rigid ends, end zones, offsets of its
    /// centerline, stiffness factors, taper and one-way action.
    /// Local axes: x runs from Node1 to Node2; before Beta, y is the part of the vertical axis
    /// square to x (for a member along the vertical axis, y is global X, or global Y when X is
    /// vertical); z = x × y; Beta then turns y and z about x.
    /// </summary>
    public class Member : StructureObject, IVector3D, System.ICloneable
    {
        /// <summary>
        /// The usual end connections; Other is any other set of releases.
        /// </summary>
        public enum ConnectionType
        {
            RigidConnect,
            SimpleConnect,
            Simple_Rigid,
            Rigid_Simple,
            Other
        }

        private const int mVersion = 1;

        private double[] mStiffnessFactors = { 1, 1, 1, 1 };

        public Member()
            : this(string.Empty, null, null, null)
        {
        }

        public Member(string name, Node node1, Node node2, MemberSection section)
            : base(name)
        {
            Node1 = node1;
            Node2 = node2;
            Section = section;
            Material = Steel.Default;
            Action = OneWayAction.Normal;
            ConnectCrossings = true;
            FramingType = Framing.Beam;
            SemiRigidEnds = SemiRigidSet.None;
            Taper = Taper.Default;
            VerticalAxis = Cartesian.Y;
        }

        public Member(Member other)
            : base(other)
        {
            Copy(other);
        }

        /// <summary>
        /// Takes every property of the other member (not its name or selection).
        /// </summary>
        public void Copy(Member other)
        {
            Node1 = other.Node1;
            Node2 = other.Node2;
            Section = other.Section;
            Material = other.Material;
            Beta = other.Beta;
            Action = other.Action;
            ConnectCrossings = other.ConnectCrossings;
            FramingType = other.FramingType;
            Releases = other.Releases;
            SemiRigidEnds = other.SemiRigidEnds;
            EndZone1 = other.EndZone1;
            EndZone2 = other.EndZone2;
            EndZoneWidth1 = other.EndZoneWidth1;
            EndZoneWidth2 = other.EndZoneWidth2;
            EndZonePercent1 = other.EndZonePercent1;
            EndZonePercent2 = other.EndZonePercent2;
            OffsetY = other.OffsetY;
            OffsetZ = other.OffsetZ;
            mStiffnessFactors = (double[])other.mStiffnessFactors.Clone();
            IsTapered = other.IsTapered;
            Taper = other.Taper;
            Weightless = other.Weightless;
            VerticalAxis = other.VerticalAxis;
        }

        object System.ICloneable.Clone() => new Member(this);

        /// <summary>
        /// Takes every value of the template (its name too) but its ID and selection.
        /// </summary>
        public void CopyFrom(Member template)
        {
            Name = template.Name;
            Copy(template);
        }

        #region File

        public Member(BinaryReader stream, VAModel model)
            : this()
        {
            int version = ReadFile.CheckVersion(stream, "Member", mVersion);
            Name = stream.ReadString();
            ID = stream.ReadInt32();
            Node1 = model.ReadNode(stream);
            Node2 = model.ReadNode(stream);
            Section = model.ReadSection(stream);
            Material = model.ReadMaterial(stream);
            Beta = stream.ReadDouble();
            Action = (OneWayAction)stream.ReadInt32();
            ConnectCrossings = stream.ReadBoolean();
            FramingType = (Framing)stream.ReadInt32();
            Releases = (EndReleases)stream.ReadInt32();
            SemiRigidEnds = SemiRigidSet.Read(stream);
            EndZone1 = (EndZoneType)stream.ReadInt32();
            EndZone2 = (EndZoneType)stream.ReadInt32();
            EndZoneWidth1 = stream.ReadDouble();
            EndZoneWidth2 = stream.ReadDouble();
            EndZonePercent1 = stream.ReadDouble();
            EndZonePercent2 = stream.ReadDouble();
            OffsetY = stream.ReadDouble();
            OffsetZ = stream.ReadDouble();
            for (int i = 0; i < mStiffnessFactors.Length; i++)
                mStiffnessFactors[i] = stream.ReadDouble();
            IsTapered = stream.ReadBoolean();
            Taper = new Taper(stream);
            Weightless = stream.ReadBoolean();
            VerticalAxis = model.VerticalAxis;
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream, VAModel model)
        {
            stream.Write(mVersion);
            stream.Write(Name ?? string.Empty);
            stream.Write(ID);
            model.WriteNode(stream, Node1);
            model.WriteNode(stream, Node2);
            model.WriteSection(stream, Section);
            model.WriteMaterial(stream, Material);
            stream.Write(Beta);
            stream.Write((int)Action);
            stream.Write(ConnectCrossings);
            stream.Write((int)FramingType);
            stream.Write((int)Releases);
            SemiRigidEnds.Write(stream);
            stream.Write((int)EndZone1);
            stream.Write((int)EndZone2);
            stream.Write(EndZoneWidth1);
            stream.Write(EndZoneWidth2);
            stream.Write(EndZonePercent1);
            stream.Write(EndZonePercent2);
            stream.Write(OffsetY);
            stream.Write(OffsetZ);
            foreach (double f in mStiffnessFactors)
                stream.Write(f);
            stream.Write(IsTapered);
            Taper.Write(stream);
            stream.Write(Weightless);
            stream.Write(mVersion);
        }

        #endregion

        #region Properties

        public Node Node1 { get; set; }

        public Node Node2 { get; set; }

        public MemberSection Section { get; set; }

        public Material Material { get; set; }

        /// <summary>
        /// The rotation of the section about local x, in radians.
        /// </summary>
        public double Beta { get; set; }

        public OneWayAction Action { get; set; }

        /// <summary>
        /// Whether the analysis connects the member to the members it crosses.
        /// </summary>
        public bool ConnectCrossings { get; set; }

        /// <summary>
        /// Rigid links, tapered members and one-way members are never connected at crossings.
        /// </summary>
        public bool CanConnectCrossings => !IsARigidLink && !IsTapered && Action == OneWayAction.Normal;

        public Framing FramingType { get; set; }

        /// <summary>
        /// The project's vertical axis, which orients the local axes; the model keeps it current.
        /// </summary>
        public Cartesian VerticalAxis { get; set; }

        public bool IsARigidLink => Section != null && Section.IsRigidLink;

        /// <summary>
        /// The kind of member: a rigid link or an ordinary beam element.
        /// </summary>
        public MemberType Type => IsARigidLink ? MemberType.RIGID_LINK : MemberType.BEAM;

        /// <summary>
        /// True when the member's weight is left out of self-weight.
        /// </summary>
        public bool Weightless { get; set; }

        #endregion

        #region Releases

        public EndReleases Releases { get; set; }

        private bool Released(EndReleases flag) => (Releases & flag) == flag;

        private void SetRelease(EndReleases flag, bool value) => Releases = value ? Releases | flag : Releases & ~flag;

        /// <summary>
        /// True when the force of dof is released at the end (0 = start, 1 = end): DX..RZ are the
        /// Fx/Fy/Fz/Mx/My/Mz flags of that end, in the member's local axes.
        /// </summary>
        public bool IsReleased(int end, GlobalDOF dof) => Released((EndReleases)(1 << ((int)dof + (end == 0 ? 0 : 6))));

        public bool ReleaseFx1 { get => Released(EndReleases.Fx1); set => SetRelease(EndReleases.Fx1, value); }

        public bool ReleaseFy1 { get => Released(EndReleases.Fy1); set => SetRelease(EndReleases.Fy1, value); }

        public bool ReleaseFz1 { get => Released(EndReleases.Fz1); set => SetRelease(EndReleases.Fz1, value); }

        public bool ReleaseMx1 { get => Released(EndReleases.Mx1); set => SetRelease(EndReleases.Mx1, value); }

        public bool ReleaseMy1 { get => Released(EndReleases.My1); set => SetRelease(EndReleases.My1, value); }

        public bool ReleaseMz1 { get => Released(EndReleases.Mz1); set => SetRelease(EndReleases.Mz1, value); }

        public bool ReleaseFx2 { get => Released(EndReleases.Fx2); set => SetRelease(EndReleases.Fx2, value); }

        public bool ReleaseFy2 { get => Released(EndReleases.Fy2); set => SetRelease(EndReleases.Fy2, value); }

        public bool ReleaseFz2 { get => Released(EndReleases.Fz2); set => SetRelease(EndReleases.Fz2, value); }

        public bool ReleaseMx2 { get => Released(EndReleases.Mx2); set => SetRelease(EndReleases.Mx2, value); }

        public bool ReleaseMy2 { get => Released(EndReleases.My2); set => SetRelease(EndReleases.My2, value); }

        public bool ReleaseMz2 { get => Released(EndReleases.Mz2); set => SetRelease(EndReleases.Mz2, value); }

        /// <summary>
        /// The usual connection the releases make; setting it sets the releases (Other leaves them).
        /// </summary>
        public ConnectionType Connection
        {
            get
            {
                switch (Releases)
                {
                    case EndReleases.None: return ConnectionType.RigidConnect;
                    case EndReleases.SimpleConnect: return ConnectionType.SimpleConnect;
                    case EndReleases.Simple_Rigid: return ConnectionType.Simple_Rigid;
                    case EndReleases.Rigid_Simple: return ConnectionType.Rigid_Simple;
                    default: return ConnectionType.Other;
                }
            }
            set
            {
                switch (value)
                {
                    case ConnectionType.RigidConnect: Releases = EndReleases.None; break;
                    case ConnectionType.SimpleConnect: Releases = EndReleases.SimpleConnect; break;
                    case ConnectionType.Simple_Rigid: Releases = EndReleases.Simple_Rigid; break;
                    case ConnectionType.Rigid_Simple: Releases = EndReleases.Rigid_Simple; break;
                }
            }
        }

        /// <summary>
        /// The released forces, such as "My1 Mz1 My2 Mz2", or "None".
        /// </summary>
        public string ReleasesText()
        {
            if (Releases == EndReleases.None)
                return "None";
            var parts = new System.Collections.Generic.List<string>();
            foreach (EndReleases flag in new[] { EndReleases.Fx1, EndReleases.Fy1, EndReleases.Fz1, EndReleases.Mx1, EndReleases.My1, EndReleases.Mz1,
                                                 EndReleases.Fx2, EndReleases.Fy2, EndReleases.Fz2, EndReleases.Mx2, EndReleases.My2, EndReleases.Mz2 })
            {
                if (Released(flag))
                    parts.Add(flag.ToString());
            }
            return string.Join(" ", parts);
        }

        /// <summary>
        /// The semi-rigid connections at the ends (0 = start, 1 = end).
        /// </summary>
        public SemiRigidSet SemiRigidEnds { get; set; }

        #endregion

        #region End zones and offsets

        public EndZoneType EndZone1 { get; set; }

        public EndZoneType EndZone2 { get; set; }

        /// <summary>
        /// The length of the end zone at the start.
        /// </summary>
        public double EndZoneWidth1 { get; set; }

        public double EndZoneWidth2 { get; set; }

        /// <summary>
        /// The rigid fraction of a flexible end zone at the start (0 to 1).
        /// </summary>
        public double EndZonePercent1 { get; set; }

        public double EndZonePercent2 { get; set; }

        /// <summary>
        /// The rigid length at the start: all of a rigid zone, the rigid fraction of a flexible one.
        /// </summary>
        public double RigidLength1 => EndZone1 == EndZoneType.Rigid ? EndZoneWidth1 : EndZone1 == EndZoneType.Flexible ? EndZoneWidth1 * EndZonePercent1 : 0;

        public double RigidLength2 => EndZone2 == EndZoneType.Rigid ? EndZoneWidth2 : EndZone2 == EndZoneType.Flexible ? EndZoneWidth2 * EndZonePercent2 : 0;

        /// <summary>
        /// The offset of the centerline from the nodes along local y.
        /// </summary>
        public double OffsetY { get; set; }

        /// <summary>
        /// The offset of the centerline from the nodes along local z.
        /// </summary>
        public double OffsetZ { get; set; }

        #endregion

        #region Stiffness and taper

        /// <summary>
        /// The factor (1 = full) on one of the member's stiffnesses.
        /// </summary>
        public double StiffnessFactor(MemberStiffness stiffness) => mStiffnessFactors[(int)stiffness];

        public void SetStiffnessFactor(MemberStiffness stiffness, double factor)
        {
            mStiffnessFactors[(int)stiffness] = factor;
        }

        public bool IsTapered { get; set; }

        /// <summary>
        /// The taper settings, kept while IsTapered is off.
        /// </summary>
        public Taper Taper { get; set; }

        /// <summary>
        /// The taper as the member sees it (lengths from its length, starting depth from its section).
        /// </summary>
        public IReadOnlyTaper TaperData => IsTapered ? Taper.On(Length, Section?.Depth ?? 0) : null;

        public void SetTaperType(Taper.TaperType type) => Taper = Taper.WithType(type);

        public Action<double> SetTaperDepth => d => Taper = Taper.WithTaperDepth(d);

        public Action<double> SetTaperStartFraction => f => Taper = Taper.WithStartFraction(f);

        public Action<double> SetTaperEndFraction => f => Taper = Taper.WithEndFraction(f);

        public Action<bool> SetTaperSwap => s => Taper = Taper.WithSwapEnds(s);

        #endregion

        #region Geometry

        public IPoint3D StartPoint => Node1;

        public IPoint3D EndPoint => Node2;

        public double Length => Node1 == null || Node2 == null ? 0 : Node1.DistanceTo(Node2);

        /// <summary>
        /// The member as a vector: from Node1 to Node2 (its direction and length), as the views
        /// draw and orient it.
        /// </summary>
        public double X => Node2.X - Node1.X;

        public double Y => Node2.Y - Node1.Y;

        public double Z => Node2.Z - Node1.Z;

        public Point3D MidPoint() => PointAtRatio(0.5);

        /// <summary>
        /// The point on the node-to-node line at the fraction of the length from Node1.
        /// </summary>
        public Point3D PointAtRatio(double ratio)
            => new Point3D(Node1.X + ratio * (Node2.X - Node1.X), Node1.Y + ratio * (Node2.Y - Node1.Y), Node1.Z + ratio * (Node2.Z - Node1.Z));

        /// <summary>
        /// The point on the offset centerline at the fraction of the length from Node1.
        /// </summary>
        /// <summary>
        /// How far the drawn and analysed centerline lies from the line between the nodes, along
        /// local y (<paramref name="deltaH"/>) and local z (<paramref name="deltaV"/>), as the
        /// analysis places it: with the beam top at the nodes a beam drops by half its depth; the
        /// member's own offsets count unless they are ignored. The local axes already follow the
        /// project's vertical direction.
        /// </summary>
        public void GetCenterlineOffsets(bool beamTopAtNodes, bool ignoreOffsets, Cartesian verticalDirection, out double deltaH, out double deltaV)
        {
            double own = ignoreOffsets ? 0 : OffsetY;
            deltaH = beamTopAtNodes && FramingType == Framing.Beam ? -(Section?.Depth ?? 0) / 2 + own : own;
            deltaV = ignoreOffsets ? 0 : OffsetZ;
        }

        /// <summary>
        /// The centerline's end at node 0 (start) or 1 (end), moved by <see cref="GetCenterlineOffsets"/>.
        /// </summary>
        public Point3D OffsetCenterLineLocation(int zeroBasedNode, bool beamTopAtNodes, bool ignoreOffsets, Cartesian verticalDirection)
        {
            GetCenterlineOffsets(beamTopAtNodes, ignoreOffsets, verticalDirection, out double dy, out double dz);
            Node node = zeroBasedNode == 0 ? Node1 : Node2;
            IVector3D y = LocalY, z = LocalZ;
            return new Point3D(node.X + dy * y.X + dz * z.X, node.Y + dy * y.Y + dz * z.Y, node.Z + dy * y.Z + dz * z.Z);
        }

        /// <summary>
        /// The centerline from start to end, moved by <see cref="GetCenterlineOffsets"/>.
        /// </summary>
        public Line3D OffsetCenterLine(bool beamTopAtNodes, bool ignoreOffsets, Cartesian verticalDirection)
            => new Line3D(OffsetCenterLineLocation(0, beamTopAtNodes, ignoreOffsets, verticalDirection),
                          OffsetCenterLineLocation(1, beamTopAtNodes, ignoreOffsets, verticalDirection));

        /// <summary>
        /// The point at the ratio along the centerline moved as <see cref="GetCenterlineOffsets"/> places it.
        /// </summary>
        public Point3D OffsetPointAtRatio(double ratio, bool beamTopAtNodes, bool ignoreOffsets, Cartesian verticalDirection)
            => OffsetCenterLine(beamTopAtNodes, ignoreOffsets, verticalDirection).PointAtRatio(ratio);

        public Point3D OffsetPointAtRatio(double ratio)
        {
            Point3D p = PointAtRatio(ratio);
            IVector3D y = LocalY, z = LocalZ;
            return new Point3D(p.X + OffsetY * y.X + OffsetZ * z.X, p.Y + OffsetY * y.Y + OffsetZ * z.Y, p.Z + OffsetY * y.Z + OffsetZ * z.Z);
        }

        /// <summary>
        /// The fraction of the length at which the node's projection on the member lies; with
        /// clamp the result is limited to 0..1.
        /// </summary>
        public double RatioFromStart(IPoint3D point, bool clamp)
        {
            double length = Length;
            if (DoubleUtility.IsZero(length))
                return 0;
            Vector3D x = new Vector3D(point, Node1);
            double r = x.Dot(LocalX) / length;
            return clamp ? Math.Max(0, Math.Min(1, r)) : r;
        }

        /// <summary>
        /// True when the point lies on the member between its nodes (not at them), within the
        /// model's nodal tolerance in DoubleUtility.
        /// </summary>
        public bool IsOnSegment(IPoint3D point)
        {
            double r = RatioFromStart(point, false);
            if (r <= 0 || r >= 1)
                return false;
            Point3D p = PointAtRatio(r);
            double length = Length;
            return p.DistanceTo(point) <= 1e-6 * Math.Max(1, length) && !Node1.IsClose(point, 1e-6) && !Node2.IsClose(point, 1e-6);
        }

        public IVector3D LocalX => new Vector3D(Node2, Node1, true);

        public IVector3D LocalY
        {
            get
            {
                GetLocalAxes(out _, out Vector3D y, out _);
                return y;
            }
        }

        public IVector3D LocalZ
        {
            get
            {
                GetLocalAxes(out _, out _, out Vector3D z);
                return z;
            }
        }

        /// <summary>
        /// The unit local axes (see the class summary).
        /// </summary>
        public void GetLocalAxes(out Vector3D x, out Vector3D y, out Vector3D z)
        {
            x = new Vector3D(Node2, Node1, true);
            Vector3D up = new Vector3D(Vector3D.GlobalVector(VerticalAxis));
            double d = x.Dot(up);
            Vector3D y0 = new Vector3D(up.X - d * x.X, up.Y - d * x.Y, up.Z - d * x.Z);
            if (y0.Length < 1e-9)
                y0 = VerticalAxis == Cartesian.X ? Vector3D.GlobalY : Vector3D.GlobalX;
            y0.Normalize();
            Vector3D z0 = x.Cross(y0);
            double c = Math.Cos(Beta), s = Math.Sin(Beta);
            y = new Vector3D(c * y0.X + s * z0.X, c * y0.Y + s * z0.Y, c * y0.Z + s * z0.Z);
            z = new Vector3D(-s * y0.X + c * z0.X, -s * y0.Y + c * z0.Y, -s * y0.Z + c * z0.Z);
        }

        /// <summary>
        /// The weight: section area × length × the material's unit weight (zero for weightless
        /// members and rigid links).
        /// </summary>
        public double Weight => Weightless || IsARigidLink || Section == null || Material == null ? 0 : Section.Area * Length * Material.Gamma;

        /// <summary>
        /// Swaps the ends: the nodes, releases, end zones, semi-rigid ends and taper direction.
        /// </summary>
        public void ReverseLocalAxes()
        {
            (Node1, Node2) = (Node2, Node1);
            int r = (int)Releases;
            Releases = (EndReleases)(((r & 0x3F) << 6) | ((r >> 6) & 0x3F));
            (EndZone1, EndZone2) = (EndZone2, EndZone1);
            (EndZoneWidth1, EndZoneWidth2) = (EndZoneWidth2, EndZoneWidth1);
            (EndZonePercent1, EndZonePercent2) = (EndZonePercent2, EndZonePercent1);
            SemiRigidEnds = SemiRigidEnds.Reversed();
            Taper = Taper.WithSwapEnds(!Taper.SwapEnds);
        }

        #endregion
    }
}
