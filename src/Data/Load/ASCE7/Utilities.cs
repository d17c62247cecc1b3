using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reporting;
using IXRARIX.Data.Load.ASCE7.Wind;
using IXRARIX.Data.Report;

namespace IXRARIX.Data.Load.ASCE7
{
    /// <summary>
    /// Lists, names and report tables shared by the ASCE 7 seismic and wind data.
    /// </summary>
    public static class Utilities
    {
        private static readonly Lazy<IReadOnlyList<Enclosure>> mEnclosures = EnumHelpers.BuildLazyCollection<Enclosure>();
        private static readonly Lazy<IReadOnlyList<UseOption>> mUseOptions = EnumHelpers.BuildLazyCollection<UseOption>();

        /// <summary>
        /// The four walls, in the order North, South, East, West.
        /// </summary>
        public static IReadOnlyList<CardinalDirection> CardinalDirections { get; } = new[]
        {
            CardinalDirection.North, CardinalDirection.South, CardinalDirection.East, CardinalDirection.West
        };

        public static IReadOnlyList<Enclosure> Enclosures => mEnclosures.Value;

        public static IReadOnlyList<UseOption> UseOptions => mUseOptions.Value;

        /// <summary>
        /// The name a value is shown with, e.g. "Partially Enclosed".
        /// </summary>
        public static string Name(Enum value) => value.GetNiceName();

        /// <summary>
        /// A table with a column for each given column (its heading followed by its unit) and a row
        /// for each array of cells, the cells taken in the columns' order.
        /// </summary>
        public static DataTable GetDataTable(string title, IReadOnlyList<ITableColumn> columns, IEnumerable<TableCell[]> rows)
        {
            var table = new DataTable(title);
            foreach (var column in columns)
            {
                bool hasUnit = column.Unit.HasValue && Unit.showUnit(column.Unit.Value).Length > 0;
                table.Columns.Add(hasUnit ? column.Header + " (" + Unit.showUnit(column.Unit.Value) + ")" : column.Header);
            }
            foreach (var cells in rows)
                table.Rows.Add(cells.Select(c => (object)c.Text).ToArray());
            return table;
        }

        /// <summary>
        /// A table of reports with the columns Category, Name and Value: a row with the heading of
        /// each category, then a row for each of its results, then its sub-categories in the same way.
        /// </summary>
        public static DataTable ThreeColumnDataTable(string title, IEnumerable<ReportCategory> categories)
        {
            var table = new DataTable(title);
            table.Columns.Add("Category");
            table.Columns.Add("Name");
            table.Columns.Add("Value");
            foreach (var category in categories)
                AddRows(table, category);
            return table;
        }

        private static void AddRows(DataTable table, ReportCategory category)
        {
            table.Rows.Add(category.Heading, string.Empty, string.Empty);
            foreach (var result in category.Results)
                table.Rows.Add(string.Empty, result.Name, result.Value);
            foreach (var sub in category.SubCategories)
                AddRows(table, sub);
        }
    }
}
