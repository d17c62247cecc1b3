using System.Collections.Generic;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// The results of one plate in one result case, as the summaries read them.
    /// </summary>
    public interface IPlateResult
    {
        /// <summary>The plate's name.</summary>
        string Name { get; }

        /// <summary>The results at the corner nodes followed by the result at the centroid.</summary>
        IReadOnlyList<IPlateResultLocation> AllLocations { get; }
    }
}
