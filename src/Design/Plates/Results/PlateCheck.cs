using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Design.Results;

namespace IXRARIX.Design.Plates.Results
{
    /// <summary>
    /// The outcome of a design plate's unity checks, with the warnings and errors the design gave.
    /// A design run makes it; a plate has none until then.
    /// </summary>
    public class PlateCheck
    {
        private readonly ImmutableList<CheckResult> mChecks;
        private readonly ImmutableList<string> mWarnings;
        private readonly ImmutableList<string> mErrors;

        public PlateCheck(IEnumerable<CheckResult> checks, IEnumerable<string> warnings, IEnumerable<string> errors)
        {
            mChecks = checks.ToImmutableList();
            mWarnings = (warnings ?? Enumerable.Empty<string>()).ToImmutableList();
            mErrors = (errors ?? Enumerable.Empty<string>()).ToImmutableList();
        }

        public IReadOnlyList<CheckResult> Checks => mChecks;

        public IReadOnlyList<string> Warnings => mWarnings;

        public IReadOnlyList<string> Errors => mErrors;

        public bool HasWarning() => mWarnings.Count > 0;

        public bool HasError() => mErrors.Count > 0;

        /// <summary>
        /// The check with the highest unity, or null when there are none.
        /// </summary>
        public CheckResult WorstCheck() => Worst(mChecks);

        /// <summary>
        /// The check of that title (ignoring case) with the highest unity, or null.
        /// </summary>
        public CheckResult WorstCheck(string title)
            => Worst(mChecks.Where(c => string.Equals(c.CheckTitle, title, StringComparison.InvariantCultureIgnoreCase)));

        /// <summary>
        /// The highest unity of all the checks; zero when there are none.
        /// </summary>
        public double WorstUnity => WorstCheck()?.Unity?.Ratio ?? 0;

        private static CheckResult Worst(IEnumerable<CheckResult> checks)
        {
            CheckResult worst = null;
            foreach (var check in checks)
            {
                if (worst == null || CheckUnityComparer.Instance.Compare(check.Unity, worst.Unity) > 0)
                    worst = check;
            }
            return worst;
        }
    }
}
