using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Ab3d.Cameras;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.UI.Graphics.Objects
{
    /// <summary>
    /// An axis triad at the origin: three coloured arrows along X, Y and Z (or along given X and Y directions, Z
    /// being their cross product), optionally labelled "X", "Y" and "Z". The labels are flat squares turned to face the
    /// camera by <see cref="UpdateText"/>. Sizes are in the units of the transform put on <see cref="ModelGroup"/>
    /// (the owner scales the triad to screen pixels).
    /// </summary>
    public class UnitCoordinateAxisSystem
    {
        private readonly double mLength;
        private readonly double mOffset;
        private readonly double mFontSize;
        private readonly List<(GeometryModel3D label, Vector3D axis)> mLabels = new List<(GeometryModel3D, Vector3D)>();

        /// <param name="length">Length of each arrow.</param>
        /// <param name="thickness">Shaft thickness of the arrows.</param>
        /// <param name="showText">True to label the arrows.</param>
        /// <param name="xColor">Colour of the X arrow and label.</param>
        /// <param name="yColor">Colour of the Y arrow and label.</param>
        /// <param name="zColor">Colour of the Z arrow and label.</param>
        /// <param name="parent">The visual the triad is drawn for.</param>
        /// <param name="segments">Segments around the arrow shafts.</param>
        /// <param name="fontSize">Height of the labels.</param>
        /// <param name="pixelSize">The world size of one screen pixel when the triad was made.</param>
        /// <param name="offset">Distance from the origin at which the arrows start.</param>
        /// <param name="xAxis">Direction of the X arrow (null: global X).</param>
        /// <param name="yAxis">Direction of the Y arrow (null: global Y).</param>
        public UnitCoordinateAxisSystem(double length, double thickness, bool showText, Color xColor, Color yColor, Color zColor,
                                        Visual3D parent, int segments, double fontSize, double pixelSize,
                                        double offset = 0.0, IVector3D xAxis = null, IVector3D yAxis = null)
        {
            mLength = length;
            mOffset = offset;
            mFontSize = fontSize;
            Parent = parent;
            PixelSize = pixelSize;

            Vector3D x = xAxis == null ? new Vector3D(1, 0, 0) : new Vector3D(xAxis.X, xAxis.Y, xAxis.Z);
            Vector3D y = yAxis == null ? new Vector3D(0, 1, 0) : new Vector3D(yAxis.X, yAxis.Y, yAxis.Z);
            x.Normalize();
            y.Normalize();
            Vector3D z = Vector3D.CrossProduct(x, y);
            z.Normalize();

            ModelGroup = new Model3DGroup();
            addAxis(x, xColor, "X", thickness, segments, showText);
            addAxis(y, yColor, "Y", thickness, segments, showText);
            addAxis(z, zColor, "Z", thickness, segments, showText);
        }

        /// <summary>
        /// The arrows and labels; the owner sets its Transform.
        /// </summary>
        public Model3DGroup ModelGroup { get; }

        /// <summary>
        /// The visual the triad is drawn for.
        /// </summary>
        public Visual3D Parent { get; }

        /// <summary>
        /// The world size of one screen pixel when the triad was made.
        /// </summary>
        public double PixelSize { get; }

        /// <summary>
        /// Turns the labels to face the camera, each just beyond the tip of its arrow.
        /// </summary>
        public void UpdateText(TargetPositionCamera camera)
        {
            ProjectionCamera current = camera?.CurrentCamera;
            if (current == null)
                return;

            Vector3D look = current.LookDirection;
            Vector3D up = current.UpDirection;
            look.Normalize();
            Vector3D right = Vector3D.CrossProduct(look, up);
            if (right.LengthSquared < 1e-12)
                return;
            right.Normalize();
            up = Vector3D.CrossProduct(right, look);
            up.Normalize();

            foreach (var (label, axis) in mLabels)
                label.Geometry = labelQuad(axis, right, up);
        }

        private void addAxis(Vector3D axis, Color color, string text, double thickness, int segments, bool showText)
        {
            var material = new DiffuseMaterial(new SolidColorBrush(color));
            material.Freeze();

            MeshGeometry3D arrow = BaseVisual3D.Arrow(axis, mLength - mOffset, thickness, false, segments);
            var arrowModel = new GeometryModel3D(arrow, material) { BackMaterial = material };
            if (mOffset != 0.0)
                arrowModel.Transform = new TranslateTransform3D(axis * mOffset);
            ModelGroup.Children.Add(arrowModel);

            if (!showText)
                return;

            var formatted = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                                              new Typeface("Arial"), mFontSize, Brushes.Black, 1.0);
            var drawing = new GeometryDrawing(new SolidColorBrush(color), null, formatted.BuildGeometry(new Point(0, 0)));
            var brush = new DrawingBrush(drawing) { Stretch = Stretch.Uniform };
            brush.Freeze();
            var labelMaterial = new DiffuseMaterial(brush);
            labelMaterial.Freeze();

            var label = new GeometryModel3D(labelQuad(axis, new Vector3D(1, 0, 0), new Vector3D(0, 1, 0)), labelMaterial)
            {
                BackMaterial = labelMaterial
            };
            mLabels.Add((label, axis));
            ModelGroup.Children.Add(label);
        }

        /// <summary>
        /// A square of the font size in the plane of right and up, centred one font size beyond the arrow's tip.
        /// </summary>
        private MeshGeometry3D labelQuad(Vector3D axis, Vector3D right, Vector3D up)
        {
            Point3D center = new Point3D() + axis * (mLength + mFontSize);
            Vector3D r = right * (mFontSize / 2);
            Vector3D u = up * (mFontSize / 2);
            var mesh = new MeshGeometry3D();
            mesh.Positions.Add(center - r - u);
            mesh.Positions.Add(center + r - u);
            mesh.Positions.Add(center + r + u);
            mesh.Positions.Add(center - r + u);
            mesh.TextureCoordinates.Add(new Point(0, 1));
            mesh.TextureCoordinates.Add(new Point(1, 1));
            mesh.TextureCoordinates.Add(new Point(1, 0));
            mesh.TextureCoordinates.Add(new Point(0, 0));
            foreach (int i in new[] { 0, 1, 2, 0, 2, 3 })
                mesh.TriangleIndices.Add(i);
            return mesh;
        }
    }
}
