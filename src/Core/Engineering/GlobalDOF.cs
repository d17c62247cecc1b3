namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// The six global degrees of freedom of a node: three translations and three rotations.
    /// </summary>
    public enum GlobalDOF
    {
        DX,
        DY,
        DZ,
        RX,
        RY,
        RZ
    }
}
