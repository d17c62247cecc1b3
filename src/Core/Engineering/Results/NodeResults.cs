namespace IXRARIX.Core.Engineering.Results
{
    /// <summary>
    /// Nodal results: the six global displacements and the six global reactions.
    /// </summary>
    public enum NodeResults
    {
        DX,
        DY,
        DZ,
        RX,
        RY,
        RZ,
        FX,
        FY,
        FZ,
        MX,
        MY,
        MZ
    }
}
