namespace IXRARIX.Data.Shapes.Parametric
{
    /// <summary>
    /// A section whose overall dimensions are known.
    /// </summary>
    public interface ICrossSectionProperties
    {
        double Depth { get; }
    }
}
