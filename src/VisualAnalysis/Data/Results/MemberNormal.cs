using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The combined normal stress fn over a member's section: at a section point (x, y) of the
    /// drawn section (see <see cref="SectionDrawingGeometry"/>; x runs along local z and y against
    /// local y, the section being drawn turned half a turn about the member axis),
    /// fn = Fx/A + My·x/Iy + Mz·y/Iz, with Iz the strong and Iy the weak moment of inertia.
    /// A rigid link, or a section without area, has no fn.
    /// </summary>
    public static class MemberNormal
    {
        /// <summary>
        /// fn at every corner of the member's drawn section (outer loops and holes) at each ratio.
        /// </summary>
        public static IEnumerable<FnResult> CalcFn(MemberResult result, IEnumerable<double> ratios)
        {
            if (result == null || ratios == null)
                yield break;
            MemberSection section = result.ModelObject.Section;
            if (!SectionValues(section, out double area, out double iz, out double iy))
                yield break;
            var geometry = new SectionDrawingGeometry(section);
            var corners = Enumerable.Range(0, geometry.Outlines).Select(geometry.OutlinePolygon)
                .Concat(Enumerable.Range(0, geometry.Holes).Select(geometry.HolePolygon))
                .SelectMany(p => p.CornerPoints).ToList();
            foreach (double ratio in ratios)
            {
                double fx = result.ValueAtRatio(MemberForce.Fx, ratio);
                double my = result.ValueAtRatio(MemberForce.My, ratio);
                double mz = result.ValueAtRatio(MemberForce.Mz, ratio);
                foreach (var corner in corners)
                {
                    double fn = fx / area + (iy > 0 ? my * corner.X / iy : 0) + (iz > 0 ? mz * corner.Y / iz : 0);
                    yield return new FnResult(ratio, corner.X, corner.Y, fn);
                }
            }
        }

        /// <summary>
        /// The range of fn over every member result of the case; null when none has fn.
        /// </summary>
        public static ResultRange GetRangeForFn(ResultCase resultCase)
        {
            return resultCase == null ? null : GetRangeForFn(resultCase.MemberResults);
        }

        /// <summary>
        /// The range of fn over the results, at each result's stations; the member names are the
        /// ranges' IDs. Null when none has fn.
        /// </summary>
        public static ResultRange GetRangeForFn(IEnumerable<MemberResult> results)
        {
            var values = new List<(double Value, string ID)>();
            foreach (MemberResult result in results ?? Enumerable.Empty<MemberResult>())
            {
                if (result == null || result.Locations < 1)
                    continue;
                var ratios = Enumerable.Range(0, result.Locations)
                    .Select(i => result.Length > 0 ? result.Offset(i) / result.Length : 0);
                values.AddRange(CalcFn(result, ratios).Select(f => (f.Fn, result.MemberName)));
            }
            return values.Count == 0 ? null : ResultRange.FromValues(values, ETUnit.STRESS_UNIT);
        }

        private static bool SectionValues(MemberSection section, out double area, out double iz, out double iy)
        {
            area = iz = iy = 0;
            if (section == null || section.IsRigidLink || !(section.Area > 0))
                return false;
            area = section.Area;
            if (section.Shape is DB_Base shape)
            {
                iz = Good(shape.Ix, shape.Properties?.Ix ?? 0);
                iy = Good(shape.Iy, shape.Properties?.Iy ?? 0);
            }
            else if (section.ParametricShape?.Properties != null)
            {
                iz = Good(section.ParametricShape.Properties.Ix, 0);
                iy = Good(section.ParametricShape.Properties.Iy, 0);
            }
            else if (section.Depth > 0)
            {
                // A custom section is a solid rectangle of its area and depth, as the analysis
                // takes it.
                double d = section.Depth, b = area / d;
                iz = b * d * d * d / 12;
                iy = d * b * b * b / 12;
            }
            return true;
        }

        private static double Good(double x, double fallback) => double.IsNaN(x) || x <= 0 ? fallback : x;
    }
}
