/*
 * Gives the report option enums in the order lists should offer them, and the display text for
 * each value. Every list property builds a new array on each read, so callers never share or
 * change one list. Each Name method matches the known values and sends anything else to a fallback
 * text. An undefined value cast from an integer therefore still shows some text instead of
 * throwing.
 */
using System.Collections.Generic;

namespace IXRARIX.Data.Report
{
    /// <summary>
    /// The values of the report enums in the order they are offered, and their display names.
    /// </summary>
    public static class ReportEnumHelper
    {
        /// <summary>
        /// The array order here is the order the values are offered, not the enum's numeric order.
        /// </summary>
        public static IEnumerable<ColumnSortOrder> ColumnSortOrders => new[] { ColumnSortOrder.Ascending, ColumnSortOrder.Descending };

        public static IEnumerable<TableWidthType> TableWidthTypes => new[] { TableWidthType.Full, TableWidthType.Half, TableWidthType.Third };

        public static IEnumerable<Conciseness> Concisenesses => new[] { Conciseness.Summary, Conciseness.Typical, Conciseness.Verbose };

        public static IEnumerable<PlaneFilter> PlaneFilters => new[] { PlaneFilter.MidPlane, PlaneFilter.TopPlane, PlaneFilter.BottomPlane };

        public static string Name(ColumnSortOrder order)
        {
            // Any value other than Ascending, including an undefined one, shows as Descending.
            return order == ColumnSortOrder.Ascending ? "Ascending" : "Descending";
        }

        public static string Name(TableWidthType width)
        {
            switch (width)
            {
                case TableWidthType.Half: return "Half Page";
                case TableWidthType.Third: return "Third of Page";
                // Full has no case of its own; it shares this fallback with any unmatched value.
                default: return "Full Page";
            }
        }

        public static string Name(Conciseness conciseness)
        {
            switch (conciseness)
            {
                case Conciseness.Typical: return "Typical";
                case Conciseness.Verbose: return "Verbose";
                // Summary and any unmatched value share this text.
                default: return "Summary";
            }
        }

        public static string Name(PlaneFilter plane)
        {
            switch (plane)
            {
                case PlaneFilter.TopPlane: return "Top";
                case PlaneFilter.BottomPlane: return "Bottom";
                // MidPlane and any unmatched value share this text.
                default: return "Mid-Plane";
            }
        }
    }
}
