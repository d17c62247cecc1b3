namespace IXRARIX.Data.Shapes
{
    /// <summary>
    /// A member cross section as the model and the design see it: a database shape, a parametric
    /// shape or a custom one. Lengths are in inches.
    /// </summary>
    public interface ISection
    {
        /// <summary>
        /// The name the section is known by, such as "W16X31".
        /// </summary>
        string SectionName { get; }

        /// <summary>
        /// The cross-sectional area.
        /// </summary>
        double Area { get; }
    }
}
