namespace IXRARIX.Data.Report
{
    /// <summary>
    /// The plate plane at which plate stresses are reported.
    /// </summary>
    public enum PlaneFilter
    {
        MidPlane,
        TopPlane,
        BottomPlane
    }
}
