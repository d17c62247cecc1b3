using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Design.Plates.Results;

namespace IXRARIX.Design.Plates.Concrete
{
    /// <summary>
    /// The checks of a concrete plate, with the steel area per unit width its moments require in
    /// each mat and direction: top mat (positive moment), bottom mat (negative moment) or the one
    /// mat (null), in the x or y bar direction. A requirement the design could not work out is
    /// null.
    /// </summary>
    public class ConcretePlateCheck : PlateCheck
    {
        private readonly Dictionary<Tuple<bool?, bool>, double?> mAsRequired;

        public ConcretePlateCheck(IEnumerable<CheckResult> checks, IEnumerable<string> warnings, IEnumerable<string> errors,
                                  IEnumerable<KeyValuePair<Tuple<bool?, bool>, double?>> asRequired)
            : base(checks, warnings, errors)
        {
            mAsRequired = new Dictionary<Tuple<bool?, bool>, double?>();
            foreach (var entry in asRequired)
                mAsRequired[entry.Key] = entry.Value;
        }

        /// <summary>
        /// The steel area per unit width required in a mat (true: top, for positive moment;
        /// false: bottom; null: the single mat) and bar direction (true: x), or null when the
        /// design could not work it out.
        /// </summary>
        public double? AsReqd(bool? isPositiveM, bool isXDirection)
            => mAsRequired.TryGetValue(Tuple.Create(isPositiveM, isXDirection), out double? area) ? area : null;

        /// <summary>
        /// The largest unity ratio of the plate's shear checks (one-way and punching shear), or 0
        /// when it has none. Changing the bars does not change it.
        /// </summary>
        public double MaxShearUnity => Checks.Where(c => c.CheckTitle != null && c.CheckTitle.IndexOf("Shear", StringComparison.OrdinalIgnoreCase) >= 0)
                                             .Select(c => c.Unity?.Ratio ?? 0).DefaultIfEmpty(0).Max();
    }
}
