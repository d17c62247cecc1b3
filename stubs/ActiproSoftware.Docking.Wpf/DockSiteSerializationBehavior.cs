// Stand-in for the outside docking library (ActiproSoftware.Windows.Controls.Docking.Serialization), written from its
// callers: what a layout string holds.
namespace ActiproSoftware.Windows.Controls.Docking.Serialization
{
    /// <summary>
    /// What <see cref="DockSiteLayoutSerializer"/> writes: the tool windows only, or the documents too.
    /// </summary>
    public enum DockSiteSerializationBehavior
    {
        All,
        ToolWindowsOnly
    }
}
