/*
 * Exposes main-window actions and selection dialogs to scripts through IScriptUI, with each method
 * forwarding to the parent window, a dialog or the model filter.
 */
using System.Windows;
using IXRARIX.UI.Controls;
using IXRARIX.VisualAnalysis.Management;
using static IXRARIX.VisualAnalysis.VAModelFilter;

namespace IXRARIX.VisualAnalysis.Controls
{
    public class ScriptUI : IScriptUI
    {
        private readonly MainWindow mParent;
        public ScriptUI(MainWindow parent) { mParent = parent; }

        public void ZoomToObject(IXRARIX.Data.BaseData data)
        {
            mParent.ZoomToObject(data);
        }
        
        public string PickMaterial()
        {
            var d = IXRARIX.UI.Dialogs.Materials.MaterialDialog.Show(null);
            // Returns null when the dialog returns null.
            return d?.Path;
        }

        public string PickDatabaseSection()
        {
            var d = IXRARIX.UI.Dialogs.Shapes.ShapeDialog.Show(null);
            return d?.Path;
        }

        public string PickParametricSection()
        {
            var d = ParametricDialog.ShowShapeDialog(null);
            return d?.DetailedName;
        }

        public Data.Loads.LoadCase VisibleCase()
        {
            return Filter.VisibleServiceCase;
        }

        public string ExportReport(string path)
        {
            // Forwards to the report view's SaveAsPDF and passes its string result back to the
            // script.
            return mParent.TabbedWindowFrame.mReportView.SaveAsPDF(path);
        }
    }
}
