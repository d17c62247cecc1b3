using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Shapes.Database;

namespace IXRARIX.Data.Management
{
    /// <summary>
    /// Runs a program's project: start-up, the project file (new, open, save, close, recent files,
    /// crash recovery), commands with undo and redo, the selection, and the messages to the user
    /// interface. The program derives from it and says how its project is made, written and read.
    /// </summary>
    /// <remarks>
    /// Every command runs a project function that returns the change it made; the controller
    /// records an undo step (a snapshot of the project written into memory before the command),
    /// marks the file modified and broadcasts the change. Undo and redo read a snapshot back into
    /// a new project.
    /// </remarks>
    /// <typeparam name="TProject">The project.</typeparam>
    /// <typeparam name="TChange">The change its commands return.</typeparam>
    public abstract class Controller<TProject, TChange>
        where TProject : class, IControllerProject<TChange>
        where TChange : class, IChange
    {
        /// <summary>
        /// At most this many steps can be undone.
        /// </summary>
        public const int MaximumUndoSteps = 50;

        private const string kRecoveryName = "Recovery";

        /// <summary>
        /// One undo or redo step: its name, what it changed, and the project as it is to be
        /// restored (before the step for undo, after it for redo).
        /// </summary>
        private class UndoStep
        {
            public UndoStep(string name, UndoRedoLevel level, byte[] snapshot)
            {
                Name = name;
                Level = level;
                Snapshot = snapshot;
            }

            public string Name { get; }
            public UndoRedoLevel Level { get; }
            public byte[] Snapshot { get; }
        }

        private readonly string mFileExtension;
        private readonly string mExamplesFolder;
        // Newest first.
        private readonly List<UndoStep> mUndo = new List<UndoStep>();
        private readonly List<UndoStep> mRedo = new List<UndoStep>();
        private RecentFiles mRecentFiles;
        private CancelTaskProgress mProgress;
        private System.Threading.SynchronizationContext mUIContext;

        protected TProject mCurrentProject;
        protected IMessageBroadcaster<TChange> mUI;
        protected ProjectFile mProjectFile;
        protected UserMetrics mUserMetrics;

        /// <param name="fileExtension">The project file's extension, with its dot (".vap").</param>
        /// <param name="examplesFolder">Where the example projects are; null for the Examples
        /// folder beside the program.</param>
        protected Controller(string fileExtension, string examplesFolder)
        {
            Debugging.AssertString(fileExtension, "file extension sent to Controller");
            mFileExtension = fileExtension;
            mExamplesFolder = examplesFolder ?? Path.Combine(AppContext.BaseDirectory, "Examples");
        }

        #region Product

        /// <summary>
        /// The running product's name, as the program described itself before the licence check.
        /// </summary>
        public static string ProductName => Product.Information.Name ?? Product.Information.P.ToString();

        /// <summary>
        /// The running product's major version, e.g. "23".
        /// </summary>
        public static string MajorVersion => Product.Information.Major.ToString();

        /// <summary>
        /// The user's folder for the product (settings, recent files, crash recovery).
        /// </summary>
        public static string UserFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProductName);

        /// <summary>
        /// The folder of the user's own data (materials, loads, report styles, ...) that the
        /// program reads besides its own.
        /// </summary>
        public static string CustomDataFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXRARIX");

        /// <summary>
        /// The files opened or saved most recently.
        /// </summary>
        public RecentFiles RecentFiles => mRecentFiles ?? (mRecentFiles = new RecentFiles(Path.Combine(UserFolder, "RecentFiles.txt")));

        #endregion

        #region What the program provides

        protected abstract TProject MakeProject();
        protected abstract TChange MakeProjectChange();
        protected abstract TChange MakeDataChange();
        protected abstract TChange MakeSaveChange();

        /// <summary>
        /// Decides what start-up does with the command line (see the Check... helpers).
        /// </summary>
        protected abstract LaunchAction ProcessCommandLine(string[] args);

        /// <summary>
        /// Loads the program's data; false stops the start-up.
        /// </summary>
        protected abstract bool InitializeData();

        protected abstract void LoadSettings();
        protected abstract void SaveSettings();

        /// <summary>
        /// Writes the open project to a file: filter 0 is the program's own format, higher values
        /// pick the extra formats of <see cref="GetExtraFilters"/> in order.
        /// </summary>
        protected abstract void Write(BinaryWriter stream, bool writeLayout, int filter);

        /// <summary>
        /// Writes a project in the program's own format.
        /// </summary>
        protected abstract void Write(TProject project, BinaryWriter stream, bool writeLayout);

        /// <summary>
        /// Reads the file into the current project; returns an error, or null.
        /// </summary>
        protected abstract string Read(BinaryReader stream);

