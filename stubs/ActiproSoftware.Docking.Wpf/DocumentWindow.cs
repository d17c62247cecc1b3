// Stand-in for the outside docking library (ActiproSoftware.Windows.Controls.Docking), written from its callers:
// a document of the dock site's workspace.
using System.Windows;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>
    /// A document: it fills the room the tool windows leave, has no header and is always open.
    /// </summary>
    public class DocumentWindow : DockingWindow
    {
        static DocumentWindow()
        {
            // A document is shown as its bare content: no header strip and no fold button.
            FrameworkElementFactory presenter = new FrameworkElementFactory(typeof(System.Windows.Controls.ContentPresenter));
            TemplateProperty.OverrideMetadata(typeof(DocumentWindow),
                new FrameworkPropertyMetadata(new System.Windows.Controls.ControlTemplate(typeof(DocumentWindow)) { VisualTree = presenter }));
        }

        public DocumentWindow()
        {
            State = DockingWindowState.Document;
            IsExpanded = true;
            Focusable = true;
        }
    }
}
