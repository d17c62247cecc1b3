namespace IXRARIX.Data.Load.ASCE7
{
    /// <summary>
    /// The enclosure classification of a building, ASCE 7 Section 26.12.
    /// </summary>
    public enum Enclosure
    {
        Enclosed,
        PartiallyEnclosed,
        PartiallyOpen,
        Open
    }
}
