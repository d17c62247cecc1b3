namespace IXRARIX.Design.Plates.Concrete
{
    /// <summary>
    /// Immutable settings for environmental engineering concrete structures (ACI 350): whether
    /// the exposure is severe rather than normal, which sets the environmental durability factor.
    /// </summary>
    public sealed class EnviroParameters
    {
        private readonly bool mSevereExposure;

        public EnviroParameters(bool severeExposure)
        {
            mSevereExposure = severeExposure;
        }

        /// <summary>
        /// Normal exposure.
        /// </summary>
        public static EnviroParameters Default { get; } = new EnviroParameters(false);

        public bool SevereExposure => mSevereExposure;
    }
}
