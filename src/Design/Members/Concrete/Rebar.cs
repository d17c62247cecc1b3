using IXRARIX.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// Names, nominal diameters and areas of the bar sizes, in inches and square inches.
    /// </summary>
    public static class Rebar
    {
        private const double MM = 1 / 25.4;

        private static readonly Dictionary<RebarSize, (string name, double diameter, double area)> mBars =
            new Dictionary<RebarSize, (string name, double diameter, double area)>
            {
                { RebarSize.Number3, ("#3", 0.375, 0.11) },
                { RebarSize.Number4, ("#4", 0.5, 0.2) },
                { RebarSize.Number5, ("#5", 0.625, 0.31) },
                { RebarSize.Number6, ("#6", 0.75, 0.44) },
                { RebarSize.Number7, ("#7", 0.875, 0.6) },
                { RebarSize.Number8, ("#8", 1.0, 0.79) },
                { RebarSize.Number9, ("#9", 1.128, 1.0) },
                { RebarSize.Number10, ("#10", 1.27, 1.27) },
                { RebarSize.Number11, ("#11", 1.41, 1.56) },
                { RebarSize.Number14, ("#14", 1.693, 2.25) },
                { RebarSize.Number18, ("#18", 2.257, 4.0) },
                { RebarSize.Metric10, ("10M", 11.3 * MM, 100 * MM * MM) },
                { RebarSize.Metric15, ("15M", 16.0 * MM, 200 * MM * MM) },
                { RebarSize.Metric20, ("20M", 19.5 * MM, 300 * MM * MM) },
                { RebarSize.Metric25, ("25M", 25.2 * MM, 500 * MM * MM) },
                { RebarSize.Metric30, ("30M", 29.9 * MM, 700 * MM * MM) },
                { RebarSize.Metric35, ("35M", 35.7 * MM, 1000 * MM * MM) },
                { RebarSize.Metric45, ("45M", 43.7 * MM, 1500 * MM * MM) },
                { RebarSize.Metric55, ("55M", 56.4 * MM, 2500 * MM * MM) }
            };

        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mImperialSizeMap = UIObject.MakeLazyMap(Sizes(false), Name);
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mMetricSizeMap = UIObject.MakeLazyMap(Sizes(true), Name);

        /// <summary>
        /// The US customary sizes by name ("#4"), for the drop-downs of bar size rows.
        /// </summary>
        public static IReadOnlyDictionary<string, Enum> ImperialSizeMap => mImperialSizeMap.Value;

        /// <summary>
        /// The metric sizes by name ("10M"), for the drop-downs of bar size rows.
        /// </summary>
        public static IReadOnlyDictionary<string, Enum> MetricSizeMap => mMetricSizeMap.Value;

        public static string Name(RebarSize size) => mBars[size].name;

        public static double RebarDiameter(RebarSize size) => mBars[size].diameter;

        public static double RebarArea(RebarSize size) => mBars[size].area;

        public static bool IsMetric(RebarSize size) => size >= RebarSize.Metric10;

        /// <summary>
        /// The sizes of one system, smallest first.
        /// </summary>
        public static IEnumerable<RebarSize> Sizes(bool metric) => mBars.Keys.Where(s => IsMetric(s) == metric);

        /// <summary>
        /// The size of the asked system with the nearest diameter (#4 becomes 10M, 10M becomes
        /// #4); a size already of that system is returned as it is.
        /// </summary>
        public static RebarSize ToSystem(RebarSize size, bool metric)
            => IsMetric(size) == metric ? size : Sizes(metric).OrderBy(s => Math.Abs(RebarDiameter(s) - RebarDiameter(size))).First();
    }
}
