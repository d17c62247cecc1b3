// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers.
using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Ab3d.Visuals
{
    /// <summary>A flat filled circle.</summary>
    public class CircleVisual3D : BaseModelVisual3D
    {
        public static readonly DependencyProperty CenterPositionProperty = DependencyProperty.Register(nameof(CenterPosition),
            typeof(Point3D), typeof(CircleVisual3D), new PropertyMetadata(new Point3D(), OnShapeChanged));

        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register(nameof(Radius),
            typeof(double), typeof(CircleVisual3D), new PropertyMetadata(1.0, OnShapeChanged));

        public static readonly DependencyProperty NormalProperty = DependencyProperty.Register(nameof(Normal),
            typeof(Vector3D), typeof(CircleVisual3D), new PropertyMetadata(new Vector3D(0, 1, 0), OnShapeChanged));

        public static readonly DependencyProperty SegmentsProperty = DependencyProperty.Register(nameof(Segments),
            typeof(int), typeof(CircleVisual3D), new PropertyMetadata(30, OnShapeChanged));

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

        public Vector3D Normal
        {
            get => (Vector3D)GetValue(NormalProperty);
            set => SetValue(NormalProperty, value);
        }

        public int Segments
        {
            get => (int)GetValue(SegmentsProperty);
            set => SetValue(SegmentsProperty, value);
        }

        public CircleVisual3D()
        {
            RebuildGeometry();
        }

        protected override MeshGeometry3D CreateGeometry()
        {
            Vector3D n = Normal;
            n.Normalize();
            // The in-plane axes come from Normal alone, so the angle where the rim starts cannot
            // be set in this stub, unlike Ab3d.PowerToys, whose CircleVisual3D also has an
            // UpDirection property for that.
            Vector3D u = Vector3D.CrossProduct(n, Math.Abs(n.X) < 0.9 ? new Vector3D(1, 0, 0) : new Vector3D(0, 0, 1));
            u.Normalize();
            Vector3D v = Vector3D.CrossProduct(n, u);
            var mesh = new MeshGeometry3D();
            mesh.Positions.Add(CenterPosition);
            mesh.Normals.Add(n);
            int segments = Math.Max(3, Segments);
            for (int i = 0; i < segments; i++)
            {
                double a = 2 * Math.PI * i / segments;
                mesh.Positions.Add(CenterPosition + (u * Math.Cos(a) + v * Math.Sin(a)) * Radius);
                mesh.Normals.Add(n);
                mesh.TriangleIndices.Add(0);
                mesh.TriangleIndices.Add(1 + i);
                mesh.TriangleIndices.Add(1 + (i + 1) % segments);
            }
            return mesh;
        }
    }
}
