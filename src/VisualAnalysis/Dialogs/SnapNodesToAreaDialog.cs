/*
 * Asks the user for a snap distance in a modal dialog and returns it, or null when the dialog is
 * cancelled or closed. The inspector edits a private UIDouble that starts at the model's nodal
 * tolerance, and OK is ignored while the inspector reports an error.
 */
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis.Dialogs
{
    public partial class SnapNodesToAreaDialog
    {
        private readonly UIDouble mDistanceValue;

        public static double? GetResult()
        {
            SnapNodesToAreaDialog dialog = new SnapNodesToAreaDialog();

            // ShowDialog returns a nullable bool, so comparing it with true treats a dialog closed
            // without an answer the same as Cancel.
            if (dialog.ShowDialog() == true)
                return dialog.Result();
            else
                return null;
        }

        private SnapNodesToAreaDialog()
        {
            mDistanceValue = new UIDouble();
            Owner = System.Windows.Application.Current.MainWindow;

            DataContext = this;

            InitializeComponent();

            // Set after InitializeComponent because the named inspector control exists only once
            // the markup has loaded.
            mInspector.Inspector = new IXRARIX.UI.Inspector.SingleInspector(mDistanceValue);
        }

        private double Result()
        {
            return mDistanceValue.Distance;
        }

        private class UIDouble : IXRARIX.Data.UIObject
        {
            private double mDistance;

            public UIDouble()
            {
                Distance = VA.Controller.Project.Model.NodalTolerance;
            }

            [Core.Utility.Reflection.Units(Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE), System.ComponentModel.Category("Settings"), System.ComponentModel.DisplayName("Distance")]
            public double Distance { get { return mDistance; } private set { mDistance = value; } }
        }

        private void Okay_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Leaves DialogResult unset, so the dialog stays open until the value passes
            // validation.
            if (mInspector.Inspector.HasError)
                return;
            DialogResult = true;
        }

        private void Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
