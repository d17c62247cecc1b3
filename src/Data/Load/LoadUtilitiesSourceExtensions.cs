using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load
{
    /// <summary>
    /// The load-source members reached through LoadUtilities (LoadUtilities.IsWind and its kin).
    /// </summary>
    public static class LoadUtilitiesSourceExtensions
    {
        extension(LoadUtilities)
        {
            /// <summary>
            /// The risk categories, I to IV.
            /// </summary>
            public static IReadOnlyList<RiskCategory> Risks => EnumHelpers.EnumerateEnum<RiskCategory>().ToList();

            /// <summary>
            /// The seismic design categories, in order.
            /// </summary>
            public static IReadOnlyList<SeismicDesignCategory> SeismicDesignCategories => EnumHelpers.EnumerateEnum<SeismicDesignCategory>().ToList();

            /// <summary>
            /// Whether the source's loads are wind loads.
            /// </summary>
            public static bool IsWind(LoadSource source) => source.IsWind();

            /// <summary>
            /// Every load source, in order.
            /// </summary>
            public static IReadOnlyList<LoadSource> Sources => EnumHelpers.EnumerateEnum<LoadSource>().ToList();

            /// <summary>
            /// The long name of a source, e.g. "Wind On Ice PosX Loads".
            /// </summary>
            public static string LoadSourceNameLong(LoadSource source) => LoadUtilities.LoadHelperSourceName(source);

            /// <summary>
            /// The source with the long name or symbol given (ignoring case), or null.
            /// </summary>
            public static LoadSource? FindLoadSourceFromName(string name)
            {
                foreach (var source in EnumHelpers.EnumerateEnum<LoadSource>())
                {
                    if (string.Equals(LoadUtilities.LoadHelperSourceName(source), name?.Trim(), System.StringComparison.OrdinalIgnoreCase)
                        || string.Equals(source.ToString(), name?.Trim(), System.StringComparison.OrdinalIgnoreCase))
                        return source;
                }
                return null;
            }
        }
    }
}
