using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// One row of the member results table: a member's results in a result case at one location
    /// along it (the table lists a number of equally spaced locations, its
    /// <see cref="IXRARIX.Data.Report.ReportTable.MemberResultLocations"/>).
    /// </summary>
    public class MemberResults
    {
        public MemberResults(MemberResult result, double offset)
        {
            Result = result;
            Offset = offset;
        }

        public MemberResult Result { get; }

        public Member Member => Result.ModelObject;

        public ResultCase Case => Result.Case;

        /// <summary>The distance from the member's first node.</summary>
        public double Offset { get; }
    }
}
