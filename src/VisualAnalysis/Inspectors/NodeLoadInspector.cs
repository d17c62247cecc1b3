/*
 * Shows the selected nodal loads of the visible service case in a property inspector, plus
 * per-direction totals when more than one is selected. The constructor builds one hidden read-only
 * total for each NodeLoadType value. CalcTotalLoads superimposes the wrapped loads, formats each
 * sum in its type's unit and reveals only the nonzero ones; it runs both when items are built and
 * on inspector-level refresh. OnObjectsModified either writes edited templates straight back into
 * the wrappers (justBuild mode) or hands them to the controller. When there are no template edits,
 * it passes the wrappers' load helpers to UIUserLoadHelper instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IXRARIX.Core.Units;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.VisualAnalysis.Management.ViewModels;

namespace IXRARIX.VisualAnalysis.Inspectors
{
  public class NodeLoadInspector : VABaseInspector<UINodeLoad>
  {
    public static NodeLoadInspector TryConstruct()
    {
      var uiNodeLoads = GetUINodeLoads();
      // TryConstruct always passes false, so edits made through it go to the controller.
      return uiNodeLoads.Any() ? new NodeLoadInspector(uiNodeLoads, false) : null;
    }

    private static IEnumerable<UINodeLoad> GetUINodeLoads()
    {
      var serviceCase = VAModelFilter.Filter.VisibleServiceCase;
      return VA.Controller.IsProjectOpen && serviceCase != null
        ? serviceCase.NodeLoads.Where(d => d.IsSelected).Select(d => new UINodeLoad(d)).ToList()
        : Enumerable.Empty<UINodeLoad>();
    }

    public NodeLoadInspector(IEnumerable<UINodeLoad> uiNodeLoads, bool justBuild) : base(uiNodeLoads)
    {
      // When true, edits only replace the wrapped loads in place and are never sent to
      // VA.Controller.
      mJustBuild = justBuild;
      mTotalLoads = new Dictionary<NodeLoadType, IXRARIX.Data.ReadOnlyPropertyInfo>();
      foreach (NodeLoadType loadType in Enum.GetValues(typeof(NodeLoadType)))
      {
        var item = new IXRARIX.Data.ReadOnlyPropertyInfo(loadType.ToString(), BaseNodeLoad<Node>.NodeLoadTypeDisplay(loadType), "Sum of the selected nodal loads in this direction", "Selected Totals", "error");
        // Stays hidden until CalcTotalLoads finds a nonzero sum for this type.
        item.IsVisible = false;
        mTotalLoads.Add(loadType, item);
      }
    }

    protected override IEnumerable<UINodeLoad> GetUIObjects()
    {
      return GetUINodeLoads();
    }

    public override void OnObjectsModified()
    {
      var modifiedSet = IXRARIX.UI.Inspector.InspectorUtilites.CollectModifiedObjects(mObjects, GetPair);
      if (modifiedSet.Count > 0)
      {
        if (mJustBuild)
        {
          foreach (var pair in modifiedSet)
          {
            // Finds the wrapper by reference to the original load and swaps in the edited
            // template.
            var ul = mObjects.FirstOrDefault(ui => ui.WrappedLoad == pair.Original);
            if (ul != null)
              ul.WrappedLoad = pair.Template;
          }
        }
        else
        {
          VA.Controller.ModifyLoads(modifiedSet);
        }
      }
      else
      {
        UIUserLoadHelper.Handle<NodeLoad>(mObjects.Select(o => o.UILoadHelper));
      }
      mObjects.ForEach(o => o.ClearTemplate());
      base.OnObjectsModified();
    }

    private IXRARIX.Data.ModificationPair<NodeLoad> GetPair(UINodeLoad uiLoad)
    {
      return uiLoad != null && uiLoad.Template != null ? new IXRARIX.Data.ModificationPair<NodeLoad>(uiLoad.WrappedLoad, uiLoad.Template) : null;
    }


    protected override System.Collections.Generic.List<IXRARIX.Data.IXRARIXPropertyInfo> InspectorItems()
    {
      var items = base.InspectorItems();
      // Totals are listed only for a multi-selection.
      if (mObjects.Count > 1)
      {
        CalcTotalLoads();
        foreach (var item in mTotalLoads.Values)
          items.Add(item);
      }
      return items;
    }

    protected override void RefreshInspectorLevelItems()
    {
      CalcTotalLoads();
      base.RefreshInspectorLevelItems();
    }

    private void CalcTotalLoads()
    {
      var values = new Dictionary<NodeLoadType, double>();
      BaseNodeLoad<Node>.Superimpose(mObjects.Select(ui => ui.WrappedLoad).ToList(), values);
      foreach (var pair in mTotalLoads)
      {
        // A type absent from the superimposed values counts as zero, so its total stays hidden.
        var value = 0.0;
        var key = pair.Key;
        if (values.ContainsKey(key))
        {
          value = values[key];
        }
        var text = Unit.show(BaseNodeLoad<Node>.Unit(key), value, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
        pair.Value.UpdateValue(text);
        // For example, sums of 5 in one direction and 0 in another make only the first total
        // visible.
        pair.Value.IsVisible = !Core.Utility.DoubleUtility.IsZero(value);
      }
    }

    private bool mJustBuild;
    private readonly Dictionary<NodeLoadType, IXRARIX.Data.ReadOnlyPropertyInfo> mTotalLoads;
  }
}
