// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers.
using System.Windows;
using System.Windows.Media.Media3D;
using Ab3d.Meshes;

namespace Ab3d.Visuals
{
    /// <summary>A sphere (hit tests in the views tell it apart from the model's visuals).</summary>
    public class SphereVisual3D : BaseModelVisual3D
    {
        public static readonly DependencyProperty CenterPositionProperty = DependencyProperty.Register(nameof(CenterPosition),
            typeof(Point3D), typeof(SphereVisual3D), new PropertyMetadata(new Point3D(), OnShapeChanged));

        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register(nameof(Radius),
            typeof(double), typeof(SphereVisual3D), new PropertyMetadata(1.0, OnShapeChanged));

        public static readonly DependencyProperty SegmentsProperty = DependencyProperty.Register(nameof(Segments),
            typeof(int), typeof(SphereVisual3D), new PropertyMetadata(30, OnShapeChanged));

        public Point3D CenterPosition
        {
            get => (Point3D)GetValue(CenterPositionProperty);
            set => SetValue(CenterPositionProperty, value);
        }

        public double Radius
        {
            get => (double)GetValue(RadiusProperty);
            set => SetValue(RadiusProperty, value);
        }

        public int Segments
        {
            get => (int)GetValue(SegmentsProperty);
            set => SetValue(SegmentsProperty, value);
        }

        public SphereVisual3D()
        {
            RebuildGeometry();
        }

        protected override MeshGeometry3D CreateGeometry() => new SphereMesh3D(CenterPosition, Radius, Segments).Geometry;
    }
}
