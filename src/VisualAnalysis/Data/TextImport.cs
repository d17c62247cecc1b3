using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data.Load;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Report;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Reads the text tables <see cref="TextExport"/> writes (pasted from the clipboard or a batch
    /// input file) into a project of their own, <see cref="Project"/>, which is then merged into
    /// the open project. A table starts with its title on a line of its own, then a line of column
    /// names, then its rows (cells separated by tabs); a blank line or the next title ends it.
    /// Columns are found by their names, so their order may change and optional ones may be left
    /// out. Numbers are in the current unit style unless a unit follows them ("12 ft"). Objects
    /// the rows name but do not define (the node of a member, the member of a load, the case of a
    /// load) are taken from the open project, copied into the imported one so that the merge can
    /// match them.
    /// </summary>
    public class TextImport
    {
        private static readonly string[] mTitles =
        {
            TextExport.NodesTitle, TextExport.MembersTitle, TextExport.SpringsTitle, TextExport.PlatesTitle,
            TextExport.ServiceCasesTitle, TextExport.NodeLoadsTitle, TextExport.MemberLoadsTitle,
            TextExport.PlateLoadsTitle, TextExport.CombinationsTitle
        };

        /// <summary>
        /// The kinds of objects the tables hold; report tables of these kinds preview an import.
        /// </summary>
        private static readonly Type[] mImportedTypes =
        {
            typeof(Node), typeof(Member), typeof(Spring), typeof(Plate), typeof(ServiceCase),
            typeof(NodeLoad), typeof(MemberLoad), typeof(PlateLoad), typeof(FactoredCombination)
        };

        private readonly IReadOnlyVAProject mCurrent;
        private readonly VAProject mProject;
        private readonly LoadManager mLoads;
        private readonly List<string> mErrors = new List<string>();
        private readonly Dictionary<string, int> mCounts = new Dictionary<string, int>();

        /// <summary>
        /// Reads the text.
        /// </summary>
        /// <param name="text">The tables.</param>
        /// <param name="currentProject">The open project, whose objects the rows may name.</param>
        /// <param name="sectionFilter">Which tables (by title) to read; null for all.</param>
        public TextImport(string text, IReadOnlyVAProject currentProject, Func<string, bool> sectionFilter)
        {
            mCurrent = currentProject;
            mProject = VAProject.GetMergeProject();
            mLoads = mProject.EditableLoadManager;
            foreach (var section in Sections(text ?? string.Empty))
            {
                if (sectionFilter != null && !sectionFilter(section.Title))
                    continue;
                ReadSection(section);
            }
        }

        /// <summary>
        /// A project holding only what was read (and the objects of the open project it refers to).
        /// </summary>
        public IReadOnlyVAProject Project => mProject;

        /// <summary>
        /// The rows that could not be read, and why.
        /// </summary>
        public IReadOnlyList<string> Errors => mErrors;

        /// <summary>
        /// The number of objects read.
        /// </summary>
        public int TotalItems => mCounts.Values.Sum();

        /// <summary>
        /// What was read, for the user.
        /// </summary>
        public string ImportMessage
        {
            get
            {
                string message;
                if (TotalItems == 0)
                {
                    message = "Nothing was found to import. The text should hold tables (" + string.Join(", ", mTitles) +
                              "), each a title line, a line of column names and a line a row, with the cells separated by tabs.";
                }
                else
                {
                    message = "Found " + string.Join(", ", mCounts.Where(c => c.Value > 0).Select(c => $"{c.Value} {c.Key}")) + ".";
                }
                if (mErrors.Any())
                {
                    message += Environment.NewLine + $"{mErrors.Count} problem(s), the first: {mErrors.First()}";
                }
                return message;
            }
        }

        #region Static helpers

        /// <summary>
        /// A quick test that the text may be import tables: it holds a table title followed by a
        /// line of column names.
        /// </summary>
        public static bool CouldImportText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return false;
            var lines = SplitLines(text);
            for (int i = 0; i + 1 < lines.Count; i++)
            {
                if (FindTitle(lines[i]) != null && lines[i + 1].Contains('\t'))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Whether a report table shows data an import holds (model objects, service cases, loads
        /// and combinations), for the import preview.
        /// </summary>
        public static bool IncludeTable(IReportTable table)
        {
            return table != null && (table.Group == TableGroup.Model || table.Group == TableGroup.Geometry || table.Group == TableGroup.Loads)
                   && mImportedTypes.Any(t => t.IsAssignableFrom(table.DataType));
        }

        /// <summary>
        /// The section of that name: one of the given sections, else a shape of the shape
        /// database (a new section); null if there is none.
        /// </summary>
        public static MemberSection ParseSection(string name, IEnumerable<MemberSection> existing)
        {
            if (string.IsNullOrWhiteSpace(name))
                return null;
            name = name.Trim();
            var found = existing?.FirstOrDefault(s => string.Equals(s.SectionName, name, StringComparison.OrdinalIgnoreCase));
            if (found != null)
                return found;
            var shape = ShapeDatabase.DB.FindShape(name, true, true);
            return shape == null ? null : new MemberSection(shape);
        }

        /// <summary>
        /// The one-way action of its text ("Normal", "Two Way", "Tension Only", "Compression
        /// Only", ignoring case and blanks); null if the text is none of them.
        /// </summary>
        public static OneWayAction? ParseAction(string text)
        {
            var key = (text ?? string.Empty).Replace(" ", "").Replace("-", "").Replace("_", "");
            if (key.Length == 0)
                return null;
            if (Enum.TryParse(key, true, out OneWayAction action) && Enum.IsDefined(typeof(OneWayAction), action))
                return action;
            return null;
        }

        #endregion

        #region Sections

        /// <summary>
        /// A table of the text: its title, column names and rows.
        /// </summary>
        private class Section
        {
            public string Title;
            public string[] Columns;
            public readonly List<string[]> Rows = new List<string[]>();

            /// <summary>
            /// The index of the column of that name, or -1.
            /// </summary>
            public int Column(string name) => Array.FindIndex(Columns, c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase));
        }

        private static List<string> SplitLines(string text)
        {
            return text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n').ToList();
        }

        private static string[] Cells(string line) => line.Split('\t').Select(c => c.Trim()).ToArray();

        /// <summary>
        /// The title the line is (its only cell, ignoring case), or null.
        /// </summary>
        private static string FindTitle(string line)
        {
            var cells = Cells(line).Where(c => c.Length > 0).ToList();
            if (cells.Count != 1)
                return null;
            return mTitles.FirstOrDefault(t => string.Equals(t, cells[0], StringComparison.OrdinalIgnoreCase));
        }

        private IEnumerable<Section> Sections(string text)
        {
            var lines = SplitLines(text);
            Section current = null;
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    if (line.Trim().Length == 0 && current != null)
                    {
                        yield return current;
                        current = null;
                    }
                    continue;
                }
                var title = FindTitle(line);
                if (title != null)
                {
                    if (current != null)
                        yield return current;
                    current = new Section { Title = title };
                    continue;
                }
                if (current == null)
                {
                    mErrors.Add($"Line {i + 1} is not in a table: \"{line.Trim()}\".");
                    continue;
                }
                var cells = Cells(line);
                if (current.Columns == null)
                    current.Columns = cells;
                else
                    current.Rows.Add(cells);
            }
            if (current != null)
                yield return current;
        }

        private void ReadSection(Section section)
        {
            if (section.Columns == null)
                return;
            for (int r = 0; r < section.Rows.Count; r++)
            {
                var row = new Row(section, section.Rows[r]);
                try
                {
                    switch (section.Title)
                    {
                        case TextExport.NodesTitle: ReadNode(row); break;
                        case TextExport.MembersTitle: ReadMember(row); break;
                        case TextExport.SpringsTitle: ReadSpring(row); break;
                        case TextExport.PlatesTitle: ReadPlate(row); break;
                        case TextExport.ServiceCasesTitle: ReadServiceCase(row); break;
                        case TextExport.NodeLoadsTitle: ReadNodeLoad(row); break;
                        case TextExport.MemberLoadsTitle: ReadMemberLoad(row); break;
                        case TextExport.PlateLoadsTitle: ReadPlateLoad(row); break;
                        case TextExport.CombinationsTitle: ReadCombination(row); break;
                    }
                }
                catch (FormatException e)
                {
                    mErrors.Add($"{section.Title} row {r + 1}: {e.Message}");
                }
            }
        }

        /// <summary>
        /// A row, read by column name.
        /// </summary>
        private class Row
        {
            private readonly Section mSection;

            public Row(Section section, string[] cells)
            {
                mSection = section;
                Cells = cells;
            }

            public string[] Cells { get; }

            /// <summary>
            /// The cell of the column; empty when the column or the cell is missing.
            /// </summary>
            public string this[string column]
            {
                get
                {
                    int i = mSection.Column(column);
                    return i >= 0 && i < Cells.Length ? Cells[i] : string.Empty;
                }
            }

            /// <summary>
            /// The cell, which must not be empty.
            /// </summary>
            public string Required(string column)
            {
                var text = this[column];
                if (text.Length == 0)
                    throw new FormatException($"the {column} is missing.");
                return text;
            }

            /// <summary>
            /// A value of the unit kind (internal units); the default when the cell is empty.
            /// </summary>
            public double Value(string column, ETUnit unit, double? defaultValue = null)
            {
                var text = this[column];
                if (text.Length == 0)
                {
                    if (defaultValue.HasValue)
                        return defaultValue.Value;
                    throw new FormatException($"the {column} is missing.");
                }
                var error = ETUnitError.NO_UNIT_ERROR;
                double value = Unit.parse(unit, text, ref error);
                if (error != ETUnitError.NO_UNIT_ERROR)
                    throw new FormatException($"the {column} \"{text}\" is not a valid value.");
                return value;
            }

            /// <summary>
            /// A plain number; the default when the cell is empty.
            /// </summary>
            public double Number(string column, double defaultValue)
            {
                var text = this[column];
                if (text.Length == 0)
                    return defaultValue;
                if (!double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out double value))
                    throw new FormatException($"the {column} \"{text}\" is not a number.");
                return value;
            }

            public bool YesNo(string column, bool defaultValue)
            {
                var text = this[column];
                if (text.Length == 0)
                    return defaultValue;
                if (string.Equals(text, "Yes", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "True", StringComparison.OrdinalIgnoreCase))
                    return true;
                if (string.Equals(text, "No", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "False", StringComparison.OrdinalIgnoreCase))
                    return false;
                throw new FormatException($"the {column} \"{text}\" is not Yes or No.");
            }

            public T Enum<T>(string column, T defaultValue) where T : struct
            {
                var text = this[column];
                if (text.Length == 0)
                    return defaultValue;
                if (System.Enum.TryParse(text.Replace(" ", ""), true, out T value))
                    return value;
                throw new FormatException($"the {column} \"{text}\" is not one of {string.Join(", ", System.Enum.GetNames(typeof(T)))}.");
            }
        }

        private void Count(string kind)
        {
            mCounts.TryGetValue(kind, out int n);
            mCounts[kind] = n + 1;
        }

        #endregion

        #region Model

        private VAModel Model => mProject.Model;

        private void ReadNode(Row row)
        {
            var name = row.Required("Name");
            if (Model.Nodes.Any(n => n.Name == name))
                throw new FormatException($"the node {name} is given twice.");
            var node = new Node(row.Value("X", ETUnit.LENGTH_LARGE_UNIT), row.Value("Y", ETUnit.LENGTH_LARGE_UNIT), row.Value("Z", ETUnit.LENGTH_LARGE_UNIT), name);
            node.Support = new SupportCondition(ParseSupport(row["Support"]));
            Model.Add(node);
            Count("nodes");
        }

        private static SupportDOFs ParseSupport(string text)
        {
            switch ((text ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "":
                case "FREE":
                    return SupportDOFs.Free;
                case "PINNED":
                    return SupportDOFs.Pinned;
                case "FIXED":
                    return SupportDOFs.Fixed;
                case "FIXED ROTATION":
                    return SupportDOFs.RX | SupportDOFs.RY | SupportDOFs.RZ;
            }
            var dofs = SupportDOFs.Free;
            foreach (var part in text.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!System.Enum.TryParse(part, true, out SupportDOFs dof))
                    throw new FormatException($"the support \"{text}\" is not Free, Pinned, Fixed, Fixed Rotation or a list of DX DY DZ RX RY RZ.");
                dofs |= dof;
            }
            return dofs;
        }

        /// <summary>
        /// The node of that name: read from the text, else a copy of the open project's node.
        /// </summary>
        private Node FindNode(string name)
        {
            var node = Model.Nodes.FirstOrDefault(n => n.Name == name);
            if (node != null)
                return node;
            var existing = mCurrent?.Model.Nodes.FirstOrDefault(n => n.Name == name);
            if (existing == null)
                throw new FormatException($"the node {name} was not found.");
            node = new Node(existing);
            Model.Add(node);
            return node;
        }

        private Material FindMaterial(string column, Row row, Material defaultMaterial)
        {
            var text = row[column];
            if (text.Length == 0)
                return defaultMaterial;
            return MaterialDatabase.DB.FindMaterial(text) ?? throw new FormatException($"the material {text} was not found.");
        }

        private void ReadMember(Row row)
        {
            var name = row.Required("Name");
            if (Model.Members.Any(m => m.Name == name))
                throw new FormatException($"the member {name} is given twice.");
            var node1 = FindNode(row.Required("Node 1"));
            var node2 = FindNode(row.Required("Node 2"));
            if (node1 == node2)
                throw new FormatException($"the member {name} starts and ends at the same node.");
            var sectionName = row.Required("Section");
            var existingSections = Model.MemberSections.Concat(mCurrent?.Model.MemberSections ?? Enumerable.Empty<MemberSection>());
            var section = ParseSection(sectionName, existingSections) ?? throw new FormatException($"the section {sectionName} was not found.");
            var member = new Member(name, node1, node2, section)
            {
                Material = FindMaterial("Material", row, Steel.Default),
                Beta = row.Value("Beta", ETUnit.ANGLE_UNIT, 0.0),
            };
            var action = row["Action"];
            if (action.Length > 0)
                member.Action = ParseAction(action) ?? throw new FormatException($"the action \"{action}\" is not Normal, Tension Only or Compression Only.");
            Model.Add(member);
            Count("members");
        }

        private void ReadSpring(Row row)
        {
            var name = row.Required("Name");
            if (Model.Springs.Any(s => s.Name == name))
                throw new FormatException($"the spring {name} is given twice.");
            var node = FindNode(row.Required("Node"));
            var type = row.Enum("Type", DOFType.Translational);
            var stiffnessText = row.Required("Stiffness");
            bool infinite = string.Equals(stiffnessText, "Infinite", StringComparison.OrdinalIgnoreCase);
            double stiffness = infinite ? 0.0 : row.Value("Stiffness", type == DOFType.Rotational ? ETUnit.TORQUE_PER_ANGLE_UNIT : ETUnit.FORCE_PER_LENGTH_UNIT);
            var direction = new Vector3D(row.Number("Direction X", 0), row.Number("Direction Y", 0), row.Number("Direction Z", 0));
            if (direction.X == 0 && direction.Y == 0 && direction.Z == 0)
                throw new FormatException($"the spring {name} has no direction.");
            var actionText = row["Action"];
            var action = actionText.Length == 0 ? OneWayAction.Normal
                : ParseAction(actionText) ?? throw new FormatException($"the action \"{actionText}\" is not Normal, Tension Only or Compression Only.");
            Model.Add(new Spring(name, node, direction, stiffness, type, infinite, action));
            Count("springs");
        }

        private void ReadPlate(Row row)
        {
            var name = row.Required("Name");
            if (Model.Plates.Any(p => p.Name == name))
                throw new FormatException($"the plate {name} is given twice.");
            var names = new[] { "Node 1", "Node 2", "Node 3", "Node 4" }.Select(c => row[c]).Where(n => n.Length > 0).ToList();
            if (names.Count < 3)
                throw new FormatException($"the plate {name} needs three or four nodes.");
            var nodes = names.Select(FindNode).ToList();
            if (nodes.Distinct().Count() != nodes.Count)
                throw new FormatException($"the plate {name} uses a node twice.");
            var plate = new Plate(name, nodes, row.Value("Thickness", ETUnit.LENGTH_SMALL_UNIT),
                row.YesNo("Membrane Only", false), FindMaterial("Material", row, Steel.Default));
            Model.Add(plate);
            Count("plates");
        }

        /// <summary>
        /// The member of that name: read from the text, else a copy of the open project's member
        /// (with its nodes).
        /// </summary>
        private Member FindMember(string name)
        {
            var member = Model.Members.FirstOrDefault(m => m.Name == name);
            if (member != null)
                return member;
            var existing = mCurrent?.Model.Members.FirstOrDefault(m => m.Name == name);
            if (existing == null)
                throw new FormatException($"the member {name} was not found.");
            member = new Member(existing) { Node1 = FindNode(existing.Node1.Name), Node2 = FindNode(existing.Node2.Name) };
            Model.Add(member);
            return member;
        }

        /// <summary>
        /// The plate of that name: read from the text, else a copy of the open project's plate
        /// (with its nodes).
        /// </summary>
        private Plate FindPlate(string name)
        {
            var plate = Model.Plates.FirstOrDefault(p => p.Name == name);
            if (plate != null)
                return plate;
            var existing = mCurrent?.Model.Plates.FirstOrDefault(p => p.Name == name);
            if (existing == null)
                throw new FormatException($"the plate {name} was not found.");
            plate = new Plate(existing.Name, existing.Nodes.Select(n => FindNode(n.Name)).ToList(), existing.Thickness, existing.MembraneOnly, existing.Material);
            Model.Add(plate);
            return plate;
        }

        #endregion

        #region Loads

        private void ReadServiceCase(Row row)
        {
            var name = row.Required("Name");
            if (mLoads.ServiceCases.Any(c => c.Name == name))
                throw new FormatException($"the service case {name} is given twice.");
            var source = row.Enum("Source", LoadSource.Dead_Loads);
            var serviceCase = new ServiceCase(name, source, false, true, false);
            // Without the Self Weight column (older tables) the case keeps its source's default.
            serviceCase.SelfWeightType = row.Enum("Self Weight", serviceCase.SelfWeightType);
            foreach (var axis in Enum.GetValues<Cartesian>())
                serviceCase.SelfWeightFactor(row.Number("Self Weight " + axis, 0), axis);
            mLoads.AddServiceCase(serviceCase);
            Count("service cases");
        }

        /// <summary>
        /// The service case of that name: read from the text, else one like the open project's
        /// case, else a new user case.
        /// </summary>
        private ServiceCase FindCase(string name)
        {
            var found = mLoads.ServiceCases.FirstOrDefault(c => c.Name == name);
            if (found != null)
                return found;
            var existing = mCurrent?.LoadManager.ServiceCases.FirstOrDefault(c => c.Name == name);
            var serviceCase = existing != null
                ? new ServiceCase(existing)
                : new ServiceCase(name, LoadSource.Dead_Loads, true, true, false);
            mLoads.AddServiceCase(serviceCase);
            return serviceCase;
        }

        private void ReadNodeLoad(Row row)
        {
            var serviceCase = FindCase(row.Required("Case"));
            var node = FindNode(row.Required("Node"));
            var type = row.Enum("Type", NodeLoadType.ForceX);
            var load = new NodeLoad(node, serviceCase)
            {
                Type = type,
                Magnitude = row.Value("Magnitude", TextExport.NodeLoadUnit(type)),
            };
            mLoads.AddLoad(load, serviceCase);
            Count("node loads");
        }

        private void ReadMemberLoad(Row row)
        {
            var serviceCase = FindCase(row.Required("Case"));
            var member = FindMember(row.Required("Member"));
            var load = new MemberLoad(member)
            {
                LoadType = row.Enum("Type", MemberLoadType.Uniform),
                Direction = row.Enum("Direction", MemberLoadDirection.ForceGlobalY),
            };
            var unit = load.Unit;
            load.StartMagnitude = row.Value("Start Magnitude", unit);
            load.EndMagnitude = row.Value("End Magnitude", unit, load.StartMagnitude);
            load.IsFullLength = row.YesNo("Full Length", load.LoadType != MemberLoadType.SinglePoint && row["Start Offset"].Length == 0);
            load.StartOffset = row.Value("Start Offset", ETUnit.LENGTH_LARGE_UNIT, 0.0);
            load.EndOffset = row.Value("End Offset", ETUnit.LENGTH_LARGE_UNIT, member.Length);
            load.IsProjected = row.YesNo("Projected", false);
            mLoads.AddLoad(load, serviceCase);
            Count("member loads");
        }

        private void ReadPlateLoad(Row row)
        {
            var serviceCase = FindCase(row.Required("Case"));
            var plate = FindPlate(row.Required("Plate"));
            var load = new PlateLoad(plate, serviceCase) { LoadType = row.Enum("Type", PlateLoadType.Uniform) };
            switch (load.LoadType)
            {
                case PlateLoadType.Uniform:
                    load.SetNodePressure(0, row.Value("Value 1", ETUnit.PRESSURE_UNIT));
                    break;
                case PlateLoadType.Linear:
                    for (int i = 0; i < plate.Nodes.Count; i++)
                        load.SetNodePressure(i, row.Value("Value " + (i + 1), ETUnit.PRESSURE_UNIT));
                    break;
                case PlateLoadType.TemperatureChange:
                    load.ThermalIncrease = row.Value("Value 1", ETUnit.TEMPERATURE_UNIT);
                    break;
                case PlateLoadType.ThermalGradient:
                    load.ThermalGradient = row.Value("Value 1", ETUnit.TEMPERATURE_GRADIENT_UNIT);
                    break;
                default:
                    throw new FormatException($"{load.LoadType} plate loads cannot be read from text.");
            }
            mLoads.AddLoad(load, serviceCase);
            Count("plate loads");
        }

        /// <summary>
        /// A custom combination: its name, then factor and service case pairs.
        /// </summary>
        private void ReadCombination(Row row)
        {
            var cells = row.Cells.Where(c => c.Length > 0).ToList();
            if (cells.Count < 3)
                throw new FormatException("a combination needs a name and at least one factor and case.");
            var name = cells[0];
            if (mLoads.FactoredCombinations.Any(c => c.Name == name))
                throw new FormatException($"the combination {name} is given twice.");
            if (cells.Count % 2 == 0)
                throw new FormatException($"the combination {name} has a factor without a case.");
            var combination = new FactoredCombination(name, "Custom", CombinationType.User, false, true, false);
            for (int i = 1; i + 1 < cells.Count; i += 2)
            {
                if (!double.TryParse(cells[i], NumberStyles.Float, CultureInfo.CurrentCulture, out double factor) || factor == 0)
                    throw new FormatException($"the factor \"{cells[i]}\" of {name} is not a number other than zero.");
                combination.AddServiceCase(FindCase(cells[i + 1]), factor);
            }
            mLoads.AddCustomCombination(combination);
            Count("custom combinations");
        }

        #endregion
    }
}
