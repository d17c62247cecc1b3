using System.IO;
using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.Data.Load.ASCE7;
using Xunit;

namespace VisualAnalysis.Tests.Loads
{
    public class SeismicTests
    {
        /// <summary>
        /// Three 12 ft (144 in) stories weighing 100, 100 and 50 kips, R = 8, on the given site.
        /// </summary>
        private static SeismicCriteria Criteria(SiteInfo site, PeriodInfo period, double r = 8)
            => SeismicCriteria.Default.With(site).With(period)
                .With(new SFRSInfo(false, false, r, 5.5, new[] { 3.0, 3.0, 3.0 }, new[] { 1.0, 1.0, 1.0 }))
                .With(new BuildingInfo(3, new[] { 144.0, 144.0, 144.0 }, new[] { 100.0, 100.0, 50.0 }));

        private static PeriodInfo Period(PeriodCalculation mode, double ta, double ct)
            => new PeriodInfo(mode, ta, ct, 0.75, 14400, 1, new[] { 1 }, new[] { 1440.0 }, new[] { 120.0 });

        private static readonly SiteInfo SiteC = new SiteInfo(SiteClass.C, 1.0, 0.4, 8, false);

        [Fact]
        public void EquivalentLateralForceOfAThreeStoryBuilding()
        {
            var calc = SeismicCalculator.Calculate(Criteria(SiteC, Period(PeriodCalculation.Eqn_12_8_7, 1, 0.02)), RiskCategory.II);

            // Site Class C: Fa(Ss = 1.0) = 1.2, Fv(S1 = 0.4) = 1.5; SDS = 2/3 1.2 = 0.8, SD1 = 2/3 0.6 = 0.4: D by both tables.
            Assert.Equal(1.2, calc.SDC.Fa, 6);
            Assert.Equal(1.5, calc.SDC.Fv, 6);
            Assert.Equal(0.8, calc.SDC.SDS, 6);
            Assert.Equal(0.4, calc.SDC.SD1, 6);
            Assert.Equal(SeismicDesignCategory.D, calc.SDC.SDC);
            // hn = 36 ft: Ta = 0.02 36^0.75 = 0.02 x 14.6969 = 0.29394 s.
            Assert.Equal(0.29394, calc.T.Ta, 5);
            // Ie = 1: Cs = 0.8/8 = 0.1; max 0.4/(0.29394 x 8) = 0.17010; min 0.044 x 0.8 = 0.0352.
            Assert.Equal(0.1, calc.Cs.CsCalc.Value, 6);
            Assert.Equal(0.17010, calc.Cs.CsMax.Value, 5);
            Assert.Equal(0.0352, calc.Cs.CsMin.Value, 6);
            Assert.Equal(0.1, calc.Cs.CsDesign, 6);
            // W = 250 kips, V = 25 kips; k = 1: w h = 100 x 1, 100 x 2, 50 x 3 (x 12 ft) -> Cv 2/9, 4/9, 3/9, top first.
            Assert.Equal(25, calc.V.V, 6);
            Assert.Equal(1, calc.Fx.Kexponent, 6);
            Assert.Equal(new[] { 25 / 3.0, 100 / 9.0, 50 / 9.0 }, calc.Fx.Forces.Select(f => f.F), DoubleUtility.EqualityComparer);
            Assert.Equal("Level 3", calc.Fx.GetForcesTable().Rows[0][0]);

            var invalid = SeismicCalculator.Calculate(Criteria(SiteC, Period(PeriodCalculation.Eqn_12_8_7, 1, 0.02), r: 0), RiskCategory.II);
            Assert.True(invalid.HasError);
            Assert.Equal("R must be positive.", invalid.Error);
        }

