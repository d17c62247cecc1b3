/*
 * Builds an inspector for the connection groups selected in the open project's design, each
 * wrapped in a UIConnectionGroup. The selection is re-queried from the controller on every access
 * and never cached, so TryConstruct, GetUIObjects and ViewReport each work from a fresh list.
 * Edits go back to the controller as original/template pairs, and the templates are cleared
 * afterwards. The "Report" dialog opens the report file of the single selected group, and a
 * finished design triggers a refresh.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design.Connections;
using static IXRARIX.VisualAnalysis.Management.VA;

namespace IXRARIX.VisualAnalysis.Inspectors
{
    public partial class ConnectionGroupInspector : VABaseInspector<UIConnectionGroup>
    {
        public static ConnectionGroupInspector TryConstruct()
        {
            // Returns null instead of an empty inspector when no group is selected or no project
            // is open.
            return UIGroups.Any() ? new ConnectionGroupInspector() : null;
        }

        /// <summary>
        /// Every read builds new wrapper objects, so ViewReport's count check and its indexing each
        /// run the query separately.
        /// </summary>
        private static List<UIConnectionGroup> UIGroups => AllGroups.Where(Filter)
                                                                    .Select(c => new UIConnectionGroup(c))
                                                                    .ToList();

        private static IEnumerable<ConnectionGroup> AllGroups => !Controller.IsProjectOpen
                                                                     ? Enumerable.Empty<ConnectionGroup>()
                                                                     : Controller.Project.Design.ConnectionGroups;

        private static bool Filter(ConnectionGroup group)
        {
            return group != null && group.IsSelected;
        }

        protected override IEnumerable<UIConnectionGroup> GetUIObjects()
        {
            return UIGroups;
        }

        public override void OnObjectsModified()
        {
            // GetPair yields null for wrappers with no pending template, so only edited groups
            // produce a pair.
            mObjects.ModifyObjects(GetPair, Controller.ModifyConnectionGroup);
            
            // Clearing templates after sending means a later call does not resend the same edits,
            // because GetPair then returns null.
            mObjects.ForEach(o => o.ClearTemplate());

            base.OnObjectsModified();
        }

        private static ModificationPair<ConnectionGroup> GetPair(UIConnectionGroup param)
        {
            return param?.Template is null
                       ? null
                       : ModificationPair.Create(param.Original, param.Template);
        }

        public override void ShowDialog(string propertyName)
        {
            if (propertyName == "Report")
                ViewReport();

            base.ShowDialog(propertyName);
        }

        private void ViewReport()
        {
            try
            {
                // The report belongs to one group, so any other count stops here with a message.
                if (UIGroups.Count != 1)
                {
                    MainWindow.ShowMessage("Select a single connection group before viewing the design report.");
                    return;
                }

                var process = new Process();
                process.StartInfo.FileName = UIGroups[0].Original?.FirstOrDefault()?.Check?.ReportFile;
                process.Start();
            }
            catch (System.Exception ex)
            {
                // Any failure while starting the process is shown to the user instead of being
                // propagated.
                MainWindow.ShowMessage(ex.Message);
            }
        }

        public override bool HandleChange(Change change)
        {
            // A finished design can change what the groups display, so the inspector refreshes,
            // and the change is still passed to the base.
            if (change.Type == ChangeType.DesignDone)
            {
                Refresh();
            }
            return base.HandleChange(change);
        }
    }
}
