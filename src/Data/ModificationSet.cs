using System;
using System.Collections.Generic;

namespace IXRARIX.Data
{
    /// <summary>
    /// Builds <see cref="ModificationSet{T}"/>s.
    /// </summary>
    public static class ModificationSet
    {
        /// <summary>
        /// A set holding the one pair (original, template).
        /// </summary>
        public static ModificationSet<T> Create<T>(T original, T template)
        {
            var set = new ModificationSet<T>();
            set.Add(new ModificationPair<T>(original, template));
            return set;
        }

        /// <summary>
        /// A set with one pair per item: the item and a clone of it that <paramref name="modify"/>
        /// has changed. The items themselves are left as they are.
        /// </summary>
        public static ModificationSet<T> ToModificationSet<T>(IEnumerable<T> items, Action<T> modify) where T : ICloneable
        {
            var set = new ModificationSet<T>();
            foreach (var item in items)
            {
                var template = (T)item.Clone();
                modify(template);
                set.Add(new ModificationPair<T>(item, template));
            }
            return set;
        }
    }
}
