using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// One row of the cable results table: a cable's results in a result case at one location
    /// along it, given as the fraction of its length from the first node.
    /// </summary>
    public class CablePartResults
    {
        public CablePartResults(CableResult result, double ratio)
        {
            Result = result;
            Ratio = ratio;
        }

        public CableResult Result { get; }

        public Cable Cable => Result.ModelObject;

        public ResultCase Case => Result.Case;

        /// <summary>The location as a fraction (0 to 1) of the cable's length.</summary>
        public double Ratio { get; }
    }
}
