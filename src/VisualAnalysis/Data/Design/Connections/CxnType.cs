namespace IXRARIX.VisualAnalysis.Data.Design.Connections
{
    /// <summary>
    /// The kinds of connection a connection group designs. The numbers are saved in project
    /// files.
    /// </summary>
    public enum CxnType
    {
        /// <summary>A single plate welded to the support and bolted to the beam's web: a simple (pinned) end.</summary>
        ShearTab = 0,
        /// <summary>Plates welded to the support and to the beam's flanges: a moment (fixed) end.</summary>
        WeldedFlangePlate = 1,
        /// <summary>A plate under a column end, on its support: not a framing connection.</summary>
        BasePlate = 2
    }
}
