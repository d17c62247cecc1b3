using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Results
{
    /// <summary>
    /// Where along a member a check is made: the offset from the member's start, and the result
    /// case whose forces were checked there.
    /// </summary>
    public sealed class CheckPoint
    {
        private readonly double mOffset;
        private readonly CheckLocation mLocation;
        private readonly ICheckCase mResult;

        public CheckPoint(double offset, ICheckCase result)
        {
            mOffset = offset;
            mLocation = new CheckLocation(offset);
            mResult = result;
        }

        public double Offset => mOffset;

        /// <summary>
        /// Where along the member the check is made.
        /// </summary>
        public CheckLocation Location => mLocation;

        /// <summary>
        /// The result case the check was made with.
        /// </summary>
        public ICheckCase Result => mResult;
    }
}
