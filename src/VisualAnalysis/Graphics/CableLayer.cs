/*
 * Keeps cable visuals in a 3-D layer and passes local-axis work on to them. A change to the
 * property named ShowCableLocalAxes makes each CableVisual child rebuild its local axes. A camera
 * update refreshes their axis labels only while the model filter shows cable local axes.
 */
using Ab3d.Cameras;
using VAData = IXRARIX.VisualAnalysis.Data;
using IXRARIX.UI.Graphics;

using System.ComponentModel;
using System.Windows.Media.Media3D;

namespace IXRARIX.VisualAnalysis.Graphics {

    /// <summary>
    /// Layer for 3-D member models
    /// </summary>
    public class CableLayer : GraphicObjectLayer {

        void Filter_PropertyChanged( object sender, PropertyChangedEventArgs e ) {
            if ( e.PropertyName == "ShowCableLocalAxes" ) {
                foreach ( Visual3D g in Children ) {
                    if ( g is CableVisual ) {
                        ( (CableVisual)g ).UpdateLocalAxes();
                    }
                }
            }
        }

        /// <summary>
        /// Returns early while local axes are hidden, so labels are turned toward the camera only
        /// when they can be seen.
        /// </summary>
        public void UpdateLocalAxisText( TargetPositionCamera camera ) {
            // Don't need to do any of these if we are not showing local axes
            if ( !VAModelFilter.Filter.ShowCableLocalAxes ) return;

            //------------------------------------------------------------------
            foreach ( Visual3D g in Children ) {
                if ( g is CableVisual ) {
                    ( (CableVisual)g ).UpdateLocalAxisText( camera );
                }
            }

            //------------------------------------------------------------------
        }

    }
}
