namespace IXRARIX.Design.Members.Results
{
    /// <summary>
    /// The place along a member where a check is made, given by its offset from the member's start.
    /// </summary>
    public sealed class CheckLocation
    {
        private readonly double mOffset;

        public CheckLocation(double offset)
        {
            mOffset = offset;
        }

        /// <summary>
        /// The distance from the member's start (internal length units).
        /// </summary>
        public double Offset => mOffset;
    }
}
