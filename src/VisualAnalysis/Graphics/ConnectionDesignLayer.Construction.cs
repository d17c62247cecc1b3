using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class ConnectionDesignLayer
    {
        /// <summary>The layer of the design connections, added to parent and following the design filter.</summary>
        public ConnectionDesignLayer(GraphicObjectLayer parent)
            : base("Design Connections", VADesignFilter.Filter, "true", parent, "Design")
        {
        }
    }
}
