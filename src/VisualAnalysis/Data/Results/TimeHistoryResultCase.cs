using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The results of a time history case at one time step, named "case @ t=time".
    /// </summary>
    public class TimeHistoryResultCase : ResultCase
    {
        public TimeHistoryResultCase(IResultParent parent, double time)
            : base(parent, parent?.Name + " @ t=" + time.ToString("G6"), ResultCaseType.TimeStep)
        {
            Time = time;
        }

        /// <summary>The time of the step.</summary>
        public double Time { get; }
    }
}
