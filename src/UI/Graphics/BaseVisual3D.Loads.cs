using System;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;

namespace IXRARIX.UI.Graphics
{
    /// <summary>Load drawing helpers of the visuals: arrows along lines, arrow placement, and load labels.</summary>
    public abstract partial class BaseVisual3D
    {
        //----------------------------------------------------------------------------------------
        /// <summary>
        /// Draws a uniform line load from p1 to p2 into group: arrows of loadArrowPixelLength × scale pixels pointing
        /// along direction (against it when reversed) at even spacing (the one at p2 only when lastArrow), joined at
        /// their tails; moments get double heads. transform, when given, is applied to the arrows. Returns the
        /// transform of the arrows.
        /// </summary>
        protected Transform3DGroup CreateUniformLineLoad(Point3D p1, Point3D p2, bool lastArrow, bool reversed, Vector3D direction, ref Model3DGroup group,
            double scale, bool isMoment = false, Transform3DGroup transform = null, bool drawAway = false)
        {
            CreateLinearLineLoad(p1, p2, lastArrow, reversed ? -scale : scale, reversed ? -scale : scale, direction, ref group, 1.0, isMoment, drawAway);
            return transform ?? new Transform3DGroup();
        }

        //----------------------------------------------------------------------------------------
        /// <summary>
        /// Draws a linearly varying line load from p1 (arrow length scale1) to p2 (scale2) into group; the scales are
        /// shares of loadArrowPixelLength × largeArrowLengthScale, negative ones point the other way.
        /// </summary>
        protected void CreateLinearLineLoad(Point3D p1, Point3D p2, bool lastArrow, double scale1, double scale2, Vector3D direction, ref Model3DGroup group,
            double largeArrowLengthScale = 1.0, bool isMoment = false, bool drawAway = false)
        {
            if (group == null) { group = new Model3DGroup(); }
            if (direction.LengthSquared == 0) { return; }
            direction.Normalize();
            double pixel = BaseGraphics.PixelSize;
            double fullLength = loadArrowPixelLength * largeArrowLengthScale * pixel;
            double length = (p2 - p1).Length;
            int n = loadArrowCount(length, fullLength);
            int last = lastArrow ? n : n - 1;
            Point3D? previousTail = null;
            for (int i = 0; i <= last; i++)
            {
                double t = n == 0 ? 0 : (double)i / n;
                Point3D at = p1 + (p2 - p1) * t;
                double s = scale1 + (scale2 - scale1) * t;
                if (Math.Abs(s) < 1e-12) { previousTail = at; continue; }
                Vector3D d = direction * Math.Sign(s);
                double arrowLength = Math.Abs(s) * fullLength;
                Point3D tail = drawAway ? at + d * arrowLength : at - d * arrowLength;
                MeshGeometry3D arrow = Arrow(drawAway ? -d : d, arrowLength, loadArrowPixelLineThickness * pixel, false, 4);
                if (isMoment) { MergeMeshGeometries(Arrow(drawAway ? -d : d, arrowLength * 0.8, loadArrowPixelLineThickness * pixel, false, 4), ref arrow); }
                group.Children.Add(new GeometryModel3D(arrow, myMaterial) { Transform = new TranslateTransform3D((Vector3D)tail) });
                if (previousTail.HasValue)
                {
                    group.Children.Add(new GeometryModel3D(Line(previousTail.Value, tail, loadArrowPixelLineThickness * pixel, 4), myMaterial));
                }
                previousTail = tail;
            }
        }

