using IXRARIX.Core.Units;
using IXRARIX.Design.Results;
using Xunit;

namespace VisualAnalysis.Tests.Design
{
    public class CheckUnityTests
    {
        [Fact]
        public void TheLowestCapacityAndTheHighestUnityGovern()
        {
            var yield = new SpecCapacity(120, ETUnit.FORCE_UNIT, "yield");
            var buckling = new SpecCapacity(80, ETUnit.FORCE_UNIT, "buckling").WithDetail("Fe", ETUnit.STRESS_UNIT, 20);
            // A limit state that does not apply is null and is skipped.
            SpecCapacity controlling = SpecCapacityComparer.Controlling(null, yield, buckling);
            Assert.Same(buckling, controlling);

            // Compression -36 against 0.9 x 80 = 72: 36/72 = 0.5; the capacity's equation and details come along.
            var compression = new CheckUnity(-36, 0.9, controlling);
            Assert.Equal(0.5, (double)compression, 12);
            Assert.Equal("buckling", compression.Group);
            Assert.Equal(("Fe", 20.0, ETUnit.STRESS_UNIT), Assert.Single(compression.Details));

            // Bending 30 against 40: 0.75, the worst; null checks are skipped.
            var bending = new CheckUnity(30, 40, ETUnit.MOMENT_UNIT, "bending");
            Assert.Same(bending, CheckUnityComparer.Worst(compression, null, bending));

            // A capacity that could not be found fails whatever the demand, and so governs.
            var error = new CheckUnity(-1, 0.9, new SpecCapacity("Effective Length less than zero", ETUnit.FORCE_UNIT, "slender"));
            Assert.Equal("Effective Length less than zero", error.Error);
            Assert.Same(error, CheckUnityComparer.Worst(bending, error, compression));
            Assert.Null(CheckUnityComparer.Worst(null, null));
        }
    }
}
