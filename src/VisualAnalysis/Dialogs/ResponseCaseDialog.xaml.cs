/*
 * Edits or creates a response spectrum case through an inspector bound to a UI wrapper, redrawing
 * the spectrum curve once on load and after each wrapper property change. OK builds a new case
 * from the wrapper and either modifies the existing case or adds it. Only success sets
 * DialogResult; otherwise the dialog stays open and its state is refreshed from the project.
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
  /// Interaction logic for ResponseCaseDialog.xaml
  /// </summary>
  public partial class ResponseCaseDialog : Window
  {
    ResponseCase mCase;
    UIResponseCase mData;

    public ResponseCaseDialog(ResponseCase rc, Window owner)
    {
      mData = new UIResponseCase(rc);
      mData.PropertyChanged += (s, e) => UpdatePlot();
      // An ID above -1 marks a case already in the project; otherwise mCase stays null and OK adds
      // instead of modifying.
      mCase = rc.ID > -1 ? rc : null;
      DataContext = this;
      InitializeComponent();
      mInspector.Inspector = new SingleInspector(mData);

      Owner = owner;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      UpdatePlot();
    }

    private void UpdatePlot()
    {
      double[] xvals, yvals;
      mData.Spectrum.GetCurvePoints(out xvals, out yvals);
      // A curve needs at least two points; with fewer, the graph keeps whatever it last showed.
      if (xvals == null || xvals.Count() < 2)
        return;

      mGraph.UpdateGraph(yvals, xvals, mData.Spectrum.Name, "Period, T", "Response Acceleration, Sa", true, null, null, null, null, null);
    }

    private void OKClick(object sender, RoutedEventArgs e)
    {
      ResponseCase rc = new ResponseCase(mData.Name,
        mData.XScale, mData.YScale, mData.ZScale,
        mData.Spectrum,
        mData.CombinationMethod,
        mData.Damping,
        mData.ModeShapeCase,
        mData.IncludeInAnalysis,
        mData.CreateSignedResults);

      if (mCase != null)
      {
        if (VA.Controller.ModifyDynamicCase(mCase, rc))
        {
          DialogResult = true;
          return;
        }
      }
      else if (VA.Controller.AddResponseCase(rc))
      {
        DialogResult = true;
        return;
      }

      // After a failure the case is looked up again by ID so a later OK targets the project's
      // current instance; it becomes null if no case matches.
      if (mCase != null)
        mCase = VA.Controller.Project.LoadManager.ResponseCases.FirstOrDefault(r => r.ID == mCase.ID);

      // Each self-assignment runs that setter again before the inspector is refreshed.
      mData.ModeShapeCaseName = mData.ModeShapeCaseName;
      mData.SpectrumName = mData.SpectrumName;
      mInspector.Inspector.Refresh();
    }

    private void CancelClick(object sender, RoutedEventArgs e)
    {
      DialogResult = false;
    }
  }
}
