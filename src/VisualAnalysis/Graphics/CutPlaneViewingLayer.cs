/*
 * Draws one oriented box in a 3D layer as a translucent red solid with a black wire outline.
 * ShowBox empties the layer and builds both visuals from the same center, size and rotation, so
 * the outline traces the solid, then adds both to the layer's children.
 */
using Ab3d.Visuals;
using IXRARIX.Core.Geometry;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Graphics.Plotting;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using WW.Math;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public class CutPlaneViewingLayer : GraphicObjectLayer
    {
        public CutPlaneViewingLayer()
            : base("Cut Plane View Layer", null, "true", null, "")
        {
        }

        /// <summary>
        /// Show an OBB rotated in space.
        /// </summary>
        public void ShowBox(IOrientedBox b)
        {
            // Each call replaces the previous contents, so the layer holds only the box from the
            // latest call.
            Children.Clear();

            WireBoxVisual3D gbox = new WireBoxVisual3D();
            BoxVisual3D gboxfilledvisual = new BoxVisual3D();
            gboxfilledvisual.CenterPosition = new System.Windows.Media.Media3D.Point3D(b.Center.X, b.Center.Y, b.Center.Z);
            gbox.CenterPosition = gboxfilledvisual.CenterPosition;
            // Every dimension grows by 0.1. For example, 2 × 1 × 3 becomes 2.1 × 1.1 × 3.1.
            gboxfilledvisual.Size = new System.Windows.Media.Media3D.Size3D(b.Width + 0.1, b.Height + 0.1, b.Depth + 0.1);
            gbox.Size = gboxfilledvisual.Size;
            System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
            brush.Opacity = 0.15;
            gboxfilledvisual.Material = new DiffuseMaterial(brush);
            // Back faces use the same translucent material so that faces turned away from the
            // camera are still drawn.
            gboxfilledvisual.BackMaterial = gboxfilledvisual.Material;
            gbox.LineColor = System.Windows.Media.Colors.Black;
            gbox.LineThickness = 1;
            // WPF quaternions take their angles in degrees, so each radian angle is converted. In
            // the product Z·Y·X the X rotation is applied first, then Y, then Z.
            QuaternionRotation3D quat = new System.Windows.Media.Media3D.QuaternionRotation3D(
                new System.Windows.Media.Media3D.Quaternion(new System.Windows.Media.Media3D.Vector3D(0, 0, 1), 180.0 * b.OrientationAngles.Z / Math.PI) *
                new System.Windows.Media.Media3D.Quaternion(new System.Windows.Media.Media3D.Vector3D(0, 1, 0), 180.0 * b.OrientationAngles.Y / Math.PI) *
                new System.Windows.Media.Media3D.Quaternion(new System.Windows.Media.Media3D.Vector3D(1, 0, 0), 180.0 * b.OrientationAngles.X / Math.PI));
            gboxfilledvisual.Transform = new System.Windows.Media.Media3D.RotateTransform3D(quat);
            // The wire box shares the solid's transform, so both visuals rotate together.
            gbox.Transform = gboxfilledvisual.Transform;
            Children.Add(gboxfilledvisual);
            Children.Add(gbox);
        }
    }
}
