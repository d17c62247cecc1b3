// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers.
using System.Windows.Media.Media3D;

namespace Ab3d.Meshes
{
    /// <summary>A pyramid with a rectangular base (Size.X × Size.Z) centred on BottomCenterPosition and its apex Size.Y above.</summary>
    public class PyramidMesh3D
    {
        public Point3D BottomCenterPosition { get; }
        public Size3D Size { get; }
        public MeshGeometry3D Geometry { get; }

        public PyramidMesh3D(Point3D bottomCenterPosition, Size3D size)
        {
            BottomCenterPosition = bottomCenterPosition;
            Size = size;
            Point3D c = bottomCenterPosition;
            double x = size.X / 2, z = size.Z / 2;
            Point3D apex = new Point3D(c.X, c.Y + size.Y, c.Z);
            Point3D[] bottom =
            {
                new Point3D(c.X - x, c.Y, c.Z + z), new Point3D(c.X + x, c.Y, c.Z + z),
                new Point3D(c.X + x, c.Y, c.Z - z), new Point3D(c.X - x, c.Y, c.Z - z)
            };
            var mesh = new MeshGeometry3D();
            for (int i = 0; i < 4; i++)
            {
                // Each side its own triangle, counter-clockwise seen from outside.
                int start = mesh.Positions.Count;
                mesh.Positions.Add(bottom[i]);
                mesh.Positions.Add(bottom[(i + 1) % 4]);
                mesh.Positions.Add(apex);
                mesh.TriangleIndices.Add(start); mesh.TriangleIndices.Add(start + 1); mesh.TriangleIndices.Add(start + 2);
            }
            int b = mesh.Positions.Count;
            foreach (Point3D p in bottom) { mesh.Positions.Add(p); }
            mesh.TriangleIndices.Add(b); mesh.TriangleIndices.Add(b + 3); mesh.TriangleIndices.Add(b + 2);
            mesh.TriangleIndices.Add(b); mesh.TriangleIndices.Add(b + 2); mesh.TriangleIndices.Add(b + 1);
            Geometry = mesh;
        }
    }
}
