namespace IXRARIX.Design.Results
{
    /// <summary>
    /// The force point checked against an axial-moment interaction surface: axial force P
    /// (negative in compression) with the moments about the strong (z) and weak (y) axes.
    /// </summary>
    public sealed class InteractionDemand
    {
        private readonly double mP;
        private readonly double mMz;
        private readonly double mMy;

        public InteractionDemand(double P, double Mz, double My)
        {
            mP = P;
            mMz = Mz;
            mMy = My;
        }

        public double P => mP;

        public double Mz => mMz;

        public double My => mMy;
    }
}
