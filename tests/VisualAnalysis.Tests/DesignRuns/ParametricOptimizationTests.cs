using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Load;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.Design.Members;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using VisualAnalysis.Tests.Project;
using Xunit;

namespace VisualAnalysis.Tests.DesignRuns
{
    /// <summary>
    /// The optimization of a design group over the sizes of a parametric shape, as the
    /// optimize-design-group dialog runs it: the search ranges the dimensions, the controller
    /// keeps the lightest passing size and applies it.
    /// </summary>
    [Collection("VA controller")]
    public class ParametricOptimizationTests : ControllerTest
    {
        [Fact]
        public void ParametricSearchPicksTheShallowestChannelWithinTheDeflectionLimit()
        {
            // A simply supported bent channel (default 5 x 3 x 0.5) of span L along x under a
            // uniform live load W down y, in a generic design group: only the deflection limit of
            // the live case, L/360, is checked.
            const double L = 120, W = 0.15;
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(L, 0, 0), false));
            var member = Project.Model.Members.Single();
            Assert.True(C.ModifyMembers(new[] { member }, new BentChannelShape()));
            Support(NodeAt(0, 0, 0), SupportDOFs.Pinned | SupportDOFs.RX);
            Support(NodeAt(L, 0, 0), SupportDOFs.DY | SupportDOFs.DZ | SupportDOFs.RX);
            var live = AddCase("Live");
            Assert.True(C.AddLoad(new MemberLoad(member) { LoadType = MemberLoadType.Uniform, Direction = MemberLoadDirection.ForceGlobalY, StartMagnitude = -W, EndMagnitude = -W }, live));
            Assert.True(C.AddGroup("Channel", MemberDesignType.Generic, Project.Design.DesignMembers.Where(m => m.Member == member)));
            Analyze(60);
            var group = Project.Design.DesignGroups.Single(g => g.Name == "Channel");

            // Depths 3 to 10 by 1; the width and thickness stay 3 and 0.5.
            var search = Assert.IsType<ParametricSearchParameters>(group.InitializeOptimization());
            search.MinimumDepth = 3; search.MaximumDepth = 10; search.DepthStep = 1;
            search.MinimumWidth = search.MaximumWidth = 3;
            search.MinimumThickness = search.MaximumThickness = 0.5;
            var set = Project.OptimizeAsync(group, search, null, CancellationToken.None, 1).Result;
            Assert.Null(set.Error);

            // By hand: δ = 5WL⁴/(384·E·Ix) ≤ L/360 needs Ix ≥ 1800·W·L³/(384·E); the lightest size is
            // the shallowest channel whose Ix (from its outline) reaches that, with some margin.
            double needed = 1800 * W * L * L * L / (384 * member.Material.E);
            var depths = Enumerable.Range(3, 8).Select(d => (double)d).ToList();
            double expected = depths.First(d => new BentChannelShape(d, 3, 0.5, 0.25).Properties.Ix >= needed);
            Assert.True(new BentChannelShape(expected - 1, 3, 0.5, 0.25).Properties.Ix < 0.95 * needed);
            Assert.True(new BentChannelShape(expected, 3, 0.5, 0.25).Properties.Ix > 1.05 * needed);
            Assert.Equal(8, expected); // not the member's own depth 5: the search left it

            var best = set.Results.Single();
            Assert.Equal(expected, Assert.IsType<MemberSection>(best.Section).ParametricShape.Depth, 6);

            Assert.True(C.ApplyOptimization(new[] { new GroupOptimization(group.Name, best.Section, search) }));
            var designed = group.Members.Single();
            Assert.Equal(best.Section.SectionName, designed.SectionName);
            Assert.True(designed.Check.WorstUnity <= 1);
        }
    }
}
