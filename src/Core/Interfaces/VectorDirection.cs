namespace IXRARIX.Core.Interfaces
{
    /// <summary>
    /// The global axis a vector points along, with its sense; Skewed when it is along none.
    /// </summary>
    public enum VectorDirection
    {
        PlusX,
        MinusX,
        PlusY,
        MinusY,
        PlusZ,
        MinusZ,
        Skewed
    }
}
