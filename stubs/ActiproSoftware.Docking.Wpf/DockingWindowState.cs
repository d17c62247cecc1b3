// Stand-in for the outside docking library (ActiproSoftware.Windows.Controls.Docking), written from its callers:
// the state of a docking window.
namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// Where a docking window is: docked beside the documents (open), auto-hidden (folded to its
    /// header strip) or a document in the workspace.
    /// </summary>
    public enum DockingWindowState
    {
        Docked,
        AutoHide,
        Document
    }
}
