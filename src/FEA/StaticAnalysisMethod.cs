namespace IXRARIX.FEA
{
    /// <summary>
    /// How static load cases are solved.
    /// </summary>
    public enum StaticAnalysisMethod
    {
        /// <summary>Linear, first-order analysis.</summary>
        FirstOrder,
        /// <summary>Second-order analysis (P-Delta effects).</summary>
        PDelta,
        /// <summary>AISC direct analysis method: second order with notional loads and reduced stiffness.</summary>
        AISCDirect
    }
}
