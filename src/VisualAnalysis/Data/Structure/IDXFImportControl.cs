using System.Collections.Generic;
using IXRARIX.UI.Utilities;

namespace IXRARIX.VisualAnalysis.Data.Structure
{
    /// <summary>
    /// The settings of a CAD (DXF) import, asked of the user once the file has been read: the
    /// layers whose shapes are imported and the import options (units, arc divisions, centring,
    /// material).
    /// </summary>
    public interface IDXFImportControl
    {
        /// <summary>
        /// Shows the file's layers and bounds and asks for the settings; false if the user
        /// cancelled.
        /// </summary>
        /// <param name="processor">The file that was read.</param>
        bool CollectInput(ICadProcessor processor);

        /// <summary>
        /// The names of the layers to import.
        /// </summary>
        IReadOnlyList<string> SelectedLayers { get; }

        /// <summary>
        /// The options the shapes are imported with.
        /// </summary>
        CadImportOptions Options { get; }
    }
}
