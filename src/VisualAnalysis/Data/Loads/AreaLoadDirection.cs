namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// The direction of an area load: along the area's normal, or along a global axis
    /// (a positive magnitude acts in the positive axis direction).
    /// </summary>
    public enum AreaLoadDirection
    {
        Normal,
        GlobalX,
        GlobalY,
        GlobalZ
    }
}
