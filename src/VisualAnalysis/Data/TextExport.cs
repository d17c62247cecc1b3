using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Writes the model and its loads as text tables, the format <see cref="TextImport"/> reads
    /// (clipboard copy to a spreadsheet and back, and batch input). Each table is a title line,
    /// a line of column names and one line a row, the cells separated by tabs; a blank line ends
    /// the table. Tables: Nodes, Members, Springs, Plates, Service Cases (with their self weight),
    /// Node Loads, Member Loads, Plate Loads and Custom Combinations (a name followed by factor and
    /// service case pairs).
    /// Numbers are in the current unit style; with units, each number is followed by its unit
    /// ("12 ft"), which the import then reads whatever the current style is.
    /// </summary>
    public class TextExport
    {
        internal const string NodesTitle = "Nodes";
        internal const string MembersTitle = "Members";
        internal const string SpringsTitle = "Springs";
        internal const string PlatesTitle = "Plates";
        internal const string ServiceCasesTitle = "Service Cases";
        internal const string NodeLoadsTitle = "Node Loads";
        internal const string MemberLoadsTitle = "Member Loads";
        internal const string PlateLoadsTitle = "Plate Loads";
        internal const string CombinationsTitle = "Custom Combinations";

        internal static readonly string[] NodeColumns = { "Name", "X", "Y", "Z", "Support" };
        internal static readonly string[] MemberColumns = { "Name", "Node 1", "Node 2", "Section", "Material", "Beta", "Action" };
        internal static readonly string[] SpringColumns = { "Name", "Node", "Direction X", "Direction Y", "Direction Z", "Stiffness", "Type", "Action" };
        internal static readonly string[] PlateColumns = { "Name", "Node 1", "Node 2", "Node 3", "Node 4", "Thickness", "Material", "Membrane Only" };
        internal static readonly string[] ServiceCaseColumns = { "Name", "Source", "Self Weight", "Self Weight X", "Self Weight Y", "Self Weight Z" };
        internal static readonly string[] NodeLoadColumns = { "Case", "Node", "Type", "Magnitude" };
        internal static readonly string[] MemberLoadColumns = { "Case", "Member", "Type", "Direction", "Start Magnitude", "End Magnitude", "Start Offset", "End Offset", "Full Length", "Projected" };
        internal static readonly string[] PlateLoadColumns = { "Case", "Plate", "Type", "Value 1", "Value 2", "Value 3", "Value 4" };
        internal static readonly string[] CombinationColumns = { "Name", "Factor", "Case" };

        /// <summary>
        /// What to export.
        /// </summary>
        public class Options
        {
            /// <param name="selectedOnly">Only the selected objects and loads.</param>
            /// <param name="nodes">The Nodes table.</param>
            /// <param name="members">The Members table.</param>
            /// <param name="springs">The Springs table.</param>
            /// <param name="plates">The Plates table.</param>
            /// <param name="serviceCase">The case whose loads are exported; null for every service case.</param>
            /// <param name="nodeLoads">The Node Loads table.</param>
            /// <param name="memberLoads">The Member Loads table.</param>
            /// <param name="plateLoads">The Plate Loads table.</param>
            /// <param name="customCombinations">The Custom Combinations table.</param>
            /// <param name="includeUnits">Write each number's unit after it.</param>
            public Options(bool selectedOnly, bool nodes, bool members, bool springs, bool plates, ServiceCase serviceCase,
                bool nodeLoads, bool memberLoads, bool plateLoads, bool customCombinations, bool includeUnits)
            {
                SelectedOnly = selectedOnly;
                Nodes = nodes;
                Members = members;
                Springs = springs;
                Plates = plates;
                ServiceCase = serviceCase;
                NodeLoads = nodeLoads;
                MemberLoads = memberLoads;
                PlateLoads = plateLoads;
                CustomCombinations = customCombinations;
                IncludeUnits = includeUnits;
            }

            public bool SelectedOnly { get; }
            public bool Nodes { get; }
            public bool Members { get; }
            public bool Springs { get; }
            public bool Plates { get; }
            public ServiceCase ServiceCase { get; }
            public bool NodeLoads { get; }
            public bool MemberLoads { get; }
            public bool PlateLoads { get; }
            public bool CustomCombinations { get; }
            public bool IncludeUnits { get; }
        }

        private readonly IReadOnlyVAProject mProject;
        private readonly Options mOptions;

        public TextExport(IReadOnlyVAProject project, Options options)
        {
            mProject = project;
            mOptions = options;
        }

        /// <summary>
        /// The tables asked for, separated by blank lines; empty when there was nothing to export.
        /// </summary>
        public string ExportText()
        {
            var tables = new List<string>();
            var model = mProject.Model;
            bool Take(IXRARIX.Data.BaseData o) => !mOptions.SelectedOnly || o.IsSelected;

            if (mOptions.Nodes)
            {
                tables.Add(Table(NodesTitle, NodeColumns, model.Nodes.Where(Take).Select(n => new[]
                {
                    n.Name, Number(n.X, ETUnit.LENGTH_LARGE_UNIT), Number(n.Y, ETUnit.LENGTH_LARGE_UNIT), Number(n.Z, ETUnit.LENGTH_LARGE_UNIT),
                    n.Support?.ConciseSupportText ?? "Free"
                })));
            }
            if (mOptions.Members)
            {
                tables.Add(Table(MembersTitle, MemberColumns, model.Members.Where(Take).Select(m => new[]
                {
                    m.Name, m.Node1.Name, m.Node2.Name, m.Section?.SectionName ?? "", m.Material?.ShortName ?? "",
                    Number(m.Beta, ETUnit.ANGLE_UNIT), m.Action.ToString()
                })));
            }
            if (mOptions.Springs)
            {
                tables.Add(Table(SpringsTitle, SpringColumns, model.Springs.Where(Take).Select(s => new[]
                {
                    s.Name, s.Node.Name, Plain(s.DirectionX), Plain(s.DirectionY), Plain(s.DirectionZ),
                    s.InfinitelyStiff ? "Infinite" : Number(s.Stiffness, s.SpringType == DOFType.Rotational ? ETUnit.TORQUE_PER_ANGLE_UNIT : ETUnit.FORCE_PER_LENGTH_UNIT),
                    s.SpringType.ToString(), s.Action.ToString()
                })));
            }
            if (mOptions.Plates)
            {
                tables.Add(Table(PlatesTitle, PlateColumns, model.Plates.Where(Take).Select(p =>
                {
                    var nodes = p.Nodes.Select(n => n.Name).ToList();
                    while (nodes.Count < 4)
                        nodes.Add("");
                    return nodes.Concat(new[] { Number(p.Thickness, ETUnit.LENGTH_SMALL_UNIT), p.Material?.ShortName ?? "", YesNo(p.MembraneOnly) })
                        .Prepend(p.Name).ToArray();
                })));
            }

            var cases = mProject.LoadManager.ServiceCases.Where(c => mOptions.ServiceCase == null || c == mOptions.ServiceCase).ToList();
            var nodeLoads = mOptions.NodeLoads ? cases.SelectMany(c => c.NodeLoads).Where(Take).ToList() : new List<NodeLoad>();
            var memberLoads = mOptions.MemberLoads ? cases.SelectMany(c => c.MemberLoads).Where(Take).ToList() : new List<MemberLoad>();
            var plateLoads = mOptions.PlateLoads ? cases.SelectMany(c => c.PlateLoads).Where(Take).Where(IsTextPlateLoad).ToList() : new List<PlateLoad>();
            var combinations = mOptions.CustomCombinations ? mProject.LoadManager.FactoredCombinations.Where(c => c.IsCustom).ToList() : new List<FactoredCombination>();

            // The cases the loads are in (and those the combinations use) go first, so that the
            // import can make them.
            var usedCases = cases.Where(c => nodeLoads.Any(l => l.Parent == c) || memberLoads.Any(l => l.Parent == c) || plateLoads.Any(l => l.Parent == c))
                .Concat(combinations.SelectMany(c => c.CasesAndFactors.Keys)).Distinct().ToList();
            if (usedCases.Any())
            {
                // The self weight's custom factors are written only for a case that uses them.
                tables.Add(Table(ServiceCasesTitle, ServiceCaseColumns, usedCases.Select(c =>
                    new[] { c.Name, c.LoadSource.ToString(), c.SelfWeightType.ToString() }.Concat(Enum.GetValues<Cartesian>().Select(a =>
                        c.SelfWeightType == ServiceCase.SelfWeight.CustomFactors ? Plain(c.SelfWeightFactor(a, model.VerticalAxis)) : "")).ToArray())));
            }
            if (nodeLoads.Any())
            {
                tables.Add(Table(NodeLoadsTitle, NodeLoadColumns, nodeLoads.Select(l => new[]
                {
                    l.Parent.Name, l.NodeName, l.Type.ToString(), Number(l.Magnitude, NodeLoadUnit(l.Type))
                })));
            }
            if (memberLoads.Any())
            {
                tables.Add(Table(MemberLoadsTitle, MemberLoadColumns, memberLoads.Select(l => new[]
                {
                    l.Parent.Name, l.MemberName, l.LoadType.ToString(), l.Direction.ToString(),
                    Number(l.StartMagnitude, l.Unit), Number(l.EndMagnitude, l.Unit),
                    Number(l.StartOffset, ETUnit.LENGTH_LARGE_UNIT), Number(l.EndOffset, ETUnit.LENGTH_LARGE_UNIT),
                    YesNo(l.IsFullLength), YesNo(l.IsProjected)
                })));
            }
            if (plateLoads.Any())
            {
                tables.Add(Table(PlateLoadsTitle, PlateLoadColumns, plateLoads.Select(l =>
                {
                    var values = new List<string> { l.Parent.Name, l.Plate?.Name ?? "", l.LoadType.ToString() };
                    switch (l.LoadType)
                    {
                        case PlateLoadType.Uniform:
                            values.Add(Number(l.GetNodePressure(0), ETUnit.PRESSURE_UNIT));
                            break;
                        case PlateLoadType.Linear:
                            values.AddRange(Enumerable.Range(0, l.Plate.Nodes.Count).Select(i => Number(l.GetNodePressure(i), ETUnit.PRESSURE_UNIT)));
                            break;
                        case PlateLoadType.TemperatureChange:
                            values.Add(Number(l.ThermalIncrease, ETUnit.TEMPERATURE_UNIT));
                            break;
                        case PlateLoadType.ThermalGradient:
                            values.Add(Number(l.ThermalGradient, ETUnit.TEMPERATURE_GRADIENT_UNIT));
                            break;
                    }
                    while (values.Count < PlateLoadColumns.Length)
                        values.Add("");
                    return values.ToArray();
                })));
            }
            if (combinations.Any())
            {
                tables.Add(Table(CombinationsTitle, CombinationColumns, combinations.Select(c =>
                    new[] { c.Name }.Concat(c.CasesAndFactors.SelectMany(f => new[] { Plain(f.Value), f.Key.Name })).ToArray())));
            }

            return string.Join(Environment.NewLine, tables.Where(t => t != null));
        }

        /// <summary>
        /// The plate loads the text tables hold: those given by pressures or temperatures at the
        /// plate (hydrostatic and across-mesh loads depend on coordinates and are not written).
        /// </summary>
        internal static bool IsTextPlateLoad(PlateLoad load)
        {
            return load.LoadType == PlateLoadType.Uniform || load.LoadType == PlateLoadType.Linear
                || load.LoadType == PlateLoadType.TemperatureChange || load.LoadType == PlateLoadType.ThermalGradient;
        }

        /// <summary>
        /// The unit of a node load's magnitude.
        /// </summary>
        internal static ETUnit NodeLoadUnit(NodeLoadType type)
        {
            if (type <= NodeLoadType.ForceZ)
                return ETUnit.FORCE_UNIT;
            if (type <= NodeLoadType.MomentZ)
                return ETUnit.MOMENT_UNIT;
            if (type <= NodeLoadType.SettlementZ)
                return ETUnit.LENGTH_SMALL_UNIT;
            return ETUnit.ANGLE_UNIT;
        }

        /// <summary>
        /// A table with its title and column names; null when it has no rows.
        /// </summary>
        private static string Table(string title, string[] columns, IEnumerable<string[]> rows)
        {
            var lines = rows.Select(r => string.Join("\t", r.Select(Clean))).ToList();
            if (lines.Count == 0)
                return null;
            var text = new StringBuilder();
            text.AppendLine(title);
            text.AppendLine(string.Join("\t", columns));
            foreach (var line in lines)
                text.AppendLine(line);
            return text.ToString();
        }

        /// <summary>
        /// A cell holds no tab or line break.
        /// </summary>
        private static string Clean(string cell) => (cell ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');

        /// <summary>
        /// An internal value in the current unit style, full precision, with its unit when asked.
        /// </summary>
        private string Number(double value, ETUnit unit)
        {
            string text = (value * Unit.unitFactor(unit)).ToString("G15", CultureInfo.CurrentCulture);
            string name = Unit.showUnit(unit);
            return mOptions.IncludeUnits && name.Length > 0 ? text + " " + name : text;
        }

        private static string Plain(double value) => value.ToString("G15", CultureInfo.CurrentCulture);

        private static string YesNo(bool value) => value ? "Yes" : "No";
    }
}
