/*
 * Builds the dialog that adds plate loads to the currently selected plates in the chosen load
 * case. A static template load, seeded in the static constructor and replaced after each
 * successful add, supplies the starting values for every selected plate. The inspector holds
 * UIPlateLoad wrappers, and GetCurrentLoads reads their wrapped loads back out both for adding and
 * for rebuilding when the load case changes.
 */
#pragma warning disable CS0105, CS0108, CS1572, CS1573, CS1574, CS1587, CS1591

using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Inspectors;
using IXRARIX.VisualAnalysis.Management.ViewModels.Loads;
using IXRARIX.VisualAnalysis.Management;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  public class PlateLoadDialog : LoadDialog
  {
    /// <summary>
    /// Static, so it is shared by every instance of this dialog: values from the last added load
    /// carry over to the next dialog opened in the same process.
    /// </summary>
    private static IXRARIX.VisualAnalysis.Data.Loads.PlateLoad mLoadTemplate;

    static PlateLoadDialog()
    {
      PlateLoadDialog.mLoadTemplate = new IXRARIX.VisualAnalysis.Data.Loads.PlateLoad();
      PlateLoadDialog.mLoadTemplate.LoadType = IXRARIX.VisualAnalysis.Data.Loads.PlateLoadType.Uniform;
      // The default is a Uniform load with the same negative pressure at nodes 0 through 3.
      PlateLoadDialog.mLoadTemplate.SetNodePressure(0, -0.0006944444444444445);
      PlateLoadDialog.mLoadTemplate.SetNodePressure(1, -0.0006944444444444445);
      PlateLoadDialog.mLoadTemplate.SetNodePressure(2, -0.0006944444444444445);
      PlateLoadDialog.mLoadTemplate.SetNodePressure(3, -0.0006944444444444445);
    }

    public PlateLoadDialog(System.Windows.Window owner)
      : base(owner)
    {
      this.Title = "Add Plate Load(s)";
      // Creates one inspector row per selected plate, each started from a copy of the template and
      // parented to the selected case.
      this.mInspector.Inspector = new PlateLoadInspector(PlateLoadDialog.SelectedPlates.Select<IXRARIX.VisualAnalysis.Data.Structure.Plate, UIPlateLoad>(n => new UIPlateLoad(this.GetInitialLoad(n))), true);
    }

    protected override bool AddLoads()
    {
      // When the controller refuses the loads this returns false and the template is left as it
      // was.
      if (!VA.Controller.AddLoads<IXRARIX.VisualAnalysis.Data.Loads.PlateLoad>(this.GetCurrentLoads(), this.SelectedCase))
        return false;
      // Only the first current load becomes the new template, so its values seed the next dialog.
      PlateLoadDialog.UpdatePersistance(Enumerable.FirstOrDefault<IXRARIX.VisualAnalysis.Data.Loads.PlateLoad>(this.GetCurrentLoads()));
      return true;
    }

    protected override void OnSelectedCaseChanged()
    {
      // Returns early while no inspector exists, because ResetProjectReferences casts the
      // inspector and reads its objects.
      if (this.mInspector?.Inspector == null)
        return;
      this.ResetProjectReferences();
    }

    protected override void ResetProjectReferences()
    {
      base.ResetProjectReferences();
      // Captured before the inspector is replaced below, since GetCurrentLoads reads from the
      // inspector being rebuilt.
      List<IXRARIX.VisualAnalysis.Data.Loads.PlateLoad> currentLoads = this.GetCurrentLoads();
      List<UIPlateLoad> uiPlateLoadList = new List<UIPlateLoad>();
      // Rebuilds only selected plates that already have a load here; others are skipped. For
      // example, loads for plates 1 and 2 with plates 2 and 3 now selected leave just plate 2's
      // load.
      foreach (IXRARIX.VisualAnalysis.Data.Structure.Plate selectedPlate in PlateLoadDialog.SelectedPlates)
      {
        IXRARIX.VisualAnalysis.Data.Structure.Plate plate = selectedPlate;
        IXRARIX.VisualAnalysis.Data.Loads.PlateLoad rebuiltLoad;
        if (currentLoads.FirstOrDefault<IXRARIX.VisualAnalysis.Data.Loads.PlateLoad>(l => l.Plate.ID == plate.ID) is IXRARIX.VisualAnalysis.Data.Loads.PlateLoad matchingLoad)
        {
          // Rebuilt from the matching load and the plate, then re-parented so it belongs to the
          // newly selected case.
          rebuiltLoad = new IXRARIX.VisualAnalysis.Data.Loads.PlateLoad(matchingLoad, plate);
          rebuiltLoad.Parent = this.SelectedCase;
        }
        else
          continue;
        uiPlateLoadList.Add(new UIPlateLoad(rebuiltLoad));
      }
      this.mInspector.Inspector = new PlateLoadInspector(uiPlateLoadList, true);
    }

    /// <summary>
    /// Filters the model's plates on IsSelected each time it is read, returning a list snapshot.
    /// </summary>
    private static IEnumerable<IXRARIX.VisualAnalysis.Data.Structure.Plate> SelectedPlates => Enumerable.ToList<IXRARIX.VisualAnalysis.Data.Structure.Plate>(Enumerable.Where<IXRARIX.VisualAnalysis.Data.Structure.Plate>(VA.Controller.Project.Model.Plates, n => n.IsSelected));

    private List<IXRARIX.VisualAnalysis.Data.Loads.PlateLoad> GetCurrentLoads()
    {
      // Assumes the inspector is a PlateLoadInspector; any other inspector type makes the cast
      // throw.
      return Enumerable.ToList<IXRARIX.VisualAnalysis.Data.Loads.PlateLoad>(Enumerable.Select<UIPlateLoad, IXRARIX.VisualAnalysis.Data.Loads.PlateLoad>(((PlateLoadInspector) this.mInspector.Inspector).UIObjects, ui => ui.WrappedLoad));
    }

    private static void UpdatePersistance(IXRARIX.VisualAnalysis.Data.Loads.PlateLoad load)
    {
      PlateLoadDialog.mLoadTemplate = new IXRARIX.VisualAnalysis.Data.Loads.PlateLoad(load);
    }

    private IXRARIX.VisualAnalysis.Data.Loads.PlateLoad GetInitialLoad(
      IXRARIX.VisualAnalysis.Data.Structure.Plate plate)
    {
      // Each plate gets its own load built from the template, with Parent set to the case selected
      // at that moment.
      return new IXRARIX.VisualAnalysis.Data.Loads.PlateLoad(PlateLoadDialog.mLoadTemplate, plate)
      {
        Parent = this.SelectedCase
      };
    }
  }
}
