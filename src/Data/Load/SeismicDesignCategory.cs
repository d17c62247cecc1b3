namespace IXRARIX.Data.Load
{
    /// <summary>
    /// The seismic design category of ASCE 7 Section 11.6, from the least severe (A) to the most
    /// severe (F); the values are in that order.
    /// </summary>
    public enum SeismicDesignCategory
    {
        A,
        B,
        C,
        D,
        E,
        F
    }
}
