using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace IXRARIX.UI.Graphics.Grids
{
    /// <summary>
    /// The marker of one grid point in the 3-D view: a small box at the point, which hit testing
    /// finds so that the cursor snaps to <see cref="Point"/>.
    /// </summary>
    public class GridPoint : ModelVisual3D
    {
        public GridPoint(Point3D point, double size, Material material)
        {
            Point = point;
            Content = new GeometryModel3D(new Ab3d.Meshes.BoxMesh3D(point, new Size3D(size, size, size), 1, 1, 1).Geometry, material);
        }

        /// <summary>The grid point.</summary>
        public Point3D Point { get; }
    }
}
