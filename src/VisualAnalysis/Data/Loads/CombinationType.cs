namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// What a combination is used for in design: strength (factored) checks, allowable
    /// (service) checks, deflection checks, both allowable and deflection checks, or no design.
    /// User marks a combination the user wrote rather than one generated from a code.
    /// </summary>
    public enum CombinationType
    {
        Strength,
        Allowable,
        Deflections,
        AllowableAndDeflections,
        NoDesign,
        User
    }
}
