/*
 * Defines one LoadLayer subclass per kind of load. Each subclass fixes the layer name and the
 * VAModelFilter property that controls its visibility, so callers supply only the load case and
 * the parent layer. Only GeneratedLoadLayer adds behaviour: it owns a GeneratedLoadVisuals child
 * keyed by the load case name and forwards draw and delete requests to it.
 */
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Graphics;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public class NodalLoadLayer : LoadLayer
    {
        public NodalLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent) : base("Nodal Load", sc, parent, "ShowNodalLoads")
        {
        }
    }

    /// <summary>
    /// Plate thermal and plate pressure loads have separate filter properties, ShowPlateThermal and
    /// ShowPlatePressure, so each can be toggled on its own.
    /// </summary>
    public class PlateThermalLoadLayer : LoadLayer
    {
        public PlateThermalLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent) : base("Plate Thermal Load", sc, parent, "ShowPlateThermal")
        {
        }
    }

    public class PlatePressureLoadLayer : LoadLayer
    {
        public PlatePressureLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent) : base("Plate Pressure Load", sc, parent, "ShowPlatePressure")
        {
        }
    }

    /// <summary>
    /// Member loads are split by load shape into concentrated, uniform, linear and thermal layers,
    /// each following its own filter property.
    /// </summary>
    public class MemberConcentratedLoadLayer : LoadLayer
    {
        public MemberConcentratedLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent) : base("Member Concentrated Load", sc, parent, "ShowMemberPoint")
        {
        }
    }

    public class MemberUniformLoadLayer : LoadLayer
    {
        public MemberUniformLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent) : base("Member Uniform Load", sc, parent, "ShowMemberUniform")
        {
        }
    }

    public class MemberLinearLoadLayer : LoadLayer
    {
        public MemberLinearLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent) : base("Member Linear Load", sc, parent, "ShowMemberLinear")
        {
        }
    }

    public class MemberThermalLoadLayer : LoadLayer
    {
        public MemberThermalLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent) : base("Member Thermal Load", sc, parent, "ShowMemberThermal")
        {
        }
    }

    /// <summary>
    /// Area side loads and area loads are filtered separately, by ShowAreaSideLoads and
    /// ShowAreaLoads.
    /// </summary>
    public class AreaSideLoadLayer : LoadLayer
    {
        public AreaSideLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent) : base("Area Side Load", sc, parent, "ShowAreaSideLoads")
        {
        }
    }

    public class AreaLoadLayer : LoadLayer
    {
        public AreaLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent) : base("Area Load", sc, parent, "ShowAreaLoads")
        {
        }
    }

    public class MovingLoadLayer : LoadLayer
    {
        public MovingLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent) : base("Moving Load", sc, parent, "ShowMovingLoads")
        {
        }
    }

    public class GeneratedLoadLayer : LoadLayer
    {
        /// <summary>
        /// Created once in the constructor and kept for the layer's lifetime; both public methods
        /// delegate to it.
        /// </summary>
        readonly GeneratedLoadVisuals mGeneratedLoadVisuals;
        /// <summary>
        /// The base constructor accepts a null load case, but this one reads sc.Name directly, so
        /// sc must not be null here.
        /// </summary>
        public GeneratedLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent) : base("Generated Load", sc, parent, "ShowGeneratedLoads")
        {
            mGeneratedLoadVisuals = new GeneratedLoadVisuals(sc.Name);
            // Adding it to Children places the generated-load visuals under this layer.
            Children.Add(mGeneratedLoadVisuals);
        }

        public void DrawGeneratedLoads()
        {
            mGeneratedLoadVisuals.DrawGeneratedLoads();
        }

        public void DeleteGeneratedLoads()
        {
            mGeneratedLoadVisuals.DeleteLoads();
        }
    }
}
