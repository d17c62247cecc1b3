/*
 * Splits the cables that are selected when the dialog opens into a chosen number of equal parts.
 * Apply builds a CableSplitter from that list and the count, and calls the controller's SplitCable
 * only when the splitter's IsValid returns no error message.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;

using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Splits the selected cables into equal parts (CableSplitter), through the controller's
  /// SplitCable.
  /// </summary>
  public class SplitCableDialog : InspectorDialog
  {
    /// <summary>
    /// The number of parts to split each cable into.
    /// </summary>
    public class UISplitCable : UIObject
    {
      [Category("Split Cables")]
      [DisplayName("Number of Parts")]
      [Description("Each selected cable is split into this many equal parts; each part keeps its share of the unstressed length.")]
      [IntValueRange(2)]
      public int Parts { get; set; } = 2;
    }

    public SplitCableDialog(Window owner)
      : this(owner, new UISplitCable())
    {
    }

    private SplitCableDialog(Window owner, UISplitCable data)
      : base(owner, "Split Cables", data)
    {
      mData = data;
      // The selection is taken once, here, so Apply works on these cables even if the selection
      // changes later; a count of zero is left for IsValid to judge.
      mCables = VA.Controller.Project.Model.Cables.Where(c => c.IsSelected).ToList();
      // The count is fixed when the dialog opens and is not refreshed.
      mTop.Children.Add(new System.Windows.Controls.TextBlock { Text = $"{mCables.Count} selected cable(s) will be split.", Margin = new Thickness(0, 0, 0, 8) });
    }

    private readonly UISplitCable mData;
    private readonly System.Collections.Generic.List<Cable> mCables;

    protected override bool Apply()
    {
      var splitter = new CableSplitter(mCables, mData.Parts);
      string error = splitter.IsValid();
      if (error != null)
      {
        ShowWarning(error);
        return false;
      }
      VA.Controller.SplitCable(splitter);
      return true;
    }
  }
}
