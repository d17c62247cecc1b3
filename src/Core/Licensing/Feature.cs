// Stand-in for the maker's licence client (IXRARIX.Core.Licensing): a feature a product level may lack.

using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Licensing
{
    /// <summary>
    /// A feature of the program that only some product levels may use, named as messages show it.
    /// A feature that is not in use never makes a level fall short.
    /// </summary>
    public abstract class Feature
    {
        protected Feature(string name, bool isUsed)
        {
            Name = name;
            IsUsed = isUsed;
        }

        /// <summary>
        /// The feature as messages name it, e.g. "moving load cases".
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Whether the feature is being used (only used features are checked against the level).
        /// </summary>
        public bool IsUsed { get; }

        /// <summary>
        /// Whether a licence of the given level may use the feature.
        /// </summary>
        public abstract bool IsAllowed(ProductLevel level);

        /// <summary>
        /// What the feature needs, as the end of a sentence: "requires the Advanced level".
        /// </summary>
        public abstract string Requirement { get; }

        /// <summary>
        /// Null when the level may use every feature in use, otherwise the message naming, for
        /// the given place in the program, each used feature the level lacks.
        /// </summary>
        public static string Validate(string context, IEnumerable<Feature> features, ProductLevel level)
        {
            var lacking = (features ?? Enumerable.Empty<Feature>()).Where(f => f != null && f.IsUsed && !f.IsAllowed(level)).ToList();
            if (lacking.Count == 0)
            {
                return null;
            }
            return $"{context}: your license level ({LicenseeInformation.LevelText(level)}) does not include "
                + string.Join(", ", lacking.Select(f => $"{f.Name} ({f.Requirement})")) + ".";
        }
    }
}
