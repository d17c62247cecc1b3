using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// The smallest and largest value of one result over a set (stations, objects or cases), each
    /// with the ID of where it occurs (an object name or a result case), and the unit to show it in.
    /// </summary>
    public class ResultRange
    {
        #region Constructors

        /// <summary>
        /// A range holding a single value, found at <paramref name="id"/>.
        /// </summary>
        public ResultRange(double value, ETUnit unit, string id)
            : this(value, value, unit, id)
        {
        }

        /// <summary>
        /// A range spanning the two values, in either order; both ends carry the same ID.
        /// </summary>
        public ResultRange(double value1, double value2, ETUnit unit, string id)
            : this(Math.Min(value1, value2), id, Math.Max(value1, value2), id, unit)
        {
        }

        /// <summary>
        /// A range with its own ID at each end.
        /// </summary>
        public ResultRange(double min, string minID, double max, string maxID, ETUnit unit)
        {
            Min = min;
            MinID = minID;
            Max = max;
            MaxID = maxID;
            Unit = unit;
        }

        /// <summary>
        /// The range of the values, all found at <paramref name="id"/>; an empty set gives zero.
        /// </summary>
        public static ResultRange FromValues(IEnumerable<double> values, ETUnit unit, string id)
        {
            return FromValues(values?.Select(v => (v, id)), unit);
        }

        /// <summary>
        /// The range of values that each carry their own ID; the first of equal extremes wins. An
        /// empty set gives a zero range with no ID.
        /// </summary>
        public static ResultRange FromValues(IEnumerable<(double Value, string ID)> values, ETUnit unit)
        {
            bool any = false;
            double min = 0, max = 0;
            string minID = null, maxID = null;
            if (values != null)
            {
                foreach (var (value, id) in values)
                {
                    if (double.IsNaN(value))
                        continue;
                    if (!any || value < min) { min = value; minID = id; }
                    if (!any || value > max) { max = value; maxID = id; }
                    any = true;
                }
            }
            return new ResultRange(min, minID, max, maxID, unit);
        }

        /// <summary>
        /// One range that covers all the given ranges (nulls are skipped): the lowest minimum and
        /// the highest maximum, each with its ID. No ranges give a zero, unitless range.
        /// </summary>
        public static ResultRange Envelope(IEnumerable<ResultRange> ranges)
        {
            ResultRange result = null;
            if (ranges != null)
            {
                foreach (var range in ranges)
                {
                    if (range == null)
                        continue;
                    if (result == null)
                    {
                        result = range;
                        continue;
                    }
                    var min = range.Min < result.Min ? (range.Min, range.MinID) : (result.Min, result.MinID);
                    var max = range.Max > result.Max ? (range.Max, range.MaxID) : (result.Max, result.MaxID);
                    result = new ResultRange(min.Item1, min.Item2, max.Item1, max.Item2, result.Unit);
                }
            }
            return result ?? new ResultRange(0, ETUnit.UNITLESS_UNIT, null);
        }

        #endregion

        #region Properties

        /// <summary>The smallest value.</summary>
        public double Min { get; }

        /// <summary>Where the smallest value occurs.</summary>
        public string MinID { get; }

        /// <summary>The largest value.</summary>
        public double Max { get; }

        /// <summary>Where the largest value occurs.</summary>
        public string MaxID { get; }

        /// <summary>The unit the values are shown in.</summary>
        public ETUnit Unit { get; }

        /// <summary>
        /// Whichever end is larger in magnitude, with its sign; the maximum on a tie.
        /// </summary>
        public double MostExtreme => Math.Abs(Min) > Math.Abs(Max) ? Min : Max;

        #endregion

        #region Methods

        /// <summary>
        /// "min to max" in the current units, or the single value when both ends are equal.
        /// </summary>
        public string Show(ETUnitFormat format, int significantDigits, ETShowUnit showUnit)
        {
            string max = Units.Unit.show(Unit, Max, format, significantDigits, showUnit);
            if (Min == Max)
                return max;
            return Units.Unit.show(Unit, Min, format, significantDigits, ETShowUnit.NO_UNIT) + " to " + max;
        }

        public override string ToString() => Show(ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);

        #endregion
    }
}
