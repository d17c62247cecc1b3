// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): the licence in force and who holds it.
// The maker's licence server is not rebuilt and the stand-in always refuses (see LicenseManager), so no licence
// is ever installed: this reports no licence, no licensee and no licence ID, and every licence gate stays closed.

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// The licence in force and its holder, as the licence server confirmed them at start. With no licence the
    /// names are empty and the licence is <see cref="LicenseType.None"/>.
    /// </summary>
    public static class LicenseeInformation
    {
        /// <summary>
        /// The kind of licence in force: always None, since no licence can be installed.
        /// </summary>
        public static LicenseType License => LicenseType.None;

        /// <summary>
        /// The licence number; 0 for no licence.
        /// </summary>
        public static int LicenseID => 0;

        /// <summary>
        /// The licensed company, shown in report and graph headers; empty with no licence.
        /// </summary>
        public static string Company => string.Empty;

        /// <summary>
        /// The licensed engineer; empty with no licence.
        /// </summary>
        public static string Engineer => string.Empty;

        /// <summary>
        /// The licensee's e-mail address; empty with no licence.
        /// </summary>
        public static string Email => string.Empty;

        /// <summary>
        /// The name of a kind of licence, as messages show it.
        /// </summary>
        public static string LicenseText(LicenseType license)
        {
            switch (license)
            {
                case LicenseType.SingleUser:
                    return "Single User";
                case LicenseType.NetworkUser:
                    return "Network User";
                case LicenseType.CCNFL:
                    return "CCNFL";
                case LicenseType.Educational:
                    return "Educational";
                default:
                    return "None";
            }
        }
    }
}
