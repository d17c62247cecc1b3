using System.Linq;
using System.Windows;

using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Splits the selected members into equal parts, at a distance from an end, or at the nodes
  /// lying on them (MemberSplitter), through the controller's SplitMembers.
  /// </summary>
  public class SplitMemberDialog : InspectorDialog
  {
    public SplitMemberDialog(Window owner)
      : this(owner, new MemberSplitter(VA.Controller.Project.Model.Members.Where(m => m.IsSelected).ToList()))
    {
    }

    private SplitMemberDialog(Window owner, MemberSplitter splitter)
      : base(owner, "Split Members", splitter)
    {
      mSplitter = splitter;
      mTop.Children.Add(new System.Windows.Controls.TextBlock { Text = $"{splitter.Members.Count} selected member(s) will be split.", Margin = new Thickness(0, 0, 0, 8) });
    }

    private readonly MemberSplitter mSplitter;

    protected override bool Apply()
    {
      string error = mSplitter.IsValid();
      if (error != null)
      {
        ShowWarning(error);
        return false;
      }
      VA.Controller.SplitMembers(mSplitter);
      return true;
    }
  }
}
