using System;
using System.Collections.Generic;

namespace IXRARIX.FEA
{
    /// <summary>
    /// The built-in performance options: their names and the number of result sections each gives
    /// a member. Accurate always uses the most sections (201). Normal, Fast and Fastest start from
    /// 101, 51 and 21 sections and use fewer as the model grows past 500 members (in proportion to
    /// the square root of the member count), so large models stay quick to analyze. Members
    /// without loads get half as many sections and time steps a quarter; every count is odd (so a
    /// section falls at mid-span) and between 3 and 201.
    /// </summary>
    public static class AnalysisCriteria
    {
        private const int mMinimumSections = 3;
        private const int mMaximumSections = 201;
        private const int mFullCountMembers = 500;

        private static readonly IReadOnlyDictionary<PerformanceOption, string> mNames = new Dictionary<PerformanceOption, string>
        {
            { PerformanceOption.Fastest, "Fastest" },
            { PerformanceOption.Fast, "Fast" },
            { PerformanceOption.Normal, "Normal" },
            { PerformanceOption.Accurate, "Accurate" },
            { PerformanceOption.Custom, "Custom" },
        };

        /// <summary>
        /// The display name of each option the user can choose, in order from fastest to custom.
        /// </summary>
        public static IReadOnlyDictionary<PerformanceOption, string> PerformanceOptionNames => mNames;

        /// <summary>
        /// The number of result sections a built-in option gives a member carrying the given kind
        /// of load, in a model of memberCount members. Custom and Undefined give the counts of
        /// <see cref="AnalysisPerformance.Default"/>.
        /// </summary>
        public static int BuiltInMemberSections(PerformanceOption option, ETMemberType type, int memberCount)
        {
            double sections;
            bool scaleWithSize = true;
            switch (option)
            {
                case PerformanceOption.Fastest:
                    sections = 21;
                    break;
                case PerformanceOption.Fast:
                    sections = 51;
                    break;
                case PerformanceOption.Normal:
                    sections = 101;
                    break;
                case PerformanceOption.Accurate:
                    sections = mMaximumSections;
                    scaleWithSize = false;
                    break;
                default:
                    return DefaultSections(type);
            }

            if (scaleWithSize && memberCount > mFullCountMembers)
                sections *= Math.Sqrt((double)mFullCountMembers / memberCount);

            switch (type)
            {
                case ETMemberType.NOLOAD_MEMBERTYPE:
                    sections *= 0.5;
                    break;
                case ETMemberType.TIMESTEP_MEMBERTYPE:
                    sections *= 0.25;
                    break;
            }

            int count = (int)Math.Round(sections);
            if (count % 2 == 0)
                count++;
            return Math.Max(mMinimumSections, Math.Min(mMaximumSections, count));
        }

        private static int DefaultSections(ETMemberType type)
        {
            var performance = AnalysisPerformance.Default;
            switch (type)
            {
                case ETMemberType.NOLOAD_MEMBERTYPE: return performance.NoLoads;
                case ETMemberType.UNIFORM_MEMBERTYPE: return performance.FullSpanLoads;
                case ETMemberType.PARTIAL_MEMBERTYPE: return performance.PartialSpanLoads;
                case ETMemberType.POINT_MEMBERTYPE: return performance.ConcentratedLoads;
                default: return performance.TimeHistoryAnalysis;
            }
        }
    }
}
