namespace IXRARIX.Data.Load
{
    /// <summary>
    /// The risk category of a structure, ASCE 7 Table 1.5-1, in increasing order.
    /// </summary>
    public enum RiskCategory
    {
        I,
        II,
        III,
        IV
    }
}
