using System.Collections.Generic;

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// What the <see cref="Controller{TProject,TChange}"/> needs of the project it manages: the
    /// project holds which objects are selected, and stops its background work when the
    /// controller drops it (closing, opening another, or undo replacing it with a snapshot).
    /// </summary>
    /// <typeparam name="TChange">The change type the project's commands return.</typeparam>
    public interface IControllerProject<TChange>
    {
        /// <summary>
        /// Changes the selection: with <paramref name="toggle"/> each item flips between selected
        /// and not; otherwise with <paramref name="add"/> the items join the selection; otherwise
        /// the items become the whole selection.
        /// </summary>
        TChange ChangeSelection(IEnumerable<BaseData> items, bool toggle, bool add);

        /// <summary>
        /// Nothing is selected afterwards.
        /// </summary>
        TChange UnselectAll();

        /// <summary>
        /// Every selectable object flips between selected and not.
        /// </summary>
        TChange InvertSelection();

        /// <summary>
        /// Stops the project's background work for good; the controller no longer uses it.
        /// </summary>
        void Close();
    }
}
