using System.Collections.Generic;
using System.IO;

namespace IXRARIX.Data.Report
{
    /// <summary>
    /// A text report: a named, ordered list of tables with their settings. The same form serves
    /// as the active report, a report saved in a project, and a report style (a template saved
    /// on this machine or built in).
    /// </summary>
    public interface ITextReport
    {
        string Name { get; }

        ReportStatus Status { get; }

        /// <summary>True for a style the user saved on this machine.</summary>
        bool IsCustomerStyle { get; }

        /// <summary>The tables of the report, in report order.</summary>
        IReadOnlyList<IReportTable> IncludedTables { get; }

        /// <summary>One table of each kind the program offers, for adding to this report.</summary>
        IEnumerable<IReportTable> AvailableTables { get; }

        /// <summary>The table the user last clicked in; null when the report has no tables.</summary>
        IReportTable SelectedTable { get; }

        /// <summary>
        /// Makes the rows of every table of the report and returns the tables that have rows, in
        /// report order.
        /// </summary>
        IEnumerable<IReportTable> GetGeneratedReportTables();

        /// <summary>Writes the report (its tables' settings, not their rows).</summary>
        void Write(BinaryWriter stream);
    }
}
