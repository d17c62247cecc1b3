using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Management;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.FEA;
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
    /// Second-order analysis, one-way members and catenary cables, built and analysed through the
    /// controller's commands and checked against closed-form values.
    /// </summary>
    [Collection("VA controller")]
    public class NonlinearAnalysisTests : ControllerTest
    {
        [Fact]
        public void PDeltaCantileverBaseMomentIsAmplified()
        {
            const double L = 144;
            Criteria(c => { c.StructureType = StructureType.PlaneFrame; c.StaticAnalysisMethod = StaticAnalysisMethod.PDelta; });
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(0, L, 0), false));
            var member = Model.Members.Single();
            Support(NodeAt(0, 0, 0), SupportDOFs.Fixed);
            double ei = member.Material.E * ((DB_Base)member.Section.Shape).Ix;
            double pe = Math.PI * Math.PI * ei / (4 * L * L);
            double p = 0.4 * pe, h = 0.01 * p;
            var load = AddCase("Sway");
            NodeForce(NodeAt(0, L, 0), load, NodeLoadType.ForceY, -p);
            NodeForce(NodeAt(0, L, 0), load, NodeLoadType.ForceX, h);

            Analyze();
            double linear = Math.Abs(ResultOf(Case("Sway"), NodeAt(0, 0, 0))[NodeResults.MZ]);
            var second = Case("Sway Second Order");
            Assert.True(second is NonLinearStaticResultCase && second.IncludesGeometricK && second.Scale == 1);
            double amplified = Math.Abs(ResultOf(second, NodeAt(0, 0, 0))[NodeResults.MZ]);

            // Exact elastic amplification of a cantilever's base moment: tan(kL)/(kL), k² = P/EI;
            // the member's own base moment carries it too.
            double kl = Math.Sqrt(p / ei) * L;
            Assert.Equal(h * L, linear, 1e-6 * h * L);
            Assert.Equal(h * L * Math.Tan(kl) / kl, amplified, 0.02 * h * L);
            Assert.True(amplified > 1.5 * linear);
            var mz = second.MemberResults.Single(r => r.DataObject == member).Values(MemberForce.Mz);
            Assert.Equal(amplified, Math.Abs(mz.First()), 0.02 * amplified);
        }

        [Fact]
        public void TensionOnlyBraceGoesSlackUnderReversedLoad()
        {
            const double L = 120, H = 120, F = 10;
            Criteria(c => c.StructureType = StructureType.PlaneFrame);
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(0, H, 0), false));
            Assert.True(C.AddMember(new Point3D(0, H, 0), new Point3D(L, H, 0), false));
            Assert.True(C.AddMember(new Point3D(L, H, 0), new Point3D(L, 0, 0), false));
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(L, H, 0), false));
            Support(NodeAt(0, 0, 0), SupportDOFs.Fixed);
            Support(NodeAt(L, 0, 0), SupportDOFs.Fixed);
            var brace = Model.Members.Single(m => m.Node1.IsClose(new Point3D(0, 0, 0), 1e-6) && m.Node2.IsClose(new Point3D(L, H, 0), 1e-6));
            Assert.True(C.ModifyMembers(ModificationSet.Create(brace, new Member(brace) { Action = OneWayAction.TensionOnly })));
            NodeForce(NodeAt(0, H, 0), AddCase("Push"), NodeLoadType.ForceX, F);
            NodeForce(NodeAt(0, H, 0), AddCase("Pull"), NodeLoadType.ForceX, -F);

            Analyze();
            var push = Case("Push");
            var pull = Case("Pull");
            Assert.True(push is NonLinearStaticResultCase && pull is NonLinearStaticResultCase);
            double Axial(ResultCase rc) => rc.MemberResults.Single(r => r.DataObject == brace).Values(MemberForce.Fx).Average();

            // Pushed toward its far end the brace stretches and carries most of the shear; pulled
            // back it would shorten, so it goes slack and the frame alone takes the load.
            Assert.True(Axial(push) > 0.5 * F);
            Assert.Equal(0, Axial(pull), 1e-4 * F);
            Assert.True(Math.Abs(ResultOf(pull, NodeAt(0, H, 0))[NodeResults.DX]) > 2 * Math.Abs(ResultOf(push, NodeAt(0, H, 0))[NodeResults.DX]));
            Assert.True(pull.StaticsCheck.PercentError(GlobalDOF.DX) <= VAProject.StaticsCheckLimit);
        }

        [Fact]
        public void CableHangsAsTheCatenary()
        {
            const double S = 600;
            Assert.True(C.AddCable(new Point3D(0, 0, 0), new Point3D(S, 0, 0)));
            var cable = Model.Cables.Single();
            Assert.True(C.ModifyCables(ModificationSet.Create(cable, new Cable(cable) { CatenaryLength = 1.02 * S })));
            Support(NodeAt(0, 0, 0), SupportDOFs.Fixed);
            Support(NodeAt(S, 0, 0), SupportDOFs.Fixed);
            AddCase("Weight", LoadSource.Dead_Loads);

            Analyze();
            var result = Case("Weight").CableResults.Single();

            // The inextensible catenary of length 1.02 S: 2a sinh(S/2a) = 1.02 S; H = w a at the low
            // point, and the tension rises by w times the height above it, so the ends carry
            // w a cosh(S/2a) and (T_end - T_mid)/w is the sag a (cosh(S/2a) - 1).
            double lo = S / 100, hi = 100 * S;
            for (int i = 0; i < 200; i++)
            {
                double a = Math.Sqrt(lo * hi);
                if (2 * a * Math.Sinh(S / (2 * a)) > 1.02 * S) lo = a; else hi = a;
            }
            double param = Math.Sqrt(lo * hi), w = cable.Material.Gamma * cable.Area;
            double sag = param * (Math.Cosh(S / (2 * param)) - 1);
            double mid = result.ValueAtRatio(CableResults.Force, 0.5), end = result.ValueAtRatio(CableResults.Force, 0);
            Assert.Equal(w * param, mid, 0.005 * w * param);
            Assert.Equal(sag, (end - mid) / w, 0.01 * sag);
            Assert.Equal(sag, cable.SagLength(out _), 0.01 * sag);
        }

        [Fact]
        public void InclinedCableHangsBelowItsChordAndPullsItsSupportsDown()
        {
            const double S = 400, R = 100;
            Assert.True(C.AddCable(new Point3D(0, 0, 0), new Point3D(S, R, 0)));
            var cable = Model.Cables.Single();
            double l0 = 1.05 * Math.Sqrt(S * S + R * R);
            Assert.True(C.ModifyCables(ModificationSet.Create(cable, new Cable(cable) { CatenaryLength = l0 })));
            Support(NodeAt(0, 0, 0), SupportDOFs.Fixed);
            Support(NodeAt(S, R, 0), SupportDOFs.Fixed);
            AddCase("Weight", LoadSource.Dead_Loads);

            Analyze();
            var rc = Case("Weight");
            var result = rc.CableResults.Single();

            // Along the cable dT = w dy (to T/EA): the upper end carries w·R more than the lower;
            // both supports hold the cable up and together carry its weight w·L0.
            double w = cable.Material.Gamma * cable.Area;
            bool upperIsEnd2 = cable.Node2.Y > cable.Node1.Y;
            double upper = result.ValueAtRatio(CableResults.Force, upperIsEnd2 ? 1 : 0), lower = result.ValueAtRatio(CableResults.Force, upperIsEnd2 ? 0 : 1);
            Assert.Equal(w * R, upper - lower, 0.01 * w * R);
            double low = ResultOf(rc, NodeAt(0, 0, 0))[NodeResults.FY], high = ResultOf(rc, NodeAt(S, R, 0))[NodeResults.FY];
            Assert.True(low > 0 && high > low);
            Assert.Equal(w * l0, low + high, 0.001 * w * l0);
            Assert.Equal(-w * l0, rc.StaticsCheck.Applied(GlobalDOF.DY), 0.001 * w * l0);
            Assert.True(rc.StaticsCheck.PercentError(GlobalDOF.DY) <= VAProject.StaticsCheckLimit);
            Assert.DoesNotContain(Project.AnalysisInfo.Warnings, m => m.Contains("no sag"));
        }
    }
}
