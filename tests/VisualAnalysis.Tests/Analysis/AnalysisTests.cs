using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using VisualAnalysis.Tests.Project;
using Xunit;

namespace VisualAnalysis.Tests.Analysis
{
    /// <summary>
    /// Models built by the controller's commands, analysed by its Run Analysis command, and their
    /// results read the way the result inspectors and validation actions read them, against hand
    /// values. Member forces follow the right-hand rule on the positive cut face (a sagging beam
    /// with local y up has +Mz).
    /// </summary>
    [Collection("VA controller")]
    public class AnalysisTests : ControllerTest
    {
        private static void SetStructure(StructureType type) => Criteria(c => c.StructureType = type);

        private static MemberResult ResultOf(ResultCase rc, Member member) => rc.MemberResults.Single(r => r.DataObject == member);

        private static double StrongInertia(Member m) => ((DB_Base)m.Section.Shape).Ix;

        /// <summary>A cantilever along x fixed at the origin: the member and its tip node.</summary>
        private static (Member Member, Node Tip) Cantilever(double length)
        {
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(length, 0, 0), false));
            Support(NodeAt(0, 0, 0), SupportDOFs.Fixed);
            return (Model.Members.Single(), NodeAt(length, 0, 0));
        }

        [Fact]
        public void CantileverTipLoadGivesHandDeflectionAndFixedEndMoment()
        {
            const double L = 120, P = 10;
            var (member, tip) = Cantilever(L);
            var live = AddCase("Tip");
            NodeForce(tip, live, NodeLoadType.ForceY, -P);

            Analyze();
            var rc = Case("Tip");
            double ei = member.Material.E * StrongInertia(member);
            Assert.Equal(-P * L * L * L / (3 * ei), ResultOf(rc, tip)[NodeResults.DY], 1e-3 * P * L * L * L / (3 * ei));

            // Downward tip load: hogging at the root, so Mz = -PL there and 0 at the tip; Vy = -P.
            var forces = ResultOf(rc, member);
            Assert.Equal(-P * L, forces.Values(MemberForce.Mz).First(), 1e-6 * P * L);
            Assert.Equal(0, forces.Values(MemberForce.Mz).Last(), 1e-6 * P * L);
            Assert.Equal(-P, forces.Values(MemberForce.Vy).Max(), 1e-6 * P);
            var root = ResultOf(rc, NodeAt(0, 0, 0));
            Assert.Equal(P, root[NodeResults.FY], 1e-6 * P);
            Assert.Equal(P * L, root[NodeResults.MZ], 1e-6 * P * L);

            // The statics check of the balanced model passes, and so does the result check.
            Assert.All(DegreesOfFreedom.DOFs, dof => Assert.True(rc.StaticsCheck.PercentError(dof) <= VAProject.StaticsCheckLimit));
            Assert.Empty(Project.ResultCheck.Issues);
        }

        [Fact]
        public void SimplySupportedBeamUnderUniformLoadGivesHalfLoadReactionsAndMidSpanMoment()
        {
            const double L = 240, w = 0.1;
            SetStructure(StructureType.PlaneFrame);
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(L, 0, 0), false));
            var member = Model.Members.Single();
            Support(NodeAt(0, 0, 0), SupportDOFs.DX | SupportDOFs.DY);
            Support(NodeAt(L, 0, 0), SupportDOFs.DY);
            var live = AddCase("Uniform");
            Assert.True(C.AddLoad(new MemberLoad(member) { Direction = MemberLoadDirection.ForceGlobalY, StartMagnitude = -w, EndMagnitude = -w }, live));

            Analyze();
            var rc = Case("Uniform");
            Assert.Equal(w * L / 2, ResultOf(rc, NodeAt(0, 0, 0))[NodeResults.FY], 1e-6);
            Assert.Equal(w * L / 2, ResultOf(rc, NodeAt(L, 0, 0))[NodeResults.FY], 1e-6);
            var mz = ResultOf(rc, member).Values(MemberForce.Mz).ToList();
            Assert.Equal(w * L * L / 8, mz.Max(), 1e-6 * w * L * L);
            Assert.Equal(w * L * L / 8, mz[mz.Count / 2], 1e-6 * w * L * L);
        }

        [Fact]
        public void PinnedTrussGivesHandBarForces()
        {
            // Span 240, rise 90: the rafters are 150 long (sin = 0.6, cos = 0.8).
            const double P = 10;
            SetStructure(StructureType.Plane);
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(240, 0, 0), false));
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(120, 90, 0), false));
            Assert.True(C.AddMember(new Point3D(120, 90, 0), new Point3D(240, 0, 0), false));
            Support(NodeAt(0, 0, 0), SupportDOFs.DX | SupportDOFs.DY);
            Support(NodeAt(240, 0, 0), SupportDOFs.DY);
            var live = AddCase("Apex");
            NodeForce(NodeAt(120, 90, 0), live, NodeLoadType.ForceY, -P);

            Analyze();
            var rc = Case("Apex");
            double rafter = -P / (2 * 0.6), chord = -rafter * 0.8;
            Assert.Equal(chord, ResultOf(rc, Model.Members[0]).Values(MemberForce.Fx).First(), 1e-6);
            Assert.Equal(rafter, ResultOf(rc, Model.Members[1]).Values(MemberForce.Fx).First(), 1e-6);
            Assert.Equal(rafter, ResultOf(rc, Model.Members[2]).Values(MemberForce.Fx).Last(), 1e-6);
            Assert.Equal(P / 2, ResultOf(rc, NodeAt(240, 0, 0))[NodeResults.FY], 1e-6);
        }

        /// <summary>A square area in the horizontal plane y = 0, meshed automatically into small plates.</summary>
        private static Area SquareArea(double a, double elementArea)
        {
            Assert.True(C.AddArea(new IPoint3D[] { new Point3D(0, 0, 0), new Point3D(a, 0, 0), new Point3D(a, 0, a), new Point3D(0, 0, a) }));
            var area = Model.Areas.Single();
            var template = new Area(area) { AutoMeshPlates = true, Mesh = area.Mesh.WithOverrideSize(true).WithElementArea(elementArea) };
            Assert.True(C.ModifyAreas(ModificationSet.Create(area, template)));
            return Model.Areas.Single();
        }

        [Fact]
        public void UniformlyLoadedSimplySupportedSquarePlateDeflectsNearTheClosedForm()
        {
            const double a = 120, q = 0.001;
            var area = SquareArea(a, 40);
            foreach (var side in Model.AreaSides.ToList())
                Assert.True(C.ModifySides(ModificationSet.Create(side, new AreaSide(side) { Support = new SupportCondition(SupportDOFs.Pinned) })));
            var live = AddCase("Pressure");
            var load = new AreaLoad(area) { Direction = AreaLoadDirection.GlobalY, MagnitudeData = new AreaLoad.Uniform(-q, 0), LoadPlates = true };
            Assert.True(C.AddLoad(load, live));

            Analyze();
            var rc = Case("Pressure");
            var mesh = area.Mesh;
            double nu = mesh.Material.Nu, d = mesh.Material.E * Math.Pow(mesh.Thickness, 3) / (12 * (1 - nu * nu));
            double expected = 0.00406 * q * Math.Pow(a, 4) / d;
            Assert.NotEmpty(rc.PlateResults);
            Assert.Equal(-expected, rc.MinimumDisplacement(GlobalDOF.DY), 0.05 * expected);

            // The sides carry the load: their flexural shears add up to the total, a quarter each.
            var sides = rc.AreaSideResults.ToList();
            Assert.Equal(4, sides.Count);
            Assert.Equal(q * a * a, Math.Abs(sides.Sum(s => s.Resultant(SideUnitResult.FlexuralShear))), 0.01 * q * a * a);
            Assert.All(sides, s => Assert.Equal(q * a * a / 4, Math.Abs(s.Resultant(SideUnitResult.FlexuralShear)), 0.01 * q * a * a));
        }

        [Fact]
        public void AreaWithAHoleMeshesIntoPlatesOfTheNetArea()
        {
            const double a = 120;
            var area = SquareArea(a, 60);
            Assert.True(C.AddArea(new IPoint3D[] { new Point3D(40, 0, 40), new Point3D(80, 0, 40), new Point3D(80, 0, 80), new Point3D(40, 0, 80) }));
            var embed = Model.Areas.Single().Embeds.Single();
            Assert.True(C.ModifyEmbeds(ModificationSet.Create(embed, new AreaEmbed(embed) { Type = AreaEmbedType.Hole })));

            Analyze();
            var plates = Project.Mesh.DataPlates.ToList();
            Assert.True(plates.Count > 4);
            Assert.Equal(a * a - 40 * 40, Model.Areas.Single().NetArea, 1e-6);
            Assert.Equal(a * a - 40 * 40, plates.Sum(p => p.Area), 1e-6 * a * a);
            Assert.DoesNotContain(plates, p => p.Centroid.X > 40 && p.Centroid.X < 80 && p.Centroid.Z > 40 && p.Centroid.Z < 80);
        }

        [Fact]
        public void LoadCombinationIsTheFactoredSumOfItsCases()
        {
            const double L = 120;
            var (member, tip) = Cantilever(L);
            var point = AddCase("Point");
            var spread = AddCase("Spread");
            NodeForce(tip, point, NodeLoadType.ForceY, -10);
            Assert.True(C.AddLoad(new MemberLoad(member) { Direction = MemberLoadDirection.ForceGlobalZ, StartMagnitude = 0.05, EndMagnitude = 0.05 }, spread));
            var combo = new FactoredCombination("1.2P+1.6S", null, CombinationType.Strength, false, true, false);
            combo.AddServiceCase(point, 1.2);
            combo.AddServiceCase(spread, 1.6);
            Assert.True(C.AddCustomCombination(combo));

            Analyze();
            ResultCase p = Case("Point"), s = Case("Spread"), c = Case("1.2P+1.6S");
            foreach (var r in new[] { NodeResults.DY, NodeResults.DZ })
                Assert.Equal(1.2 * ResultOf(p, tip)[r] + 1.6 * ResultOf(s, tip)[r], ResultOf(c, tip)[r], 1e-9);
            foreach (var f in new[] { MemberForce.Mz, MemberForce.My, MemberForce.Vz })
                Assert.Equal(1.2 * ResultOf(p, member).Values(f).First() + 1.6 * ResultOf(s, member).Values(f).First(), ResultOf(c, member).Values(f).First(), 1e-6);
            Assert.NotEqual(0, ResultOf(s, member).Values(MemberForce.My).First());
        }

        [Fact]
        public void RestrainedThermalGradientGivesConstantMoment()
        {
            // Both ends fixed: the +y face, warmer by g per inch, is held back, so Mz = E I alpha g.
            const double L = 120, g = 2;
            var (member, tip) = Cantilever(L);
            Support(tip, SupportDOFs.Fixed);
            var heat = AddCase("Heat");
            var load = new MemberLoad(member) { LoadType = MemberLoadType.TempGradient, Direction = MemberLoadDirection.MomentLocalZ, StartMagnitude = g, EndMagnitude = g };
            Assert.True(C.AddLoad(load, heat));

            Analyze();
            double expected = member.Material.E * StrongInertia(member) * member.Material.Alpha * g;
            var mz = ResultOf(Case("Heat"), member).Values(MemberForce.Mz).ToList();
            Assert.True(expected > 0);
            Assert.All(mz, m => Assert.Equal(expected, m, 1e-6 * expected));
        }

        [Fact]
        public void RotationThatOnlyReleasedEndsMeetIsLockedOrAMechanismByTheSetting()
        {
            // Two fixed-ended members hinged in z at the middle node: its RZ has no stiffness.
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(120, 0, 0), false));
            Assert.True(C.AddMember(new Point3D(120, 0, 0), new Point3D(240, 0, 0), false));
            Assert.True(C.ModifyMembers(ModificationSet.Create(Model.Members[0], new Member(Model.Members[0]) { ReleaseMz2 = true })));
            Assert.True(C.ModifyMembers(ModificationSet.Create(Model.Members[1], new Member(Model.Members[1]) { ReleaseMz1 = true })));
            Support(NodeAt(0, 0, 0), SupportDOFs.Fixed);
            Support(NodeAt(240, 0, 0), SupportDOFs.Fixed);
            var hinge = NodeAt(120, 0, 0);
            NodeForce(hinge, AddCase("Hinge"), NodeLoadType.ForceY, -1);

            Analyze();
            Assert.True(ResultOf(Case("Hinge"), hinge)[NodeResults.DY] < 0);

            Criteria(c => c.LockZeroStiffness = false);
            Analyze();
            Assert.True(Project.HasMechanismResults());
            Assert.Contains(Project.AnalysisInfo.Warnings, w => w.Contains("mechanism") && w.Contains(hinge.Name + ", RZ"));
        }

        [Fact]
        public void ModelCheckCatchesAnUnsupportedModel()
        {
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(120, 0, 0), false));
            var live = AddCase("Loose");
            NodeForce(NodeAt(120, 0, 0), live, NodeLoadType.ForceY, -1);

            Analyze();
            Assert.Contains(Project.ModelCheck.ErrorMessages, m => m.Contains("no supports"));
            Assert.NotNull(Project.AnalysisInfo.Error);
            Assert.Empty(C.Project.Results);
        }
    }
}
