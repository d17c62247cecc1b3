using IXRARIX.Data.Shapes.Parametric;

namespace IXRARIX.Data.Shapes
{
    /// <summary>
    /// A section that has a parametric form, as a database shape has the parametric shape of its
    /// dimensions.
    /// </summary>
    public interface IParametricBase
    {
        /// <summary>
        /// The centroid's distance from the bottom extreme fibre.
        /// </summary>
        double CentroidY { get; }

        /// <summary>
        /// A new parametric shape of the same dimensions, free to be changed.
        /// </summary>
        BaseParametricShape CloneAsParametric();
    }
}
