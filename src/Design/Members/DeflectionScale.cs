namespace IXRARIX.Design.Members
{
    /// <summary>
    /// The factor a member's computed deflections are multiplied by before they are checked, as
    /// for a composite beam whose analysis used the bare steel section. One leaves them as they
    /// are.
    /// </summary>
    public sealed class DeflectionScale
    {
        public static readonly DeflectionScale One = new DeflectionScale(1.0);

        private readonly double mFactor;

        public DeflectionScale(double factor)
        {
            mFactor = factor;
        }

        public double Factor => mFactor;
    }
}
