using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Design.Members;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using VisualAnalysis.Tests.Project;
using Xunit;

namespace VisualAnalysis.Tests.DesignRuns
{
    /// <summary>
    /// Member and slab design after an analysis, run through the controller as the design menus
    /// run it (the tests start with no licence and call the commands behind its gate).
    /// </summary>
    [Collection("VA controller")]
    public class DesignRunTests : ControllerTest
    {
        private const double L = 240, W = 0.06;

        /// <summary>
        /// A live case and its strength combination 1.6L.
        /// </summary>
        private static ServiceCase LiveWithCombination()
        {
            var live = AddCase("Live");
            var combination = new FactoredCombination("1.6L", "Test", CombinationType.Strength, false, true, false);
            combination.AddServiceCase(live, 1.6);
            Assert.True(C.AddCustomCombination(combination));
            return live;
        }

        /// <summary>
        /// A simply supported W16X26 (A992), or the shape given, of span L along x under a uniform
        /// live load W (kip/in) down y, in a design group (steel) of its own, analysed.
        /// </summary>
        private static DesignGroup AnalyzedBeamGroup(string shape = "W16X26", double span = L, double load = W, MemberDesignType type = MemberDesignType.Steel)
        {
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(span, 0, 0), false));
            var member = Project.Model.Members.Single();
            Assert.True(C.ModifyMembers(new[] { member }, ShapeDatabase.DB.FindShape(shape, false, true)));
            Support(NodeAt(0, 0, 0), SupportDOFs.Pinned | SupportDOFs.RX);
            Support(NodeAt(span, 0, 0), SupportDOFs.DY | SupportDOFs.DZ | SupportDOFs.RX);
            var live = LiveWithCombination();
            Assert.True(C.AddLoad(new MemberLoad(member) { LoadType = MemberLoadType.Uniform, Direction = MemberLoadDirection.ForceGlobalY, StartMagnitude = -load, EndMagnitude = -load }, live));
            Assert.True(C.AddGroup("Beam", type, Project.Design.DesignMembers.Where(m => m.Member == member)));
            Analyze(60);
            return Project.Design.DesignGroups.Single(g => g.Name == "Beam");
        }

        [Fact]
        public void SteelBeamGroupGetsTheFlexuralUnityOfAisc360()
        {
            var check = AnalyzedBeamGroup().Members.Single().Check;
            Assert.NotNull(check);
            Assert.False(check.HasError(), string.Join("; ", check.Errors));

            // W16X26, Fy = 50, E = 29000: Sx = Ix/(d/2) = 301/7.85 = 38.344, rts = √(√(Iy·Cw)/Sx) = 1.38554,
            // Jc/(Sx·h0) = 0.262/(38.344 x 15.355) = 4.4499e-4, Lr = 134.58 < Lb = L = 240, so F2-3 governs:
            // Cb = 12.5/(2.5 + 3 x 0.75 + 4 + 3 x 0.75) = 1.13636, Fcr = Cb·π²E/(Lb/rts)²·√(1 + 0.078·Jc/(Sx·h0)·(Lb/rts)²)
            // = 15.4881 ksi, Mn = Fcr·Sx = 593.874 (< Mp = 2210); Mu = 1.6·W·L²/8 = 691.2 k-in.
            double unity = 691.2 / (0.9 * 593.874);
            var bending = check.WorstCheck("Strong Bending");
            Assert.Equal(unity, bending.Unity.Ratio, 3);
            Assert.Equal("AISC 360-10 F2-3", bending.Unity.Group);
            Assert.Same(bending, check.WorstCheck());
        }

        [Fact]
        public void OptimizingTheGroupPicksTheLightestPassingWShape()
        {
            var group = AnalyzedBeamGroup();
            var set = Project.OptimizeAsync(group, group.InitializeOptimization(), null, CancellationToken.None, 1).Result;

            // By F2 at Lb = 240 (Cb = 1.136) with Mu = 691.2: W14X22 (A = 6.49) φMn = 376.1, unity 1.84;
            // W12X26 (A = 7.65) Lr = 178.6, F2-3 gives Mn = 841.1, unity 0.913, and its deflection under
            // W is 0.66 of L/360. The member's own W16X26 (A = 7.68) fails at 1.293.
            var best = set.Results.Single();
            Assert.Equal("W12X26", best.Section.SectionName);
            Assert.Equal(0.913, best.Unity, 3);

            Assert.True(C.ApplyOptimization(new[] { new GroupOptimization(group.Name, best.Section, group.InitializeOptimization()) }));
            Assert.Equal("W12X26", group.Members.Single().SectionName);
            Assert.True(group.Members.Single().Check.WorstUnity <= 1);
        }

        [Fact]
        public async Task AutomaticGroupingGroupsAlikeMembersAndMeshesTheConcretePlate()
        {
            // Built with the background work paused, so that no automatic grouping runs before
            // the third member gets its own section.
            Project.PauseWork();
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(L, 0, 0), false));
            Assert.True(C.AddMember(new Point3D(0, 0, L), new Point3D(L, 0, L), false));
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(0, 0, L), false));
            var other = Project.Model.Members[2];
            Assert.True(C.ModifyMembers(new[] { other }, ShapeDatabase.DB.FindShape("W10X33", false, true)));
            Project.ResumeWork();
            Assert.True(C.AddPlate(new IPoint3D[] { new Point3D(0, 0, 0), new Point3D(L, 0, 0), new Point3D(L, 0, L), new Point3D(0, 0, L) }));
            var plate = Project.Model.Plates.Single();
            Assert.True(C.ModifyPlates(ModificationSet.Create(plate, new Plate(plate) { Material = Concrete.Default, Thickness = 8 })));
            foreach (var (x, z) in new[] { (0.0, 0.0), (L, 0.0), (L, L), (0.0, L) })
                Support(NodeAt(x, 0, z), SupportDOFs.Pinned);
            LiveWithCombination();
            Analyze(60);

            // The criteria group members and mesh plates by default: the two beams of one section
            // and length share a steel group, the other section gets its own, the plate a mesh, the
            // stages report done and the script's waits return.
            Assert.Equal(2, Project.Design.DesignGroups.Count);
            Assert.All(Project.Design.DesignGroups, g => Assert.Equal(MemberDesignType.Steel, g.DesignType));
            Assert.Same(other, Project.Design.DesignGroups.Single(g => g.Count == 1).Members.Single().Member);
            Assert.Same(plate, Assert.Single(Project.Design.DesignMeshes).Plates.Single().Plate);
            Assert.Null(Project.AGMembersInfo.Error);
            Assert.Null(Project.AGPlatesInfo.Error);
            var script = new VAScript(new Script.ScriptConsoleTests.ScriptUI());
            Assert.Equal("Finished", await script.DesignGrouping().WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.Equal("Finished", await script.DesignMeshing().WaitAsync(TimeSpan.FromSeconds(10)));

            // An alike plate drawn later joins that mesh.
            Assert.True(C.AddPlate(new IPoint3D[] { new Point3D(L, 0, 0), new Point3D(2 * L, 0, 0), new Point3D(2 * L, 0, L), new Point3D(L, 0, L) }));
            var later = Project.Model.Plates[1];
            Assert.True(C.ModifyPlates(ModificationSet.Create(later, new Plate(later) { Material = Concrete.Default, Thickness = 8 })));
            Analyze(60);
            Assert.Equal(2, Assert.Single(Project.Design.DesignMeshes).Count);
        }

        [Fact]
        public void BeamsDrawnOneAtATimeJoinTheAlikeGroupMadeEarlier()
        {
            // As a user draws with the analysis running: each beam is grouped before the next is drawn.
            void Wait() => Assert.True(Project.PipelineTask.Wait(TimeSpan.FromSeconds(60)), "The pipeline did not finish in time.");
            Assert.True(C.AddMember(new Point3D(0, 120, 0), new Point3D(L, 120, 0), false));
            Wait();
            var group = Assert.Single(Project.Design.DesignGroups);
            Assert.True(C.AddMember(new Point3D(0, 240, 0), new Point3D(L, 240, 0), false));
            Wait();
            Assert.Contains(group, mUI.Changes.Last(c => c.IsAutoGroup).Modified);
            // The third beam gets its section in the same pause as a command would, before any grouping.
            Project.PauseWork();
            Assert.True(C.AddMember(new Point3D(0, 360, 0), new Point3D(L, 360, 0), false));
            Assert.True(C.ModifyMembers(new[] { Project.Model.Members[2] }, ShapeDatabase.DB.FindShape("W10X33", false, true)));
            Project.ResumeWork();
            Wait();

            Assert.Equal(2, Project.Design.DesignGroups.Count);
            Assert.Equal(Project.Model.Members.Take(2), group.Members.Select(m => m.Member));
            Assert.Same(Project.Model.Members[2], Project.Design.DesignGroups.Single(g => g != group).Members.Single().Member);
        }

        [Fact]
        public void ConnectionDesignGroupsConnectionsByTypeAndDisablingItRemovesThem()
        {
            // A portal frame of W10X33 on pinned bases; the beam is fixed to the column tops.
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(0, 120, 0), false));
            Assert.True(C.AddMember(new Point3D(0, 120, 0), new Point3D(L, 120, 0), false));
            Assert.True(C.AddMember(new Point3D(L, 120, 0), new Point3D(L, 0, 0), false));
            Assert.True(C.ModifyMembers(Project.Model.Members.ToList(), ShapeDatabase.DB.FindShape("W10X33", false, true)));
            Support(NodeAt(0, 0, 0), SupportDOFs.Pinned);
            Support(NodeAt(L, 0, 0), SupportDOFs.Pinned);
            LiveWithCombination();
            Criteria(c => c.EnableConnectionDesign = true);
            Analyze(60);

            Assert.Null(Project.AGConnectionInfo.Error);
            var groups = Project.Design.ConnectionGroups;
            Assert.Equal(2, groups.Single(g => g.ConnectionType == CxnType.BasePlate).Count);
            Assert.Equal(4, groups.Single(g => g.ConnectionType == CxnType.WeldedFlangePlate).Count);
            Assert.Equal(2, groups.Count);

            // A second bay drawn later: its connections join the groups of their types.
            Project.PauseWork();
            Assert.True(C.AddMember(new Point3D(L, 120, 0), new Point3D(2 * L, 120, 0), false));
            Assert.True(C.AddMember(new Point3D(2 * L, 120, 0), new Point3D(2 * L, 0, 0), false));
            Assert.True(C.ModifyMembers(Project.Model.Members.Skip(3).ToList(), ShapeDatabase.DB.FindShape("W10X33", false, true)));
            Support(NodeAt(2 * L, 0, 0), SupportDOFs.Pinned);
            Project.ResumeWork();
            Analyze(60);
            Assert.Equal(3, groups.Single(g => g.ConnectionType == CxnType.BasePlate).Count);
            Assert.Equal(7, groups.Single(g => g.ConnectionType == CxnType.WeldedFlangePlate).Count);
            Assert.Equal(2, groups.Count);

            Criteria(c => c.EnableConnectionDesign = false);
            Assert.Empty(Project.Design.ConnectionGroups);
        }

        [Fact]
        public void RolledWShapeWebTakesPhiOneInShear()
        {
            // W16X31: h/tw = (d - 2kdes)/tw = (15.9 - 2 x 0.842)/0.275 = 51.7 (published 51.6) ≤ 2.24√(E/Fy) = 53.9, so
            // G2.1(a) gives φv = 1.0 and Cv = 1: φVn = 0.6·Fy·d·tw = 131.2 k (not 0.9 x that, as with h = d - 2tf,
            // h/tw = 54.6); Vu = 1.6·W·L/2 = 11.52 k.
            var shear = AnalyzedBeamGroup("W16X31").Members.Single().Check.WorstCheck("Strong Shear");
            Assert.Equal(0.6 * 50 * 15.9 * 0.275, shear.Unity.Capacity, 6);
            Assert.Equal(1.6 * W * L / 2 / (0.6 * 50 * 15.9 * 0.275), shear.Unity.Ratio, 4);
        }

        [Fact]
        public void EachDeflectionCaseTakesTheLimitOfItsLoadSources()
        {
            // A simply supported W10X33 (Ix = 171) of span 288 in, in a generic group, deflects 5wL⁴/(384EI) = 0.903 in
            // under the live load w = 0.05 kip/in: over the live-only limit L/360 = 0.80 in, within the L/240 of other cases.
            const double span = 288, w = 0.05;
            var group = AnalyzedBeamGroup("W10X33", span, w, MemberDesignType.Generic);
            // A dead case (self weight) takes the "other" limit; the deflection combination D+L the group's dead-plus-live one.
            var dead = AddCase("Dead", LoadSource.Dead_Loads);
            var combination = new FactoredCombination("D+L", "Test", CombinationType.Deflections, false, true, false);
            combination.AddServiceCase(dead, 1);
            combination.AddServiceCase(Project.LoadManager.ServiceCases.Single(c => c.Name == "Live"), 1);
            Assert.True(C.AddCustomCombination(combination));
            var template = new DesignGroup(group, true);
            template.Parameters.StrongDeflectionLimit = template.Parameters.StrongDeflectionLimit.WithLimit(DeflectionCaseType.DeadPlusLive, 300);
            Assert.True(C.ModifyDesignGroups(ModificationSet.Create(group, template)));
            Analyze(60);

            double deflection = 5 * w * Math.Pow(span, 4) / (384 * 29000 * 171);
            var check = group.Members.Single().Check;
            var live = check.WorstCheck("Strong Deflection");
            Assert.Equal("Live: L/360", live.Unity.Group);
            Assert.Equal(deflection / (span / 360), live.Unity.Ratio, 3);
            var limits = check.Checks.Where(c => c.CheckTitle == "Strong Deflection").Select(c => c.Unity.Group).ToList();
            Assert.Equal(new[] { "D+L: L/300", "Dead: L/240", "Live: L/360" }, limits.OrderBy(g => g));

            // The optimizer leaves out the W10X33 and the W8X31; the lightest W14X22 (Ix = 199) passes L/360 at 0.970.
            var set = Project.OptimizeAsync(group, group.InitializeOptimization(), null, CancellationToken.None, null).Result;
            Assert.DoesNotContain(set.Results, r => r.Section.SectionName == "W10X33" || r.Section.SectionName == "W8X31");
            Assert.Equal("W14X22", set.Results.First().Section.SectionName);
            Assert.Equal(deflection * 171 / 199 / (span / 360), set.Results.First().Unity, 3);
        }

        private const double h = 8, fc = 4, S = 48;

        /// <summary>
        /// A 96 x 96 in slab of four plates, h of 4 ksi concrete, pinned at its corners, under 1.6 x
        /// the pressure given (ksi), in a design mesh of its own with the default parameters (two mats
        /// of #4 at 12, two-way slab spacing limits), analysed.
        /// </summary>
        private static DesignMesh AnalyzedSlab(double pressure)
        {
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 2; j++)
                    Assert.True(C.AddPlate(new IPoint3D[] { new Point3D(i * S, 0, j * S), new Point3D((i + 1) * S, 0, j * S),
                                                            new Point3D((i + 1) * S, 0, (j + 1) * S), new Point3D(i * S, 0, (j + 1) * S) }));
            foreach (var (x, z) in new[] { (0.0, 0.0), (2 * S, 0.0), (2 * S, 2 * S), (0.0, 2 * S) })
                Support(NodeAt(x, 0, z), SupportDOFs.Pinned);
            var plates = Project.Model.Plates.ToList();
            Assert.True(C.ModifyPlates(new ModificationSet<Plate>(plates.Select(p => new ModificationPair<Plate>(p, new Plate(p) { Material = Concrete.Default, Thickness = h })))));
            var live = LiveWithCombination();
            foreach (var plate in plates)
            {
                var load = new PlateLoad(plate, live) { LoadType = PlateLoadType.Uniform };
                load.SetNodePressure(0, -pressure);
                Assert.True(C.AddLoad(load, live));
            }
            Assert.True(C.AddMesh("Slab", Project.Design.DesignPlates, null));
            Analyze(60);
            return Project.Design.DesignMeshes.Single(m => m.Name == "Slab");
        }

        [Fact]
        public void ConcreteSlabMeshGetsTheSteelItsMomentsRequire()
        {
            // Each layer of each plate by hand (ACI 318), under 1.6 x 300 psf: the Wood-Armer moment mu = Mx ± |Mxy| (or My)
            // of the worst location, As = 0.85f'c·d/fy·(1 - √(1 - 2mu/(0.9·0.85f'c·d²))) per inch, raised to the
            // flexural minimum 200/fy·d (f'c = 4000 psi, 318-14 9.6.1.2) but not past 4/3 As (9.6.1.3), at least half of
            // 0.0018h (shrinkage and temperature steel split between the mats), against #4 at 12 (0.2/12 in²/in).
            var mesh = AnalyzedSlab(0.3 / 144);
            var reinforcement = mesh.Parameters.Reinforcement;
            var combination = Project.Results.Single(r => r.FullName == "1.6L");
            bool minimumGoverns = false;
            foreach (var designPlate in mesh.Plates)
            {
                var check = designPlate.Check as ConcretePlateCheck;
                Assert.NotNull(check);
                Assert.False(check.HasError(), string.Join("; ", check.Errors));
                var result = combination.PlateResults.Single(r => r.ModelObject == designPlate.Plate);
                foreach (var (title, top, x) in new[] { ("Flexure top x-bars", true, true), ("Flexure top y-bars", true, false),
                                                        ("Flexure bottom x-bars", false, true), ("Flexure bottom y-bars", false, false) })
                {
                    double mu = Math.Max(0, result.AllLocations.Select(l =>
                    {
                        double m = l[x ? PlateLocalForce.MomentX : PlateLocalForce.MomentY], mxy = Math.Abs(l[PlateLocalForce.MomentXY]);
                        return top ? m + mxy : mxy - m;
                    }).Max());
                    double d = reinforcement.GetD(top ? 1 : -1, x, h);
                    double flexure = 0.85 * fc * d / 60 * (1 - Math.Sqrt(1 - 2 * mu / (0.9 * 0.85 * fc * d * d)));
                    double required = Math.Max(Math.Max(flexure, Math.Min(200.0 / 60000 * d, 4.0 / 3 * flexure)), 0.0018 * h / 2);
                    minimumGoverns |= required > Math.Max(flexure, 0.0018 * h / 2);
                    Assert.Equal(required, check.AsReqd(top, x).Value, 6);
                    Assert.Equal(required / (0.2 / 12), check.WorstCheck(title).Unity.Ratio, 6);
                }
            }
            Assert.True(minimumGoverns);
        }

        [Fact]
        public void SlabBarsStayWithinTheTwoWaySpacingLimit()
        {
            // Under 1.6 x 50 psf the shrinkage steel 0.0018h/2 = 0.0072 in²/in governs every layer, which #4 at 18 would
            // carry, but a two-way slab's bars may be at most 2h = 16 in. apart (ACI 318-14 8.7.2.2): the spacing of #4 at
            // 12 governs each plate's check at 12/16, and the optimizer (#4 to #8 at 6 to 18 in.) gives #4 at 16.
            var mesh = AnalyzedSlab(0.05 / 144);
            Assert.All(mesh.Plates, p => Assert.StartsWith("Spacing", p.Check.WorstCheck().CheckTitle));
            Assert.All(mesh.Plates, p => Assert.Equal(12.0 / 16, p.Check.WorstUnity, 6));

            var settings = mesh.Parameters.OptimizationSettings;
            var optimized = C.OptimizeMeshReinforcement(mesh, settings, mesh.Parameters.Reinforcement, null, CancellationToken.None).Result;
            var mats = (TwoMatReinforcement)optimized.Item1;
            Assert.All(new[] { mats.Top.XBars, mats.Top.YBars, mats.Bottom.XBars, mats.Bottom.YBars }, b => Assert.Equal(16, b.Spacing));
            Assert.True(C.ApplyMeshOptimization(new MeshOptimization(mesh, optimized.Item1, settings)));
            Assert.All(mesh.Plates, p => Assert.Equal(1.0, p.Check.WorstUnity, 6));
        }
    }
}
