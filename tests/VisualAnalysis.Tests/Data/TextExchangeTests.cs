/*
 * Round-trips a small model through the tab-separated text format and through SDNF. The shape and
 * material databases are loaded in the constructor so that names such as W12X26 and A992 can be
 * resolved during import. TextImport builds a new project from the text, or resolves names against
 * an open project passed to it, and collects problems in Errors rather than throwing. TextExport
 * turns a project back into text, so import, export and a second import must agree.
 */
using System;
using System.IO;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Integration;
using IXRARIX.VisualAnalysis.Data.Loads;
using static VisualAnalysis.Tests.Project.TextModels;
using Xunit;

namespace VisualAnalysis.Tests.Data
{
    public class TextExchangeTests : IDisposable
    {
        private readonly string mFolder = Directory.CreateTempSubdirectory("io").FullName;

        /// <summary>
        /// The databases are loaded before any import runs, because section and material names are
        /// looked up there.
        /// </summary>
        public TextExchangeTests()
        {
            ShapeDatabase.LoadDatabase();
            MaterialDatabase.LoadDatabase();
        }

        public void Dispose() => Directory.Delete(mFolder, true);

        /// <summary>
        /// Nodes in ft, members, a plate, a service case, loads and a custom combination, as the
        /// clipboard export writes them (US units, no unit names).
        /// </summary>
        private static readonly string Tables = Lines(
            "Nodes", "Name\tX\tY\tZ\tSupport",
            "N1\t0\t0\t0\tFixed", "N2\t20\t0\t0\tPinned", "N3\t20\t10\t0\tFree", "N4\t0\t10\t0\tDX DZ",
            "",
            "Members", "Name\tNode 1\tNode 2\tSection\tMaterial\tBeta\tAction",
            "M1\tN1\tN4\tW12X26\tA992\t0\tNormal", "M2\tN4\tN3\tW16X31\tA992\t90\tTension Only",
            "",
            "Plates", "Name\tNode 1\tNode 2\tNode 3\tNode 4\tThickness\tMaterial\tMembrane Only",
            "P1\tN1\tN2\tN3\tN4\t6\tA992\tNo",
            "",
            "Service Cases", "Name\tSource", "D\tDead_Loads", "L\tLive_Loads",
            "",
            "Node Loads", "Case\tNode\tType\tMagnitude", "L\tN3\tForceY\t-5",
            "",
            "Member Loads", "Case\tMember\tType\tDirection\tStart Magnitude\tEnd Magnitude\tStart Offset\tEnd Offset\tFull Length\tProjected",
            "D\tM2\tUniform\tForceGlobalY\t-0.5\t-0.5\t0\t20\tYes\tNo",
            "",
            "Plate Loads", "Case\tPlate\tType\tValue 1\tValue 2\tValue 3\tValue 4", "L\tP1\tUniform\t-50\t\t\t",
            "",
            "Custom Combinations", "Name\tFactor\tCase", "1.2D+1.6L\t1.2\tD\t1.6\tL");

        [Fact]
        public void TextImportReadsTheTablesInCurrentUnits()
        {
            // A tab alone is not enough; only the named table layout is recognised.
            Assert.True(TextImport.CouldImportText(Tables));
            Assert.False(TextImport.CouldImportText("just some text\twith a tab"));

            var import = new TextImport(Tables, null, null);
            Assert.Empty(import.Errors);
            // 4 nodes, 2 members, 1 plate, 2 service cases, 1 node load, 1 member load, 1 plate
            // load and 1 combination, 13 in all.
            Assert.Equal(4 + 2 + 1 + 2 + 1 + 1 + 1 + 1, import.TotalItems);

            var model = import.Project.Model;
            var n2 = model.Nodes.Single(n => n.Name == "N2");
            Assert.Equal(240.0, n2.X, 9); // 20 ft in inches
            Assert.Equal(SupportDOFs.Pinned, n2.Support.DOFs);
            // A support written as "DX DZ" becomes the two flags ORed together.
            Assert.Equal(SupportDOFs.DX | SupportDOFs.DZ, model.Nodes.Single(n => n.Name == "N4").Support.DOFs);

            var m2 = model.Members.Single(m => m.Name == "M2");
            Assert.Equal("W16X31", m2.Section.SectionName);
            // A beta of 90 in the table becomes π/2 radians.
            Assert.Equal(Math.PI / 2, m2.Beta, 9);
            Assert.Equal(OneWayAction.TensionOnly, m2.Action);
            Assert.Equal(6.0, model.Plates.Single().Thickness, 9);

            var cases = import.Project.LoadManager.ServiceCases;
            // Cases come back in the order the table lists them.
            Assert.Equal(new[] { "D", "L" }, cases.Select(c => c.Name));
            var nodeLoad = cases.Single(c => c.Name == "L").NodeLoads.Single();
            Assert.Equal(NodeLoadType.ForceY, nodeLoad.Type);
            Assert.Equal(-5.0, nodeLoad.Magnitude, 9);
            var combination = import.Project.LoadManager.FactoredCombinations.Single();
            Assert.True(combination.IsCustom);
            // A combination row lists factor and case in alternating pairs: 1.2 for D, then 1.6
            // for L.
            Assert.Equal(1.6, combination.CasesAndFactors.Single(f => f.Key.Name == "L").Value, 9);
        }

