using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// What an <see cref="InspectorControl"/> shows: the objects whose properties it lists and
    /// edits together.
    /// </summary>
    public abstract class Inspector
    {
        /// <summary>
        /// The objects inspected; the grid lists the rows of the first and sets an edited value on
        /// each.
        /// </summary>
        protected abstract IEnumerable<UIObject> Objects { get; }

        /// <summary>
        /// The categories in the order they are shown; by default the order of the rows. A
        /// category left out of the order is shown after the others.
        /// </summary>
        protected virtual List<string> CustomCategoryOrder(IEnumerable<string> categoryNames) => categoryNames.ToList();

        /// <summary>
        /// Called after the grid has set an edit on the objects.
        /// </summary>
        public virtual void OnObjectsModified()
        {
        }

        internal IEnumerable<UIObject> InspectedObjects => Objects;

        internal List<string> CategoryOrder(IEnumerable<string> categoryNames) => CustomCategoryOrder(categoryNames);
    }
}
