using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Preferences
{
    /// <summary>
    /// A set of preferences in categories, saved as text in the user's folder for the product
    /// (application data\product\name.txt): a "[Category]" line starts each category, followed
    /// by one "Name=value" line for each of its preferences.
    /// </summary>
    public class UserPreferences
    {
        private readonly List<PreferenceCategory> mCategories = new List<PreferenceCategory>();

        /// <summary>
        /// The resolution, in dots per inch, graphics are printed and copied at.
        /// </summary>
        public static readonly DoublePreference GraphicPrintResolution = new DoublePreference("Graphic Print Resolution (DPI)", 300, 72, 1200);

        /// <param name="productName">The product, whose user folder holds the file.</param>
        /// <param name="majorVersion">The product's major version, written into the file.</param>
        /// <param name="name">The name of the set, and of its file.</param>
        public UserPreferences(string productName, string majorVersion, string name)
        {
            ProductName = productName;
            MajorVersion = majorVersion;
            Name = name;
            FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), productName ?? string.Empty, name + ".txt");
        }

        public string ProductName { get; }
        public string MajorVersion { get; }
        public string Name { get; }

        /// <summary>
        /// The file the preferences are kept in.
        /// </summary>
        public string FilePath { get; }

        public IReadOnlyList<PreferenceCategory> Categories => mCategories;

        /// <summary>
        /// Every preference of the set, category by category.
        /// </summary>
        public IEnumerable<BasePreference> AllPreferences => mCategories.SelectMany(c => c.Preferences);

        /// <summary>
        /// Adds a new category and returns it for its preferences to be added.
        /// </summary>
        public PreferenceCategory AddCategory(string name)
        {
            var category = new PreferenceCategory(name);
            mCategories.Add(category);
            return category;
        }

        /// <summary>
        /// Reads the saved values. Values that are missing or not valid keep what they were;
        /// false if there was no file or it could not be read.
        /// </summary>
        public virtual bool Load()
        {
            if (!File.Exists(FilePath))
            {
                return false;
            }
            try
            {
                PreferenceCategory category = null;
                foreach (var raw in File.ReadAllLines(FilePath))
                {
                    var line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                        continue;
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        var heading = line.Substring(1, line.Length - 2);
                        category = mCategories.FirstOrDefault(c => c.Name == heading);
                        continue;
                    }
                    var equals = line.IndexOf('=');
                    if (category == null || equals < 0)
                        continue;
                    var key = line.Substring(0, equals);
                    var preference = category.Preferences.FirstOrDefault(p => p.Name == key);
                    if (preference != null && !preference.SetValue(raw.Substring(raw.IndexOf('=') + 1)))
                    {
                        Log.Warning($"Preference \"{key}\" in {FilePath} has a value that is not valid; it was ignored.");
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Log.Warning($"Could not read the preferences {FilePath}: {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Writes the values; false if the file could not be written.
        /// </summary>
        public virtual bool Save()
        {
            try
            {
                var lines = new List<string> { $"# {ProductName} {MajorVersion} {Name}" };
                foreach (var category in mCategories)
                {
                    lines.Add($"[{category.Name}]");
                    lines.AddRange(category.Preferences.Select(p => $"{p.Name}={p.ValueText}"));
                }
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllLines(FilePath, lines);
                return true;
            }
            catch (Exception e)
            {
                Log.Warning($"Could not save the preferences {FilePath}: {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Puts back every preference's original value.
        /// </summary>
        public virtual void ResetDefaults()
        {
            foreach (var preference in AllPreferences)
            {
                preference.ResetDefault();
            }
        }
    }
}
