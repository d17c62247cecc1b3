namespace IXRARIX.Data.Load.ASCE7.Wind
{
    /// <summary>
    /// How a wind factor is found: left out (taken as 1.0), calculated, or given by the user.
    /// </summary>
    public enum UseOption
    {
        Ignore,
        Calculate,
        Override
    }
}
