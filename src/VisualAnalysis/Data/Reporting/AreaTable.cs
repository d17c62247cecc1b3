/*
 * Builds the report table of areas the report's filter includes, with one row per area. The row
 * holds the name, span type, net area, hole count and whether plates are meshed automatically.
 * testOnly returns true at the first area without adding rows. The table is offered whenever the
 * model has any area, even if the filter later excludes them all.
 */
using System;
using System.Linq;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists the filtered areas: name, span, net area and holes.
    /// </summary>
    internal class AreaTable : VAReportTable
    {
        public override string Description => "Area names, spans, net areas and holes";

        public override ReportTable CloneDefault() { return new AreaTable(); }

        public override Type DataType => typeof(Area);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var area in report.Areas)
            {
                if (testOnly)
                {
                    return true;
                }
                var row = AddRow(area);
                row.AddCell(0, area.Name, "");
                row.AddCell(1, area.SpanType.ToString(), "");
                row.AddCell(2, area.NetArea, "");
                row.AddCell(3, area.HoleCount.ToString(), "");
                // The automatic meshing flag is written as the text Yes or No.
                row.AddCell(4, area.AutoMeshPlates ? "Yes" : "No", "");
                generated = true;
            }
            return generated;
        }

        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Model.Areas.Any();
    }
}
