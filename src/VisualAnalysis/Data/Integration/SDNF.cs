using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Integration
{
    /// <summary>
    /// The Steel Detailing Neutral Format (SDNF), the plain-text exchange format detailing
    /// programs read. A file is a series of packets, each starting with a "Packet NN" line; the
    /// fields of a record are separated by blanks and text fields are quoted. This writes and
    /// reads:
    /// <list type="bullet">
    /// <item>Packet 00, the title: "company" "project" "structure" "designer" "date" "time" version "units".</item>
    /// <item>Packet 10, the linear members: a count, then for each member five lines:
    /// id "cardinal point" "status" "class" "type" "piece mark" "section size" "grade" rotation;
    /// the start and end points (x y z x y z); the cardinal-point offsets at the ends (dy dz dy dz);
    /// the cutbacks at the ends; and the end releases ("FFFFFF" fixed, an "R" for each released
    /// degree of freedom, in the order Fx Fy Fz Mx My Mz).</item>
    /// <item>Packet 20, the plates: a count, then for each plate: id "type" "piece mark" "grade"
    /// thickness corner count, followed by one "x y z" line per corner.</item>
    /// </list>
    /// The nodes of the model are the member and plate end points.
    /// </summary>
    public static class SDNF
    {
        /// <summary>
        /// The SDNF version written in the title packet.
        /// </summary>
        public const int Version = 3;

        /// <summary>
        /// The length units a file may be written in, with the inches in one of each.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, double> mUnits = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "Inches", 1.0 },
            { "Feet", 12.0 },
            { "Millimeters", 1.0 / 25.4 },
            { "Meters", 1000.0 / 25.4 },
        };

        /// <summary>
        /// What an SDNF export writes (edited in the export dialog's inspector).
        /// </summary>
        public class ExportOptions : UIObject
        {
            public ExportOptions()
            {
                Units = "Feet";
                ExportMembers = true;
                ExportPlates = true;
                SelectedOnly = false;
                Company = string.Empty;
                Designer = string.Empty;
            }

            [Category("General"), DisplayName("Units"), StringComboBox, Description("The length units of the SDNF file's coordinates and thicknesses.")]
            public string Units { get; set; }

            [Category("General"), DisplayName("Selected Only"), Description("Write only the selected members and plates?"), BooleanText("Yes", "No")]
            public bool SelectedOnly { get; set; }

            [Category("General"), DisplayName("Members"), Description("Write the members (packet 10)?"), BooleanText("Yes", "No")]
            public bool ExportMembers { get; set; }

            [Category("General"), DisplayName("Plates"), Description("Write the plates (packet 20)?"), BooleanText("Yes", "No")]
            public bool ExportPlates { get; set; }

            [Category("Title"), DisplayName("Company"), Description("The company named in the title packet.")]
            public string Company { get; set; }

            [Category("Title"), DisplayName("Designer"), Description("The designer named in the title packet.")]
            public string Designer { get; set; }

            public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
            {
                if (propertyName == nameof(Units))
                    return mUnits.Keys.ToArray();
                return base.StringDropDownOptions(propertyName);
            }
        }

        /// <summary>
        /// A member read from a file: lengths in inches.
        /// </summary>
        public class MemberRecord
        {
            public string Name { get; set; }
            public string MemberClass { get; set; }
            public string Section { get; set; }
            public string Grade { get; set; }
            /// <summary>Rotation of the section about the member axis, in degrees (as the file has it).</summary>
            public double Rotation { get; set; }
            public Point3D Start { get; set; }
            public Point3D End { get; set; }
            /// <summary>The released degrees of freedom at the start and end (Fx Fy Fz Mx My Mz).</summary>
            public bool[] StartReleases { get; set; }
            public bool[] EndReleases { get; set; }
        }

        /// <summary>
        /// A plate read from a file: lengths in inches.
        /// </summary>
        public class PlateRecord
        {
            public string Name { get; set; }
            public string Grade { get; set; }
            public double Thickness { get; set; }
            public List<Point3D> Corners { get; } = new List<Point3D>();
        }

        #region Export

        /// <summary>
        /// Writes the project's members and plates to an SDNF file.
        /// </summary>
        /// <returns>A description of the error, or null on success.</returns>
        public static string Export(string path, ExportOptions options, IReadOnlyVAProject project)
        {
            if (project == null)
                return "There is no project to export.";
            options = options ?? new ExportOptions();
            if (!mUnits.TryGetValue(options.Units ?? string.Empty, out double perUnit))
                return $"\"{options.Units}\" is not a length unit SDNF files can be written in.";

            var model = project.Model;
            var members = options.ExportMembers ? model.Members.Where(m => !options.SelectedOnly || m.IsSelected).ToList() : new List<Member>();
            var plates = options.ExportPlates ? model.Plates.Where(p => !options.SelectedOnly || p.IsSelected).ToList() : new List<Plate>();
            if (members.Count == 0 && plates.Count == 0)
                return "There are no members or plates to export.";

            string L(double inches) => (inches / perUnit).ToString("R", CultureInfo.InvariantCulture);
            string P(IPoint3D p) => $"{L(p.X)} {L(p.Y)} {L(p.Z)}";

            var text = new StringBuilder();
            var now = DateTime.Now;
            text.AppendLine("Packet 00");
            text.AppendLine($"{Q(options.Company)} {Q(project.Criteria.ProjectTitle)} {Q(project.Criteria.ProjectTitle)} {Q(options.Designer)} {Q(now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture))} {Q(now.ToString("HH:mm:ss", CultureInfo.InvariantCulture))} {Version} {Q(options.Units)}");

            if (members.Count > 0)
            {
                text.AppendLine("Packet 10");
                text.AppendLine(members.Count.ToString(CultureInfo.InvariantCulture));
                foreach (var m in members)
                {
                    text.AppendLine($"{Q(m.Name)} {Q("Centroid")} {Q("New")} {Q(m.FramingType.ToString())} {Q("Linear")} {Q(m.Name)} {Q(m.Section?.SectionName)} {Q(m.Material?.ShortName)} {(m.Beta * 180.0 / Math.PI).ToString("R", CultureInfo.InvariantCulture)}");
                    text.AppendLine($"{P(m.Node1)} {P(m.Node2)}");
                    text.AppendLine("0 0 0 0");
                    text.AppendLine("0 0");
                    text.AppendLine($"{Q(Releases(m, true))} {Q(Releases(m, false))}");
                }
            }

            if (plates.Count > 0)
            {
                text.AppendLine("Packet 20");
                text.AppendLine(plates.Count.ToString(CultureInfo.InvariantCulture));
                foreach (var p in plates)
                {
                    var nodes = p.Nodes;
                    text.AppendLine($"{Q(p.Name)} {Q("Plate")} {Q(p.Name)} {Q(p.Material?.ShortName)} {L(p.Thickness)} {nodes.Count}");
                    foreach (var n in nodes)
                    {
                        text.AppendLine(P(n));
                    }
                }
            }

            try
            {
                File.WriteAllText(path, text.ToString());
            }
            catch (Exception e)
            {
                return $"Could not write \"{path}\": {e.Message}";
            }
            return null;
        }

        private static string Releases(Member m, bool start)
        {
            var released = start
                ? new[] { m.ReleaseFx1, m.ReleaseFy1, m.ReleaseFz1, m.ReleaseMx1, m.ReleaseMy1, m.ReleaseMz1 }
                : new[] { m.ReleaseFx2, m.ReleaseFy2, m.ReleaseFz2, m.ReleaseMx2, m.ReleaseMy2, m.ReleaseMz2 };
            return new string(released.Select(r => r ? 'R' : 'F').ToArray());
        }

        /// <summary>
        /// A quoted text field; quotes inside the text become apostrophes, since SDNF has no escape.
        /// </summary>
        private static string Q(string text) => "\"" + (text ?? string.Empty).Replace('"', '\'') + "\"";

        #endregion

        #region Import

        /// <summary>
        /// Reads the members (packet 10) and plates (packet 20) of an SDNF file; other packets are
        /// skipped. Lengths are converted to inches with the units of the title packet (feet when
        /// there is none).
        /// </summary>
        /// <returns>A description of the error, or null on success.</returns>
        public static string Read(string path, out List<MemberRecord> members, out List<PlateRecord> plates)
        {
            members = new List<MemberRecord>();
            plates = new List<PlateRecord>();
            string[] lines;
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (Exception e)
            {
                return $"Could not read \"{path}\": {e.Message}";
            }

            double perUnit = 12.0;
            int i = 0;
            string current = null;
            try
            {
                while (i < lines.Length)
                {
                    var line = lines[i].Trim();
                    if (line.Length == 0)
                    {
                        i++;
                        continue;
                    }
                    if (line.StartsWith("Packet", StringComparison.OrdinalIgnoreCase))
                    {
                        current = line.Substring(6).Trim();
                        i++;
                        switch (current)
                        {
                            case "00":
                                var title = Fields(NextLine(lines, ref i));
                                if (title.Count >= 8 && mUnits.TryGetValue(title[7], out double u))
                                    perUnit = u;
                                break;
                            case "10":
                                ReadMembers(lines, ref i, perUnit, members);
                                break;
                            case "20":
                                ReadPlates(lines, ref i, perUnit, plates);
                                break;
                        }
                        continue;
                    }
                    // A line of a packet that is not read.
                    i++;
                }
            }
            catch (FormatException e)
            {
                return $"Packet {current} of \"{Path.GetFileName(path)}\" is not valid near line {Math.Min(i, lines.Length)}: {e.Message}";
            }

            if (members.Count == 0 && plates.Count == 0)
                return $"\"{Path.GetFileName(path)}\" holds no members (packet 10) or plates (packet 20).";
            return null;
        }

        private static void ReadMembers(string[] lines, ref int i, double perUnit, List<MemberRecord> members)
        {
            int count = Int(Fields(NextLine(lines, ref i)), 0);
            for (int k = 0; k < count; k++)
            {
                var head = Fields(NextLine(lines, ref i));
                var ends = Fields(NextLine(lines, ref i));
                NextLine(lines, ref i); // cardinal point offsets
                NextLine(lines, ref i); // cutbacks
                var releases = Fields(NextLine(lines, ref i));
                if (head.Count < 8 || ends.Count < 6)
                    throw new FormatException($"member {k + 1} has too few fields.");
                members.Add(new MemberRecord
                {
                    Name = head[0],
                    MemberClass = head[3],
                    Section = head[6],
                    Grade = head[7],
                    Rotation = head.Count > 8 ? Dbl(head, 8) : 0,
                    Start = new Point3D(Dbl(ends, 0) * perUnit, Dbl(ends, 1) * perUnit, Dbl(ends, 2) * perUnit),
                    End = new Point3D(Dbl(ends, 3) * perUnit, Dbl(ends, 4) * perUnit, Dbl(ends, 5) * perUnit),
                    StartReleases = ReleaseFlags(releases, 0),
                    EndReleases = ReleaseFlags(releases, 1),
                });
            }
        }

        private static void ReadPlates(string[] lines, ref int i, double perUnit, List<PlateRecord> plates)
        {
            int count = Int(Fields(NextLine(lines, ref i)), 0);
            for (int k = 0; k < count; k++)
            {
                var head = Fields(NextLine(lines, ref i));
                if (head.Count < 6)
                    throw new FormatException($"plate {k + 1} has too few fields.");
                var plate = new PlateRecord { Name = head[0], Grade = head[3], Thickness = Dbl(head, 4) * perUnit };
                int corners = Int(head, 5);
                for (int c = 0; c < corners; c++)
                {
                    var xyz = Fields(NextLine(lines, ref i));
                    plate.Corners.Add(new Point3D(Dbl(xyz, 0) * perUnit, Dbl(xyz, 1) * perUnit, Dbl(xyz, 2) * perUnit));
                }
                plates.Add(plate);
            }
        }

        private static bool[] ReleaseFlags(List<string> fields, int index)
        {
            var text = index < fields.Count ? fields[index] : string.Empty;
            return Enumerable.Range(0, 6).Select(d => d < text.Length && char.ToUpperInvariant(text[d]) == 'R').ToArray();
        }

        private static string NextLine(string[] lines, ref int i)
        {
            while (i < lines.Length && lines[i].Trim().Length == 0)
                i++;
            if (i >= lines.Length)
                throw new FormatException("the file ends early.");
            return lines[i++];
        }

        /// <summary>
        /// The fields of a record: blank-separated, with quoted fields kept whole (without the quotes).
        /// </summary>
        private static List<string> Fields(string line)
        {
            var fields = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i]))
                {
                    i++;
                    continue;
                }
                if (line[i] == '"')
                {
                    int end = line.IndexOf('"', i + 1);
                    if (end < 0)
                        end = line.Length;
                    fields.Add(line.Substring(i + 1, end - i - 1));
                    i = end + 1;
                }
                else
                {
                    int start = i;
                    while (i < line.Length && !char.IsWhiteSpace(line[i]))
                        i++;
                    fields.Add(line.Substring(start, i - start));
                }
            }
            return fields;
        }

        private static double Dbl(List<string> fields, int index)
        {
            if (index >= fields.Count || !double.TryParse(fields[index], NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                throw new FormatException($"field {index + 1} is not a number.");
            return value;
        }

        private static int Int(List<string> fields, int index)
        {
            if (index >= fields.Count || !int.TryParse(fields[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
                throw new FormatException($"field {index + 1} is not a whole number.");
            return value;
        }

        #endregion
    }
}
