// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): the licence in force and who holds it.
// The maker's licence server is not rebuilt and the stand-in always refuses (see LicenseManager), so no licence
// is ever installed: this reports no licence, no licensee and no licence ID, and every licence gate stays closed.
using System.Collections.Generic;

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
        /// The product level the licence unlocks: with no licence, analysis only.
        /// </summary>
        public static ProductLevel VALevel => ProductLevel.AnalysisOnly;

        /// <summary>
        /// Whether the licence is the 2-D design level (design of 2-D frames only).
        /// </summary>
        public static bool VAHas2DDesign => VALevel == ProductLevel.TwoDDesign;

        /// <summary>
        /// Whether the licence unlocks full design (or more).
        /// </summary>
        public static bool VAHasDesign => VALevel >= ProductLevel.FullDesign;

        /// <summary>
        /// Whether the licence unlocks the advanced level.
        /// </summary>
        public static bool VAHasAdvanced => VALevel >= ProductLevel.Advanced;

        /// <summary>
        /// Null when this licence's level may use every feature in use, otherwise the message, for the
        /// given place in the program, naming each used feature the level lacks.
        /// </summary>
        public static string ValidateFeatures(string context, IEnumerable<Feature> features) => Feature.Validate(context, features, VALevel);

        /// <summary>
        /// The name of a product level, as messages show it.
        /// </summary>
        public static string LevelText(ProductLevel level)
        {
            switch (level)
            {
                case ProductLevel.TwoDDesign:
                    return "2D Design";
                case ProductLevel.FullDesign:
                    return "Full Design";
                case ProductLevel.Advanced:
                    return "Advanced";
                default:
                    return "Analysis Only";
            }
        }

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
                case LicenseType.FreeTrial:
                    return "Free Trial";
                default:
                    return "None";
            }
        }
    }
}
