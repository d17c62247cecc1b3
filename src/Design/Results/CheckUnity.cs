using System;
using System.Collections.Immutable;
using IXRARIX.Core.Units;

namespace IXRARIX.Design.Results
{
    /// <summary>
    /// One check of a demand against a capacity: the unity ratio |demand| / capacity (the sign of
    /// the demand only tells compression from tension, or the side in bending), the equation or
    /// reference group that governs, the details behind it and an optional warning. Immutable;
    /// the With... methods return copies. A cast to double gives the ratio.
    /// </summary>
    public sealed class CheckUnity
    {
        private readonly double mDemand;
        private readonly double mCapacity;
        private readonly double mRatio;
        private readonly ETUnit mUnit;
        private readonly string mGroup;
        private readonly string mError;
        private readonly string mWarning;
        private readonly ImmutableList<(string Key, double Value, ETUnit Unit)> mDetails;

        /// <summary>
        /// A demand against a finished (already factored) capacity.
        /// </summary>
        public CheckUnity(double demand, double capacity, ETUnit unit, string group)
            : this(demand, capacity, UnityOf(demand, capacity), unit, group, null, null, ImmutableList<(string, double, ETUnit)>.Empty)
        {
        }

        /// <summary>
        /// A demand against factor x the nominal capacity (phi in LRFD, 1/Omega in ASD). The
        /// capacity's equation becomes the group, and its details and error are carried over.
        /// </summary>
        public CheckUnity(double demand, double factor, SpecCapacity capacity)
            : this(demand, factor * capacity.Capacity, capacity.Error != null ? double.PositiveInfinity : UnityOf(demand, factor * capacity.Capacity),
                   capacity.Unit, capacity.Equation, capacity.Error, null, capacity.Details)
        {
        }

        /// <summary>
        /// A unity found directly, as by an interaction equation; demand is the unity and capacity
        /// is one.
        /// </summary>
        public CheckUnity(double unity, string group)
            : this(unity, 1, unity, ETUnit.UNITLESS_UNIT, group, null, null, ImmutableList<(string, double, ETUnit)>.Empty)
        {
        }

        /// <summary>
        /// A check that cannot be made (not supported, no capacity): it keeps the demand and the
        /// reason, and its unity is infinite so that it fails and is the worst of any set.
        /// </summary>
        public CheckUnity(double demand, ETUnit unit, string error, string group)
            : this(demand, 0, double.PositiveInfinity, unit, group, error, null, ImmutableList<(string, double, ETUnit)>.Empty)
        {
        }

        private CheckUnity(double demand, double capacity, double ratio, ETUnit unit, string group, string error, string warning,
            ImmutableList<(string, double, ETUnit)> details)
        {
            mDemand = demand;
            mCapacity = capacity;
            mRatio = ratio;
            mUnit = unit;
            mGroup = group;
            mError = error;
            mWarning = warning;
            mDetails = details;
        }

        /// <summary>
        /// A zero or negative capacity passes only a zero demand.
        /// </summary>
        private static double UnityOf(double demand, double capacity)
            => capacity > 0 ? Math.Abs(demand) / capacity : demand == 0 ? 0 : double.PositiveInfinity;

        public double Demand => mDemand;

        /// <summary>
        /// The capacity the demand is checked against, with its factor applied.
        /// </summary>
        public double Capacity => mCapacity;

        /// <summary>
        /// The unity: 1 or less passes.
        /// </summary>
        public double Ratio => mRatio;

        public ETUnit Unit => mUnit;

        /// <summary>
        /// The governing equation, or the reference the check is reported under.
        /// </summary>
        public string Group => mGroup;

        /// <summary>
        /// Why the check could not be made; null for a worked-out check.
        /// </summary>
        public string Error => mError;

        public string Warning => mWarning;

        public ImmutableList<(string Key, double Value, ETUnit Unit)> Details => mDetails;

        /// <summary>
        /// The value of the detail with this key (ignoring case), or null when there is none.
        /// </summary>
        public double? TryGetDetailValue(string key)
        {
            foreach (var detail in mDetails)
            {
                if (string.Equals(detail.Key, key, StringComparison.InvariantCultureIgnoreCase))
                    return detail.Value;
            }
            return null;
        }

        public CheckUnity WithDetail(string key, double value, ETUnit unit)
            => new CheckUnity(mDemand, mCapacity, mRatio, mUnit, mGroup, mError, mWarning, mDetails.Add((key, value, unit)));

        /// <summary>
        /// Replaces the warning; null clears it.
        /// </summary>
        public CheckUnity WithWarning(string warning)
            => new CheckUnity(mDemand, mCapacity, mRatio, mUnit, mGroup, mError, warning, mDetails);

        /// <summary>
        /// Applies func when predicate holds, else returns this unity.
        /// </summary>
        public CheckUnity MapIf(bool predicate, Func<CheckUnity, CheckUnity> func) => predicate ? func(this) : this;

        public static explicit operator double(CheckUnity unity) => unity.Ratio;
    }
}
