/*
 * Edits or creates a time history case and plots its forcing function as inputs change. The UI
 * wrapper and inspector are built in OnLoaded, not in the constructor, so plotting begins only
 * after the window has loaded. Each plot copies the wrapper's values into a fresh case, so the
 * stored case is untouched until OK. OK validates the name, replaces or adds the case through the
 * controller, then keeps the new case in mCase, which CreatedCase hands back to the caller.
 */
using System;
using System.Linq;
using System.Windows;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Loads;
using VA = IXRARIX.VisualAnalysis.Management.VA; using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  /// <summary>
  /// Interaction logic for TimeHistoryCaseDialog.xaml
  /// </summary>
  public partial class TimeHistoryCaseDialog : Window
  {
    TimeHistoryCase mCase;
    UITimeHistoryCase mData;

    public TimeHistoryCaseDialog(TimeHistoryCase c, Window owner)
    {
      mCase = c;
      DataContext = this;
      InitializeComponent();

      Owner = owner;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      mData = new UITimeHistoryCase(mCase);
      mData.PropertyChanged += PropertyChanged;
      mInspector.Inspector = new SingleInspector(mData);

      UpdatePlot();
    }

    private void PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      UpdatePlot();
    }

    private void UpdatePlot()
    {
      // A scratch case takes the wrapper's current values so the preview never alters mCase.
      TimeHistoryCase c = new TimeHistoryCase();
      c.TimeSteps = mData.TimeSteps;
      c.TimeStepSize = mData.TimeStepSize;
      c.LoadSource = mData.LoadSource;
      c.LoadType = mData.LoadType;
      c.UserXFactorData = mData.UserXFactorData;
      c.UserYFactorData = mData.UserYFactorData;
      c.UserZFactorData = mData.UserZFactorData;
      c.UserTimeData = mData.UserTimeData;
      c.HarmonicAmplitude = mData.HarmonicAmplitude;
      c.HarmonicFrequency = mData.HarmonicFrequency;
      c.IncludeInAnalysis = mData.IncludeInAnalysis;

      double[] xvals, xdata, ydata, zdata;
      c.GetForcingFunction(out xvals, out xdata, out ydata, out zdata);

      // With fewer than two time points the graph is hidden; a later valid plot makes it visible
      // again.
      if (xvals == null || xvals.Count() < 2)
      {
        mGraph.Visibility = Visibility.Hidden;
        return;
      }

      // Applied forces draw a single series; the other two types add the Y and Z data as extra
      // labelled series.
      if (c.LoadType == TimeHistoryCase.ForcingFunctionType.AppliedForces)
        mGraph.UpdateGraph(xvals, xdata, "Forcing Function for: " + mData.Name, "Time, Sec.", "Forcing Function", false, null, null, null, null, null);
      else if (c.LoadType == TimeHistoryCase.ForcingFunctionType.SupportDisplacements)
        mGraph.UpdateGraph(xvals, xdata, "Loading for: " + mData.Name, "Time, Sec.", "Displacements, In.", false, ydata, zdata, "X-Disp.", "Y-Disp", "Z-Disp");
      else
        mGraph.UpdateGraph(xvals, xdata, "Loading for: " + mData.Name, "Time, Sec.", "Acceleration, In/Sec^2", false, ydata, zdata, "X Accel.", "Y-Accel", "Z-Accel");

      mGraph.Visibility = Visibility.Visible;
    }

    private void OKClick(object sender, RoutedEventArgs e)
    {
      // Membership in the project's list, not a null check, picks modify or add; for a modify, the
      // new name is validated as a rename of the old one.
      if (VA.Controller.Project.LoadManager.TimeHistoryCases.Contains(mCase))
      {
        if (!LoadCaseManager.ValidateName(mCase.Name, mData.Name))
          return;

        TimeHistoryCase newCase = mData.CreateNewCase();
        VA.Controller.ModifyDynamicCase(mCase, newCase);
        // mCase now refers to the instance passed to the controller, so CreatedCase returns that
        // case.
        mCase = newCase;
      }
      else
      {
        if (!LoadCaseManager.ValidateName(mData.Name))
          return;

        TimeHistoryCase newCase = mData.CreateNewCase();
        VA.Controller.AddTimeHistoryCase(newCase);
        mCase = newCase;
      }

      DialogResult = true;
      Close();
    }

    public TimeHistoryCase CreatedCase
    {
      get { return mCase; }
    }

    private void CancelClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
      Close();
    }
  }
}
