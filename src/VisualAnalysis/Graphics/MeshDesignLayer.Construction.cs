using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class MeshDesignLayer
    {
        /// <summary>The layer of the design meshes, added to parent and following the design filter.</summary>
        public MeshDesignLayer(GraphicObjectLayer parent)
            : base("Design Meshes", VADesignFilter.Filter, "true", parent, "Design")
        {
        }
    }
}
