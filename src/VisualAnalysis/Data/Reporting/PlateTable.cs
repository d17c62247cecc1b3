/*
 * Writes one row per plate the report yields: its name, its nodes as one comma-separated text, its
 * thickness, its material short name and its area. A test run returns at the first plate without
 * adding rows.
 */
using System;
using System.Linq;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists the filtered plates: name, corner nodes, thickness, material and area.
    /// </summary>
    internal class PlateTable : VAReportTable
    {
        public override string Description => "Plate names, nodes, thicknesses, materials and areas";

        public override ReportTable CloneDefault() { return new PlateTable(); }

        public override Type DataType => typeof(Plate);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var plate in report.Plates)
            {
                if (testOnly)
                {
                    return true;
                }
                var row = AddRow(plate);
                row.AddCell(0, plate.Name, "");
                // For four nodes named A, B, C and D the cell reads "A, B, C, D". A plate with no
                // referenced nodes gets empty text.
                row.AddCell(1, string.Join(", ", plate.ReferencedNodes.Select(n => n.Name)), "");
                row.AddCell(2, plate.Thickness, "");
                row.AddCell(3, plate.Material?.ShortName ?? "", "");
                row.AddCell(4, plate.Area, "");
                generated = true;
            }
            return generated;
        }

        /// <summary>
        /// This checks all plates in the model, not the filtered set.
        /// </summary>
        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Model.Plates.Any();
    }
}
