namespace IXRARIX.Design.Members.Aluminum
{
    /// <summary>
    /// Where along a member its material is heat-affected (welded), so that the welded strengths
    /// apply: nowhere, the full length, or the given fractions of the length from each end. The
    /// fractions are kept whatever the type, for when the type is set back. Immutable; the With...
    /// methods return copies.
    /// </summary>
    public sealed class HeatAffectedZone
    {
        public enum ZoneType
        {
            None,
            FullLength,
            Fractions
        }

        public static readonly HeatAffectedZone None = new HeatAffectedZone(ZoneType.None, 0, 0);

        private readonly ZoneType mType;
        private readonly double mStartFraction;
        private readonly double mEndFraction;

        private HeatAffectedZone(ZoneType type, double startFraction, double endFraction)
        {
            mType = type;
            mStartFraction = startFraction;
            mEndFraction = endFraction;
        }

        public ZoneType Type => mType;

        public double StartFraction => mStartFraction;

        public double EndFraction => mEndFraction;

        public HeatAffectedZone WithRegion(ZoneType type) => new HeatAffectedZone(type, mStartFraction, mEndFraction);

        /// <summary>
        /// Sets the fraction from the member's start (isStart) or from its end.
        /// </summary>
        public HeatAffectedZone WithFraction(double fraction, bool isStart)
            => isStart ? new HeatAffectedZone(mType, fraction, mEndFraction) : new HeatAffectedZone(mType, mStartFraction, fraction);
    }
}
