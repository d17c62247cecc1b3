/*
 * Layer whose children include the plate visuals, passing model-filter changes on to them: a
 * change to the local-axis, release or snap-point setting makes each plate visual among the
 * children rebuild just that part. UpdateLocalAxisText passes a camera down so the axis labels can
 * follow the view, and does nothing while local axes are hidden.
 */
using System.ComponentModel;
using System.Windows.Media.Media3D;

using Ab3d.Cameras;
using Ab3d.DirectX;

using IXRARIX.Core.Geometry;
using IXRARIX.UI.Graphics;


namespace IXRARIX.VisualAnalysis.Graphics
{
    internal class PlateLayer : GraphicObjectLayer
    {
        public Model3DGroup PlateGroup;

        public readonly GraphicObjectLayer ReleaseGroup;

        /// <summary>
        /// Each branch matches one filter property name, and any other property change is ignored.
        /// </summary>
        private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(VAModelFilter.Filter.ShowPlateLocalAxes))
            {
                foreach (Visual3D p in Children)
                {
                    if (p is PlateVisual)
                    {
                        ((PlateVisual)p).UpdateLocalAxes();
                    }
                }
            }
            else if (e.PropertyName == nameof(VAModelFilter.Filter.ShowPlateReleases))
            {
                foreach (Visual3D p in Children)
                {
                    if (p is PlateVisual)
                    {
                        ((PlateVisual)p).UpdateReleases();
                    }
                }
            }
            else if (e.PropertyName == nameof(VAModelFilter.Filter.PlateSnapPoints))
            {
                foreach (Visual3D p in Children)
                {
                    if (p is PlateVisual)
                    {
                        ((PlateVisual)p).UpdateSnapPoints();
                    }
                }
            }
        }

        public void UpdateLocalAxisText(TargetPositionCamera camera)
        {
            // Returns early so no plate label is touched while local axes are hidden.
            if (!VAModelFilter.Filter.ShowPlateLocalAxes)
            {
                return;
            }

            foreach (Visual3D p in Children)
            {
                if (p is PlateVisual)
                {
                    ((PlateVisual)p).UpdateLocalAxisText(camera);
                }
            }
        }

    }
}
