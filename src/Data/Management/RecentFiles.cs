using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// The files opened or saved most recently, newest first, kept in a text file (one path to a
    /// line) in the user's folder for the product.
    /// </summary>
    public class RecentFiles
    {
        /// <summary>
        /// At most this many files are remembered.
        /// </summary>
        public const int MaximumCount = 10;

        private readonly string mFilePath;
        private readonly List<string> mPaths = new List<string>();

        /// <param name="filePath">The text file the list is kept in.</param>
        public RecentFiles(string filePath)
        {
            mFilePath = filePath;
        }

        /// <summary>
        /// The remembered files, newest first.
        /// </summary>
        public IEnumerable<RecentFileItem> Items()
        {
            lock (mPaths)
            {
                return mPaths.Select(p => new RecentFileItem(p)).ToList();
            }
        }

        /// <summary>
        /// Puts the file at the top of the list (moving it up if it is already there), drops the
        /// oldest beyond <see cref="MaximumCount"/> and saves the list.
        /// </summary>
        public void Add(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return;
            var full = Path.GetFullPath(path);
            lock (mPaths)
            {
                mPaths.RemoveAll(p => string.Equals(p, full, StringComparison.OrdinalIgnoreCase));
                mPaths.Insert(0, full);
                if (mPaths.Count > MaximumCount)
                    mPaths.RemoveRange(MaximumCount, mPaths.Count - MaximumCount);
            }
            Save();
        }

        /// <summary>
        /// Forgets the file, e.g. one that could not be opened, and saves the list.
        /// </summary>
        public void Remove(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return;
            var full = Path.GetFullPath(path);
            lock (mPaths)
            {
                mPaths.RemoveAll(p => string.Equals(p, full, StringComparison.OrdinalIgnoreCase));
            }
            Save();
        }

        /// <summary>
        /// Reads the list; a missing or unreadable file leaves it empty.
        /// </summary>
        public void Load()
        {
            lock (mPaths)
            {
                mPaths.Clear();
                try
                {
                    if (File.Exists(mFilePath))
                    {
                        mPaths.AddRange(File.ReadAllLines(mFilePath)
                                            .Where(line => !string.IsNullOrWhiteSpace(line))
                                            .Select(line => line.Trim())
                                            .Distinct(StringComparer.OrdinalIgnoreCase)
                                            .Take(MaximumCount));
                    }
                }
                catch (Exception e)
                {
                    Log.Warning("Could not read the recent files list: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Writes the list; a failure is logged and otherwise ignored.
        /// </summary>
        public void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(mFilePath));
                lock (mPaths)
                {
                    File.WriteAllLines(mFilePath, mPaths);
                }
            }
            catch (Exception e)
            {
                Log.Warning("Could not save the recent files list: " + e.Message);
            }
        }
    }
}
