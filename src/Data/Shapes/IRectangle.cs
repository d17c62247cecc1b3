namespace IXRARIX.Data.Shapes
{
    /// <summary>
    /// A solid rectangle, such as a rectangular concrete beam: its width and depth.
    /// </summary>
    public interface IRectangle
    {
        double Width { get; }

        double Depth { get; }
    }
}
