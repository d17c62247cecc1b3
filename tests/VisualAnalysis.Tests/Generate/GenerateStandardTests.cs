using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.VisualAnalysis;
using IXRARIX.VisualAnalysis.Data.Structure;
using VisualAnalysis.Tests.Project;
using Xunit;

namespace VisualAnalysis.Tests.Generate
{
    /// <summary>
    /// Generating standard structures as the Generate dialog does: the library mesh's dimensions
    /// and counts are read, set and generated into a model (placed at an origin, the member
    /// template copied), and that model is added to the project by the controller's command.
    /// </summary>
    [Collection("VA controller")]
    public class GenerateStandardTests : ControllerTest
    {
        private static StandardGenerater G => StandardGenerater.theStandardGenerator;

        /// <summary>The library mesh with the title, with its dimensions and counts set.</summary>
        private static int Mesh(string title, double[] dimensions, int[] counts,
            out StandardGenerater.MeshParameterInfo parameters, out StandardGenerater.MeshGradationInfo gradations)
        {
            int iMesh = G.umGetMeshNumber(title);
            Assert.True(iMesh > 0, title + " is not in the library.");
            Assert.Equal(StandardGenerater.ETMeshError.GENERATION_OK, G.umGetParameterData(iMesh, out parameters));
            Assert.Equal(StandardGenerater.ETMeshError.GENERATION_OK, G.umGetGradationData(iMesh, out gradations, parameters.number));
            dimensions.CopyTo(parameters.value, 0);
            counts.CopyTo(gradations.value, 0);
            return iMesh;
        }

        [Fact]
        public void TrussOfGivenPanelsIsAddedWithItsNodesAndMembers()
        {
            int iMesh = Mesh("Pratt Truss", new[] { 120.0, 96.0 }, new[] { 4 }, out var parameters, out var gradations);
            var template = new Member { Material = Steel.Default, Section = new MemberSection(ShapeDatabase.DB.FindShape("W16X31", true, true)) };

            Assert.Equal(StandardGenerater.ETMeshError.GENERATION_OK, G.umGenerate(iMesh, parameters, gradations, new Point3D(100, 0, 50), null, 0,
                new Plate(), template, out VAModel generated, false));
            Assert.True(C.AddModel(generated));

            // Four panels: 5 bottom and 5 top nodes; 4 + 4 chords, 5 verticals, 4 diagonals.
            Assert.Equal(10, Model.Nodes.Count);
            Assert.Equal(17, Model.Members.Count);
            for (int i = 0; i <= 4; i++)
            {
                NodeAt(100 + 120 * i, 0, 50);
                NodeAt(100 + 120 * i, 96, 50);
            }
            Assert.Equal(4 * 120 + 4 * 120 + 5 * 96 + 4 * System.Math.Sqrt(120 * 120 + 96 * 96), Model.Members.Sum(m => m.Length), 6);
            Assert.All(Model.Members, m => Assert.Equal("W16X31", m.Section.SectionName));
        }

        [Fact]
        public void NonPositiveDimensionIsRefused()
        {
            int iMesh = Mesh("Pratt Truss", new[] { 0.0, 96.0 }, new[] { 4 }, out var parameters, out var gradations);

            Assert.NotNull(G.umCheckParameterData(iMesh, parameters, gradations));
            Assert.Equal(StandardGenerater.ETMeshError.BAD_DATA, G.umGenerate(iMesh, parameters, gradations, new Point3D(0, 0, 0), null, 0,
                new Plate(), new Member(), out VAModel generated, false));
            Assert.Null(generated);
        }

        [Fact]
        public void QuadrilateralIsMeshedIntoPlates()
        {
            var template = new Plate { Thickness = 6, Material = Concrete.Default };
            var generated = new VAModel(C.Project.Criteria);

            Assert.True(G.umMakePlane(new[] { 0.0, 240, 240, 0 }, new[] { 0.0, 0, 120, 120 }, new[] { 0.0, 0, 0, 0 }, 4, 2, template, generated, false));
            Assert.True(C.AddModel(generated));

            // 4 by 2 plates on a 5 by 3 grid of nodes, each plate 60 by 60.
            Assert.Equal(15, Model.Nodes.Count);
            Assert.Equal(8, Model.Plates.Count);
            NodeAt(180, 60, 0);
            Assert.All(Model.Plates, p => Assert.Equal(6, p.Thickness));
        }
    }
}
