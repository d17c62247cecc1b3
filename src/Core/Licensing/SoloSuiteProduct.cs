// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): the suites the solo products are sold in.

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// The suite a solo product belongs to, or None.
    /// </summary>
    public enum SoloSuiteProduct
    {
        None,
        Quick,
        Building,
        Total
    }
}
