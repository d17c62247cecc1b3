/*
 * Drives the commands the editing dialogs call on OK: each test builds the dialog's data object (a
 * splitter, extender, generator, consolidator, rename data, combiner, material or seismic
 * criteria) and hands it to the matching command on C, then reads the model back. The model, the
 * controller and the helpers (AddCase, NodeForce, NodeAt, Criteria) come from ControllerTest, and
 * the tests share one controller collection. Where a command acts on the selection,
 * ChangeSelection must run before it.
 */
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Load.ASCE7;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Dialogs;
using VisualAnalysis.Tests.Project;
using Xunit;

namespace VisualAnalysis.Tests.Dialogs
{
    /// <summary>
    /// The editing dialogs' jobs: each test builds the data its dialog builds (without the window)
    /// and hands it to the controller command the dialog's OK calls.
    /// </summary>
    [Collection("VA controller")]
    public class DialogCommandTests : ControllerTest
    {
        [Fact]
        public void MemberIsSplitAtTheTwoNodesOnIt()
        {
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(120, 0, 0), false));
            var member = Model.Members.Single();
            // Both ends are released, so the split can show that each release stays with the piece
            // at its original end and the new inner ends get none.
            Assert.True(C.ModifyMembers(ModificationSet.Create(member, new Member(member) { Releases = EndReleases.Mz1 | EndReleases.Mz2 })));
            C.AddNode(30, 0, 0);
            C.AddNode(90, 0, 0);

            Assert.True(C.SplitMembers(new MemberSplitter(Model.Members.ToList()) { Method = MemberSplitter.SplitMethod.AtNodes }));

