using System;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// A direction or offset in space that never changes once made.
    /// </summary>
    public sealed class ImmutableVector : IVector3D
    {
        private readonly double mX;
        private readonly double mY;
        private readonly double mZ;

        public ImmutableVector(double x, double y, double z)
        {
            mX = x;
            mY = y;
            mZ = z;
        }

        public static ImmutableVector GlobalX { get; } = new ImmutableVector(1, 0, 0);

        public static ImmutableVector GlobalY { get; } = new ImmutableVector(0, 1, 0);

        public static ImmutableVector GlobalZ { get; } = new ImmutableVector(0, 0, 1);

        public double X => mX;

        public double Y => mY;

        public double Z => mZ;

        public double Length => Math.Sqrt(mX * mX + mY * mY + mZ * mZ);

        /// <summary>
        /// True when the vector points along the global axis: its other two components are zero
        /// and it has a length. With eitherSense, pointing the negative way counts too.
        /// </summary>
        public bool IsAligned(Cartesian axis, bool eitherSense)
        {
            double along = axis == Cartesian.X ? mX : axis == Cartesian.Y ? mY : mZ;
            return !DoubleUtility.IsZero(Length) && DoubleUtility.Equals(Math.Abs(along), Length) && (eitherSense || along > 0);
        }

        /// <summary>
        /// "(1, 0, 0)", each component shown as a unitless number.
        /// </summary>
        public string PrintVector(ETUnitFormat format, int decimals, ETShowUnit showUnit)
            => "(" + Unit.show(ETUnit.UNITLESS_UNIT, mX, format, decimals, showUnit) + ", "
                   + Unit.show(ETUnit.UNITLESS_UNIT, mY, format, decimals, showUnit) + ", "
                   + Unit.show(ETUnit.UNITLESS_UNIT, mZ, format, decimals, showUnit) + ")";
    }
}
