/*
 * Builds one node load for each selected node and shows the loads in an inspector for editing.
 * Every new load starts as a copy of a static template that all instances share. On add, each UI
 * load becomes one or more NodeLoad objects. User loads pass through unchanged, grouped types
 * split into one load per nonzero X, Y or Z component, and single-direction force types become one
 * load. The list goes to the controller for the selected case, and on success its first entry
 * becomes the template. Changing the case first passes the case to every UI load, then rebuilds
 * the loads against the current node objects by ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Inspectors;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public class NodeLoadDialog : LoadDialog
    {
        /// <summary>
        /// Shared by every instance. The static constructor sets it, and UpdatePersistance replaces
        /// it after each successful add.
        /// </summary>
        private static NodeLoad mLoadTemplate;

        public NodeLoadDialog(Window owner)
            : base(owner)
        {
            Title = "Add Node Load(s)";
            // One UI load per selected node, each starting from the template.
            mInspector.Inspector = new NewNodeLoadInspector(SelectedNodes.Select(m => new UINewNodeLoad(GetInitialLoad(m))), true);
        }

        protected override bool AddLoads()
        {
            var loads = GetCurrentLoads();
            // An empty list, such as one where every component is zero, skips the controller call
            // entirely.
            if (loads.Count > 0)
            {
                if (VA.Controller.AddLoads(loads, SelectedCase))
                {
                    // The list is built again from the inspector, and its first entry is handed to
                    // UpdatePersistance.
                    UpdatePersistance(GetCurrentLoads().FirstOrDefault());
                }
            }
            return true;
        }

        protected override void OnSelectedCaseChanged()
        {
            // Skipped until the inspector holds content, because the update loop and the rebuild
            // both work on it.
            if (mInspector != null && mInspector.Inspector != null)
            {
                foreach (var load in GetCurrentUILoads())
                    load.UpdateLoadCase(SelectedCase);

               // Runs after the case update, so the rebuilt loads are made from values that
               // already carry the new case.
               ResetProjectReferences();
            }
        }

        protected override void ResetProjectReferences()
        {
            base.ResetProjectReferences();

            // The edited loads are read before the inspector is replaced, so their values survive
            // the rebuild.
            var list = GetCurrentUILoads().Select(ui => ui.WrappedLoad).ToList();
            var replacement = new List<UINewNodeLoad>();

            foreach (var node in SelectedNodes)
            {
                // Matched by node ID. A selected node with no matching load gets no load, and a
                // load whose node is no longer selected is dropped.
                var match = list.FirstOrDefault(l => l.Node.ID == node.ID);
                if (match != null)
                {
                    // Copies the matched load's values onto the current node object and attaches
                    // it to the current case.
                    var load = new NodeLoad(match, node) { Parent = SelectedCase };
                    replacement.Add(new UINewNodeLoad(load));
                }
            }

            mInspector.Inspector = new NewNodeLoadInspector(replacement, true);
        }

        private static IEnumerable<Node> SelectedNodes
        {
            // Queried again on each access, so it reflects the current selection.
            get { return VA.Controller.Project.Model.Nodes.Where(n => n.IsSelected); }
        }

        private List<NodeLoad> GetCurrentLoads()
        {
            var loads = new List<NodeLoad>();
            // Each UI object can give zero, one or up to three loads, depending on its user flag,
            // its base type and which of its components are nonzero.
            foreach (var ui in ((NewNodeLoadInspector)mInspector.Inspector).UIObjects)
            {
                var load = ui.WrappedLoad;
                // User loads are added as they are, without any splitting by component.
                if (load.IsUserLoad)
                {
                    loads.Add(load);
                    continue;
                }

                switch (ui.Type)
                {
                    case UINewNodeLoad.NodeLoadBaseType.Force:
                        // Each nonzero component becomes its own load with that component's
                        // magnitude and direction. For example, X=5, Y=0 and Z=-2 give a ForceX of
                        // 5 and a ForceZ of -2, and all zero gives nothing.
                        if (ui.MagnitudeX != 0)
                        {
                            // A clone per direction, so the split loads are separate objects made
                            // from the same wrapped load.
                            var directionLoad = (NodeLoad)load.Clone();
                            directionLoad.Magnitude = ui.MagnitudeX;
                            directionLoad.Type = NodeLoadType.ForceX;
                            loads.Add(directionLoad);
                        }
                        if (ui.MagnitudeY != 0)
                        {
                            var directionLoad = (NodeLoad)load.Clone();
                            directionLoad.Magnitude = ui.MagnitudeY;
                            directionLoad.Type = NodeLoadType.ForceY;
                            loads.Add(directionLoad);
                        }
                        if (ui.MagnitudeZ != 0)
                        {
                            var directionLoad = (NodeLoad)load.Clone();
                            directionLoad.Magnitude = ui.MagnitudeZ;
                            directionLoad.Type = NodeLoadType.ForceZ;
                            loads.Add(directionLoad);
                        }
                        break;

                    case UINewNodeLoad.NodeLoadBaseType.Moment:
                        // Moments split by component in the same way as forces.
                        if (ui.MagnitudeX != 0)
                        {
                            var directionLoad = (NodeLoad)load.Clone();
                            directionLoad.Magnitude = ui.MagnitudeX;
                            directionLoad.Type = NodeLoadType.MomentX;
                            loads.Add(directionLoad);
                        }
                        if (ui.MagnitudeY != 0)
                        {
                            var directionLoad = (NodeLoad)load.Clone();
                            directionLoad.Magnitude = ui.MagnitudeY;
                            directionLoad.Type = NodeLoadType.MomentY;
                            loads.Add(directionLoad);
                        }
                        if (ui.MagnitudeZ != 0)
                        {
                            var directionLoad = (NodeLoad)load.Clone();
                            directionLoad.Magnitude = ui.MagnitudeZ;
                            directionLoad.Type = NodeLoadType.MomentZ;
                            loads.Add(directionLoad);
                        }
                        break;

                    case UINewNodeLoad.NodeLoadBaseType.Rotation:
                        // Rotations split by component in the same way as forces.
                        if (ui.MagnitudeX != 0)
                        {
                            var directionLoad = (NodeLoad)load.Clone();
                            directionLoad.Magnitude = ui.MagnitudeX;
                            directionLoad.Type = NodeLoadType.RotationX;
                            loads.Add(directionLoad);
                        }
                        if (ui.MagnitudeY != 0)
                        {
                            var directionLoad = (NodeLoad)load.Clone();
                            directionLoad.Magnitude = ui.MagnitudeY;
                            directionLoad.Type = NodeLoadType.RotationY;
                            loads.Add(directionLoad);
                        }
                        if (ui.MagnitudeZ != 0)
                        {
                            var directionLoad = (NodeLoad)load.Clone();
                            directionLoad.Magnitude = ui.MagnitudeZ;
                            directionLoad.Type = NodeLoadType.RotationZ;
                            loads.Add(directionLoad);
                        }
                        break;

                    case UINewNodeLoad.NodeLoadBaseType.Settlement:
                        // Settlements split by component in the same way as forces.
                        if (ui.MagnitudeX != 0)
                        {
                            var directionLoad = (NodeLoad)load.Clone();
                            directionLoad.Magnitude = ui.MagnitudeX;
                            directionLoad.Type = NodeLoadType.SettlementX;
                            loads.Add(directionLoad);
                        }
                        if (ui.MagnitudeY != 0)
                        {
                            var directionLoad = (NodeLoad)load.Clone();
                            directionLoad.Magnitude = ui.MagnitudeY;
                            directionLoad.Type = NodeLoadType.SettlementY;
                            loads.Add(directionLoad);
                        }
                        if (ui.MagnitudeZ != 0)
                        {
                            var directionLoad = (NodeLoad)load.Clone();
                            directionLoad.Magnitude = ui.MagnitudeZ;
                            directionLoad.Type = NodeLoadType.SettlementZ;
                            loads.Add(directionLoad);
                        }
                        break;

                    case UINewNodeLoad.NodeLoadBaseType.ForceX:
                        // The single-direction types set the type and magnitude on the wrapped
                        // load itself and add it without cloning. In all three cases the magnitude
                        // is read from MagnitudeX.
                        load.Type = NodeLoadType.ForceX;
                        load.Magnitude = ui.MagnitudeX;
                        loads.Add(load);
                        break;

                    case UINewNodeLoad.NodeLoadBaseType.ForceY:
                        load.Type = NodeLoadType.ForceY;
                        load.Magnitude = ui.MagnitudeX;
                        loads.Add(load);
                        break;

                    case UINewNodeLoad.NodeLoadBaseType.ForceZ:
                        load.Type = NodeLoadType.ForceZ;
                        load.Magnitude = ui.MagnitudeX;
                        loads.Add(load);
                        break;
                }
            }

            return loads;
        }

        private IEnumerable<UINewNodeLoad> GetCurrentUILoads()
        {
            // Gives an empty sequence when there is no inspector or no content, so callers can
            // loop without null checks.
            return mInspector == null || mInspector.Inspector == null ? Enumerable.Empty<UINewNodeLoad>() : ((NewNodeLoadInspector)mInspector.Inspector).UIObjects;
        }
       
        static NodeLoadDialog()
        {
            // Defaults used until the first successful add replaces the template.
            mLoadTemplate = new NodeLoad()
            {
                Type = NodeLoadType.ForceY,
                Magnitude = -10
            };
        }

        private static void UpdatePersistance(NodeLoad load)
        {
            // Each dialog opened after this starts its loads from the values of the given load.
            mLoadTemplate = new NodeLoad(load);
        }
        private NodeLoad GetInitialLoad(Node node)
        {
            // The type is taken from the template, so the dialog opens from the last added values.
            var load = new NodeLoad(mLoadTemplate, node) { Parent = SelectedCase };
            // Every selected node gets the same values, since unlike member loads there is no
            // length to fit.
            return load;
        }
    }
}
