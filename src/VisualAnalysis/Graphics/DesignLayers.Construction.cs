using IXRARIX.UI.Controls;
using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class DesignLayers
    {
        /// <summary>
        /// The layers of the design view (design groups, meshes and connections), following the
        /// design filter. The colour bar shows the unity legend; moving its range slider recolours
        /// the design visuals.
        /// </summary>
        public DesignLayers(DesignContourBar colorBar)
            : base("Design", VADesignFilter.Filter, "true", null, "Design")
        {
            mColorBar = colorBar;
            mGroupLayer = new GroupDesignLayer(this);
            mMeshLayer = new MeshDesignLayer(this);
            mConnectionLayer = new ConnectionDesignLayer(this);
            if (mColorBar != null)
                mColorBar.LinearGradientBrushChanged += RangeSliderChanged;
        }
    }
}
