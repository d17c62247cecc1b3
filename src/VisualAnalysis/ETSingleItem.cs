namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// The single-object tools of the create tree's model-objects group, in the order they are
    /// listed (UICreator.SingleItemNames); the value also indexes UICreator.SingleItemCursors.
    /// </summary>
    public enum ETSingleItem
    {
        SINGLE_NODE,
        MULTIPLE_NODES,
        SINGLE_MEMBER,
        SINGLE_PLATE,
        SINGLE_CABLE,
        SINGLE_SPRING,
        SOIL_SPRINGS
    }
}
