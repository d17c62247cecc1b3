using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Shared range building for the plate summaries.
    /// </summary>
    internal static class PlateSummaries
    {
        /// <summary>
        /// The range of one value over every location (corners and centroid) of the plates, each
        /// end named after its plate.
        /// </summary>
        public static ResultRange Range(IEnumerable<IPlateResult> results, Func<IPlateResultLocation, double> value, ETUnit unit)
            => ResultRange.FromValues(results.SelectMany(r => r.AllLocations.Where(l => l != null).Select(l => (value(l), r.Name))), unit);
    }
}