        [Fact]
        public void TextExportWritesWhatTextImportReads()
        {
            var first = new TextImport(Tables, null, null);
            // These options differ from the with-units export below only in their last argument,
            // which is false here and true there.
            var options = new TextExport.Options(false, true, true, true, true, null, true, true, true, true, false);
            var text = new TextExport(first.Project, options).ExportText();

            var second = new TextImport(text, null, null);
            Assert.Empty(second.Errors);
            Assert.Equal(first.TotalItems, second.TotalItems);
            // Exporting the re-imported project gives the same text, so the export is stable over
            // a round trip.
            Assert.Equal(text, new TextExport(second.Project, options).ExportText());

            // With units, every number carries its unit and reads back the same.
            var withUnits = new TextExport(first.Project, new TextExport.Options(false, true, true, true, true, null, true, true, true, true, true)).ExportText();
            // Node N2's 240 in is written back as 20 ft.
            Assert.Contains("20 ft", withUnits);
            Assert.Equal(text, new TextExport(new TextImport(withUnits, null, null).Project, options).ExportText());
        }

        [Fact]
        public void TheSectionFilterKeepsOnlyTheNamedTablesAndNamesComeFromTheOpenProject()
        {
            var open = new TextImport(Tables, null, null).Project;
            // The filter keeps only tables whose name, in upper case, contains COMBINATION. Case D
            // is found in the open project, while the new project has no nodes of its own.
            var combos = new TextImport(Lines("Custom Combinations", "Name\tFactor\tCase", "0.9D\t0.9\tD"), open, s => s.ToUpper().Contains("COMBINATION"));
            Assert.Empty(combos.Errors);
            Assert.Equal(1, combos.TotalItems);
            Assert.Empty(combos.Project.Model.Nodes);
            Assert.Equal("D", combos.Project.LoadManager.FactoredCombinations.Single().CasesAndFactors.Single().Key.Name);

            // N9 is in neither the text nor the open project, so its row yields a single error
            // naming it. The N1 row is still imported, and the node it uses is the only one in the
            // result.
            var loads = new TextImport(Lines("Node Loads", "Case\tNode\tType\tMagnitude", "D\tN9\tForceY\t1", "D\tN1\tForceX\t2"), open, null);
            Assert.Single(loads.Errors);
            Assert.Contains("N9", loads.Errors.Single());
            Assert.Equal(1, loads.TotalItems);
            Assert.Equal("N1", loads.Project.Model.Nodes.Single().Name);
        }

        [Fact]
        public void ParseActionAndParseSection()
        {
            Assert.Equal(OneWayAction.CompressionOnly, TextImport.ParseAction("Compression Only"));
            // "two-way" is read as Normal, and unrecognised text gives null rather than an
            // exception.
            Assert.Equal(OneWayAction.Normal, TextImport.ParseAction("two-way"));
            Assert.Null(TextImport.ParseAction("sideways"));
            // Lookup ignores case and falls back to the database when the given list is empty. A
            // name found nowhere gives null.
            Assert.Equal("W12X26", TextImport.ParseSection("w12x26", Enumerable.Empty<IXRARIX.VisualAnalysis.Data.Structure.MemberSection>()).SectionName);
            Assert.Null(TextImport.ParseSection("W99X999", Enumerable.Empty<IXRARIX.VisualAnalysis.Data.Structure.MemberSection>()));
        }

        [Fact]
        public void SdnfExportAndImportKeepMembersAndPlates()
        {
            var source = new TextImport(Tables, null, null).Project;
            var path = Path.Combine(mFolder, "model.sdnf");
            // Export returns null on success and a message otherwise; an unknown unit such as
            // Furlongs below gives a message.
            Assert.Null(SDNF.Export(path, new SDNF.ExportOptions { Units = "Meters" }, source));
            Assert.StartsWith("Packet 00", File.ReadAllText(path));

            var target = VAProject.GetMergeProject();
            var change = target.ImportFromSDNF(path, null);
            Assert.False(change.HasError);
            Assert.Equal(4, target.Model.Nodes.Count);
            var m2 = target.Model.Members.Single(m => m.Name == "M2");
            Assert.Equal("W16X31", m2.Section.SectionName);
            Assert.Equal(Math.PI / 2, m2.Beta, 9);
            // The file was written in meters, yet the import gives inches again: 20 ft is 240 and
            // 10 ft is 120.
            Assert.Equal(240.0, m2.Node2.X, 6);
            Assert.Equal(120.0, m2.Node2.Y, 6);
            Assert.Equal(4, target.Model.Plates.Single().Nodes.Count);
            Assert.Equal(6.0, target.Model.Plates.Single().Thickness, 6);

            Assert.NotNull(SDNF.Export(path, new SDNF.ExportOptions { Units = "Furlongs" }, source));
            // A missing file is reported through ErrorMsg rather than by throwing.
            Assert.NotNull(target.ImportFromSDNF(Path.Combine(mFolder, "none.sdnf"), null).ErrorMsg);
        }
    }
}
