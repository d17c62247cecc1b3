namespace IXRARIX.Data.Shapes
{
    /// <summary>
    /// An I-shape: two flanges joined by a web at their middles. Width is the flange width; the section moduli are
    /// about the principal axes, to each extreme fibre.
    /// </summary>
    public interface I_IShape
    {
        double Width { get; }

        double FlangeThickness { get; }

        double S1Plus { get; }

        double S1Minus { get; }

        double S2Plus { get; }

        double S2Minus { get; }
    }
}
