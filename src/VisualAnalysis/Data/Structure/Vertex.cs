/*
 * A named, numbered point whose coordinates change in place, which can be written to and read from
 * a binary stream, cloned, moved and measured. Write and the stream constructor must keep the same
 * field order, framed by the version number at both ends.
 */
using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// A corner of an area, area embed or foundation boundary. Vertices are shared: moving one
    /// reshapes every boundary that uses it.
    /// </summary>
    public class Vertex : StructureObject, IMutablePoint3D, INamedPoint, System.ICloneable
    {
        /// <summary>
        /// Written before and after the fields; the stream constructor checks both through
        /// ReadFile.
        /// </summary>
        private const int mVersion = 1;

        public Vertex(string name, double x, double y, double z)
            : base(name)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vertex(Vertex other)
            : base(other)
        {
            X = other.X;
            Y = other.Y;
            Z = other.Z;
        }

        public Vertex(BinaryReader stream)
            : base(string.Empty)
        {
            int version = ReadFile.CheckVersion(stream, "Vertex", mVersion);
            // Fields are read in Write's order: name, ID, then X, Y and Z.
            Name = stream.ReadString();
            ID = stream.ReadInt32();
            X = stream.ReadDouble();
            Y = stream.ReadDouble();
            Z = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(mVersion);
            // A null name is written as empty, since BinaryWriter.Write(string) throws on null; it
            // reads back as an empty name.
            stream.Write(Name ?? string.Empty);
            stream.Write(ID);
            stream.Write(X);
            stream.Write(Y);
            stream.Write(Z);
            stream.Write(mVersion);
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        /// <summary>
        /// All three Clone forms go through the copy constructor, so they copy exactly the same
        /// things.
        /// </summary>
        public Vertex Clone() => new Vertex(this);

        IMutablePoint3D IMutablePoint3D.Clone() => new Vertex(this);

        object System.ICloneable.Clone() => new Vertex(this);

        /// <summary>
        /// Takes the template's name and place (not its ID or selection).
        /// </summary>
        public void CopyFrom(Vertex template)
        {
            Name = template.Name;
            X = template.X;
            Y = template.Y;
            Z = template.Z;
        }

        public double DistanceTo(IPoint3D point) => CoordinateExtensions.DistanceTo(this, point);

        public double DistanceSquaredTo(IPoint3D point) => IPoint3DExtensions.DistanceSquaredTo(this, point);

        /// <summary>
        /// "V1 (x, y, z)".
        /// </summary>
        public string Print() => Name + " " + IPoint3DExtensions.Print(this);

        public void MoveBy(IPoint3D offset)
        {
            // Adds the offset: (1, 2, 3) moved by (0, 0, 5) ends at (1, 2, 8).
            X += offset.X;
            Y += offset.Y;
            Z += offset.Z;
        }

        /// <summary>
        /// A new Point3D is made on each call, so it does not follow later moves of the vertex.
        /// </summary>
        public Point3D Location => new Point3D(X, Y, Z);
    }
}
