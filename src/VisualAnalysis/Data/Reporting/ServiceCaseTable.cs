/*
 * Writes one row per service case the report yields, with its name and its counts of node, member,
 * plate and area loads. A test run returns at the first case without adding rows.
 */
using System;
using System.Linq;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists the filtered service cases and how many loads each holds.
    /// </summary>
    internal class ServiceCaseTable : VAReportTable
    {
        public override string Description => "Service case names and their numbers of loads";

        public override ReportTable CloneDefault() { return new ServiceCaseTable(); }

        public override Type DataType => typeof(ServiceCase);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var serviceCase in report.ServiceCases)
            {
                if (testOnly)
                {
                    return true;
                }
                var row = AddRow(serviceCase);
                row.AddCell(0, serviceCase.Name, "");
                // Counts are written as strings, which matches the text columns for these counts.
                // Each Count() walks its load collection once.
                row.AddCell(1, serviceCase.NodeLoads.Count().ToString(), "");
                row.AddCell(2, serviceCase.MemberLoads.Count().ToString(), "");
                row.AddCell(3, serviceCase.PlateLoads.Count().ToString(), "");
                row.AddCell(4, serviceCase.AreaLoads.Count().ToString(), "");
                generated = true;
            }
            return generated;
        }

        /// <summary>
        /// This is true whenever the project has any service case, even one with no loads.
        /// </summary>
        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.LoadManager.ServiceCases.Any();
    }
}
