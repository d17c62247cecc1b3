/*
 * Stores one point on an area side with its four results per unit length and a displacement, and
 * can build the factored sum of several such points. The values are held in an array in
 * SideUnitResult order and read back by casting the enum to an index. The enum values must
 * therefore run from 0 to 3 as axial, in-plane shear, flexural shear and flexural moment.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// The results per unit length (axial, in-plane shear, flexural shear, flexural moment) at a
    /// point along an area side.
    /// </summary>
    public class SideResultLocation : ISideResultLocation
    {
        /// <summary>
        /// Without a displacement argument, the point gets a zero vector.
        /// </summary>
        public SideResultLocation(double x, double y, double z, double axial, double inplaneShear, double flexuralShear, double flexuralMoment)
            : this(x, y, z, axial, inplaneShear, flexuralShear, flexuralMoment, new Geometry.Vector3D(0, 0, 0))
        {
        }

        public SideResultLocation(double x, double y, double z, double axial, double inplaneShear, double flexuralShear, double flexuralMoment, IVector3D displacement)
        {
            X = x;
            Y = y;
            Z = z;
            mValues = new[] { axial, inplaneShear, flexuralShear, flexuralMoment };
            // The displacement is copied into a new vector, so a null displacement throws here.
            Displacement = new Geometry.Vector3D(displacement.X, displacement.Y, displacement.Z);
        }

        /// <summary>
        /// The factored sum of results at the same point.
        /// </summary>
        public static SideResultLocation Combine(IEnumerable<(ISideResultLocation Result, double Factor)> parts)
        {
            // Null parts are dropped, and with none left the result is null rather than a zero
            // point.
            var list = parts.Where(p => p.Result != null).ToList();
            if (list.Count == 0)
                return null;
            var v = new double[4];
            double dx = 0, dy = 0, dz = 0;
            // Example: axial 10 with factor 1.2 plus axial 5 with factor 1.6 gives 12 + 8 = 20;
            // the displacements are summed the same way.
            foreach (var (result, factor) in list)
            {
                for (int i = 0; i < 4; i++)
                    v[i] += factor * result[(SideUnitResult)i];
                dx += factor * result.Displacement.X;
                dy += factor * result.Displacement.Y;
                dz += factor * result.Displacement.Z;
            }
            // Coordinates come from the first part only, so the parts are expected to lie at the
            // same point.
            var first = list[0].Result;
            return new SideResultLocation(first.X, first.Y, first.Z, v[0], v[1], v[2], v[3], new Geometry.Vector3D(dx, dy, dz));
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public double this[SideUnitResult result] => mValues[(int)result];

        public IVector3D Displacement { get; }

        private readonly double[] mValues;
    }
}
