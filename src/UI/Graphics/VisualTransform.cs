using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// The placing transform of a visual's geometry, built from parts chosen by <see cref="ETTransformType"/> and
    /// applied in this order: selection scaling (about Centroid), pixel scaling (geometry drawn in pixels is scaled
    /// by the current world size of a pixel), line placement (a unit geometry along local Z from 0 to 1 is
    /// stretched onto a line), rotation, and the offset to the object's position.
    /// </summary>
    public class VisualTransform
    {
        /// <summary>The parts a transform has.</summary>
        [Flags]
        public enum ETTransformType
        {
            NONE = 0,
            /// <summary>Moves the geometry to the object's position.</summary>
            OFFSET_TRANSFORM = 1,
            /// <summary>Geometry is in pixels on all axes.</summary>
            PIXEL_ALL_TRANFORM = 2,
            /// <summary>Geometry is in pixels on X and Y only (Z in world units).</summary>
            PIXEL_XY_TRANSFORM = 4,
            /// <summary>A unit line along Z placed onto a line; its section is in pixels.</summary>
            LINE_TRANSFORM = 8,
            /// <summary>A unit line along Z placed onto a line; its section is in world units.</summary>
            SHAPE_LINE_TRANSFORM = 16,
            /// <summary>Selected objects grow on all axes.</summary>
            SELECTION_ALL_EXPANDER = 32,
            /// <summary>Selected objects grow a little on X and Y.</summary>
            SMALL_SELECTION_XY_EXPANDER = 64,
            /// <summary>Selected objects grow a lot on X and Y.</summary>
            BIG_SELECTION_XY_EXPANDER = 128,
            /// <summary>Selected objects shrink (drawn inside their outline).</summary>
            SELECTION_SHRINK_TRANSFORM = 256
        }

        /// <summary>Part of a member's length cut off at each end when members are drawn shrunk.</summary>
        public static double axialShrink = 0.05;

        /// <summary>Current world size of a pixel, applied to every transform with pixel parts.</summary>
        private static double mPixelSize = 1;

        private static readonly List<WeakReference<VisualTransform>> mPixelTransforms = new List<WeakReference<VisualTransform>>();

        private readonly ETTransformType mType;
        private readonly Transform3DGroup mGroup = new Transform3DGroup();
        private readonly ScaleTransform3D mSelectionScale = new ScaleTransform3D();
        private readonly ScaleTransform3D mPixelScale = new ScaleTransform3D();
        private readonly MatrixTransform3D mLine = new MatrixTransform3D();
        private readonly MatrixTransform3D mRotation = new MatrixTransform3D();
        private readonly TranslateTransform3D mOffset = new TranslateTransform3D();
        private bool mSelected;
        private bool mLinePixelSection;
        private Point3D mLineStart;
        private Point3D mLineEnd;
        private IVector3D mLineY;
        private bool mLineShrink;
        private double mLineSectionScale = 1;
        private bool mHaveLine;

        //----------------------------------------------------------------------------------------
        public VisualTransform() : this(ETTransformType.OFFSET_TRANSFORM)
        {
        }

        //----------------------------------------------------------------------------------------
        public VisualTransform(ETTransformType type)
        {
            mType = type;
            mGroup.Children.Add(mSelectionScale);
            mGroup.Children.Add(mPixelScale);
            mGroup.Children.Add(mLine);
            mGroup.Children.Add(mRotation);
            mGroup.Children.Add(mOffset);
            if (HasPixelPart)
            {
                mPixelTransforms.Add(new WeakReference<VisualTransform>(this));
            }
            ApplyPixelSize();
        }

        private bool Has(ETTransformType part) => (mType & part) != 0;

        private bool HasPixelPart => Has(ETTransformType.PIXEL_ALL_TRANFORM) || Has(ETTransformType.PIXEL_XY_TRANSFORM) || Has(ETTransformType.LINE_TRANSFORM);

        /// <summary>The whole transform (a Transform3DGroup).</summary>
        public Transform3D Transform => mGroup;

        /// <summary>
        /// True once a position, rotation or line has been given; visuals may also set it themselves to mark their
        /// transform as placed (or not yet placed).
        /// </summary>
        public bool HasBeenSet { get; set; }

        /// <summary>The point selection scaling is centred on.</summary>
        public Vector3D Centroid { get; set; }

        //----------------------------------------------------------------------------------------
        /// <summary>Moves the geometry's origin to (x, y, z).</summary>
        public void UpdatePosition(double x, double y, double z)
        {
            mOffset.OffsetX = x;
            mOffset.OffsetY = y;
            mOffset.OffsetZ = z;
            HasBeenSet = true;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Turns the geometry so that its direction unrotated points along rotated.</summary>
        public void UpdateRotation(IVector3D unrotated, IVector3D rotated)
        {
            mRotation.Matrix = SingleAxisRotation(unrotated, rotated).Value;
            HasBeenSet = true;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>
        /// Places a unit line geometry (along local Z from 0 to 1) from start to end with its local Y along localY.
        /// The section (local X/Y) is in pixels when rotated (a pixel-sized section, e.g. a load arrow), else in world
        /// units, and is scaled by sectionScale;
        /// with shrink each end is pulled in by axialShrink of the length.
        /// </summary>
        public void UpdateLineLocation(Point3D start, Point3D end, IVector3D localY, bool rotated = false, bool shrink = false, double sectionScale = 1.0)
        {
            mLineStart = start;
            mLineEnd = end;
            mLineY = localY;
            mLinePixelSection = rotated;
            mLineShrink = shrink;
            mLineSectionScale = sectionScale;
            mHaveLine = true;
            ApplyLine();
            HasBeenSet = true;
        }

        private void ApplyLine()
        {
            if (!mHaveLine) { return; }
            Point3D start = mLineStart, end = mLineEnd;
            Vector3D along = end - start;
            if (mLineShrink)
            {
                start += along * axialShrink;
                end -= along * axialShrink;
                along = end - start;
            }
            double length = along.Length;
            bool pixels = mLinePixelSection || Has(ETTransformType.LINE_TRANSFORM);
            double section = mLineSectionScale * (pixels ? mPixelSize : 1);
            Matrix3D frame = LineFrame(start, end, mLineY);
            var scale = new Matrix3D();
            scale.Scale(new Vector3D(section, section, length));
            mLine.Matrix = scale * frame;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Grows (or for SELECTION_SHRINK_TRANSFORM shrinks) the geometry while its object is selected.</summary>
        public void UpdateSelection(bool selected)
        {
            mSelected = selected;
            double all = 1, xy = 1;
            if (selected)
            {
                if (Has(ETTransformType.SELECTION_ALL_EXPANDER)) { all = 1.5; }
                if (Has(ETTransformType.SMALL_SELECTION_XY_EXPANDER)) { xy = 1.3; }
                if (Has(ETTransformType.BIG_SELECTION_XY_EXPANDER)) { xy = 2.0; }
                if (Has(ETTransformType.SELECTION_SHRINK_TRANSFORM)) { all = 0.8; }
            }
            mSelectionScale.CenterX = Centroid.X;
            mSelectionScale.CenterY = Centroid.Y;
            mSelectionScale.CenterZ = Centroid.Z;
            mSelectionScale.ScaleX = all * xy;
            mSelectionScale.ScaleY = all * xy;
            mSelectionScale.ScaleZ = all;
        }

        private void ApplyPixelSize()
        {
            double x = 1, y = 1, z = 1;
            if (Has(ETTransformType.PIXEL_ALL_TRANFORM))
            {
                x = y = z = mPixelSize;
            }
            else if (Has(ETTransformType.PIXEL_XY_TRANSFORM))
            {
                x = y = mPixelSize;
            }
            mPixelScale.ScaleX = x;
            mPixelScale.ScaleY = y;
            mPixelScale.ScaleZ = z;
            ApplyLine();
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Sets the world size of a pixel and rescales every transform drawn in pixels.</summary>
        public static void UpdatePixelSize(double pixelSize)
        {
            mPixelSize = pixelSize;
            for (int i = mPixelTransforms.Count - 1; i >= 0; i--)
            {
                if (mPixelTransforms[i].TryGetTarget(out VisualTransform t)) { t.ApplyPixelSize(); }
                else { mPixelTransforms.RemoveAt(i); }
            }
        }

        //----------------------------------------------------------------------------------------
        /// <summary>Puts every part of the transform back to identity.</summary>
        public static void ClearTransform(VisualTransform transform)
        {
            if (transform == null) { return; }
            transform.mHaveLine = false;
            transform.mLine.Matrix = Matrix3D.Identity;
            transform.mRotation.Matrix = Matrix3D.Identity;
            transform.mOffset.OffsetX = transform.mOffset.OffsetY = transform.mOffset.OffsetZ = 0;
            transform.UpdateSelection(false);
            transform.HasBeenSet = false;
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The rotation that turns local Z onto the direction from start to end (shortest turn).</summary>
        public static RotateTransform3D LineRotationTransform(Point3D start, Point3D end)
        {
            return new RotateTransform3D(ShortestRotation(new Vector3D(0, 0, 1), end - start));
        }

        //----------------------------------------------------------------------------------------
        /// <summary>
        /// The rotation that turns local Z onto the line n1→n2 and local Y onto localY (the member's beta angle),
        /// after the extra rotation offsetRotation (may be null).
        /// </summary>
        public static Transform3D BetaAngleRotationTransform(Point3D n1, Point3D n2, IVector3D localY, RotateTransform3D offsetRotation)
        {
            Matrix3D frame = LineFrame(new Point3D(), (Point3D)(n2 - n1), localY);
            if (offsetRotation != null) { frame = offsetRotation.Value * frame; }
            return new MatrixTransform3D(frame);
        }

        //----------------------------------------------------------------------------------------
        /// <summary>The shortest rotation that turns the direction from onto the direction to.</summary>
        public static Transform3D SingleAxisRotation(IVector3D from, IVector3D to)
        {
            return new RotateTransform3D(ShortestRotation(new Vector3D(from.X, from.Y, from.Z), new Vector3D(to.X, to.Y, to.Z)));
        }

        private static Rotation3D ShortestRotation(Vector3D from, Vector3D to)
        {
            if (from.LengthSquared == 0 || to.LengthSquared == 0) { return Rotation3D.Identity; }
            from.Normalize();
            to.Normalize();
            Vector3D axis = Vector3D.CrossProduct(from, to);
            double dot = Math.Max(-1, Math.Min(1, Vector3D.DotProduct(from, to)));
            if (axis.LengthSquared < 1e-20)
            {
                if (dot > 0) { return Rotation3D.Identity; }
                // Opposite directions: half a turn about any perpendicular.
                axis = Vector3D.CrossProduct(from, Math.Abs(from.X) < 0.9 ? new Vector3D(1, 0, 0) : new Vector3D(0, 1, 0));
            }
            return new AxisAngleRotation3D(axis, Math.Acos(dot) * 180 / Math.PI);
        }

        /// <summary>
        /// Matrix taking local axes to a line's frame: Z along start→end, Y along localY made perpendicular to it,
        /// X = Y × Z, origin at start.
        /// </summary>
        private static Matrix3D LineFrame(Point3D start, Point3D end, IVector3D localY)
        {
            Vector3D z = end - start;
            if (z.LengthSquared == 0) { z = new Vector3D(0, 0, 1); }
            z.Normalize();
            Vector3D y = localY != null ? new Vector3D(localY.X, localY.Y, localY.Z) : new Vector3D();
            y -= z * Vector3D.DotProduct(y, z);
            if (y.LengthSquared < 1e-20)
            {
                y = Vector3D.CrossProduct(z, Math.Abs(z.X) < 0.9 ? new Vector3D(1, 0, 0) : new Vector3D(0, 1, 0));
            }
            y.Normalize();
            Vector3D x = Vector3D.CrossProduct(y, z);
            return new Matrix3D(
                x.X, x.Y, x.Z, 0,
                y.X, y.Y, y.Z, 0,
                z.X, z.Y, z.Z, 0,
                start.X, start.Y, start.Z, 1);
        }
    }
}
