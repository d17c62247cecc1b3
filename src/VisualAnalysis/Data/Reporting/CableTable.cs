/*
 * Builds the report table of cables the report's filter includes, with one row per cable. The row
 * holds the name, both end node names, the material short name, the diameter, the straight length
 * and the catenary length. A missing node or material gives an empty cell. testOnly returns true
 * at the first cable without adding rows.
 */
using System;
using System.Linq;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists the filtered cables: name, end nodes, material, diameter and lengths.
    /// </summary>
    internal class CableTable : VAReportTable
    {
        public override string Description => "Cable names, end nodes, materials, diameters and lengths";

        public override ReportTable CloneDefault() { return new CableTable(); }

        public override Type DataType => typeof(Cable);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var cable in report.Cables)
            {
                if (testOnly)
                {
                    return true;
                }
                var row = AddRow(cable);
                row.AddCell(0, cable.Name, "");
                row.AddCell(1, cable.Node1?.Name ?? "", "");
                row.AddCell(2, cable.Node2?.Name ?? "", "");
                row.AddCell(3, cable.Material?.ShortName ?? "", "");
                row.AddCell(4, cable.SectionDiameter, "");
                row.AddCell(5, cable.StraightLength, "");
                // The catenary length sits next to the straight length, so the two can be compared
                // in the report.
                row.AddCell(6, cable.CatenaryLength, "");
                generated = true;
            }
            return generated;
        }

        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Model.Cables.Any();
    }
}
