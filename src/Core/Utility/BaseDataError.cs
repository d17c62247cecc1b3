using System;
using System.IO;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// A problem found while reading a data file, with the file or folder the user can open to
    /// fix it.
    /// </summary>
    public class BaseDataError
    {
        public BaseDataError(string message, FileSystemInfo browseToLocation = null)
        {
            Message = message;
            BrowseToLocation = browseToLocation;
        }

        public string Message { get; }

        public FileSystemInfo BrowseToLocation { get; }

        public bool CanBrowse => BrowseToLocation != null && BrowseToLocation.Exists;

        /// <summary>
        /// Shows an error to the user; the UI sets it at start-up.
        /// </summary>
        public static Action<BaseDataError> ShowErrorMessage { get; set; }

        public override string ToString() => Message;
    }
}
