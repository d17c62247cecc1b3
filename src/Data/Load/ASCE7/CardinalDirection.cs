namespace IXRARIX.Data.Load.ASCE7
{
    /// <summary>
    /// The walls of a building (North to West) and the wind directions across it (NS is wind from
    /// the north toward the south, and so on).
    /// </summary>
    public enum CardinalDirection
    {
        North,
        South,
        East,
        West,
        NS,
        SN,
        EW,
        WE
    }
}
