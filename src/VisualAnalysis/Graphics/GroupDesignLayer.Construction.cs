using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class GroupDesignLayer
    {
        /// <summary>
        /// The layer of the design members, added to parent and following the design filter, with
        /// a sub-layer for their bracing.
        /// </summary>
        public GroupDesignLayer(GraphicObjectLayer parent)
            : base("Design Groups", VADesignFilter.Filter, "true", parent, "Design")
        {
            BraceGroup = AddGroup("Bracing");
        }
    }
}
