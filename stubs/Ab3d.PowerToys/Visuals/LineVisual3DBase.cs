// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers: base of the line
// visuals. WPF 3D has no lines, so each segment is drawn as a flat quad facing the camera, LineThickness pixels
// wide; LinesUpdater rebuilds the quads when the camera or the viewport changes.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Ab3d.Utilities;

namespace Ab3d.Visuals
{
    /// <summary>Base of the visuals that draw lines of a fixed pixel thickness.</summary>
    public abstract class LineVisual3DBase : ModelVisual3D
    {
        public static readonly DependencyProperty LineColorProperty = DependencyProperty.Register(nameof(LineColor),
            typeof(Color), typeof(LineVisual3DBase), new PropertyMetadata(Colors.Black, OnLinePropertyChanged));

        public static readonly DependencyProperty LineThicknessProperty = DependencyProperty.Register(nameof(LineThickness),
            typeof(double), typeof(LineVisual3DBase), new PropertyMetadata(1.0, OnLinePropertyChanged));

        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register(nameof(IsVisible),
            typeof(bool), typeof(LineVisual3DBase), new PropertyMetadata(true, OnLinePropertyChanged));

        private readonly GeometryModel3D mModel = new GeometryModel3D();
        private string mLastViewKey;

        public Color LineColor
        {
            get => (Color)GetValue(LineColorProperty);
            set => SetValue(LineColorProperty, value);
        }

        /// <summary>Thickness of the lines in pixels.</summary>
        public double LineThickness
        {
            get => (double)GetValue(LineThicknessProperty);
            set => SetValue(LineThicknessProperty, value);
        }

        /// <summary>Whether the lines are drawn.</summary>
        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        protected LineVisual3DBase()
        {
            Content = mModel;
            LinesUpdater.Instance.Register(this);
        }

        protected static void OnLinePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LineVisual3DBase)d).UpdateLines(true);
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            UpdateLines(true);
        }

        /// <summary>The line segments to draw, two points each, in the visual's own coordinates.</summary>
        protected abstract IList<Point3D> GetSegmentPositions();

        /// <summary>
        /// Rebuilds the quads for the camera that now shows this visual; unless forced, only when the view has
        /// changed since the last build. False when the visual is not in a viewport.
        /// </summary>
        internal bool UpdateLines(bool force)
        {
            Viewport3DVisual viewport = FindViewport(out Matrix3D toWorld);
            var camera = viewport?.Camera as ProjectionCamera;
            if (camera == null || viewport.Viewport.Width <= 0)
            {
                mLastViewKey = null;
                return false;
            }
            string key = ViewKey(camera, viewport.Viewport, toWorld);
            if (!force && key == mLastViewKey) { return true; }
            mLastViewKey = key;
            Build(camera, viewport.Viewport.Width, toWorld);
            return true;
        }

        /// <summary>Forgets the view the quads were built for, so the next update rebuilds them.</summary>
        internal void ResetView()
        {
            mLastViewKey = null;
        }

        private static string ViewKey(ProjectionCamera camera, Rect viewport, Matrix3D toWorld)
        {
            double size = camera is OrthographicCamera o ? o.Width : ((PerspectiveCamera)camera).FieldOfView;
            return string.Join(",", camera.Position, camera.LookDirection, camera.UpDirection, size, viewport.Width, toWorld);
        }

        private Viewport3DVisual FindViewport(out Matrix3D toWorld)
        {
            toWorld = Matrix3D.Identity;
            DependencyObject current = this;
            while (current != null)
            {
                if (current is Visual3D v3)
                {
                    Transform3D t = (Transform3D)v3.GetValue(ModelVisual3D.TransformProperty);
                    if (t != null) { toWorld = toWorld * t.Value; }
                }
                if (current is Viewport3DVisual vp) { return vp; }
                current = VisualTreeHelper.GetParent(current);
            }
            return null;
        }

        private void Build(ProjectionCamera camera, double viewportWidth, Matrix3D toWorld)
        {
            IList<Point3D> positions = IsVisible ? GetSegmentPositions() : null;
            if (positions == null || positions.Count < 2 || LineThickness <= 0)
            {
                mModel.Geometry = null;
                return;
            }
            Matrix3D toLocal = toWorld;
            bool canInvert = toLocal.HasInverse;
            if (canInvert) { toLocal.Invert(); }
            Vector3D look = camera.LookDirection;
            look.Normalize();
            Vector3D up = camera.UpDirection;
            var mesh = new MeshGeometry3D();
            for (int i = 0; i + 1 < positions.Count; i += 2)
            {
                Point3D a = toWorld.Transform(positions[i]);
                Point3D b = toWorld.Transform(positions[i + 1]);
                Vector3D along = b - a;
                Vector3D side = Vector3D.CrossProduct(along, look);
                if (side.LengthSquared < 1e-24) { side = Vector3D.CrossProduct(up, look); }
                if (side.LengthSquared < 1e-24) { continue; }
                side.Normalize();
                double halfA = LineThickness * UnitsPerPixel(camera, viewportWidth, a, look) / 2;
                double halfB = LineThickness * UnitsPerPixel(camera, viewportWidth, b, look) / 2;
                int start = mesh.Positions.Count;
                Point3D[] corners = { a - side * halfA, a + side * halfA, b + side * halfB, b - side * halfB };
                foreach (Point3D c in corners)
                {
                    mesh.Positions.Add(canInvert ? toLocal.Transform(c) : c);
                }
                mesh.TriangleIndices.Add(start); mesh.TriangleIndices.Add(start + 1); mesh.TriangleIndices.Add(start + 2);
                mesh.TriangleIndices.Add(start); mesh.TriangleIndices.Add(start + 2); mesh.TriangleIndices.Add(start + 3);
            }
            var brush = new SolidColorBrush(LineColor);
            var material = new MaterialGroup();
            material.Children.Add(new DiffuseMaterial(Brushes.Black));
            material.Children.Add(new EmissiveMaterial(brush));
            mModel.Geometry = mesh;
            mModel.Material = material;
            mModel.BackMaterial = material;
        }

        private static double UnitsPerPixel(ProjectionCamera camera, double viewportWidth, Point3D at, Vector3D look)
        {
            if (camera is OrthographicCamera ortho) { return ortho.Width / viewportWidth; }
            double distance = Math.Abs(Vector3D.DotProduct(at - camera.Position, look));
            double fov = ((PerspectiveCamera)camera).FieldOfView;
            return 2 * distance * Math.Tan(Math.PI * fov / 360) / viewportWidth;
        }
    }
}
