/*
 * Shows a modal dialog where the user names a new design group, picks its design type and chooses
 * which ungrouped design members of the project join it. CreateDesignGroup first checks that
 * ungrouped members exist and then builds the dialog. The constructor fills a grid with every
 * member that has no group and pre-selects the members already selected in the project. Name and
 * type are edited through an inspector bound to a UIDesignGroupInfo, whose defaults come from
 * project state. Pressing create checks the name and the selection before closing, and only a true
 * dialog result yields a Result holding the name, type and members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.Design.Members;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Interaction logic for CreateDesignGroupDialog.xaml
  /// </summary>
  public partial class CreateDesignGroupDialog
  {
    #region Public Methods

    public static Result CreateDesignGroup()
    {
      // The early return avoids opening a dialog with an empty grid, and the caller gets null, the
      // same as a cancel.
      if (!HaveUngroupedMembers)
      {
        MainWindow.ShowMessage("There are no un-grouped members to create a design group with.");

        return null;
      }

      var result = new CreateDesignGroupDialog();

      // ShowDialog returns a nullable bool, so only an explicit true builds a result; closing the
      // window any other way returns null.
      return result.ShowDialog() == true ? result.GetResult() : null;
    }

    #endregion Public Methods

    #region Private Constructors

    private CreateDesignGroupDialog()
    {
      // The group info must exist before the inspector is attached below, and it reads the project
      // for its default name and type.
      mDesignGroupInfo = new UIDesignGroupInfo();

      Owner = Application.Current.MainWindow;
      DataContext = this;

      InitializeComponent();

      // The grid is filled after InitializeComponent because the grid is created by that call.
      AddMembersToDataGrid();

      // This keeps selected rows highlighted in dark gray when the grid loses focus, because that
      // key sets the brush for an inactive selection.
      mUngroupedMembers.Resources.Add(SystemColors.InactiveSelectionHighlightBrushKey, System.Windows.Media.Brushes.DarkGray);

      mCreateDesignGroupInspector.Inspector = new SingleInspector(mDesignGroupInfo);
      mCreateDesignGroupInspector.NameWidth = 100;
    }

    #endregion Private Constructors

    #region Private Properties

    private string GroupName { get { return mDesignGroupInfo.Name; } }
    private MemberDesignType GroupType { get { return mDesignGroupInfo.Type; } }
    /// <summary>
    /// This is re-evaluated from the grid's current SelectedItems on each read, so it reflects the
    /// selection at the moment it is used.
    /// </summary>
    private IEnumerable<DesignMember> GroupMembers { get { return mUngroupedMembers.SelectedItems.OfType<UngroupedDesignMember>().Select(m => m.Member); } }

    #endregion Private Properties

    #region Private Methods

    private void OnCreateGroup(object sender, RoutedEventArgs e)
    {
      // The && short-circuits, so an invalid name shows only its own message. Setting DialogResult
      // closes the modal dialog.
      if (GroupNameIsOkay() && MembersAreSelected())
        DialogResult = true;
    }

    private void OnCancel(object sender, RoutedEventArgs e)
    {

      DialogResult = false;
    }

    private bool GroupNameIsOkay()
    {
      if (Project.Design.ValidateMemberGroupName(GroupName))
      {
        return true;
      }

      MainWindow.ShowMessage($"The group name \"{GroupName}\" is not valid, please try a different name.");

      return false;
    }

    private bool MembersAreSelected()
    {
      // This tests SelectedCells, while GroupMembers reads SelectedItems.
      if(mUngroupedMembers.SelectedCells.Any())
      {
        return true;
      }

      MainWindow.ShowMessage($"Make sure you have at least one member selected before creating the design group.");

      return false;
    }

    private Result GetResult()
    {
      // This guard matches the Result constructor's assertions and returns null instead of
      // building a Result with a blank name or no members.
      if (string.IsNullOrWhiteSpace(GroupName) || !GroupMembers.Any())
        return null;

      return new Result(GroupName, GroupType, GroupMembers);
    }

    private void AddMembersToDataGrid()
    {
      foreach (var m in GetUngroupedMembers())
      {
        var ungroupedMember = new UngroupedDesignMember(m);

        mUngroupedMembers.Items.Add(ungroupedMember);
        // Members already selected in the project start out selected in the grid.
        if(m.IsSelected)
          mUngroupedMembers.SelectedItems.Add(ungroupedMember);

      }
    }

    private static IEnumerable<DesignMember> GetUngroupedMembers()
    {
      // A member counts as ungrouped when FindGroup returns null for it, and the query is
      // evaluated lazily.
      return Project.Design.DesignMembers.Where(m => FindDesignGroup(m) == null);  
    }

    private static DesignGroup FindDesignGroup(DesignMember m)
    {
      return Project.Design.FindGroup(m);
    }

    private static bool HaveUngroupedMembers => Project.Design.HaveUngroupedMembers;

    private static IReadOnlyVAProject Project => Controller.Project;

    #endregion Private Methods

    #region Private Fields

    private readonly UIDesignGroupInfo mDesignGroupInfo;

    #endregion Private Fields

    #region Private Classes

    private class UIDesignGroupInfo : UIObject
    {
      #region Public Properties

      [Description("Enter the name to use for the design group."), DisplayName("Name"), Category("Information")]
      public string Name { get => mName; set => mName = value; }

      [Category("Information"), DisplayName("Type"), Description("Select the type of design group you would like to create.")]
      public MemberDesignType Type { get => mType; set => mType = value; }

      /// <summary>
      /// Only the Type property uses the restricted map, and every other property falls back to the
      /// base converter.
      /// </summary>
      public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
      {
        if (propertyName == nameof(Type))
          return mTypeMap.Value;

        return base.EnumConverter(propertyName);
      }

      #endregion Public Properties

      #region Public Constructors

      public UIDesignGroupInfo()
      {
        mName = Project.Design.NextMemberGroupName();

        // The first selected design member, if there is one, proposes the type through
        // AutoGroup.BestType using the license level and vertical direction. With no selection the
        // type is Unknown.
        mType = Project.SelectedDesignMembers(false).FirstOrDefault()?.Map(designMember => AutoGroup.BestType(designMember, LicenseeInformation.VAHasAdvanced, Project.Criteria.VerticalDirection)) ?? MemberDesignType.Unknown;
      }

      #endregion Public Constructors

      #region Private Fields

      private string mName;
      private MemberDesignType mType;

      /// <summary>
      /// The map is built once on first use and shared by all instances. It lists only supported
      /// types, keyed by their display names.
      /// </summary>
      private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mTypeMap = MakeLazyMap(ParameterFactory.Types.Where(t => DesignController.IsSupported(t)), t => ParameterFactory.Name(t));

      #endregion Private Fields
    };

    private class UngroupedDesignMember
    {
      #region Public Properties

      public DesignMember Member => mMember;
      public string MemberName => mMember.Name;
      public string SectionName => mMember.SectionName;

      /// <summary>
      /// Database sections show their category path, and any other section shows "Parametric".
      /// </summary>
      public string Category => mMember.Section is DB_Base ? ((DB_Base)mMember.Section).CategoryPath : "Parametric";

      #endregion Public Properties

      #region Public Constructors

      public UngroupedDesignMember(DesignMember member)
      {
        mMember = member;
      }

      #endregion Public Constructors

      #region Private Fields

      private DesignMember mMember;

      #endregion Private Fields
    }

    public class Result
    {
      #region Public Properties

      public string GroupName => mGroupName;
      public MemberDesignType GroupType => mGroupType;
      public IEnumerable<DesignMember> GroupMembers => mGroupMembers;

      #endregion Public Properties

      #region Public Constructors

      public Result(string groupName, MemberDesignType designType, IEnumerable<DesignMember> groupMembers)
      {
        Debugging.AssertCondition(!string.IsNullOrWhiteSpace(groupName), "groupName sent to CreateDesignGroupResult");
        Debugging.AssertObject(groupMembers, "groupMembers sent to CreateDesignGroupResult");
        Debugging.AssertCondition(groupMembers.Any(), "groupMembers sent to CreateDesignGroupResult");

        mGroupName = groupName;
        mGroupType = designType;

        // ToList evaluates the members now, so later changes to the grid selection behind the lazy
        // query passed in do not alter this result.
        mGroupMembers = groupMembers.ToList();
      }

      #endregion Public Constructors

      #region Private Fields

      private readonly string mGroupName;

      private readonly MemberDesignType mGroupType;

      private readonly IEnumerable<DesignMember> mGroupMembers;

      #endregion Private Fields
    }
    #endregion Private Classes

  }
}
