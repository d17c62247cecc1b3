/*
 * Writes one row per node the report yields: its name, X, Y and Z coordinates, and a short support
 * description. A test run stops at the first node without adding rows.
 */
using System;
using System.Linq;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists the filtered nodes: name, coordinates and support.
    /// </summary>
    internal class NodeTable : VAReportTable
    {
        public override string Description => "Node names, coordinates and supports";

        public override ReportTable CloneDefault() { return new NodeTable(); }

        public override Type DataType => typeof(Node);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var node in report.Nodes)
            {
                if (testOnly)
                {
                    return true;
                }
                var row = AddRow(node);
                row.AddCell(0, node.Name, "");
                row.AddCell(1, node.X, "");
                row.AddCell(2, node.Y, "");
                row.AddCell(3, node.Z, "");
                // A node with no support gets empty text.
                row.AddCell(4, node.Support?.ConciseSupportText ?? "", "");
                generated = true;
            }
            return generated;
        }

        /// <summary>
        /// This checks every node in the model, not the filtered set.
        /// </summary>
        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Model.Nodes.Any();
    }
}
