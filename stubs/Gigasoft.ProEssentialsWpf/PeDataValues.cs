// Stand-in for the outside chart control (Gigasoft.ProEssentials), written from its callers: the X or the Y values of
// the data, by subset and point. A value never set reads as 0.
using System.Collections.Generic;

namespace Gigasoft.ProEssentials {
    public class PeDataValues {
        private readonly Dictionary<(int, int), float> mValues = new Dictionary<(int, int), float>();

        public float this[int subset, int point] {
            get { return mValues.TryGetValue((subset, point), out float value) ? value : 0f; }
            set { mValues[(subset, point)] = value; }
        }

        /// <summary>
        /// Forgets every value, so that each reads as its default again.
        /// </summary>
        public void Clear() {
            mValues.Clear();
        }
    }
}
