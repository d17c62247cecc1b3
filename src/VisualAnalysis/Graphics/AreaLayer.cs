/*
 * Draws an analysis model's areas in a 3D scene, keeping vertices, subregions and area sides in
 * three named child groups. The constructor creates those groups before calling RenewAll. Changes
 * to a VAModelFilter property are passed on to the visuals that depend on that option. The private
 * helpers build a visual for one model object inside its group and attach it to that object.
 */
using System.Drawing;
using System.Windows.Media.Media3D;
using IXRARIX.UI.Graphics;
using Ab3d.Visuals;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public class AreaLayer : GraphicObjectLayer
    {
        /// <summary>
        /// Holds vertex visuals, so vertices can be handled apart from the area visuals.
        /// </summary>
        public readonly GraphicObjectLayer VertexGroup;
        public readonly GraphicObjectLayer SubregionGroup;
        public readonly GraphicObjectLayer AreaSideGroup;

        /// <summary>
        /// The groups are created before RenewAll runs, so the group fields are already set when it
        /// runs.
        /// </summary>
        public AreaLayer() : base()
        {
            VertexGroup = AddGroup("Vertices");
            SubregionGroup = AddGroup("Subregions");
            AreaSideGroup = AddGroup("AreaSide");

            RenewAll();
        }

        /// <summary>
        /// On recieving a PropertyChanged event, updates the displayed snapping points to match the new filter options.
        /// </summary>
        /// <param name="sender">Should be a <see cref="VAModelFilter"/></param>
        /// <param name="e">Property changed event args</param>
        void Filter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changes might affect area visuals.
            if (e.PropertyName == nameof(VAModelFilter.AreaSnapPoints))
            {
                // Only direct children of this layer are searched for area visuals; other visuals
                // are skipped by the type test below.
                foreach (Visual3D visual in this.Children)
                {
                    if (visual is AreaVisual)
                    {
                        ((AreaVisual)visual).UpdateSnapPoints();
                    }
                }
            }
            else if (e.PropertyName == nameof(VAModelFilter.ShowAreaSpanAxes) || e.PropertyName == nameof(VAModelFilter.ShowAreaNormal))
            {
                // The axis and normal options change how the whole area is drawn, so these get a
                // full Update rather than a snap point refresh.
                foreach (Visual3D visual in this.Children)
                {
                    if (visual is AreaVisual)
                    {
                        ((AreaVisual)visual).Update();
                    }
                }
            }
            else if (e.PropertyName == nameof(VAModelFilter.ShowAreaSideDirection))
            {
                // Area side visuals sit inside AreaSideGroup, not directly in this layer, so that
                // group's children are searched here.
                foreach (Visual3D visual in this.AreaSideGroup.Children)
                {
                    if (visual is AreaSideVisual)
                    {
                        ((AreaSideVisual)visual).Update();
                    }
                }
            }
        }

        private void SetVisualVertex(Vertex v)
        {
            // The new visual is built inside VertexGroup and then attached to the vertex.
            v.SetVisual(new VertexVisual(v, VertexGroup));
        }
	
        private void SetVisualAreaEmbed(AreaEmbed v)
		{
			v.SetVisual(new AreaEmbedVisual(v, SubregionGroup));
		}

        private void SetVisualAreaSide(AreaSide v)
        {
            v.SetVisual(new AreaSideVisual(v, AreaSideGroup));
        }
    }
}
