using IXRARIX.Data.Load.ASCE7.Wind;
using Xunit;

namespace VisualAnalysis.Tests.Loads
{
    public class WindTests
    {
        [Fact]
        public void CalcEnclosureChecksEachWallByItsDirection()
        {
            Assert.Null(CalcEnclosure.Default.IsValid());
            // Areas go north, south, east, west, then the roof: the west wall's openings (100) fill its gross area.
            var enclosure = new CalcEnclosure(100, 100, 100, 100, 0, 0, 0, 100, 100, 0);
            Assert.Equal("Ao must be less than Ag when calculating the building enclosure.", enclosure.IsValid());
            Assert.Equal(100, enclosure.ToBuilder().AoW);
            Assert.Equal("Ag must be greater than zero when calculating the building enclosure.", new CalcEnclosure(100, 100, 100, 100, 0, 0, 0, 0, 0, 0).IsValid());
        }
    }
}
