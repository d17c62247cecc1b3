using System;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Helpers for values taken at equally spaced points along a line.
    /// </summary>
    public static class LineResultExtensions
    {
        /// <summary>
        /// Linear interpolation at <paramref name="ratio"/> (0 at the first point, 1 at the last)
        /// between <paramref name="count"/> equally spaced values read through <paramref name="valueAt"/>.
        /// Ratios outside 0..1 are held at the ends.
        /// </summary>
        public static double Interpolate(Func<int, double> valueAt, double ratio, int count)
        {
            if (count <= 0)
                return 0;
            if (count == 1)
                return valueAt(0);
            double position = Math.Max(0, Math.Min(1, ratio)) * (count - 1);
            int i = Math.Min((int)Math.Floor(position), count - 2);
            double t = position - i;
            return valueAt(i) + (valueAt(i + 1) - valueAt(i)) * t;
        }

        /// <summary>
        /// Linear interpolation at <paramref name="x"/> between values at the ascending stations
        /// <paramref name="stations"/>; values beyond the ends are held.
        /// </summary>
        public static double InterpolateAt(double[] stations, double[] values, double x)
        {
            int n = Math.Min(stations.Length, values.Length);
            if (n == 0)
                return 0;
            if (x <= stations[0])
                return values[0];
            if (x >= stations[n - 1])
                return values[n - 1];
            int hi = Array.BinarySearch(stations, 0, n, x);
            if (hi >= 0)
                return values[hi];
            hi = ~hi;
            int lo = hi - 1;
            double span = stations[hi] - stations[lo];
            if (span <= 0)
                return values[hi];
            return values[lo] + (values[hi] - values[lo]) * (x - stations[lo]) / span;
        }
    }
}
