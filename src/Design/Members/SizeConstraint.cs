/*
 * Bounds depth and width, each by an on/off flag plus an optional minimum and maximum. The getters
 * hide the bounds while a flag is off, and each With... method returns a new instance with one
 * field changed. Equality and hashing use the raw fields, so two constraints that both read as
 * unconstrained still differ if their hidden bounds differ. Write and Read store the six fields in
 * one fixed order, with the optional helpers carrying the nullable bounds.
 */
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members
{
    /// <summary>
    /// The depth and width range a design search may pick shapes from. Each dimension is limited
    /// only while its constraint is on; then a missing minimum or maximum sets no bound on that
    /// side. Turning a constraint off keeps its values for when it is turned on again, but they
    /// read as null meanwhile. Immutable; the With... methods return copies.
    /// </summary>
    public sealed class SizeConstraint
    {
        /// <summary>
        /// Neither dimension is limited.
        /// </summary>
        public static readonly SizeConstraint None = new SizeConstraint(false, null, null, false, null, null);

        private readonly bool mLimitDepth;
        private readonly double? mMinDepth;
        private readonly double? mMaxDepth;
        private readonly bool mLimitWidth;
        private readonly double? mMinWidth;
        private readonly double? mMaxWidth;

        private SizeConstraint(bool limitDepth, double? minDepth, double? maxDepth, bool limitWidth, double? minWidth, double? maxWidth)
        {
            mLimitDepth = limitDepth;
            mMinDepth = minDepth;
            mMaxDepth = maxDepth;
            mLimitWidth = limitWidth;
            mMinWidth = minWidth;
            mMaxWidth = maxWidth;
        }

        public bool HasDepthConstraint => mLimitDepth;

        public bool HasWidthConstraint => mLimitWidth;

        /// <summary>
        /// Example: on None, WithMinimumDepth(12) still leaves MinimumDepth null because the depth
        /// flag is off; a following WithConstrainedDepth() makes it 12.
        /// </summary>
        public double? MinimumDepth => mLimitDepth ? mMinDepth : null;

        public double? MaximumDepth => mLimitDepth ? mMaxDepth : null;

        public double? MinimumWidth => mLimitWidth ? mMinWidth : null;

        public double? MaximumWidth => mLimitWidth ? mMaxWidth : null;

        public SizeConstraint WithConstrainedDepth() => new SizeConstraint(true, mMinDepth, mMaxDepth, mLimitWidth, mMinWidth, mMaxWidth);

        public SizeConstraint WithUnConstrainedDepth() => new SizeConstraint(false, mMinDepth, mMaxDepth, mLimitWidth, mMinWidth, mMaxWidth);

        /// <summary>
        /// Sets the bound without turning the limit on; a caller that wants it applied also calls
        /// WithConstrainedDepth, in either order.
        /// </summary>
        public SizeConstraint WithMinimumDepth(double depth) => new SizeConstraint(mLimitDepth, depth, mMaxDepth, mLimitWidth, mMinWidth, mMaxWidth);

        public SizeConstraint WithMaximumDepth(double depth) => new SizeConstraint(mLimitDepth, mMinDepth, depth, mLimitWidth, mMinWidth, mMaxWidth);

        public SizeConstraint WithConstrainedWidth() => new SizeConstraint(mLimitDepth, mMinDepth, mMaxDepth, true, mMinWidth, mMaxWidth);

        public SizeConstraint WithUnConstrainedWidth() => new SizeConstraint(mLimitDepth, mMinDepth, mMaxDepth, false, mMinWidth, mMaxWidth);

        public SizeConstraint WithMinimumWidth(double width) => new SizeConstraint(mLimitDepth, mMinDepth, mMaxDepth, mLimitWidth, width, mMaxWidth);

        public SizeConstraint WithMaximumWidth(double width) => new SizeConstraint(mLimitDepth, mMinDepth, mMaxDepth, mLimitWidth, mMinWidth, width);

        public override bool Equals(object obj)
            => obj is SizeConstraint other && mLimitDepth == other.mLimitDepth && mMinDepth == other.mMinDepth && mMaxDepth == other.mMaxDepth
               && mLimitWidth == other.mLimitWidth && mMinWidth == other.mMinWidth && mMaxWidth == other.mMaxWidth;

        /// <summary>
        /// Hashes the same six fields Equals compares, so equal instances always hash alike.
        /// </summary>
        public override int GetHashCode() => (mLimitDepth, mMinDepth, mMaxDepth, mLimitWidth, mMinWidth, mMaxWidth).GetHashCode();

        /// <summary>
        /// This order is the stream format, and Read takes the six values back in it; nullable
        /// bounds go through WriteOptional, paired with ReadOptional there.
        /// </summary>
        public void Write(BinaryWriter stream)
        {
            stream.Write(mLimitDepth);
            stream.WriteOptional(mMinDepth);
            stream.WriteOptional(mMaxDepth);
            stream.Write(mLimitWidth);
            stream.WriteOptional(mMinWidth);
            stream.WriteOptional(mMaxWidth);
        }

        public static SizeConstraint Read(BinaryReader stream)
            => new SizeConstraint(stream.ReadBoolean(), stream.ReadOptional(), stream.ReadOptional(), stream.ReadBoolean(), stream.ReadOptional(), stream.ReadOptional());
    }
}
