using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Plate results at one point. The analysis stores the membrane forces (Nx, Ny, Nxy), the
    /// bending moments (Mx, My, Mxy) and transverse shears (Qx, Qy), all per unit length in the
    /// plate's local axes, with the thickness, the local axes in global components, the global
    /// displacement and the bearing pressure. Every stress is computed from these:
    /// sigma(z) = N/t + 12 M z / t^3 with z = +t/2 at the top plane, 0 at the mid plane and -t/2 at
    /// the bottom plane; global values are the local tensors rotated to the global axes.
    /// </summary>
    public class PlateResultLocation : IPlateResultLocation
    {
        #region Constructor

        public PlateResultLocation(double nx, double ny, double nxy, double mx, double my, double mxy, double qx, double qy,
                                   double thickness, double[] localX, double[] localY, double[] localZ,
                                   double dx, double dy, double dz, double bearingPressure)
        {
            mMembrane = new[] { nx, ny, nxy };
            mBending = new[] { mx, my, mxy, qx, qy };
            Thickness = thickness;
            mAxes = new[] { Axis(localX, 1, 0, 0), Axis(localY, 0, 1, 0), Axis(localZ, 0, 0, 1) };
            mDisplacement = new[] { dx, dy, dz };
            BearingPressure = bearingPressure;
        }

        /// <summary>
        /// The factored sum of results at the same point (combinations, superposition and
        /// interpolation between corners). Thickness and axes are those of the first result.
        /// </summary>
        public static PlateResultLocation Combine(IEnumerable<(PlateResultLocation Result, double Factor)> parts)
        {
            var list = parts.Where(p => p.Result != null).ToList();
            if (list.Count == 0)
                return null;
            double[] values = new double[Components];
            foreach (var (result, factor) in list)
            {
                var v = result.ComponentValues();
                for (int i = 0; i < Components; i++)
                    values[i] += factor * v[i];
            }
            return list[0].Result.FromComponents(values);
        }

        /// <summary>
        /// The component-wise highest (<paramref name="high"/>) or lowest stored values of several
        /// results at the same point; the stresses of an envelope are computed from these values.
        /// </summary>
        public static PlateResultLocation Envelope(IEnumerable<PlateResultLocation> results, bool high)
        {
            var list = results.Where(r => r != null).ToList();
            if (list.Count == 0)
                return null;
            double[] values = list[0].ComponentValues();
            foreach (var result in list.Skip(1))
            {
                var v = result.ComponentValues();
                for (int i = 0; i < Components; i++)
                    values[i] = high ? Math.Max(values[i], v[i]) : Math.Min(values[i], v[i]);
            }
            return list[0].FromComponents(values);
        }

        #endregion

        #region Properties

        /// <summary>The plate thickness.</summary>
        public double Thickness { get; }

        /// <summary>Soil bearing pressure under the point.</summary>
        public double BearingPressure { get; }

        public double this[PlateLocalForce force] => mBending[(int)force];

        public double this[PlateGlobalForce force]
        {
            get
            {
                switch (force)
                {
                    case PlateGlobalForce.MomentX: return GlobalTensor(mBending[0], mBending[1], mBending[2])[0, 0];
                    case PlateGlobalForce.MomentY: return GlobalTensor(mBending[0], mBending[1], mBending[2])[1, 1];
                    case PlateGlobalForce.MomentZ: return GlobalTensor(mBending[0], mBending[1], mBending[2])[2, 2];
                    case PlateGlobalForce.MomentXY: return GlobalTensor(mBending[0], mBending[1], mBending[2])[0, 1];
                    default:
                        int axis = force - PlateGlobalForce.ShearX;
                        return mBending[3] * mAxes[0][axis] + mBending[4] * mAxes[1][axis];
                }
            }
        }

        public double this[PlateLocalStress stress, PlatePlane plane] => LocalStresses(plane)[(int)stress];

        public double this[PlateGlobalStress stress, PlatePlane plane]
        {
            get
            {
                var s = LocalStresses(plane);
                var g = GlobalTensor(s[0], s[1], s[2]);
                switch (stress)
                {
                    case PlateGlobalStress.SigmaX: return g[0, 0];
                    case PlateGlobalStress.SigmaY: return g[1, 1];
                    case PlateGlobalStress.SigmaZ: return g[2, 2];
                    case PlateGlobalStress.TauXY: return g[0, 1];
                    case PlateGlobalStress.TauYZ: return g[1, 2];
                    default: return g[2, 0];
                }
            }
        }

        public double this[PlatePrincipalStress stress, PlatePlane plane]
        {
            get
            {
                var s = LocalStresses(plane);
                double average = (s[0] + s[1]) / 2;
                double radius = Math.Sqrt((s[0] - s[1]) * (s[0] - s[1]) / 4 + s[2] * s[2]);
                double sigma1 = average + radius, sigma2 = average - radius;
                switch (stress)
                {
                    case PlatePrincipalStress.MaxPrincipal: return sigma1;
                    case PlatePrincipalStress.MinPrincipal: return sigma2;
                    case PlatePrincipalStress.TauPrincipal: return radius;
                    default: return Math.Sqrt(sigma1 * sigma1 - sigma1 * sigma2 + sigma2 * sigma2);
                }
            }
        }

        public double this[PlateDisplacement displacement]
        {
            get
            {
                if (displacement == PlateDisplacement.LocalZ)
                    return mDisplacement[0] * mAxes[2][0] + mDisplacement[1] * mAxes[2][1] + mDisplacement[2] * mAxes[2][2];
                return mDisplacement[(int)displacement];
            }
        }

        #endregion

        #region Private

        private const int Components = 12;

        /// <summary>sigma x, sigma y and tau xy at the plane.</summary>
        private double[] LocalStresses(PlatePlane plane)
        {
            double t = Thickness;
            if (t <= 0)
                return new double[3];
            double z = plane == PlatePlane.TopPlane ? t / 2 : plane == PlatePlane.BottomPlane ? -t / 2 : 0;
            double bending = 12 * z / (t * t * t);
            return new[]
            {
                mMembrane[0] / t + mBending[0] * bending,
                mMembrane[1] / t + mBending[1] * bending,
                mMembrane[2] / t + mBending[2] * bending
            };
        }

        /// <summary>The plane tensor [xx, yy, xy] of the local axes rotated to the global axes.</summary>
        private double[,] GlobalTensor(double xx, double yy, double xy)
        {
            var local = new[,] { { xx, xy }, { xy, yy } };
            var result = new double[3, 3];
            for (int a = 0; a < 3; a++)
                for (int b = 0; b < 3; b++)
                    for (int i = 0; i < 2; i++)
                        for (int j = 0; j < 2; j++)
                            result[a, b] += mAxes[i][a] * mAxes[j][b] * local[i, j];
            return result;
        }

        private double[] ComponentValues()
            => mMembrane.Concat(mBending).Concat(mDisplacement).Concat(new[] { BearingPressure }).ToArray();

        private PlateResultLocation FromComponents(double[] v)
            => new PlateResultLocation(v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], Thickness, mAxes[0], mAxes[1], mAxes[2], v[8], v[9], v[10], v[11]);

        private static double[] Axis(double[] axis, double x, double y, double z)
            => axis != null && axis.Length == 3 ? axis.ToArray() : new[] { x, y, z };

        private readonly double[] mMembrane;
        private readonly double[] mBending;
        private readonly double[][] mAxes;
        private readonly double[] mDisplacement;

        #endregion
    }
}
