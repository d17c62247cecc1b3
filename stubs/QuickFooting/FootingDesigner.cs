// Stand-in for the maker's footing design program (assembly QuickFooting, not served here). The real program takes a
// foundation of a VisualAnalysis project (its outline, thickness and the reactions of each result case) and designs
// it; this stand-in designs nothing: every call answers with a message that says why, which the caller shows to the
// user.
namespace IXRARIX.QuickFooting
{
    /// <summary>
    /// The entry point of the footing design program.
    /// </summary>
    public static class FootingDesigner
    {
        /// <summary>
        /// Designs the named foundation of the project, given its plan area, thickness and the
        /// number of result cases whose reactions are handed over.
        /// </summary>
        /// <returns>A description of why nothing was designed, or null on success. The stand-in never designs.</returns>
        public static string Design(string projectName, string foundationName, double area, double thickness, int resultCases)
        {
            return $"Foundation \"{foundationName}\" of \"{projectName}\" was not designed: "
                + "QuickFooting (VisualFoundation), the footing design program, is not available in this installation.";
        }
    }
}
