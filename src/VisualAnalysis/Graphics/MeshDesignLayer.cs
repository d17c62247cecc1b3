/*
 * Holds design mesh visuals. When the design mesh name filter changes, it recomputes the material
 * of every BaseVisual3D child. Other visibility changes go to the base layer, and its filter
 * handler takes no action.
 */
namespace IXRARIX.VisualAnalysis.Graphics {

    /// <summary>
    /// Layer for 3-D design Mesh models
    /// </summary>
    public partial class MeshDesignLayer : IXRARIX.UI.Graphics.GraphicObjectLayer {

        void Filter_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e ) {
        }

        protected override void visiblePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // This property is not passed to the base handler; only the child materials are
            // refreshed.
            if(e.PropertyName == "DesignMeshNameFilter") {
                foreach(System.Windows.Media.Media3D.Visual3D child in Children) {
                    if(child is IXRARIX.UI.Graphics.BaseVisual3D) {
                        (child as IXRARIX.UI.Graphics.BaseVisual3D).SetMaterial(false);
                    }
                }
            } else {
                base.visiblePropertyChanged(sender, e);
            }
        }
    }
}
