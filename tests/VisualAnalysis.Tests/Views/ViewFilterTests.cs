using System.IO;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Grids;
using IXRARIX.Data.Load;
using IXRARIX.VisualAnalysis;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Graphics;
using VisualAnalysis.Tests.Project;
using Xunit;

namespace VisualAnalysis.Tests.Views
{
    /// <summary>
    /// The view filters and cut planes the views draw by, without the views: the layout block of
    /// a project file, a cut volume made from the selection, and the result filter over a solved
    /// model. Each test leaves the program-wide filters and managers new.
    /// </summary>
    [Collection("VA controller")]
    public class ViewFilterTests : ControllerTest
    {
        public override void Dispose()
        {
            VAModelFilter.ResetInstance();
            VAResultFilter.ResetInstance();
            VADesignFilter.ResetInstance();
            CutPlaneManager.ResetInstance();
            GridManager.Manager.Reset();
            base.Dispose();
        }

        /// <summary>A frame of three members: up the y axis, along x at y = 120, and on past x = 120.</summary>
        private static void Frame()
        {
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(0, 120, 0), false));
            Assert.True(C.AddMember(new Point3D(0, 120, 0), new Point3D(120, 120, 0), false));
            Assert.True(C.AddMember(new Point3D(120, 120, 0), new Point3D(240, 120, 0), false));
        }

        private static Member MemberFrom(double x, double y) => Model.Members.Single(m => m.Node1.IsClose(new Point3D(x, y, 0), 1e-6));

        [Fact]
        public void CutVolumeFromTheSelectionShowsWhatLiesInsideIt()
        {
            Frame();
            C.ChangeSelection(new BaseData[] { MemberFrom(0, 0), MemberFrom(0, 120) });
            var cut = CutPlaneManager.Manager.CreateFromSelected();
            Assert.NotNull(cut);

            var filter = VAModelFilter.Filter;
            filter.AddCutPlane(cut);
            Assert.True(filter.Visible(MemberFrom(0, 0)));
            Assert.True(filter.Visible(MemberFrom(0, 120)));
            Assert.False(filter.Visible(MemberFrom(120, 120)));   // crosses the volume's side
            Assert.True(filter.Visible(NodeAt(120, 120, 0)));
            Assert.False(filter.Visible(NodeAt(240, 120, 0)));
            // A cable from inside the volume to a point past its side is cut off too.
            Assert.True(C.AddCable(new Point3D(0, 120, 0), new Point3D(240, 0, 0)));
            Assert.False(filter.Visible(Assert.Single(Model.Cables)));

            filter.IgnoreCutPlanes(true);
            Assert.True(filter.Visible(MemberFrom(120, 120)));
        }

        [Fact]
        public void LayoutBlockWritesAndReadsTheGridsCutVolumesAndFilters()
        {
            Frame();
            C.ChangeSelection(new BaseData[] { MemberFrom(0, 0), MemberFrom(0, 120) });
            GridManager.Manager.XPositions = "0, 120";
            // The filter keeps its cut planes by their index among the auto planes (made by the Cut
            // Planes tree when shown, and again on reading) and the custom ones.
            CutPlaneManager.Manager.GenerateAutoCutPlanes();
            var cut = CutPlaneManager.Manager.CreateFromSelected();
            var auto = CutPlaneManager.Manager.AutoCutPlanes(Cartesian.Y).Last();
            VAModelFilter.Filter.AddCutPlane(cut);
            VAModelFilter.Filter.AddCutPlane(auto);
            VAModelFilter.Filter.ShowNodes = false;
            VAResultFilter.Filter.ShowDisplaced = false;
            VAResultFilter.Filter.SizeDisplacementFactor = 0.5;
            VADesignFilter.Filter.ShowPlates = false;
            VADesignFilter.Filter.MemberNameFilter = "M1";

            // The order of MainWindow.WriteUI and ReadUI (the camera is the 3-D view's own).
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            GridManager.Manager.Write(writer);
            CutPlaneManager.Manager.Write(writer);
            VAModelFilter.Filter.Write(writer);
            VAResultFilter.Filter.Write(writer);
            VADesignFilter.Filter.Write(writer);

            // Read into a new session's managers and filters, as a project is opened.
            VAModelFilter.ResetInstance();
            VAResultFilter.ResetInstance();
            VADesignFilter.ResetInstance();
            CutPlaneManager.ResetInstance();
            GridManager.Manager.Reset();
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            GridManager.Manager.Read(reader);
            CutPlaneManager.Manager.Read(reader);
            VAModelFilter.Filter.Read(reader);
            VAResultFilter.Filter.Read(reader);
            VADesignFilter.Filter.Read(reader);
            Assert.Equal(stream.Length, stream.Position);

            Assert.Equal("0, 120", GridManager.Manager.XPositions.Replace(" ft", ""));
            var read = Assert.Single(CutPlaneManager.Manager.CustomCutPlanes);
            Assert.Equal(cut.Name, read.Name);
            Assert.Equal(new[] { cut.Name, auto.Name }, VAModelFilter.Filter.CutPlaneFilter.CutPlanes.Select(c => c.Name));
            Assert.Same(read, VAModelFilter.Filter.CutPlaneFilter.CutPlanes[0]);
            Assert.True(VAModelFilter.Filter.Visible(MemberFrom(120, 120)));   // in the y = 120 plane
            Assert.True(VAModelFilter.Filter.Visible(NodeAt(240, 120, 0)));
            Assert.False(VAModelFilter.Filter.ShowNodes);
            Assert.False(VAResultFilter.Filter.ShowDisplaced);
            Assert.Equal(0.5, VAResultFilter.Filter.SizeDisplacementFactor);
            Assert.False(VADesignFilter.Filter.ShowPlates);
            Assert.Equal("M1", VADesignFilter.Filter.MemberNameFilter);
        }
    
        [Fact]
        public void ResultFilterShowsTheSolvedCaseAndBoundsTheAmplificationByItsExtremeDisplacement()
        {
            const double L = 120;
            Assert.True(C.AddMember(new Point3D(0, 0, 0), new Point3D(L, 0, 0), false));
            Support(NodeAt(0, 0, 0), SupportDOFs.Fixed);
            NodeForce(NodeAt(L, 0, 0), AddCase("Tip"), NodeLoadType.ForceY, -10);
            Analyze();

            // The project manager hands the analysis change to the result filter.
            var filter = VAResultFilter.Filter;
            filter.OnChange(mUI.Changes.Last(c => c.Type == ChangeType.AnalysisDone));
            var tip = Case("Tip");
            filter.VisibleResultCase = tip;
            Assert.Same(tip, filter.VisibleResultCase);
            Assert.True(filter.Visible(ResultOf(tip, NodeAt(L, 0, 0))));

            // The extreme displacement is the tip's; an absolute amplification may draw it at most
            // twice the model's largest dimension.
            double dy = ResultOf(tip, NodeAt(L, 0, 0))[IXRARIX.Core.Engineering.Results.NodeResults.DY];
            Assert.True(dy < 0);
            Assert.Equal(dy, tip.Extremes.NodeExtremes.DisplacementResults.DY.MostExtreme, 12);
            double limit = 2 * L / -dy;
            filter.DisplacementAmplificationType = VAResultFilter.DispAmplificationType.AbsoluteAmplification;
            filter.AbsoluteDisplacementFactor = 0.9 * limit;
            Assert.Equal(0.9 * limit, filter.AbsoluteDisplacementFactor);
            filter.AbsoluteDisplacementFactor = 1.1 * limit;
            Assert.Equal(0.9 * limit, filter.AbsoluteDisplacementFactor);
            Assert.Equal(0.9 * limit / L, filter.ModelSizeBasedDisplacementFactor, 12);
        }
    }
}
