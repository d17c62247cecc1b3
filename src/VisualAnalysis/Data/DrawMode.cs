namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// What a click-and-drag in the model view draws: nothing (selection), members, plates, areas or cables. Saved in
    /// the model filter as its integer value, so the order must stay.
    /// </summary>
    public enum DrawMode
    {
        DRAW_NOTHING,
        DRAW_MEMBERS,
        DRAW_PLATES,
        DRAW_AREAS,
        DRAW_CABLES
    }
}
