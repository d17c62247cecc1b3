using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// A footing: a flat outline of vertices with a thickness, designed from the reactions of the
    /// supports inside it.
    /// </summary>
    public class Foundation : Panel, System.ICloneable
    {
        private const int mVersion = 1;

        public Foundation(string name, IEnumerable<Vertex> vertices, double thickness)
            : base(name, vertices)
        {
            Thickness = thickness;
        }

        public Foundation(Foundation other)
            : base(other)
        {
            Thickness = other.Thickness;
        }

        public Foundation(BinaryReader stream, VAModel model)
            : base(string.Empty, null)
        {
            int version = ReadFile.CheckVersion(stream, "Foundation", mVersion);
            Name = stream.ReadString();
            ID = stream.ReadInt32();
            mVertices = model.ReadVertexList(stream);
            Thickness = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream, VAModel model)
        {
            stream.Write(mVersion);
            stream.Write(Name ?? string.Empty);
            stream.Write(ID);
            model.WriteVertexList(stream, mVertices);
            stream.Write(Thickness);
            stream.Write(mVersion);
        }

        object System.ICloneable.Clone() => new Foundation(this);

        /// <summary>
        /// Takes the template's name, outline and thickness (not its ID or selection).
        /// </summary>
        public void CopyFrom(Foundation template)
        {
            Name = template.Name;
            SetBoundary(template.Vertices);
            Thickness = template.Thickness;
        }

        public double Thickness { get; set; }

        /// <summary>
        /// A foundation has no holes, so its net area is its gross area.
        /// </summary>
        public double NetArea => GrossArea;

        /// <summary>
        /// The local axes: x from the first vertex toward the second, z the normal, y = z × x.
        /// </summary>
        public void GetLocalAxes(out IVector3D x, out IVector3D y, out IVector3D z)
        {
            Plane3D p = Plane;
            if (p == null)
            {
                x = Vector3D.GlobalX;
                y = Vector3D.GlobalY;
                z = Vector3D.GlobalZ;
                return;
            }
            x = p.LocalX;
            y = p.LocalY;
            z = p.Normal;
        }

        /// <summary>
        /// The outline in local plane coordinates (one loop).
        /// </summary>
        public void GetOutlinePoints(out List<List<Point>> outlines)
        {
            outlines = new List<List<Point>>();
            Plane3D p = Plane;
            if (p == null)
                return;
            outlines.Add(mVertices.Select(v => p.GlobalToLocal(v)).Select(l => new Point(l.X, l.Y)).ToList());
        }
    }
}
