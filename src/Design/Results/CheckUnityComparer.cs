using System.Collections.Generic;

namespace IXRARIX.Design.Results
{
    /// <summary>
    /// Orders unities by ratio; a null unity (a check that does not apply) is below any other.
    /// </summary>
    public sealed class CheckUnityComparer : IComparer<CheckUnity>
    {
        public static readonly CheckUnityComparer Instance = new CheckUnityComparer();

        private CheckUnityComparer()
        {
        }

        public int Compare(CheckUnity x, CheckUnity y)
        {
            if (x == null || y == null)
                return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            return x.Ratio.CompareTo(y.Ratio);
        }

        /// <summary>
        /// The unity that governs: the highest ratio. Null entries are skipped; on a tie the first
        /// one wins; null when every entry is null.
        /// </summary>
        public static CheckUnity Worst(params CheckUnity[] unities)
        {
            CheckUnity worst = null;
            foreach (CheckUnity unity in unities)
            {
                if (Instance.Compare(unity, worst) > 0)
                    worst = unity;
            }
            return worst;
        }
    }
}
