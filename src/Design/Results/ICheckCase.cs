using IXRARIX.Data;

namespace IXRARIX.Design.Results
{
    /// <summary>
    /// The analysis results a check was made with, as the design library sees them: the program's
    /// result case, whose parent (the load case or combination that produced it) names it.
    /// </summary>
    public interface ICheckCase
    {
        /// <summary>
        /// The load case or combination that produced the results.
        /// </summary>
        IBaseData Parent { get; }
    }
}
