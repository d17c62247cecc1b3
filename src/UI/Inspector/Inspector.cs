using System.Collections.Generic;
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
        protected internal abstract IEnumerable<UIObject> Objects { get; }
    }
}
