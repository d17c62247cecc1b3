using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.VisualAnalysis.Data.Design.Connections
{
    /// <summary>
    /// The outcome of a connection's design: the unity of each limit state checked, by name. A
    /// connection design makes it; a connection has none until then.
    /// </summary>
    public class ConnectionCheck
    {
        private readonly ImmutableDictionary<string, double> mUnities;

        /// <param name="reportFile">The design report the connection design wrote, or null.</param>
        public ConnectionCheck(IEnumerable<KeyValuePair<string, double>> unities, string reportFile)
        {
            mUnities = unities.ToImmutableDictionary();
            ReportFile = reportFile;
        }

        /// <summary>
        /// The path of the design report the connection design wrote, or null.
        /// </summary>
        public string ReportFile { get; }

        public IReadOnlyDictionary<string, double> Unities => mUnities;

        /// <summary>
        /// The highest unity; zero when nothing was checked.
        /// </summary>
        public double Unity => mUnities.Count == 0 ? 0 : mUnities.Values.Max();
    }
}
