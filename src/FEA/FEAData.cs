namespace IXRARIX.FEA
{
    /// <summary>
    /// An item of the finite-element model; an FEAStopException can name the item that stopped
    /// the analysis.
    /// </summary>
    public class FEAData
    {
    }
}
