/*
 * Holds design-group visuals and refreshes their materials when the design group name filter
 * changes. Other visibility changes are handled by the base layer. It can also give a design
 * member a brace visual placed in the BraceGroup layer.
 */
using Ab3d.Cameras;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.UI.Graphics;

using System.ComponentModel;
using System.Windows.Media.Media3D;

namespace IXRARIX.VisualAnalysis.Graphics {
    public partial class GroupDesignLayer : GraphicObjectLayer {

        public readonly GraphicObjectLayer BraceGroup;

        protected override void visiblePropertyChanged(object sender, PropertyChangedEventArgs e) {
            // A group name filter change recomputes the material of every BaseVisual3D child,
            // without passing the change to the base handler.
            if(e.PropertyName == "DesignGroupNameFilter") {
                foreach(Visual3D child in Children) {
                    if(child is BaseVisual3D) {
                        (child as BaseVisual3D).SetMaterial(false);
                    }
                }
            } else {
                base.visiblePropertyChanged(sender, e);
            }
        }

        private void apply(DesignMember md) {            
            // Replaces the member's visual with a new brace visual owned by the BraceGroup layer
            // rather than by this layer.
            md.SetVisual(new MemberBraceVisual(md, BraceGroup));
        }
    }
}
