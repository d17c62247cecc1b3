using System;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;

namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// A location that follows something moving, such as the point under the mouse, and raises
    /// <see cref="Changed"/> whenever it moves or is blanked. It starts undefined (no location);
    /// <see cref="NiceString"/> shows it in the <see cref="CoordinateSystem"/> for a status read-out.
    /// </summary>
    public class ChangingPoint : IPoint3D
    {
        private double mX = double.NaN;
        private double mY = double.NaN;
        private double mZ = double.NaN;
        private readonly bool mShowUnits;
        private DefaultCoordinateSystem mCoordinateSystem = DefaultCoordinateSystem.Cartesian;

        /// <summary>
        /// Raised after the location moves, is blanked or is shown in another coordinate system.
        /// </summary>
        public event EventHandler Changed;

        /// <param name="showUnits">Whether <see cref="NiceString"/> names the unit after each value.</param>
        public ChangingPoint(bool showUnits)
        {
            mShowUnits = showUnits;
        }

        public double X => mX;

        public double Y => mY;

        public double Z => mZ;

        /// <summary>
        /// The system <see cref="NiceString"/> shows the location in; changing it raises
        /// <see cref="Changed"/> so that the read-out is redrawn.
        /// </summary>
        public DefaultCoordinateSystem CoordinateSystem
        {
            get { return mCoordinateSystem; }
            set
            {
                if (mCoordinateSystem != value)
                {
                    mCoordinateSystem = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// True while there is no location (at start and after <see cref="Blank"/>).
        /// </summary>
        public bool IsUndefined() => double.IsNaN(mX) || double.IsNaN(mY) || double.IsNaN(mZ);

        /// <summary>
        /// True when a coordinate is infinite, as a hit on a plane seen edge-on gives.
        /// </summary>
        public bool IsInfinity() => double.IsInfinity(mX) || double.IsInfinity(mY) || double.IsInfinity(mZ);

        /// <summary>
        /// True when this location is defined and the same as the given point within the nodal
        /// tolerance.
        /// </summary>
        public bool IsSameLocation(IPoint3D other)
        {
            if (other == null || IsUndefined())
                return false;
            return CoordinateExtensions.IsSameLocation(this, other);
        }

        /// <summary>
        /// Moves to the point; raises <see cref="Changed"/> only when the location differs.
        /// </summary>
        public void SetLocation(Point3D point)
        {
            if (point.X.Equals(mX) && point.Y.Equals(mY) && point.Z.Equals(mZ))
                return;
            mX = point.X;
            mY = point.Y;
            mZ = point.Z;
            OnChanged();
        }

        /// <summary>
        /// Moves to the point, or blanks the location when there is none.
        /// </summary>
        public void SetLocation(Point3D? point)
        {
            if (point.HasValue)
                SetLocation(point.Value);
            else
                Blank();
        }

        /// <summary>
        /// Makes the location undefined; raises <see cref="Changed"/> when it was defined.
        /// </summary>
        public void Blank()
        {
            if (IsUndefined())
                return;
            mX = mY = mZ = double.NaN;
            OnChanged();
        }

        /// <summary>
        /// The location as text in the coordinate system, e.g. "X = 2.5 ft, Y = 0 ft, Z = 10 ft",
        /// "R = 5 ft, Theta = 30 deg, Z = 2 ft" (polar about Z) or
        /// "Rho = 5 ft, Theta = 30 deg, Phi = 45 deg"; empty while undefined or infinite.
        /// </summary>
        public string NiceString
        {
            get
            {
                if (IsUndefined() || IsInfinity())
                    return string.Empty;
                switch (mCoordinateSystem)
                {
                    case DefaultCoordinateSystem.PolarX:
                        return Polar(Cartesian.X, "X", mX);
                    case DefaultCoordinateSystem.PolarY:
                        return Polar(Cartesian.Y, "Y", mY);
                    case DefaultCoordinateSystem.PolarZ:
                        return Polar(Cartesian.Z, "Z", mZ);
                    case DefaultCoordinateSystem.Spherical:
                        return "Rho = " + Length(this.SphericalRho()) + ", Theta = " + Angle(this.SphericalTheta())
                            + ", Phi = " + Angle(this.SphericalPhi());
                    default:
                        return "X = " + Length(mX) + ", Y = " + Length(mY) + ", Z = " + Length(mZ);
                }
            }
        }

        private string Polar(Cartesian axis, string axisName, double along)
        {
            return "R = " + Length(this.CylindricalRadius(axis)) + ", Theta = " + Angle(this.CylindricalTheta(axis))
                + ", " + axisName + " = " + Length(along);
        }

        private string Length(double value)
        {
            return Unit.show(ETUnit.LENGTH_LARGE_UNIT, value, ETUnitFormat.NICE_UNIT, -1, mShowUnits ? ETShowUnit.SHOW_UNIT : ETShowUnit.NO_UNIT);
        }

        private string Angle(double radians)
        {
            return Unit.show(ETUnit.ANGLE_UNIT, radians, ETUnitFormat.NICE_UNIT, -1, mShowUnits ? ETShowUnit.SHOW_UNIT : ETShowUnit.NO_UNIT);
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
