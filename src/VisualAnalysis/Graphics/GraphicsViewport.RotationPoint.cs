using System;
using System.Windows.Media.Media3D;
using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class GraphicsViewport
    {
        /// <summary>
        /// Moves the point the view rotates about (the camera target) back to the centre of the
        /// visible extents, found as <see cref="ZoomToVisibleExtents"/> finds them, keeping the
        /// camera width and the view direction. Nothing happens outside the orthographic view or
        /// when nothing is visible.
        /// </summary>
        public void ResetRotationPoint()
        {
            if (!(MainViewport.Camera is OrthographicCamera))
            {
                return;
            }
            MatrixTransform3D matrix = GetViewMatrix(out Vector3D dir);

            if (!mModelLayers.GetVisibleExtents(matrix, VAModelFilter.Filter.Visible, out Point3D min, out Point3D max))
            {
                return;
            }
            if (BaseGraphics.mActiveGraphicView == GraphicMode.Results &&
                mResultLayers.GetVisibleExtents(matrix, VAResultFilter.Filter.Visible, out Point3D rmin, out Point3D rmax))
            {
                min = new Point3D(Math.Min(min.X, rmin.X), Math.Min(min.Y, rmin.Y), Math.Min(min.Z, rmin.Z));
                max = new Point3D(Math.Max(max.X, rmax.X), Math.Max(max.Y, rmax.Y), Math.Max(max.Z, rmax.Z));
            }

            // The centre is found in view space and mapped back to world space; as in
            // ZoomToVisibleExtents the target sits on the near face of the extents.
            double depth = Math.Max(max.Z - min.Z, 1.0);
            Point3D center = matrix.Inverse.Transform(new Point3D((max.X + min.X) / 2.0, (max.Y + min.Y) / 2.0, (max.Z + min.Z) / 2.0));
            center.X += 0.5 * depth * dir.X;
            center.Y += 0.5 * depth * dir.Y;
            center.Z += 0.5 * depth * dir.Z;

            mCamera.TargetPosition = center;
            mCamera.Offset = new Vector3D(0, 0, 0);
            UpdateRender(false);
        }
    }
}
