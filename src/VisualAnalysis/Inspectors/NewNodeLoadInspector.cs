/*
 * Inspects the selected nodal loads of the service case currently visible in the model filter.
 * Edits are collected as original/template pairs. In just-build mode each wrapper is re-pointed at
 * its template load, and otherwise the controller modifies the loads. The constructor creates one
 * hidden read-only total row per NodeLoadType, and these rows are added to the list only when
 * several loads are selected.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public class NewNodeLoadInspector : VABaseInspector<UINewNodeLoad>
    {
        /// <summary>
        /// When true, edits stay on the wrappers and are not sent to the controller.
        /// </summary>
        bool mJustBuild;

        private readonly Dictionary<NodeLoadType, ReadOnlyPropertyInfo> mTotalLoads;

        private static IEnumerable<UINewNodeLoad> GetUINodeLoads()
        {
            var curCase = VAModelFilter.Filter.VisibleServiceCase;
            // Returns an empty sequence when no project is open or no service case is visible.
            return VA.Controller.IsProjectOpen && curCase != null
                       ? curCase.NodeLoads
                                .Where(d => d.IsSelected)
                                .Select(d => new UINewNodeLoad(d))
                                .ToList()
                       : Enumerable.Empty<UINewNodeLoad>();
        }

        public NewNodeLoadInspector(IEnumerable<UINewNodeLoad> uiNodeLoads, bool justBuild)
            : base(uiNodeLoads)
        {
            mJustBuild = justBuild;
            mTotalLoads = new Dictionary<NodeLoadType, ReadOnlyPropertyInfo>();

            // Builds one row per enum value, keyed by type; each row starts hidden.
            foreach (NodeLoadType type in System.Enum.GetValues(typeof(NodeLoadType)))
            {
                var info = new ReadOnlyPropertyInfo(type.ToString(), BaseNodeLoad<Node>.NodeLoadTypeDisplay(type), "Sum of the selected nodal loads in this direction", "Selected Totals", "error") { IsVisible = false };
                mTotalLoads.Add(type, info);
            }
        }

        protected override IEnumerable<UINewNodeLoad> GetUIObjects()
        {
            return GetUINodeLoads();
        }

        public override void OnObjectsModified()
        {
            var modificationSet = mObjects.CollectModifiedObjects(GetPair);
            if (modificationSet.Count > 0)
            {
                if (mJustBuild)
                {
                    foreach (var pair in modificationSet)
                    {
                        // Finds the wrapper holding the pair's original load; pairs with no
                        // matching wrapper are skipped.
                        UINewNodeLoad uiNewLoad = mObjects.FirstOrDefault(ui => ui.WrappedLoad == pair.Original);
                        if (uiNewLoad != null)
                            uiNewLoad.WrappedLoad = pair.Template;
                    }
                }
                else
                {
                    VA.Controller.ModifyLoads(modificationSet);
                }
            }
            else
            {
                // With no pending templates, the load helpers of all wrappers are passed to Handle
                // instead.
                mObjects.Select(o => o.UILoadHelper).Handle();
            }

            //done regardless of if collection is empty or not
            mObjects.ForEach(o => o.ClearTemplate());

            base.OnObjectsModified();
        }

        private ModificationPair<NodeLoad> GetPair(UINewNodeLoad uiLoad)
        {
            // Null when the wrapper has no template, so only edited loads produce a pair.
            return uiLoad != null && uiLoad.Template != null ? new ModificationPair<NodeLoad>(uiLoad.WrappedLoad, uiLoad.Template) : null;
        }

        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            var items = base.InspectorItems();

            // Totals are appended only for a multiple selection, like the foundation total area.
            if (mObjects.Count > 1)
            {
                foreach (var total in mTotalLoads.Values)
                    items.Add(total);
            }

            return items;
        }
    }
}
