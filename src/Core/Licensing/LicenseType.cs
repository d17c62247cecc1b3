// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): the kinds of licence.

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// The kind of licence the program runs under; None where no licence is installed.
    /// </summary>
    public enum LicenseType
    {
        None,
        SingleUser,
        NetworkUser,
        CCNFL,
        Educational,

        /// <summary>A free trial (the views mark their pictures with it). The stand-in never grants one.</summary>
        FreeTrial
    }
}
