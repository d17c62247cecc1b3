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

        /// <summary>
        /// The path of a per-user data file (in the user's application data folder, under IXRARIX);
        /// the folder is made when missing.
        /// </summary>
        public static string GetCustomerFilePath(string fileName)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXRARIX");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }
    }
}
