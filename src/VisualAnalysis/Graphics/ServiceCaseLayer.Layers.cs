using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Loads;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class ServiceCaseLayer
    {
        /// <summary>
        /// A layer for the loads of the load case sc, with one sub-layer per load kind. The layer
        /// is not attached to modelLayers: the model layers decide when a case layer is shown and
        /// attach it themselves. A layer made while the results view is active holds the loads of
        /// the shown result case (<see cref="IsResultLoads"/>).
        /// </summary>
        public ServiceCaseLayer(LoadCase sc, GraphicObjectLayer modelLayers)
            : base(sc.Name, null, "true", null, "Loads")
        {
            LoadCaseID = sc.ID;
            IsResultLoads = BaseGraphics.ActiveViewType == GraphicMode.Results;

            mNodalLoadLayer = new NodalLoadLayer(sc, this);
            mPlatePressureLoadLayer = new PlatePressureLoadLayer(sc, this);
            mPlateThermalLoadLayer = new PlateThermalLoadLayer(sc, this);
            mMemberConcentratedLoadLayer = new MemberConcentratedLoadLayer(sc, this);
            mMemberUniformLoadLayer = new MemberUniformLoadLayer(sc, this);
            mMemberLinearLoadLayer = new MemberLinearLoadLayer(sc, this);
            mMemberThermalLoadLayer = new MemberThermalLoadLayer(sc, this);
            mAreaSideLoadLayer = new AreaSideLoadLayer(sc, this);
            mAreaLoadLayer = new AreaLoadLayer(sc, this);
            mMovingLoadLayer = new MovingLoadLayer(sc, this);
            mGeneratedLoadLayer = new GeneratedLoadLayer(sc, this);
        }
    }
}
