/*
 * Defines every report table the program offers as a TableType, each with a title, a group, a
 * generating class and its column list. A generator writes cell i into column i here, so the
 * column lists fix how many cells each GenerateTable must write. Node Results has 2 + 6 + 6 = 14
 * columns, Member Results has 3 + 6 + 3 = 12, and Statics Check has 1 + 12 + 1 = 14. BuiltInStyles
 * then assembles named report styles by asking the table factory for tables by title, so those
 * titles must match the TableTypes titles exactly.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// The report tables the program offers (title, group, class and columns; a row's cell index
    /// is its column's index here) and the built-in report styles made of them. The table factory
    /// is initialised with <see cref="TableTypes"/> at start-up.
    /// </summary>
    public static class VAReportTypeDefinitions
    {
        /// <summary>
        /// Positions, offsets and member or cable lengths use this larger length unit.
        /// </summary>
        private static readonly ETUnit Coordinate = ETUnit.LENGTH_LARGE_UNIT;
        /// <summary>
        /// Nodal and member displacements, cable displacements and spring stretch share this
        /// smaller length unit.
        /// </summary>
        private static readonly ETUnit Displacement = ETUnit.LENGTH_SMALL_UNIT;

        /// <summary>
        /// A text column carries no unit. Values that are pre-formatted with their unit, such as
        /// nodal load magnitudes, spring stiffnesses and spring results, use text columns.
        /// </summary>
        private static TableColumn Text(string header) => new TableColumn(header);

        /// <summary>
        /// Every call in this file leaves isIncluded at its default of true.
        /// </summary>
        private static TableColumn Number(string header, ETUnit unit, bool isIncluded = true) => new TableColumn(header, unit, isIncluded);

        /// <summary>
        /// Every table the program offers, in the order offered.
        /// </summary>
        public static IReadOnlyList<TableType> TableTypes { get; } = new List<TableType>
        {
            new TableType("Model Check Information", TableGroup.Project, typeof(ModelCheckTable), new[]
            {
                Text("Kind"), Text("Message")
            }),
            new TableType("Result Check Information", TableGroup.Project, typeof(ResultCheckTable), new[]
            {
                Text("Issue")
            }),
            new TableType("Nodes", TableGroup.Model, typeof(NodeTable), new[]
            {
                Text("Node"), Number("X", Coordinate), Number("Y", Coordinate), Number("Z", Coordinate), Text("Support")
            }),
            new TableType("Members", TableGroup.Model, typeof(MemberTable), new[]
            {
                Text("Member"), Text("Node 1"), Text("Node 2"), Text("Section"), Text("Material"), Number("Length", Coordinate)
            }),
            new TableType("Plates", TableGroup.Model, typeof(PlateTable), new[]
            {
                Text("Plate"), Text("Nodes"), Number("Thickness", ETUnit.LENGTH_SMALL_UNIT), Text("Material"), Number("Area", ETUnit.AREA_LARGE_UNIT)
            }),
            new TableType("Springs", TableGroup.Model, typeof(SpringTable), new[]
            {
                Text("Spring"), Text("Node"), Text("Type"), Text("Direction"), Text("Stiffness")
            }),
            new TableType("Cables", TableGroup.Model, typeof(CableTable), new[]
            {
                Text("Cable"), Text("Node 1"), Text("Node 2"), Text("Material"), Number("Diameter", ETUnit.LENGTH_SMALL_UNIT),
                Number("Length", Coordinate), Number("Catenary\nLength", Coordinate)
            }),
            new TableType("Areas", TableGroup.Model, typeof(AreaTable), new[]
            {
                Text("Area"), Text("Span"), Number("Net Area", ETUnit.AREA_LARGE_UNIT), Text("Holes"), Text("Auto Mesh")
            }),
            new TableType("Service Cases", TableGroup.Loads, typeof(ServiceCaseTable), new[]
            {
                Text("Service Case"), Text("Node\nLoads"), Text("Member\nLoads"), Text("Plate\nLoads"), Text("Area\nLoads")
            }),
            new TableType("Nodal Loads", TableGroup.Loads, typeof(NodeLoadTable), new[]
            {
                Text("Service Case"), Text("Node"), Text("Type"), Text("Magnitude")
            }),
            new TableType("Node Results", TableGroup.Results, typeof(NodeResultsTable), new[]
            {
                Text("Node"), Text("Result Case"),
                Number("DX", Displacement), Number("DY", Displacement), Number("DZ", Displacement),
                Number("RX", ETUnit.ANGLE_UNIT), Number("RY", ETUnit.ANGLE_UNIT), Number("RZ", ETUnit.ANGLE_UNIT),
                Number("FX", ETUnit.FORCE_UNIT), Number("FY", ETUnit.FORCE_UNIT), Number("FZ", ETUnit.FORCE_UNIT),
                Number("MX", ETUnit.MOMENT_UNIT), Number("MY", ETUnit.MOMENT_UNIT), Number("MZ", ETUnit.MOMENT_UNIT)
            }, true, new[] { 4, 5, 6, 10, 11, 12 }),
            new TableType("Member End Forces", TableGroup.Results, typeof(MemberEndForcesTable), new[]
            {
                Text("Member"), Text("Result Case"), Text("End"),
                Number("Fx", ETUnit.FORCE_UNIT), Number("Vy", ETUnit.FORCE_UNIT), Number("Vz", ETUnit.FORCE_UNIT),
                Number("Mx", ETUnit.MOMENT_UNIT), Number("My", ETUnit.MOMENT_UNIT), Number("Mz", ETUnit.MOMENT_UNIT)
            }),
            new TableType("Spring Results", TableGroup.Results, typeof(SpringResultsTable), new[]
            {
                Text("Spring"), Text("Result Case"), Text("Force"), Text("Displacement")
            }),
            new TableType("Member Results", TableGroup.Results, typeof(MemberResultsTable), new[]
            {
                Text("Member"), Text("Result Case"), Number("Offset", Coordinate),
                Number("Fx", ETUnit.FORCE_UNIT), Number("Vy", ETUnit.FORCE_UNIT), Number("Vz", ETUnit.FORCE_UNIT),
                Number("Mx", ETUnit.MOMENT_UNIT), Number("My", ETUnit.MOMENT_UNIT), Number("Mz", ETUnit.MOMENT_UNIT),
                Number("Dx", Displacement), Number("Dy", Displacement), Number("Dz", Displacement)
            }, true, new[] { 5, 6, 7, 11 }),
            new TableType("Cable Results", TableGroup.Results, typeof(CableResultsTable), new[]
            {
                Text("Cable"), Text("Result Case"), Number("Offset", Coordinate),
                Number("Force", ETUnit.FORCE_UNIT), Number("Stress", ETUnit.STRESS_UNIT),
                Number("DX", Displacement), Number("DY", Displacement), Number("DZ", Displacement)
            }, true, new[] { 7 }),
            new TableType("Plate Results", TableGroup.Results, typeof(PlateResultsTable), new[]
            {
                Text("Plate"), Text("Result Case"), Text("Location"),
                Number("Mx", ETUnit.LINEAR_MOMENT_UNIT), Number("My", ETUnit.LINEAR_MOMENT_UNIT), Number("Mxy", ETUnit.LINEAR_MOMENT_UNIT),
                Number("Vx", ETUnit.LINEAR_FORCE_UNIT), Number("Vy", ETUnit.LINEAR_FORCE_UNIT)
            }),
            new TableType("Area Side Results", TableGroup.Results, typeof(AreaSideResultsTable), new[]
            {
                Text("Side"), Text("Area"), Text("Result Case"), Number("Length", Coordinate),
                Number("Axial", ETUnit.FORCE_UNIT), Number("In-plane\nShear", ETUnit.FORCE_UNIT),
                Number("Flexural\nShear", ETUnit.FORCE_UNIT), Number("Flexural\nMoment", ETUnit.MOMENT_UNIT),
                Number("Overturning\nMoment", ETUnit.MOMENT_UNIT)
            }),
            new TableType("Statics Check", TableGroup.Results, typeof(StaticsCheckTable), new[]
            {
                Text("Result Case"),
                Number("FX\nApplied", ETUnit.FORCE_UNIT), Number("FX\nReaction", ETUnit.FORCE_UNIT),
                Number("FY\nApplied", ETUnit.FORCE_UNIT), Number("FY\nReaction", ETUnit.FORCE_UNIT),
                Number("FZ\nApplied", ETUnit.FORCE_UNIT), Number("FZ\nReaction", ETUnit.FORCE_UNIT),
                Number("MX\nApplied", ETUnit.MOMENT_UNIT), Number("MX\nReaction", ETUnit.MOMENT_UNIT),
                Number("MY\nApplied", ETUnit.MOMENT_UNIT), Number("MY\nReaction", ETUnit.MOMENT_UNIT),
                Number("MZ\nApplied", ETUnit.MOMENT_UNIT), Number("MZ\nReaction", ETUnit.MOMENT_UNIT),
                Number("Error\n%", ETUnit.UNITLESS_UNIT)
            }, true, new[] { 5, 6, 7, 8, 9, 10 }),
            new TableType("Member Local Displacements", TableGroup.Results, typeof(MemberLocalDisplacementsTable), new[]
            {
                Text("Member"), Text("Result Case"), Number("Offset", Coordinate),
                Number("Dx", Displacement), Text("Dx\nWhen"), Number("Dy", Displacement), Text("Dy\nWhen"), Number("Dz", Displacement), Text("Dz\nWhen"),
                Number("Dy\nRelative", Displacement), Number("Dy\nL/D", ETUnit.UNITLESS_UNIT),
                Number("Dz\nRelative", Displacement), Number("Dz\nL/D", ETUnit.UNITLESS_UNIT)
            }),
            new TableType("Member Concise Local Displacements", TableGroup.Results, typeof(MemberConciseLocalDisplacementsTable), new[]
            {
                Text("Member"),
                Number("Dx Min", Displacement), Number("Dx Max", Displacement),
                Number("Dy Min", Displacement), Number("Dy Max", Displacement),
                Number("Dz Min", Displacement), Number("Dz Max", Displacement)
            }, false),
            new TableType("Design Groups", TableGroup.Design, typeof(DesignGroupTable), new[]
            {
                Text("Design Group"), Text("Design Type"), Text("Count"), Text("Members")
            }),
            new TableType("Member Design Checks", TableGroup.Design, typeof(MemberPlanCheckTable), new[]
            {
                Text("Member"), Text("Section"), Text("Material"), Number("Length", Coordinate),
                Number("Unity", ETUnit.UNITLESS_UNIT), Text("Governing\nCheck"), Text("Outcome")
            }),
        };

        /// <summary>
        /// The built-in report styles: the model, the loads and the main results.
        /// </summary>
        public static IEnumerable<VATextReport> BuiltInStyles()
        {
            // Each title must match a TableTypes title exactly, because Style looks tables up by
            // title.
            yield return Style("Model Summary", "Nodes", "Members", "Plates", "Springs", "Cables", "Areas");
            yield return Style("Loads Summary", "Service Cases", "Nodal Loads");
            // This style uses the concise displacement table rather than the full Member Local
            // Displacements table.
            yield return Style("Results Summary", "Node Results", "Member End Forces", "Spring Results", "Member Concise Local Displacements");
            // Tables are added in the listed order, so the statics check comes first in this
            // report.
            yield return Style("Detailed Results", "Statics Check", "Node Results", "Member Results", "Plate Results", "Cable Results", "Spring Results", "Area Side Results");
            yield return Style("Design Summary", "Design Groups", "Member Design Checks");
        }

        /// <summary>
        /// Creates a report with the IXRARIXStyle status and the given name, then adds one
        /// factory-made table per title in the order given. Any title for which Create returns null
        /// is skipped without error, so a mistyped title only leaves that table out of the style.
        /// </summary>
        private static VATextReport Style(string name, params string[] tableTitles)
        {
            var style = new VATextReport(null, ReportStatus.IXRARIXStyle) { Name = name };
            // The Select is lazy, so each table is created just before it is added.
            foreach (var table in tableTitles.Select(t => TableFactory.Instance.Create(t)).Where(t => t != null))
            {
                style.AddTable(table);
            }
            // BuiltInStyles is an iterator, so every enumeration calls Style again and returns new
            // report and table objects instead of shared ones.
            return style;
        }
    }
}
