/*
 * Configures a selection inspector titled Modify, whose candidates come from a fixed list of
 * TryConstruct factories for nodes, members, plates, areas, foundations, vertices, springs,
 * cables, area embeds and sides, the various loads, moving load cases and settings. Each factory
 * shown here builds its inspector from the current selection or returns null, so kinds with
 * nothing selected yield no inspector.
 */
using System;
using System.Collections.Generic;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class ModifyInspector : SelectionInspector
    {
        public ModifyInspector() : base()
        {
        }
        
        protected override string DisplayName  => "Modify";

        protected override string Category => "Modify";

        protected override string Description =>"Select a subset of the graphically selected objects you would like to modify in the Project Manager";

        
        /// <summary>
        /// Returns the same static list to every instance, so it is built only once.
        /// </summary>
        protected override IEnumerable<Func<VABaseInspector>> InspectorFactories
        {
            get{
                return smInspectorFactories;
            }
        }

        /// <summary>
        /// Each method group is cast to Func&lt;VABaseInspector&gt; so inspectors of different
        /// derived types share one element type; adding a new inspector kind to Modify means adding
        /// its TryConstruct here.
        /// </summary>
        static readonly IEnumerable<Func<VABaseInspector>> smInspectorFactories = new List<Func<VABaseInspector>>()
            {
                (Func<VABaseInspector>)NodeInspector.TryConstruct,
                (Func<VABaseInspector>)MemberInspector.TryConstruct,
                (Func<VABaseInspector>)PlateInspector.TryConstruct,
                (Func<VABaseInspector>)AreaInspector.TryConstruct,
                (Func<VABaseInspector>)FoundationInspector.TryConstruct,
                (Func<VABaseInspector>)VertexInspector.TryConstruct,
                (Func<VABaseInspector>)SpringInspector.TryConstruct,
                (Func<VABaseInspector>)CableInspector.TryConstruct, 
                (Func<VABaseInspector>)AreaEmbedInspector.TryConstruct, 
                (Func<VABaseInspector>)AreaSideInspector.TryConstruct, 
                (Func<VABaseInspector>)NodeLoadInspector.TryConstruct,
                (Func<VABaseInspector>)PlateLoadInspector.TryConstruct,  
                (Func<VABaseInspector>)MemberLoadInspector.TryConstruct,  
                (Func<VABaseInspector>)AreaLoadInspector.TryConstruct,
                (Func<VABaseInspector>)AreaSideLoadInspector.TryConstruct,
                (Func<VABaseInspector>)MovingLoadCaseInspector.TryConstruct,
                (Func<VABaseInspector>)SettingsInspector.TryConstruct,
            };

      
    }
} 
