using IXRARIX.Core.Units;

namespace IXRARIX.Data.Report
{
    /// <summary>
    /// A column of a report table: its heading and the unit its numbers are shown in.
    /// </summary>
    public interface ITableColumn
    {
        /// <summary>The column heading; it may hold line breaks.</summary>
        string Header { get; }

        /// <summary>The unit of the column's numbers, or null for a column of text.</summary>
        ETUnit? Unit { get; }
    }
}
