namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// What a region inside an area does: a hole (no load, no mesh), a load corridor (its own
    /// load distribution), a region meshed with its own settings, or both of the last two.
    /// </summary>
    public enum AreaEmbedType
    {
        Hole,
        Load,
        Mesh,
        LoadAndMesh
    }
}
