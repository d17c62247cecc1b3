namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// Which areas the area generator makes from the closed loops of members lying in a plane.
    /// </summary>
    public enum GenerateArea
    {
        /// <summary>One area inside the outer loop of each group of joined members in a plane.</summary>
        External,
        /// <summary>An area in every loop that no member crosses: the panels the members enclose.</summary>
        All,
        /// <summary>One area through the selected nodes, vertices and members.</summary>
        Selected
    }
}
