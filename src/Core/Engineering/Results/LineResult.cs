using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// The results of a member at its result stations: internal forces and displacements (as the
    /// analysis recovers them) and the normal stresses. Values between stations are interpolated
    /// linearly. An envelope keeps, for each value, the name of the case that governs it.
    /// </summary>
    public class LineResult
    {
        #region Constructors

        /// <summary>
        /// Results at the given stations (ascending offsets from the member start). Each array of
        /// <paramref name="forces"/> (6, in <see cref="MemberForce"/> order), <paramref name="displacements"/>
        /// (6, <see cref="MemberDisplacement"/> order) and <paramref name="stresses"/> (11,
        /// <see cref="MemberStress"/> order) holds one value per station. <paramref name="when"/>
        /// names the case or time the values belong to.
        /// </summary>
        public LineResult(double length, IReadOnlyList<double> offsets, double[][] forces, double[][] displacements, double[][] stresses, string when)
        {
            Length = length;
            mOffsets = offsets.ToArray();
            mForces = Check(forces, 6);
            mDisplacements = Check(displacements, 6);
            mStresses = Check(stresses, 11);
            mWhen = null;
            When = when;
        }

        /// <summary>
        /// Results whose stresses are recovered from the forces with the section's area and
        /// elastic section moduli (all positive; a zero modulus gives no bending stress):
        /// fa = Fx/A, fb(+z) = My/Sy(+z), fb(-z) = -My/Sy(-z), fb(+y) = -Mz/Sz(+y), fb(-y) = Mz/Sz(-y),
        /// and each corner stress is fa plus the two bending stresses at that corner.
        /// </summary>
        public static LineResult Create(double length, IReadOnlyList<double> offsets, double[][] forces, double[][] displacements,
                                        double area, double syPlusZ, double syMinusZ, double szPlusY, double szMinusY, string when)
        {
            int n = offsets.Count;
            var stresses = new double[11][];
            for (int k = 0; k < 11; k++)
                stresses[k] = new double[n];
            for (int i = 0; i < n; i++)
            {
                double fx = forces[(int)MemberForce.Fx][i];
                double my = forces[(int)MemberForce.My][i];
                double mz = forces[(int)MemberForce.Mz][i];
                double fa = area > 0 ? fx / area : 0;
                double fbpz = syPlusZ > 0 ? my / syPlusZ : 0;
                double fbmz = syMinusZ > 0 ? -my / syMinusZ : 0;
                double fbpy = szPlusY > 0 ? -mz / szPlusY : 0;
                double fbmy = szMinusY > 0 ? mz / szMinusY : 0;
                stresses[(int)MemberStress.Fa][i] = fa;
                stresses[(int)MemberStress.Fbpz][i] = fbpz;
                stresses[(int)MemberStress.Fbmz][i] = fbmz;
                stresses[(int)MemberStress.Fbpy][i] = fbpy;
                stresses[(int)MemberStress.Fbmy][i] = fbmy;
                double pzpy = fa + fbpz + fbpy, pzmy = fa + fbpz + fbmy, mzpy = fa + fbmz + fbpy, mzmy = fa + fbmz + fbmy;
                stresses[(int)MemberStress.Fcpzpy][i] = pzpy;
                stresses[(int)MemberStress.Fcpzmy][i] = pzmy;
                stresses[(int)MemberStress.Fcmzpy][i] = mzpy;
                stresses[(int)MemberStress.Fcmzmy][i] = mzmy;
                stresses[(int)MemberStress.Fcmax][i] = Math.Max(Math.Max(pzpy, pzmy), Math.Max(mzpy, mzmy));
                stresses[(int)MemberStress.Fcmin][i] = Math.Min(Math.Min(pzpy, pzmy), Math.Min(mzpy, mzmy));
            }
            return new LineResult(length, offsets, forces, displacements, stresses, when);
        }

        /// <summary>
        /// The factored sum of several results (load combination or superposition). The stations
        /// are those of the first result; the others are interpolated onto them. The corner
        /// extremes (Fcmax, Fcmin) are taken again from the summed corner stresses.
        /// </summary>
        public static LineResult Combine(IEnumerable<(LineResult Result, double Factor)> parts, string when)
        {
            var list = parts.Where(p => p.Result != null).ToList();
            if (list.Count == 0)
                return null;
            var first = list[0].Result;
            int n = first.mOffsets.Length;
            double[][] Sum(Func<LineResult, double[][]> group, int count)
            {
                var sum = new double[count][];
                for (int k = 0; k < count; k++)
                {
                    sum[k] = new double[n];
                    foreach (var (result, factor) in list)
                    {
                        var values = group(result)[k];
                        for (int i = 0; i < n; i++)
                            sum[k][i] += factor * LineResultExtensions.InterpolateAt(result.mOffsets, values, first.mOffsets[i]);
                    }
                }
                return sum;
            }
            var stresses = Sum(r => r.mStresses, 11);
            for (int i = 0; i < n; i++)
            {
                double pzpy = stresses[(int)MemberStress.Fcpzpy][i], pzmy = stresses[(int)MemberStress.Fcpzmy][i];
                double mzpy = stresses[(int)MemberStress.Fcmzpy][i], mzmy = stresses[(int)MemberStress.Fcmzmy][i];
                stresses[(int)MemberStress.Fcmax][i] = Math.Max(Math.Max(pzpy, pzmy), Math.Max(mzpy, mzmy));
                stresses[(int)MemberStress.Fcmin][i] = Math.Min(Math.Min(pzpy, pzmy), Math.Min(mzpy, mzmy));
            }
            return new LineResult(first.Length, first.mOffsets, Sum(r => r.mForces, 6), Sum(r => r.mDisplacements, 6), stresses, when);
        }

        /// <summary>
        /// The envelope of several results: at each station and for each value the highest
        /// (<paramref name="high"/>) or lowest value, remembering the <see cref="When"/> of the
        /// result that gives it. Stations are those of the first result.
        /// </summary>
        public static LineResult Envelope(IEnumerable<LineResult> results, bool high, string when)
        {
            var list = results.Where(r => r != null).ToList();
            if (list.Count == 0)
                return null;
            var first = list[0];
            int n = first.mOffsets.Length;
            var whens = new Dictionary<(int, int), string[]>();
            double[][] Pick(Func<LineResult, double[][]> group, int count, int groupID)
            {
                var pick = new double[count][];
                for (int k = 0; k < count; k++)
                {
                    pick[k] = new double[n];
                    var who = new string[n];
                    for (int i = 0; i < n; i++)
                    {
                        bool any = false;
                        foreach (var result in list)
                        {
                            double v = LineResultExtensions.InterpolateAt(result.mOffsets, group(result)[k], first.mOffsets[i]);
                            if (!any || (high ? v > pick[k][i] : v < pick[k][i]))
                            {
                                pick[k][i] = v;
                                who[i] = result.WhenAtStation(groupID, k, i);
                                any = true;
                            }
                        }
                    }
                    whens[(groupID, k)] = who;
                }
                return pick;
            }
            var envelope = new LineResult(first.Length, first.mOffsets, Pick(r => r.mForces, 6, 0), Pick(r => r.mDisplacements, 6, 1), Pick(r => r.mStresses, 11, 2), when);
            envelope.mWhen = whens;
            return envelope;
        }

        #endregion

        #region Properties

        /// <summary>The member length.</summary>
        public double Length { get; }

        /// <summary>The number of result stations.</summary>
        public int Locations => mOffsets.Length;

        /// <summary>The case or time the values belong to (for an envelope: the envelope's name).</summary>
        public string When { get; }

        #endregion

        #region Stations and values

        /// <summary>Distance of station <paramref name="i"/> from the member start.</summary>
        public double Offset(int i) => mOffsets[i];

        /// <summary>The values at the stations.</summary>
        public IReadOnlyList<double> Values(MemberForce force) => mForces[(int)force];

        /// <summary>The values at the stations.</summary>
        public IReadOnlyList<double> Values(MemberDisplacement displacement) => mDisplacements[(int)displacement];

        /// <summary>The values at the stations.</summary>
        public IReadOnlyList<double> Values(MemberStress stress) => mStresses[(int)stress];

        /// <summary>The values at the given ratios of the length (0 = start, 1 = end).</summary>
        public IReadOnlyList<double> Values(MemberForce force, IReadOnlyList<double> ratios) => At(mForces[(int)force], ratios);

        /// <summary>The values at the given ratios of the length (0 = start, 1 = end).</summary>
        public IReadOnlyList<double> Values(MemberDisplacement displacement, IReadOnlyList<double> ratios) => At(mDisplacements[(int)displacement], ratios);

        /// <summary>The values at the given ratios of the length (0 = start, 1 = end).</summary>
        public IReadOnlyList<double> Values(MemberStress stress, IReadOnlyList<double> ratios) => At(mStresses[(int)stress], ratios);

        public double ValueAtOffset(MemberForce force, double offset) => LineResultExtensions.InterpolateAt(mOffsets, mForces[(int)force], offset);

        public double ValueAtOffset(MemberDisplacement displacement, double offset) => LineResultExtensions.InterpolateAt(mOffsets, mDisplacements[(int)displacement], offset);

        public double ValueAtOffset(MemberStress stress, double offset) => LineResultExtensions.InterpolateAt(mOffsets, mStresses[(int)stress], offset);

        public double ValueAtRatio(MemberForce force, double ratio) => ValueAtOffset(force, ratio * Length);

        public double ValueAtRatio(MemberDisplacement displacement, double ratio) => ValueAtOffset(displacement, ratio * Length);

        public double ValueAtRatio(MemberStress stress, double ratio) => ValueAtOffset(stress, ratio * Length);

        /// <summary>
        /// The displacement relative to the chord between the displaced member ends: the value at
        /// the offset less the straight-line value between the end values.
        /// </summary>
        public double RelativeDisplacementAtOffset(MemberDisplacement displacement, double offset)
        {
            var values = mDisplacements[(int)displacement];
            if (values.Length == 0)
                return 0;
            double start = values[0], end = values[values.Length - 1];
            double ratio = Length > 0 ? offset / Length : 0;
            return ValueAtOffset(displacement, offset) - (start + (end - start) * ratio);
        }

        /// <summary>
        /// The case that gives the value at the station nearest the offset: for an envelope the
        /// governing case, otherwise <see cref="When"/>.
        /// </summary>
        public string WhenAtOffset(MemberDisplacement displacement, double offset) => WhenAtStation(1, (int)displacement, NearestStation(offset));

        public string WhenAtOffset(MemberForce force, double offset) => WhenAtStation(0, (int)force, NearestStation(offset));

        public string WhenAtOffset(MemberStress stress, double offset) => WhenAtStation(2, (int)stress, NearestStation(offset));

        #endregion

        #region Ranges

        public ResultRange GetRange(MemberForce force, string id = null) => ResultRange.FromValues(mForces[(int)force], force.Unit(), id);

        public ResultRange GetRange(MemberDisplacement displacement, string id = null) => ResultRange.FromValues(mDisplacements[(int)displacement], displacement.Unit(), id);

        public ResultRange GetRange(MemberStress stress, string id = null) => ResultRange.FromValues(mStresses[(int)stress], stress.Unit(), id);

        /// <summary>Relative local y displacement of the member end against its start.</summary>
        public double DriftDy() => Drift(MemberDisplacement.Dy);

        /// <summary>Relative local z displacement of the member end against its start.</summary>
        public double DriftDz() => Drift(MemberDisplacement.Dz);

        #endregion

        #region Private

        private double Drift(MemberDisplacement displacement)
        {
            var values = mDisplacements[(int)displacement];
            return values.Length == 0 ? 0 : values[values.Length - 1] - values[0];
        }

        private IReadOnlyList<double> At(double[] values, IReadOnlyList<double> ratios)
        {
            var result = new double[ratios.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = LineResultExtensions.InterpolateAt(mOffsets, values, ratios[i] * Length);
            return result;
        }

        private int NearestStation(double offset)
        {
            int best = 0;
            for (int i = 1; i < mOffsets.Length; i++)
            {
                if (Math.Abs(mOffsets[i] - offset) < Math.Abs(mOffsets[best] - offset))
                    best = i;
            }
            return best;
        }

        private string WhenAtStation(int group, int kind, int station)
        {
            if (mWhen != null && mWhen.TryGetValue((group, kind), out var who) && station < who.Length)
                return who[station];
            return When;
        }

        private double[][] Check(double[][] values, int count)
        {
            var result = new double[count][];
            for (int k = 0; k < count; k++)
            {
                var v = values != null && k < values.Length ? values[k] : null;
                result[k] = v != null ? v.ToArray() : new double[mOffsets.Length];
                if (result[k].Length != mOffsets.Length)
                    throw new ArgumentException("Each result array needs one value per station.");
            }
            return result;
        }

        private readonly double[] mOffsets;
        private readonly double[][] mForces;
        private readonly double[][] mDisplacements;
        private readonly double[][] mStresses;
        private Dictionary<(int, int), string[]> mWhen;

        #endregion
    }
}
