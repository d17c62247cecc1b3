// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): free trials. The stand-in offers no trial, so
// no trial can pass a licence check.

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// Free trials of the product.
    /// </summary>
    public static class FreeTrialManager
    {
        /// <summary>
        /// Turns free trials off, so that a beta-test run cannot fall back on one. The stand-in never offers a
        /// trial, so they are off already.
        /// </summary>
        public static void DisableTrials()
        {
        }
    }
}
