using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// Camera matrix helpers: the view matrix of a WPF camera and back, the world-to-viewport matrix of a
    /// Viewport3DVisual, and the world size of a pixel.
    /// </summary>
    public static class GraphicsMathUtils
    {
        //----------------------------------------------------------------------------------------
        /// <summary>The view matrix (world to camera space) of a projection camera (identity for other cameras).</summary>
        public static Matrix3D GetViewMatrix(Camera camera)
        {
            if (!(camera is ProjectionCamera pc)) { return Matrix3D.Identity; }
            Vector3D z = -pc.LookDirection;
            z.Normalize();
            Vector3D x = Vector3D.CrossProduct(pc.UpDirection, z);
            if (x.LengthSquared < 1e-20) { x = Vector3D.CrossProduct(Math.Abs(z.Y) < 0.9 ? new Vector3D(0, 1, 0) : new Vector3D(1, 0, 0), z); }
            x.Normalize();
            Vector3D y = Vector3D.CrossProduct(z, x);
            Vector3D p = (Vector3D)pc.Position;
            Matrix3D view = new Matrix3D(
                x.X, y.X, z.X, 0,
                x.Y, y.Y, z.Y, 0,
                x.Z, y.Z, z.Z, 0,
                -Vector3D.DotProduct(x, p), -Vector3D.DotProduct(y, p), -Vector3D.DotProduct(z, p), 1);
            if (camera.Transform != null && camera.Transform.Value.HasInverse)
            {
                Matrix3D t = camera.Transform.Value;
                t.Invert();
                view = t * view;
            }
            return view;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The look direction, up direction and position of the camera whose view matrix is given.</summary>
        public static void GetCameraSettings(Matrix3D viewMatrix, out Vector3D lookDirection, out Vector3D upDirection, out Point3D position)
        {
            Matrix3D cameraToWorld = viewMatrix;
            if (cameraToWorld.HasInverse) { cameraToWorld.Invert(); }
            lookDirection = cameraToWorld.Transform(new Vector3D(0, 0, -1));
            upDirection = cameraToWorld.Transform(new Vector3D(0, 1, 0));
            position = cameraToWorld.Transform(new Point3D(0, 0, 0));
            lookDirection.Normalize();
            upDirection.Normalize();
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The projection matrix of a camera for a viewport of the given aspect ratio (width / height).</summary>
        public static Matrix3D GetProjectionMatrix(Camera camera, double aspectRatio)
        {
            if (camera is OrthographicCamera oc)
            {
                double w = oc.Width, h = oc.Width / aspectRatio;
                double near = oc.NearPlaneDistance, far = double.IsInfinity(oc.FarPlaneDistance) ? oc.NearPlaneDistance + 1e9 : oc.FarPlaneDistance;
                double d = near - far;
                return new Matrix3D(2 / w, 0, 0, 0, 0, 2 / h, 0, 0, 0, 0, 1 / d, 0, 0, 0, near / d, 1);
            }
            if (camera is PerspectiveCamera pc)
            {
                double xScale = 1 / Math.Tan(Math.PI * pc.FieldOfView / 360);
                double yScale = aspectRatio * xScale;
                double m33 = double.IsInfinity(pc.FarPlaneDistance) ? -1 : pc.FarPlaneDistance / (pc.NearPlaneDistance - pc.FarPlaneDistance);
                return new Matrix3D(xScale, 0, 0, 0, 0, yScale, 0, 0, 0, 0, m33, -1, 0, 0, pc.NearPlaneDistance * m33, 0);
            }
            if (camera is MatrixCamera mc) { return mc.ProjectionMatrix; }
            return Matrix3D.Identity;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>
        /// The matrix that takes world points to pixels of the viewport (origin top left). success is false when
        /// the viewport has no camera or no size.
        /// </summary>
        public static Matrix3D TryWorldToViewportTransform(Viewport3DVisual viewport, out bool success)
        {
            success = false;
            if (viewport == null || viewport.Camera == null) { return Matrix3D.Identity; }
            Rect r = viewport.Viewport;
            if (r.Width <= 0 || r.Height <= 0) { return Matrix3D.Identity; }
            Matrix3D view = GetViewMatrix(viewport.Camera);
            Matrix3D projection = GetProjectionMatrix(viewport.Camera, r.Width / r.Height);
            Matrix3D toPixels = new Matrix3D(r.Width / 2, 0, 0, 0, 0, -r.Height / 2, 0, 0, 0, 0, 1, 0, r.X + r.Width / 2, r.Y + r.Height / 2, 0, 1);
            success = true;
            return view * projection * toPixels;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>
        /// World size of one pixel at the origin of a visual in its viewport, measured along direction (usually
        /// the camera's up direction). The visual's own size when it is not in a shown viewport is 1.
        /// </summary>
        public static double GetCurrentZoomFactor(Visual3D visual, Vector3D direction)
        {
            DependencyObject current = visual;
            while (current != null && !(current is Viewport3DVisual))
            {
                current = VisualTreeHelper.GetParent(current);
            }
            Matrix3D m = TryWorldToViewportTransform(current as Viewport3DVisual, out bool ok);
            if (!ok || direction.LengthSquared == 0) { return 1; }
            direction.Normalize();
            Point3D origin = visual.GetValue(ModelVisual3D.TransformProperty) is Transform3D t ? t.Transform(new Point3D()) : new Point3D();
            Point3D a = m.Transform(origin);
            Point3D b = m.Transform(origin + direction);
            double pixels = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
            return pixels > 0 ? 1 / pixels : 1;
        }
    }
}
