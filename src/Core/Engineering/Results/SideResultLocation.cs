using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// The results per unit length (axial, in-plane shear, flexural shear, flexural moment) at a
    /// point along an area side.
    /// </summary>
    public class SideResultLocation : ISideResultLocation
    {
        public SideResultLocation(double x, double y, double z, double axial, double inplaneShear, double flexuralShear, double flexuralMoment)
        {
            X = x;
            Y = y;
            Z = z;
            mValues = new[] { axial, inplaneShear, flexuralShear, flexuralMoment };
        }

        /// <summary>
        /// The factored sum of results at the same point.
        /// </summary>
        public static SideResultLocation Combine(IEnumerable<(ISideResultLocation Result, double Factor)> parts)
        {
            var list = parts.Where(p => p.Result != null).ToList();
            if (list.Count == 0)
                return null;
            var v = new double[4];
            foreach (var (result, factor) in list)
                for (int i = 0; i < 4; i++)
                    v[i] += factor * result[(SideUnitResult)i];
            var first = list[0].Result;
            return new SideResultLocation(first.X, first.Y, first.Z, v[0], v[1], v[2], v[3]);
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        public double this[SideUnitResult result] => mValues[(int)result];

        private readonly double[] mValues;
    }
}
