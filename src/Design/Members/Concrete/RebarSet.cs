using IXRARIX.Core.Units;

namespace IXRARIX.Design.Members.Concrete
{
    /// <summary>
    /// A number of bars of one size and yield stress.
    /// </summary>
    public class RebarSet
    {
        private readonly int mCount;
        private readonly RebarSize mSize;
        private readonly double mFy;

        public RebarSet(int count, RebarSize size, double fy)
        {
            mCount = count;
            mSize = size;
            mFy = fy;
        }

        public int Count => mCount;

        public RebarSize Size => mSize;

        public double Fy => mFy;

        /// <summary>
        /// "2-#5", followed by the yield stress when asked: "2-#5 (Fy = 60 ksi)".
        /// </summary>
        public string Text(bool showFy)
            => mCount + "-" + Rebar.Name(mSize) + (showFy ? " (Fy = " + Unit.show(ETUnit.STRESS_UNIT, mFy) + ")" : "");
    }
}
