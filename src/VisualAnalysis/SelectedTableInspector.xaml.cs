/*
 * Code-behind for an inspector that shows the active text report's selected table. OnChange passes
 * each change to the column list and rebuilds the filter inspector around a new UISelectedTable.
 * Modified sends the extremes filter to the controller only when it has really changed.
 */
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using VA = IXRARIX.VisualAnalysis.Management.VA;
using static IXRARIX.VisualAnalysis.Management.VA;
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.VisualAnalysis
{
    public partial class SelectedTableInspector : UserControl
    {
        public SelectedTableInspector()
        {
            InitializeComponent();
        }

        public void OnChange(Change change)
        {
            if (VA.Controller.IsProjectOpen)
            {
                mReportTableColumns.OnChange(change);
                var report = VA.Controller.ActiveTextReport;   
                // Wraps null when there is no report or the report includes no tables.
                var uiSelectedTable = new UISelectedTable((report != null && report.IncludedTables.Count > 0) ? report.SelectedTable : null);
                mTableFilterInspector.Inspector = new NotifyInspector(uiSelectedTable, Modified);
            }
        }

        private void Modified()
        {
            // Relies on OnChange having set a SingleInspector that wraps a UISelectedTable; any
            // other inspector makes this cast throw.
            var uiSelectedTable = (UISelectedTable)((SingleInspector)mTableFilterInspector.Inspector).Single;
            var oldValue = uiSelectedTable.Table?.ExtremeFilter;
            var newValue = uiSelectedTable.Extremes?.ToImmutable();
            // Skips the update when either value is null or the filter has not changed.
            if (oldValue != null && newValue != null && !oldValue.Equals(newValue))
            {
                VA.Controller.ActiveReportShowExtremes(newValue);
            }
        }
    }
}
