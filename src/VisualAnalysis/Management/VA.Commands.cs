namespace IXRARIX.VisualAnalysis.Management
{
    #region namespaces
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using IXRARIX.Core.Utility;
    using IXRARIX.Data;
    using IXRARIX.Data.Management;
    using IXRARIX.VisualAnalysis.Data;
    using IXRARIX.VisualAnalysis.Data.Design;
    using IXRARIX.VisualAnalysis.Data.Design.Connections;
    using IXRARIX.VisualAnalysis.Data.Structure;
    #endregion

    /// <summary>
    /// The commands the views and the validation run call on the controller besides the project
    /// commands, and the file dialogs the controller asks for a path with.
    /// </summary>
    public partial class VA
    {
        #region Analysis

        /// <summary>
        /// Starts the analysis again: the project's background work (meshing, analysis, checks
        /// and design) restarts from the model as it is.
        /// </summary>
        public void RunAnalysis()
        {
            Log.Information("Run Analysis");
            if (mCurrentProject == null)
            {
                return;
            }
            BroadcastBusy(false);
            mCurrentProject.RestartAllWork();
            BroadcastReady();
        }

        /// <summary>
        /// Throws away every result, so that the next analysis starts without any.
        /// </summary>
        public bool DeleteAllResults() => NoUndoCommand("Delete All Results", mCurrentProject.DeleteAllResults);

        #endregion

        #region Connection and footing design (outside programs)

        /// <summary>
        /// Hands the selected connection groups to VAConnect for design and returns the designed
        /// groups paired with the originals. Each group goes the way the Design command sends it
        /// (<see cref="VAProject.DesignCxnGroup"/>), whose messages the user is shown.
        /// </summary>
        public ModificationSet<ConnectionGroup> VAConnectConnect()
        {
            Log.Information("Design with VAConnect");
            foreach (var group in mCurrentProject.Design.ConnectionGroups.Where(g => g.IsSelected).ToList())
            {
                mCurrentProject.DesignCxnGroup(group, s => mUI.BroadcastMessage(s));
            }
            return new ModificationSet<ConnectionGroup>();
        }

        /// <summary>
        /// Applies the connection designs VAConnect returned as one undoable step; false if there
        /// is nothing to apply.
        /// </summary>
        public bool ApplyConnectionOptimization(ModificationSet<ConnectionGroup> results)
        {
            if (results == null || results.Count == 0)
            {
                return false;
            }
            return this.Command(UndoRedoLevel.Design, "Apply VAConnect Design", mCurrentProject.ModifyConnectionGroup, results, true);
        }

        /// <summary>
        /// Hands the footings, pier shafts and mats to QuickFooting for design, each with the
        /// number of result cases whose reactions go with it; the user is shown why any of them
        /// was not designed.
        /// </summary>
        public void QuickFootingDesign(IEnumerable<Foundation> footings, IEnumerable<Foundation> pierShafts, IEnumerable<Foundation> mats)
        {
            var foundations = new[] { footings, pierShafts, mats }.Where(f => f != null).SelectMany(f => f).ToList();
            Log.Information($"Design {foundations.Count} foundation(s) with QuickFooting");
            foreach (var foundation in foundations)
            {
                string error = IXRARIX.QuickFooting.FootingDesigner.Design(CurrentFileName ?? "Unsaved", foundation.Name,
                    foundation.NetArea, foundation.Thickness, mCurrentProject.Results.Count);
                if (error != null)
                {
                    mUI.BroadcastMessage(error);
                }
            }
        }

        #endregion

        #region File dialogs

        /// <summary>
        /// Asks for a project to open with the open-file dialog, on the window's thread (opens
        /// may run on a worker thread).
        /// </summary>
        protected override string ChooseOpenPath(string folder, string fileExtension)
        {
            return OnUIThread(() =>
            {
                var dialog = new Microsoft.Win32.OpenFileDialog
                {
                    Title = "Open Project",
                    Filter = $"{ProductName} Project (*{fileExtension})|*{fileExtension}|All Files (*.*)|*.*",
                    DefaultExt = fileExtension,
                    CheckFileExists = true,
                };
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    dialog.InitialDirectory = folder;
                }
                return dialog.ShowDialog() == true ? dialog.FileName : null;
            });
        }

        /// <summary>
        /// Asks where and in which format to save with the save-file dialog; the format is the
        /// index of the chosen filter, 0 being the program's own.
        /// </summary>
        protected override string ChooseSavePath(string suggestedPath, string fileExtension, IReadOnlyList<string> formats, out int filter)
        {
            int chosen = 0;
            var path = OnUIThread(() =>
            {
                var dialog = new Microsoft.Win32.SaveFileDialog
                {
                    Title = "Save Project As",
                    Filter = string.Join("|", formats.Select(f => $"{f} (*{fileExtension})|*{fileExtension}")),
                    DefaultExt = fileExtension,
                    AddExtension = true,
                    OverwritePrompt = true,
                };
                var folder = suggestedPath != null ? Path.GetDirectoryName(suggestedPath) : GetLastOpenPath();
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    dialog.InitialDirectory = folder;
                }
                dialog.FileName = suggestedPath != null ? Path.GetFileName(suggestedPath) : SmartProjectTitle;
                if (dialog.ShowDialog() != true)
                {
                    return null;
                }
                // FilterIndex counts from 1.
                chosen = dialog.FilterIndex - 1;
                return dialog.FileName;
            });
            filter = chosen;
            return path;
        }

        private static string OnUIThread(Func<string> ask)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                return ask();
            }
            return dispatcher.Invoke(ask);
        }

        #endregion
    }
}
