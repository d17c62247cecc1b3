using System.Linq;
using Microsoft.Win32;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// The save-file dialogs of the export commands.
    /// </summary>
    public static class FileDialogs
    {
        /// <summary>
        /// Asks where to save a file of one kind, e.g. ("SDNF", ".sdnf"); false when cancelled.
        /// </summary>
        public static bool GetFilePathAndName(string kind, string extension, out string path)
            => GetFilePathAndName(kind, new[] { kind + " File" }, new[] { extension }, out path);

        /// <summary>
        /// Asks where to save a file of one of several types, each a name and its extension
        /// (".dxf"); false when cancelled.
        /// </summary>
        public static bool GetFilePathAndName(string kind, string[] names, string[] extensions, out string path)
        {
            var dialog = new SaveFileDialog
            {
                Title = $"Export {kind}",
                Filter = string.Join("|", names.Zip(extensions, (n, e) => $"{n} (*{e})|*{e}")),
                DefaultExt = extensions.FirstOrDefault(),
                AddExtension = true,
                OverwritePrompt = true
            };
            path = dialog.ShowDialog() == true ? dialog.FileName : null;
            return path != null;
        }
    }
}
