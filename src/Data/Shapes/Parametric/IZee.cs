namespace IXRARIX.Data.Shapes.Parametric
{
    /// <summary>
    /// A zee section: a web with flanges turned to opposite sides.
    /// </summary>
    public interface IZee
    {
    }
}
