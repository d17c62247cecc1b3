using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// The results per unit length at one point along an area side.
    /// </summary>
    public interface ISideResultLocation : IPoint3D
    {
        double this[SideUnitResult result] { get; }

        /// <summary>
        /// The global translation of the point (zero when the analysis gave none).
        /// </summary>
        IVector3D Displacement { get; }
    }
}
