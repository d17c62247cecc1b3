using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.FEA;
using IXRARIX.UI.Validation;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Integration;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Validation;
using VisualAnalysis.Tests.Project;
using static VisualAnalysis.Tests.Project.TextModels;
using Xunit;

namespace VisualAnalysis.Tests.Validation
{
    /// <summary>
    /// Validation mode run as App.OnStartup runs it after the licence check (which the tests do
    /// not pass): WantValidationMode, the validation UI, Startup, VAActions.AddCommands, then the
    /// run of the validation file (RunValidation without its final Environment.Exit).
    /// </summary>
    [Collection("VA controller")]
    public class ValidationModeTests : IDisposable
    {
        private readonly string mFolder = Directory.CreateTempSubdirectory("val").FullName;

        public ValidationModeTests()
        {
            VA.Controller.SetUI(VAValidationUI.Instance);
            VAStart.Once(new TestUI());
        }

        public void Dispose()
        {
            VA.Controller.CloseProject(ProjectFile.CloseOption.Discard);
            Directory.Delete(mFolder, true);
        }

        /// <summary>
        /// Builds the cantilever through the text import and writes it as a .vap the way the
        /// program saves it.
        /// </summary>
        private string WriteCantileverProject()
        {
            ShapeDatabase.LoadDatabase();
            MaterialDatabase.LoadDatabase();
            VA.Controller.CloseProject(ProjectFile.CloseOption.Discard);
            Assert.True(VA.Controller.NewProject());
            var import = new TextImport(Cantilever, VA.Controller.Project, null);
            Assert.Empty(import.Errors);
            Assert.True(VA.Controller.MergeProject(import.Project));
            return SaveAndClose("cantilever.vap");
        }

        /// <summary>Writes the open project as a .vap the way the program saves it, and closes it.</summary>
        private string SaveAndClose(string name)
        {
            string path = Path.Combine(mFolder, name);
            ControllerTest.WriteProjectFile(path);
            VA.Controller.CloseProject(ProjectFile.CloseOption.Discard);
            return path;
        }

        /// <summary>
        /// Starts validation mode on the file and runs it; returns whether it passed and the
        /// report's lines.
        /// </summary>
        private async Task<(bool Passed, string[] Report)> Validate(params string[] lines)
        {
            string file = Path.Combine(mFolder, "check.txt");
            File.WriteAllText(file, Lines(lines));
            string report = Path.Combine(mFolder, "check.log");

            Assert.True(Validator.Process.WantValidationMode(new[] { "-validate", file, report }));
            VAActions.AddCommands();
            bool passed = await Validator.Process.RunValidationAsync(VA.ProductName, VAActions.Open, ".vap");
            return (passed, File.ReadAllLines(report));
        }

        [Fact]
        public async Task ValidationFileOpensAnalyzesAndReportsPassAndFail()
        {
            WriteCantileverProject();

            var (passed, report) = await Validate(
                "// a cantilever checked by its base reaction",
                "cantilever.vap",
                "Analyze",
                "ValNode N1 L FX -10",
                "ValNode N1 L FX -12",
                "ValMember M1 L Mz Start 1200",
                "ValMember M1 L Mz End 1200");

            Assert.False(passed);
            Assert.StartsWith("PASS  2: cantilever.vap", report.Single(l => l.Contains("cantilever.vap")));
            Assert.StartsWith("PASS  3: Analyze", report.Single(l => l.Contains("Analyze")));
            Assert.StartsWith("PASS  4:", report.Single(l => l.Contains("FX -10")));
            Assert.StartsWith("FAIL  5:", report.Single(l => l.Contains("FX -12")));
            // Member results are compared in internal units: 10 kip × 10 ft = 1200 kip-in at the base, none at the top.
            Assert.StartsWith("PASS  6:", report.Single(l => l.Contains("Mz Start")));
            Assert.StartsWith("FAIL  7:", report.Single(l => l.Contains("Mz End")));
            Assert.Contains("4 passed, 2 failed.", report);
        }

        [Fact]
        public async Task GetStoresAValueThatALaterLineComparesWith()
        {
            WriteCantileverProject();

            var (passed, report) = await Validate(
                "cantilever.vap",
                "Analyze",
                "GetNode N1 L MZ baseMoment",
                "GetNode N2 L DX topDrift",
                "ValNode N1 L MZ $baseMoment",
                "ValMemberHasResults M1 L true",
                "ValNode N1 L DX $unknown",
                "Frobnicate N1");

            var failures = report.Where(l => l.StartsWith("FAIL")).ToArray();
            Assert.False(passed);
            Assert.Equal(2, failures.Length);
            Assert.Contains(report, l => l.StartsWith("PASS") && l.Contains("(baseMoment = "));
            Assert.Contains(report, l => l.Contains("Unknown variable 'unknown'."));
            Assert.Contains(report, l => l.Contains("Unknown command 'Frobnicate'."));
        }
    
