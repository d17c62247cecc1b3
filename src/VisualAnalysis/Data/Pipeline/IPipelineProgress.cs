using IXRARIX.Core.Utility;

namespace IXRARIX.VisualAnalysis.Data.Pipeline
{
    /// <summary>
    /// The progress of a project's background work, as the status bar shows it.
    /// </summary>
    public interface IPipelineProgress : IEventTaskProgress
    {
    }
}
