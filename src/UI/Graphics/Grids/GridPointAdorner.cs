using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace IXRARIX.UI.Graphics.Grids
{
    /// <summary>
    /// A larger marker drawn over a grid point to show it is the one the cursor snaps to; hit
    /// testing treats it as the grid point itself (<see cref="Point"/>).
    /// </summary>
    public class GridPointAdorner : ModelVisual3D
    {
        public GridPointAdorner(Point3D point, double size, Material material)
        {
            Point = point;
            Content = new GeometryModel3D(new Ab3d.Meshes.SphereMesh3D(point, size / 2, 8).Geometry, material);
        }

        /// <summary>The grid point.</summary>
        public Point3D Point { get; }
    }
}
