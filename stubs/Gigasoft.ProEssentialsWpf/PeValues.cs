// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: a setting given per
// subset (colours, labels, line and point types), by subset index. A value never set reads as the type's default.
using System.Collections.Generic;

namespace Gigasoft.ProEssentials {
    public class PeValues<T> {
        private readonly Dictionary<int, T> mValues = new Dictionary<int, T>();

        public T this[int index] {
            get { return mValues.TryGetValue(index, out T value) ? value : default; }
            set { mValues[index] = value; }
        }

        /// <summary>
        /// Forgets every value, so that each reads as its default again.
        /// </summary>
        public void Clear() {
            mValues.Clear();
        }
    }
}
