// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers.
using System;
using System.Windows.Media.Media3D;

namespace Ab3d.Meshes
{
    /// <summary>A UV sphere: Segments divisions around and Segments/2 from pole to pole.</summary>
    public class SphereMesh3D
    {
        public Point3D CenterPosition { get; }
        public double Radius { get; }
        public int Segments { get; }
        public MeshGeometry3D Geometry { get; }

        public SphereMesh3D(Point3D centerPosition, double radius, int segments)
        {
            CenterPosition = centerPosition;
            Radius = radius;
            Segments = Math.Max(3, segments);
            Geometry = Create();
        }

        private MeshGeometry3D Create()
        {
            var mesh = new MeshGeometry3D();
            int around = Segments;
            int rings = Math.Max(2, Segments / 2);
            for (int r = 0; r <= rings; r++)
            {
                double theta = Math.PI * r / rings;
                for (int s = 0; s <= around; s++)
                {
                    double phi = 2 * Math.PI * s / around;
                    var n = new Vector3D(Math.Sin(theta) * Math.Sin(phi), Math.Cos(theta), Math.Sin(theta) * Math.Cos(phi));
                    mesh.Positions.Add(CenterPosition + n * Radius);
                    mesh.Normals.Add(n);
                    mesh.TextureCoordinates.Add(new System.Windows.Point((double)s / around, (double)r / rings));
                }
            }
            for (int r = 0; r < rings; r++)
            {
                for (int s = 0; s < around; s++)
                {
                    int a = r * (around + 1) + s;
                    int b = a + around + 1;
                    mesh.TriangleIndices.Add(a); mesh.TriangleIndices.Add(b); mesh.TriangleIndices.Add(a + 1);
                    mesh.TriangleIndices.Add(a + 1); mesh.TriangleIndices.Add(b); mesh.TriangleIndices.Add(b + 1);
                }
            }
            return mesh;
        }
    }
}
