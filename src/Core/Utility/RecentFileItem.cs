using System.IO;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// One entry of the recently used files list: the file's full path, and the name shown for it.
    /// </summary>
    public class RecentFileItem
    {
        public RecentFileItem(string path)
        {
            Path = path;
        }

        /// <summary>
        /// The full path of the file; the open-recent command takes it as its parameter.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// The file name without its folder.
        /// </summary>
        public string Name => System.IO.Path.GetFileName(Path);

        /// <summary>
        /// The folder that holds the file.
        /// </summary>
        public string Folder => System.IO.Path.GetDirectoryName(Path);

        public override string ToString() => Name;
    }
}
