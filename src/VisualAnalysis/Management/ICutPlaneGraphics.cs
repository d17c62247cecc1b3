using IXRARIX.Core.Geometry;
using IXRARIX.VisualAnalysis.Data;

namespace IXRARIX.VisualAnalysis.Management
{
    /// <summary>
    /// What the cut plane dialog and tree ask of the main window: show the box being edited in the views, hide it
    /// again, and tell the views that the cut planes changed.
    /// </summary>
    public interface ICutPlaneGraphics
    {
        /// <summary>
        /// Shows the box in the active view.
        /// </summary>
        void ShowCutPlaneGraphics(IOrientedBox box);

        /// <summary>
        /// Removes the box shown by <see cref="ShowCutPlaneGraphics"/>.
        /// </summary>
        void HideCutPlaneGraphics();

        /// <summary>
        /// Sends a change (e.g. a <see cref="FilterChange"/> of the cut planes) to the views.
        /// </summary>
        void BroadcastChangeMessage(Change change);
    }
}
