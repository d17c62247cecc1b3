using IXRARIX.Data.Load.ASCE7;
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

        [Fact]
        public void BuildingWidthIsTakenAcrossTheWindAndLengthAlongIt()
        {
            // The default plan is 2400 north-south by 1200 east-west: a wind from the east meets the 2400 wall.
            var building = BuildingParameters.Default;
            Assert.Equal(2400, building.B(CardinalDirection.EW));
            Assert.Equal(1200, building.L(CardinalDirection.EW));
            Assert.Equal(1200, building.B(CardinalDirection.SN));
            Assert.Equal(2400, building.L(CardinalDirection.SN));
        }
    }
}
