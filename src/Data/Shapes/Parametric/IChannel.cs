namespace IXRARIX.Data.Shapes.Parametric
{
    /// <summary>
    /// A channel-like section: a web with a flange at each end.
    /// </summary>
    public interface IChannel
    {
        double Width { get; }

        double FlangeThickness { get; }

        double S1Plus { get; }

        double S1Minus { get; }

        double S2Plus { get; }

        double S2Minus { get; }
    }
}
