namespace IXRARIX.Data.Shapes.Parametric
{
    /// <summary>
    /// An L angle: a vertical leg (Depth) and a horizontal leg (Width) of one thickness.
    /// </summary>
    public interface IAngle
    {
        double Depth { get; }

        double Width { get; }

        double Thickness { get; }
    }
}
