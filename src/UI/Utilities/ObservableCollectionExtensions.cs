using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Bulk changes to the observable collections that lists and combo boxes bind to.
    /// </summary>
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Adds the items at the end, in order (each add is announced to the bound controls).
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
                collection.Add(item);
        }
    }
}
