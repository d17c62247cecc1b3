namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// A member's end zone: none (the member is flexible up to the node; also called RIGID, the
    /// rigid joint of the plain model), a rigid zone, or a flexible zone (a fraction of the zone
    /// is rigid).
    /// </summary>
    public enum EndZoneType
    {
        None,
        Rigid,
        Flexible,
        RIGID = None
    }
}
