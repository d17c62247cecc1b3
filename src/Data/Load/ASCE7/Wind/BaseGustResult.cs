namespace IXRARIX.Data.Load.ASCE7.Wind
{
    /// <summary>
    /// The base of the gust-effect factor results (ASCE 7 Section 26.11) that a wind calculation
    /// reports beside its pressure coefficients.
    /// </summary>
    public abstract class BaseGustResult : UIObject
    {
    }
}
