using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Data.Shapes.Database
{
    /// <summary>
    /// A search through the sizes of some categories of the shape database.
    /// </summary>
    public class DatabaseSearchParameters : ISectionSearchParameters
    {
        private readonly ImmutableList<string> mCategories;

        /// <summary>
        /// The category paths to search, such as "AISC\Wide Flange".
        /// </summary>
        public DatabaseSearchParameters(IEnumerable<string> categoryPaths)
        {
            mCategories = categoryPaths.Distinct().ToImmutableList();
        }

        /// <summary>
        /// A search of the category of a shape.
        /// </summary>
        public DatabaseSearchParameters(DB_Base like) : this(new[] { like.CategoryPath })
        {
        }

        public IReadOnlyList<string> Categories => mCategories;

        public bool HasMultipleCategories => mCategories.Count > 1;

        public string Description => string.Join(", ", mCategories);

        public IReadOnlyList<ISection> Candidates() => ShapeDatabase.DB.Candidates(mCategories).Cast<ISection>().ToList();
    }
}
