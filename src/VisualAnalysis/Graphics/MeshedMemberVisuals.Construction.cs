using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class MeshedMemberVisuals
    {
        /// <summary>
        /// The markers of the mesh crossings along the members. It stands for no single object: it
        /// draws every visible member's crossings and adds itself to layer when there is a mesh.
        /// </summary>
        public MeshedMemberVisuals(GraphicObjectLayer layer)
            : base(null, VisualObjectType.MODEL_OBJECT, layer)
        {
        }
    }
}
