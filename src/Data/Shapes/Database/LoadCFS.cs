using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Shapes.Database
{
    /// <summary>
    /// Imports a shape library exported from CFS (the cold-formed steel section program) into
    /// the user's shape folder, where the shape database reads it at the next start. The library
    /// is a shape table in the layout of the program's own shape file (<see cref="ShapeDatabase"/>:
    /// a line of column names — Family, Source, Name and the dimensions and properties — then one
    /// size a line).
    /// </summary>
    public static class LoadCFS
    {
        /// <summary>
        /// The open-file filter for CFS shape libraries.
        /// </summary>
        public static string LibraryFilter => "CFS Shape Library (*.csv)|*.csv|All Files (*.*)|*.*";

        /// <summary>
        /// The folder the user's imported shape libraries are kept in.
        /// </summary>
        public static string UserShapeFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXRARIX", "Shapes");

        /// <summary>
        /// Checks the library and copies it into the user's shape folder.
        /// </summary>
        /// <param name="libraryPath">The CFS library file.</param>
        /// <param name="verify">Asked, with the destination path, whether an existing library of
        /// the same name may be replaced; false leaves it as it is.</param>
        /// <returns>Null when the library was imported; otherwise what went wrong.</returns>
        public static string Import(string libraryPath, Func<string, bool> verify)
        {
            if (string.IsNullOrWhiteSpace(libraryPath) || !File.Exists(libraryPath))
                return $"The CFS library \"{libraryPath}\" was not found.";

            var file = new FileInfo(libraryPath);
            var errors = new List<BaseDataError>();
            ShapeDatabase library;
            try
            {
                using (var reader = new StreamReader(libraryPath))
                    library = ShapeDatabase.Parse(reader, file, errors);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return $"Unable to read the CFS library \"{libraryPath}\": {e.Message}";
            }
            if (!library.Shapes.Any())
            {
                var reason = errors.Any() ? " " + errors.First().Message : string.Empty;
                return $"No shapes were found in \"{file.Name}\".{reason}";
            }

            var destination = Path.Combine(UserShapeFolder, Path.ChangeExtension(file.Name, ".csv"));
            if (File.Exists(destination) && !(verify?.Invoke(destination) ?? false))
                return $"The shape library \"{destination}\" was kept; nothing was imported.";
            try
            {
                Directory.CreateDirectory(UserShapeFolder);
                File.Copy(libraryPath, destination, true);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return $"Unable to copy the CFS library to \"{destination}\": {e.Message}";
            }
            if (errors.Any())
            {
                Log.Warning($"CFS library {libraryPath}: {errors.Count} line(s) will be skipped, the first: {errors.First().Message}");
            }
            return null;
        }
    }
}
