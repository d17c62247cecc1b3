namespace IXRARIX.Core.Geometry
{
    /// <summary>
    /// The direction an arc turns about its centre, going from its start point to its end point.
    /// </summary>
    public enum Sweep
    {
        Clockwise,
        CounterClockwise
    }
}
