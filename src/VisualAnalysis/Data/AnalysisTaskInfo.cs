using IXRARIX.Core.Pipeline;

using IXRARIX.FEA.Results.Engine;

using System.Collections.Generic;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// Task info that carries the analysis statistics through the task pipeline.
    /// </summary>
    /// <remarks>
    /// This allows us to pass back FEAStats onto AnalysisTask, where we can display the data for this analysis.  
    /// </remarks>
    public class AnalysisTaskInfo : TaskInfo
    {
        //  the statistics the task holds onto
        private readonly AnalysisInformation mStats;

        /// <summary>
        /// Frozen by the public constructors, so consumers see the statistics as they were when the
        /// info was created.
        /// </summary>
        public AnalysisInformation FEAStats { get => mStats; }

        public AnalysisTaskInfo(PipelineError error, AnalysisInformation stats) : base(error)
        {
            mStats = stats;

            // The stats may be null, and freezing is skipped in that case.
            FEAStats?.Freeze();
        }

        public AnalysisTaskInfo(IEnumerable<string> warnings, AnalysisInformation stats) : base(warnings)
        {
            mStats = stats;

            FEAStats?.Freeze();
        }

        /// <summary>
        /// Returns a task info with the given log, keeping the stats.
        /// </summary>
        public override TaskInfo WithLog(PipelineLog log)
        {
            // An unchanged log returns this same instance, so no copy is made.
            if (log != Log)
            {
                // The stats carry over, so the statistics survive a log change.
                return new AnalysisTaskInfo(Error, Warnings, log, FEAStats);
            }

            return this;
        }

        /// <summary>
        /// Keeps the stats through the pipeline for 'WithLog'.
        /// </summary>
        private AnalysisTaskInfo(PipelineError error, IEnumerable<string> warnings, PipelineLog log, AnalysisInformation stats) : base(error, warnings, log)
        {
            // No Freeze here: the stats come from an instance whose public constructor already
            // froze them.
            mStats = stats;
        }
    }
}
