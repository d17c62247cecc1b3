// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers.
using System.Windows;
using System.Windows.Media.Media3D;
using Ab3d.Meshes;

namespace Ab3d.Visuals
{
    /// <summary>A solid box.</summary>
    public class BoxVisual3D : BaseModelVisual3D
    {
        public static readonly DependencyProperty CenterPositionProperty = DependencyProperty.Register(nameof(CenterPosition),
            typeof(Point3D), typeof(BoxVisual3D), new PropertyMetadata(new Point3D(), OnShapeChanged));

        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(nameof(Size),
            typeof(Size3D), typeof(BoxVisual3D), new PropertyMetadata(new Size3D(1, 1, 1), OnShapeChanged));

        public Point3D CenterPosition
        {
            get => (Point3D)GetValue(CenterPositionProperty);
            set => SetValue(CenterPositionProperty, value);
        }

        public Size3D Size
        {
            get => (Size3D)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public BoxVisual3D()
        {
            RebuildGeometry();
        }

        protected override MeshGeometry3D CreateGeometry() => new BoxMesh3D(CenterPosition, Size, 1, 1, 1).Geometry;
    }
}
