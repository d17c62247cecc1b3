// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): the date that licence and beta-test expiry
// checks trust. The maker's client confirms it with its licence server, so that setting the computer's clock back
// cannot pass such a check. That server is not rebuilt and the stand-in always refuses: no date is confirmed, and
// every expiry date counts as passed.

using System;

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// Today's date as the licence server confirms it, rather than the computer's clock.
    /// </summary>
    public static class SecureDate
    {
        /// <summary>
        /// With no confirmed date this is the latest date there is, so no expiry date lies ahead of it.
        /// </summary>
        public static DateTime Today => DateTime.MaxValue.Date;
    }
}
