// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers.
using System.Windows;
using System.Windows.Media.Media3D;

namespace Ab3d.Visuals
{
    /// <summary>A flat rectangle: Size along WidthDirection and HeightDirection, facing Normal.</summary>
    public class PlaneVisual3D : BaseModelVisual3D
    {
        public static readonly DependencyProperty CenterPositionProperty = DependencyProperty.Register(nameof(CenterPosition),
            typeof(Point3D), typeof(PlaneVisual3D), new PropertyMetadata(new Point3D(), OnShapeChanged));

        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register(nameof(Size),
            typeof(Size), typeof(PlaneVisual3D), new PropertyMetadata(new Size(1, 1), OnShapeChanged));

        public static readonly DependencyProperty NormalProperty = DependencyProperty.Register(nameof(Normal),
            typeof(Vector3D), typeof(PlaneVisual3D), new PropertyMetadata(new Vector3D(0, 1, 0), OnShapeChanged));

        public static readonly DependencyProperty HeightDirectionProperty = DependencyProperty.Register(nameof(HeightDirection),
            typeof(Vector3D), typeof(PlaneVisual3D), new PropertyMetadata(new Vector3D(0, 0, -1), OnShapeChanged));

        public Point3D CenterPosition
        {
            get => (Point3D)GetValue(CenterPositionProperty);
            set => SetValue(CenterPositionProperty, value);
        }

        public Size Size
        {
            get => (Size)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public Vector3D Normal
        {
            get => (Vector3D)GetValue(NormalProperty);
            set => SetValue(NormalProperty, value);
        }

        public Vector3D HeightDirection
        {
            get => (Vector3D)GetValue(HeightDirectionProperty);
            set => SetValue(HeightDirectionProperty, value);
        }

        public PlaneVisual3D()
        {
            RebuildGeometry();
        }

        protected override MeshGeometry3D CreateGeometry()
        {
            Vector3D n = Normal;
            n.Normalize();
            Vector3D h = HeightDirection - n * Vector3D.DotProduct(HeightDirection, n);
            h.Normalize();
            Vector3D w = Vector3D.CrossProduct(h, n);
            w *= Size.Width / 2;
            h *= Size.Height / 2;
            var mesh = new MeshGeometry3D();
            Point3D c = CenterPosition;
            // The plane is always one quad of two triangles in this stub, unlike Ab3d.PowerToys,
            // whose PlaneVisual3D also has WidthSegments and HeightSegments properties that divide
            // it into a grid.
            mesh.Positions = new Point3DCollection { c - w - h, c + w - h, c + w + h, c - w + h };
            mesh.Normals = new Vector3DCollection { n, n, n, n };
            mesh.TextureCoordinates = new System.Windows.Media.PointCollection { new Point(0, 1), new Point(1, 1), new Point(1, 0), new Point(0, 0) };
            mesh.TriangleIndices = new System.Windows.Media.Int32Collection { 0, 1, 2, 0, 2, 3 };
            return mesh;
        }
    }
}
