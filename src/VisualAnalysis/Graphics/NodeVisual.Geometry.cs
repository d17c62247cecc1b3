using System.Windows.Media.Media3D;

namespace IXRARIX.VisualAnalysis.Graphics
{
    internal partial class NodeVisual
    {
        /// <summary>
        /// The one sphere, sized in pixels around the origin, that every node draws (built from the
        /// node preferences on first use; frozen and shared).
        /// </summary>
        public static MeshGeometry3D GeometryNodeSphere
        {
            get
            {
                if (mSphere == null)
                {
                    UpdateStaticObjects();
                }
                return (MeshGeometry3D)mSphere;
            }
        }
    }
}
