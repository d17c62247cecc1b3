using System.Collections.Generic;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// The results of one cable in one result case, as the summaries read them.
    /// </summary>
    public interface ICableResult
    {
        /// <summary>The cable's name.</summary>
        string Name { get; }

        /// <summary>The values at the stations along the cable.</summary>
        IReadOnlyList<double> Values(CableResults result);

        /// <summary>
        /// The displacements along the cable in its local axes (0 = x along the chord, 1 = y, 2 = z).
        /// </summary>
        IReadOnlyList<double> LocalDisplacements(int axis);
    }
}
