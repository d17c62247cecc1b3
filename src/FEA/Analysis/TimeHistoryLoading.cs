namespace IXRARIX.FEA.Analysis
{
    /// <summary>
    /// What the forcing function of a time history scales: the applied loads, a ground
    /// displacement of the supports, a ground acceleration of the supports (the results are
    /// relative to the ground) or an acceleration of the masses.
    /// </summary>
    public enum TimeHistoryLoading
    {
        AppliedForces,
        SupportDisplacements,
        SupportAccelerations,
        AppliedAcceleration
    }
}
