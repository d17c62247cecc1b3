using System.IO;

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// The file behind the open project: its path (null until the project is first saved) and
    /// whether the project has changed since it was last saved or opened.
    /// </summary>
    public class ProjectFile
    {
        /// <summary>
        /// What closing does with unsaved changes.
        /// </summary>
        public enum CloseOption
        {
            /// <summary>Ask whether to save them (the user may also cancel the close).</summary>
            AskToSave,
            /// <summary>Save them without asking.</summary>
            Save,
            /// <summary>Drop them.</summary>
            Discard
        }

        /// <param name="fullFileNameAndPath">The project's file, or null for a new project.</param>
        public ProjectFile(string fullFileNameAndPath)
        {
            FullFileNameAndPath = string.IsNullOrEmpty(fullFileNameAndPath) ? null : Path.GetFullPath(fullFileNameAndPath);
        }

        /// <summary>
        /// The full path of the file, or null if the project has never been saved.
        /// </summary>
        public string FullFileNameAndPath { get; }

        /// <summary>
        /// The file name with its extension, or null if the project has never been saved.
        /// </summary>
        public string CurrentName => FullFileNameAndPath == null ? null : Path.GetFileName(FullFileNameAndPath);

        /// <summary>
        /// The file name without its extension, or null if the project has never been saved.
        /// </summary>
        public string Title => FullFileNameAndPath == null ? null : Path.GetFileNameWithoutExtension(FullFileNameAndPath);

        /// <summary>
        /// The folder that holds the file, or null if the project has never been saved.
        /// </summary>
        public string Folder => FullFileNameAndPath == null ? null : Path.GetDirectoryName(FullFileNameAndPath);

        /// <summary>
        /// True once the project has changed since it was last saved or opened.
        /// </summary>
        public bool IsModified { get; set; }
    }
}
