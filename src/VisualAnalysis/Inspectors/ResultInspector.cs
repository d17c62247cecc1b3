/*
 * Selection inspector titled "Results" whose sub-inspectors come from a fixed, static list of
 * seven factory methods covering nodes, members, plates, springs, area sides, cables and result
 * cases. The base SelectionInspector consumes the list through InspectorFactories.
 */
using System;
using System.Collections.Generic;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class ResultInspector : SelectionInspector
    {
        public ResultInspector() : base()
        {
        }

        protected override string DisplayName  => "Results";

        protected override string Category => "Results";

        protected override string Description =>"Select a subset of the graphically selected objects you would like to view results for in the Project Manager";

        protected override IEnumerable<Func<VABaseInspector>> InspectorFactories
        {
            get{
                return smInspectorFactories;
            }
        }
        /// <summary>
        /// Static, so every instance shares one list, kept in the order written here.
        /// </summary>
        static readonly IEnumerable<Func<VABaseInspector>> smInspectorFactories = new List<Func<VABaseInspector>>()
            {
                (Func<VABaseInspector>)NodeResultInspector.TryConstruct,
                (Func<VABaseInspector>)MemberResultInspector.TryConstruct,
                (Func<VABaseInspector>)PlateResultInspector.TryConstruct,
                (Func<VABaseInspector>)SpringResultInspector.TryConstruct,
                (Func<VABaseInspector>)AreaSideResultInspector.TryConstruct,
                (Func<VABaseInspector>)CableResultInspector.TryConstruct, 
                (Func<VABaseInspector>)ResultCaseInspector.TryConstruct 
            };

     }
}
