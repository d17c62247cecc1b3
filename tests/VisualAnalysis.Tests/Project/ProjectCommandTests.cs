/*
 * Runs the project editing commands and checks the model and load manager afterwards: building,
 * modifying, deleting, undo and redo, loads and cases, save, reopen, merge, and text export and
 * import. Each test instance owns its own temporary .vap path, removed in Dispose after the base
 * cleanup. Describe flattens node positions, member links, sections and Beta, and plate thickness
 * and material into one string, so a reopened or merged model is compared with one equality.
 * MergeIntoANewProject writes, discards, opens an empty project and imports the file, a sequence
 * reused by several merge tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Management;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using Xunit;

namespace VisualAnalysis.Tests.Project
{
    /// <summary>
    /// The project's editing commands, run through the controller as the program runs them (after
    /// the licence check, which the tests do not pass: they start with no licence).
    /// </summary>
    [Collection("VA controller")]
    public class ProjectCommandTests : ControllerTest
    {
        /// <summary>
        /// The GUID gives each test instance its own file, so tests never share or overwrite a
        /// project file.
        /// </summary>
        private readonly string mPath = Path.Combine(Path.GetTempPath(), $"va-{Guid.NewGuid():N}.vap");

        public override void Dispose()
        {
            base.Dispose();
            // File.Delete does nothing when the file is missing, so tests that never wrote the
            // file clean up without error.
            File.Delete(mPath);
        }

        /// <summary>
        /// A portal frame of three members on four nodes, and a plate on its top corners.
        /// </summary>
        private static void BuildFrameAndPlate()
        {
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(0, 120, 0), false));
            Assert.True(C.AddMember(new Point3D(0, 120, 0), new Point3D(240, 120, 0), false));
            Assert.True(C.AddMember(new Point3D(240, 120, 0), new Point3D(240, 0, 0), false));
            // The plate shares the beam's two top nodes and adds two nodes at z = 96.
            Assert.True(C.AddPlate(new IPoint3D[] { new Point3D(0, 120, 0), new Point3D(240, 120, 0), new Point3D(240, 120, 96), new Point3D(0, 120, 96) }));
        }

        private void WriteProjectFile() => WriteProjectFile(mPath);

        /// <summary>Writes the project, then merges the file into a new project as Merge does.</summary>
        private void MergeIntoANewProject()
        {
            WriteProjectFile();
            C.CloseProject(ProjectFile.CloseOption.Discard);
            C.NewProject();
            Assert.True(C.ImportVAP(mPath));
        }

        /// <summary>
        /// Materials are named by ShortName and E, so a material that is changed or lost on the
        /// round trip changes the string.
        /// </summary>
        private static string Describe(VAModel m) => string.Join(";",
            m.Nodes.Select(n => $"{n.Name}@{n.X},{n.Y},{n.Z}")
            .Concat(m.Members.Select(b => $"{b.Name}:{b.Node1.Name}-{b.Node2.Name}:{b.Section?.SectionName}:{b.Beta}"))
            .Concat(m.Plates.Select(p => $"{p.Name}:{p.Thickness}:{p.Material?.ShortName}:{p.Material?.E}")));

        [Fact]
        public void FrameAndPlateBuiltByCommandsAreInTheModel()
        {
            BuildFrameAndPlate();

            // Four frame nodes and the plate's two new corners make six.
            Assert.Equal(6, Model.Nodes.Count);
            Assert.Equal(3, Model.Members.Count);
            Assert.Single(Model.Plates);
            var beam = Model.Members[1];
            Assert.Equal(240, beam.Length, 6);
            // Adjacent members share the node object at their common corner.
            Assert.Same(Model.Members[0].Node2, beam.Node1);
        }

        [Fact]
        public void SelectionIsModifiedAndDeleted()
        {
            BuildFrameAndPlate();
            var beam = Model.Members[1];
            // The copy keeps every property of the beam except Beta, which becomes 90.
            var template = new Member(beam) { Beta = 90 };
            Assert.True(C.ModifyMembers(ModificationSet.Create(beam, template)));
            Assert.Equal(90, Model.Members[1].Beta);

            C.ChangeSelection(beam);
            // DeleteSelected removes only the selected beam and leaves the two columns.
            Assert.True(C.DeleteSelected());
            Assert.Equal(2, Model.Members.Count);
            Assert.DoesNotContain(Model.Members, m => m.Name == beam.Name);
        }

        [Fact]
        public void UndoAndRedoStepThroughTheHistory()
        {
            C.AddNode(0, 0, 0);
            C.AddNode(12, 0, 0);
            C.AddNode(24, 0, 0);

            // Undoing two of the three additions leaves the first node and two redo items.
            C.Undo(2);
            Assert.Single(Model.Nodes);
            Assert.Equal(2, C.RedoItems.Count());
            C.Redo();
            Assert.Equal(2, Model.Nodes.Count);
            // Redo restores the most recent undone step first, so the node at x = 12 comes back.
            Assert.Equal(12, Model.Nodes[1].X, 6);
        }

        [Fact]
        public void LoadsAndCasesOfEachKindAreAdded()
        {
            BuildFrameAndPlate();
            var dead = new ServiceCase("Dead", LoadSource.Dead_Loads, false, true, false);
            var live = new ServiceCase("Live", LoadSource.Live_Loads, true, true, false);
            Assert.True(C.AddServiceCase(dead));
            Assert.True(C.AddServiceCase(live));
            var manager = C.Project.LoadManager;
            // Loads are attached to the case objects the manager holds, found by name, instead of
            // the objects passed to AddServiceCase.
            dead = manager.ServiceCases.Single(s => s.Name == "Dead");
            live = manager.ServiceCases.Single(s => s.Name == "Live");

            Assert.True(C.AddLoad(new NodeLoad(Model.Nodes[1], dead) { Type = NodeLoadType.ForceY, Magnitude = -10 }, dead));
            Assert.True(C.AddLoad(new MemberLoad(Model.Members[1]) { StartMagnitude = -0.1, EndMagnitude = -0.1 }, live));
            Assert.True(C.AddLoad(new PlateLoad(Model.Plates[0], live), live));
            var combo = new FactoredCombination("1.2D+1.6L", null, CombinationType.Strength, false, true, false);
            combo.AddServiceCase(dead, 1.2);
            combo.AddServiceCase(live, 1.6);
            Assert.True(C.AddCustomCombination(combo));
            var modes = new ModeShapeCase("Modes", 3, "Dead", Cartesian.Y, 0);
            Assert.True(C.AddModeShapeCase(modes));
            var spectrum = new ResponseSpectrum("UBC", SpectraType.UBC);
            Assert.True(C.AddSpectrum(spectrum));
            Assert.True(C.AddResponseCase(new ResponseCase("Response", spectrum, manager.ModeShapeCases.Single())));
            Assert.True(C.AddTimeHistoryCase(new TimeHistoryCase { Name = "History" }));
            Assert.True(C.AddMovingLoadCase(new MovingLoadCase("Moving", manager.CurrentTrucks.First()) { MovingLoadMembers = new[] { Model.Members[1] } }));
            var superposition = new ResultSuperpositionCase { Name = "Sum" };
            // The first available case is given a factor of 1.5.
            superposition.AssignCases(manager.AvailableSuperpositionCases().Take(1).Select(d => d.WithFactor(1.5)));
            Assert.True(C.AddResultSuperpositionCase(superposition));

            Assert.Single(dead.Loads);
            // The live case holds both the member load and the plate load.
            Assert.Equal(2, live.Loads.Count);
            Assert.Contains(manager.FactoredCombinations, f => f.Name == "1.2D+1.6L");
            Assert.Single(manager.ResponseCases);
            Assert.Single(manager.TimeHistoryCases);
            Assert.Single(manager.MovingLoadCases);
            Assert.Single(manager.ResultSuperpositionCases);
        }

        [Fact]
        public void ProjectIsSavedReopenedAndMerged()
        {
            BuildFrameAndPlate();
            var dead = new ServiceCase("Dead", LoadSource.Dead_Loads, false, true, false);
            C.AddServiceCase(dead);
            dead = C.Project.LoadManager.ServiceCases.Single(s => s.Name == "Dead");
            C.AddLoad(new NodeLoad(Model.Nodes[1], dead) { Type = NodeLoadType.ForceX, Magnitude = 5 }, dead);
            var glulam = new Material("Wood\\Glulam", "Glulam", 1800, 0.3, 0.32 / 12 / 144, 3e-6);
            Assert.True(C.AddMaterial(glulam));
            // The plate is given the new material so that the round trip has to carry it.
            Assert.True(C.ModifyPlates(ModificationSet.Create(Model.Plates[0], new Plate(Model.Plates[0]) { Material = glulam })));
            // The model is captured before writing, so the reopened model can be compared with it.
            var built = Describe(Model);
            WriteProjectFile();

            Assert.True(C.CloseProject(ProjectFile.CloseOption.Discard));
            Assert.True(C.OpenProject(mPath));
            Assert.Equal(built, Describe(Model));
            // The node load's magnitude survives the round trip.
            Assert.Equal(5, C.Project.LoadManager.ServiceCases.Single(s => s.Name == "Dead").NodeLoads.Single().Magnitude);

            C.AddNode(500, 0, 0);
            // SaveProject writes to the opened path, as the node at x = 500 in the reread file
            // shows.
            Assert.True(C.SaveProject());
            C.CloseProject(ProjectFile.CloseOption.Discard);
            C.OpenProject(mPath);
            var saved = Describe(Model);
            Assert.Contains("@500,0,0", saved);

            C.CloseProject(ProjectFile.CloseOption.Discard);
            C.NewProject();
            // Importing into an empty project reproduces the saved model and brings its custom
            // material into the library.
            Assert.True(C.ImportVAP(mPath));
            Assert.Equal(saved, Describe(Model));
            Assert.Equal("Glulam", C.Project.Materials.Single().ShortName);
        }

        [Fact]
        public void MergedFileBringsItsCustomCombinationAndModeShapeCase()
        {
            BuildFrameAndPlate();
            var dead = AddCase("Dead", LoadSource.Dead_Loads);
            var combo = new FactoredCombination("1.4D", null, CombinationType.Strength, false, true, false);
            combo.AddServiceCase(dead, 1.4);
            Assert.True(C.AddCustomCombination(combo));
            Assert.True(C.AddModeShapeCase(new ModeShapeCase("Modes", 3, "Dead", Cartesian.Y, 0)));
            MergeIntoANewProject();

            var manager = C.Project.LoadManager;
            var merged = manager.FactoredCombinations.Single(f => f.Name == "1.4D");
            // The merged combination points to the new project's Dead case object, not to a case
            // from the closed project.
            Assert.Same(manager.ServiceCases.Single(s => s.Name == "Dead"), merged.CasesAndFactors.Single().Key);
            Assert.Single(manager.ModeShapeCases, m => m.Name == "Modes");
        }

        [Fact]
        public void MergedFileBringsItsMovingLoadCaseOnTheCopiedMembersAndItsSuperpositionCase()
        {
            BuildFrameAndPlate();
            AddCase("Live");
            var truck = new Truck("Cart", FEATruck.ETTruck.GENERAL_TRUCK, 0, new List<FEAAxleLoad> { new FEAAxleLoad(8, 0), new FEAAxleLoad(8, 60) });
            Assert.True(C.AddTruck(truck));
            Assert.True(C.AddMovingLoadCase(new MovingLoadCase("Moving", truck) { MovingLoadMembers = new[] { Model.Members[1] } }));
            var superposition = new ResultSuperpositionCase { Name = "Sum" };
            superposition.AssignCases(new[] { new DependentCase("Live", "Service Case", 1.5) });
            Assert.True(C.AddResultSuperpositionCase(superposition));
            MergeIntoANewProject();

            var manager = C.Project.LoadManager;
            var moving = manager.MovingLoadCases.Single(m => m.Name == "Moving");
            // The moving load runs on the copied member with the same name, which the merge maps
            // by name.
            Assert.Same(Model.Members.Single(m => m.Name == Model.Members[1].Name), moving.MovingLoadMembers.Single());
            // The truck is added to the project's trucks, so the case's truck is one of them.
            Assert.Contains(moving.Truck, manager.CurrentTrucks);
            Assert.Equal("Cart", moving.Truck.Name);
            Assert.Equal("Live", manager.ResultSuperpositionCases.Single(s => s.Name == "Sum").DependentCases.Single().CaseName);
        }

        [Fact]
        public void AddAreaSidesGivesSidesToTheSelectedAreaOnly()
        {
            // With automatic side generation off, only AddAreaSides can create sides.
            Assert.True(C.SetAreaSideGenerate(false));
            Assert.True(C.AddArea(new IPoint3D[] { new Point3D(0, 0, 0), new Point3D(120, 0, 0), new Point3D(120, 0, 120), new Point3D(0, 0, 120) }));
            Assert.True(C.AddArea(new IPoint3D[] { new Point3D(240, 0, 0), new Point3D(360, 0, 0), new Point3D(360, 0, 120), new Point3D(240, 0, 120) }));
            C.ChangeSelection((BaseData)Model.Areas[0]);

            Assert.True(C.AddAreaSides());

            // The four-sided selected area gives four sides, all on its own vertices, and the
            // unselected area gets none.
            Assert.Equal(4, Model.AreaSides.Count);
            Assert.All(Model.AreaSides, s => Assert.Contains(s.V1, Model.Areas[0].Vertices));
        }

        [Fact]
        public void MergedFileCanBeOpenedForWritingRightAfterTheMerge()
        {
            BuildFrameAndPlate();
            MergeIntoANewProject();

            // Opening with FileShare.None throws an IOException if the import left a handle open
            // on the file.
            using (File.Open(mPath, FileMode.Open, FileAccess.Write, FileShare.None)) { }
        }

        [Fact]
        public void TextRoundTripKeepsEachCaseSelfWeight()
        {
            Assert.True(C.AddServiceCase(new ServiceCase("D", LoadSource.Dead_Loads, true, true, false)));
            Assert.True(C.AddServiceCase(new ServiceCase("L", LoadSource.Live_Loads, false, true, false) { SelfWeightType = ServiceCase.SelfWeight.VerticalDirection }));
            var combo = new FactoredCombination("D+L", null, CombinationType.Strength, false, true, false);
            foreach (var serviceCase in C.Project.LoadManager.ServiceCases)
                combo.AddServiceCase(serviceCase, 1.0);
            Assert.True(C.AddCustomCombination(combo));
            // The text is produced in memory and then read back after the project is closed.
            Assert.True(C.ExportProjectAsText(new TextExport.Options(false, false, false, false, false, null, false, false, false, true, false), out var text));
            C.CloseProject(ProjectFile.CloseOption.Discard);
            C.NewProject();

            // As the clipboard import dialog reads the text and merges it.
            Assert.True(C.MergeProject(new TextImport(text, C.Project, null).Project));

            var cases = C.Project.LoadManager.ServiceCases;
            // D comes back with Exclude and L with VerticalDirection, so each case keeps its own
            // self-weight setting.
            Assert.Equal(ServiceCase.SelfWeight.Exclude, cases.Single(c => c.Name == "D").SelfWeightType);
            Assert.Equal(ServiceCase.SelfWeight.VerticalDirection, cases.Single(c => c.Name == "L").SelfWeightType);
        }

        [Fact]
        public void CommandsRefuseAMemberBetweenCoincidentPointsAndADuplicateCaseName()
        {
            // A member between two coincident points is refused, nothing is added and a failure is
            // reported.
            Assert.False(C.AddMember(new Point3D(10, 10, 10), new Point3D(10, 10, 10), false));
            Assert.Empty(Model.Members);
            Assert.NotEmpty(mUI.Failures);

            Assert.True(C.AddServiceCase(new ServiceCase("Wind", LoadSource.Dead_Loads, true, true, false)));
            // A second case with an existing name is refused, and the first one is kept.
            Assert.False(C.AddServiceCase(new ServiceCase("Wind", LoadSource.Dead_Loads, true, true, false)));
            Assert.Single(C.Project.LoadManager.ServiceCases, s => s.Name == "Wind");
        }
    }
}
