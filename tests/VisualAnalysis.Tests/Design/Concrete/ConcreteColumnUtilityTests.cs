using IXRARIX.Core.ShapeCalculator;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Concrete.Column;
using Xunit;

namespace VisualAnalysis.Tests.Design.Concrete
{
    public class ConcreteColumnUtilityTests
    {
        private static ConcreteColumnShape Shape(bool isRectangle, IColumnReinforcement reinforcement)
            => new ConcreteColumnShape(20, 20, isRectangle, 1.5, reinforcement, new SimpleProperties.Builder().ToImmutable());

        [Fact]
        public void ColumnRulesCheckSpacingSpiralAndBiaxialBending()
        {
            // 20 x 20, cover 1.5, #3 ties, 8-#8 (one intermediate bar per face): bar centers 1.5 + 0.375 + 0.5 = 2.375
            // from the faces, so (20 - 4.75) / 2 = 7.625 apart; with no y-face bar 15.25 apart.
            var eight = Shape(true, RectangularPattern.FourNumberSixes.WithZCount(1).WithYCount(1).WithBarSize(RebarSize.Number8));
            var six = Shape(true, RectangularPattern.FourNumberSixes.WithZCount(1).WithBarSize(RebarSize.Number8));

            // Clear 7.625 - 1 = 6.625 radial, 7.625 - 2 = 5.625 tangential, against a 6 minimum.
            Assert.Equal(0, ConcreteColumnUtility.MinLongitudinalBarsSpacing(eight, SpliceType.Radial, 6).Ratio);
            var tangential = ConcreteColumnUtility.MinLongitudinalBarsSpacing(eight, SpliceType.Tangential, 6);
            Assert.Equal(10, tangential.Ratio);
            Assert.NotNull(tangential.Warning);
            // Largest clear gap 6.625, then 15.25 - 1 = 14.25, against a 10 maximum.
            Assert.Equal(0, ConcreteColumnUtility.MaxLongitudinalBarsSpacing(eight, 10).Ratio);
            Assert.Equal(10, ConcreteColumnUtility.MaxLongitudinalBarsSpacing(six, 10).Ratio);

            // Bars with Z < (0.5 - 0.2) x 20 = 6: the three at Z = -7.625 and the two at Z = 0, 5 x 0.79 = 3.95.
            Assert.Equal(3.95, ConcreteColumnUtility.LongitudinalBarArea(eight, 0.2, true), 6);

            // #3 spiral in a 20 diameter column, cover 1.5: Dc = 17, 0.11 x pi x (17 - 0.375) = 5.745.
            var round = Shape(false, RoundPattern.SixNumberFours.WithSpiralConfinement(true));
            Assert.Equal(5.745, ConcreteColumnUtility.VolumeOfSpiralPerLoop(round), 3);
            Assert.Equal(226.98, ConcreteColumnUtility.AchSpiral(20, 1.5), 2);
            // Round 6-#4: each of the five bars with Z < 6 has its own area, 5 x 0.20 = 1.00.
            Assert.Equal(1.0, ConcreteColumnUtility.LongitudinalBarArea(round, 0.2, true), 6);

            // Parme, beta 0.65: both ratios 0.65 give 0.5 + 0.5 = 1; round: sqrt(30^2 + 40^2) / 100 = 0.5.
            var (unity, group) = ConcreteColumnUtility.ParmeContourUnity(eight, 65, 32.5, 100, 50, 0.65);
            Assert.Equal(1, unity, 6);
            Assert.Equal("Biaxial (Parme)", group);
            Assert.Equal(0.5, ConcreteColumnUtility.ParmeContourUnity(round, 30, 40, 100, 100, 0.65).unity, 6);
            Assert.Equal(10, ConcreteColumnUtility.ParmeContourUnity(eight, 65, 32.5, 0, 50, 0.65).unity);
        }
    }
}
