using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// A database read from the XML files of its folder: the program's own folder (Data\name
    /// beside the program) and the user's folder (IXRARIX\name under the application data
    /// folder). Each file's root element goes to <see cref="SetData"/>.
    /// </summary>
    public abstract class BaseDatabase
    {
        private readonly string mName;

        protected BaseDatabase(string name)
        {
            mName = name;
        }

        public string Name => mName;

        public abstract int ItemCount { get; }

        /// <summary>
        /// Reads the program's data, then the user's, and returns every problem found; the
        /// problems are also passed to <see cref="SetNeedToClose"/>.
        /// </summary>
        public IReadOnlyList<BaseDataError> ReadDatabase()
        {
            var errors = ReadDatabase(false);
            errors.AddRange(ReadDatabase(true));
            SetNeedToClose(errors);
            return errors;
        }

        /// <summary>
        /// Reads every XML file in the program's or the user's folder. A missing folder holds no
        /// data; a file that cannot be read gives an error pointing at it.
        /// </summary>
        protected virtual List<BaseDataError> ReadDatabase(bool user)
        {
            var errors = new List<BaseDataError>();
            var directory = GetDirectory(user);
            if (!directory.Exists)
                return errors;

            foreach (var file in directory.GetFiles("*.xml").OrderBy(f => f.Name))
            {
                try
                {
                    SetData(user, XElement.Load(file.FullName), file);
                }
                catch (Exception e)
                {
                    errors.Add(new BaseDataError("Unable to read " + mName + " data from " + file.FullName + ": " + e.Message, file));
                }
            }
            return errors;
        }

        protected DirectoryInfo GetDirectory(bool user)
            => new DirectoryInfo(user
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXRARIX", mName)
                : Path.Combine(AppContext.BaseDirectory, "Data", mName));

        protected abstract void SetData(bool user, XElement data, FileInfo fileInfo);

        /// <summary>
        /// Lets the database decide whether the read errors are bad enough to close the program.
        /// </summary>
        protected abstract void SetNeedToClose(IEnumerable<BaseDataError> errors);
    }
}
