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

        /// <summary>
        /// Stops the project's background work and waits until it has ended, so that the
        /// controller alone reads and changes the project (a command and its undo snapshot, undo,
        /// redo, saving). Work that was stopped unfinished starts again at <see cref="ResumeWork"/>.
        /// </summary>
        void PauseWork();

        /// <summary>
        /// Ends a <see cref="PauseWork"/>: the background work that was stopped, or asked for
        /// meanwhile, starts (from the project as it is now).
        /// </summary>
        void ResumeWork();
    }
}
