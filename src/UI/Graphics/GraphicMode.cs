namespace IXRARIX.UI.Graphics
{
    /// <summary>
    /// The kind of view a graphic window shows: the model, its results, its design, a member or node graph, an
    /// influence diagram, a report, or the 3-D borders.
    /// </summary>
    public enum GraphicMode
    {
        Model,
        Results,
        Design,
        MemberGraph,
        NodeGraph,
        InfluenceDiagram,
        ReportView,
        Borders3d
    }
}
