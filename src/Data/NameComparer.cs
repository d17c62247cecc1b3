using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data
{
    /// <summary>
    /// Compares the names of the project's objects the way the user reads them: surrounding
    /// spaces do not count, and case counts only when asked for. An instance is a set of names
    /// to test a new name against.
    /// </summary>
    public class NameComparer
    {
        private readonly HashSet<string> mNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// An empty set of names.
        /// </summary>
        public NameComparer()
        {
        }

        /// <summary>
        /// The names of the given objects.
        /// </summary>
        public NameComparer(IEnumerable<BaseData> items)
        {
            foreach (var item in items)
            {
                Add(item.Name);
            }
        }

        public void Add(string name)
        {
            if (name != null)
            {
                mNames.Add(name.Trim());
            }
        }

        /// <summary>
        /// True when the name is in the set, ignoring case.
        /// </summary>
        public bool Contains(string name)
        {
            return name != null && mNames.Contains(name.Trim());
        }

        /// <summary>
        /// True when the object carries the name; a null object or name never matches.
        /// </summary>
        public static bool AreEqual(BaseData item, string name, bool caseSensitive)
        {
            if (item?.Name == null || name == null)
            {
                return false;
            }
            return string.Equals(item.Name.Trim(), name.Trim(),
                caseSensitive ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
