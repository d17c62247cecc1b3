/*
 * Shows a modal dialog where the user picks a group name, a connection type and some connections
 * not yet in any group, and returns those choices as a Result. CreateConnectionGroup checks that a
 * project is open, that connection design is enabled and that at least one ungrouped connection is
 * valid for some type before showing the dialog. The inspector edits a UIConnectionGroupInfo and
 * is given AddCxnsToDataGrid as its callback, which refills the grid with candidates for the
 * chosen type. Create checks the name and the selection before closing with true, and GetResult
 * then builds the Result from the selected grid rows.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using static IXRARIX.Core.Utility.Debugging;
using static IXRARIX.Core.Utility.FunctionalExtensions;

using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class CreateConnectionGroupDialog : Window
    {
        #region Private Fields

        private readonly UIConnectionGroupInfo mCxnGroupInfo;
        /// <summary>
        /// Starts as null, so the first AddCxnsToDataGrid call always fills the grid.
        /// </summary>
        private CxnType?                       mLastType;

        #endregion

        #region static Methods

        public static Result CreateConnectionGroup()
        {
            // Every early exit returns null, which callers get in the same way as a cancelled
            // dialog.
            if (!VA.Controller.IsProjectOpen) return null;

            if (!VA.Controller.Project.Criteria.EnableConnectionDesign)
            {
                MainWindow.ShowMessage("Please enable connection design in the project settings first.");
                return null;
            }

            // Checks every connection type, so the dialog opens even if the default type itself
            // has no candidates.
            if (!AnyCandidates())
            {
                MainWindow.ShowMessage("There are no un-grouped connections to create a connection group with.");
                return null;
            }

            var dialog = new CreateConnectionGroupDialog();

            // ShowDialog returns a nullable bool; only true gives a result, while false from
            // Cancel or null both give null.
            return dialog.ShowDialog() == true ? dialog.GetResult() : null;
        }

        #endregion

        #region Constructor

        public CreateConnectionGroupDialog()
        {
            mCxnGroupInfo = new UIConnectionGroupInfo();
            Owner         = Application.Current.MainWindow;
            DataContext   = this;

            // Must run before AddCxnsToDataGrid, because the named grid and inspector controls are
            // assigned here.
            InitializeComponent();

            AddCxnsToDataGrid();

            // Keeps selected rows shown in dark gray when the grid loses focus, for example while
            // the user edits in the inspector.
            mUngroupedCxns.Resources.Add(SystemColors.InactiveSelectionHighlightBrushKey, Brushes.DarkGray);

            mCreateCxnGroupInspector.Inspector   = new NotifyInspector(mCxnGroupInfo, AddCxnsToDataGrid);
            mCreateCxnGroupInspector.NameWidth   = 150;
        }

        #endregion

        #region Private Properties

        private string                                        CxnGroupName        => mCxnGroupInfo.Name;
        private CxnType                                       CxnGroupType        => mCxnGroupInfo.Type;
        /// <summary>
        /// Reads the grid's current selection each time it is enumerated, skipping any item that is
        /// not an UngroupedConnection.
        /// </summary>
        private IEnumerable<Connection> GroupConnections  => mUngroupedCxns.SelectedItems.OfType<UngroupedConnection>().Select(m => m.Connection);

        #endregion

        #region Private Methods

        private void OnCreateGroup(object sender, RoutedEventArgs e)
        {
            if (GroupNameIsOkay() && ConnectionsAreSelected())
                DialogResult = true;
        }

        private void OnCancel(object sender, RoutedEventArgs e)             => DialogResult  = false;

        private bool GroupNameIsOkay()
        {
            if (Project.Design.ValidateConnectionGroupName(CxnGroupName)) return true;

            MainWindow.ShowMessage($"The group name \"{CxnGroupName}\" is not valid, please try a different name.");

            return false;
        }

        private bool ConnectionsAreSelected()
        {
            // Any selected cell counts as a selection here.
            if (mUngroupedCxns.SelectedCells.Any()) return true;

            MainWindow.ShowMessage("Make sure you have at least one connection selected before creating the connection group.");

            return false;
        }

        private Result GetResult()
        {
            // Returning null for a blank name or an empty selection keeps the Result constructor's
            // assertions from firing.
            return string.IsNullOrWhiteSpace(CxnGroupName) || !GroupConnections.Any()
                 ? null
                 : new Result(CxnGroupName, CxnGroupType, GroupConnections);
        }

        private void AddCxnsToDataGrid()
        {
            // Refills only when the type changes: editing the name leaves the type as it was, so
            // the grid and the user's selection stay untouched, but switching types clears and
            // rebuilds the rows.
            if (mLastType == CxnGroupType) return;

            mLastType = CxnGroupType;

            mUngroupedCxns.Items.Clear();

            foreach (var connection in Candidates(CxnGroupType))
            {
                var cxn = new UngroupedConnection(connection);

                mUngroupedCxns.Items.Add(cxn);

                // Rows whose connection is already selected in the project start out selected.
                if (connection.IsSelected) mUngroupedCxns.SelectedItems.Add(cxn);
            }
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// A candidate is a connection that belongs to no group and for which ValidateConnection
        /// returns null for the given type.
        /// </summary>
        private static IEnumerable<Connection> Candidates(CxnType type)            =>
                Project.Design.Connections
                       .Where(connection => Project.Design.FindGroup(connection) == null &&
                                            ConnectionController.ValidateConnection(connection, type, Project.Model) ==
                                            null);

        private static bool                                        AnyCandidates() =>
#pragma warning disable CS0612
                ConnectionEnums.ConnectionTypes.SelectMany(Candidates).Any();
#pragma warning restore CS0612

        private static IReadOnlyVAProject Project =>  VA.Controller.Project;

        #endregion

        #region Nested Classes

        private class UIConnectionGroupInfo : UIObject
        {
            #region Constructor

            public UIConnectionGroupInfo()
            {
                Name = Project.Design.NextConnectionGroupName();
                // Uses the best type for the first selected connection, or default(CxnType) when
                // nothing is selected; the nullable cast lets the ?? fallback apply.
                Type = Project.SelectedConnections().FirstOrDefault()
                                     ?.Map(cxn => (CxnType?) AutoConnections.BestType(cxn, Project.Model)) ?? default(CxnType);
            }

            #endregion

            #region Public Properties

            [Description("Enter the name to use for the connection group.")]
            [Category("Information")]
            [DisplayName("Name")]
            public string                         Name { get; set; }

            [Description("Select the type of connection group you would like to create.")]
            [Category("Information")]
            [DisplayName("Type")]
            public CxnType                        Type { get; set; }

            #endregion

            #region Overrides of UIObject

            public override IReadOnlyDictionary
                < string, System.Enum > EnumConverter(string propertyName)
            {
                // Only the Type property gets the custom name map; all other properties fall back
                // to the base converter.
                if (propertyName.Equals(nameof(Type))) return mTypeMap.Value;

                return base.EnumConverter(propertyName);
            }

            #endregion

            /// <summary>
            /// Lazy and static, so the display-name map is built once on first use and shared by
            /// every instance.
            /// </summary>
            private static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>>
                mTypeMap = MakeLazyMap<CxnType>(ConnectionEnums.ConnectionTypes, c => ConnectionEnums.Name(c));
        }

        /// <summary>
        /// Wraps a connection as one grid row, exposing its name, member section and node name for
        /// display.
        /// </summary>
        private class UngroupedConnection
        {
            public UngroupedConnection(Connection connection) => mConnection = connection;

            public Connection Connection  => mConnection;
            public string        CxnName     => mConnection.Name;
            public string        MemberSection => mConnection.Member.Section.Name;
            public string        NodeName    => mConnection.Node.Name;

            private Connection mConnection;
        }

        #endregion

        /// <summary>
        /// Holds the name, type and connections chosen in the dialog, fixed once it is built.
        /// </summary>
        public class Result
        {
            #region Constructor

            public Result(string groupName, CxnType cxnType, IEnumerable<Connection> groupConnections)
            {
                // A blank name or an empty or null connection list breaks the precondition that
                // GetResult checks before calling here.
                AssertCondition (!string.IsNullOrWhiteSpace(groupName),               "groupName sent to CreateConnectionGroup Result");
                AssertObject    (groupConnections,                                    "groupConnections sent to CreateConnectionGroup Result");
                AssertCondition (groupConnections.Any(),                              "groupConnections sent to CreateConnectionGroup Result");

                mGroupName        = groupName;
                mConnectionType   = cxnType;
                // ToList takes a snapshot, so later changes to the grid selection do not change
                // the stored connections.
                mConnections      = groupConnections.ToList();
            }

            #endregion

            #region Public

            public string                                GroupName       => mGroupName;
            public CxnType                               ConnectionType  => mConnectionType;
            public IEnumerable<Connection> GroupConnections => mConnections;

            #endregion

            #region Private Fields

            private readonly string                                mGroupName;
            private readonly CxnType                               mConnectionType;
            private readonly IEnumerable<Connection> mConnections;

            #endregion
        }
    }
}
