using IXRARIX.Core.Geometry;
using IXRARIX.VisualAnalysis.Data.Structure;
using Xunit;

namespace VisualAnalysis.Tests.Validation
{
    /// <summary>
    /// Plate.IsPointContained, by which validation finds the plate at a point (ValPlate, unity
    /// checks of design plates).
    /// </summary>
    public class PlateContainmentTests
    {
        /// <summary>
        /// A 100 × 50 in plate in the XZ plane at Y = 10.
        /// </summary>
        private static readonly Plate Plate = new Plate(string.Empty, new[]
        {
            new Node(0, 10, 0, "N1"), new Node(100, 10, 0, "N2"), new Node(100, 10, 50, "N3"), new Node(0, 10, 50, "N4")
        }, 1, false, IXRARIX.Data.Materials.Steel.Default, 1);

        [Theory]
        [InlineData(50, 10, 25, true, true)]       // inside
        [InlineData(50, 10.005, 25, true, true)]   // off the plane within the nodal tolerance
        [InlineData(50, 10.5, 25, true, false)]    // off the plane
        [InlineData(150, 10, 25, true, false)]     // in the plane, outside the outline
        [InlineData(100.005, 10, 25, true, true)]  // on the outline (within the tolerance), edges included
        [InlineData(100, 10, 25, false, false)]    // on the outline, edges left out
        [InlineData(0, 10, 0, false, false)]       // at a corner, edges left out
        public void PointInPlaneAndInsideTheCorners(double x, double y, double z, bool includeEdges, bool contained)
        {
            Assert.Equal(contained, Plate.IsPointContained(new Point3D(x, y, z), includeEdges));
        }
    }
}
