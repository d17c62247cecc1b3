using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Data.Pipeline
{
    /// <summary>
    /// Background work run as three pipelines: analysis (mesh, loads, solve), design and the
    /// result checker. Each has a level (stages done; a fraction means the next stage is running),
    /// a progress and a status text.
    /// </summary>
    public interface ITriplePipelineProgress : IPipelineProgress
    {
        double AnalysisLevel { get; }
        double DesignLevel { get; }
        double CheckerLevel { get; }

        IEventTaskProgress AnalysisProgress { get; }
        IEventTaskProgress DesignProgress { get; }
        IEventTaskProgress CheckerProgress { get; }

        string AnalysisStatus { get; }
        string DesignStatus { get; }
        string CheckerStatus { get; }
    }
}
