namespace IXRARIX.FEA
{
    /// <summary>
    /// The kind of a result case: a static (or factored, or nonlinear static) solution, a mode
    /// shape, one time step of a time history, an influence line, or a high/low envelope.
    /// </summary>
    public enum ResultCaseType
    {
        Static,
        ModeShape,
        TimeStep,
        InfluenceLine,
        Envelope
    }
}
