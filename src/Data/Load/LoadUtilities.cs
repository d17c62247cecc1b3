using System;
using System.Collections.Generic;
using IXRARIX.Core.Properties;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load
{
    /// <summary>
    /// Names and lists of the load enumerations.
    /// </summary>
    public static class LoadUtilities
    {
        private static readonly Lazy<IReadOnlyList<PeriodCalculation>> mPeriodCalculations = EnumHelpers.BuildLazyCollection<PeriodCalculation>();

        /// <summary>
        /// Every way of finding the period, in order.
        /// </summary>
        public static IReadOnlyList<PeriodCalculation> PeriodCalculationsTypes => mPeriodCalculations.Value;

        private static readonly Lazy<IReadOnlyList<SiteClass>> mSiteClasses = EnumHelpers.BuildLazyCollection<SiteClass>();

        /// <summary>
        /// The site classes, A to F in order.
        /// </summary>
        public static IReadOnlyList<SiteClass> SiteClasses => mSiteClasses.Value;

        /// <summary>
        /// The name a site-class list shows: the class and its soil profile (ASCE 7 Table 20.3-1),
        /// e.g. "D - Stiff Soil".
        /// </summary>
        public static string LongName(SiteClass siteClass)
        {
            switch (siteClass)
            {
                case SiteClass.A:
                    return "A - Hard Rock";
                case SiteClass.B:
                    return "B - Rock";
                case SiteClass.C:
                    return "C - Very Dense Soil and Soft Rock";
                case SiteClass.D:
                    return "D - Stiff Soil";
                case SiteClass.E:
                    return "E - Soft Clay Soil";
                default:
                    return "F - Soils Requiring Site Response Analysis";
            }
        }

        /// <summary>
        /// The name a load source has in the load helper and in the user-load file, e.g. "Dead Loads".
        /// </summary>
        public static string LoadHelperSourceName(LoadSource source) => source.GetNiceName();

        /// <summary>
        /// The name of a way of finding the period.
        /// </summary>
        public static string Name(PeriodCalculation mode)
        {
            switch (mode)
            {
                case PeriodCalculation.Eqn_12_8_7:
                    return "Approximate, Eq. 12.8-7";
                case PeriodCalculation.Eqn_12_8_8:
                    return "Moment Frame, Eq. 12.8-8";
                case PeriodCalculation.Eqn_12_8_9:
                    return "Shear Wall, Eq. 12.8-9";
                case PeriodCalculation.User:
                    return "User Defined";
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, Resources.AddedANewEnumValue);
            }
        }
    }
}
