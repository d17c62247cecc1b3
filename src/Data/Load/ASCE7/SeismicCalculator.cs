using System;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Load.ASCE7
{
    /// <summary>
    /// The seismic calculator: the ASCE 7-16 equivalent lateral force procedure (Sections 11.4, 11.6
    /// and 12.8), worked out from the user's <see cref="SeismicCriteria"/> and the structure's risk
    /// category. The design accelerations come from the site (site class, Ss and S1); the SDS and
    /// category the criteria keep for the project's load combinations are not used here. Lengths
    /// and weights are in internal units (inches, kips); the period equations take feet.
    /// </summary>
    public static class SeismicCalculator
    {
        /// <summary>Table 11.4-1: Fa at Ss = 0.25, 0.5, 0.75, 1.0, 1.25 and 1.5, for Site Classes A to E.
        /// Site Class E at Ss of 1.0 or more takes Site Class C's Fa (Section 11.4.8, exception 1).</summary>
        private static readonly double[] mSsPoints = { 0.25, 0.5, 0.75, 1.0, 1.25, 1.5 };
        private static readonly double[][] mFa =
        {
            new[] { 0.8, 0.8, 0.8, 0.8, 0.8, 0.8 },
            new[] { 0.9, 0.9, 0.9, 0.9, 0.9, 0.9 },
            new[] { 1.3, 1.3, 1.2, 1.2, 1.2, 1.2 },
            new[] { 1.6, 1.4, 1.2, 1.1, 1.0, 1.0 },
            new[] { 2.4, 1.7, 1.3, 1.2, 1.2, 1.2 },
        };

        /// <summary>Table 11.4-2: Fv at S1 = 0.1 to 0.6, for Site Classes A to E. The values of Site
        /// Classes D and E at S1 of 0.2 or more carry footnote a (Section 11.4.8).</summary>
        private static readonly double[] mS1Points = { 0.1, 0.2, 0.3, 0.4, 0.5, 0.6 };
        private static readonly double[][] mFv =
        {
            new[] { 0.8, 0.8, 0.8, 0.8, 0.8, 0.8 },
            new[] { 0.8, 0.8, 0.8, 0.8, 0.8, 0.8 },
            new[] { 1.5, 1.5, 1.5, 1.5, 1.5, 1.4 },
            new[] { 2.4, 2.2, 2.0, 1.9, 1.8, 1.7 },
            new[] { 4.2, 3.3, 2.8, 2.4, 2.2, 2.0 },
        };

        /// <summary>Table 12.8-1: Cu against SD1.</summary>
        private static readonly double[] mSD1Points = { 0.1, 0.15, 0.2, 0.3, 0.4 };
        private static readonly double[] mCu = { 1.7, 1.6, 1.5, 1.4, 1.4 };

        /// <summary>Tables 11.6-1 and 11.6-2: the least SDS and SD1 of Categories B, C and D.</summary>
        private static readonly double[] mShortLimits = { 0.167, 0.33, 0.50 };
        private static readonly double[] mLongLimits = { 0.067, 0.133, 0.20 };

        /// <summary>
        /// Works out the seismic calculation, or a calculation holding only the error when the
        /// criteria are not valid or the site needs a site-specific analysis.
        /// </summary>
        public static SeismicCalculation Calculate(SeismicCriteria criteria, RiskCategory risk)
        {
            var site = criteria.Site;
            string error = criteria.IsValid()
                ?? (site.SiteClass == SiteClass.F ? "Site Class F requires a site response analysis (Section 11.4.8)." : null);
            if (error != null)
                return new SeismicCalculation(error);

            // Site coefficients and design accelerations, Eqs. 11.4-1 to 11.4-4.
            double fa = Fa(site.SiteClass, site.Ss);
            double fv = Interpolate(mS1Points, mFv[(int)site.SiteClass], site.S1);
            string fvFootnote = site.SiteClass >= SiteClass.D && site.S1 >= 0.2 ? "See Section 11.4.8" : null;
            double sms = fa * site.Ss;
            double sm1 = fv * site.S1;
            double sds = 2.0 / 3.0 * sms;
            double sd1 = 2.0 / 3.0 * sm1;

            // Seismic design category, Section 11.6.
            var sdcShort = Category(sds, mShortLimits, risk);
            var sdcLong = Category(sd1, mLongLimits, risk);
            var sdc = site.S1 >= 0.75 ? (risk == RiskCategory.IV ? SeismicDesignCategory.F : SeismicDesignCategory.E)
                : (SeismicDesignCategory)Math.Max((int)sdcShort, (int)sdcLong);
            var designCategory = new DesignCategory(fa, fv, fvFootnote, sms, sm1, sds, sd1, risk.ToString(), sdc, sdcShort, sdcLong);

            // Period, Section 12.8.2: a user's period is capped at Cu Ta, with Ta by Eq. 12.8-7.
            var building = criteria.BuildingInfo;
            var periodInfo = criteria.Period;
            double hn = building.BuildingHeight;
            double taApproximate = periodInfo.CT * Math.Pow(hn / 12, periodInfo.CTExponent);
            Period period = FindPeriod(periodInfo, building, taApproximate);
            double t = periodInfo.Mode == PeriodCalculation.User
                ? Math.Min(periodInfo.Ta, Interpolate(mSD1Points, mCu, sd1) * taApproximate)
                : period.Ta;

            // Seismic response coefficient, Section 12.8.1.1, with SDS from Ss no greater than 1.5
            // where Section 12.8.1.3 allows it and the criteria ask for it.
            var sfrs = criteria.SeismicForceSystem;
            double ie = risk == RiskCategory.IV ? 1.5 : risk == RiskCategory.III ? 1.25 : 1.0;
            bool useReducedSDS = site.UseMaximumSs && site.Ss > 1.5 && !sfrs.HasStructuralIrregularity && building.N <= 5
                && t <= 0.5 && risk <= RiskCategory.II && sfrs.RhoEquals1 && site.SiteClass < SiteClass.E;
            double sdsCs = useReducedSDS ? 2.0 / 3.0 * Fa(site.SiteClass, 1.5) * 1.5 : sds;
            double rIe = sfrs.R / ie;
            var csCalc = new CodeValue(sdsCs / rIe, ETUnit.UNITLESS_UNIT, "Eq. 12.8-2");
            var csMax = t <= site.TL
                ? new CodeValue(sd1 / (t * rIe), ETUnit.UNITLESS_UNIT, "Eq. 12.8-3")
                : new CodeValue(sd1 * site.TL / (t * t * rIe), ETUnit.UNITLESS_UNIT, "Eq. 12.8-4");
            var csMin = new CodeValue(Math.Max(0.044 * sdsCs * ie, 0.01), ETUnit.UNITLESS_UNIT, "Eq. 12.8-5");
            if (site.S1 >= 0.6 && 0.5 * site.S1 / rIe > csMin)
                csMin = new CodeValue(0.5 * site.S1 / rIe, ETUnit.UNITLESS_UNIT, "Eq. 12.8-6");
            double cs = Math.Max(Math.Min(csCalc, csMax), csMin);
            var responseCoefficient = new ResponseCoefficient(sdsCs, sd1, useReducedSDS, t, site.TL, ie, sfrs.R, csCalc, csMax, csMin, cs);

            // Base shear, Eq. 12.8-1, and its vertical distribution, Eqs. 12.8-11 and 12.8-12.
            double w = building.BuildingWeight;
            double v = cs * w;
            double k = t <= 0.5 ? 1.0 : t >= 2.5 ? 2.0 : 1.0 + (t - 0.5) / 2.0;
            var whk = building.StoryWeights.Zip(building.LevelHeights, (wx, hx) => wx * Math.Pow(hx, k)).ToList();
            double sumWhk = whk.Sum();
            var forces = whk.Select((x, i) => new DistributionOfForces.ForceAtLevel(i, building.StoryWeights[i],
                building.LevelHeights[i], x, x / sumWhk, x / sumWhk * v)).ToList();

            // The design response spectrum, Section 11.4.6.
            var spectrum = new Spectrum(sds, sd1, 0.2 * sd1 / sds, sd1 / sds, site.TL);

            return new SeismicCalculation(designCategory, responseCoefficient, new BaseShear(cs, w, v),
                new DistributionOfForces(t, k, v, sumWhk, forces), period, spectrum);
        }

        /// <summary>
        /// The approximate period by the criteria's method (Eqs. 12.8-7 to 12.8-9) or the user's
        /// period. Cw (Eq. 12.8-10) takes each wall as running the full height of the building.
        /// </summary>
        private static Period FindPeriod(PeriodInfo p, BuildingInfo building, double taApproximate)
        {
            double hn = building.BuildingHeight;
            switch (p.Mode)
            {
                case PeriodCalculation.Eqn_12_8_7:
                    return new ApproximatePeriodMethod(taApproximate, p.CT, hn, p.CTExponent);
                case PeriodCalculation.Eqn_12_8_8:
                    return new MomentFramePeriodMethod(0.1 * building.N, building.N);
                case PeriodCalculation.Eqn_12_8_9:
                    double cw = 100.0 / p.BaseArea * Enumerable.Range(0, p.WallSets)
                        .Sum(i => p.WallsPerSet[i] * p.WebAreas[i] / (1 + 0.83 * Math.Pow(hn / p.WallLengths[i], 2)));
                    return new ShearWallPeriodMethod(0.0019 / Math.Sqrt(cw) * hn / 12, cw, hn);
                default:
                    return new Period(PeriodCalculation.User, p.Ta);
            }
        }

        /// <summary>
        /// The category from one design acceleration (Table 11.6-1 or 11.6-2); Risk Category IV
        /// raises B and C by one.
        /// </summary>
        private static SeismicDesignCategory Category(double sd, double[] limits, RiskCategory risk)
        {
            int row = limits.Count(limit => sd >= limit);
            return (SeismicDesignCategory)(risk == RiskCategory.IV && (row == 1 || row == 2) ? row + 1 : row);
        }

        private static double Fa(SiteClass siteClass, double ss) => Interpolate(mSsPoints, mFa[(int)siteClass], ss);

        /// <summary>
        /// Straight-line interpolation in a table, holding the end values beyond its ends.
        /// </summary>
        private static double Interpolate(double[] xs, double[] ys, double x)
        {
            if (x <= xs[0])
                return ys[0];
            for (int i = 1; i < xs.Length; i++)
            {
                if (x <= xs[i])
                    return ys[i - 1] + (ys[i] - ys[i - 1]) * (x - xs[i - 1]) / (xs[i] - xs[i - 1]);
            }
            return ys[ys.Length - 1];
        }
    }
}
