using System.Collections.Generic;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Data
{
    /// <summary>
    /// What the copy commands (generate copies, copy loads to other objects or cases) ask of the
    /// user: the copy settings, a choice from a list, and a notice when nothing was selected.
    /// </summary>
    public interface IGenerateCopiesControl
    {
        /// <summary>
        /// Asks how to copy the given model objects and loads.
        /// </summary>
        /// <param name="model">The model objects to copy.</param>
        /// <param name="loads">The loads on them.</param>
        /// <param name="loadsToOtherObjects">True when loads on other objects are copied too.</param>
        /// <returns>The copy settings, or null if the user cancelled.</returns>
        CopyInformation CollectCopyInformation(IEnumerable<StructureObject> model, IEnumerable<Load> loads, bool loadsToOtherObjects);

        /// <summary>
        /// Tells the user there was nothing selected to copy.
        /// </summary>
        void ReportNothingToCopy();

        /// <summary>
        /// The load case loads are copied into when no other is chosen.
        /// </summary>
        LoadCase ActiveLoadCase { get; }

        /// <summary>
        /// Lets the user pick items of <paramref name="fullList"/>; their names are left in
        /// <paramref name="selectionList"/> (which also holds the names picked at the start).
        /// </summary>
        /// <returns>True if the user accepted the choice.</returns>
        bool UserSelect(IReadOnlyList<object> fullList, List<string> selectionList, string listName);
    }
}
