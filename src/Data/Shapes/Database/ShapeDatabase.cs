using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Shapes.Database
{
    /// <summary>
    /// The shapes the user can pick for a member, a cable or a design group, read from the data
    /// file shipped beside the program (Data\Shapes\Shapes.csv). The file holds one size a line
    /// under a header of column names; lines starting with '#' are comments. The database starts
    /// empty and is replaced as a whole once the file is read, so readers on other threads see
    /// either the old or the new one.
    /// </summary>
    public class ShapeDatabase
    {
        public const string FileName = "Shapes.csv";

        private static volatile ShapeDatabase mDB = new ShapeDatabase(new List<DB_Base>());

        private readonly IReadOnlyList<DB_Base> mShapes;

        private ShapeDatabase(IReadOnlyList<DB_Base> shapes)
        {
            mShapes = shapes;
        }

        /// <summary>
        /// The database in use; empty until <see cref="LoadShapesAsync"/> has read the file.
        /// </summary>
        public static ShapeDatabase DB => mDB;

        /// <summary>
        /// Where the program's shape file is: Data\Shapes beside the program.
        /// </summary>
        public static string DefaultPath => Path.Combine(AppContext.BaseDirectory, "Data", "Shapes", FileName);

        /// <summary>
        /// Reads the shape files (see <see cref="LoadDatabase"/>) in the background and makes them
        /// the database; the problems found are returned.
        /// </summary>
        public static Task<IReadOnlyList<BaseDataError>> LoadShapesAsync() => Task.Run(LoadDatabase);

        /// <summary>
        /// Reads the program's shape file, then the user's shape libraries (every *.csv in
        /// <see cref="LoadCFS.UserShapeFolder"/>, by file name), and makes their shapes the
        /// database; the problems found are returned.
        /// </summary>
        public static IReadOnlyList<BaseDataError> LoadDatabase()
        {
            var errors = new List<BaseDataError>();
            var paths = new List<string> { DefaultPath };
            try
            {
                if (Directory.Exists(LoadCFS.UserShapeFolder))
                    paths.AddRange(Directory.GetFiles(LoadCFS.UserShapeFolder, "*.csv").OrderBy(p => p, StringComparer.OrdinalIgnoreCase));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                errors.Add(new BaseDataError("Unable to list the shape libraries in " + LoadCFS.UserShapeFolder + ": " + e.Message));
            }
            errors.AddRange(LoadShapes(paths));
            return errors;
        }

        /// <summary>
        /// Reads a shape file and makes it the database. Lines that cannot be read are skipped and
        /// reported; a missing or unreadable file leaves the database as it was.
        /// </summary>
        public static IReadOnlyList<BaseDataError> LoadShapes(string path) => LoadShapes(new[] { path });

        /// <summary>
        /// Reads the shape files in turn and makes all their shapes, in that order, the database.
        /// Lines that cannot be read are skipped and reported, and so is a missing or unreadable
        /// file; when no file can be read the database stays as it was.
        /// </summary>
        public static IReadOnlyList<BaseDataError> LoadShapes(IEnumerable<string> paths)
        {
            var errors = new List<BaseDataError>();
            var shapes = new List<DB_Base>();
            bool anyRead = false;
            foreach (string path in paths)
            {
                var file = new FileInfo(path);
                try
                {
                    using (var reader = new StreamReader(path))
                        shapes.AddRange(Parse(reader, file, errors).mShapes);
                    anyRead = true;
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    errors.Add(new BaseDataError("Unable to read the shape database from " + path + ": " + e.Message, file.Directory));
                }
            }
            if (anyRead)
                mDB = new ShapeDatabase(shapes);
            return errors;
        }

        /// <summary>
        /// Every shape, in the order of the file.
        /// </summary>
        public IReadOnlyList<DB_Base> Shapes => mShapes;

        /// <summary>
        /// The family keys ("W", "C", "L", "HSSRect", "Pipe", "Round", ...), in the order of the file.
        /// </summary>
        public IEnumerable<string> Families => mShapes.Select(s => s.Family).Distinct();

        /// <summary>
        /// The sources ("AISC", ...), in the order of the file.
        /// </summary>
        public IEnumerable<string> Sources => mShapes.Select(s => s.Source).Distinct();

        /// <summary>
        /// The category paths ("AISC\Wide Flange", ...), in the order of the file.
        /// </summary>
        public IEnumerable<string> Categories => mShapes.Select(s => s.CategoryPath).Distinct();

        public IEnumerable<DB_Base> InFamily(string family) => mShapes.Where(s => s.Family == family);

        public IEnumerable<DB_Base> FromSource(string source) => mShapes.Where(s => s.Source == source);

        /// <summary>
        /// The shapes of a category path ("AISC\Wide Flange").
        /// </summary>
        public IEnumerable<DB_Base> InCategory(string categoryPath)
            => mShapes.Where(s => string.Equals(s.CategoryPath, categoryPath, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The shape of that name, or null. The name may carry its category path
        /// ("AISC\Wide Flange\W16X31"). ignoreCase lets "w16x31" find "W16X31"; clone returns a copy
        /// rather than the database's own shape.
        /// </summary>
        public DB_Base FindShape(string name, bool ignoreCase, bool clone)
        {
            if (string.IsNullOrWhiteSpace(name))
                return null;
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            string trimmed = name.Trim();
            var shape = mShapes.FirstOrDefault(s => string.Equals(s.Name, trimmed, comparison))
                        ?? mShapes.FirstOrDefault(s => string.Equals(s.CategoryPath + @"\" + s.Name, trimmed, comparison));
            return clone ? shape?.Clone() : shape;
        }

        /// <summary>
        /// The sizes an optimization tries in place of a shape: those of its category, lightest
        /// (smallest area) first.
        /// </summary>
        public IReadOnlyList<DB_Base> Candidates(DB_Base like)
            => like == null ? new List<DB_Base>() : Candidates(new[] { like.CategoryPath });

        /// <summary>
        /// The sizes of the given categories, lightest (smallest area) first.
        /// </summary>
        public IReadOnlyList<DB_Base> Candidates(IEnumerable<string> categoryPaths)
        {
            var paths = new HashSet<string>(categoryPaths, StringComparer.OrdinalIgnoreCase);
            return mShapes.Where(s => paths.Contains(s.CategoryPath)).OrderBy(s => s.Area).ThenBy(s => s.Depth).ToList();
        }

        /// <summary>
        /// A new shape of the given kind (a DB_Base type): a copy of the first size of that kind in
        /// the database. A solid round bar needs no data, so while the database is empty it is a
        /// one-inch bar; any other kind is then null.
        /// </summary>
        public static DB_Base CreateDefaultShape(Type type)
        {
            var shape = DB.mShapes.FirstOrDefault(s => s.GetType() == type);
            if (shape != null)
                return shape.Clone();
            if (type == typeof(DB_Circle))
                return new DB_Circle("RB1", "Round", "Bar", new Dictionary<string, double> { ["d"] = 1 });
            return null;
        }

        /// <summary>
        /// The shape of a family from its values; an unknown family throws.
        /// </summary>
        public static DB_Base Create(string family, string name, string source, IReadOnlyDictionary<string, double> values)
        {
            switch (family)
            {
                case "W": return new DB_WideFlange(name, family, source, values);
                case "C": return new DB_Channel(name, family, source, values);
                case "L": return new DB_Angle(name, family, source, values);
                case "HSSRect": return new DB_RectangularTube(name, family, source, values);
                case "HSSRound":
                case "Pipe": return new DB_RoundTube(name, family, source, values);
                case "Round": return new DB_Circle(name, family, source, values);
                default: throw new IXRARIXException("Unknown shape family \"" + family + "\" for " + name + ".");
            }
        }

        /// <summary>
        /// Reads the lines of a shape file. The first line that is not a comment names the
        /// columns; Family, Source and Name are text, every other column a number in invariant
        /// form.
        /// </summary>
        public static ShapeDatabase Parse(TextReader reader, FileInfo file, List<BaseDataError> errors)
        {
            var shapes = new List<DB_Base>();
            string[] columns = null;
            string line;
            int lineNumber = 0;
            while ((line = reader.ReadLine()) != null)
            {
                lineNumber++;
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    continue;
                string[] cells = line.Split(',').Select(c => c.Trim()).ToArray();
                if (columns == null)
                {
                    columns = cells;
                    continue;
                }
                try
                {
                    shapes.Add(ParseShape(columns, cells));
                }
                catch (Exception e) when (e is IXRARIXException || e is FormatException || e is KeyNotFoundException)
                {
                    errors.Add(new BaseDataError($"Shape database line {lineNumber} skipped: {e.Message}", file));
                }
            }
            return new ShapeDatabase(shapes);
        }

        private static DB_Base ParseShape(string[] columns, string[] cells)
        {
            if (cells.Length != columns.Length)
                throw new IXRARIXException($"{cells.Length} values for {columns.Length} columns.");
            string family = null, source = null, name = null;
            var values = new Dictionary<string, double>();
            for (int i = 0; i < columns.Length; i++)
            {
                switch (columns[i])
                {
                    case "Family": family = cells[i]; break;
                    case "Source": source = cells[i]; break;
                    case "Name": name = cells[i]; break;
                    default:
                        if (cells[i].Length > 0)
                            values[columns[i]] = double.Parse(cells[i], NumberStyles.Float, CultureInfo.InvariantCulture);
                        break;
                }
            }
            if (string.IsNullOrEmpty(family) || string.IsNullOrEmpty(name))
                throw new IXRARIXException("a shape needs a family and a name.");
            return Create(family, name, source ?? "", values);
        }
    }
}
