using System;
using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// A cable between two nodes: a solid round section of the given diameter and material,
    /// hanging as a catenary under its weight when its length exceeds the straight distance
    /// between its nodes. Y is the vertical axis for cables.
    /// </summary>
    public class Cable : StructureObject, System.ICloneable
    {
        private const int mVersion = 1;

        public Cable(string name, Node node1, Node node2, Material material, double diameter, double catenaryLength)
            : base(name)
        {
            Node1 = node1;
            Node2 = node2;
            Material = material;
            SectionDiameter = diameter;
            CatenaryLength = catenaryLength;
        }

        public Cable(Cable other)
            : base(other)
        {
            Node1 = other.Node1;
            Node2 = other.Node2;
            Material = other.Material;
            SectionDiameter = other.SectionDiameter;
            CatenaryLength = other.CatenaryLength;
        }

        public Cable(BinaryReader stream, VAModel model)
            : base(string.Empty)
        {
            int version = ReadFile.CheckVersion(stream, "Cable", mVersion);
            Name = stream.ReadString();
            ID = stream.ReadInt32();
            Node1 = model.ReadNode(stream);
            Node2 = model.ReadNode(stream);
            Material = model.ReadMaterial(stream);
            SectionDiameter = stream.ReadDouble();
            CatenaryLength = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        public void Write(BinaryWriter stream, VAModel model)
        {
            stream.Write(mVersion);
            stream.Write(Name ?? string.Empty);
            stream.Write(ID);
            model.WriteNode(stream, Node1);
            model.WriteNode(stream, Node2);
            model.WriteMaterial(stream, Material);
            stream.Write(SectionDiameter);
            stream.Write(CatenaryLength);
            stream.Write(mVersion);
        }

        object System.ICloneable.Clone() => new Cable(this);

        /// <summary>
        /// Takes every value of the template but its ID and selection.
        /// </summary>
        public void CopyFrom(Cable template)
        {
            Name = template.Name;
            Node1 = template.Node1;
            Node2 = template.Node2;
            Material = template.Material;
            SectionDiameter = template.SectionDiameter;
            CatenaryLength = template.CatenaryLength;
        }

        public Node Node1 { get; set; }

        public Node Node2 { get; set; }

        public Material Material { get; set; }

        public double SectionDiameter { get; set; }

        /// <summary>
        /// The unstressed length of the cable (at least the straight length).
        /// </summary>
        public double CatenaryLength { get; set; }

        public double Area => Math.PI * SectionDiameter * SectionDiameter / 4;

        public double StraightLength => Node1.DistanceTo(Node2);

        public double Weight => Material == null ? 0 : Area * Math.Max(CatenaryLength, StraightLength) * Material.Gamma;

        /// <summary>
        /// The horizontal unit direction from Node1 to Node2 (global X when the cable is vertical).
        /// </summary>
        private Vector3D Horizontal
        {
            get
            {
                var h = new Vector3D(Node2.X - Node1.X, 0, Node2.Z - Node1.Z);
                return h.Normalize() == null ? h : Vector3D.GlobalX;
            }
        }

        /// <summary>
        /// The local y axis: square to the chord, in the vertical plane of the cable, upward.
        /// </summary>
        public IVector3D LocalY
        {
            get
            {
                var x = new Vector3D(Node2, Node1, true);
                var z = x.Cross(Vector3D.GlobalY);
                if (z.Normalize() != null)
                    return Vector3D.GlobalX;
                var y = z.Cross(x);
                y.Normalize();
                return y;
            }
        }

        /// <summary>
        /// The catenary parameter a (horizontal tension over weight per length) for span span,
        /// rise h and length s: √(s² − h²) = 2a sinh(span / 2a). Infinity when the cable is taut.
        /// </summary>
        private static double Parameter(double span, double h, double s)
        {
            double target = Math.Sqrt(Math.Max(s * s - h * h, 0));
            if (span <= 0 || target <= span * (1 + 1e-12))
                return double.PositiveInfinity;
            // f(a) = 2a sinh(span/2a) decreases in a toward span; bisect on log scale.
            double lo = span * 1e-6, hi = span * 1e6;
            for (int i = 0; i < 200; i++)
            {
                double mid = Math.Sqrt(lo * hi);
                double f = 2 * mid * Math.Sinh(Math.Min(span / (2 * mid), 700));
                if (f > target)
                    lo = mid;
                else
                    hi = mid;
            }
            return Math.Sqrt(lo * hi);
        }

        /// <summary>
        /// The point on the hanging cable at the fraction t (0..1) of the horizontal span; phi is
        /// the slope angle there (radians from horizontal) and length the cable length beyond it
        /// (to Node2).
        /// </summary>
        public Point3D CatenaryLocation(double t, out double phi, out double length)
        {
            Vector3D hdir = Horizontal;
            double span = (Node2.X - Node1.X) * hdir.X + (Node2.Z - Node1.Z) * hdir.Z;
            double h = Node2.Y - Node1.Y;
            double s = Math.Max(CatenaryLength, StraightLength);
            double a = Parameter(span, h, s);
            double x = t * span;
            if (double.IsInfinity(a))
            {
                phi = Math.Atan2(h, span);
                length = (1 - t) * StraightLength;
                return new Point3D(Node1.X + t * (Node2.X - Node1.X), Node1.Y + t * h, Node1.Z + t * (Node2.Z - Node1.Z));
            }
            // y(x) = a cosh((x − x0)/a) + c through both ends.
            double x0 = span / 2 - a * Asinh(h / (2 * a * Math.Sinh(span / (2 * a))));
            double c = -a * Math.Cosh(-x0 / a);
            double y = a * Math.Cosh((x - x0) / a) + c;
            phi = Math.Atan(Math.Sinh((x - x0) / a));
            length = a * (Math.Sinh((span - x0) / a) - Math.Sinh((x - x0) / a));
            return new Point3D(Node1.X + x * hdir.X, Node1.Y + y, Node1.Z + x * hdir.Z);
        }

        /// <summary>
        /// The largest vertical distance of the hanging cable below its chord; at is the
        /// horizontal distance from Node1 where it occurs.
        /// </summary>
        public double SagLength(out double at)
        {
            Vector3D hdir = Horizontal;
            double span = (Node2.X - Node1.X) * hdir.X + (Node2.Z - Node1.Z) * hdir.Z;
            double h = Node2.Y - Node1.Y;
            double sag = 0;
            at = span / 2;
            const int steps = 200;
            for (int i = 0; i <= steps; i++)
            {
                double t = (double)i / steps;
                Point3D p = CatenaryLocation(t, out _, out _);
                double d = (Node1.Y + t * h) - p.Y;
                if (d > sag)
                {
                    sag = d;
                    at = t * span;
                }
            }
            return sag;
        }

        private static double Asinh(double v) => Math.Log(v + Math.Sqrt(v * v + 1));
    }
}
