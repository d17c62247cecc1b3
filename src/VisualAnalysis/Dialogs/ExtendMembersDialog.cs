/*
 * Lets the user extend the selected members, either up to an unselected boundary member or outward
 * by a fixed length. Opening the dialog snapshots the selected and unselected members, finds the
 * boundary that the selected lines reach soonest, and seeds the inspector fields from it. Apply
 * checks the input, builds one MemberExtender for the chosen method and hands it to the
 * controller; any failed check warns and returns false before the controller is called.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using VA = IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Extends the selected members, to meet a boundary member (by default the nearest one their
  /// lines reach) or by a length, through a MemberExtender handed to the controller's
  /// ExtendMembers.
  /// </summary>
  public class ExtendMembersDialog : InspectorDialog
  {
    /// <summary>
    /// How far the members go: to a member, or by a length.
    /// </summary>
    public class UIExtendMembers : UIObject
    {
      public enum ExtendMethod
      {
        ToMember,
        ByLength
      }

      public UIExtendMembers(IReadOnlyList<string> boundaryNames, string nearest)
      {
        mBoundaryNames = boundaryNames;
        // The nearest met boundary is preselected; without one, the first unselected member's name
        // is used, or an empty string when there are none.
        Boundary = nearest ?? boundaryNames.FirstOrDefault() ?? string.Empty;
        // ToMember is chosen only when some boundary line is met; otherwise the dialog opens on
        // ByLength.
        Method = nearest != null ? ExtendMethod.ToMember : ExtendMethod.ByLength;
      }

      private readonly IReadOnlyList<string> mBoundaryNames;

      [Category("Extend Members")]
      [DisplayName("Extend")]
      [Description("To Member: each member's far end moves to where its line meets the boundary member's line. By Length: the members' Node 2 ends move out by the length.")]
      public ExtendMethod Method { get; set; }

      [Category("Extend Members")]
      [DisplayName("Boundary Member")]
      [Description("The member to extend to; the nearest member that the selected members' lines meet is offered first.")]
      [StringComboBox]
      public string Boundary { get; set; }

      [Category("Extend Members")]
      [DisplayName("Length")]
      [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
      public double Length { get; set; }

      public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        => propertyName == nameof(Boundary) ? mBoundaryNames : base.StringDropDownOptions(propertyName);

      public override bool Visible(string propertyName, string categoryName)
      {
        // Shows only the field that the chosen method uses, so changing the method swaps which
        // field is visible.
        if (propertyName == nameof(Boundary))
          return Method == ExtendMethod.ToMember;
        if (propertyName == nameof(Length))
          return Method == ExtendMethod.ByLength;
        return base.Visible(propertyName, categoryName);
      }
    }

    /// <summary>
    /// The constructor chain builds the selected and unselected lists once and passes them both to
    /// the field data and to the base constructor, which needs the data before any body runs.
    /// </summary>
    public ExtendMembersDialog(Window owner)
      : this(owner, VA.Controller.Project.Model.Members.Where(m => m.IsSelected).ToList())
    {
    }

    private ExtendMembersDialog(Window owner, List<Member> members)
      : this(owner, members, VA.Controller.Project.Model.Members.Where(m => !m.IsSelected).ToList())
    {
    }

    private ExtendMembersDialog(Window owner, List<Member> members, List<Member> boundaries)
      : this(owner, members, boundaries, new UIExtendMembers(boundaries.Select(b => b.Name).ToList(), Nearest(members, boundaries)?.Name))
    {
    }

    private ExtendMembersDialog(Window owner, List<Member> members, List<Member> boundaries, UIExtendMembers data)
      : base(owner, "Extend Members", data)
    {
      mMembers = members;
      mBoundaries = boundaries;
      mData = data;
      mTop.Children.Add(new System.Windows.Controls.TextBlock { Text = $"{members.Count} selected member(s) will be extended.", Margin = new Thickness(0, 0, 0, 8) });
    }

    private readonly List<Member> mMembers;
    private readonly List<Member> mBoundaries;
    private readonly UIExtendMembers mData;

    /// <summary>
    /// The unselected member whose line the members' lines meet closest to their moving ends,
    /// or null when none is met.
    /// </summary>
    private static Member Nearest(List<Member> members, List<Member> boundaries)
    {
      // With no selected members there is nothing to measure, so no boundary is suggested.
      if (members.Count == 0)
        return null;
      Member best = null;
      double bestDistance = double.MaxValue;
      foreach (var boundary in boundaries)
      {
        // A zero length is passed because only the meeting points with the boundary are used here.
        var extender = new MemberExtender(members, boundary, 0);
        foreach (var m in members)
        {
          var point = extender.NewEndPoint(m);
          if (point == null)
            continue;
          // The distance is how far the moving end would travel: from Node2 when the extender
          // moves that end, else from Node1. The smallest distance over every boundary and member
          // pair wins, and a tie keeps the boundary found first because the test is strict.
          double distance = point.DistanceTo(extender.MovesEnd(m) ? m.Node2 : m.Node1);
          if (distance < bestDistance)
          {
            bestDistance = distance;
            best = boundary;
          }
        }
      }
      return best;
    }

    protected override bool Apply()
    {
      if (mMembers.Count == 0)
      {
        ShowWarning("Select the members to extend.");
        return false;
      }

      MemberExtender extender;
      if (mData.Method == UIExtendMembers.ExtendMethod.ToMember)
      {
        // Matches the chosen name against the unselected members; if names repeat, the first match
        // is taken.
        var boundary = mBoundaries.FirstOrDefault(b => b.Name == mData.Boundary);
        if (boundary == null)
        {
          ShowWarning("Choose the member to extend to.");
          return false;
        }
        extender = new MemberExtender(mMembers, boundary, 0);
        // Nothing is extended unless every selected member's line meets the boundary.
        if (mMembers.Any(m => extender.NewEndPoint(m) == null))
        {
          ShowWarning($"Not every selected member's line meets member {boundary.Name}.");
          return false;
        }
      }
      else
      {
        // Zero and negative lengths are rejected here as well as by the field's positive-value
        // unit range.
        if (mData.Length <= 0)
        {
          ShowWarning("The length must be positive.");
          return false;
        }
        // With no boundary, the extender is given only the length.
        extender = new MemberExtender(mMembers, null, mData.Length);
      }
      VA.Controller.ExtendMembers(extender);
      return true;
    }
  }
}
