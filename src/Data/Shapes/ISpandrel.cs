namespace IXRARIX.Data.Shapes
{
    /// <summary>
    /// A spandrel (L-shaped edge) beam: a stem with a flange on one side only. Width is the flange
    /// width, measured from the stem's outer face.
    /// </summary>
    public interface ISpandrel
    {
        double Width { get; }

        double FlangeThickness { get; }
    }
}
