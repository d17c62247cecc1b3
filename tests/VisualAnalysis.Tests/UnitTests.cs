/*
 * Checks the Unit helpers: values are held in internal units (inches, ksi), show formats them in a
 * unit of the kind, and parse reads text in any unit of that kind back to internal units,
 * reporting failures through the ref error.
 */
using IXRARIX.Core.Units;
using Xunit;

namespace VisualAnalysis.Tests
{
    public class UnitTests
    {
        [Fact]
        public void ShowConvertsInternalInchesToTheStyleUnit()
        {
            // 30 in / 12 = 2.5 ft; 1.23456 in at 2 decimals = 1.23 in; 1 ksi = 144000 psf, so
            // 1/144000 ksi shows as 1 psf.
            Assert.Equal("2.5 ft", Unit.show(ETUnit.LENGTH_LARGE_UNIT, 30));
            Assert.Equal("1.23", Unit.show(ETUnit.LENGTH_SMALL_UNIT, 1.23456, ETUnitFormat.NICE_UNIT, 2, ETShowUnit.NO_UNIT));
            Assert.Equal("1 psf", Unit.show(ETUnit.PRESSURE_UNIT, 1 / 144000.0, ETUnitFormat.NICE_UNIT, ETShowUnit.SHOW_UNIT));
            // 1 m = 1 / 0.0254 in, so the factor from inches to metres is 0.0254.
            Assert.Equal(0.0254, Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT, "m"), 12);
        }

        [Fact]
        public void ParseReadsAnyUnitOfTheKindAndChecksTheRange()
        {
            // One error variable is reused across the parse calls below; each check reads it
            // straight after the call it belongs to.
            var error = ETUnitError.NO_UNIT_ERROR;
            // 20 psf = 20 / 144000 ksi.
            Assert.Equal(20 / 144000.0, Unit.parse(ETUnit.PRESSURE_UNIT, "20 psf", ref error, ETUnitRange.POSITIVE_VALUE), 12);
            Assert.Equal(ETUnitError.NO_UNIT_ERROR, error);
            // 0.9576 kPa / 6894.757 kPa per ksi = 1.3889e-4 ksi, the same 20 psf.
            Assert.Equal(20 / 144000.0, Unit.parse(ETUnit.PRESSURE_UNIT, "0.9576kPa", ref error), 7);
            // 3 mm = 3 / 25.4 in, whatever the style.
            Assert.Equal(3 / 25.4, Unit.parse(ETUnit.LENGTH_SMALL_UNIT, "3 MM", ref error), 12);

            // A negative value under POSITIVE_VALUE returns 0 and sets NOT_POSITIVE_VALUE_ERROR.
            Assert.Equal(0, Unit.parse(ETUnit.PRESSURE_UNIT, "-5 psf", ref error, ETUnitRange.POSITIVE_VALUE));
            Assert.Equal(ETUnitError.NOT_POSITIVE_VALUE_ERROR, error);
            // 1.5 lies outside the specified range of 0 to 1.
            Unit.parse(ETUnit.UNITLESS_UNIT, "1.5", ref error, ETUnitRange.SPECIFIED_RANGE, 0, 1);
            Assert.Equal(ETUnitError.OUT_OF_RANGE_ERROR, error);
            // Furlongs are not a length unit that parse knows.
            Unit.parse(ETUnit.LENGTH_SMALL_UNIT, "12 furlongs", ref error);
            Assert.Equal(ETUnitError.UNKNOWN_UNIT_ERROR, error);
            // Empty text has no number to read.
            Unit.parse(ETUnit.PRESSURE_UNIT, "", ref error, ETUnitRange.POSITIVE_VALUE);
            Assert.Equal(ETUnitError.NOT_A_NUMBER_ERROR, error);
        }
    }
}
