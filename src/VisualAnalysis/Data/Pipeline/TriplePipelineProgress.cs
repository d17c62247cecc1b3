using System;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Data.Pipeline
{
    /// <summary>
    /// The progress of a project's background work in its three pipelines (analysis, design,
    /// checker). The pipelines set the levels and statuses as they run; the project as a whole
    /// counts as running while any of the three is open.
    /// </summary>
    public class TriplePipelineProgress : ITriplePipelineProgress
    {
        private readonly EventTaskProgress mAnalysis = new EventTaskProgress();
        private readonly EventTaskProgress mDesign = new EventTaskProgress();
        private readonly EventTaskProgress mChecker = new EventTaskProgress();

        public TriplePipelineProgress()
        {
            mAnalysis.ProgressEvent += OnStageProgress;
            mDesign.ProgressEvent += OnStageProgress;
            mChecker.ProgressEvent += OnStageProgress;
            AnalysisStatus = "Idle";
            DesignStatus = "Idle";
            CheckerStatus = "Idle";
        }

        public event EventHandler ProgressEvent;

        public IEventTaskProgress AnalysisProgress => mAnalysis;
        public IEventTaskProgress DesignProgress => mDesign;
        public IEventTaskProgress CheckerProgress => mChecker;

        /// <summary>
        /// The stages' progress objects, for the pipelines that run them.
        /// </summary>
        public EventTaskProgress AnalysisTask => mAnalysis;
        public EventTaskProgress DesignTask => mDesign;
        public EventTaskProgress CheckerTask => mChecker;

        public double AnalysisLevel { get; set; }
        public double DesignLevel { get; set; }
        public double CheckerLevel { get; set; }

        public string AnalysisStatus { get; set; }
        public string DesignStatus { get; set; }
        public string CheckerStatus { get; set; }

        /// <summary>
        /// True while any pipeline runs.
        /// </summary>
        public bool IsOpen => mAnalysis.IsOpen || mDesign.IsOpen || mChecker.IsOpen;

        /// <summary>
        /// The message of the first running pipeline (analysis, then design, then checker).
        /// </summary>
        public string ProgressMessage => Current?.ProgressMessage ?? string.Empty;

        public int ProgressPercent => Current?.ProgressPercent ?? 0;

        private EventTaskProgress Current =>
            mAnalysis.IsOpen ? mAnalysis : mDesign.IsOpen ? mDesign : mChecker.IsOpen ? mChecker : null;

        private void OnStageProgress(object sender, EventArgs e)
        {
            ProgressEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
