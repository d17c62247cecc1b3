using System;
using System.Collections.Generic;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.FEA.Results
{
    /// <summary>
    /// Equilibrium check of one result case: per global direction, the sum of the applied loads
    /// and the sum of the support reactions (moments about the global origin). For a structure in
    /// equilibrium the two cancel, so their sum (the balance) is zero.
    /// </summary>
    public class StaticsCheck
    {
        /// <summary>
        /// A check from the six applied totals and six reaction totals (DX..RZ order).
        /// </summary>
        public StaticsCheck(IReadOnlyList<double> applied, IReadOnlyList<double> reactions)
        {
            mApplied = new double[6];
            mReactions = new double[6];
            for (int i = 0; i < 6; i++)
            {
                mApplied[i] = applied != null && i < applied.Count ? applied[i] : 0;
                mReactions[i] = reactions != null && i < reactions.Count ? reactions[i] : 0;
            }
        }

        /// <summary>
        /// A check from point forces: each applied load and each reaction is a point with six
        /// global components (FX, FY, FZ, MX, MY, MZ). The moments are summed about the origin,
        /// adding r x F for each force.
        /// </summary>
        public static StaticsCheck FromPointForces(IEnumerable<(IPoint3D Point, double[] Force)> applied, IEnumerable<(IPoint3D Point, double[] Force)> reactions)
            => new StaticsCheck(Sum(applied), Sum(reactions));

        /// <summary>The sum of the applied loads in the direction.</summary>
        public double Applied(GlobalDOF dof) => mApplied[(int)dof];

        /// <summary>The sum of the support reactions in the direction.</summary>
        public double Reaction(GlobalDOF dof) => mReactions[(int)dof];

        /// <summary>Applied plus reaction; zero when in equilibrium.</summary>
        public double Balance(GlobalDOF dof) => Applied(dof) + Reaction(dof);

        /// <summary>
        /// The balance as a percentage of the larger of the applied and reaction totals, or of the
        /// largest applied total of the same kind (force or moment) where that is larger, so that
        /// rounding in an unloaded direction is not counted as an error; zero when all are zero.
        /// </summary>
        public double PercentError(GlobalDOF dof)
        {
            int first = (int)dof < 3 ? 0 : 3;
            double scale = Math.Max(Math.Abs(Applied(dof)), Math.Abs(Reaction(dof)));
            for (int i = first; i < first + 3; ++i)
                scale = Math.Max(scale, Math.Abs(mApplied[i]));
            if (scale <= double.Epsilon)
                return 0;
            return 100.0 * Math.Abs(Balance(dof)) / scale;
        }

        private static double[] Sum(IEnumerable<(IPoint3D Point, double[] Force)> forces)
        {
            var total = new double[6];
            if (forces == null)
                return total;
            foreach (var (point, f) in forces)
            {
                if (f == null)
                    continue;
                double fx = f.Length > 0 ? f[0] : 0, fy = f.Length > 1 ? f[1] : 0, fz = f.Length > 2 ? f[2] : 0;
                double x = point?.X ?? 0, y = point?.Y ?? 0, z = point?.Z ?? 0;
                total[0] += fx;
                total[1] += fy;
                total[2] += fz;
                total[3] += (f.Length > 3 ? f[3] : 0) + y * fz - z * fy;
                total[4] += (f.Length > 4 ? f[4] : 0) + z * fx - x * fz;
                total[5] += (f.Length > 5 ? f[5] : 0) + x * fy - y * fx;
            }
            return total;
        }

        private readonly double[] mApplied;
        private readonly double[] mReactions;
    }
}
