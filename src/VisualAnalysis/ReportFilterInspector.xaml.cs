/*
 * Hosts an inspector over a UIReportFilter created in the constructor. On each change while a
 * project is open, it refreshes the filter, redraws the inspector and passes the change on to the
 * included tables control.
 */
using System.Windows;
using System.Windows.Controls;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Management;

namespace IXRARIX.VisualAnalysis
{
  #region Report Filter Inspector

  public partial class ReportFilterInspector : UserControl
  {

    public ReportFilterInspector()
    {
      InitializeComponent();
      mFilter = new UIReportFilter();
      mReportFilterInspector.Inspector = new SingleInspector(mFilter);
    }

    public void OnChange(Change change)
    {
      if (VA.Controller.IsProjectOpen)
      {
        mFilter.OnChange();
        mReportFilterInspector.Inspector.Refresh();

        mIncludedTablesControl.OnChange(change);
      }
    }

    UIReportFilter mFilter;
  }

  #endregion
}
