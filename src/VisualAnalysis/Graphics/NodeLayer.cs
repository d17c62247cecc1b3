/*
 * Layer whose children include the node visuals: each node instance is drawn with the shared
 * node-sphere geometry, and when the model filter's support setting changes, each node visual
 * among the children is asked to refresh its support graphic.
 */
using System.ComponentModel;
using System.Windows.Media.Media3D;

using Ab3d.Cameras;
using Ab3d.DirectX;

using IXRARIX.UI.Graphics;


#pragma warning disable SA1402 // File may only contain a single type
#pragma warning disable SA1600 // Elements should be documented
#pragma warning disable CA1506 // Avoid excessive class coupling


namespace IXRARIX.VisualAnalysis.Graphics
{
    public class NodeLayer : GraphicObjectLayer
    {
        public readonly GraphicObjectLayer ScissorGroup;

        protected override void MakeInstanceGeometry()
        {
            instanceGeometry = NodeVisual.GeometryNodeSphere;
        }

        private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(VAModelFilter.Filter.ShowSupports))
            {
                foreach (Visual3D c in Children)
                {
                    // Children may hold other Visual3D types; only node visuals are updated and
                    // the rest are skipped.
                    if (c is NodeVisual)
                    {
                        ((NodeVisual)c).UpdateSupport();
                    }
                }
            }
        }
    }
}
