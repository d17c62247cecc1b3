/*
 * Collects a scale factor, an increment and a choice of loads, then on Apply picks the loads,
 * refuses an empty choice or a change that would do nothing, and hands the list to the
 * controller's ScaleLoads. The same UIScaleLoads instance is passed to the base dialog and kept in
 * mData, so Apply reads whatever was edited.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;

using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using VA = IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Scales loads: each magnitude is multiplied by the factor and the increment is added, for
  /// the selected loads or all loads, through the controller's ScaleLoads.
  /// </summary>
  public class ScaleLoadsDialog : InspectorDialog
  {
    /// <summary>
    /// The factor, the increment and which loads.
    /// </summary>
    public class UIScaleLoads : UIObject
    {
      [Category("Scale Loads")]
      [DisplayName("Scale Factor")]
      [Description("Each load magnitude is multiplied by this factor.")]
      public double Factor { get; set; } = 1.0;

      [Category("Scale Loads")]
      [DisplayName("Increment")]
      [Description("Added to each load magnitude after scaling, in the load's own units.")]
      public double Increment { get; set; }

      [Category("Scale Loads")]
      [DisplayName("Selected Loads Only?")]
      [Description("Yes: only the selected loads are scaled. No: every load of the project.")]
      [BooleanText("Yes", "No")]
      public bool SelectedOnly { get; set; }
    }

    /// <summary>
    /// The choice starts at Yes when any load of the project is selected as the dialog opens, and
    /// at No otherwise.
    /// </summary>
    public ScaleLoadsDialog(Window owner)
      : this(owner, new UIScaleLoads { SelectedOnly = VA.Controller.Project.LoadManager.Loads.Any(l => l.IsSelected) })
    {
    }

    private ScaleLoadsDialog(Window owner, UIScaleLoads data)
      : base(owner, "Scale Loads", data)
    {
      mData = data;
    }

    private readonly UIScaleLoads mData;

    protected override bool Apply()
    {
      // With SelectedOnly off the predicate is true for every load, so the list is the whole
      // project.
      var loads = VA.Controller.Project.LoadManager.Loads.Where(l => !mData.SelectedOnly || l.IsSelected).ToList();
      if (loads.Count == 0)
      {
        ShowWarning(mData.SelectedOnly ? "Select the loads to scale." : "The project has no loads.");
        return false;
      }
      // An exact comparison: factor 1 and increment 0 map each magnitude m to m×1+0 = m, whereas
      // factor 1.5 with increment 2 would turn 10 into 17.
      if (mData.Factor == 1.0 && mData.Increment == 0.0)
      {
        ShowWarning("A factor of one with no increment leaves the loads as they are.");
        return false;
      }
      VA.Controller.ScaleLoads(loads, mData.Factor, mData.Increment);
      return true;
    }
  }
}
