using System.Collections.Immutable;
using IXRARIX.Core.Units;

namespace IXRARIX.Design.Results
{
    /// <summary>
    /// A nominal capacity from a specification: its value and unit, the equation that gives it
    /// and the intermediate values behind it. Immutable; WithDetail returns a copy. A capacity
    /// that cannot be worked out carries an Error instead and counts as zero.
    /// </summary>
    public sealed class SpecCapacity
    {
        private readonly double mCapacity;
        private readonly ETUnit mUnit;
        private readonly string mEquation;
        private readonly string mError;
        private readonly ImmutableList<(string Key, double Value, ETUnit Unit)> mDetails;

        public SpecCapacity(double capacity, ETUnit unit, string equation)
            : this(capacity, unit, equation, null, ImmutableList<(string, double, ETUnit)>.Empty)
        {
        }

        /// <summary>
        /// A capacity that could not be found, for the reason given: its value is zero, so it
        /// controls any comparison and fails any check made with it.
        /// </summary>
        public SpecCapacity(string error, ETUnit unit, string equation)
            : this(0, unit, equation, error, ImmutableList<(string, double, ETUnit)>.Empty)
        {
        }

        private SpecCapacity(double capacity, ETUnit unit, string equation, string error, ImmutableList<(string, double, ETUnit)> details)
        {
            mCapacity = capacity;
            mUnit = unit;
            mEquation = equation;
            mError = error;
            mDetails = details;
        }

        public double Capacity => mCapacity;

        public ETUnit Unit => mUnit;

        /// <summary>
        /// The label of the equation (or section) of the specification that gives the capacity.
        /// </summary>
        public string Equation => mEquation;

        /// <summary>
        /// Why the capacity could not be found; null for a worked-out capacity.
        /// </summary>
        public string Error => mError;

        /// <summary>
        /// The intermediate values, in the order they were added.
        /// </summary>
        public ImmutableList<(string Key, double Value, ETUnit Unit)> Details => mDetails;

        /// <summary>
        /// Note the order: key, unit, value (CheckUnity.WithDetail takes key, value, unit).
        /// </summary>
        public SpecCapacity WithDetail(string key, ETUnit unit, double value)
            => new SpecCapacity(mCapacity, mUnit, mEquation, mError, mDetails.Add((key, value, unit)));
    }
}