        /// <summary>
        /// A plane cantilever column 144 in tall (in, kip) under P-delta analysis, with a mass of
        /// 0.1 kip-s²/in at its top and a mode shape case under the program's default name: its one
        /// mode has f = √(3EI/L³/m)/2π, a top DX of one and a modal mass in X of m (ValDynamics
        /// compares it as a weight, m × 386.4); P = 0.4 Pe down with H = 0.01 P across amplifies the
        /// base moment H L by tan(kL)/kL in the second-order case, which "P-Delta" names.
        /// </summary>
        [Fact]
        public async Task ModeShapeFrequencyAndSecondOrderResultsAreFoundByTheirValidationNames()
        {
            const double L = 144, mass = 0.1;
            VA.Controller.CloseProject(ProjectFile.CloseOption.Discard);
            Assert.True(VA.Controller.NewProject());
            var criteria = new VACriteria(VA.Controller.Project.Criteria) { StructureType = StructureType.PlaneFrame, StaticAnalysisMethod = StaticAnalysisMethod.PDelta };
            Assert.True(VA.Controller.ModifyCriteria(criteria));
            Assert.True(VA.Controller.AddMember(new Point3D(0, 0, 0), new Point3D(0, L, 0), false));
            var model = VA.Controller.Project.Model;
            var member = model.Members.Single();
            var bottom = model.Nodes.Single(n => n.Y < 1);
            var top = model.Nodes.Single(n => n.Y > 1);
            Assert.True(VA.Controller.ModifyNodes(ModificationSet.Create(bottom, new Node(bottom) { Support = new SupportCondition(SupportDOFs.Fixed) })));
            Assert.True(VA.Controller.ModifyNodes(ModificationSet.Create(top, new Node(top) { TranslationalMass = mass })));
            var loads = VA.Controller.Project.LoadManager;
            Assert.True(VA.Controller.AddModeShapeCase(new ModeShapeCase(loads.NextCaseName<ModeShapeCase>(), 1, null, Cartesian.Y, 0)));
            Assert.True(VA.Controller.AddServiceCase(new ServiceCase("Sway", LoadSource.Live_Loads, false, true, false)));
            var sway = loads.ServiceCases.Single(c => c.Name == "Sway");
            double ei = member.Material.E * ((DB_Base)member.Section.Shape).Ix;
            double p = 0.4 * Math.PI * Math.PI * ei / (4 * L * L), h = 0.01 * p, kl = Math.Sqrt(p / ei) * L;
            Assert.True(VA.Controller.AddLoad(new NodeLoad(top, sway) { Type = NodeLoadType.ForceY, Magnitude = -p }, sway));
            Assert.True(VA.Controller.AddLoad(new NodeLoad(top, sway) { Type = NodeLoadType.ForceX, Magnitude = h }, sway));
            SaveAndClose("modes.vap");

            string F(double v) => v.ToString("R", CultureInfo.InvariantCulture);
            double frequency = Math.Sqrt(3 * ei / (L * L * L) / mass) / (2 * Math.PI);
            var (passed, report) = await Validate(
                "modes.vap",
                "Analyze",
                $"ValNode N2 \"Mode #1 ({F(frequency)} Hz)\" DX 1",
                $"ValNode N2 \"Mode #1 ({F(1.05 * frequency)} Hz)\" DX 1",
                $"ValDynamics \"Mode Shape Set 1\" X {F(mass * 386.4)}",
                $"ValNode N1 \"Sway P-Delta\" MZ {F(h * L * Math.Tan(kl) / kl)}",
                $"ValNode N1 \"Sway Second Order\" MZ {F(h * L)}");

            Assert.False(passed);
            Assert.StartsWith("PASS  3:", report.Single(l => l.Contains(F(frequency) + " Hz")));
            Assert.StartsWith("FAIL  4:", report.Single(l => l.Contains(F(1.05 * frequency) + " Hz)\" DX")));
            Assert.StartsWith("PASS  5:", report.Single(l => l.Contains("ValDynamics")));
            Assert.StartsWith("PASS  6:", report.Single(l => l.Contains("Sway P-Delta")));
            // The first-order moment H L is far from the second-order one.
            Assert.StartsWith("FAIL  7:", report.Single(l => l.Contains("ValNode N1 \"Sway Second Order\"")));
            Assert.Contains("5 passed, 2 failed.", report);
        }
    }
}
