namespace IXRARIX.Design.Members.Results
{
    /// <summary>
    /// Where along a member a check is made: the offset from the member's start.
    /// </summary>
    public sealed class CheckPoint
    {
        private readonly double mOffset;

        public CheckPoint(double offset)
        {
            mOffset = offset;
        }

        public double Offset => mOffset;
    }
}
