using System;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Units;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Dialogs
{
#pragma warning disable IDE1006 // Naming Styles
    /// <summary>
    /// Interaction logic for ExportDXF.xaml
    /// </summary>
    public partial class ExportDXF : Window, IDXFExportControl
#pragma warning restore IDE1006 // Naming Styles
    {
        #region Private Member Variables
        /// <summary>
        /// Totals for the whole model; UpdateControls shows these when the selected-only box is
        /// unchecked.
        /// </summary>
        private int mNodeCount;
        private int mPlateCount;
        private int mMemberCount;

        /// <summary>
        /// Counts within the current selection; UpdateControls shows these when the selected-only
        /// box is checked.
        /// </summary>
        private int mSelNodeCount;
        private int mSelPlateCount;
        private int mSelMemberCount;

        /// <summary>
        /// Stays 1.0 until OK parses the multiply text box; UnitFactor divides by it.
        /// </summary>
        private double mMultiplyBy;
        private Action<bool> mBroadcastBusy;
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportDXF"/> class.
        /// </summary>
        /// <param name="owner">The parent window.</param>
        /// <param name="broadcastBusy">The broadcast busy.</param>
        public ExportDXF(Window owner, Action<bool> broadcastBusy)
        {
            mMultiplyBy = 1.0;
            mNodeCount = 0;
            mMemberCount = 0;
            mPlateCount = 0;

            Owner = owner;
            // A null callback becomes a no-op, so the busy calls below need no null checks.
            mBroadcastBusy = broadcastBusy ?? (x => { });

            DataContext = this;
            InitializeComponent();
        }
        #endregion
        #region Delegate Functions

        /// <summary>
        /// Sets the initial counts.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        /// <param name="members">The members.</param>
        /// <param name="plates">The Plates.</param>
        /// <param name="selNodes">The sel nodes.</param>
        /// <param name="selMembers">The sel members.</param>
        /// <param name="selPlates">The sel Plates.</param>
        public void SetInitialCounts(int nodes, int members, int plates, int selNodes, int selMembers, int selPlates)
        {
            mNodeCount = nodes;
            mMemberCount = members;
            mPlateCount = plates;

            mSelNodeCount = selNodes;
            mSelMemberCount = selMembers;
            mSelPlateCount = selPlates;

            // The dialog starts in selected-only mode only when at least one node, member or plate
            // is selected.
            bool hasSelectedItems = ((selNodes + selMembers + selPlates) > 0);

            // Setting IsChecked in code does not raise Click, so the controls are refreshed here
            // directly rather than through mSelectedOnlyCheckBox_Click.
            UpdateControls(hasSelectedItems);
            mSelectedOnlyCheckBox.IsChecked = true;

            // With an empty selection, the box is unchecked and locked so the user cannot switch
            // to exporting nothing; the labels then show the model totals.
            if (!hasSelectedItems)
            {
                mSelectedOnlyCheckBox.IsChecked = false;
                mSelectedOnlyCheckBox.IsEnabled = false;
            }

            // Matches the initial mMultiplyBy of 1.0.
            mMultiplyTextBox.Text = "1";

            // Offers every large length unit known to Unit.
            foreach (string unitName in Unit.unitOptionNames(ETUnit.LENGTH_LARGE_UNIT))
            {
                mUnitsCombo.Items.Add(unitName);
            }

            string currentUnit = Unit.showUnit(ETUnit.LENGTH_LARGE_UNIT);
            int indexOfCurrent = mUnitsCombo.Items.IndexOf(currentUnit);
            // Preselects the unit currently shown in the program; if it is not in the list, the
            // first entry is used instead.
            if (indexOfCurrent >= 0)
            {
                mUnitsCombo.SelectedIndex = indexOfCurrent;
            }
            else
            {
                mUnitsCombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Updates the controls.
        /// </summary>
        /// <param name="useSelected">if set to <c>true</c> [use selected].</param>
        private void UpdateControls(bool useSelected)
        {
            // The label shows either the selected or the total count, whichever will be exported.
            mNodesCheckBox.Content = string.Format("{0} Nodes as Points?", (useSelected ? mSelNodeCount : mNodeCount));
            // Each call resets the layer name to "0", so a name typed before toggling the
            // selected-only box is replaced.
            mNodesLayerName.Text = "0";
            // With nothing of this kind to export, the check box and layer box are disabled.
            if ((useSelected ? mSelNodeCount : mNodeCount) < 1)
            {
                mNodesCheckBox.IsEnabled = false;
                mNodesLayerName.IsEnabled = false;
            }
            else
            {
                mNodesCheckBox.IsChecked = true;
                mNodesCheckBox.IsEnabled = true;
                mNodesLayerName.IsEnabled = true;
            }

            mMembersCheckBox.Content = string.Format("{0} Members as Lines?", (useSelected ? mSelMemberCount : mMemberCount));
            mMembersLayerName.Text = "0";
            if ((useSelected ? mSelMemberCount : mMemberCount) < 1)
            {
                mMembersCheckBox.IsEnabled = false;
                mMembersLayerName.IsEnabled = false;
            }
            else
            {
                mMembersCheckBox.IsChecked = true;
                mMembersCheckBox.IsEnabled = true;
                mMembersLayerName.IsEnabled = true;
            }

            mPlatesCheckBox.Content = string.Format("{0} Plates as Solids?", (useSelected ? mSelPlateCount : mPlateCount));
            mPlatesLayerName.Text = "0";
            if ((useSelected ? mSelPlateCount : mPlateCount) < 1)
            {
                mPlatesCheckBox.IsEnabled = false;
                mPlatesLayerName.IsEnabled = false;
            }
            else
            {
                mPlatesCheckBox.IsChecked = true;
                mPlatesCheckBox.IsEnabled = true;
                mPlatesLayerName.IsEnabled = true;
            }
        }

        /// <summary>
        /// Collect the input values.
        /// </summary>
        /// <returns>true if the user clicked OK</returns>
        public bool CollectInput()
        {
            // Busy is cleared while the modal dialog is open and set again after it closes,
            // because ShowDialog blocks until then.
            mBroadcastBusy(false);
            var result = ShowDialog();
            mBroadcastBusy(true);
            // ShowDialog returns bool?; a null result counts as cancel.
            return result == true;
        }

        /// <summary>
        /// Gets a value indicating whether [use selected items].
        /// </summary>
        /// <value><c>true</c> if [use selected items]; otherwise, <c>false</c>.</value>
        public bool UseSelectedItems { get { return mSelectedOnlyCheckBox.IsChecked.Value; } }

        /// <summary>
        /// Gets a value indicating whether [export nodes].
        /// </summary>
        /// <value><c>true</c> if [export nodes]; otherwise, <c>false</c>.</value>
        public bool ExportNodes { get { return mNodesCheckBox.IsChecked.Value; } }

        /// <summary>
        /// Gets a value indicating whether [export members].
        /// </summary>
        /// <value><c>true</c> if [export members]; otherwise, <c>false</c>.</value>
        public bool ExportMembers { get { return mMembersCheckBox.IsChecked.Value; } }

        /// <summary>
        /// Gets a value indicating whether [export plates].
        /// </summary>
        /// <value><c>true</c> if [export Plates]; otherwise, <c>false</c>.</value>
        public bool ExportPlates { get { return mPlatesCheckBox.IsChecked.Value; } }

        /// <summary>
        /// Gets the node layer.
        /// </summary>
        /// <value>The node layer.</value>
        public string NodeLayer
        {
            get
            {
                // An empty layer name falls back to layer "0"; text made only of spaces is
                // returned as typed.
                if (mNodesLayerName.Text.Length > 0)
                {
                    return mNodesLayerName.Text;
                }

                return "0";
            }
        }

        /// <summary>
        /// Gets the member layer.
        /// </summary>
        /// <value>The member layer.</value>
        public string MemberLayer
        {
            get
            {
                if (mMembersLayerName.Text.Length > 0)
                {
                    return mMembersLayerName.Text;
                }

                return "0";
            }
        }

        /// <summary>
        /// Gets the plate layer.
        /// </summary>
        /// <value>The plate layer.</value>
        public string PlateLayer
        {
            get
            {
                if (mPlatesLayerName.Text.Length > 0)
                {
                    return mPlatesLayerName.Text;
                }

                return "0";
            }
        }

        /// <summary>
        /// Gets the unit factor to convert the screen inputs to DXF feet.
        /// </summary>
        /// <value>The unit factor.</value>
        public double UnitFactor
        {
            get
            {
                // Unit is 1/x
                string unitType = mUnitsCombo.SelectedItem.ToString();
                // UnitFactor returns the reciprocal of multiplier times unit factor. For example,
                // a multiplier of 2 and a unit factor of 12 give 1 / 24 ≈ 0.0417. A multiplier of
                // 0 gives positive infinity.
                double unit = Unit.unitFactor(ETUnit.LENGTH_LARGE_UNIT, unitType);
                return Math.Pow(mMultiplyBy * unit, -1.0);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [swap Y and Z coordinates].
        /// </summary>
        /// <value><c>true</c> if [swap Y and Z]; otherwise, <c>false</c>.</value>
        public bool SwapYandZ
        {
            get { return mSwapXandZCheckbox.IsChecked.Value; }
        }
        #endregion

        #region Button Click Delegate
        /// <summary>
        /// Called when the OK button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The current culture is used for parsing. A failed TryParse sets mMultiplyBy to 0 and
            // keeps the dialog open. Zero and negative values are accepted.
            if (!double.TryParse(mMultiplyTextBox.Text, out mMultiplyBy))
            {
                MessageBox.Show("Please enter a valid value in the Multiply DXF File Coordinates By box.");
                return;
            }

            // Only this path makes CollectInput return true.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Called when the Cancel button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        #endregion

        /// <summary>
        /// Called when the selected checkbox is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void mSelectedOnlyCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Re-run on every user toggle so that the counts, enabled states and layer names
            // follow the selected-only mode.
            UpdateControls(mSelectedOnlyCheckBox.IsChecked.Value);
        }
    }
}
