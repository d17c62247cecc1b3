/*
 * Declares the layer that holds 3-D design connection visuals; its property-change handler here
 * takes no action when called.
 */
using Ab3d.Cameras;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.UI.Graphics;
using System.ComponentModel;
using System.Windows.Media.Media3D;

namespace IXRARIX.VisualAnalysis.Graphics {
    /// <summary>
    /// Layer for 3-D design connection models
    /// </summary>
    public partial class ConnectionDesignLayer : GraphicObjectLayer {

        void Filter_PropertyChanged( object sender, PropertyChangedEventArgs e ) {
        }
    }

}
