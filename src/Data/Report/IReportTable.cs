using System;
using System.Collections.Generic;

namespace IXRARIX.Data.Report
{
    /// <summary>
    /// A table of a text report: its kind, the columns it shows and how, and the rows it makes
    /// from a report's project and filters.
    /// </summary>
    public interface IReportTable
    {
        /// <summary>The title shown at the top of the table (the user may rename it).</summary>
        string Title { get; }

        /// <summary>What the table reports.</summary>
        string Description { get; }

        TableGroup Group { get; }

        /// <summary>The kind of object each row describes.</summary>
        Type DataType { get; }

        /// <summary>False for a table that only repeats what other tables show in another form.</summary>
        bool IsPrimary { get; }

        /// <summary>Every column the table can show, in definition order.</summary>
        IReadOnlyList<ITableColumn> AvailableColumns { get; }

        /// <summary>The columns shown, in the order shown.</summary>
        IReadOnlyList<ITableColumn> IncludedColumns { get; }

        bool IsColumnIncluded(ITableColumn column);

        /// <summary>The sort column, as an index into <see cref="IncludedColumns"/>.</summary>
        int SortColumn { get; }

        ColumnSortOrder SortOrder { get; }

        TableWidthType WidthType { get; }

        /// <summary>The number of locations along a member or cable at which results are listed.</summary>
        int MemberResultLocations { get; }

        ExtremeFilter ExtremeFilter { get; }

        /// <summary>True for tables whose rows can be cut down to the extremes.</summary>
        bool CouldShowExtremesOnly { get; }

        Conciseness ConcisenessLevel { get; }

        /// <summary>True to show the design input with the design results.</summary>
        bool EchoInput { get; }

        /// <summary>True for design tables that list several checks for each object.</summary>
        bool HasSubTables { get; }

        PlaneFilter PlatePlaneFilter { get; }

        /// <summary>True for plate stress tables, which depend on the plate plane.</summary>
        bool NeedsPlaneFilter { get; }

        /// <summary>How the column's text is aligned.</summary>
        Justification ColumnJustification(ITableColumn column);

        /// <summary>True when the table would have at least one row in this report.</summary>
        bool WouldGenerateRows(ITextReport report);

        /// <summary>A new table of the same kind, with the default settings.</summary>
        ReportTable CloneDefault();

        /// <summary>
        /// The table made for the report, as text: the title, the column headings (with units)
        /// and one line per row, the cells separated by the delimiter.
        /// </summary>
        string AsDelimitedText(ITextReport report, char delimiter);
    }
}