        protected abstract string GetLastOpenPath();
        protected abstract void SetLastOpenPath(string defaultPath);

        /// <summary>
        /// Asks the user for a project file to open, starting in the folder; null if cancelled.
        /// </summary>
        protected abstract string ChooseOpenPath(string folder, string fileExtension);

        /// <summary>
        /// Asks the user where to save the project and in which of the formats; null if
        /// cancelled. The formats are the program's own first, then the extra filters.
        /// </summary>
        protected abstract string ChooseSavePath(string suggestedPath, string fileExtension, IReadOnlyList<string> formats, out int filter);

        /// <summary>
        /// Names of the extra formats Save As offers after the program's own.
        /// </summary>
        protected virtual IEnumerable<string> GetExtraFilters()
        {
            return Enumerable.Empty<string>();
        }

        #endregion

        #region Start-up

        /// <summary>
        /// The user interface that receives the changes and messages.
        /// </summary>
        public void SetUI(IMessageBroadcaster<TChange> ui)
        {
            mUI = ui;
            // The thread that sets the user interface owns it; commands may run on other threads
            // (e.g. a project opened in the background), so their messages are sent to it.
            mUIContext = System.Threading.SynchronizationContext.Current;
        }

        /// <summary>
        /// The synchronization context of the user interface's thread; null when it has none (batch
        /// and validation runs).
        /// </summary>
        protected System.Threading.SynchronizationContext UIContext => mUIContext;

        /// <summary>
        /// Runs the call on the user interface's thread (at once if this is that thread, or if the
        /// user interface has no thread of its own, as in batch and validation runs).
        /// </summary>
        private void ToUI(Action<IMessageBroadcaster<TChange>> call)
        {
            FromUI(ui => { call(ui); return true; });
        }

