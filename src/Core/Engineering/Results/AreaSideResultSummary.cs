/*
 * Collects the extreme values of area side results, each value tagged with the name of the side it
 * came from. The constructor over IAreaSideResult flattens every per-unit-length result along each
 * side from UnitResults. It also takes one average and one resultant per side, plus each side's
 * overturning moment, and hands each (value, side name) sequence to ResultRange.FromValues. The
 * constructor over other summaries instead merges each matching range through
 * GlobalDisplacementSummary.Envelope, so summaries built separately can be combined later. Both
 * constructors skip null entries, and the properties are fixed once built.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Extreme area side results of one or more sides: the values per unit length along the sides,
    /// their averages, their resultants and the overturning moments.
    /// </summary>
    public class AreaSideResultSummary
    {
        /// <summary>
        /// Wraps the single result in a one-element array and defers to the sequence constructor; a
        /// null result is dropped there, so every range is built from no values.
        /// </summary>
        public AreaSideResultSummary(IAreaSideResult result)
            : this(new[] { result })
        {
        }

        public AreaSideResultSummary(IEnumerable<IAreaSideResult> results)
        {
            // Nulls are filtered and the query is materialised once, because each of the thirteen
            // ranges below enumerates the list again.
            var list = results.Where(r => r != null).ToList();
            // Per-unit-length values: every point of every side contributes, so a side with three
            // points gives three (value, side name) pairs for each kind.
            ResultRange Unit(SideUnitResult kind, ETUnit unit)
                => ResultRange.FromValues(list.SelectMany(r => r.UnitResults.Select(u => (u[kind], r.SideName))), unit);
            // One value per side from its Average, so this range runs over sides, not points.
            ResultRange Average(SideUnitResult kind, ETUnit unit)
                => ResultRange.FromValues(list.Select(r => (r.Average(kind), r.SideName)), unit);
            // Resultants are totals rather than values per length, hence FORCE_UNIT and
            // MOMENT_UNIT where the per-unit and average ranges use the LINEAR units.
            ResultRange Resultant(SideUnitResult kind, ETUnit unit)
                => ResultRange.FromValues(list.Select(r => (r.Resultant(kind), r.SideName)), unit);

            InPlaneAxial = Unit(SideUnitResult.Axial, ETUnit.LINEAR_FORCE_UNIT);
            InPlaneShear = Unit(SideUnitResult.InplaneShear, ETUnit.LINEAR_FORCE_UNIT);
            FlexuralShear = Unit(SideUnitResult.FlexuralShear, ETUnit.LINEAR_FORCE_UNIT);
            FlexuralMoment = Unit(SideUnitResult.FlexuralMoment, ETUnit.LINEAR_MOMENT_UNIT);
            InPlaneAxialAverage = Average(SideUnitResult.Axial, ETUnit.LINEAR_FORCE_UNIT);
            InPlaneShearAverage = Average(SideUnitResult.InplaneShear, ETUnit.LINEAR_FORCE_UNIT);
            FlexuralShearAverage = Average(SideUnitResult.FlexuralShear, ETUnit.LINEAR_FORCE_UNIT);
            FlexuralMomentAverage = Average(SideUnitResult.FlexuralMoment, ETUnit.LINEAR_MOMENT_UNIT);
            InPlaneAxialResultant = Resultant(SideUnitResult.Axial, ETUnit.FORCE_UNIT);
            InPlaneShearResultant = Resultant(SideUnitResult.InplaneShear, ETUnit.FORCE_UNIT);
            FlexuralShearResultant = Resultant(SideUnitResult.FlexuralShear, ETUnit.FORCE_UNIT);
            FlexuralMomentResultant = Resultant(SideUnitResult.FlexuralMoment, ETUnit.MOMENT_UNIT);
            // OverturningMoment is read directly per side and has no per-unit or average
            // counterpart.
            OverturningMoment = ResultRange.FromValues(list.Select(r => (r.OverturningMoment, r.SideName)), ETUnit.MOMENT_UNIT);
        }

        public AreaSideResultSummary(IEnumerable<AreaSideResultSummary> summaries)
        {
            var list = summaries.Where(s => s != null).ToList();
            // Each property is enveloped separately with the same unit the sequence constructor
            // used for it, so merged ranges keep their units.
            ResultRange E(System.Func<AreaSideResultSummary, ResultRange> range, ETUnit unit)
                => GlobalDisplacementSummary.Envelope(list.Select(range), unit);
            InPlaneAxial = E(s => s.InPlaneAxial, ETUnit.LINEAR_FORCE_UNIT);
            InPlaneShear = E(s => s.InPlaneShear, ETUnit.LINEAR_FORCE_UNIT);
            FlexuralShear = E(s => s.FlexuralShear, ETUnit.LINEAR_FORCE_UNIT);
            FlexuralMoment = E(s => s.FlexuralMoment, ETUnit.LINEAR_MOMENT_UNIT);
            InPlaneAxialAverage = E(s => s.InPlaneAxialAverage, ETUnit.LINEAR_FORCE_UNIT);
            InPlaneShearAverage = E(s => s.InPlaneShearAverage, ETUnit.LINEAR_FORCE_UNIT);
            FlexuralShearAverage = E(s => s.FlexuralShearAverage, ETUnit.LINEAR_FORCE_UNIT);
            FlexuralMomentAverage = E(s => s.FlexuralMomentAverage, ETUnit.LINEAR_MOMENT_UNIT);
            InPlaneAxialResultant = E(s => s.InPlaneAxialResultant, ETUnit.FORCE_UNIT);
            InPlaneShearResultant = E(s => s.InPlaneShearResultant, ETUnit.FORCE_UNIT);
            FlexuralShearResultant = E(s => s.FlexuralShearResultant, ETUnit.FORCE_UNIT);
            FlexuralMomentResultant = E(s => s.FlexuralMomentResultant, ETUnit.MOMENT_UNIT);
            OverturningMoment = E(s => s.OverturningMoment, ETUnit.MOMENT_UNIT);
        }

        public ResultRange InPlaneAxial { get; }
        public ResultRange InPlaneShear { get; }
        public ResultRange FlexuralShear { get; }
        public ResultRange FlexuralMoment { get; }
        public ResultRange InPlaneAxialAverage { get; }
        public ResultRange InPlaneShearAverage { get; }
        public ResultRange FlexuralShearAverage { get; }
        public ResultRange FlexuralMomentAverage { get; }
        public ResultRange InPlaneAxialResultant { get; }
        public ResultRange InPlaneShearResultant { get; }
        public ResultRange FlexuralShearResultant { get; }
        public ResultRange FlexuralMomentResultant { get; }
        public ResultRange OverturningMoment { get; }
    }
}
