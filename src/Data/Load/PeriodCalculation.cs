namespace IXRARIX.Data.Load
{
    /// <summary>
    /// How the approximate fundamental period of ASCE 7 Section 12.8.2.1 is found.
    /// </summary>
    public enum PeriodCalculation
    {
        /// <summary>Ta = Ct hn^x.</summary>
        Eqn_12_8_7,
        /// <summary>Ta = 0.1 N, for moment frames of at most 12 stories.</summary>
        Eqn_12_8_8,
        /// <summary>Ta = 0.0019 hn / sqrt(Cw), for masonry or concrete shear walls.</summary>
        Eqn_12_8_9,
        /// <summary>A period given by the user.</summary>
        User
    }
}
