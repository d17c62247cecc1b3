// Stand-in for the outside docking library (ActiproSoftware.Windows.Controls.Docking.Serialization), written from its
// callers: saves a dock site's layout to a string and restores it.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ActiproSoftware.Windows.Controls.Docking.Serialization
{
    /// <summary>
    /// Writes each tool window's name, state and docked width as XML, and restores them onto the
    /// windows of the same name. Windows without a name are skipped, as are names the site no
    /// longer has. With <see cref="DockSiteSerializationBehavior.All"/> the documents' names are
    /// written too (a document has no state to restore here).
    /// </summary>
    public class DockSiteLayoutSerializer
    {
        const string kRoot = "DockSiteLayout";
        const string kTool = "ToolWindow";
        const string kDocument = "DocumentWindow";

        public DockSiteSerializationBehavior SerializationBehavior { get; set; } = DockSiteSerializationBehavior.All;

        /// <summary>
        /// The layout of the site as an XML string.
        /// </summary>
        public string SaveToString(DockSite site)
        {
            XElement root = new XElement(kRoot);
            foreach (ToolWindow tool in site.ToolWindows.Where(t => !string.IsNullOrEmpty(t.Name)))
            {
                XElement element = new XElement(kTool,
                    new XAttribute("Name", tool.Name),
                    new XAttribute("State", tool.State.ToString()));
                if (!double.IsNaN(tool.DockedWidth))
                    element.Add(new XAttribute("Width", tool.DockedWidth.ToString("R", CultureInfo.InvariantCulture)));
                root.Add(element);
            }
            if (SerializationBehavior == DockSiteSerializationBehavior.All)
                foreach (DocumentWindow doc in site.Documents.Where(d => !string.IsNullOrEmpty(d.Name)))
                    root.Add(new XElement(kDocument, new XAttribute("Name", doc.Name)));
            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Restores a layout written by <see cref="SaveToString"/>: each named tool window gets its
        /// docked width and state back. Throws on a string that is not such a layout.
        /// </summary>
        public void LoadFromString(string layout, DockSite site)
        {
            XElement root = XElement.Parse(layout);
            if (root.Name != kRoot)
                throw new FormatException("Not a dock site layout.");
            foreach (XElement element in root.Elements(kTool))
            {
                string name = (string)element.Attribute("Name");
                ToolWindow tool = site.ToolWindows.FirstOrDefault(t => t.Name == name);
                if (tool == null)
                    continue;
                DockingWindowState state = (DockingWindowState)Enum.Parse(typeof(DockingWindowState), (string)element.Attribute("State"));
                string width = (string)element.Attribute("Width");
                if (width != null)
                    tool.DockedWidth = double.Parse(width, CultureInfo.InvariantCulture);
                tool.SetState(state);
            }
        }
    }
}
