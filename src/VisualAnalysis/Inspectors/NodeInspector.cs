/*
 * Shows the selected nodes of the open project in a property inspector, where edits are made on
 * template copies. OnObjectsModified collects original/template pairs from the wrappers, sends any
 * changed nodes to the controller in one call, then clears the templates before the base handling
 * runs. InspectorItems places the coordinate-system property second in the list, or alone when the
 * list is empty. It adds a distance readout when exactly two nodes are selected, and that distance
 * is recomputed on each inspector-level refresh.
 */
using System.Collections.Generic;
using System.Linq;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;

namespace IXRARIX.VisualAnalysis.Inspectors
{
  public class NodeInspector : VABaseInspector<UINode>
  {
    public static NodeInspector TryConstruct()
    {
      var uiNodes = GetUINodes();
      return uiNodes.Any() ? new NodeInspector(uiNodes) : null;
    }

    private static IEnumerable<UINode> GetUINodes()
    {
      return VA.Controller.IsProjectOpen
        ? VA.Controller.Project.Model.Nodes.Where(d => d.IsSelected).Select(d => new UINode(d)).ToList()
        : Enumerable.Empty<UINode>();
    }

    public NodeInspector(IEnumerable<UINode> uiNodes) : base(uiNodes) { mSystem = new CoordinateProperty(); }

    protected override IEnumerable<UINode> GetUIObjects() { return GetUINodes(); }

    public override void OnObjectsModified()
    {
      var modifiedSet = IXRARIX.UI.Inspector.InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);
      if (modifiedSet.Count > 0)
      {
        VA.Controller.ModifyNodes(modifiedSet);
      }

      // Templates are cleared whether or not any pair was collected.
      mObjects.ForEach(o => o.ClearTemplates());
      base.OnObjectsModified();
    }

    private IXRARIX.Data.ModificationPair<Node> GetPair(UINode node)
    {
      // A node with no template yields null, which marks it as unedited.
      return node != null && node.Template != null ? new IXRARIX.Data.ModificationPair<Node>(node.WrappedNode, node.Template) : null;
    }

    protected override System.Collections.Generic.List<IXRARIX.Data.IXRARIXPropertyInfo> InspectorItems()
    {
      var items = base.InspectorItems();
      if (UpdateNodeDistance())
        items.Add(mNodeDistance);

      if (items.Count > 0)
      {
        // Index 1 puts the coordinate system directly after the first base item.
        items.Insert(1, mSystem);
      }
      else
      {
        items.Add(mSystem);
      }

      return items;
    }

    protected override void RefreshInspectorLevelItems()
    {
      UpdateNodeDistance();
      base.RefreshInspectorLevelItems();
    }

    private bool UpdateNodeDistance()
    {
      // Distance applies only to a pair; with any other count mNodeDistance is left as it was and
      // is not listed.
      if (mObjects.Count == 2)
      {
        var node1 = mObjects[0].WrappedNode;
        var node2 = mObjects[1].WrappedNode;

        // The distance is formatted as text in the large length unit, with the unit label shown.
        var distanceValue = Unit.show(ETUnit.LENGTH_LARGE_UNIT, node1.DistanceTo(node2), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
        mNodeDistance.UpdateValue(distanceValue);
        return true;
      }
      return false;
    }

    protected override bool CategoryStartsExpanded(string categoryName)
    {
      // The "Move" category always starts collapsed; every other category follows the base rule.
      return categoryName != "Move" && base.CategoryStartsExpanded(categoryName);
    }

    private readonly IXRARIX.Data.ReadOnlyPropertyInfo mNodeDistance = new IXRARIX.Data.ReadOnlyPropertyInfo("NodeDistance", "Distance", "Distance between the selected nodes", "Location", "error");
    private readonly CoordinateProperty mSystem;
  }
}
