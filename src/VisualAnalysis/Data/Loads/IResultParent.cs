namespace IXRARIX.VisualAnalysis.Data.Loads
{
    /// <summary>
    /// A case that produces results: service cases, combinations and the dynamic and advanced
    /// cases. The result cases name their parent through this interface.
    /// </summary>
    public interface IResultParent
    {
        /// <summary>
        /// The unique name of the case in the project.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Whether the analysis solves this case.
        /// </summary>
        bool IncludeInAnalysis { get; set; }

        /// <summary>
        /// A line describing the case (for a combination, its equation).
        /// </summary>
        string Information { get; }

        /// <summary>
        /// A copy of the case, used as the template of a modification.
        /// </summary>
        IResultParent Clone();
    }
}
