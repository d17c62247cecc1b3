namespace IXRARIX.Core.Engineering
{
    /// <summary>
    /// How an element carries axial force: both ways (Normal, also called TwoWay), or only in
    /// tension or only in compression (a nonlinear analysis drops it when it would act otherwise).
    /// </summary>
    public enum OneWayAction
    {
        Normal,
        TensionOnly,
        CompressionOnly,
        TwoWay = Normal
    }
}
