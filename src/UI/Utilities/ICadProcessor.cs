using System.Collections.Generic;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Reads a CAD file and turns the shapes on the chosen layers into model objects.
    /// </summary>
    public interface ICadProcessor
    {
        /// <summary>
        /// The file's layers, each with a summary of what it holds.
        /// </summary>
        IReadOnlyList<CadLayer> Layers { get; }

        /// <summary>
        /// The box around everything in the file, in the file's coordinates.
        /// </summary>
        IBox3D ModelBounds();

        CadFileObjects ProcessCadFile(IEnumerable<string> layers, CadImportOptions options);
    }
}
