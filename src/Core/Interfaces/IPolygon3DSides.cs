using System.Linq;
using IXRARIX.Core.Geometry;

namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// The sides of every <see cref="IPolygon3D"/>: side i runs from corner i to corner i + 1, and
    /// the last side joins the last corner back to the first.
    /// </summary>
    public static class IPolygon3DSides
    {
        extension(IPolygon3D polygon)
        {
            /// <summary>
            /// The number of sides: one per corner (none for fewer than two corners).
            /// </summary>
            public int SideCount => polygon.CornerCount < 2 ? 0 : polygon.CornerCount;

            /// <summary>
            /// Side <paramref name="index"/>, from corner index to the next corner (wrapping to the
            /// first corner after the last).
            /// </summary>
            public Line3D Side(int index)
            {
                int next = index + 1 >= polygon.CornerCount ? 0 : index + 1;
                return new Line3D(polygon.CornerPoints[index], polygon.CornerPoints[next]);
            }

            /// <summary>
            /// True when the point lies inside the polygon or on its outline (see
            /// <see cref="Polygon3D.IsPointContained"/>).
            /// </summary>
            public bool IsPointContained(IPoint3D point)
                => (polygon as Polygon3D ?? Polygon3D.TryConstructPolygon3D(polygon.CornerPoints))?.IsPointContained(point) ?? false;

            /// <summary>
            /// Corner <paramref name="index"/>.
            /// </summary>
            public IPoint3D Corner(int index) => polygon.CornerPoints[index];

            /// <summary>
            /// The polygon's area vector (Newell's method): normal to its plane, right-handed with
            /// the corner order, as long as the enclosed area.
            /// </summary>
            public Vector3D AreaVector()
            {
                double x = 0, y = 0, z = 0;
                var c = polygon.CornerPoints;
                for (int i = 0; i < c.Count; i++)
                {
                    var a = c[i];
                    var b = c[(i + 1) % c.Count];
                    x += (a.Y - b.Y) * (a.Z + b.Z);
                    y += (a.Z - b.Z) * (a.X + b.X);
                    z += (a.X - b.X) * (a.Y + b.Y);
                }
                return new Vector3D(x / 2, y / 2, z / 2);
            }

            /// <summary>
            /// The enclosed area.
            /// </summary>
            public double Area => polygon.AreaVector().Length;

            /// <summary>
            /// The centroid of the enclosed area (the corners' average when the area is zero).
            /// </summary>
            public Point3D Center()
            {
                var c = polygon.CornerPoints;
                if (c.Count == 0)
                    return new Point3D();
                var n = polygon.AreaVector();
                double area2 = n.X * n.X + n.Y * n.Y + n.Z * n.Z;
                if (area2 == 0 || c.Count < 3)
                    return new Point3D(c.Average(p => p.X), c.Average(p => p.Y), c.Average(p => p.Z));
                // Fan triangles from the first corner, weighted by their signed area along n.
                double sx = 0, sy = 0, sz = 0, total = 0;
                for (int i = 1; i + 1 < c.Count; i++)
                {
                    var t = new Vector3D(c[i].X - c[0].X, c[i].Y - c[0].Y, c[i].Z - c[0].Z)
                        .Cross(new Vector3D(c[i + 1].X - c[0].X, c[i + 1].Y - c[0].Y, c[i + 1].Z - c[0].Z));
                    double w = t.X * n.X + t.Y * n.Y + t.Z * n.Z;
                    sx += w * (c[0].X + c[i].X + c[i + 1].X) / 3;
                    sy += w * (c[0].Y + c[i].Y + c[i + 1].Y) / 3;
                    sz += w * (c[0].Z + c[i].Z + c[i + 1].Z) / 3;
                    total += w;
                }
                return total == 0 ? new Point3D(c.Average(p => p.X), c.Average(p => p.Y), c.Average(p => p.Z))
                                  : new Point3D(sx / total, sy / total, sz / total);
            }

            /// <summary>
            /// The plane of the polygon: through its first corner, normal to its area vector, with
            /// local x along its first side; null when the polygon has no area.
            /// </summary>
            public Plane3D Plane
            {
                get
                {
                    var c = polygon.CornerPoints;
                    var n = polygon.AreaVector();
                    if (c.Count < 3 || n.Length == 0)
                        return null;
                    n = new Vector3D(n.X, n.Y, n.Z, true);
                    var x = new Vector3D(c[1].X - c[0].X, c[1].Y - c[0].Y, c[1].Z - c[0].Z, true);
                    var y = n.Cross(x);
                    return new Plane3D(n, y, new Point3D(c[0].X, c[0].Y, c[0].Z));
                }
            }
        }
    }
}
