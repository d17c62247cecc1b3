namespace IXRARIX.Data.Load
{
    /// <summary>
    /// How a response spectrum is defined: by the code (UBC/IBC design spectrum from site
    /// parameters) or by points the user enters.
    /// </summary>
    public enum SpectraType
    {
        UBC,
        UserDefined
    }
}
