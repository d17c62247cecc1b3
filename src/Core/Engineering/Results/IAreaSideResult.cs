using System.Collections.Generic;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// The results of one area side in one result case, as the summaries read them.
    /// </summary>
    public interface IAreaSideResult
    {
        /// <summary>The side's name.</summary>
        string SideName { get; }

        /// <summary>The results per unit length at points along the side.</summary>
        IReadOnlyList<ISideResultLocation> UnitResults { get; }

        /// <summary>The total along the side.</summary>
        double Resultant(SideUnitResult result);

        /// <summary>The total divided by the side length.</summary>
        double Average(SideUnitResult result);

        /// <summary>The moment of the in-plane axial forces about the middle of the side.</summary>
        double OverturningMoment { get; }
    }
}
