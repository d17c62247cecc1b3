namespace IXRARIX.Data.Shapes
{
    /// <summary>
    /// A tee: a flange with a stem at its middle. Width is the flange width; the section moduli are
    /// about the principal axes, to each extreme fibre.
    /// </summary>
    public interface ITee
    {
        double Width { get; }

        double FlangeThickness { get; }

        double S1Plus { get; }

        double S1Minus { get; }

        double S2Plus { get; }

        double S2Minus { get; }
    }
}
