/*
 * Lets the user choose one existing member design group for the ungrouped design members currently
 * selected in the project, and returns that pairing as a Result. The static AddMembersToGroup
 * method is the only way in, because the constructor is private. It refuses, with a message, when
 * no design groups exist or no ungrouped members are selected. The dialog shows two things: a
 * summary of the selected members counted by section name, and a grid of wrapped design groups.
 * Add closes the dialog with true only when exactly one group row is selected. GetResult then
 * re-reads the selection and pairs it with that group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class AddMembersToGroupDialog
    {
        #region Static Methods and Properties

        /// <summary>
        /// Each failed check shows a message and returns null, the same value the caller gets when
        /// the user cancels, so null means no change should be made.
        /// </summary>
        public static Result AddMembersToGroup()
        {
            if (!DesignDialogUtilities.HaveDesignGroups)
            {
                MainWindow.ShowMessage("Please create one or more member design groups before " +
                                       "adding members to a design group.");
                return null;
            }

            if (!HaveSelectedUngroupedMembers)
            {
                MainWindow.ShowMessage("Please select one or more ungrouped design members before " +
                                       "adding them to a design group.");
                return null;
            }

            AddMembersToGroupDialog dlg = new AddMembersToGroupDialog();

            // Only a true DialogResult from OnAddToGroup produces a Result. A cancel or a window
            // close returns null.
            return dlg.ShowDialog() == true ? dlg.GetResult() : null;
        }
        #endregion


        #region Private Fields

        #endregion


        #region Constructor

        /// <summary>
        /// Private, so callers must go through the static entry point, which guarantees design
        /// groups exist and members are selected before the summary and grid are built.
        /// </summary>
        private AddMembersToGroupDialog()
        {
            Owner = Application.Current.MainWindow;
            this.DataContext = this;           
            InitializeComponent();

            AddSelectedToListView();
            AddDesignGroupsToDataGrid();
            // Makes the chosen group row stay highlighted in dark gray when focus moves off the
            // grid, such as onto the Add button.
            mDesignGroups.Resources.Add(SystemColors.InactiveSelectionHighlightBrushKey, Brushes.DarkGray);
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Throws if no row is selected, so it is read only from GetResult after OnAddToGroup has
        /// confirmed a single selected row.
        /// </summary>
        private DesignGroup SelectedDesignGroup => ((UIDesignGroup) mDesignGroups.SelectedItem).Group;

        /// <summary>
        /// Runs the project query on every read, so the Result gets the selection as it stands when
        /// the dialog closes.
        /// </summary>
        private IEnumerable<DesignMember> SelectedMembers => SelectedUngroupedDesignMembers();

        #endregion


        #region Methods

        private void OnAddToGroup(object sender, RoutedEventArgs e)
        {
            // Assigning DialogResult closes the modal window. If zero or several rows are
            // selected, the window stays open and the message asks for a group.
            if (mDesignGroups.SelectedItems.Count == 1)
            {
                this.DialogResult = true;
                return;
            }

            MainWindow.ShowMessage("Select a design group before adding the selected members to the group.");
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private Result GetResult()
        {
            return new Result(SelectedDesignGroup, SelectedMembers);
        }

        private void AddSelectedToListView()
        {
            IEnumerable<DesignMember> list = SelectedUngroupedDesignMembers();

            // Groups the members by SectionName and counts each group, then sorts by count
            // descending and by name ascending to break ties. For example, three members of
            // section A plus one each of C and B give the order A (3), B (1), C (1).
            var summary = from member in list
                group member by member.SectionName
                into sections
                select new {Count = sections.Count(), Name = sections.Key}
                into pair
                orderby pair.Count descending, pair.Name 
                select pair;
            
            foreach (var pair in summary)
            {
                // Each entry reads "name (xcount)", so the example above lists "A (x3)", "B (x1)",
                // "C (x1)".
                mSelectedMembers.Items.Add(String.Format("{0} (x{1})", pair.Name, pair.Count));
            }
        }

        private void AddDesignGroupsToDataGrid()
        {
            // Builds one grid row per design group, in the order the project's collection yields
            // them.
            var groups = VA.Controller.Project.Design.DesignGroups;

            foreach (var designGroup in groups)
            {
                var uiGroup = new UIDesignGroup(designGroup);
                mDesignGroups.Items.Add(uiGroup);
            }
        }

        #endregion
        
        #region Private and internal Static

        /// <summary>
        /// Shared by the precondition check, the summary list and the Result, so all three see the
        /// same selection filter.
        /// </summary>
        private static IEnumerable<DesignMember> SelectedUngroupedDesignMembers() =>
            VA.Controller.Project.SelectedDesignMembers(false);

        private static bool HaveSelectedUngroupedMembers => SelectedUngroupedDesignMembers().Any();

        #endregion


        #region Nested UI Objects

        /// <summary>
        /// Grid row wrapper. Its display properties read the group and its Parameters on every
        /// access, so they show current values. The two enum columns are turned into readable text
        /// through EnumHelpers.GetNiceName.
        /// </summary>
        private class UIDesignGroup
        {
            #region Fields

            private DesignGroup mGroup;
          
            #endregion


            #region Constructors

            public UIDesignGroup(DesignGroup group)
            {
                mGroup = group;
            }

            #endregion


            #region Public Properties

            public DesignGroup Group => mGroup;        
            public string GroupName => mGroup.Name;
            public string DesignType => EnumHelpers.GetNiceName(mGroup.Parameters.DesignType);
            public string SpecLevel => EnumHelpers.GetNiceName(mGroup.Parameters.SpecLevel);
            public string SpecName => mGroup.Parameters.SpecificationName;

            #endregion
        }

        #endregion

        #region Result Object

        public class Result
        {
            #region Private Fields

            private readonly DesignGroup mDesignGroup;
            private readonly IEnumerable<DesignMember> mSelectedMembers;

            #endregion

            #region Constructors

            /// <summary>
            /// The emptiness assertion enumerates the sequence once. It is then kept as passed in,
            /// and GroupMembers hands back that same sequence.
            /// </summary>
            public Result(DesignGroup designGroup, IEnumerable<DesignMember> selectedMembers)
            {
                Debugging.AssertObject(designGroup, "designGroup sent to AddMembersToDesignGroup");
                Debugging.AssertObject(selectedMembers, "selectedMembers sent to AddMembersToDesignGroup");
                Debugging.AssertCondition(selectedMembers.Any(),
                    "selectedMembers sent to AddMembersToDesignGroup");

                mDesignGroup = designGroup;
                mSelectedMembers = selectedMembers;
            }

            #endregion

            #region Public Properties

            public DesignGroup DesignGroup => mDesignGroup;
            public IEnumerable<DesignMember> GroupMembers => mSelectedMembers;

            #endregion
        }

        #endregion
    }
}
