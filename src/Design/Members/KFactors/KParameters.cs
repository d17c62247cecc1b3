namespace IXRARIX.Design.Members.KFactors
{
    /// <summary>
    /// The effective length factors of a member about its strong (y) and weak (z) axes, as a plan
    /// check shows and edits them.
    /// </summary>
    public class KParameters
    {
        public KParameters(double ky, double kz)
        {
            Ky = ky;
            Kz = kz;
        }

        public double Ky { get; }

        public double Kz { get; }
    }
}
