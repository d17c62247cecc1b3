/*
 * Lets the user pick one existing connection group for the connections currently selected in the
 * project, and returns that choice to the caller as a Result. The static AddMembersToGroup entry
 * point first checks that connection groups exist and that ungrouped connections are selected.
 * Only then does it open the modal dialog, which fills its grid with one row wrapper per project
 * connection group. The Add button closes the dialog with a true result only when exactly one row
 * is selected. GetResult then pairs that group with a fresh read of the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using IXRARIX.Core.Utility;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class AddConnectionToGroupDialog
    {
        #region Static Methods and Properties

        /// <summary>
        /// Returns null when a precondition fails, after showing a message, and also when the user
        /// cancels or closes the window, so the caller cannot tell these cases apart and should
        /// treat null as nothing to do.
        /// </summary>
        public static Result AddMembersToGroup()
        {
            if (!DesignDialogUtilities.HaveConnectionGroups)
            {
                MainWindow.ShowMessage("Please create one or more connection design groups before " +
                                       "adding connections to a group.");
                return null;
            }

            if (!HaveSelectedUngroupedConnections)
            {
                MainWindow.ShowMessage("Please select one or more ungrouped connections before " +
                                       "adding them to a connection group.");
                return null;
            }

            AddConnectionToGroupDialog dlg = new AddConnectionToGroupDialog();

            // ShowDialog returns a nullable bool. Only an explicit true, set by OnAddToGroup,
            // builds a Result, while false from OnCancel or null from closing the window yields
            // null.
            return dlg.ShowDialog() == true ? dlg.GetResult() : null;
        }

        #endregion


        #region Private Fields

        #endregion


        #region Constructor

        public AddConnectionToGroupDialog()
        {
            Owner = Application.Current.MainWindow;
            this.DataContext = this;           
            InitializeComponent();          

            AddCxnGroupsToDataGrid();
            // Keeps the selected row visibly highlighted in dark gray after the grid loses
            // keyboard focus, for example when the user moves to the Add button.
            mCxnGroups.Resources.Add(SystemColors.InactiveSelectionHighlightBrushKey, Brushes.DarkGray);
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// The cast and dereference assume a row is selected, which OnAddToGroup checks before it
        /// lets the dialog close with true.
        /// </summary>
        private ConnectionGroup SelectedCxnGroup => ((UICxnGroup) mCxnGroups.SelectedItem).Group;

        /// <summary>
        /// Calls the project query each time it is read, so the result reflects the selection at
        /// the moment GetResult runs, not a list captured when the dialog opened.
        /// </summary>
        private IEnumerable<Connection> SelectedCxns => SelectedUngroupedConnections();

        #endregion


        #region Methods

        private void OnAddToGroup(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window and becomes the ShowDialog return
            // value. With zero rows or several rows selected, the dialog stays open and shows the
            // message instead.
            if (mCxnGroups.SelectedItems.Count == 1)
            {
                this.DialogResult = true;
                return;
            }

            MainWindow.ShowMessage("Select a connection group before adding the selected connections to " +
                                   "the group.");
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Call only after ShowDialog has returned true, because SelectedCxnGroup needs a selected
        /// row.
        /// </summary>
        private Result GetResult()
        {
            return new Result(SelectedCxnGroup, SelectedCxns);
        }

        /// <summary>
        /// Adds one wrapper per group, in the order the project's collection enumerates them.
        /// </summary>
        private void AddCxnGroupsToDataGrid()
        {
            var groups = VA.Controller.Project.Design.ConnectionGroups;

            foreach (var cxnGroup in groups)
            {
                var uiGroup = new UICxnGroup(cxnGroup);
                mCxnGroups.Items.Add(uiGroup);
            }
        }

        #endregion


        #region Private and internal Static

        /// <summary>
        /// Both the HaveSelectedUngroupedConnections precondition and the dialog's Result read the
        /// selection through this single call, so they apply the same filter.
        /// </summary>
        private static IEnumerable<Connection> SelectedUngroupedConnections() =>
            VA.Controller.Project.SelectedConnections(false);

        private static bool HaveSelectedUngroupedConnections => SelectedUngroupedConnections().Any();

        #endregion


        #region Nested UI Objects

        /// <summary>
        /// Row object for the group grid. It holds the group reference, and its display properties
        /// read the group on each access.
        /// </summary>
        private class UICxnGroup
        {
            #region Fields

            private ConnectionGroup mGroup;
          
            #endregion


            #region Constructors

            public UICxnGroup(ConnectionGroup group)
            {
                mGroup = group;
            }

            #endregion


            #region Public Properties

            public ConnectionGroup Group => mGroup;
            public string CxnGroupName => mGroup.Name;
            public string CxnType => ConnectionEnums.Name(mGroup.ConnectionType);
            public int CxnGroupCount => mGroup.Count;

            #endregion
        }

        #endregion

        #region Result Object

        public class Result
        {
            #region Private Fields

            private readonly ConnectionGroup mDesignGroup;
            private readonly IEnumerable<Connection> mSelectedCxns;

            #endregion

            #region Constructors

            /// <summary>
            /// The emptiness assertion enumerates the sequence once. The sequence is then stored as
            /// passed in, so later readers of GroupConnections enumerate it again.
            /// </summary>
            public Result(ConnectionGroup cxnGroup, IEnumerable<Connection> selectedCxns)
            {
                Debugging.AssertObject(cxnGroup, "cxnGroup sent to AddConnectionToGroup Dialog");
                Debugging.AssertObject(selectedCxns, "selectedCxns sent to AddConnectionToGroup Dialog");
                Debugging.AssertCondition(selectedCxns.Any(),
                    "selectedCxns sent to AddConnectionToGroup Dialog");

                mDesignGroup = cxnGroup;
                mSelectedCxns = selectedCxns;
            }

            #endregion

            #region Public Properties

            public ConnectionGroup ConnectionGroup => mDesignGroup;
            public IEnumerable<Connection> GroupConnections => mSelectedCxns;

            #endregion
        }

        #endregion
    }
}
