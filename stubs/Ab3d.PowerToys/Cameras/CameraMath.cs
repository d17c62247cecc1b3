// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys): the camera matrices (view, projection,
// viewport) shared by the cameras and the line updater, worked out as WPF's own 3D pipeline does them.
using System;
using System.Windows.Media.Media3D;

namespace Ab3d.Cameras
{
    /// <summary>View, projection and viewport matrices (row vectors, as WPF's Matrix3D uses them).</summary>
    internal static class CameraMath
    {
        public static Matrix3D ViewMatrix(Point3D position, Vector3D look, Vector3D up)
        {
            Vector3D zAxis = -look;
            zAxis.Normalize();
            Vector3D xAxis = Vector3D.CrossProduct(up, zAxis);
            if (xAxis.LengthSquared < 1e-20)
            {
                // Up parallel to the look direction: take any perpendicular.
                xAxis = Vector3D.CrossProduct(Math.Abs(zAxis.Y) < 0.9 ? new Vector3D(0, 1, 0) : new Vector3D(1, 0, 0), zAxis);
            }
            xAxis.Normalize();
            Vector3D yAxis = Vector3D.CrossProduct(zAxis, xAxis);
            Vector3D p = (Vector3D)position;
            return new Matrix3D(
                xAxis.X, yAxis.X, zAxis.X, 0,
                xAxis.Y, yAxis.Y, zAxis.Y, 0,
                xAxis.Z, yAxis.Z, zAxis.Z, 0,
                -Vector3D.DotProduct(xAxis, p), -Vector3D.DotProduct(yAxis, p), -Vector3D.DotProduct(zAxis, p), 1);
        }

        public static Matrix3D OrthographicProjection(double width, double aspect, double near, double far)
        {
            double height = width / aspect;
            if (double.IsInfinity(far)) { far = near + 1e9; }
            double depth = near - far;
            return new Matrix3D(
                2 / width, 0, 0, 0,
                0, 2 / height, 0, 0,
                0, 0, 1 / depth, 0,
                0, 0, near / depth, 1);
        }

        public static Matrix3D PerspectiveProjection(double fieldOfView, double aspect, double near, double far)
        {
            double xScale = 1 / Math.Tan(Math.PI * fieldOfView / 360);
            double yScale = aspect * xScale;
            double m33 = double.IsInfinity(far) ? -1 : far / (near - far);
            double m43 = near * m33;
            return new Matrix3D(
                xScale, 0, 0, 0,
                0, yScale, 0, 0,
                0, 0, m33, -1,
                0, 0, m43, 0);
        }

        /// <summary>Normalized device coordinates (-1..1, y up) to pixels (origin top left, y down).</summary>
        public static Matrix3D ViewportMatrix(double width, double height)
        {
            return new Matrix3D(
                width / 2, 0, 0, 0,
                0, -height / 2, 0, 0,
                0, 0, 1, 0,
                width / 2, height / 2, 0, 1);
        }

        /// <summary>Rotates v about axis (any length) by angle degrees, right-handed.</summary>
        public static Vector3D Rotate(Vector3D v, Vector3D axis, double angle)
        {
            if (axis.LengthSquared == 0 || angle == 0) { return v; }
            return new RotateTransform3D(new AxisAngleRotation3D(axis, angle)).Transform(v);
        }
    }
}
