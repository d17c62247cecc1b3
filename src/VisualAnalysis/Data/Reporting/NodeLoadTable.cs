/*
 * Writes one row per nodal load the report yields, naming its service case, its node and its kind.
 * The magnitude is turned into text with the unit that matches the kind of load. UnitOf picks that
 * unit, and a missing case or node name becomes empty text.
 */
using System;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists the filtered nodal loads of the filtered service cases: the case, the node, the kind
    /// of load and its magnitude (with the unit of its kind).
    /// </summary>
    internal class NodeLoadTable : VAReportTable
    {
        public override string Description => "Nodal forces, moments, settlements and rotations by service case";

        public override ReportTable CloneDefault() { return new NodeLoadTable(); }

        public override Type DataType => typeof(NodeLoad);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var load in report.Loads<NodeLoad>())
            {
                if (testOnly)
                {
                    return true;
                }
                var row = AddRow(load);
                row.AddCell(0, load.LoadCase?.Name ?? "", "");
                row.AddCell(1, load.NodeName ?? "", "");
                row.AddCell(2, load.Type.ToString(), "");
                // The magnitude is stored as display text with its unit, which is why the
                // Magnitude column is a text column.
                row.AddCell(3, Unit.ShowWithUnit(load.Magnitude, UnitOf(load)), "");
                generated = true;
            }
            return generated;
        }

        /// <summary>
        /// Checks run in order: moment, then settlement, then rotation, and anything else counts as
        /// a force. A load flagged as both moment and rotation would therefore show in the moment
        /// unit.
        /// </summary>
        private static ETUnit UnitOf(NodeLoad load)
        {
            if (load.IsMoment)
            {
                return ETUnit.MOMENT_UNIT;
            }
            if (load.IsSettlement)
            {
                return ETUnit.LENGTH_SMALL_UNIT;
            }
            if (load.IsRotation)
            {
                return ETUnit.ANGLE_UNIT;
            }
            return ETUnit.FORCE_UNIT;
        }

        /// <summary>
        /// This checks every service case in the project, whatever the report filter.
        /// </summary>
        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.LoadManager.ServiceCases.Any(c => c.NodeLoads.Any());
    }
}
