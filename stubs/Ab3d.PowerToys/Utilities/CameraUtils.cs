// Part of the stand-in for the outside 3D toolkit (Ab3d.PowerToys), written from its callers: the inverse of the
// TargetPositionCamera angles.
using System;
using System.Windows.Media.Media3D;
using Ab3d.Cameras;

namespace Ab3d.Utilities
{
    /// <summary>Camera helpers.</summary>
    public static class CameraUtils
    {
        /// <summary>
        /// The Heading, Attitude and Bank (degrees) of a TargetPositionCamera that looks along lookDirection with
        /// upDirection up.
        /// </summary>
        public static void CalculateCameraAngles(Vector3D lookDirection, Vector3D upDirection, out double heading, out double attitude, out double bank)
        {
            Vector3D look = lookDirection;
            look.Normalize();
            attitude = Math.Asin(Math.Max(-1, Math.Min(1, look.Y))) * 180 / Math.PI;
            if (Math.Abs(look.X) < 1e-9 && Math.Abs(look.Z) < 1e-9)
            {
                // Looking straight down or up: the heading is read off the up direction and there is no bank.
                heading = look.Y < 0 ? Math.Atan2(upDirection.X, -upDirection.Z) * 180 / Math.PI : Math.Atan2(-upDirection.X, upDirection.Z) * 180 / Math.PI;
                bank = 0;
                return;
            }
            heading = Math.Atan2(look.X, -look.Z) * 180 / Math.PI;
            TargetPositionCamera.GetDirections(heading, attitude, 0, out Vector3D unbankedLook, out Vector3D unbankedUp);
            Vector3D up = upDirection - look * Vector3D.DotProduct(upDirection, look);
            if (up.LengthSquared < 1e-20)
            {
                bank = 0;
                return;
            }
            up.Normalize();
            double sin = Vector3D.DotProduct(Vector3D.CrossProduct(unbankedUp, up), look);
            double cos = Vector3D.DotProduct(unbankedUp, up);
            bank = Math.Atan2(sin, cos) * 180 / Math.PI;
        }
    }
}