        //----------------------------------------------------------------------------------------
        /// <summary>
        /// Places a unit arrow model (drawn along +Z in pixels) at location pointing along direction, scaled by the
        /// world size of a pixel (when inPixels) times scale.
        /// </summary>
        protected void CreateUnitArrowTransform(GeometryModel3D model, Point3D location, Vector3D direction, bool inPixels = true, double scale = 1.0)
        {
            var group = new Transform3DGroup();
            double s = scale * (inPixels ? BaseGraphics.PixelSize : 1);
            group.Children.Add(new ScaleTransform3D(s, s, s));
            group.Children.Add(VisualTransform.SingleAxisRotation(new Core.Geometry.Vector3D(0, 0, 1), new Core.Geometry.Vector3D(direction.X, direction.Y, direction.Z)));
            group.Children.Add(new TranslateTransform3D((Vector3D)location));
            model.Transform = group;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Scale (lengthScale × the world size of a pixel) and turn of a unit arrow along +Z onto direction.</summary>
        protected Transform3DGroup CreateArrowTransformWOTranslate(double lengthScale, IVector3D direction)
        {
            var group = new Transform3DGroup();
            double s = BaseGraphics.PixelSize;
            group.Children.Add(new ScaleTransform3D(s, s, s * lengthScale));
            group.Children.Add(VisualTransform.SingleAxisRotation(new Core.Geometry.Vector3D(0, 0, 1), direction));
            return group;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>
        /// The pixel scaling of an arrow whose mesh already points along a global axis (no turn and
        /// no move): the world size of a pixel, times lengthScale along that axis.
        /// </summary>
        protected Transform3DGroup CreateArrowTransformWOTranslate(double lengthScale, Core.Interfaces.Cartesian axis)
        {
            var group = new Transform3DGroup();
            double s = BaseGraphics.PixelSize;
            group.Children.Add(new ScaleTransform3D(
                axis == Core.Interfaces.Cartesian.X ? s * lengthScale : s,
                axis == Core.Interfaces.Cartesian.Y ? s * lengthScale : s,
                axis == Core.Interfaces.Cartesian.Z ? s * lengthScale : s));
            return group;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Adds the move to (x, y, z) to transform and gives it to model.</summary>
        protected void TranslateArrowTransform(GeometryModel3D model, double x, double y, double z, Transform3DGroup transform)
        {
            transform.Children.Add(new TranslateTransform3D(x, y, z));
            model.Transform = transform;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Places a unit line model (along Z from 0 to 1, section in pixels) from begin to end, its section scaled by scale.</summary>
        protected void CreateLineTransform(GeometryModel3D model, Point3D begin, Point3D end, double scale)
        {
            var t = new VisualTransform(VisualTransform.ETTransformType.LINE_TRANSFORM);
            t.UpdateLineLocation(begin, end, null, true, false, scale);
            additionalVisualTransforms.Add(t);
            model.Transform = t.Transform;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The global direction of a degree of freedom, pointing the way of the value's sign.</summary>
        protected Core.Geometry.Vector3D GetVector(GlobalDOF dof, double magnitude)
        {
            double s = magnitude < 0 ? -1 : 1;
            switch (dof)
            {
                case GlobalDOF.DX:
                case GlobalDOF.RX:
                    return new Core.Geometry.Vector3D(s, 0, 0);
                case GlobalDOF.DY:
                case GlobalDOF.RY:
                    return new Core.Geometry.Vector3D(0, s, 0);
                default:
                    return new Core.Geometry.Vector3D(0, 0, s);
            }
        }

        //----------------------------------------------------------------------------------------
        /// <summary>
        /// The label of an arrow of pixelLength pixels ending at point along direction: prefix and the value in unit
        /// (the prefix alone when there is no value), at the arrow's tail (or, with atHead, at the point).
        /// </summary>
        protected GraphicText GetArrowText(IVector3D direction, Point3D point, double pixelLength, double? magnitude, string prefix, ETUnit unit, bool atHead = false)
        {
            var d = new Vector3D(direction.X, direction.Y, direction.Z);
            if (d.LengthSquared > 0) { d.Normalize(); }
            Point3D at = atHead ? point : point - d * pixelLength * BaseGraphics.PixelSize;
            return new GraphicText
            {
                Location3D = at,
                Paragraph = new[] { LabelText(prefix, magnitude, unit) }
            };
        }

        /// <summary>As GetArrowText, for a WPF direction.</summary>
        protected GraphicText GetArrowText(Vector3D direction, Point3D point, double pixelLength, double? magnitude, string prefix, ETUnit unit, bool atHead = false)
        {
            return GetArrowText(new Core.Geometry.Vector3D(direction.X, direction.Y, direction.Z), point, pixelLength, magnitude, prefix, unit, atHead);
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The label of a moment arc about a degree of freedom's axis at point, pixelLength pixels out.</summary>
        protected GraphicText GetArcText(GlobalDOF dof, Point3D point, double pixelLength, double? magnitude, string prefix, ETUnit unit)
        {
            return GetArcText(GetVector(dof, 1), point, pixelLength, magnitude, prefix, unit);
        }

        /// <summary>
        /// The label of a moment arc about the axis at point, pixelLength pixels out along it: prefix and the value in
        /// unit (the prefix alone when there is no value).
        /// </summary>
        protected GraphicText GetArcText(IVector3D axis, Point3D point, double pixelLength, double? magnitude, string prefix, ETUnit unit)
        {
            var d = new Vector3D(axis.X, axis.Y, axis.Z);
            if (d.LengthSquared > 0) { d.Normalize(); }
            Point3D at = point + d * pixelLength * BaseGraphics.PixelSize;
            return new GraphicText
            {
                Location3D = at,
                Paragraph = new[] { LabelText(prefix, magnitude, unit) }
            };
        }

        private static string LabelText(string prefix, double? magnitude, ETUnit unit)
        {
            return magnitude.HasValue ? prefix + Unit.show(unit, magnitude.Value) : prefix ?? "";
        }

        //----------------------------------------------------------------------------------------
        /// <summary>
        /// Adds text to a two-line label: to buf1 while it fits in lineLength characters, then to buf2; lineCount is
        /// the line being filled.
        /// </summary>
        protected void addToBuffers(ref string buf1, ref string buf2, int lineLength, ref int lineCount, string text)
        {
            if (string.IsNullOrEmpty(text)) { return; }
            if (lineCount <= 1)
            {
                if (buf1.Length > 0 && buf1.Length + 2 + text.Length > lineLength) { lineCount = 2; }
                else
                {
                    buf1 = buf1.Length == 0 ? text : buf1 + ", " + text;
                    return;
                }
            }
            buf2 = buf2.Length == 0 ? text : buf2 + ", " + text;
        }
    }
}
