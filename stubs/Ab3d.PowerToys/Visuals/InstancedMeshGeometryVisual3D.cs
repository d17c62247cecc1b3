// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys/DXEngine), written from its callers: one mesh
// drawn at many places. Without a GPU renderer each instance is a plain GeometryModel3D with its own transform.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Ab3d.Visuals
{
    /// <summary>Draws MeshGeometry once for every matrix in InstancesTransforms.</summary>
    public class InstancedMeshGeometryVisual3D : ModelVisual3D
    {
        private MeshGeometry3D mMeshGeometry;
        private readonly List<Matrix3D> mInstances = new List<Matrix3D>();
        private Material mMaterial;

        public InstancedMeshGeometryVisual3D(MeshGeometry3D meshGeometry)
        {
            mMeshGeometry = meshGeometry;
            Content = new Model3DGroup();
        }

        public MeshGeometry3D MeshGeometry
        {
            get => mMeshGeometry;
            set { mMeshGeometry = value; Rebuild(); }
        }

        public Material Material
        {
            get => mMaterial;
            set { mMaterial = value; Rebuild(); }
        }

        /// <summary>Where each instance is drawn.</summary>
        public IReadOnlyList<Matrix3D> InstancesTransforms => mInstances;

        public void SetInstances(IEnumerable<Matrix3D> transforms)
        {
            mInstances.Clear();
            mInstances.AddRange(transforms);
            Rebuild();
        }

        /// <summary>Index of the instance whose mesh, as placed, lies nearest to a world point (−1 when there is none).</summary>
        public int FindInstanceIndex(Point3D point)
        {
            int best = -1;
            double bestDistance = double.MaxValue;
            for (int i = 0; i < mInstances.Count; i++)
            {
                Rect3D bounds = new MatrixTransform3D(mInstances[i]).TransformBounds(mMeshGeometry?.Bounds ?? Rect3D.Empty);
                if (bounds.IsEmpty) { continue; }
                Point3D center = new Point3D(bounds.X + bounds.SizeX / 2, bounds.Y + bounds.SizeY / 2, bounds.Z + bounds.SizeZ / 2);
                double d = (center - point).LengthSquared;
                if (d < bestDistance)
                {
                    bestDistance = d;
                    best = i;
                }
            }
            return best;
        }

        private void Rebuild()
        {
            var group = (Model3DGroup)Content;
            group.Children.Clear();
            if (mMeshGeometry == null) { return; }
            foreach (Matrix3D m in mInstances)
            {
                group.Children.Add(new GeometryModel3D(mMeshGeometry, mMaterial) { Transform = new MatrixTransform3D(m) });
            }
        }
    }
}
