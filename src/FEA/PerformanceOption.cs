namespace IXRARIX.FEA
{
    /// <summary>
    /// How many result sections each member gets: built-in choices from fastest to most accurate,
    /// or Custom (the counts of an <see cref="AnalysisPerformance"/>).
    /// </summary>
    public enum PerformanceOption
    {
        Undefined,
        Fastest,
        Fast,
        Normal,
        Accurate,
        Custom
    }
}
