/*
 * Shows a modal dialog for editing a fresh ExportOptions through an inspector and hands those
 * options back only when the user confirms.
 */
#pragma warning disable CS0105, CS0108, CS1572, CS1573, CS1574, CS1587, CS1591

using IXRARIX.UI.Inspector;
using static IXRARIX.VisualAnalysis.Data.Integration.SDNF;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace IXRARIX.VisualAnalysis.Dialogs
{
  public partial class SDNFExportDialog : Window, IComponentConnector
  {
    private ExportOptions mOptions;

    /// <summary>
    /// Returns the options when the window is closed with OK, and null when it is closed
    /// without OK.
    /// </summary>
    public static ExportOptions GetOptions()
    {
      SDNFExportDialog sdnfExportDialog = new SDNFExportDialog();
      bool? result = sdnfExportDialog.ShowDialog();
      // GetValueOrDefault treats both false and null as not confirmed.
      return result.GetValueOrDefault() ? sdnfExportDialog.mOptions : null;
    }

    private SDNFExportDialog()
    {
      this.mOptions = new ExportOptions();
      this.Owner = Application.Current.MainWindow;
      this.DataContext = this;
      this.InitializeComponent();
      // The inspector is given the same instance that GetOptions returns, so edits made here are
      // what the caller receives.
      this.mInspector.Inspector = new SingleInspector(this.mOptions);
    }

    private void OKClick(object sender, RoutedEventArgs e)
    {
      // Setting DialogResult to true closes the modal window and lets GetOptions return the
      // options.
      this.DialogResult = true;
    }
  }
}
