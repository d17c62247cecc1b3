namespace IXRARIX.Data.Shapes
{
    /// <summary>
    /// A rectangular tube; the section moduli are about the principal axes, to each extreme
    /// fibre.
    /// </summary>
    public interface IRectangularTube
    {
        double S1Plus { get; }

        double S1Minus { get; }

        double S2Plus { get; }

        double S2Minus { get; }
    }
}
