using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Design.Results
{
    /// <summary>
    /// The outcome of a design object's unity checks: every check made, with the warnings and
    /// errors the design gave. A design run makes it; an object has none until then.
    /// </summary>
    public abstract class DesignCheck<TCheck>
        where TCheck : class, IUnityCheck
    {
        private readonly ImmutableList<TCheck> mChecks;
        private readonly ImmutableList<string> mWarnings;
        private readonly ImmutableList<string> mErrors;

        protected DesignCheck(IEnumerable<TCheck> checks, IEnumerable<string> warnings, IEnumerable<string> errors)
        {
            mChecks = checks.ToImmutableList();
            mWarnings = (warnings ?? Enumerable.Empty<string>()).ToImmutableList();
            mErrors = (errors ?? Enumerable.Empty<string>()).ToImmutableList();
        }

        public IReadOnlyList<TCheck> Checks => mChecks;

        public IReadOnlyList<string> Warnings => mWarnings;

        public IReadOnlyList<string> Errors => mErrors;

        public bool HasWarning() => mWarnings.Count > 0;

        public bool HasError() => mErrors.Count > 0;

        /// <summary>
        /// The check with the highest unity, or null when there are none.
        /// </summary>
        public TCheck WorstCheck() => Worst(mChecks);

        /// <summary>
        /// The check of that title (ignoring case) with the highest unity, or null.
        /// </summary>
        public TCheck WorstCheck(string title)
            => Worst(mChecks.Where(c => string.Equals(c.CheckTitle, title, StringComparison.InvariantCultureIgnoreCase)));

        /// <summary>
        /// The highest unity of all the checks; zero when there are none.
        /// </summary>
        public double WorstUnity => WorstCheck()?.Unity?.Ratio ?? 0;

        private static TCheck Worst(IEnumerable<TCheck> checks)
        {
            TCheck worst = null;
            foreach (var check in checks)
            {
                if (worst == null || CheckUnityComparer.Instance.Compare(check.Unity, worst.Unity) > 0)
                    worst = check;
            }
            return worst;
        }
    }
}