        private T FromUI<T>(Func<IMessageBroadcaster<TChange>, T> call)
        {
            var ui = mUI;
            if (ui == null)
            {
                return default(T);
            }
            var context = mUIContext;
            if (context == null || context == System.Threading.SynchronizationContext.Current)
            {
                return call(ui);
            }
            T result = default(T);
            Exception error = null;
            context.Send(_ =>
            {
                try
                {
                    result = call(ui);
                }
                catch (Exception e)
                {
                    error = e;
                }
            }, null);
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        /// <summary>
        /// Loads the program's data and settings and the recent files, then lets the program
        /// decide what to open.
        /// </summary>
        public LaunchAction Startup(string[] args)
        {
            Log.Information($"Starting {ProductName} {MajorVersion}");
            if (mUserMetrics == null)
            {
                mUserMetrics = new UserMetrics(Path.Combine(UserFolder, "UsageReport.txt"));
            }
            if (!InitializeData())
            {
                return LaunchAction.Exit;
            }
            LoadSettings();
            RecentFiles.Load();
            return ProcessCommandLine(args ?? new string[0]);
        }

        /// <summary>
        /// Runs the loaders in order. Problems they report are shown and start-up goes on; a
        /// loader that throws stops it.
        /// </summary>
        protected bool InitializeData(params Func<IReadOnlyList<BaseDataError>>[] loaders)
        {
            foreach (var loader in loaders)
            {
                IReadOnlyList<BaseDataError> errors;
                try
                {
                    errors = loader();
                }
                catch (Exception e)
                {
                    ToUI(ui => ui.BroadcastFailure(ExceptionError("Start-up", e)));
                    return false;
                }
                ShowDataErrors(errors);
            }
            return true;
        }

        private void ShowDataErrors(IEnumerable<BaseDataError> errors)
        {
            foreach (var error in errors ?? Enumerable.Empty<BaseDataError>())
            {
                Log.Warning(error.Message);
                if (BaseDataError.ShowErrorMessage != null)
                {
                    BaseDataError.ShowErrorMessage(error);
                }
                else
                {
                    ToUI(ui => ui.BroadcastMessage(error.Message));
                }
            }
        }

        /// <summary>
        /// The printers installed on this computer; empty where printing is not available.
        /// </summary>
        public static IReadOnlyList<string> PrinterNames { get; private set; } = new string[0];

        /// <summary>
        /// Finds the installed printers once at start-up (asking the system is slow).
        /// </summary>
        protected IReadOnlyList<BaseDataError> InitPrinters()
        {
            try
            {
                PrinterNames = InstalledPrinters();
            }
            catch (Exception e)
            {
                PrinterNames = new string[0];
                Log.Information("No printers: " + e.Message);
            }
            return new BaseDataError[0];
        }

        // Kept apart so that a system without the printing library fails inside the try above.
        private static IReadOnlyList<string> InstalledPrinters()
        {
#pragma warning disable CA1416
            return System.Drawing.Printing.PrinterSettings.InstalledPrinters.Cast<string>().ToList();
#pragma warning restore CA1416
        }

        /// <summary>
        /// The reading of the shape database that start-up began; code that looks shapes up right
        /// after start-up (batch runs) waits for it. Completed when none was started.
        /// </summary>
        public System.Threading.Tasks.Task ShapesLoaded { get; private set; } = System.Threading.Tasks.Task.CompletedTask;

        /// <summary>
        /// Reads the shape database in the background; its problems are shown when it is done.
        /// </summary>
        protected void LoadShapesAsync()
        {
            var load = ShapeDatabase.LoadShapesAsync();
            ShapesLoaded = load;
            load.ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    ToUI(ui => ui.BroadcastFailure(ExceptionError("Loading shapes", task.Exception.GetBaseException())));
                }
                else
                {
                    ShowDataErrors(task.Result);
                }
            });
        }

        /// <summary>
        /// After a crash (see <see cref="ReportCrash"/>) offers to open the project as it was;
        /// Normal if it was opened, null otherwise.
        /// </summary>
        protected LaunchAction? CheckCrashProtection()
        {
            var recovery = RecoveryFile;
            if (!File.Exists(recovery))
            {
                return null;
            }

            bool recover;
            try
            {
                recover = mUI != null && FromUI(ui => ui.AskQuestion("{0} closed unexpectedly. Would you like to recover the project you were working on?", ProductName));
            }
            catch (IXRARIXException)
            {
                // A user interface that cannot ask (batch or validation runs) leaves the recovered
                // project for the next interactive start.
                return null;
            }

            LaunchAction? ret = null;
            if (recover && OpenProject(recovery, false, false, false))
            {
                var original = File.Exists(RecoveryInfoFile) ? File.ReadAllText(RecoveryInfoFile).Trim() : null;
                mProjectFile = new ProjectFile(string.IsNullOrEmpty(original) ? null : original) { IsModified = true };
                BroadcastProjectChange();
                ret = LaunchAction.Normal;
            }
            DeleteRecovery();
            return ret;
        }

        /// <summary>
        /// Opens the first project file named on the command line; Normal if it opened.
        /// </summary>
        protected LaunchAction? CheckProjectOpen(string[] args)
        {
            var path = args?.Where(a => !string.IsNullOrWhiteSpace(a))
                            .Select(a => a.Trim().Trim('"'))
                            .FirstOrDefault(a => string.Equals(Path.GetExtension(a), mFileExtension, StringComparison.OrdinalIgnoreCase));
            if (path == null)
            {
                return null;
            }
            return OpenProject(path, false, true, true) ? LaunchAction.Normal : (LaunchAction?)null;
        }

        /// <summary>
        /// Starts with a new project.
        /// </summary>
        protected LaunchAction DefaultLaunch()
        {
            return NewProject() ? LaunchAction.Start : LaunchAction.Exit;
        }

        /// <summary>
        /// The file opened or saved last, or null.
        /// </summary>
        protected string MostRecentFile()
        {
            return RecentFiles.Items().FirstOrDefault()?.Path;
        }

        #endregion

        #region Crash reporting

        private static string RecoveryFile => Path.Combine(UserFolder, kRecoveryName + ".bin");
        private static string RecoveryInfoFile => Path.Combine(UserFolder, kRecoveryName + ".txt");

        /// <summary>
        /// Called when the program crashes: keeps the open project for recovery at the next
        /// start, and writes the exception and the log to the crash report in the user's folder.
        /// </summary>
        public void ReportCrash(Exception ex)
        {
            Log.Error("Crash: {0}", ex?.ToString() ?? "unknown exception");
            try
            {
                Directory.CreateDirectory(UserFolder);
                if (IsProjectOpen)
                {
                    using (var writer = new BinaryWriter(new FileStream(RecoveryFile, FileMode.Create)))
                    {
                        Write(mCurrentProject, writer, false);
                    }
                    File.WriteAllText(RecoveryInfoFile, FullFileNameAndPath ?? string.Empty);
                }
            }
            catch (Exception e)
            {
                Log.Error("Could not keep the project for recovery: {0}", e.Message);
            }

            try
            {
                var report = new StringBuilder();
                report.AppendLine(Product.Information.ProductNameAndVersion);
                report.AppendLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                report.AppendLine(ex?.ToString() ?? "unknown exception");
                report.AppendLine();
                report.AppendLine(Log.GetLog());
                File.WriteAllText(Path.Combine(UserFolder, "CrashReport.txt"), report.ToString());
            }
            catch (Exception e)
            {
                Log.Error("Could not write the crash report: {0}", e.Message);
            }
            mUserMetrics?.SendReport();
        }

        private static void DeleteRecovery()
        {
            try
            {
                File.Delete(RecoveryFile);
                File.Delete(RecoveryInfoFile);
            }
            catch (Exception e)
            {
                Log.Warning("Could not remove the recovered project: " + e.Message);
            }
        }

        #endregion

        #region The project file

        public bool IsProjectOpen => mCurrentProject != null;

        /// <summary>
        /// The full path of the project's file; null if it has never been saved.
        /// </summary>
        public string FullFileNameAndPath => mProjectFile?.FullFileNameAndPath;

        /// <summary>
        /// The project's file name with its extension; null if it has never been saved.
        /// </summary>
        public string FullFileName => mProjectFile?.CurrentName;

        /// <summary>
        /// The project's file name without its extension; null if it has never been saved.
        /// </summary>
        public string CurrentFileName => mProjectFile?.Title;

        /// <summary>
        /// Marks the project as changed, for changes kept in the file that are not commands (e.g.
        /// the window layout), so that closing asks to save.
        /// </summary>
        public void SetModificationWarning()
        {
            if (mProjectFile != null)
            {
                mProjectFile.IsModified = true;
            }
        }

        /// <summary>
        /// Closes the open project (asking to save it) and starts a new one.
        /// </summary>
        public bool NewProject()
        {
            if (!CloseProject(ProjectFile.CloseOption.AskToSave))
            {
                return false;
            }
            Log.Information("New project");
            mCurrentProject = MakeProject();
            mProjectFile = new ProjectFile(null);
            ClearUndo();
            BroadcastProjectChange();
            return true;
        }

        /// <summary>
        /// Opens the project file.
        /// </summary>
        public bool OpenProject(string path)
        {
            return OpenProject(path, false, true, true);
        }

        /// <summary>
        /// Opens a project file, closing the open project first (asking to save it).
        /// </summary>
        /// <param name="path">The file; null to ask the user for it.</param>
        /// <param name="startInExamples">When asking, start in the example projects' folder.</param>
        /// <param name="addToRecentFiles">Put the file at the top of the recent files.</param>
        /// <param name="rememberFolder">Start the next open in the file's folder.</param>
        public bool OpenProject(string path, bool startInExamples, bool addToRecentFiles, bool rememberFolder)
        {
            if (path == null)
            {
                var folder = startInExamples ? mExamplesFolder : GetLastOpenPath();
                path = ChooseOpenPath(folder, mFileExtension);
                if (path == null)
                {
                    return false;
                }
            }

            if (!File.Exists(path))
            {
                RecentFiles.Remove(path);
                ToUI(ui => ui.BroadcastFailure($"The file \"{path}\" could not be found."));
                return false;
            }

            if (!CloseProject(ProjectFile.CloseOption.AskToSave))
            {
                return false;
            }

            Log.Information("Open project " + path);
            BroadcastBusy(true);
            mCurrentProject = MakeProject();
            mProjectFile = new ProjectFile(path);
            try
            {
                using (var reader = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    var error = Read(reader);
                    if (error != null)
                    {
                        throw new IXRARIXException(error);
                    }
                }
            }
            catch (Exception e)
            {
                mCurrentProject.Close();
                mCurrentProject = null;
                mProjectFile = null;
                ClearUndo();
                BroadcastReady();
                ToUI(ui => ui.BroadcastFailure(ExceptionError($"Opening \"{path}\"", e)));
                BroadcastProjectChange();
                return false;
            }

            ClearUndo();
            if (addToRecentFiles)
            {
                RecentFiles.Add(path);
            }
            if (rememberFolder)
            {
                SetLastOpenPath(mProjectFile.Folder);
            }
            BroadcastProjectChange();
            BroadcastReady();
            return true;
        }

        /// <summary>
        /// Saves the project to its file, or asks where if it has none.
        /// </summary>
        public bool SaveProject()
        {
            if (!IsProjectOpen)
            {
                return false;
            }
            if (FullFileNameAndPath == null)
            {
                return SaveProjectAs();
            }
            return WriteProject(mProjectFile, 0);
        }

        /// <summary>
        /// Asks where and in which format to save the project, and saves it there.
        /// </summary>
        public bool SaveProjectAs()
        {
            if (!IsProjectOpen)
            {
                return false;
            }
            var formats = new List<string> { ProductName + " Project" };
            formats.AddRange(GetExtraFilters());
            var path = ChooseSavePath(FullFileNameAndPath, mFileExtension, formats, out int filter);
            if (path == null)
            {
                return false;
            }
            var previous = mProjectFile;
            var file = new ProjectFile(path) { IsModified = previous.IsModified };
            if (!WriteProject(file, filter))
            {
                mProjectFile = previous;
                return false;
            }
            return true;
        }

        private bool WriteProject(ProjectFile file, int filter)
        {
            Log.Information("Save project " + file.FullFileNameAndPath);
            BroadcastBusy(true);
            var previous = mProjectFile;
            // The file is the project's before writing: writers of other formats write to it.
            mProjectFile = file;
            mCurrentProject.PauseWork();
            try
            {
                Directory.CreateDirectory(file.Folder);
                using (var writer = new BinaryWriter(new FileStream(file.FullFileNameAndPath, FileMode.Create)))
                {
                    Write(writer, true, filter);
                }
            }
            catch (Exception e)
            {
                mProjectFile = previous;
                BroadcastReady();
                ToUI(ui => ui.BroadcastFailure(ExceptionError($"Saving \"{file.FullFileNameAndPath}\"", e)));
                return false;
            }
            finally
            {
                mCurrentProject.ResumeWork();
            }
            file.IsModified = false;
            RecentFiles.Add(file.FullFileNameAndPath);
            SetLastOpenPath(file.Folder);
            SaveSettings();
            ToUI(ui => ui.BroadcastChangeMessage(MakeSaveChange()));
            BroadcastReady();
            return true;
        }

        /// <summary>
        /// Closes the project, asking to save unsaved changes.
        /// </summary>
        public bool CloseProject()
        {
            return CloseProject(ProjectFile.CloseOption.AskToSave);
        }

        /// <summary>
        /// Closes the project; false if it stays open (the user cancelled, or saving failed).
        /// </summary>
        public bool CloseProject(ProjectFile.CloseOption option)
        {
            if (!IsProjectOpen)
            {
                return true;
            }

            if (mProjectFile.IsModified && option != ProjectFile.CloseOption.Discard)
            {
                var save = option == ProjectFile.CloseOption.Save;
                if (option == ProjectFile.CloseOption.AskToSave)
                {
                    var name = mProjectFile.CurrentName ?? "the new project";
                    var choice = mUI == null ? null : FromUI(ui => ui.AskMultipleChoice($"Do you want to save the changes to {name}?", new[] { "Save", "Don't Save", "Cancel" }));
                    if (choice == null || choice == 2)
                    {
                        return false;
                    }
                    save = choice == 0;
                }
                if (save && !SaveProject())
                {
                    return false;
                }
            }

            Log.Information("Close project");
            // Settings take values from the open project (e.g. the next member's section).
            SaveSettings();
            mCurrentProject.Close();
            mCurrentProject = null;
            mProjectFile = null;
            ClearUndo();
            BroadcastProjectChange();
            return true;
        }

        /// <summary>
        /// Opens the folder of the user's own data in the file browser.
        /// </summary>
        public void OpenCustomDataFolder()
        {
            try
            {
                Directory.CreateDirectory(CustomDataFolder);
                Process.Start(new ProcessStartInfo(CustomDataFolder) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                ToUI(ui => ui.BroadcastFailure(ExceptionError("Opening the custom data folder", e)));
            }
        }

        #endregion

        #region Messages and progress

        protected void BroadcastBusy(bool expectLong)
        {
            ToUI(ui => ui.BroadcastBusy(expectLong));
        }

        protected void BroadcastReady()
        {
            ToUI(ui => ui.BroadcastReady());
        }

        /// <summary>
        /// Tells every view that the whole project changed.
        /// </summary>
        protected void BroadcastProjectChange()
        {
            ToUI(ui => ui.BroadcastChangeMessage(MakeProjectChange()));
        }

        /// <summary>
        /// The progress of the running long task; null when none runs.
        /// </summary>
        public CancelTaskProgress CurrentProgress => mProgress;

        /// <summary>
        /// Starts a task whose progress the user interface shows (and may cancel).
        /// </summary>
        protected void StartProgress(string title, bool expectLong)
        {
            var progress = new CancelTaskProgress();
            progress.StartNew(title);
            mProgress = progress;
            BroadcastBusy(expectLong);
        }

        protected void EndProgress()
        {
            BroadcastReady();
            mProgress = null;
        }

        /// <summary>
        /// Logs the exception and returns the message to show for it.
        /// </summary>
        protected string ExceptionError(string context, Exception e)
        {
            Log.Error("{0}: {1}", context, e?.ToString());
            return $"{context} failed.\r\n\r\nDetails: {e?.Message}";
        }

        #endregion

        #region Selection

        /// <summary>
        /// Selects the object (see <see cref="ChangeSelection(IEnumerable{BaseData})"/>).
        /// </summary>
        public void ChangeSelection(BaseData item)
        {
            ChangeSelection(item == null ? new BaseData[0] : new[] { item });
        }

        /// <summary>
        /// With Control down the objects are toggled, with Shift down they join the selection,
        /// otherwise they become the selection.
        /// </summary>
        public void ChangeSelection(IEnumerable<BaseData> items)
        {
            if (!IsProjectOpen)
            {
                return;
            }
            var toggle = FromUI(ui => ui.IsControlKeyDown);
            var add = FromUI(ui => ui.IsShiftKeyDown);
            Broadcast(mCurrentProject.ChangeSelection((items ?? new BaseData[0]).ToList(), toggle, add));
        }

        public void UnselectAll()
        {
            if (IsProjectOpen)
            {
                Broadcast(mCurrentProject.UnselectAll());
            }
        }

        public void InvertSelection()
        {
            if (IsProjectOpen)
            {
                Broadcast(mCurrentProject.InvertSelection());
            }
        }

        private void Broadcast(TChange change)
        {
            if (change != null)
            {
                ToUI(ui => ui.BroadcastChangeMessage(change));
            }
        }

        #endregion

        #region Commands

        protected bool Command(string name, Func<TChange> func, bool expectLong = false)
            => Execute(UndoRedoLevel.Analysis, name, p => func(), expectLong, true, false);
        protected bool Command(UndoRedoLevel level, string name, Func<TChange> func, bool expectLong = false)
            => Execute(level, name, p => func(), expectLong, true, false);
        protected bool Command<T1>(string name, Func<T1, TChange> func, T1 a1, bool expectLong = false)
            => Execute(UndoRedoLevel.Analysis, name, p => func(a1), expectLong, true, false);
        protected bool Command<T1>(UndoRedoLevel level, string name, Func<T1, TChange> func, T1 a1, bool expectLong = false)
            => Execute(level, name, p => func(a1), expectLong, true, false);
        protected bool Command<T1, T2>(string name, Func<T1, T2, TChange> func, T1 a1, T2 a2, bool expectLong = false)
            => Execute(UndoRedoLevel.Analysis, name, p => func(a1, a2), expectLong, true, false);
        protected bool Command<T1, T2>(UndoRedoLevel level, string name, Func<T1, T2, TChange> func, T1 a1, T2 a2, bool expectLong = false)
            => Execute(level, name, p => func(a1, a2), expectLong, true, false);
        protected bool Command<T1, T2, T3>(string name, Func<T1, T2, T3, TChange> func, T1 a1, T2 a2, T3 a3, bool expectLong = false)
            => Execute(UndoRedoLevel.Analysis, name, p => func(a1, a2, a3), expectLong, true, false);
        protected bool Command<T1, T2, T3>(UndoRedoLevel level, string name, Func<T1, T2, T3, TChange> func, T1 a1, T2 a2, T3 a3, bool expectLong = false)
            => Execute(level, name, p => func(a1, a2, a3), expectLong, true, false);
        protected bool Command<T1, T2, T3, T4>(string name, Func<T1, T2, T3, T4, TChange> func, T1 a1, T2 a2, T3 a3, T4 a4, bool expectLong = false)
            => Execute(UndoRedoLevel.Analysis, name, p => func(a1, a2, a3, a4), expectLong, true, false);
        protected bool Command<T1, T2, T3, T4>(UndoRedoLevel level, string name, Func<T1, T2, T3, T4, TChange> func, T1 a1, T2 a2, T3 a3, T4 a4, bool expectLong = false)
            => Execute(level, name, p => func(a1, a2, a3, a4), expectLong, true, false);

        /// <summary>
        /// A command the user can cancel: the function gets the progress to report to and to
        /// watch; a cancelled command leaves the project as it was.
        /// </summary>
        protected bool CancelCommand(string name, Func<CancelTaskProgress, TChange> func, bool expectLong = false)
            => Execute(UndoRedoLevel.Analysis, name, func, expectLong, true, true);
        protected bool CancelCommand(UndoRedoLevel level, string name, Func<CancelTaskProgress, TChange> func, bool expectLong = false)
            => Execute(level, name, func, expectLong, true, true);
        protected bool CancelCommand<T1>(string name, Func<T1, CancelTaskProgress, TChange> func, T1 a1, bool expectLong = false)
            => Execute(UndoRedoLevel.Analysis, name, p => func(a1, p), expectLong, true, true);
        protected bool CancelCommand<T1>(UndoRedoLevel level, string name, Func<T1, CancelTaskProgress, TChange> func, T1 a1, bool expectLong = false)
            => Execute(level, name, p => func(a1, p), expectLong, true, true);
        protected bool CancelCommand<T1, T2>(string name, Func<T1, T2, CancelTaskProgress, TChange> func, T1 a1, T2 a2, bool expectLong = false)
            => Execute(UndoRedoLevel.Analysis, name, p => func(a1, a2, p), expectLong, true, true);
        protected bool CancelCommand<T1, T2>(UndoRedoLevel level, string name, Func<T1, T2, CancelTaskProgress, TChange> func, T1 a1, T2 a2, bool expectLong = false)
            => Execute(level, name, p => func(a1, a2, p), expectLong, true, true);
        protected bool CancelCommand<T1, T2, T3>(string name, Func<T1, T2, T3, CancelTaskProgress, TChange> func, T1 a1, T2 a2, T3 a3, bool expectLong = false)
            => Execute(UndoRedoLevel.Analysis, name, p => func(a1, a2, a3, p), expectLong, true, true);
        protected bool CancelCommand<T1, T2, T3>(UndoRedoLevel level, string name, Func<T1, T2, T3, CancelTaskProgress, TChange> func, T1 a1, T2 a2, T3 a3, bool expectLong = false)
            => Execute(level, name, p => func(a1, a2, a3, p), expectLong, true, true);
        protected bool CancelCommand<T1, T2, T3, T4>(string name, Func<T1, T2, T3, T4, CancelTaskProgress, TChange> func, T1 a1, T2 a2, T3 a3, T4 a4, bool expectLong = false)
            => Execute(UndoRedoLevel.Analysis, name, p => func(a1, a2, a3, a4, p), expectLong, true, true);
        protected bool CancelCommand<T1, T2, T3, T4>(UndoRedoLevel level, string name, Func<T1, T2, T3, T4, CancelTaskProgress, TChange> func, T1 a1, T2 a2, T3 a3, T4 a4, bool expectLong = false)
            => Execute(level, name, p => func(a1, a2, a3, a4, p), expectLong, true, true);

        /// <summary>
        /// A command that records no undo step (e.g. changes to libraries kept outside the
        /// project); the undo history stays as it is.
        /// </summary>
        protected bool NoUndoCommand(string name, Func<TChange> func, bool expectLong = false)
            => Execute(UndoRedoLevel.None, name, p => func(), expectLong, false, false);
        protected bool NoUndoCommand<T1>(string name, Func<T1, TChange> func, T1 a1, bool expectLong = false)
            => Execute(UndoRedoLevel.None, name, p => func(a1), expectLong, false, false);

        /// <summary>
        /// Runs a command: snapshots the project for undo, runs the function (with a progress
        /// for long or cancellable commands), then reports a failure, or records the undo step,
        /// marks the file modified and broadcasts the change and its warning.
        /// </summary>
        private bool Execute(UndoRedoLevel level, string name, Func<CancelTaskProgress, TChange> func, bool expectLong, bool recordUndo, bool canCancel)
        {
            if (!IsProjectOpen)
            {
                Log.Warning($"Command \"{name}\" needs an open project.");
                return false;
            }

            // The background work stops while the command reads and changes the project.
            mCurrentProject.PauseWork();
            try
            {
                return RunCommand(level, name, func, expectLong, recordUndo, canCancel);
            }
            finally
            {
                mCurrentProject?.ResumeWork();
            }
        }

        private bool RunCommand(UndoRedoLevel level, string name, Func<CancelTaskProgress, TChange> func, bool expectLong, bool recordUndo, bool canCancel)
        {
            Log.Information("Start Command: " + name);
            mUserMetrics?.Record(name);
            var before = recordUndo || canCancel ? Snapshot() : null;

            var withProgress = canCancel || expectLong;
            if (withProgress)
            {
                StartProgress(name, expectLong);
            }
            else
            {
                BroadcastBusy(false);
            }
            var progress = mProgress;

            TChange change;
            try
            {
                change = func(progress);
            }
            catch (Exception e)
            {
                var message = ExceptionError(name, e);
                if (before != null)
                {
                    RestoreAfterFailure(before);
                }
                FinishCommand(withProgress);
                ToUI(ui => ui.BroadcastFailure(message));
                return false;
            }

            if (progress != null && progress.IsCancelRequested)
            {
                Log.Information("Cancelled Command: " + name);
                if (before != null)
                {
                    RestoreAfterFailure(before);
                }
                FinishCommand(withProgress);
                return false;
            }

            if (change == null)
            {
                FinishCommand(withProgress);
                return false;
            }

            if (!string.IsNullOrEmpty(change.ErrorMsg))
            {
                Log.Warning($"{name}: {change.ErrorMsg}");
                FinishCommand(withProgress);
                ToUI(ui => ui.BroadcastFailure(change.ErrorMsg));
                return false;
            }

            if (recordUndo)
            {
                mUndo.Insert(0, new UndoStep(name, level, before));
                if (mUndo.Count > MaximumUndoSteps)
                {
                    mUndo.RemoveRange(MaximumUndoSteps, mUndo.Count - MaximumUndoSteps);
                }
                mRedo.Clear();
            }
            if (mProjectFile != null)
            {
                mProjectFile.IsModified = true;
            }

            ToUI(ui => ui.BroadcastChangeMessage(change));
            FinishCommand(withProgress);
            if (!string.IsNullOrWhiteSpace(change.Warning))
            {
                Log.Warning($"{name}: {change.Warning}");
                ToUI(ui => ui.BroadcastMessage(change.Warning));
            }
            return true;
        }

        private void FinishCommand(bool withProgress)
        {
            if (withProgress)
            {
                EndProgress();
            }
            else
            {
                BroadcastReady();
            }
        }

        /// <summary>
        /// Puts the project back as it was before a command that threw or was cancelled.
        /// </summary>
        private void RestoreAfterFailure(byte[] before)
        {
            try
            {
                Restore(before);
                ToUI(ui => ui.BroadcastChangeMessage(MakeDataChange()));
            }
            catch (Exception e)
            {
                Log.Error("Could not restore the project: {0}", e.Message);
            }
        }

        #endregion

        #region Undo and redo

        public bool CanUndo => mUndo.Count > 0;
        public bool CanRedo => mRedo.Count > 0;

        /// <summary>
        /// The names of the steps that can be undone, the most recent first.
        /// </summary>
        public IEnumerable<string> UndoItems => mUndo.Select(s => s.Name).ToList();

        /// <summary>
        /// The names of the steps that can be redone, the most recently undone first.
        /// </summary>
        public IEnumerable<string> RedoItems => mRedo.Select(s => s.Name).ToList();

        public void Undo()
        {
            Undo(1);
        }

        /// <summary>
        /// Undoes the most recent steps; each becomes a step that can be redone.
        /// </summary>
        public void Undo(int count)
        {
            Step(mUndo, mRedo, count, "Undo");
        }

        public void Redo()
        {
            Redo(1);
        }

        /// <summary>
        /// Redoes the most recently undone steps; each becomes a step that can be undone again.
        /// </summary>
        public void Redo(int count)
        {
            Step(mRedo, mUndo, count, "Redo");
        }

        /// <summary>
        /// Forgets every undo and redo step.
        /// </summary>
        public void ClearUndo()
        {
            mUndo.Clear();
            mRedo.Clear();
        }

        /// <summary>
        /// Moves steps from one list to the other: each moved step keeps the project as it is
        /// now, and the project becomes the snapshot of the last step moved.
        /// </summary>
        private void Step(List<UndoStep> from, List<UndoStep> to, int count, string what)
        {
            if (!IsProjectOpen || count <= 0 || from.Count == 0)
            {
                return;
            }

            BroadcastBusy(true);
            mCurrentProject.PauseWork();
            try
            {
                Step(from, to, count, what, Snapshot());
            }
            finally
            {
                mCurrentProject?.ResumeWork();
            }
        }

        private void Step(List<UndoStep> from, List<UndoStep> to, int count, string what, byte[] current)
        {
            var moved = new List<UndoStep>();
            for (int i = 0; i < count && from.Count > 0; i++)
            {
                var step = from[0];
                from.RemoveAt(0);
                moved.Add(step);
                to.Insert(0, new UndoStep(step.Name, step.Level, current));
                current = step.Snapshot;
                Log.Information($"{what}: {step.Name}");
            }

            try
            {
                Restore(current);
            }
            catch (Exception e)
            {
                // The project stays as it was, and so do the lists.
                for (int i = moved.Count - 1; i >= 0; i--)
                {
                    to.RemoveAt(0);
                    from.Insert(0, moved[i]);
                }
                BroadcastReady();
                ToUI(ui => ui.BroadcastFailure(ExceptionError(what, e)));
                return;
            }

            if (mProjectFile != null)
            {
                mProjectFile.IsModified = true;
            }
            ToUI(ui => ui.BroadcastChangeMessage(MakeDataChange()));
            BroadcastReady();
        }

        /// <summary>
        /// The project written into memory in the program's own format, without layout.
        /// </summary>
        private byte[] Snapshot()
        {
            using (var memory = new MemoryStream())
            {
                using (var writer = new BinaryWriter(memory, Encoding.UTF8, true))
                {
                    Write(mCurrentProject, writer, false);
                }
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Replaces the project with one read from the snapshot; on failure the project stays.
        /// </summary>
        private void Restore(byte[] snapshot)
        {
            var previous = mCurrentProject;
            mCurrentProject = MakeProject();
            try
            {
                using (var reader = new BinaryReader(new MemoryStream(snapshot)))
                {
                    var error = Read(reader);
                    if (error != null)
                    {
                        throw new IXRARIXException(error);
                    }
                }
            }
            catch
            {
                mCurrentProject.Close();
                mCurrentProject = previous;
                throw;
            }
            previous.Close();
        }

        #endregion
    }
}
