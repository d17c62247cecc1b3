/*
 * Progress view model whose title names the first open stage of a triple pipeline, checked in the
 * order analysis, design, validation.
 */
using Ab3d.Utilities;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data.Pipeline;
using IXRARIX.UI.Utilities;

namespace IXRARIX.VisualAnalysis
{
    public class VAProgressVM : LightProgressVM
    {
        public VAProgressVM() : base(GetTitle) { }

        /// <summary>
        /// If both design and checker are open, the result is "Designing"; any other kind of
        /// progress gives "Working".
        /// </summary>
        private static string GetTitle(IEventTaskProgress progress)
        {
            if (progress is ITriplePipelineProgress triple)
            {
                if (triple.AnalysisProgress.IsOpen)
                    return "Analyzing";
                if (triple.DesignProgress.IsOpen)
                    return "Designing";
                if (triple.CheckerProgress.IsOpen)
                    return "Validating";
            }
            return "Working";
        }
    }
}
