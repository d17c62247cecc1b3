// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers.
using System;
using System.Windows.Media.Media3D;

namespace Ab3d.Meshes
{
    /// <summary>A box centred on CenterPosition, each face divided into a grid of the given segment counts.</summary>
    public class BoxMesh3D
    {
        public Point3D CenterPosition { get; }
        public Size3D Size { get; }
        public MeshGeometry3D Geometry { get; }

        public BoxMesh3D(Point3D centerPosition, Size3D size, int xSegments, int ySegments, int zSegments)
        {
            CenterPosition = centerPosition;
            Size = size;
            xSegments = Math.Max(1, xSegments);
            ySegments = Math.Max(1, ySegments);
            zSegments = Math.Max(1, zSegments);
            var mesh = new MeshGeometry3D();
            Vector3D ex = new Vector3D(size.X / 2, 0, 0), ey = new Vector3D(0, size.Y / 2, 0), ez = new Vector3D(0, 0, size.Z / 2);
            // Each face: centre offset (its normal), then the two in-plane half axes, chosen so u × v = normal.
            AddFace(mesh, ez, ex, ey, xSegments, ySegments);
            AddFace(mesh, -ez, -ex, ey, xSegments, ySegments);
            AddFace(mesh, ex, -ez, ey, zSegments, ySegments);
            AddFace(mesh, -ex, ez, ey, zSegments, ySegments);
            AddFace(mesh, ey, ex, -ez, xSegments, zSegments);
            AddFace(mesh, -ey, ex, ez, xSegments, zSegments);
            Geometry = mesh;
        }

        private void AddFace(MeshGeometry3D mesh, Vector3D normal, Vector3D u, Vector3D v, int uSegments, int vSegments)
        {
            int start = mesh.Positions.Count;
            Vector3D n = normal;
            n.Normalize();
            for (int j = 0; j <= vSegments; j++)
            {
                for (int i = 0; i <= uSegments; i++)
                {
                    double a = -1 + 2.0 * i / uSegments, b = -1 + 2.0 * j / vSegments;
                    mesh.Positions.Add(CenterPosition + normal + u * a + v * b);
                    mesh.Normals.Add(n);
                    mesh.TextureCoordinates.Add(new System.Windows.Point((double)i / uSegments, 1 - (double)j / vSegments));
                }
            }
            for (int j = 0; j < vSegments; j++)
            {
                for (int i = 0; i < uSegments; i++)
                {
                    int p = start + j * (uSegments + 1) + i;
                    int q = p + uSegments + 1;
                    mesh.TriangleIndices.Add(p); mesh.TriangleIndices.Add(p + 1); mesh.TriangleIndices.Add(q + 1);
                    mesh.TriangleIndices.Add(p); mesh.TriangleIndices.Add(q + 1); mesh.TriangleIndices.Add(q);
                }
            }
        }
    }
}