        [Fact]
        public void ResponseCoefficientLimitsPeriodCapAndReducedSDS()
        {
            // User T = 1.5 s under the cap Cu Ta = 1.4 x 0.1 x 14.6969 = 2.0576 s. Cs max = 0.4/(1.5 x 8) = 0.0333 is
            // below Cs min = 0.0352, which governs: V = 0.0352 x 250 = 8.8. k = 1 + (1.5 - 0.5)/2 = 1.5:
            // w h^1.5 = 100, 100 x 2.8284, 50 x 5.1962 (sum 642.65) -> F = 8.8 x 259.81/642.65 = 3.5576 at the top.
            var calc = SeismicCalculator.Calculate(Criteria(SiteC, Period(PeriodCalculation.User, 1.5, 0.1)), RiskCategory.II);
            Assert.Equal(1.5, calc.Cs.T, 6);
            Assert.Equal(0.0352, calc.Cs.CsDesign, 6);
            Assert.Equal(8.8, calc.V.V, 6);
            Assert.Equal(1.5, calc.Fx.Kexponent, 6);
            Assert.Equal(3.5576, calc.Fx.Forces.First().F, 4);

            // User T = 3 s is capped at 2.0576 s.
            calc = SeismicCalculator.Calculate(Criteria(SiteC, Period(PeriodCalculation.User, 3, 0.1)), RiskCategory.II);
            Assert.Equal(2.05757, calc.Cs.T, 5);

            // Ss = 2 (SDS = 1.6) with 12.8.1.3 asked for: Cs from Ss = 1.5, SDS = 2/3 x 1.2 x 1.5 = 1.2, Cs = 1.2/8 = 0.15.
            calc = SeismicCalculator.Calculate(Criteria(new SiteInfo(SiteClass.C, 2.0, 0.4, 8, true), Period(PeriodCalculation.Eqn_12_8_7, 1, 0.02)), RiskCategory.II);
            Assert.True(calc.Cs.UseReducedSDS);
            Assert.Equal(1.6, calc.SDC.SDS, 6);
            Assert.Equal(0.15, calc.Cs.CsDesign, 6);

            // Site Class A, Ss = 0.5, S1 = 0.2: SDS = 2/3 x 0.8 x 0.5 = 0.267 and SD1 = 0.107 are B, raised to C for Risk IV.
            calc = SeismicCalculator.Calculate(Criteria(new SiteInfo(SiteClass.A, 0.5, 0.2, 8, false), Period(PeriodCalculation.Eqn_12_8_7, 1, 0.02)), RiskCategory.IV);
            Assert.Equal(SeismicDesignCategory.C, calc.SDC.SDC);
            Assert.Equal(1.5, calc.Cs.Ie, 6);
        }

        [Fact]
        public void SpectrumHasThreeBranches()
        {
            // SDS = 1, SD1 = 0.5: T0 = 0.1, Ts = 0.5; 0.4 SDS at T = 0, SDS on the plateau, then SD1/T up to TL = 8.
            new Spectrum(1.0, 0.5, 0.1, 0.5, 8).GetPoints(out var period, out var acceleration);
            Assert.Equal(104, period.Length);
            Assert.Equal(new[] { 0.4, 1.0, 1.0, 1.0 }, acceleration.Take(4));
            // T = 0.5 + 10 x 0.075 = 1.25: 0.5/1.25 = 0.4; T = 8: 0.0625.
            Assert.Equal(0.4, acceleration[13], 9);
            Assert.Equal(8, period.Last(), 9);
            Assert.Equal(0.0625, acceleration.Last(), 9);
        }

        [Fact]
        public void CriteriaWrittenAndReadAreEqualAndBadInputIsReported()
        {
            var criteria = Criteria(new SiteInfo(SiteClass.E, 1.1, 0.3, 6, true),
                new PeriodInfo(PeriodCalculation.Eqn_12_8_9, 0.7, 0.03, 0.8, 20000, 2, new[] { 2, 3 }, new[] { 1000.0, 1500.0 }, new[] { 100.0, 150.0 }))
                .WithType5Irregularity(true).WithSDS(0.9).WithSDC(SeismicDesignCategory.D);
            var stream = new MemoryStream();
            criteria.ToBuilder().Write(new BinaryWriter(stream));
            stream.Position = 0;
            var read = SeismicCriteria.Default.ToBuilder();
            read.Read(new BinaryReader(stream));
            Assert.True(read.ToImmutable() == criteria);
            Assert.False(read.ToImmutable() == criteria.WithSDS(0.8));

            Assert.Null(criteria.IsValid());
            Assert.Equal("SDs must be positive", criteria.WithSDS(0).IsValid());
            Assert.Equal("StoryWeights must be positive.", criteria.With(new BuildingInfo(1, new[] { 120.0 }, new[] { -1.0 })).IsValid());
            Assert.Equal("TL must be positive.", criteria.With(new SiteInfo(SiteClass.D, 1, 0.4, 0, false)).IsValid());
        }
    }
}