            var pieces = Model.Members.OrderBy(m => m.Node1.X).ToList();
            Assert.Equal(4, Model.Nodes.Count);
            // Nodes at x = 30 and 90 cut the 0 to 120 span into 30 - 0 = 30, 90 - 30 = 60 and 120
            // - 90 = 30.
            Assert.Equal(new[] { 30.0, 60.0, 30.0 }, pieces.Select(m => m.Length));
            Assert.Same(pieces[0].Node2, pieces[1].Node1);
            Assert.Same(pieces[1].Node2, pieces[2].Node1);
            Assert.Equal(new[] { EndReleases.Mz1, EndReleases.None, EndReleases.Mz2 }, pieces.Select(m => m.Releases));
        }

        [Fact]
        public void MembersAreExtendedToMeetTheBoundaryMember()
        {
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(100, 0, 0), false));
            // This member runs along (60, 30), slope 0.5, so on reaching x = 150 its end is at y =
            // 0.5 x 150 = 75.
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(60, 30, 0), false));
            // The boundary member lies at x = 150 from y = -50 to 50; the second end at y = 75
            // lies past its end, so the extension is checked against the boundary's line, not just
            // its length.
            Assert.True(C.AddMember(new Point3D(150, -50, 0), new Point3D(150, 50, 0), false));
            var moving = Model.Members.Take(2).ToList();

            Assert.True(C.ExtendMembers(new MemberExtender(moving, Model.Members[2], 0)));

            Assert.Equal(150, moving[0].Length, 6);
            Assert.True(moving[0].Node2.IsClose(new Point3D(150, 0, 0), 1e-6));
            Assert.True(moving[1].Node2.IsClose(new Point3D(150, 75, 0), 1e-6));
            // Five nodes: the shared origin, the two boundary ends and the two extended ends.
            Assert.Equal(5, Model.Nodes.Count);
        }

        [Fact]
        public void OnlyTheSelectedLoadsAreScaledAndIncremented()
        {
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(120, 0, 0), false));
            var live = AddCase("Live");
            NodeForce(Model.Nodes[1], live, NodeLoadType.ForceY, -10);
            Assert.True(C.AddLoad(new MemberLoad(Model.Members[0]) { StartMagnitude = -0.1 }, live));
            // Only the node load is selected; the member load is left out to show it is not
            // touched.
            C.ChangeSelection(live.NodeLoads.Single());

            // As the dialog's OK picks them with "Selected Loads Only?" set.
            var loads = C.Project.LoadManager.Loads.Where(l => l.IsSelected).ToList();
            // Scale factor 2, then increment 1: the node load goes -10 x 2 = -20, then -20 + 1 =
            // -19.
            Assert.True(C.ScaleLoads(loads, 2, 1));

            Assert.Equal(-19, live.NodeLoads.Single().Magnitude, 9);
            Assert.Equal(-0.1, live.Loads.OfType<MemberLoad>().Single().StartMagnitude, 9);
        }

        [Fact]
        public void SoilSpringsUnderAMeshedSlabCarryTheModulusTimesTheArea()
        {
            const double a = 120, k = 0.1;
            Assert.True(C.AddArea(new IPoint3D[] { new Point3D(0, 0, 0), new Point3D(a, 0, 0), new Point3D(a, 0, a), new Point3D(0, 0, a) }));
            var area = Model.Areas.Single();
            // An element area of 40 x 40 over the 120 x 120 area gives a 3 x 3 mesh, hence at
            // least nine springs below.
            Assert.True(C.ModifyAreas(ModificationSet.Create(area, new Area(area) { AutoMeshPlates = true, Mesh = area.Mesh.WithOverrideSize(true).WithElementArea(40 * 40) })));

            // The area selected: its mesh makes the springs, here turned into model plates and springs.
            C.ChangeSelection((BaseData)Model.Areas.Single());
            Assert.True(C.GenerateSoilSprings(new SoilSpringGenerator(k, true, true)));
            Assert.True(Model.Areas.Single().Mesh.CreateSoilSprings);
            Assert.True(C.ConvertAutoMeshToPlates());
            int count = Model.Springs.Count;
            Assert.True(count >= 9);
            // One spring per distinct plate node, so nodes shared by neighbouring plates are
            // counted once.
            Assert.Equal(Model.Plates.SelectMany(p => p.ReferencedNodes).Distinct().Count(), count);
            // The spring stiffnesses add up to the modulus times the whole area: 0.1 x 120 x 120 =
            // 1440.
            Assert.Equal(k * a * a, Model.Springs.Sum(s => s.Stiffness), 1e-6);
            // The slab lies in the x-z plane, so its normal, and each spring's direction, is along
            // y.
            Assert.All(Model.Springs, s => Assert.Equal(1, System.Math.Abs(s.Direction.Y), 9));

            // The plates selected: each node's spring along the normal is replaced by one of the new modulus.
            C.ChangeSelection(Model.Plates.Cast<BaseData>().ToList());
            Assert.True(C.GenerateSoilSprings(new SoilSpringGenerator(2 * k, true, true)));
            // The count stays the same, so each node's spring was replaced, not doubled.
            Assert.Equal(count, Model.Springs.Count);
            // With the modulus doubled, the total becomes 2 x 0.1 x 14400 = 2880.
            Assert.Equal(2 * k * a * a, Model.Springs.Sum(s => s.Stiffness), 1e-6);
            Assert.All(Model.Springs, s => Assert.Equal(OneWayAction.CompressionOnly, s.Action));
        }

        [Fact]
        public void SpringDialogGivesEachNodeItsOwnSpringOnANewProject()
        {
            C.AddNode(0, 0, 0);
            C.AddNode(120, 0, 0);

            // As the dialog takes a template for each node and its OK adds them.
            var springs = Model.Nodes.Select(n => { var s = Model.NextSpringTemplate; s.Node = n; return s; }).ToList();
            Assert.True(C.AddSprings(springs));

            Assert.Equal(2, Model.Springs.Count);
            Assert.NotSame(Model.Springs[0], Model.Springs[1]);
            Assert.Equal(Model.Nodes, Model.Springs.Select(s => s.Node));
        }

        [Fact]
        public void CableDialogMakesTheCableWithTheEnteredLengthMaterialAndDiameter()
        {
            C.AddNode(0, 0, 0);
            C.AddNode(120, 0, 0);
            // The entered length 150 is longer than the 120 between the nodes, and it is kept as
            // the catenary length.
            var data = new UINewCableClass(NodeAt(0, 0, 0), NodeAt(120, 0, 0)) { Name = "Stay", Length = 150, Diameter = 0.75 };
            data.SetMaterial(IXRARIX.Data.Materials.Concrete.Default);

            // As the dialog's OK hands on what was entered.
            Assert.True(C.AddCable(data.Node1, data.Node2, data.NewCable()));

            var cable = Model.Cables.Single();
            Assert.Equal(("Stay", 150.0, 0.75), (cable.Name, cable.CatenaryLength, cable.SectionDiameter));
            // The material is the very instance passed to SetMaterial.
            Assert.Same(IXRARIX.Data.Materials.Concrete.Default, cable.Material);
        }

        [Fact]
        public void ModelIsRenamedWithPrefixesAndAClashWithAKeptNameIsRefused()
        {
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(120, 0, 0), false));
            Assert.True(C.AddMember(new Point3D(120, 0, 0), new Point3D(240, 0, 0), false));

            var data = new RenameData(Model) { NodePrefix = "J", MemberPrefix = "B", StartNumber = 10 };
            Assert.True(C.RenameModel(data));
            // Starting at 10, the three nodes (two members sharing the middle one) take J10 to
            // J12, and the two members B10 and B11.
            Assert.Equal(new[] { "J10", "J11", "J12" }, Model.Nodes.Select(n => n.Name));
            Assert.Equal(new[] { "B10", "B11" }, Model.Members.Select(m => m.Name));

            C.ChangeSelection(Model.Nodes[2]);
            // Renaming only the selected third node from 10 would give J10, which the unselected
            // first node keeps, so the command refuses and the name stays J12.
            Assert.False(C.RenameModel(new RenameData(Model) { NodePrefix = "J", StartNumber = 10, SelectedOnly = true }));
            Assert.Equal("J12", Model.Nodes[2].Name);
        }

        [Fact]
        public void CloseNodesAreConsolidatedAtTheirCentre()
        {
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(0, 120, 0), false));
            Assert.True(C.AddMember(new Point3D(0.5, 0, 0), new Point3D(240, 0, 0), false));
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(0.5, 0, 0), false));

            // As the dialog builds it, with a wider distance than the nodal tolerance.
            var consolidator = new NodeConsolidator(Model.Nodes, 1.0, Model.Vertices);
            Assert.True(C.ConsolidateCloseNodes(consolidator));

            // The pair merges into one node, so four nodes become three, and the short member
            // between them has no length left and is gone.
            Assert.Equal(3, Model.Nodes.Count);
            Assert.Equal(2, Model.Members.Count);
            var joint = Model.Members[0].Node1;
            Assert.Same(joint, Model.Members[1].Node1);
            // The merged node sits midway: (0 + 0.5) / 2 = 0.25.
            Assert.True(joint.IsClose(new Point3D(0.25, 0, 0), 1e-9));
        }

        [Fact]
        public void NodesOrVerticesCloseThroughAMiddleOneFormOneGroup()
        {
            // Nodes at x = 0, 1.6 and 0.8: the ends are each close to the middle one only.
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(0, 120, 0), false));
            Assert.True(C.AddMember(new Point3D(1.6, 0, 0), new Point3D(1.6, 120, 0), false));
            Assert.True(C.AddMember(new Point3D(0.8, 0, 0), new Point3D(240, 0, 0), false));
            // Vertices the same way apart, away from the nodes, and a last one near them.
            Assert.True(C.AddVertex("V1", 0, 500, 0));
            Assert.True(C.AddVertex("V2", 1.6, 500, 0));
            Assert.True(C.AddVertex("V3", 0.8, 500, 0));
            // V4 at x = 0.4 lies within 1.0 of the nodes at 0 and 0.8, so it joins the node group,
            // not the vertex group.
            Assert.True(C.AddVertex("V4", 0.4, 0, 0));

            var groups = new NodeConsolidator(Model.Nodes, 1.0, Model.Vertices).CloseGroups;
            // Item1 counts nodes, Item2 vertices: the node group has three nodes and V4, and V1 to
            // V3 form a group of vertices only.
            Assert.Equal(new[] { (3, 1), (0, 3) }, groups.Select(g => (g.Item1.Count, g.Item2.Count)));
        }

        [Fact]
        public void CopyPointSwitchedToANodeWithNoNodesKeepsItsCoordinates()
        {
            var centre = new PointSelection("Circular Copy", "Center", new INamedPoint[0]) { X = 10 };

            // With no named points to choose from, the switch has no node to snap to.
            centre.TypeOfPoint = PointType.Node;

            Assert.Equal(10, centre.Point.X);
            // The point keeps its typed coordinate, and the node name shows as a custom point.
            Assert.Equal("Custom Point", centre.Node);
        }

        [Fact]
        public void OnlyTheSelectedMembersAreCombined()
        {
            for (int i = 0; i < 3; i++)
                Assert.True(C.AddMember(new Point3D(100 * i, 0, 0), new Point3D(100 * i + 100, 0, 0), false));
            var third = Model.Members[2];
            C.ChangeSelection(Model.Members.Take(2).Cast<BaseData>().ToList());

            // As the command hands it every beam of the model.
            var combiner = new MemberCombiner(Model.Members.Where(m => m.Type == MemberType.BEAM).ToList());
            // A null from IsValid means no error, so the command may proceed.
            Assert.Null(combiner.IsValid());
            Assert.True(C.CombineMembers(combiner));

            Assert.Equal(2, Model.Members.Count);
            // The two selected 100 in pieces become one of 200; the third, unselected beam stays
            // apart although the combiner was given it too.
            Assert.Equal(200, Model.Members[0].Length, 9);
            // The same third member object survives, now second in the list.
            Assert.Same(third, Model.Members[1]);
        }

        [Fact]
        public void CustomMaterialIsAddedEditedAndRemovedThroughItsDialog()
        {
            // As the main window registers the controller's commands.
            CustomMaterialDialog.SetModificationFunctions(C.AddMaterial, C.ReplaceMaterial, C.RemoveMaterial, () => C.Project.Materials);
            var glulam = new CustomMaterialDialog.UICustomMaterial(null) { Name = "Glulam", E = 1800 }.ToMaterial();
            Assert.True(CustomMaterialDialog.Add(glulam));
            Assert.Equal(new[] { glulam }, Project.Materials);
            // A copy made from glulam has the same name, so adding it a second time is refused.
            Assert.False(CustomMaterialDialog.Add(new CustomMaterialDialog.UICustomMaterial(glulam).ToMaterial()));

            var stiffer = new CustomMaterialDialog.UICustomMaterial(glulam) { E = 2000 }.ToMaterial();
            Assert.True(CustomMaterialDialog.Replace(glulam, stiffer));
            // Replace swaps the entry in place: the list holds only the stiffer material.
            Assert.Equal(new[] { stiffer }, CustomMaterialDialog.Materials);

            // Adding records no undo step (the library is kept outside the undo history): Remove takes it back out.
            Assert.True(CustomMaterialDialog.Remove(stiffer));
            Assert.Empty(Project.Materials);
        }

        [Fact]
        public void SeismicHelperGivesTheCalculatorsSdsAndCategoryToTheProject()
        {
            var criteria = SeismicCriteria.Default.With(new SiteInfo(SiteClass.C, 1.0, 0.4, 8, false));
            var calculation = SeismicCalculator.Calculate(criteria, RiskCategory.IV);

            // Accept returns the risk category and the criteria with the computed values filled
            // in, or null with the error text.
            var result = LoadHelperTabbedWindow.Accept(criteria, RiskCategory.IV, out string error);
            Assert.Null(error);
            // As the settings inspector hands the accepted values on.
            Criteria(c => { c.RiskCategory = result.Risk; c.SeismicCriteria = result.SeismicCriteria; });
            Assert.Equal(RiskCategory.IV, C.Project.Criteria.RiskCategory);
            Assert.Equal(calculation.SDC.SDS, C.Project.Criteria.SeismicCriteria.SDS, 12);
            Assert.Equal(calculation.SDC.SDC, C.Project.Criteria.SeismicCriteria.SeismicDesignCategory);
            // The stored criteria equal the entered ones with only SDS and the design category set
            // from the calculator.
            Assert.True(C.Project.Criteria.SeismicCriteria == criteria.WithSDS(calculation.SDC.SDS).WithSDC(calculation.SDC.SDC));

            var bad = criteria.With(new SFRSInfo(false, false, 0, 5.5, new[] { 3.0 }, new[] { 1.0 }));
            Assert.Null(LoadHelperTabbedWindow.Accept(bad, RiskCategory.IV, out error));
            // An invalid SFRS input is refused, and the error Accept reports is the calculator's
            // own error for the same input.
            Assert.Equal(SeismicCalculator.Calculate(bad, RiskCategory.IV).Error, error);
        }
    }
}
