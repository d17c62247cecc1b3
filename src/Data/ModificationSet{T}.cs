using System.Collections;
using System.Collections.Generic;

namespace IXRARIX.Data
{
    /// <summary>
    /// The edits of one command: a list of original/template pairs, in the order they were added.
    /// </summary>
    public class ModificationSet<T> : IEnumerable<ModificationPair<T>>
    {
        private readonly List<ModificationPair<T>> mPairs = new List<ModificationPair<T>>();

        public ModificationSet()
        {
        }

        public ModificationSet(IEnumerable<ModificationPair<T>> pairs)
        {
            mPairs.AddRange(pairs);
        }

        /// <summary>
        /// The number of pairs.
        /// </summary>
        public int Count => mPairs.Count;

        /// <summary>
        /// Adds a pair; a null pair (an inspector row with nothing changed) is skipped.
        /// </summary>
        public void Add(ModificationPair<T> pair)
        {
            if (pair != null)
            {
                mPairs.Add(pair);
            }
        }

        /// <summary>
        /// Adds the pair (original, template).
        /// </summary>
        public void Add(T original, T template)
        {
            mPairs.Add(new ModificationPair<T>(original, template));
        }

        public IEnumerator<ModificationPair<T>> GetEnumerator() => mPairs.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
