/*
 * Hooks a script can call: zoom to an object, pick materials or sections as strings, read the
 * visible load case, export a report.
 */
using IXRARIX.VisualAnalysis.Data.Loads;

using IXRARIX.Data;

namespace IXRARIX.VisualAnalysis.Management
{
    public interface IScriptUI
    {
        void ZoomToObject(BaseData data);

        string PickMaterial();

        string PickDatabaseSection();

        string PickParametricSection();

        LoadCase VisibleCase();

        string ExportReport(string path);
    }
}
