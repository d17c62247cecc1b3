using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The forces per unit length at points along an area side (summed from the meshed plates),
    /// with their totals, averages and the overturning moment. Values vary linearly between the
    /// points.
    /// </summary>
    public class AreaSideResult : Result, IAreaSideResult
    {
        public AreaSideResult(AreaSide side, Area area, IReadOnlyList<ISideResultLocation> unitResults)
            : base(side)
        {
            ModelObject = side;
            Area = area;
            UnitResults = unitResults.ToList();
        }

        /// <summary>The factored sum of results of the same side (points of the first).</summary>
        public static AreaSideResult Combine(IEnumerable<(AreaSideResult Result, double Factor)> parts)
        {
            var list = parts.Where(p => p.Result != null).ToList();
            if (list.Count == 0)
                return null;
            var first = list[0].Result;
            var points = Enumerable.Range(0, first.UnitResults.Count)
                .Select(i => (ISideResultLocation)SideResultLocation.Combine(list.Where(p => i < p.Result.UnitResults.Count).Select(p => (p.Result.UnitResults[i], p.Factor))))
                .ToList();
            return new AreaSideResult(first.ModelObject, first.Area, points);
        }

        /// <summary>The point-wise highest or lowest values of results of the same side.</summary>
        public static AreaSideResult Envelope(IEnumerable<AreaSideResult> results, bool high)
        {
            var list = results.Where(r => r != null).ToList();
            if (list.Count == 0)
                return null;
            var first = list[0];
            var points = first.UnitResults.Select((u, i) =>
            {
                double Pick(SideUnitResult kind)
                {
                    var v = list.Where(r => i < r.UnitResults.Count).Select(r => r.UnitResults[i][kind]);
                    return high ? v.Max() : v.Min();
                }
                // The envelope keeps the displacement of the first result's point.
                return (ISideResultLocation)new SideResultLocation(u.X, u.Y, u.Z, Pick(SideUnitResult.Axial), Pick(SideUnitResult.InplaneShear), Pick(SideUnitResult.FlexuralShear), Pick(SideUnitResult.FlexuralMoment), u.Displacement);
            }).ToList();
            return new AreaSideResult(first.ModelObject, first.Area, points);
        }

        /// <summary>The area side.</summary>
        public AreaSide ModelObject { get; }

        /// <summary>The area the side belongs to.</summary>
        public Area Area { get; }

        public string SideName => ModelObject.Name;

        public IReadOnlyList<ISideResultLocation> UnitResults { get; }

        /// <summary>The length along the points.</summary>
        public double Length => Stations().LastOrDefault();

        /// <summary>The integral of the value per unit length along the side.</summary>
        public double Resultant(SideUnitResult result)
        {
            var s = Stations();
            double total = 0;
            for (int i = 1; i < s.Length; i++)
                total += (s[i] - s[i - 1]) * (UnitResults[i - 1][result] + UnitResults[i][result]) / 2;
            return total;
        }

        /// <summary>The resultant divided by the side length; zero for a side of no length.</summary>
        public double Average(SideUnitResult result)
        {
            double length = Length;
            return length > 0 ? Resultant(result) / length : 0;
        }

        /// <summary>
        /// The moment of the in-plane axial forces about the middle of the side (the integral of
        /// axial force per length times the distance from the middle).
        /// </summary>
        public double OverturningMoment
        {
            get
            {
                var s = Stations();
                if (s.Length < 2)
                    return 0;
                double middle = s[s.Length - 1] / 2, total = 0;
                for (int i = 1; i < s.Length; i++)
                {
                    double h = s[i] - s[i - 1];
                    double f0 = UnitResults[i - 1][SideUnitResult.Axial], f1 = UnitResults[i][SideUnitResult.Axial];
                    double g0 = s[i - 1] - middle, g1 = s[i] - middle;
                    total += h / 6 * (2 * f0 * g0 + f0 * g1 + f1 * g0 + 2 * f1 * g1);
                }
                return total;
            }
        }

        /// <summary>Distances of the points along the side from the first point.</summary>
        private double[] Stations()
        {
            var s = new double[UnitResults.Count];
            for (int i = 1; i < s.Length; i++)
            {
                var a = UnitResults[i - 1];
                var b = UnitResults[i];
                s[i] = s[i - 1] + Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y) + (b.Z - a.Z) * (b.Z - a.Z));
            }
            return s;
        }
    }
}
