using System.Linq;
using IXRARIX.Core.Engineering.Results;

namespace IXRARIX.VisualAnalysis.Data.Results
{
    /// <summary>
    /// The extremes of every kind of result of one result case, computed once from its results.
    /// </summary>
    public class ResultCaseExtremes
    {
        public ResultCaseExtremes(ResultCase resultCase)
        {
            NodeExtremes = new NodeExtremes(resultCase.NodeResults);
            MemberExtremes = new MemberExtremes(resultCase.MemberResults);
            PlateExtremes = new PlateExtremes(resultCase.PlateResults);
            var cables = resultCase.CableResults.ToList();
            CableExtremes = cables.Count > 0 ? new CableExtremes(cables) : null;
            AreaSideExtremes = new AreaSideResultSummary(resultCase.AreaSideResults);
        }

        public NodeExtremes NodeExtremes { get; }

        public MemberExtremes MemberExtremes { get; }

        public PlateExtremes PlateExtremes { get; }

        /// <summary>Null when the case has no cable results.</summary>
        public CableExtremes CableExtremes { get; }

        public AreaSideResultSummary AreaSideExtremes { get; }
    }
}
