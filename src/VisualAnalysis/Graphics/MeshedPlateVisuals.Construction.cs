using System.Threading;

using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class MeshedPlateVisuals
    {
        /// <summary>
        /// The meshed plates of the visible areas, with their supports and springs. It stands for
        /// no single object, adds itself to layer when there is a mesh, and belongs to the thread
        /// that makes it, which alone may draw or delete the mesh.
        /// </summary>
        public MeshedPlateVisuals(GraphicObjectLayer layer)
            : base(null, VisualObjectType.MODEL_OBJECT, layer)
        {
            mHomeID = Thread.CurrentThread.ManagedThreadId;
        }
    }
}
