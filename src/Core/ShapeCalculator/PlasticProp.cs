namespace IXRARIX.Core.ShapeCalculator
{
    /// <summary>
    /// The plastic section properties that SimpleProperties holds; each may be left uncomputed.
    /// </summary>
    public enum PlasticProp
    {
        Zx,
        Zy,
        Xpna,
        Ypna
    }
}
