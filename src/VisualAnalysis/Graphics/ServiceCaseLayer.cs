/*
 * Groups the graphic layers for the loads of one service load case, identified by LoadCaseID. It
 * keeps one sub-layer per load kind, plus layers for moving and generated loads. GetLoadLayer
 * routes a load to the sub-layer that draws it, and Visible uses the active view mode and the
 * filters to decide whether this case's loads are shown.
 */
using System.Linq;

using Ab3d.Common;

using IXRARIX.FEA.Load;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualAnalysis.Data.Loads;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;


#pragma warning disable SA1600 // Elements should be documented

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class ServiceCaseLayer : GraphicObjectLayer
    {
        public readonly int LoadCaseID;

        readonly NodalLoadLayer mNodalLoadLayer;
        readonly PlatePressureLoadLayer mPlatePressureLoadLayer;
        readonly PlateThermalLoadLayer mPlateThermalLoadLayer;
        readonly MemberConcentratedLoadLayer mMemberConcentratedLoadLayer;
        readonly MemberUniformLoadLayer mMemberUniformLoadLayer;
        readonly MemberLinearLoadLayer mMemberLinearLoadLayer;
        readonly MemberThermalLoadLayer mMemberThermalLoadLayer;
        readonly AreaSideLoadLayer mAreaSideLoadLayer;
        readonly AreaLoadLayer mAreaLoadLayer;
        readonly MovingLoadLayer mMovingLoadLayer;
        readonly GeneratedLoadLayer mGeneratedLoadLayer;

        /// <summary>
        /// Marks a layer whose loads appear in the results view; Visible checks this flag there
        /// instead of the case ID.
        /// </summary>
        public readonly bool IsResultLoads;

        /// <summary>
        /// Routing is by runtime type and then by load type; a null or unknown load returns null,
        /// so callers must handle a missing layer.
        /// </summary>
        public GraphicObjectLayer GetLoadLayer(Load p)
        {
            if (p is NodeLoad)
            {
                return this.mNodalLoadLayer;
            }

            if (p is PlateLoad)
            {
                // Thermal gradient and temperature change go to the thermal layer; every other
                // plate load type is drawn as pressure.
                if (((PlateLoad)p).LoadType == PlateLoadType.ThermalGradient || ((PlateLoad)p).LoadType == PlateLoadType.TemperatureChange)
                {
                    return this.mPlateThermalLoadLayer;
                }
                else
                {
                    return this.mPlatePressureLoadLayer;
                }
            }

            if (p is MemberLoad)
            {
                // Concentrated, linear and uniform loads each have their own layer; any other
                // member load type falls through to the thermal layer.
                if (((MemberLoad)p).LoadType == MemberLoadType.Concentrated)
                {
                    return this.mMemberConcentratedLoadLayer;
                }
                else if (((MemberLoad)p).LoadType == MemberLoadType.Linear)
                {
                    return this.mMemberLinearLoadLayer;
                }
                else if (((MemberLoad)p).LoadType == MemberLoadType.Uniform)
                {
                    return this.mMemberUniformLoadLayer;
                }
                else
                {
                    return this.mMemberThermalLoadLayer;
                }
            }

            // AreaSideLoad is tested before AreaLoad, so a load matching both goes to the side
            // layer.
            if (p is AreaSideLoad)
            {
                return mAreaSideLoadLayer;
            }

            if (p is AreaLoad)
            {
                return mAreaLoadLayer;
            }

            return null;
        }

        public GraphicObjectLayer MovingLoadLayer => this.mMovingLoadLayer;

        public GraphicObjectLayer GeneratedLoadLayer => this.mGeneratedLoadLayer;

        public override bool Visible
        {
            get
            {
                // Model view shows only the case chosen in the model filter, and only while loads
                // are shown. Results view ignores the ID and shows any layer marked for results
                // while a result case is visible.
                if (BaseGraphics.ActiveViewType == GraphicMode.Model)
                {
                    return VAModelFilter.Filter.VisibleServiceCase != null && this.LoadCaseID == VAModelFilter.Filter.VisibleServiceCase.ID && VAModelFilter.Filter.ShowLoads;
                }
                else if (BaseGraphics.ActiveViewType == GraphicMode.Results)
                {
                    return VAResultFilter.Filter.VisibleResultCase != null && VAModelFilter.Filter.ShowLoads && this.IsResultLoads;
                }
                else if (BaseGraphics.ActiveViewType == GraphicMode.Design)
                {
                    // Design view looks up the service case with this ID and asks the design
                    // layers whether it is used. No match, hidden loads or any other view mode
                    // give false.
                    if (VAModelFilter.Filter.ShowLoads)
                    {
                        LoadCase c = Management.VA.Controller.Project.LoadManager.ServiceCases.FirstOrDefault(fin);
                        if (c != null)
                        {
                           return ModelLayers.DesignDependsOn((ServiceCase)c);
                        }
                    }
                }

                return false;
            }
        }

        public void DrawGeneratedLoads()
        {
            this.mGeneratedLoadLayer.DrawGeneratedLoads();
        }

        public void DeleteGeneratedLoads()
        {
            this.mGeneratedLoadLayer.DeleteGeneratedLoads();
        }

        /// <summary>
        /// Predicate for the design-view lookup that matches a service case by ID.
        /// </summary>
        private bool fin(ServiceCase sc)
        {
            return sc.ID == this.LoadCaseID;
        }
    }
}
