/*
 * Describes bars set around a circle by their total count and whether the confinement is a spiral.
 * The base pattern holds the bar sizes, strengths and spacing. Variants are made through the
 * base's With copies. Writing appends the two fields after the base's, and the stream constructor
 * reads them back in the same order. Validation rejects fewer than six bars before the base's own
 * checks run.
 */
using IXRARIX.Core.Units;
using System.IO;

namespace IXRARIX.Design.Members.Concrete.Column
{
    /// <summary>
    /// Bars spaced evenly around a circle, confined by circular ties or a spiral.
    /// </summary>
    public class RoundPattern : ColumnBarPattern
    {
        private int mTotalBarCount;
        private bool mIsConfinementSpiral;

        public RoundPattern(RebarSize barSize, int totalBarCount, double mainFy, RebarSize confinementSize, double confinementFy,
                            double confinementSpacing, bool isConfinementSpiral)
            : base(barSize, mainFy, confinementSize, confinementFy, confinementSpacing)
        {
            mTotalBarCount = totalBarCount;
            mIsConfinementSpiral = isConfinementSpiral;
        }

        /// <summary>
        /// The base reads its fields first, then the count and the spiral flag follow, mirroring
        /// Write.
        /// </summary>
        public RoundPattern(BinaryReader stream)
            : base(stream)
        {
            mTotalBarCount = stream.ReadInt32();
            mIsConfinementSpiral = stream.ReadBoolean();
        }

        /// <summary>
        /// Six #4 bars of Fy = 60 ksi in #3 ties at 12 in.
        /// </summary>
        public static RoundPattern SixNumberFours { get; } = new RoundPattern(RebarSize.Number4, 6, 60, RebarSize.Number3, 60, 12, false);

        public override int TotalBarCount => mTotalBarCount;

        public bool IsConfinementSpiral => mIsConfinementSpiral;

        /// <summary>
        /// The lambda sets the private field on the RoundPattern that With hands it, because
        /// neither field has a setter.
        /// </summary>
        public RoundPattern WithCount(int count) => With<RoundPattern>(p => p.mTotalBarCount = count);

        public RoundPattern WithSpiralConfinement(bool isSpiral) => With<RoundPattern>(p => p.mIsConfinementSpiral = isSpiral);

        /// <summary>
        /// ConcreteParametersBuilder writes this result ahead of the pattern, so that Read knows
        /// which pattern constructor to call.
        /// </summary>
        public override bool IsRectanglePattern() => false;

        /// <summary>
        /// "#3 spiral, pitch 2 in", or the ties as for any pattern.
        /// </summary>
        public override string ConfinementBarDetails()
            => mIsConfinementSpiral
                ? Rebar.Name(ConfinementSize) + " spiral, pitch " + Unit.show(ETUnit.LENGTH_SMALL_UNIT, ConfinementSpacing)
                : base.ConfinementBarDetails();

        /// <summary>
        /// For example, 4 bars return this message, while 6 or more pass on to the base's checks.
        /// </summary>
        public override string Error() => mTotalBarCount < 6 ? "A round pattern needs at least 6 bars." : base.Error();

        public override void Write(BinaryWriter stream)
        {
            base.Write(stream);
            stream.Write(mTotalBarCount);
            // The two fields follow the base's fields, matching the stream constructor.
            stream.Write(mIsConfinementSpiral);
        }
    }
}
