using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// A flat region of the model bounded by a loop of shared <see cref="Vertex"/> objects: the
    /// common part of areas, area embeds and foundations. Enumerating it yields its vertices.
    /// </summary>
    public abstract class Panel : StructureObject, IVertexBoundary, IPolygon3D
    {
        protected List<Vertex> mVertices;

        protected Panel(string name, IEnumerable<Vertex> vertices)
            : base(name)
        {
            mVertices = vertices?.ToList() ?? new List<Vertex>();
        }

        protected Panel(Panel other)
            : base(other)
        {
            mVertices = other.mVertices.ToList();
        }

        /// <summary>
        /// The boundary's corners in order.
        /// </summary>
        public IReadOnlyList<Vertex> Vertices => mVertices;

        public virtual bool CanHaveSides => true;

        public IPolygon3D OutsideBoundary => Polygon3D.TryConstructPolygon3D(mVertices.Cast<IPoint3D>()) ?? new Polygon3D();

        /// <summary>
        /// The boundary's corner points (the vertices).
        /// </summary>
        public IEnumerable<IPoint3D> CornerPoints => mVertices;

        public int CornerCount => mVertices.Count;

        /// <summary>
        /// The boundary as a polygon: its vertices in order.
        /// </summary>
        IReadOnlyList<IPoint3D> IPolygon3D.CornerPoints => mVertices;

        public void SetBoundary(IEnumerable<Vertex> verts)
        {
            mVertices = verts.ToList();
        }

        public bool UsesVertex(Vertex v) => mVertices.Contains(v);

        /// <summary>
        /// Replaces one vertex of the boundary by another (when vertices are merged).
        /// </summary>
        public void ReplaceVertex(Vertex old, Vertex replacement)
        {
            for (int i = 0; i < mVertices.Count; i++)
            {
                if (mVertices[i] == old)
                    mVertices[i] = replacement;
            }
        }

        public IEnumerator<Vertex> GetEnumerator() => mVertices.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => mVertices.GetEnumerator();

        /// <summary>
        /// The boundary's area vector by Newell's method: its length is the enclosed area, its
        /// direction the normal by the right-hand rule over the vertex order.
        /// </summary>
        protected static Vector3D AreaVector(IReadOnlyList<IPoint3D> pts)
        {
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                IPoint3D a = pts[i], b = pts[(i + 1) % pts.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return new Vector3D(x / 2, y / 2, z / 2);
        }

        /// <summary>
        /// The centroid of the flat polygon (the vertex average when it has no area).
        /// </summary>
        protected static Point3D PolygonCentroid(IReadOnlyList<IPoint3D> pts)
        {
            if (pts.Count == 0)
                return new Point3D();
            Vector3D n = AreaVector(pts);
            double area = n.Length;
            if (DoubleUtility.IsZero(area))
                return new Point3D(pts.Average(p => p.X), pts.Average(p => p.Y), pts.Average(p => p.Z));
            n.Normalize();
            IPoint3D o = pts[0];
            double cx = 0, cy = 0, cz = 0, total = 0;
            for (int i = 1; i + 1 < pts.Count; i++)
            {
                IPoint3D b = pts[i], c = pts[i + 1];
                Vector3D ab = new Vector3D(b, o), ac = new Vector3D(c, o);
                double a = ab.Cross(ac).Dot(n) / 2;
                cx += a * (o.X + b.X + c.X) / 3;
                cy += a * (o.Y + b.Y + c.Y) / 3;
                cz += a * (o.Z + b.Z + c.Z) / 3;
                total += a;
            }
            return new Point3D(cx / total, cy / total, cz / total);
        }

        /// <summary>
        /// The area inside the boundary.
        /// </summary>
        public double GrossArea => AreaVector(mVertices).Length;

        /// <summary>
        /// The centroid of the boundary.
        /// </summary>
        public IPoint3D Centroid => PolygonCentroid(mVertices);

        /// <summary>
        /// The unit normal by the right-hand rule over the vertex order.
        /// </summary>
        public IVector3D NormalDirection
        {
            get
            {
                Vector3D n = AreaVector(mVertices);
                n.Normalize();
                return n;
            }
        }

        /// <summary>
        /// The plane of the boundary: origin at the first vertex, local x toward the second,
        /// local z the normal. Null when the boundary has no area.
        /// </summary>
        public Plane3D Plane
        {
            get
            {
                if (mVertices.Count < 3)
                    return null;
                Vector3D n = AreaVector(mVertices);
                if (n.IsZero())
                    return null;
                Vector3D x = new Vector3D(mVertices[1], mVertices[0], true);
                return new Plane3D(n, n.Cross(x), new Point3D(mVertices[0].X, mVertices[0].Y, mVertices[0].Z));
            }
        }

        /// <summary>
        /// True when every vertex lies on the plane of the first three (within the tolerance).
        /// </summary>
        public bool IsPlanar(double tolerance)
        {
            Plane3D p = Plane;
            return p != null && mVertices.All(v => Math.Abs(p.DistanceTo(v)) <= tolerance);
        }

        protected List<int> VertexIndices(VAModel model) => mVertices.Select(v => model.IndexOf(v)).ToList();
    }
}
