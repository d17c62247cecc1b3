/*
 * Design-mode selection inspector titled "Modify" under the "Design" category. Its base class
 * receives a fixed list of factory delegates: one DesignParamInspector for each member parameter
 * builder (aluminum, steel, wood, concrete, cold-formed and generic), followed by the connection
 * group, foundation, mesh and settings inspectors.
 */
using System;
using System.Collections.Generic;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class DesignInspector : SelectionInspector
    {
        /// <summary>
        /// Each entry is a TryConstruct method group. The list is built once and shared by every
        /// DesignInspector instance through InspectorFactories.
        /// </summary>
        static readonly IEnumerable<Func<VABaseInspector>> mInspectorFactories =
            new List<Func<VABaseInspector>>
            {
                DesignParamInspector<IXRARIX.Design.Members.Aluminum.AluminumParameters.Builder>.TryConstruct,
                DesignParamInspector<IXRARIX.Design.Members.Steel.SteelParameters.Builder>.TryConstruct,
                DesignParamInspector<IXRARIX.Design.Members.Wood.WoodParameters.Builder>.TryConstruct,
                DesignParamInspector<IXRARIX.Design.Members.Concrete.ConcreteParametersBuilder>.TryConstruct,
                DesignParamInspector<IXRARIX.Design.Members.CFS.CFSParameters.Builder>.TryConstruct,
                DesignParamInspector<IXRARIX.Design.Members.Generic.GenericParameters.Builder>.TryConstruct,
                ConnectionGroupInspector.TryConstruct,
                DesignFoundationInspector.TryConstruct,
                DesignMeshInspector.TryConstruct,
                SettingsInspector.TryConstruct
            };


        protected override string DisplayName => "Modify";
        protected override string Category => "Design";
        protected override string Description => "Select a subset of the graphically selected design objects you would " +
                                                 "like to modify in the Project Manager";
        protected override IEnumerable<Func<VABaseInspector>> InspectorFactories => mInspectorFactories;
    }
}
