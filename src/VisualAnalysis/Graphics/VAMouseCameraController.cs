/*
 * Adapts the base mouse camera controller for projects whose vertical direction is Z. In those
 * projects, rotation turns about the model's geometric centroid using world axes that match the
 * screen, and touch pinch, twist and drag gestures zoom, roll and pan the view. SetParent must be
 * called first: it stores the viewport that UpdateAxes and the touch handlers use, and wires touch
 * only in Z-up projects. Each drag begins in StartMouseProcessing, which recomputes the axes and a
 * picked model point, and ends in EndMouseProcessing, which clears them. Other vertical directions
 * use the base rotation.
 */
using Ab3d.Cameras;
using Ab3d.Common.Cameras;
using Ab3d.Controls;
using Ab3d.Utilities;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using Quaternion = System.Windows.Media.Media3D.Quaternion;
using Vector3D = System.Windows.Media.Media3D.Vector3D;
using Point3D = System.Windows.Media.Media3D.Point3D;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public class VAMouseCameraController : MouseCameraController
    {
        /// <summary>
        /// Viewport set by SetParent; null until then, and UpdateAxes and the touch handlers
        /// dereference it.
        /// </summary>
        GraphicsViewport mParent;
        /// <summary>
        /// Model point picked at the start of a Z-up drag; EndMouseProcessing resets it to null.
        /// </summary>
        Point3D? pCenter;
        /// <summary>
        /// World origins of the mouse rays 100 pixels right of and below the viewport centre, and
        /// their offsets from the centre's ray origin; null before UpdateAxes runs or after
        /// EndMouseProcessing.
        /// </summary>
        Point3D? pGlobalX;
        Point3D? pGlobalY;
        Vector3D? xAxis;
        Vector3D? yAxis;
        /// <summary>
        /// Pivot for Z-up rotation, refreshed from the model's geometric centroid in UpdateAxes.
        /// </summary>
        IPoint3D mModelCenter;

        public VAMouseCameraController() : base()
        {
            mModelCenter = Core.Geometry.Point3D.Origin;
            mParent = null;

            EventsSourceElementRotationChange = 180;
        }

        public void SetParent(GraphicsViewport parent)
        {
            mParent = parent;

            // Touch is switched off and the handlers removed first, so repeated calls never
            // subscribe twice and a project that is no longer Z-up loses touch control.
            IsManipulationEnabled = false;

            parent.TouchDown -= Parent_TouchDown;
            parent.TouchUp -= Parent_TouchUp;
            parent.ManipulationDelta -= Parent_ManipulationDelta;

            if (VA.Controller.Project.Criteria.VerticalDirection == Cartesian.Z)
            {
                IsManipulationEnabled = true;

                parent.TouchDown += new EventHandler<TouchEventArgs>(Parent_TouchDown);
                parent.TouchUp += new EventHandler<TouchEventArgs>(Parent_TouchUp);
                parent.ManipulationDelta += new EventHandler<ManipulationDeltaEventArgs>(Parent_ManipulationDelta);
            }
        }

        private void Parent_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            OnManipulationDelta(e);

            // The event stays unhandled unless one of the branches below acts on the gesture.
            e.Handled = false;

            // Average of this event's two scale factors. Spreading the fingers by 25% gives 1.25,
            // which zooms by 1/1.25 = 0.8; a zero or negative average is ignored.
            double zoom = (e.DeltaManipulation.Scale.X + e.DeltaManipulation.Scale.Y) / 2;
            if (zoom > 0 && !DoubleUtility.Equals(zoom, 1))
            {
                e.Handled = true;
                mParent.ZoomByAt(1 / zoom, e.ManipulationOrigin);
            }

            if (e.DeltaManipulation.Rotation.NotZero())
            {
                // The twist angle is cut to a third, so a 30 degree twist rolls the view 10
                // degrees about the look direction through the touch origin.
                RotateCamera(e.DeltaManipulation.Rotation / 3, e.ManipulationOrigin);
                e.Handled = true;
            }

            if (e.DeltaManipulation.Translation.X.NotZero() || e.DeltaManipulation.Translation.Y.NotZero())
            {
                // Translation is negated before panning.
                MoveCamera(-e.DeltaManipulation.Translation.X, -e.DeltaManipulation.Translation.Y);
                e.Handled = true;
            }
        }

        private void Parent_TouchUp(object sender, TouchEventArgs e)
        {
            mParent.ReleaseTouchCapture(e.TouchDevice);
        }

        private void Parent_TouchDown(object sender, TouchEventArgs e)
        {
            // Capturing the touch keeps later events for that finger on the viewport even if it
            // leaves it; TouchUp releases the capture.
            mParent.CaptureTouch(e.TouchDevice);
        }

        protected override void StartMouseProcessing(Point mousePosition)
        {
            if (VA.Controller.Project.Criteria.VerticalDirection == Cartesian.Z)
            {
                // Axes and pivot are recomputed from the current view at the start of each drag.
                UpdateAxes();

                var graphicsView = ((MainWindow)Application.Current.MainWindow).TabbedWindowFrame.ActiveGraphicView;
                Core.Geometry.Point3D centroid = VA.Controller.Project.Model.GeometricCentroid;
                if (graphicsView != null)
                {
                    // World point under the cursor, when the active view can resolve one.
                    pCenter = graphicsView.WorldFromScreen(mousePosition, true);
                }

                // If no point was found, the model centroid is used when the model has selectable
                // objects; otherwise the origin is used.
                if (!pCenter.HasValue && VA.Controller.Project.Model.AllSelectableObjects.Count() > 0)
                {
                    pCenter = new Point3D(centroid.X, centroid.Y, centroid.Z);
                }

                if (!pCenter.HasValue)
                {
                    pCenter = new Point3D(0, 0, 0);
                }

                Core.Geometry.Vector3D cameraDirection = new Core.Geometry.Vector3D(TargetCamera.LookDirection.X, TargetCamera.LookDirection.Y, TargetCamera.LookDirection.Z);
                IPoint3D bestPoint = new Core.Geometry.Point3D(pCenter.Value.X, pCenter.Value.Y, pCenter.Value.Z);
                // Starting at MaxValue lets the first candidate win. Strict less-than keeps the
                // earlier candidate on ties, so nodes beat vertices, members, plates and areas at
                // equal distance. With no candidates, the result stays at pCenter.
                double distance = double.MaxValue;
                // Line through the picked point along the camera's look direction; each candidate
                // is scored by its distance from the infinite extension of this line.
                ILine3D cameraLine = new Line3D(cameraDirection, bestPoint, 100);
                foreach (Node vertex in VA.Controller.Project.Model.AllNodes)
                {
                    if (cameraLine.InfiniteLineIntersectionPoint(vertex).DistanceTo(vertex) < distance)
                    {
                        distance = cameraLine.InfiniteLineIntersectionPoint(vertex).DistanceTo(vertex);
                        bestPoint = vertex;
                    }
                }

                foreach (Vertex vertex in VA.Controller.Project.Model.Vertices)
                {
                    if (cameraLine.InfiniteLineIntersectionPoint(vertex).DistanceTo(vertex) < distance)
                    {
                        distance = cameraLine.InfiniteLineIntersectionPoint(vertex).DistanceTo(vertex);
                        bestPoint = vertex;
                    }
                }

                foreach (Member member in VA.Controller.Project.Model.Members)
                {
                    // Members are scored by their midpoint.
                    Core.Geometry.Point3D midPoint = member.PointAtRatio(0.5);
                    if (cameraLine.InfiniteLineIntersectionPoint(midPoint).DistanceTo(midPoint) < distance)
                    {
                        distance = cameraLine.InfiniteLineIntersectionPoint(midPoint).DistanceTo(midPoint);
                        bestPoint = midPoint;
                    }
                }

                foreach (Plate plate in VA.Controller.Project.Model.Plates)
                {
                    // Plates, and areas below, are scored by their centroid.
                    IPoint3D centroidPoint = plate.Centroid;
                    if (cameraLine.InfiniteLineIntersectionPoint(centroidPoint).DistanceTo(centroidPoint) < distance)
                    {
                        distance = cameraLine.InfiniteLineIntersectionPoint(centroidPoint).DistanceTo(centroidPoint);
                        bestPoint = centroidPoint;
                    }
                }

                foreach (Area area in VA.Controller.Project.Model.Areas)
                {
                    IPoint3D centroidPoint = area.Centroid;
                    if (cameraLine.InfiniteLineIntersectionPoint(centroidPoint).DistanceTo(centroidPoint) < distance)
                    {
                        distance = cameraLine.InfiniteLineIntersectionPoint(centroidPoint).DistanceTo(centroidPoint);
                        bestPoint = centroidPoint;
                    }
                }

                pCenter = new Point3D(bestPoint.X, bestPoint.Y, bestPoint.Z);
            }

            // The base processing runs whatever the vertical direction.
            base.StartMouseProcessing(mousePosition);
        }

        private Point3D? GetGlobalCoordinate(Point p)
        {
            // Only the ray origin is kept; the result is null when the camera cannot build a ray
            // for the point.
            if (TargetCamera.CreateMouseRay3D(p, out var origin, out var direction))
            {
                return new Point3D(origin.X, origin.Y, origin.Z);
            }

            return null;
        }

        protected override void EndMouseProcessing()
        {
            // Clearing the axes makes RotateCamera recompute them if it runs before the next
            // StartMouseProcessing.
            pCenter = null;
            pGlobalX = null;
            pGlobalY = null;
            xAxis = null;
            yAxis = null;
            base.EndMouseProcessing();

            // Any cursor override set during the drag is removed.
            Mouse.OverrideCursor = null;
            ((System.Windows.Controls.Grid)Parent).Cursor = Cursors.Arrow;
        }

        private void UpdateAxes()
        {
            mModelCenter = VA.Controller.Project.Model.GeometricCentroid;

            // The screen centre plus points 100 pixels right and 100 pixels down; the differences
            // of their ray origins give world directions matching screen right and screen down.
            Point p0 = new Point(mParent.ActualWidth / 2, mParent.ActualHeight / 2);
            Point px = new Point(mParent.ActualWidth / 2 + 100, mParent.ActualHeight / 2);
            Point py = new Point(mParent.ActualWidth / 2, mParent.ActualHeight / 2 + 100);
            Point3D? gp0 = GetGlobalCoordinate(p0);
            pGlobalX = GetGlobalCoordinate(px);
            pGlobalY = GetGlobalCoordinate(py);

            // The axes change only when all three rays succeed; otherwise the earlier values
            // remain.
            if (gp0 != null && pGlobalX != null && pGlobalY != null)
            {
                xAxis = new Vector3D(pGlobalX.Value.X - gp0.Value.X, pGlobalX.Value.Y - gp0.Value.Y, pGlobalX.Value.Z - gp0.Value.Z);
                xAxis.Value.Normalize();
                yAxis = new Vector3D(pGlobalY.Value.X - gp0.Value.X, pGlobalY.Value.Y - gp0.Value.Y, pGlobalY.Value.Z - gp0.Value.Z);
                yAxis.Value.Normalize();
            }
        }

        public override void RotateCamera(double mouseDx, double mouseDy)
        {
            if (VA.Controller.Project.Criteria.VerticalDirection == Cartesian.Z)
            {
                if (xAxis == null || yAxis == null)
                {
                    UpdateAxes();
                }

                // Rotation is skipped when the camera is not a TargetPositionCamera, or when the
                // event source has zero or NaN width, as it does before layout.
                if (this.TargetCamera is TargetPositionCamera sphericalCamera && this.EventsSourceElement != null && !this.EventsSourceElement.ActualWidth.IsZero() && !double.IsNaN(this.EventsSourceElement.ActualWidth))
                {
                    AboutCGRotation(sphericalCamera, mouseDx, mouseDy);
                }
            }
            else
            {
                base.RotateCamera(mouseDx, mouseDy);
            }
        }

        private void AboutCGRotation(TargetPositionCamera sphericalCamera, double mouseDx, double mouseDy)
        {
            // The pivot is the centroid stored by UpdateAxes.
            Point3D center = new Point3D(mModelCenter.X, mModelCenter.Y, mModelCenter.Z);

            if (yAxis != null)
            {
                if (yAxis.Value.Length > 0)
                {
                    // Horizontal motion turns about the screen-down axis at 0.125 degrees per
                    // pixel, so a 40-pixel drag turns 5 degrees. Zero-length axes are skipped
                    // because they define no rotation.
                    RotateAboutAxis(sphericalCamera, center, yAxis.Value, mouseDx * 0.125);
                }
            }

            if (xAxis != null)
            {
                if (xAxis.Value.Length > 0)
                {
                    // Vertical motion is negated and turns about the screen-right axis at the same
                    // rate.
                    RotateAboutAxis(sphericalCamera, center, xAxis.Value, -mouseDy * 0.125);
                }
            }
        }

        private void RotateAboutAxis(TargetPositionCamera sphericalCamera, Point3D p, Vector3D axis, double amount)
        {
            // The pivot's screen position before the turn, compared below with its position after.
            Point p1 = sphericalCamera.Point3DTo2D(p);

            Point3D position = sphericalCamera.CurrentCamera.Position;
            Vector3D delta = new Vector3D(position.X - p.X, position.Y - p.Y, position.Z - p.Z);
            var cameraMatrix = GraphicsMathUtils.GetViewMatrix(sphericalCamera.CurrentCamera);
            // Multiplies the axis by the 3x3 rotation part of the view matrix, expressing it in
            // camera space before the quaternion is built.
            double x = axis.X * cameraMatrix.M11 + axis.Y * cameraMatrix.M21 + axis.Z * cameraMatrix.M31;
            double y = axis.X * cameraMatrix.M12 + axis.Y * cameraMatrix.M22 + axis.Z * cameraMatrix.M32;
            double z = axis.X * cameraMatrix.M13 + axis.Y * cameraMatrix.M23 + axis.Z * cameraMatrix.M33;
            // The view matrix is shifted by the camera-to-pivot offset, then turned by amount
            // degrees about the transformed axis.
            cameraMatrix.Translate(delta);
            cameraMatrix.Rotate(new Quaternion(new Vector3D(x, y, z), amount));
            GraphicsMathUtils.GetCameraSettings(cameraMatrix, out Vector3D newDirection, out Vector3D newUpVector, out Point3D newPosition);
            // The camera takes only the resulting orientation, converted to heading, attitude and
            // bank.
            CameraUtils.CalculateCameraAngles(newUpVector, newDirection, out double heading, out double attitude, out double bank);
            sphericalCamera.Attitude = attitude;
            sphericalCamera.Heading = heading;
            sphericalCamera.Bank = bank;

            // The pivot's screen shift caused by the turn is passed to MoveCamera.
            Point p2 = sphericalCamera.Point3DTo2D(p);
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;

            MoveCamera(dx, dy);
        }

        /// <summary>
        /// Rolls the view by angle degrees about the look direction, through the ray origin under a
        /// screen point; the twist gesture uses it. It does nothing when that ray cannot be built,
        /// or when the camera or element fails the same checks as mouse rotation.
        /// </summary>
        public void RotateCamera(double angle, Point center)
        {
            if (this.TargetCamera is TargetPositionCamera sphericalCamera && this.EventsSourceElement != null && !this.EventsSourceElement.ActualWidth.IsZero() && !double.IsNaN(this.EventsSourceElement.ActualWidth))
            {
                Vector3D cameraDirection = sphericalCamera.LookDirection;
                Point3D? globalCenter = GetGlobalCoordinate(center);
                if (globalCenter.HasValue)
                {
                    cameraDirection.Normalize();
                    RotateAboutAxis(sphericalCamera, globalCenter.Value, cameraDirection, angle);
                }
            }
        }
    }
}
