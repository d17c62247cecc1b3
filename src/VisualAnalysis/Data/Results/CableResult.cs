using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The tension, stress and global displacements of a cable at stations along it (given as
    /// ratios 0..1 of its length), with the cable's local axes to express displacements locally.
    /// </summary>
    public class CableResult : Result, ICableResult
    {
        /// <summary>
        /// <paramref name="values"/> holds one array per <see cref="CableResults"/> kind (in enum
        /// order), each with one value per ratio; <paramref name="localAxes"/> holds the unit
        /// local x (along the chord), y and z axes in global components.
        /// </summary>
        public CableResult(Cable cable, IReadOnlyList<double> ratios, double[][] values, double[][] localAxes)
            : base(cable)
        {
            ModelObject = cable;
            mRatios = ratios.ToArray();
            mValues = Enumerable.Range(0, 5).Select(k => values != null && k < values.Length && values[k] != null ? values[k].ToArray() : new double[mRatios.Length]).ToArray();
            mAxes = localAxes ?? new[] { new double[] { 1, 0, 0 }, new double[] { 0, 1, 0 }, new double[] { 0, 0, 1 } };
        }

        /// <summary>The factored sum of results of the same cable (stations of the first).</summary>
        public static CableResult Combine(IEnumerable<(CableResult Result, double Factor)> parts)
        {
            var list = parts.Where(p => p.Result != null).ToList();
            if (list.Count == 0)
                return null;
            var first = list[0].Result;
            var values = Enumerable.Range(0, 5).Select(k => first.mRatios
                .Select(r => list.Sum(p => p.Factor * p.Result.ValueAtRatio((CableResults)k, r))).ToArray()).ToArray();
            return new CableResult(first.ModelObject, first.mRatios, values, first.mAxes);
        }

        /// <summary>The station-wise highest or lowest values of results of the same cable.</summary>
        public static CableResult Envelope(IEnumerable<CableResult> results, bool high)
        {
            var list = results.Where(r => r != null).ToList();
            if (list.Count == 0)
                return null;
            var first = list[0];
            var values = Enumerable.Range(0, 5).Select(k => first.mRatios.Select(r =>
            {
                var v = list.Select(c => c.ValueAtRatio((CableResults)k, r));
                return high ? v.Max() : v.Min();
            }).ToArray()).ToArray();
            return new CableResult(first.ModelObject, first.mRatios, values, first.mAxes);
        }

        public Cable ModelObject { get; }

        public string Name => ModelObject.Name;

        public string CableName => ModelObject.Name;

        /// <summary>The values at the stations.</summary>
        public IReadOnlyList<double> Values(CableResults result) => mValues[(int)result];

        /// <summary>The values at <paramref name="count"/> equally spaced points from end to end.</summary>
        public IReadOnlyList<double> Values(CableResults result, int count)
        {
            if (count < 2)
                return Values(result);
            return Enumerable.Range(0, count).Select(i => ValueAtRatio(result, i / (double)(count - 1))).ToList();
        }

        /// <summary>The values of a cable result kind at the stations.</summary>
        public IReadOnlyList<double> Values<T>(T kind) where T : struct, Enum
            => kind is CableResults c ? Values(c) : throw new ArgumentException("Not a cable result: " + kind);

        /// <summary>The values of a cable result kind at <paramref name="count"/> equally spaced points from end to end.</summary>
        public IReadOnlyList<double> Values<T>(T kind, int count) where T : struct, Enum
            => kind is CableResults c ? Values(c, count) : throw new ArgumentException("Not a cable result: " + kind);

        /// <summary>The value at a ratio of the length, interpolated between stations.</summary>
        public double ValueAtRatio(CableResults result, double ratio) => LineResultExtensions.InterpolateAt(mRatios, mValues[(int)result], ratio);

        public IReadOnlyList<double> LocalDisplacements(int axis)
        {
            var a = mAxes[axis];
            return Enumerable.Range(0, mRatios.Length)
                .Select(i => mValues[(int)CableResults.GlobalDX][i] * a[0] + mValues[(int)CableResults.GlobalDY][i] * a[1] + mValues[(int)CableResults.GlobalDZ][i] * a[2])
                .ToList();
        }

        private readonly double[] mRatios;
        private readonly double[][] mValues;
        private readonly double[][] mAxes;
    }
}
