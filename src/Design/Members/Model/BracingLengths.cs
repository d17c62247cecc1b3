namespace IXRARIX.Design.Members.Model
{
    /// <summary>
    /// The lengths a member's checks use, from its bracing and effective length factors: the
    /// member length; the unbraced lengths for strong-axis lateral-torsional buckling (Lbz) and
    /// for weak-axis bending (Ly); and the effective lengths for buckling about the strong (KLz)
    /// and weak (KLy) axes and in torsion (KLtor).
    /// </summary>
    public sealed class BracingLengths
    {
        private readonly double mMemberLength;
        private readonly double mLbz;
        private readonly double mLy;
        private readonly double mKLz;
        private readonly double mKLy;
        private readonly double mKLtor;

        public BracingLengths(double memberLength, double Lbz, double Ly, double KLz, double KLy, double KLtor)
        {
            mMemberLength = memberLength;
            mLbz = Lbz;
            mLy = Ly;
            mKLz = KLz;
            mKLy = KLy;
            mKLtor = KLtor;
        }

        public double MemberLength => mMemberLength;

        public double Lbz => mLbz;

        public double Ly => mLy;

        public double KLz => mKLz;

        public double KLy => mKLy;

        public double KLtor => mKLtor;
    }
}
