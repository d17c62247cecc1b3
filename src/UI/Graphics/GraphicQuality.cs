namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// How solid the picture view draws the model: plain standard shading, faceted with the edges shown, the
    /// finest meshes, or surfaces with their outlines.
    /// </summary>
    public enum GraphicQuality
    {
        Standard,
        Facet,
        High,
        SurfaceWithLines
    }
}
