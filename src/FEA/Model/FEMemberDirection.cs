namespace IXRARIX.FEA.Model
{
    /// <summary>
    /// The direction of a member load: along a local member axis or a global axis (for a moment,
    /// about that axis).
    /// </summary>
    public enum FEMemberDirection
    {
        LocalX,
        LocalY,
        LocalZ,
        GlobalX,
        GlobalY,
        GlobalZ
    }
}
