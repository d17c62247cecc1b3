namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// The groups of the create tree (model objects and the kinds of standard meshes). The value is
    /// also the group's icon: its offset in the tree's image strip (CreateTreeView.loadBitmap).
    /// </summary>
    public enum ETGroup
    {
        MODEL_OBJECTS,
        TRUSSES,
        FRAMES,
        PLATES_AND_TANKS,
        FLOORS_AND_BEAMS,
        WALLS,
        FOOTINGS,
        ROOF_SYSTEMS
    }
}
