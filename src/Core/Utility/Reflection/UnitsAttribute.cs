using System;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Utility.Reflection
{
    /// <summary>
    /// The unit a double property is held in (always internal units) and the values it accepts.
    /// For SPECIFIED_RANGE, minValue and maxValue are the limits, in internal units.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UnitsAttribute : Attribute
    {
        public UnitsAttribute(ETUnit unit, ETUnitRange range = ETUnitRange.ANY_VALUE, double minValue = 0, double maxValue = 0)
        {
            Unit = unit;
            Range = range;
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public ETUnit Unit { get; }

        public ETUnitRange Range { get; }

        public double MinValue { get; }

        public double MaxValue { get; }
    }
}
