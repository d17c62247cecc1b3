/*
 * Writes one row per spring the report yields: its name, node, type, direction vector and
 * stiffness. The stiffness text reads "Rigid" for an infinitely stiff spring. Otherwise it carries
 * the rotational stiffness unit or the force per length unit, depending on the spring type. A test
 * run returns at the first spring without adding rows.
 */
using System;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Lists the filtered springs: name, node, kind, direction and stiffness (with its unit,
    /// which depends on whether the spring resists translation or rotation).
    /// </summary>
    internal class SpringTable : VAReportTable
    {
        public override string Description => "Spring names, nodes, types, directions and stiffnesses";

        public override ReportTable CloneDefault() { return new SpringTable(); }

        public override Type DataType => typeof(Spring);

        protected override bool GenerateTable(IVATextReport report, bool testOnly)
        {
            bool generated = false;
            foreach (var spring in report.Springs)
            {
                if (testOnly)
                {
                    return true;
                }
                var row = AddRow(spring);
                row.AddCell(0, spring.Name, "");
                row.AddCell(1, spring.Node?.Name ?? "", "");
                row.AddCell(2, spring.SpringType.ToString(), "");
                // Each component is rounded to at most three decimals, and trailing zeros are
                // dropped. A direction of 0.70711, 0, 0.70711 prints as "(0.707, 0, 0.707)".
                row.AddCell(3, string.Format("({0:0.###}, {1:0.###}, {2:0.###})", spring.DirectionX, spring.DirectionY, spring.DirectionZ), "");
                // Only DOFType.Rotation uses the rotational stiffness unit. Every other spring
                // type is shown as force per length.
                var unit = spring.SpringType == DOFType.Rotation ? ETUnit.ROTATIONAL_STIFFNESS_UNIT : ETUnit.FORCE_PER_LENGTH_UNIT;
                // For a rigid spring the stored Stiffness is not shown at all.
                row.AddCell(4, spring.InfinitelyStiff ? "Rigid" : Unit.ShowWithUnit(spring.Stiffness, unit), "");
                generated = true;
            }
            return generated;
        }

        public override bool IsAvailableForProject(IReadOnlyVAProject project) => project.Model.Springs.Any();
    }
}
