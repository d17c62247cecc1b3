/*
 * Adjusts the stiffness of the selected springs that are not infinitely stiff. On load it builds a
 * SpringStiffener for them and shows it in an inspector. OK validates the stiffener and passes the
 * springs, factor and both increments to the controller; Cancel closes without changes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using VA = IXRARIX.VisualAnalysis.Management.VA; using static IXRARIX.VisualAnalysis.Management.VA;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.Data.Management;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Interaction logic for SpringStiffnessDialog.xaml
  /// </summary>
  public partial class SpringStiffnessDialog : Window
  {
    public SpringStiffnessDialog(Window owner)
    {
      DataContext = this;
      InitializeComponent();
      Owner = owner;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      List<Spring> selectedSprings = new List<Spring>();
      // Infinitely stiff springs are filtered out here, so the adjustment never reaches them.
      selectedSprings = VA.Controller.Project.Model.Springs.Where(s => s.IsSelected && !s.InfinitelyStiff).ToList();

      if (selectedSprings.Count == 0)
      {
        MessageBox.Show("Must have springs selected to use this dialog.  Please make sure to select springs that aren't infinitely stiff.");
        this.Close();
      }

      mStiffener = new SpringStiffener(selectedSprings);
      mInspector.Inspector = new SingleInspector(mStiffener);
      mInspector.NameWidth = 175;
    }

    private SpringStiffener mStiffener;

    private void OnOK(object sender, RoutedEventArgs e)
    {
      string error = mStiffener.IsValid();
      if (error != null)
      {
        MessageBox.Show(error, Controller<VAProject, Change>.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
        return;
      }

      // Reached only when IsValid returned null. The controller receives the same spring list the
      // stiffener was built with.
      VA.Controller.AdjustSpringStiffness(mStiffener.Springs.ToList<Spring>(), mStiffener.Factor, mStiffener.AxialIncrement, mStiffener.RotationalIncrement);

      Close();
    }

    private void OnCancel(object sender, RoutedEventArgs e)
    {
      Close();
    }
  }
}
