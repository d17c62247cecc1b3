using IXRARIX.Data.Report;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// The base of the program's report tables: the rows are made from the report's project,
    /// through its filters.
    /// </summary>
    public abstract class VAReportTable : ReportTable
    {
        protected sealed override bool GenerateRows(ITextReport report, bool testOnly)
        {
            return report is IVATextReport vaReport && vaReport.Project != null && GenerateTable(vaReport, testOnly);
        }

        /// <summary>
        /// Makes the rows for the report (with testOnly, only says whether there would be any,
        /// adding none). Returns true when there are rows.
        /// </summary>
        protected abstract bool GenerateTable(IVATextReport report, bool testOnly);

        /// <summary>
        /// True when the project holds anything this table could list (whatever the filters).
        /// </summary>
        public abstract bool IsAvailableForProject(IReadOnlyVAProject project);
    }
}
