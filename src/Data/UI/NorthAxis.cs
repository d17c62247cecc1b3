namespace IXRARIX.Data.UI
{
    /// <summary>
    /// The global axis direction that points north.
    /// </summary>
    public enum NorthAxis
    {
        PlusX,
        MinusX,
        PlusY,
        MinusY,
        PlusZ,
        MinusZ
    }
}
