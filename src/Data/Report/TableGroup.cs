namespace IXRARIX.Data.Report
{
    /// <summary>
    /// The group a report table is offered under.
    /// </summary>
    public enum TableGroup
    {
        Project,
        Model,
        Geometry,
        Loads,
        Results,
        Design,
        Graphic
    }
}
