using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Management;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using VisualAnalysis.Tests.Project;
using Xunit;

namespace VisualAnalysis.Tests.Reports
{
    /// <summary>
    /// A model exported to DXF through the controller and imported into a new project: a plate
    /// comes back as an area on its corners, a member's line as a member between its ends and the
    /// nodes' points as nodes. The export and import dialogs' choices come from the controls below.
    /// </summary>
    [Collection("VA controller")]
    public class DxfExchangeTests : IDisposable
    {
        private readonly TestUI mUI = new TestUI();
        private readonly string mPath = Path.Combine(Path.GetTempPath(), $"va-{Guid.NewGuid():N}.dxf");

        public DxfExchangeTests()
        {
            VA.Controller.SetUI(mUI);
            VAStart.Once(mUI);
            VA.Controller.CloseProject(ProjectFile.CloseOption.Discard);
            Assert.True(VA.Controller.NewProject());
        }

        public void Dispose()
        {
            VA.Controller.CloseProject(ProjectFile.CloseOption.Discard);
            File.Delete(mPath);
        }

        /// <summary>The export dialog's choices: all nodes, members and plates, in feet.</summary>
        private class Export : IDXFExportControl
        {
            public void SetInitialCounts(int nodes, int members, int plates, int selNodes, int selMembers, int selPlates) { }
            public bool CollectInput() => true;
            public bool UseSelectedItems => false;
            public bool ExportNodes => true;
            public bool ExportMembers => true;
            public bool ExportPlates => true;
            public string NodeLayer => "Nodes";
            public string MemberLayer => "Frame";
            public string PlateLayer => "Plates";
            public double UnitFactor => 12;
            public bool SwapYandZ => false;
        }

        /// <summary>The import dialog's choices: every layer of the file, in feet, in place.</summary>
        private class Import : IDXFImportControl
        {
            public bool CollectInput(ICadProcessor processor)
            {
                SelectedLayers = processor.Layers.Select(l => l.Name).ToList();
                return true;
            }

            public IReadOnlyList<string> SelectedLayers { get; private set; }
            public CadImportOptions Options { get; } = new CadImportOptions(12, 8, false, null);
        }

        private static string Corners(IEnumerable<IXRARIX.Core.Interfaces.IPoint3D> points)
            => string.Join(";", points.Select(p => $"{Math.Round(p.X, 6)},{Math.Round(p.Y, 6)},{Math.Round(p.Z, 6)}").OrderBy(s => s));

        [Fact]
        public void AnExportedModelImportsBackWithItsAreaMembersAndNodesInPlace()
        {
            var c = VA.Controller;
            Assert.True(c.AddMember(new Point3D(0, 0, 0), new Point3D(0, 120, 0), false));
            var corners = new IXRARIX.Core.Interfaces.IPoint3D[] { new Point3D(0, 120, 0), new Point3D(240, 120, 0), new Point3D(240, 120, 96), new Point3D(0, 120, 96) };
            Assert.True(c.AddPlate(corners));
            string nodes = Corners(c.Project.Model.Nodes);

            Assert.True(c.ExportDxf(mPath, new Export()));
            Assert.Contains("Frame", File.ReadAllText(mPath));
            c.CloseProject(ProjectFile.CloseOption.Discard);
            Assert.True(c.NewProject());
            Assert.True(c.ImportDxf(mPath, new Import()), string.Join(" | ", mUI.Failures));

            var area = c.Project.Model.Areas.Single();
            Assert.Equal(Corners(corners), Corners(area.Vertices));
            var member = c.Project.Model.Members.Single();
            Assert.Equal(Corners(new[] { new Point3D(0, 0, 0), new Point3D(0, 120, 0) }), Corners(new[] { member.Node1, member.Node2 }));
            Assert.Equal(nodes, Corners(c.Project.Model.Nodes));
        }
    }
}
