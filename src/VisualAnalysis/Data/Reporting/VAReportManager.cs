using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualAnalysis.Data.Reporting
{
    /// <summary>
    /// Decides which report tables a project change makes stale, so that views showing tables
    /// regenerate only those.
    /// </summary>
    public static class VAReportManager
    {
        /// <summary>
        /// True when the table's rows may differ after the change: a new project, units, criteria or
        /// a cleared view make every table stale; finished analyses make the result and design tables
        /// stale; edits make stale the tables of the edited objects' kind, and the result and design
        /// tables when they threw away results or checks. A selection change only matters when
        /// <paramref name="selectionMatters"/> (tables that show the selected objects only).
        /// </summary>
        public static bool IsDirty(Change change, IReportTable table, bool selectionMatters)
        {
            if (change == null || table == null)
                return false;

            bool results = table.Group == TableGroup.Results;
            bool design = table.Group == TableGroup.Design;

            switch (change.Type)
            {
                case ChangeType.All:
                case ChangeType.Project:
                case ChangeType.ProjectOpened:
                case ChangeType.Clear:
                case ChangeType.Units:
                case ChangeType.Criteria:
                    return true;

                case ChangeType.AnalysisDone:
                case ChangeType.MemberMeshingDone:
                case ChangeType.ResultCheckDone:
                    return results || design;

                case ChangeType.DesignDone:
                case ChangeType.FoundationDesign:
                    return design;

                case ChangeType.ModelCheckDone:
                case ChangeType.MeshingDone:
                case ChangeType.AreaLoadsDone:
                    // generated objects and loads (meshed plates, area loads) feed these tables
                    return table.Group == TableGroup.Geometry || table.Group == TableGroup.Model || table.Group == TableGroup.Loads;

                case ChangeType.Window:
                    // the visible result case or the filters may have changed
                    return results || design;

                case ChangeType.Selection:
                    return selectionMatters;

                case ChangeType.Data:
                case ChangeType.Design:
                    if ((results && (change.DeleteAnalysisResults || change.DeleteResultChecks)) || (design && (change.DeleteUnityChecks || change.DeleteAnalysisResults)))
                        return true;
                    return Touches(change, table.DataType) || (design && change.Type == ChangeType.Design);

                default:
                    return false;
            }
        }

        /// <summary>
        /// True when the change added, modified or removed an object the table lists (of its row
        /// type, or of any type when the table has none).
        /// </summary>
        static bool Touches(Change change, Type dataType)
        {
            IEnumerable<BaseData> touched = change.Added.Concat(change.Modified).Concat(change.Removed);
            if (dataType == null)
                return touched.Any();
            return touched.Any(d => d != null && (dataType.IsInstanceOfType(d) || d.GetType().IsAssignableFrom(dataType)));
        }
    }
}
