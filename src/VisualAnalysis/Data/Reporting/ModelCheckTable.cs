/*
 * Lists the last model check's errors and then its warnings, one row each, with the kind in the
 * first cell and the text in the second. With no check, or one without messages, it reports no
 * table.
 */
using System;
using System.Linq;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists the errors and warnings of the last model check.
    /// </summary>
    internal class ModelCheckTable : VAReportTable
    {
        public override string Description => "Errors and warnings found by the model check";

        public override ReportTable CloneDefault() { return new ModelCheckTable(); }

        public override Type DataType => typeof(ModelCheckInformation);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            var check = report.Project.ModelCheck;
            if (check == null || !check.HasMessages)
            {
                // This returns false for test runs and real runs alike, so the table is omitted.
                return false;
            }
            if (testOnly)
            {
                return true;
            }
            foreach (var message in check.ErrorMessages)
            {
                // Every row's data object is the whole check, not the single message.
                var row = AddRow(check);
                row.AddCell(0, "Error", "");
                row.AddCell(1, message, "");
            }
            // Warnings always come after all errors because the two lists are written in turn.
            foreach (var message in check.WarningMessages)
            {
                var row = AddRow(check);
                row.AddCell(0, "Warning", "");
                row.AddCell(1, message, "");
            }
            return true;
        }

        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.ModelCheck?.HasMessages == true;
    }
}
