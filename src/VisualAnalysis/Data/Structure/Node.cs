using System.IO;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// A joint of the model: a point where members, plates, springs and cables connect, with its
    /// support, an extra lumped mass and the scissor (pivot) option.
    /// </summary>
    public class Node : StructureObject, IMutablePoint3D, INamedPoint, System.ICloneable
    {
        private const int mVersion = 1;

        public Node()
            : this(0, 0, 0, string.Empty)
        {
        }

        public Node(double x, double y, double z, string name)
            : base(name)
        {
            X = x;
            Y = y;
            Z = z;
            Support = new SupportCondition();
        }

        /// <summary>
        /// A copy with its own support; it starts unselected.
        /// </summary>
        public Node(Node other)
            : base(other)
        {
            X = other.X;
            Y = other.Y;
            Z = other.Z;
            Support = new SupportCondition(other.Support);
            TranslationalMass = other.TranslationalMass;
            IsScissor = other.IsScissor;
        }

        public Node(BinaryReader stream)
            : base(string.Empty)
        {
            int version = ReadFile.CheckVersion(stream, "Node", mVersion);
            Name = stream.ReadString();
            ID = stream.ReadInt32();
            X = stream.ReadDouble();
            Y = stream.ReadDouble();
            Z = stream.ReadDouble();
            Support = new SupportCondition(stream);
            TranslationalMass = stream.ReadDouble();
            IsScissor = stream.ReadBoolean();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            stream.Write(Name ?? string.Empty);
            stream.Write(ID);
            stream.Write(X);
            stream.Write(Y);
            stream.Write(Z);
            Support.Write(stream);
            stream.Write(TranslationalMass);
            stream.Write(IsScissor);
            stream.Write(mVersion);
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        /// <summary>
        /// The node's restraints.
        /// </summary>
        public SupportCondition Support { get; set; }

        /// <summary>
        /// An extra lumped mass at the node for dynamic analysis, beyond the structure's own weight.
        /// </summary>
        public double TranslationalMass { get; set; }

        /// <summary>
        /// True for a scissor joint: all members translate together, but each set of parallel
        /// members rotates on its own.
        /// </summary>
        public bool IsScissor { get; set; }

        /// <summary>
        /// True when the support restrains the degree of freedom.
        /// </summary>
        public bool IsSupportedIn(GlobalDOF dof) => Support.IsFixed(dof);

        /// <summary>
        /// True when the support restrains every degree of freedom in the flags.
        /// </summary>
        public bool IsSupportedIn(SupportDOFs dofs) => Support.IsSupportedIn(dofs);

        /// <summary>
        /// True when the point is within the tolerance distance of the node.
        /// </summary>
        public bool IsClose(IPoint3D point, double tolerance) => this.DistanceSquaredTo(point) <= tolerance * tolerance;

        public double DistanceTo(IPoint3D point) => CoordinateExtensions.DistanceTo(this, point);

        public double DistanceSquaredTo(IPoint3D point) => IPoint3DExtensions.DistanceSquaredTo(this, point);

        public string Print(int decimals, bool utilizeSciNot, bool showParentheses) => CoordinateExtensions.Print(this, decimals, utilizeSciNot, showParentheses);

        /// <summary>
        /// Moves the node by the offset.
        /// </summary>
        public void MoveBy(IPoint3D offset)
        {
            X += offset.X;
            Y += offset.Y;
            Z += offset.Z;
        }

        public void MoveTo(IPoint3D point)
        {
            X = point.X;
            Y = point.Y;
            Z = point.Z;
        }

        public Point3D Location => new Point3D(X, Y, Z);

        /// <summary>
        /// A copy (see the copy constructor).
        /// </summary>
        public Node Clone() => new Node(this);

        IMutablePoint3D IMutablePoint3D.Clone() => new Node(this);

        object System.ICloneable.Clone() => new Node(this);

        /// <summary>
        /// Takes every value of the template but its ID and selection.
        /// </summary>
        public void CopyFrom(Node template)
        {
            Name = template.Name;
            X = template.X;
            Y = template.Y;
            Z = template.Z;
            Support = new SupportCondition(template.Support);
            TranslationalMass = template.TranslationalMass;
            IsScissor = template.IsScissor;
        }

        /// <summary>
        /// True when the other node has the same name, place, support, mass and scissor option.
        /// </summary>
        public bool IsSameAs(Node other)
            => other != null && other.Name == Name && other.X == X && other.Y == Y && other.Z == Z && Equals(other.Support, Support)
               && other.TranslationalMass == TranslationalMass && other.IsScissor == IsScissor;
    }
}
