namespace IXRARIX.Data.Load
{
    /// <summary>
    /// The site class of ASCE 7 Chapter 20, from hard rock (A) to soils that need a site response
    /// analysis (F).
    /// </summary>
    public enum SiteClass
    {
        A,
        B,
        C,
        D,
        E,
        F
    }
}
