using System;
using System.IO;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Where the program keeps its files.
    /// </summary>
    public static class DataFolders
    {
        /// <summary>
        /// A new, unused file name in the temp folder with the given extension ("png" or ".xps").
        /// </summary>
        public static string GetTempFile(string extension)
            => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + extension.TrimStart('.'));
    }
}
