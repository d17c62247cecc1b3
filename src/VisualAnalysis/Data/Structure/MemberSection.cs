using System;
using System.IO;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Data.Shapes.Parametric;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// A member's cross section: a database shape, a parametric shape, a custom section ("blob")
    /// known by its name and area, or a rigid link (no section). Sections are shared by the
    /// members that use them and kept in the model's section list.
    /// </summary>
    public class MemberSection : ISection
    {
        private const int mVersion = 2;

        /// <summary>
        /// The name shown for a rigid link.
        /// </summary>
        public const string RigidLinkName = "Rigid Link";

        private DB_Base mDatabaseShape;
        private BaseParametricShape mParametricShape;
        private string mBlobName;
        private double mBlobArea;
        private double mBlobDepth;

        public MemberSection(DB_Base shape)
        {
            Source = ShapeSource.DatabaseShape;
            mDatabaseShape = shape;
        }

        public MemberSection(BaseParametricShape shape)
        {
            Source = ShapeSource.StandardParametric;
            mParametricShape = shape;
        }

        /// <summary>
        /// A custom section known by its name, area and depth.
        /// </summary>
        public MemberSection(string blobName, double area, double depth)
        {
            Source = ShapeSource.CustomBlob;
            mBlobName = blobName;
            mBlobArea = area;
            mBlobDepth = depth;
        }

        /// <summary>
        /// A section from any shape: a database or parametric shape, a member section (copied),
        /// or any other section as a custom one (with its depth when it is a project blob).
        /// </summary>
        public MemberSection(ISection section)
        {
            if (section is MemberSection m)
            {
                CopyFrom(m);
            }
            else if (section is DB_Base db)
            {
                Source = ShapeSource.DatabaseShape;
                mDatabaseShape = db;
            }
            else
            {
                Source = ShapeSource.CustomBlob;
                mBlobName = section.SectionName;
                mBlobArea = section.Area;
                mBlobDepth = (section as ProjectBlob)?.Depth ?? 0;
            }
        }

        public MemberSection(MemberSection other)
        {
            CopyFrom(other);
        }

        /// <summary>
        /// The original section redefined by the user as a custom section: a custom blob with the
        /// blob's name, area and depth, whatever kind the original was.
        /// </summary>
        public MemberSection(MemberSection original, ProjectBlob blob)
        {
            if (original != null)
            {
                CopyFrom(original);
            }
            Source = ShapeSource.CustomBlob;
            mDatabaseShape = null;
            mParametricShape = null;
            mBlobName = blob.Name;
            mBlobArea = blob.Area;
            mBlobDepth = blob.Depth;
        }

        private MemberSection()
        {
            Source = ShapeSource.RigidLink;
        }

        private void CopyFrom(MemberSection other)
        {
            Source = other.Source;
            mDatabaseShape = other.mDatabaseShape?.Clone();
            mParametricShape = other.mParametricShape?.Clone();
            mBlobName = other.mBlobName;
            mBlobArea = other.mBlobArea;
            mBlobDepth = other.mBlobDepth;
        }

        /// <summary>
        /// A section of the kind: the first database wide flange (or a 1 in. round bar), a rigid
        /// link, or for the others an empty custom section to be defined.
        /// </summary>
        public static MemberSection CreateDefault(ShapeSource source)
        {
            switch (source)
            {
                case ShapeSource.DatabaseShape:
                    var shape = ShapeDatabase.CreateDefaultShape(typeof(DB_WideFlange)) ?? ShapeDatabase.CreateDefaultShape(typeof(DB_Circle));
                    return new MemberSection(shape);
                case ShapeSource.RigidLink:
                    return new MemberSection();
                default:
                    return new MemberSection("Custom", 1, 1);
            }
        }

        public ShapeSource Source { get; private set; }

        /// <summary>
        /// The section's outline as the 3-D views draw it.
        /// </summary>
        public SectionDrawingGeometry DrawingGeometry => new SectionDrawingGeometry(this);

        public string SectionName
        {
            get
            {
                switch (Source)
                {
                    case ShapeSource.DatabaseShape: return mDatabaseShape?.SectionName ?? string.Empty;
                    case ShapeSource.StandardParametric: return mParametricShape?.DetailedName ?? mParametricShape?.Name ?? string.Empty;
                    case ShapeSource.CustomBlob: return mBlobName ?? string.Empty;
                    default: return RigidLinkName;
                }
            }
        }

        public string Name => SectionName;

        /// <summary>
        /// The cross-sectional area (zero for a rigid link).
        /// </summary>
        public double Area
        {
            get
            {
                switch (Source)
                {
                    case ShapeSource.DatabaseShape: return mDatabaseShape?.Area ?? 0;
                    case ShapeSource.StandardParametric: return mParametricShape?.Properties?.Area ?? 0;
                    case ShapeSource.CustomBlob: return mBlobArea;
                    default: return 0;
                }
            }
        }

        /// <summary>
        /// The depth of the section (zero for a rigid link).
        /// </summary>
        public double Depth
        {
            get
            {
                switch (Source)
                {
                    case ShapeSource.DatabaseShape: return mDatabaseShape?.Depth ?? 0;
                    case ShapeSource.StandardParametric: return mParametricShape?.Depth ?? 0;
                    case ShapeSource.CustomBlob: return mBlobDepth;
                    default: return 0;
                }
            }
        }

        /// <summary>
        /// The angle of the principal axes from the geometric axes (nonzero for angles).
        /// </summary>
        public double PrincipalAngle => Source == ShapeSource.DatabaseShape ? mDatabaseShape?.PrincipalAngle ?? 0 : 0;

        public bool IsRigidLink => Source == ShapeSource.RigidLink;

        /// <summary>
        /// The wrapped shape itself (not a copy): the database shape, the parametric shape when
        /// it is a section, otherwise this section.
        /// </summary>
        public ISection Shape => (ISection)mDatabaseShape ?? (mParametricShape as ISection) ?? this;

        /// <summary>
        /// The parametric shape itself, when the section is one.
        /// </summary>
        public BaseParametricShape ParametricShape => mParametricShape;

        /// <summary>
        /// A copy of the underlying shape: the database shape, or a copy of this section.
        /// </summary>
        public ISection CloneOfBaseShape() => Source == ShapeSource.DatabaseShape && mDatabaseShape != null ? (ISection)mDatabaseShape.Clone() : new MemberSection(this);

        public DB_Base DatabaseClone() => mDatabaseShape?.Clone();

        public BaseParametricShape ParametricClone() => mParametricShape?.Clone();

        /// <summary>
        /// The section as a project blob to edit: its name, area and depth.
        /// </summary>
        public ProjectBlob BlobClone() => new ProjectBlob(SectionName, Area, Depth);

        /// <summary>
        /// True when both describe the same section.
        /// </summary>
        public bool IsSameSection(MemberSection other)
            => other != null && other.Source == Source && other.SectionName == SectionName && other.Area == Area && other.Depth == Depth;

        public MemberSection(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "MemberSection", mVersion);
            Source = (ShapeSource)stream.ReadInt32();
            switch (Source)
            {
                case ShapeSource.DatabaseShape:
                    mDatabaseShape = DB_Base.Read(stream);
                    break;
                case ShapeSource.StandardParametric:
                {
                    // Version 1 kept the type and main dimensions only; version 2 the whole shape,
                    // so that every dimension (as an optimization chose it) comes back.
                    string typeName = stream.ReadString();
                    Type type = Type.GetType(typeName);
                    if (version >= 2)
                    {
                        mParametricShape = (BaseParametricShape)Activator.CreateInstance(type);
                        mParametricShape.Read(stream);
                        break;
                    }
                    double depth = stream.ReadDouble();
                    double width = stream.ReadDouble();
                    mParametricShape = type == null ? null : Activator.CreateInstance(type) as BaseParametricShape;
                    if (mParametricShape != null)
                    {
                        mParametricShape.Depth = depth;
                        mParametricShape.Width = width;
                    }
                    break;
                }
                case ShapeSource.CustomBlob:
                    mBlobName = stream.ReadString();
                    mBlobArea = stream.ReadDouble();
                    mBlobDepth = stream.ReadDouble();
                    break;
            }
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write((int)Source);
            switch (Source)
            {
                case ShapeSource.DatabaseShape:
                    mDatabaseShape.Write(stream);
                    break;
                case ShapeSource.StandardParametric:
                    stream.Write(mParametricShape.GetType().AssemblyQualifiedName);
                    mParametricShape.Write(stream);
                    break;
                case ShapeSource.CustomBlob:
                    stream.Write(mBlobName ?? string.Empty);
                    stream.Write(mBlobArea);
                    stream.Write(mBlobDepth);
                    break;
            }
            stream.Write(mVersion);
        }

        public override string ToString() => SectionName;
    }
}
