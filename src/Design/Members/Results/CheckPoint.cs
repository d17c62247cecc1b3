namespace IXRARIX.Design.Members.Results
{
    /// <summary>
    /// Where along a member a check is made: the offset from the member's start.
    /// </summary>
    public sealed class CheckPoint
    {
        private readonly double mOffset;
        private readonly CheckLocation mLocation;

        public CheckPoint(double offset)
        {
            mOffset = offset;
            mLocation = new CheckLocation(offset);
        }

        public double Offset => mOffset;

        /// <summary>
        /// Where along the member the check is made.
        /// </summary>
        public CheckLocation Location => mLocation;
    }
}
