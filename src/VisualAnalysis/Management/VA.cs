/*
 * Acts as the single application controller: it creates and owns the current VAProject, runs the
 * startup steps that load shared databases and settings, writes and reads project files, and
 * exposes the editing commands the UI calls. A project file is written as a header, the project
 * body, a layout flag and an optional UI layout, and it is read back in that same order. Older
 * files whose header version is below 12 go through a legacy importer that works from the file
 * path instead of the stream. Nearly every public command is a one-line wrapper that hands a label
 * and a bound VAProject method to the inherited Command, CancelCommand or NoUndoCommand helpers.
 * The settings fields are filled in InitSettings during startup, and LoadSettings, SaveSettings
 * and the preferences dialog all depend on that having run first.
 */
namespace IXRARIX.VisualAnalysis.Management
{
    #region namespaces
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using IXRARIX.Core.Geometry;
    using IXRARIX.Core.Interfaces;
    using IXRARIX.Core.Units;
    using IXRARIX.Core.Utility;
    using IXRARIX.Data;
    using IXRARIX.Data.Load;
    using IXRARIX.Data.Load.ASCE7;
    using IXRARIX.Data.Management;
    using IXRARIX.Data.Manufacturers;
    using IXRARIX.Data.Materials;
    using IXRARIX.Data.Report;
    using IXRARIX.Data.Shapes;
    using IXRARIX.Data.Shapes.Database;
    using IXRARIX.Design.Members;
    using IXRARIX.Design.Plates.Concrete;
    using IXRARIX.VisualAnalysis.Data;
    using IXRARIX.VisualAnalysis.Data.Design;
    using IXRARIX.VisualAnalysis.Data.Design.Connections;
    using IXRARIX.VisualAnalysis.Data.Integration;
    using IXRARIX.VisualAnalysis.Data.Loads;
    using IXRARIX.VisualAnalysis.Data.Reporting;
    using IXRARIX.VisualAnalysis.Data.Results;
    using IXRARIX.VisualAnalysis.Data.Structure;
    using IXRARIX.VisualAnalysis.Converting;
    #endregion

    public partial class VA : Controller<VAProject, Change>
    {
        /// <summary>
        /// User preferences are built and loaded in InitSettings, so this is null until startup
        /// reaches that step. It is later handed to the preferences dialog in
        /// ModifyUserPreferences.
        /// </summary>
        private VAPreferences mUserPreferences;
        /// <summary>
        /// Created in InitSettings. LoadSettings and SaveSettings call it with no null check, so
        /// neither may run before InitSettings.
        /// </summary>
        private VASettings mSettings;

        /// <summary>
        /// Builds each new project with three things from this controller: ThreadDone to forward
        /// finished changes to the UI, SelectGroup to ask the UI for a group choice, and the UI
        /// context.
        /// </summary>
        protected override VAProject MakeProject()
        {
            return new VAProject(ThreadDone, SelectGroup, UIContext);
        }

        /// <summary>
        /// Callback given to every project in MakeProject; the change it receives goes unchanged to
        /// the UI broadcaster.
        /// </summary>
        private void ThreadDone(Change change)
        {
            mUI.BroadcastChangeMessage(change);
        }

        /// <summary>
        /// Returns false when the UI does not implement IVAMessageBroadcaster, so a project asking
        /// for a group choice gets a plain no instead of a null reference error.
        /// </summary>
        private bool SelectGroup()
        {
            return (mUI as IVAMessageBroadcaster)?.SelectGroup() ?? false;
        }

        /// <summary>
        /// The three factory overrides give the base controller Change objects tagged Project, Data
        /// or Save respectively.
        /// </summary>
        protected override Change MakeProjectChange()
        {
            return new Change(ChangeType.Project);
        }

        protected override Change MakeDataChange()
        {
            return new Change(ChangeType.Data);
        }

        protected override Change MakeSaveChange()
        {
            return new Change(ChangeType.Save);
        }

        #region Singleton

        /// <summary>
        /// A Lazy built from only a factory uses its default thread-safe mode, so the private
        /// constructor runs once, on the first read of Controller.
        /// </summary>
        private static readonly Lazy<VA> mInstance = new Lazy<VA>(() => new VA());

        public static VA Controller
        {
            get => mInstance.Value;
        }

        /// <summary>
        /// Private so the only instance is the one made by mInstance; passes the project file
        /// extension to the base controller.
        /// </summary>
        private VA()
            : base(FileExtension, null)
        {
        }

        #endregion

        #region Control essentials.

        /// <summary>
        /// Handed to the base controller by the private constructor.
        /// </summary>
        public const string FileExtension = ".vap";

        /// <summary>
        /// Overwritten by ReadProject on every read, including imports through ImportVAP, so it
        /// reflects the most recent file read, not necessarily the open project.
        /// </summary>
        public static bool WasALegacyFile = false;

        /// <summary>
        /// Each check returns null to pass control to the next one, and the first non-null
        /// LaunchAction wins. DefaultLaunch runs only when crash protection, command-line opening
        /// and last-project reopening all return null.
        /// </summary>
        protected override LaunchAction ProcessCommandLine(string[] args)
        {
            return CheckCrashProtection() ?? CheckProjectOpen(args) ?? CheckLastProject() ?? DefaultLaunch();
        }

        /// <summary>
        /// Returns Normal only when the preference is on, a most recent path exists, that file is
        /// on disk and OpenProject succeeds; every other case returns null so ProcessCommandLine
        /// falls through to the default launch.
        /// </summary>
        private LaunchAction? CheckLastProject()
        {

            if (VAPreferences.OpenLastProject.BoolValue)
            {
                var lastPath = MostRecentFile();
                // File.Exists is checked before OpenProject, so a last file that was moved or
                // deleted falls through to the default launch instead of being opened.
                if (lastPath != null && File.Exists(lastPath) && OpenProject(lastPath, false, false, true))
                {
                    return LaunchAction.Normal;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false only when a project is open and the user declines to close it; in that
        /// case metrics are not sent and report style changes are not saved.
        /// </summary>
        public bool Exit()
        {
            if (IsProjectOpen)
            {
                if (!CloseProject(ProjectFile.CloseOption.AskToSave))
                {
                    return false; //the user wants to not exit, and has already had a chance to save anything, so...
                }
            }
            // Reached only after any open project has closed; a null metrics object simply skips
            // the report.
            mUserMetrics?.SendReport();
            // Report style edits are saved on every exit that gets this far, whether or not a
            // project was open.
            VisualAnalysis.Data.Reporting.ReportStyleManager.Instance.SaveUserChanges();
            return true;
        }

        protected override bool InitializeData()
        {
            // Runs the startup steps in the listed order through the base InitializeData, with
            // InitSettings before the database loaders and InitReports last. Each step returns a
            // list of BaseDataError, as InitSettings and InitReports show.
            if (!InitializeData(
                InitPrinters,
                Unit.InitializeUnitsStystem, 
                InitSettings, 
                MaterialDatabase.LoadDatabase, 
                BuildingCodes.LoadDatabase,
                Trucks.LoadTrucks,
                Spectrums.LoadSpectra,
                IXRARIX.Data.Load.ASCE7.UserLoadDatabase.LoadDatabase, 
                SteelDecking.LoadDecking, 
                InitReports )) 
            {
                // A failed startup step stops here, so shape loading is never started.
                return false;
            }

            // Shape loading is started only after every other startup step has succeeded.
            LoadShapesAsync();

            return true;
        }

        /// <summary>
        /// Creates and loads preferences, then creates the settings object, then applies graphic
        /// sizes and colors from the preferences; sizes and colors follow Load so they see the
        /// stored values. Returns an empty list because nothing in this step reports errors.
        /// </summary>
        private IReadOnlyList<BaseDataError> InitSettings()
        {

            mUserPreferences = new VAPreferences(ProductName, MajorVersion);
            mUserPreferences.Load();

            // The settings object is only constructed here; its stored values are read later by
            // LoadSettings.
            mSettings = new VASettings(ProductName, MajorVersion);
            VAGraphicSizes.SetupSizes(VAPreferences.GraphicSizes);
            VAColors.UpdateVAColors();
            return ImmutableList<BaseDataError>.Empty;
        }

        /// <summary>
        /// Registers the report table types with TableFactory before loading the report style
        /// database, and the style database's errors become this step's result.
        /// </summary>
        private IReadOnlyList<BaseDataError> InitReports()
        {
            TableFactory.InitializeTableFactory(VAReportTypeDefinitions.TableTypes);
            return ReportStyleManager.LoadDatabase(ProductName);
        }


        /// <summary>
        /// Depends on InitSettings having created mSettings.
        /// </summary>
        protected override void LoadSettings()
        {
            mSettings.Load();
        }

        protected override void SaveSettings()
        {
            mSettings.Save();
        }

        /// <summary>
        /// Writes nothing when no project is open. A filter above zero means one of the legacy
        /// entries from GetExtraFilters was chosen, so the supplied stream is closed and
        /// WriteLegacy writes through the project's file path instead.
        /// </summary>
        protected override void Write(BinaryWriter stream, bool writeLayout, int filter)
        {
            if (mCurrentProject == null)
            {
                return;
            }

            if (filter > 0)
            {
                // they have chosen to save as a legacy file type.
                stream.Close(); //toss the stream they gave us... we have to use our own.
                // Filters 1, 2 and 3 map to the export commands in WriteLegacy's switch; any other
                // positive value throws there.
                WriteLegacy(filter);
            }
            else
            {
                Write(mCurrentProject, stream, writeLayout);
            }
        }

        /// <summary>
        /// Writes header, project body, a boolean layout flag, then the UI layout only when that
        /// flag is true. ReadProject and Read consume the same sequence, so a change in order here
        /// must be matched there.
        /// </summary>
        protected override void Write(VAProject proj, BinaryWriter stream, bool writeLayout)
        {
            // The header goes first because IsLegacyFile reads exactly this header when the file
            // is opened again.
            VAProject.WriteHeader(stream);
            proj.Write(stream);
            //this next line MUST come after the project.write line if the project writes
            //a different file version then the header.write... which is probably true.
            stream.Write(writeLayout);
            if (writeLayout)
            {
                mUI.WriteUI(stream);
            }
        }

        /// <summary>
        /// Writes only after the user accepts the data-loss warning; declining leaves nothing
        /// written. The filter selects an export command, for example filter 2 gives WriteVA11,
        /// which ExportLegacyProject runs against the current project file path.
        /// </summary>
        private void WriteLegacy(int filter)
        {
            if(mUI.AskQuestion(@"Saving this project to a legacy file format could result in loss
of data, including:
 1. Custom service cases and load combinations are lost.
 2. Area loads are converted to the generated plate or member loads
 3. Auto-meshed plates are converted to manual plate elements
 4. Area span-direction will get lost
 5. Area hole and corridor definitions will get lost
 6. Self weight factors for members and plate elements could be lost.")) {

                string command = "";
                // Each case pairs one legacy entry offered by GetExtraFilters with its export
                // command name.
                switch (filter) {
                    case 1:
                        command = "WriteVA12";
                        break;
                    case 2:
                        command = "WriteVA11";
                        break;
                    case 3:
                        command = "WriteVA10";
                        break;
                    default:
                        // Reached for a positive filter outside 1 to 3, which GetExtraFilters does
                        // not offer.
                        throw new IXRARIXException("bad filter in save as");
                }
                // The destination is the current project file path, not a path chosen separately.
                ExportLegacyProject(command, mProjectFile.FullFileNameAndPath);
            }
        }

        /// <summary>
        /// Legacy entries are added only when the project allows legacy export. They are appended
        /// newest first, in the same order as the 1, 2 and 3 cases of WriteLegacy, so reordering
        /// this list changes which legacy command a choice runs.
        /// </summary>
        protected override IEnumerable<string> GetExtraFilters()
        {
            var ret = base.GetExtraFilters();
            if (!Project.CanExportToLegacy) {
                return ret;
            }

            var list = ret.ToList();
            list.Add("VA 12.0 Project");
            list.Add("VA 11.0 Project");
            list.Add("VA 10.0 Project");
            return list;
        }

        /// <summary>Read the data from the stream</summary>
        /// <param name="stream">The stream to read from</param>
        /// <returns>Always null; warnings are broadcast and errors are thrown.</returns>
        protected override string Read(BinaryReader stream)
        {
            // Reads into the already open project. A returned error aborts the open by throwing,
            // which is why every path that reaches the end returns null.
            var error = ReadProject(stream, mProjectFile.FullFileNameAndPath, mCurrentProject, out var warning, out bool wroteLayout);
            if (error != null) {
                throw new IXRARIXException(error);
            }
            // Legacy files always report no layout, so a UI layout is read only from newer files
            // that stored a true flag.
            if (wroteLayout)
            {
                mUI.ReadUI(stream);
            }

            // Warnings do not stop the open; they are shown to the user and logged.
            if (!string.IsNullOrWhiteSpace(warning))
            {
                mUI.BroadcastMessage(warning);
                Log.Warning(warning);
            }

            return null;
        }

        /// <summary>Read VisualAnalysis project data from a stream</summary>
        /// <param name="stream">stream to read. should have just been opened.</param>
        /// <param name="filePath">filename for given stream</param>
        /// <param name="project">project to read into</param>
        /// <param name="warning">OUT: if this function can still recover from an error... they do so and send it back to us.</param>
        /// <param name="wroteLayout">True if the stream also contains layout data.</param>
        /// <returns>A description of the error, or null if no error occured.</returns>
        private string ReadProject(BinaryReader stream, string filePath, VAProject project, out string warning, out bool wroteLayout)
        {
            // IsLegacyFile consumes the header, so the newer-format branch reads the project body
            // from the stream position just after it.
            Debugging.AssertObject(project, "project not defined?");

            warning = null;
            string errors = null;

            // Example: a header version of 11 selects the legacy branch, while 12 or a header that
            // cannot be parsed selects the stream branch.
            WasALegacyFile = IsLegacyFile(stream); //file version lower than 12 is an old legacy va file.
            if (WasALegacyFile)
            {
                string msg = "The legacy file \"{0}\" will be converted to VisualAnalysis {1} format.\r\n\r\n";
                msg += "Please see Help: Upgrade Guide for problems with legacy projects. ";
                mUI.BroadcastMessage(msg, mProjectFile.CurrentName, VA.MajorVersion);

                Log.Information("opening a c++ va project");

                // The legacy importer takes the file path, not the stream, and returns the project
                // as XML. The project is read from that XML only when the import reported no
                // error, and any errors from that read replace the null.
                errors = LegacyVA.ImportProject(filePath, "ReadVAP", out XElement stuff);
                if (errors == null)
                {
                    // Asserts that an import reporting no error also produced data.
                    Debugging.AssertObject(stuff, "LegacyVisualAnalysis.ImportProject returned null data without an error msg.");
                    project.Read(stuff, out errors, out warning);
                }
                // Legacy files carry no UI layout, so callers skip reading one.
                wroteLayout = false;
            }
            else
            {
                //read file version 12 or greater of VA projects.
                Log.Information("opening a c# va project");
                // In this branch errors stays null, so the method returns null. The layout flag is
                // read right after the body, mirroring the order in Write.
                warning = project.Read(stream);
                wroteLayout = stream.ReadBoolean();
            }

            return errors;
        }
        /// <summary>
        /// Parses the version from the header and treats only a known version below 12 as legacy. A
        /// null version, or any exception while reading or parsing the header, gives false.
        /// Example: version 10 gives true and version 12 gives false.
        /// </summary>
        private static bool IsLegacyFile(BinaryReader stream)
        {
            try
            {
                var projVersion = IXRARIX.Core.Interfaces.ReadFile.ParseHeaderVersion(VAProject.ReadHeader(stream));
                return projVersion < 12 && projVersion != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The last open path is read from and written to the VASettings store rather than kept on
        /// this controller.
        /// </summary>
        protected override string GetLastOpenPath()
        {
            return VASettings.LastOpenProjectPath.ValueText;
        }
        protected override void SetLastOpenPath(string defaultPath)
        {
            VASettings.LastOpenProjectPath.SetValue(defaultPath);
        }
        #endregion

        /// <summary>
        /// Falls back in order: project title, current file name, then the literal Untitled.
        /// Example: a title of only spaces becomes null through NullIfWhiteSpace, so the file name
        /// is shown, or Untitled when there is no file name.
        /// </summary>
        public string SmartProjectTitle
        {
            get
            {
                return mCurrentProject?.Criteria.ProjectTitle.NullIfWhiteSpace()  ?? CurrentFileName ?? "Untitled";
            }
        }

        /// <summary>
        /// Asserts that a project is open and exposes it only through its read-only interface.
        /// </summary>
        public IReadOnlyVAProject Project
        {
            get => mCurrentProject.TeeAssertObject("Current project is undefined");
        }

        #region Command Implementations

        /// <summary>
        /// Commands in this region pass a label and a bound VAProject method, plus its arguments,
        /// to the inherited Command, CancelCommand or NoUndoCommand helpers. The trailing true and
        /// any UndoRedoLevel argument are passed through unchanged. Most labels use
        /// null-conditional access, so building the label does not throw on a null argument.
        /// </summary>
        public bool AddModel(VAModel newModel) => this.CancelCommand("Add Model", mCurrentProject.AddModel, newModel, true);

        public bool AddProject(IReadOnlyVAProject newProject) => this.CancelCommand("Add Project", mCurrentProject.AddProject, newProject, true);

        public bool MergeProject(IReadOnlyVAProject importProject) => this.CancelCommand("Merge Project", mCurrentProject.MergeProject, importProject, true);
        
        /// <summary>
        /// The delete step receives a method of the UI as its argument, so what it consults depends
        /// on the UI state when the command runs.
        /// </summary>
        public bool DeleteSelected() => this.Command("Delete Selected", mCurrentProject.DeleteSelected, mUI.IsVisibleForDelete );

        /// <summary>
        /// Two overloads: the single-object label uses the object's name and the set label uses its
        /// count, so three objects give Remove 3 Objects.
        /// </summary>
        public bool Delete(BaseData toRemove) => this.Command($"Remove {toRemove?.Name}", mCurrentProject.Delete, toRemove);
        public bool Delete(IEnumerable<BaseData> toRemove) => this.Command($"Remove {toRemove?.Count()} Objects", mCurrentProject.Delete, toRemove);

        public bool AddNote(StickeyNote note) => this.Command("Add Note", mCurrentProject.AddNote, note);
        public bool ModifyNote(StickeyNote original, StickeyNote template) => this.Command($"Modify Node {original?.Name}", mCurrentProject.ModifyNote, original, template);

        public bool GenerateCopiesFromSelected(IGenerateCopiesControl copyControl) => this.CancelCommand("Generate Copies", mCurrentProject.GenerateCopiesFromSelected, copyControl, true);
        public bool GenerateCopiesFromClipBoard(IGenerateCopiesControl copyControl) => this.CancelCommand("Generate Copies", mCurrentProject.GenerateCopiesFromClipBoard, copyControl, true);

        public bool CopySelectedLoadsToOtherObjects(IGenerateCopiesControl copyControl) => this.CancelCommand("Copy Loads to Objects", mCurrentProject.CopySelectedLoadsToOtherObjects, copyControl, true);

        public bool CopySelectedLoadsToOtherCases(IGenerateCopiesControl copyControl) => this.CancelCommand("Copy Loads to Cases", mCurrentProject.CopySelectedLoadsToOtherCases, copyControl, true);

        /// <summary>
        /// Runs directly, not through a command helper, and only logs before copying.
        /// </summary>
        public void CopySelectedToClipBoard()
        {
            Log.Information("Copy to Clip Board");
            mCurrentProject.CopySelectedToClipBoard();
        }

        public bool ModifyCriteria(VACriteria template) => this.Command("Modify Criteria", mCurrentProject.ModifyCriteria, template);

        /// <summary>
        /// Passes Unsaved as the name when there is no current file name.
        /// </summary>
        public bool ExportToQuickFooting() => this.Command("Export to QuickFooting", mCurrentProject.ExportToQuickFooting, CurrentFileName ?? "Unsaved"  );

        /// <summary>
        /// Calls the project export directly instead of through a command helper, bracketing it
        /// with busy and ready broadcasts to the UI.
        /// </summary>
        public bool ExportDxf(string filePath, IDXFExportControl control)
        {
            Log.Information("ExportDxf");
            BroadcastBusy(true);
            var result = mCurrentProject.ExportDxf(filePath, control);
            BroadcastReady();
            return result;
        }
        public bool ImportDxf(string filePath, IDXFImportControl control) => this.CancelCommand("Import DXF", mCurrentProject.ImportDxf, filePath, control, true); 

        /// <summary>
        /// Goes through the same export path as the legacy project formats, with a different
        /// command name.
        /// </summary>
        public void ExportProjectAsSketchup(string path)
        {
            ExportLegacyProject("WriteSketchUp", path);
        }

        /// <summary>
        /// Does nothing when no project is open. Otherwise it shows export progress, and a non-null
        /// error string from ExportLegacy is logged with the command name and broadcast as a
        /// failure before progress ends.
        /// </summary>
        private void ExportLegacyProject(string command, string path)
        {
            Log.Information(command);
            Debugging.AssertString(path, "Bad file path sent to ExportLegacyProject");

            if (mCurrentProject != null)
            {
                StartProgress("Export", true);
                var errors = mCurrentProject.ExportLegacy(command, path, CurrentProgress); 

                if (errors != null)
                {
                    Log.Error(command + " failed. Details: " + errors);
                    mUI.BroadcastFailure(errors);
                }
                EndProgress();
            }
        }

        /// <summary>
        /// Export errors come back as a value, not an exception, and only a non-null value is shown
        /// to the user.
        /// </summary>
        public void ExportProjectAsSDNF(string path, SDNF.ExportOptions options)
        {
            var errors = SDNF.Export(path, options, mCurrentProject);
            if(errors != null) {
                mUI.BroadcastFailure(errors);
            }
        }

        /// <summary>
        /// Returns true only for non-empty output. Empty output gives false with a hint in results,
        /// and an exception gives false with ExceptionError's text, so results holds a string on
        /// every path.
        /// </summary>
        public bool ExportProjectAsText(TextExport.Options options, out string results)
        {
            try
            {
                var exporter = new TextExport(mCurrentProject, options);
                results = exporter.ExportText();
                if (string.IsNullOrEmpty(results))
                {
                    results = "Nothing was found to export; try different options perhaps?";
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                results = ExceptionError("Text Export", e);
                return false;
            }
        }

        /// <summary>
        /// Recorded at the Analysis undo level; the work itself is in InternalImportVAP.
        /// </summary>
        public bool ImportVAP(string filePath)
        {
            return this.Command(UndoRedoLevel.Analysis, "Import VAP", InternalImportVAP, filePath, true);
        }
        /// <summary>
        /// Reads the file into a separate merge project, then adds that project to the current one.
        /// A read error is returned as a Data change carrying the error, and nothing is added. The
        /// layout flag is discarded, so an import never restores UI layout.
        /// </summary>
        private Change InternalImportVAP(string filePath)
        {
            var project = VAProject.GetMergeProject();
            string error, warning;
            // The reader is disposed once the file is read, so the file is closed before the merge.
            using (var stream = new BinaryReader(new FileStream(filePath, FileMode.Open)))
            {
                error = ReadProject(stream, filePath, project, out warning, out _ );
            }
            if(error != null)
            {
                return new Change(ChangeType.Data, error);
            }

            var change = mCurrentProject.AddProject(project, CurrentProgress);
            // The warning from adding the project takes priority; the read warning is used only
            // when the add produced none.
            change.Warning = change.Warning ?? warning;
            return change;
        }

        public bool ImportProjectAsSDNF(string path)=> this.CancelCommand("Import SDNF", mCurrentProject.ImportFromSDNF, path, true);
        
        /// <summary>
        /// A null message from the import means success and shows the restart notice; any other
        /// message is shown as returned. VerifyPath is passed in so the import can ask before
        /// replacing an existing path.
        /// </summary>
        public void ImportCFS(string rsgLibraryPath)
        {
            Log.Information("ImportCFS");
            var message = LoadCFS.Import(rsgLibraryPath, VerifyPath);
            mUI.BroadcastMessage(message ?? "Please restart VisualAnalysis to use your new shapes.");
        }

        /// <summary>
        /// Returns the user's answer, so true means the existing path may be replaced.
        /// </summary>
        private bool VerifyPath(string path)
        {
            return mUI.AskQuestion( $"{path} already exists, would you like to replace it?");
        }

        public void DisableAutomaticAnalysis()
        {
            mCurrentProject.DisableAutomaticAnalysis();
        }
        /// <summary>
        /// Node overloads accept coordinates, a prepared node, bare locations, or locations paired
        /// with names; only the coordinate overload sets the Analysis undo level explicitly.
        /// </summary>
        public bool AddNode(double x, double y, double z) => this.Command(UndoRedoLevel.Analysis, "Add Node", mCurrentProject.AddNode, x, y, z);
        public bool AddNode(Node node) => this.Command("Add Node", mCurrentProject.AddNode, node);
        public bool AddNodes(IEnumerable<IPoint3D> locations) => this.Command($"Add {locations?.Count()} Nodes", mCurrentProject.AddNodes, locations, true);
        public bool AddNodes(IEnumerable<Tuple<IPoint3D, string>> nodes) => this.Command($"Add {nodes?.Count()} Nodes", mCurrentProject.AddNodes, nodes, true);

        public bool ModifyNode(Node original, Node template) => this.Command($"Modify Node {original?.Name}", mCurrentProject.ModifyNode, original, template);
        public bool ModifyNodes(ModificationSet<Node> nodes) => this.Command($"Modify {nodes?.Count} Nodes", mCurrentProject.ModifyNodes, nodes);

        public bool ConsolidateCloseNodes(NodeConsolidator nc) => this.Command($"Consolidate {nc?.NodeCount} Nodes", mCurrentProject.ConsolidateCloseNodes, nc, true);

        public bool DragNode(Node node, IPoint3D destination) => this.Command($"Drag {node?.Name} to {destination?.Print()}", mCurrentProject.DragNode, node, destination);

        /// <summary>
        /// Returns nothing, so the command helper's result is dropped.
        /// </summary>
        public void SnapNodes(double maxDistance) => this.Command("Snap Nodes to Selected Area", mCurrentProject.SnapNodes, maxDistance );

        public bool AddMember(IPoint3D p1, IPoint3D p2, bool connectCrossing) => this.Command(UndoRedoLevel.Analysis, "Add Member", mCurrentProject.AddMember, p1, p2, connectCrossing);
        /// <summary>
        /// The label counts one member per two points, using integer division: 6 points read Add 3
        /// Members and 5 points read Add 2 Members.
        /// </summary>
        public bool AddMembers(IEnumerable<IPoint3D> members) => this.Command($"Add {members?.Count() / 2} Members", mCurrentProject.AddMembers, members);
        public bool ModifyMember(Member original, Member template) => this.Command($"Modify Member {original?.Name}", mCurrentProject.ModifyMember, original, template);
        public bool ModifyMembers(ModificationSet<Member> members) => this.Command($"Modify {members?.Count} Members", mCurrentProject.ModifyMembers, members);
        /// <summary>
        /// Applies one section to every member in the set under a single command.
        /// </summary>
        public bool ModifyMembers(IEnumerable<Member> members, ISection newSection) => this.Command($"Change Member Section", mCurrentProject.ModifyMembers, members, newSection);
        /// <summary>
        /// Wraps the parametric shape in a new MemberSection and reuses the section overload, so
        /// both share one command label.
        /// </summary>
        public bool ModifyMembers(IEnumerable<Member> members, IXRARIX.Data.Shapes.Parametric.BaseParametricShape newShape) => ModifyMembers(members, new MemberSection(newShape));

        public bool ModifyMemberSection(MemberSection original, MemberSection template) => this.Command($"Modify Section {original?.SectionName}", mCurrentProject.ModifyMemberSection, original, template);

        public bool SplitMembers(MemberSplitter splitter) => this.Command($"Split Member(s)", mCurrentProject.SplitMembers, splitter, true);
        public bool ExtendMembers(MemberExtender extender) => this.Command($"Extend {extender?.OriginalMembers?.Count()} Members", mCurrentProject.ExtendMembers, extender, true);
        public bool TrimMembers() => this.Command("Trim Member(s)", mCurrentProject.TrimMembers, true);
        public bool CombineMembers(MemberCombiner combiner) => this.Command($"Combine {combiner?.MemberCount} Members", mCurrentProject.CombineMembers, combiner, true);
        public bool FormatPaintMembers(UIMemberPainter painter) => this.Command($"Paint {painter?.Members?.Count()} Members", mCurrentProject.FormatPaintMembers, painter);
        public bool ReverseLocalAxes(IEnumerable<Member> members) => this.Command($"Reverse {members?.Count()} Members", mCurrentProject.ReverseLocalAxes, members);

        /// <summary>
        /// The cable template is optional and is passed through as null when omitted.
        /// </summary>
        public bool AddCable(IPoint3D p1, IPoint3D p2, Cable template = null) => this.Command($"Add Cable", mCurrentProject.AddCable, p1, p2, template );
        public bool ModifyCables(ModificationSet<Cable> cables) => this.Command($"Modify {cables?.Count} Cables", mCurrentProject.ModifyCables, cables);

        public bool SplitCable(CableSplitter splitter) => this.Command($"Split Cable(s)", mCurrentProject.SplitCable, splitter, true);

        public bool AddPlate(IEnumerable<IPoint3D> nodes)=> this.Command("Add Plate", mCurrentProject.AddPlate, nodes);
        public bool AddPlate(Plate plate) => this.Command("Add Plate", mCurrentProject.AddPlate, plate);
        public bool ModifyPlates(ModificationSet<Plate> plates) => this.Command($"Modify {plates?.Count} Plate(s)", mCurrentProject.ModifyPlates, plates);

        public bool SplitPlates(PlateSplitter splitter) => this.CancelCommand($"Split {splitter?.Plates?.Count()} Plate(s)", mCurrentProject.SplitPlates, splitter, true);

        public bool ReverseLocalAxes(IEnumerable<Plate> plates) => this.Command($"Reverse {plates?.Count()} Plate(s)", mCurrentProject.ReverseLocalAxes, plates, true);

        /// <summary>
        /// Captures all four arguments in a lambda for Command, at the Analysis undo level.
        /// </summary>
        public bool AddVertex(string name, double x, double y, double z) => Command(UndoRedoLevel.Analysis, "Add Vertex", () => mCurrentProject.AddVertex(name, x, y, z));

        public bool AddArea(IEnumerable<IPoint3D> vertices) => this.CancelCommand("Add Area", mCurrentProject.AddArea, vertices);

        public bool GenerateAreas(GenerateArea where) => CancelCommand("Generate Areas", mCurrentProject.GenerateAreas, where, true );

        /// <summary>
        /// Acts on the current selection; the project method takes no further argument.
        /// </summary>
        public bool MergeSelectedAreas() => CancelCommand("Merge Areas", mCurrentProject.MergeAreas, true);
        public bool ModifyAreas(ModificationSet<Area> areas) => this.Command($"Modify {areas?.Count} Areas", mCurrentProject.ModifyAreas, areas);
        public bool ModifyEmbeds(ModificationSet<AreaEmbed> embeds) => this.Command($"Modify {embeds?.Count} Embeds", mCurrentProject.ModifyEmbeds, embeds);
        public bool ModifySides(ModificationSet<AreaSide> sides) => this.Command($"Modify {sides?.Count} Sides", mCurrentProject.ModifySides, sides);
        public bool SetAreaSideGenerate(bool shouldAutoGenerate) => this.Command($"Set Side Generation", mCurrentProject.SetAreaSideGeneration, shouldAutoGenerate);
        public bool AddAreaSides() => Command("Add Area Sides", mCurrentProject.AddAreaSides, true);
        public bool ConvertAutoMeshToPlates() => this.CancelCommand("Convert Auto-Mesh to Plates", mCurrentProject.ConvertAutoMeshToPlates, true);

        public bool ModifyVertex(Vertex original, Vertex template) => this.Command($"Modify Vertex {original?.Name}", mCurrentProject.ModifyVertex, original, template);

        public bool ModifyVertices(ModificationSet<Vertex> verts) => Command($"Modify {verts?.Count} Vertices", mCurrentProject.ModifyVertices, verts);

        public bool InsertVertex() => Command("Insert Vertex", mCurrentProject.InsertVertex);
        public bool ReverseLocalAxes(IEnumerable<Area> areas) => this.Command($"Reverse {areas?.Count()} Areas", mCurrentProject.ReverseLocalAxes, areas);
        public bool ModifyBoundary(Area area, IEnumerable<Vertex> newBoundary) => this.Command($"Modify area {area?.Name}'s boundary", mCurrentProject.ModifyBoundary, area, newBoundary);


        public bool AddSprings(IEnumerable<Spring> newSprings) => this.Command($"Add {newSprings?.Count()} Springs", mCurrentProject.AddSprings, newSprings, true);
        public bool ModifySprings(ModificationSet<Spring> springs) => this.Command($"Modify {springs?.Count} Springs", mCurrentProject.ModifySprings, springs);
        /// <summary>
        /// Captures the factor and both increments in a lambda handed to Command.
        /// </summary>
        public bool AdjustSpringStiffness(IEnumerable<Spring> springs, double factor, double axialIncrement, double rotationalIncrement) => 
            Command("Adjust Spring Stiffness", () => mCurrentProject.AdjustSpringStiffness(springs, factor, axialIncrement, rotationalIncrement), true);
        
        public bool GenerateSoilSprings(SoilSpringGenerator gen) => this.CancelCommand("Create Soil Springs", mCurrentProject.GenerateSoilSprings, gen, true);

        public bool AddFoundation() => Command("Add Foundation", mCurrentProject.AddFoundation, true);
        public bool ModifyFoundations(ModificationSet<Foundation> foundations) => this.Command($"Modify {foundations?.Count} Foundations", mCurrentProject.ModifyFoundations, foundations);
        /// <summary>
        /// Routed through DesignFoundationWhenReady so a ready broadcast goes out before the
        /// project's design step runs.
        /// </summary>
        public bool DesignSelectedFoundation() => Command("Design Foundation", DesignFoundationWhenReady);
        
        public bool RenameModel(RenameData renamer) => Command("Rename", mCurrentProject.RenameModel, renamer, true);
        /// <summary>
        /// The lambda receives the value CancelCommand supplies and passes it to the project as the
        /// last argument; RotateModel below works the same way.
        /// </summary>
        public bool MoveModel(double x, double y, double z, StructureObject.MoveMethod method)
        {
            return CancelCommand("Move", c => mCurrentProject.MoveModel(x, y, z, method, c), true);
        }
        public bool RotateModel(IPoint3D aboutPoint, Vector3D aboutAxis, double angle, bool onlySelected)
        {
            return CancelCommand("Rotate", c => mCurrentProject.RotateModel(aboutPoint, aboutAxis, angle, onlySelected, c), true);
        }
        public bool FixCheckModelErrors(ModelCheckInformation info) => this.Command(UndoRedoLevel.Analysis, "Fix Errors", mCurrentProject.FixCheckModelErrors, info, true);

        /// <summary>
        /// Materials, spectra and trucks are added and removed through NoUndoCommand rather than
        /// Command.
        /// </summary>
        public bool AddMaterial(Material material) => this.NoUndoCommand("Add Material", mCurrentProject.AddMaterial, material);
        public bool RemoveMaterial(Material material) => this.NoUndoCommand("Remove Material", mCurrentProject.RemoveMaterial, material);

        /// <summary>
        /// Clears the undo history only after a successful replace; a failed command leaves the
        /// history intact.
        /// </summary>
        public bool ReplaceMaterial(Material remove, Material add)
        {
            var ret = Command($"Replace Material {remove?.ShortName}", mCurrentProject.ReplaceMaterial, remove, add);
            if (ret)
            {
                this.ClearUndo();
            }
            return ret;
        }

        /// <summary>
        /// Generic load commands constrain T to Load types with a parameterless constructor and
        /// call the matching generic project method.
        /// </summary>
        public bool AddLoad<T>(T load, LoadCase sc) where T : Load, new() => Command("Add Load", mCurrentProject.AddLoad<T>, load, sc);
        public bool AddLoads<T>(IEnumerable<T> loads, LoadCase sc) where T : Load, new() => Command($"Add {loads?.Count()} Loads", mCurrentProject.AddLoads, loads, sc, true );
        public bool ModifyLoad<T>(T original, T template) where T : Load, new() => Command("Modify Load", mCurrentProject.ModifyLoad<T>, original, template);
        public bool ModifyLoads<T>(ModificationSet<T> loads) where T : Load, new() => Command($"Modify {loads?.Count} Loads", mCurrentProject.ModifyLoads<T>, loads);

        /// <summary>
        /// Runs at UndoRedoLevel.None; factor and increment are both passed through to the project.
        /// </summary>
        public bool ScaleLoads(IEnumerable<Load> loads, double factor, double increment) => this.Command(UndoRedoLevel.None, $"Scale {loads?.Count()} Loads", mCurrentProject.ScaleLoads, loads, factor, increment, true);
        
        public bool ModifyActiveBldgCodes(IEnumerable<string> toEnable, IEnumerable<string> toDisable) => this.Command("Modify Code Combinations", mCurrentProject.ModifyActiveBldgCodes, toEnable, toDisable);
        public bool ClearBldgCodes() => Command("Clearing code combinations", mCurrentProject.ClearBldgCodes, true);
        public bool ConvertCasesToCustom(IEnumerable<FactoredCombination> cases) => this.Command("Convert to Custom", mCurrentProject.ConvertCasesToCustom, cases);
        public bool DeleteCustomCombinations(IEnumerable<FactoredCombination> cases) => this.Command("Delete Combinations", mCurrentProject.DeleteCustomCombinations, cases);
        /// <summary>
        /// The label shows the new state, either Envelopes On or Envelopes Off.
        /// </summary>
        public bool CalculateEnvelopes(bool include) => this.Command("Envelopes " + (include ? "On" : "Off"), mCurrentProject.CalculateEnvelopes, include);
        public bool ModifyLiveLoadReductionFactors(IEnumerable<double> newFactors) => this.Command("Add Live Load Reductions", mCurrentProject.ModifyLiveLoadReductionFactors, newFactors);
        public bool ModifyCustomCombinations(ModificationSet<FactoredCombination> cases) => this.Command("Modifiy Combinations", mCurrentProject.ModifyCustomCombinations, cases);
        public bool AddCustomCombination(FactoredCombination toAdd) => this.Command("Add Custom Combination", mCurrentProject.AddCustomCombination, toAdd);
        /// <summary>
        /// Goes through ShowCombinationEditorWhenReady, so ready is broadcast before the project's
        /// ShowCombinationEditor runs.
        /// </summary>
        public bool ShowCombinationEditor() => Command("Modify Code Combinations", ShowCombinationEditorWhenReady);

        public bool AddServiceCase(ServiceCase toAdd) => this.Command("Adding service case " + toAdd?.Name, mCurrentProject.AddServiceCase, toAdd );
        public bool ModifyServiceCase(ServiceCase original, ServiceCase template) => this.Command("Modifying service case " + original?.Name, mCurrentProject.ModifyServiceCase, original, template);
        public bool ModifyServiceCases(IEnumerable<ServiceCase> serviceCases, bool includeInAnalysis) => this.Command($"Modifying {serviceCases?.Count()} service cases.", mCurrentProject.ModifyServiceCases, serviceCases, includeInAnalysis);
        public bool RemoveServiceCase(ServiceCase toRemove) => this.Command("Removing service case " + toRemove?.Name, mCurrentProject.RemoveServiceCase, toRemove);
        public bool RemoveServiceCases(IEnumerable<ServiceCase> toRemove) => this.Command($"Removing {toRemove?.Count()} service cases", mCurrentProject.RemoveServiceCases, toRemove);
        public bool ClearServiceCases() => Command("Clearing service cases", mCurrentProject.ClearServiceCases, true);

        public bool AddModeShapeCase(ModeShapeCase toAdd) => this.Command("Adding mode shape case " + toAdd?.Name, mCurrentProject.AddModeShapeCase, toAdd);
        public bool AddResponseCase(ResponseCase newCase) => this.Command("Adding response case " + newCase?.Name, mCurrentProject.AddResponseCase, newCase);
        public bool AddTimeHistoryCase(TimeHistoryCase newCase) => this.Command("Adding time history case " + newCase?.Name, mCurrentProject.AddTimeHistoryCase, newCase);
        public bool ModifyDynamicCase(IResultParent original, IResultParent template) => this.Command("Modifying dynamic case " + original?.Name, mCurrentProject.ModifyDynamicCase, original, template);
        public bool RemoveDynamicCases(IEnumerable<IResultParent> toRemove) => this.Command($"Removing {toRemove?.Count()} dynamic case(s)", mCurrentProject.RemoveDynamicCases, toRemove);

        public bool AddSpectrum(ResponseSpectrum newSpectrum) => this.NoUndoCommand("Add Spectrum", mCurrentProject.AddSpectrum, newSpectrum);
        public bool RemoveSpectrum(ResponseSpectrum spectrum) => this.NoUndoCommand("Remove Spectrum", mCurrentProject.RemoveSpectrum, spectrum);
        public bool AddMovingLoadCase(MovingLoadCase toAdd) => this.Command("Adding moving load case " + toAdd?.Name, mCurrentProject.AddMovingLoadCase, toAdd );
        public bool AddResultSuperpositionCase(ResultSuperpositionCase newCase) => this.Command("Adding result superposition case " + newCase?.Name, mCurrentProject.AddResultSuperpositionLoadCase, newCase);
        public bool ModifyAdvancedLoadCase(IResultParent original, IResultParent template) => this.Command("Modifying advanced load case " + original?.Name, mCurrentProject.ModifyAdvancedLoadCase, original, template);
        public bool RemoveAdvancedLoadCases(IEnumerable<IResultParent> toRemove) => this.Command($"Removing {toRemove?.Count()} advanced load case(s)", mCurrentProject.RemoveAdvancedLoadCases, toRemove);

        public bool AddTruck(Truck newTruck) => this.NoUndoCommand("Add Truck", mCurrentProject.AddTruck, newTruck);
        public bool RemoveTruck(Truck truck) => this.NoUndoCommand("Remove Truck", mCurrentProject.RemoveTruck, truck);
        /// <summary>
        /// Like ReplaceMaterial, clears the undo history only when the modification succeeds.
        /// </summary>
        public bool ModifyTruck(Truck original, Truck template)
        {
            var ret = Command("Modifying truck " + original?.Name, mCurrentProject.ModifyTruck, original, template);
            if (ret)
            {
                this.ClearUndo();
            }
            return ret;
        }
        /// <summary>
        /// Clears the undo history only when the load helper command succeeds, and returns false
        /// otherwise.
        /// </summary>
        public bool RunLoadHelper()
        {
            if (Command("Run Load Helper", RunLoadHelperWhenReady))
            {
                this.ClearUndo();
                return true;
            }

            return false;
        }



        /// <summary>
        /// Most report commands below run at the Reporting undo level.
        /// </summary>
        public IVATextReport ActiveTextReport { get => mCurrentProject.ActiveTextReport; }

        public IEnumerable<ITextReport> ProjectReports => mCurrentProject.ProjectReports;
        public bool CreateNewReport() => Command(UndoRedoLevel.Reporting, "Create New Report", mCurrentProject.CreateNewReport, true);
        public bool CreateReport(ITextReport style) => this.Command(UndoRedoLevel.Reporting, "Create Report", mCurrentProject.CreateReport, style, true); 

        /// <summary>
        /// Wraps the call in a lambda so the load case is captured for Command.
        /// </summary>
        public bool CreateSelectedModelReport(LoadCase loadCase) => Command(UndoRedoLevel.Reporting, "Report Selected Model", () => mCurrentProject.CreateSelectedModelReport(loadCase), true);
        public bool CreateSelectedResultReport(ResultCase resultCase) => this.Command(UndoRedoLevel.Reporting, "Report Selected Results", mCurrentProject.CreateSelectedResultReport, resultCase, true);
        public bool CreateSelectedDesignReport() => Command(UndoRedoLevel.Reporting, "Report Selected Design", mCurrentProject.CreateSelectedDesignReport, true);

        public bool SetActiveReportTable( string tableName ) => this.Command(UndoRedoLevel.Reporting, "Set Active Table", mCurrentProject.ActiveReportSelectTable, tableName );

        public bool ActiveReportSortTableColumn(string tableName, int columnIndex) => Command(UndoRedoLevel.Reporting, "Set Sort Column", () => mCurrentProject.ActiveReportSortTableColumn(tableName, columnIndex));

        public bool ActiveReportSetColumnJustification(ITableColumn column, Justification j) => this.Command(UndoRedoLevel.Reporting, "Set Table Column Justification", mCurrentProject.ActiveReportSetColumnJustification, column, j);
        
        public bool SaveActiveReportInProject(string name) => this.Command(UndoRedoLevel.Reporting, "Save Report", mCurrentProject.SaveActiveReportInProject, name, true);

        public bool ActiveReportRename(string name) => this.Command(UndoRedoLevel.Reporting, "Rename Report", mCurrentProject.ActiveReportRename, name );

        /// <summary>
        /// The project removes reports by name, so only the report's Name is passed.
        /// </summary>
        public bool RemoveProjectReport( ITextReport report ) => this.Command( UndoRedoLevel.Reporting, "Remove Report", mCurrentProject.RemoveProjectReport, report.Name, true );

        public bool ActiveReportRenameSelectedTable(string tableName) => this.Command(UndoRedoLevel.Reporting, "Rename Table", mCurrentProject.ActiveReportRenameSelectedTable, tableName);

        public bool ActiveReportMoveTableColumn( string tableName, int iColumnFrom, int iColumnTo ) => this.Command(UndoRedoLevel.Reporting, "Move Column",() => mCurrentProject.ActiveReportMoveTableColumn(tableName, iColumnFrom, iColumnTo));

        public bool ActiveReportChangeColumnWidths( string tableName, double[] fractions ) => this.Command(UndoRedoLevel.Reporting, "Change Column Width", () => mCurrentProject.ActiveReportChangeColumnWidths( tableName, fractions ) );

        public bool ActiveReportRearrangeTables(IReadOnlyList<IReportTable> includedTables) => this.Command(UndoRedoLevel.Reporting, "Re-order Tables", mCurrentProject.ActiveReportRearrangeTables, includedTables, true);
        /// <summary>
        /// beforeTable defaults to -1 and is passed through unchanged.
        /// </summary>
        public bool ActiveReportAddTable(IReportTable table, int beforeTable = -1) => this.Command(UndoRedoLevel.Reporting, "Add Table", mCurrentProject.ActiveReportAddTable, table, beforeTable, true);
        public bool ActiveReportRemoveTable(IReportTable table) => this.Command(UndoRedoLevel.Reporting, "Remove Table", mCurrentProject.ActiveReportRemoveTable, table, true);

        public bool ActiveReportChangeFilter<T>(ModelObjectFilter filter) => this.Command(UndoRedoLevel.Reporting, "Change Report Filter", mCurrentProject.ActiveReportChangeFilter<T>, filter);
        public bool ActiveReportChangePrefix<T>(string prefix) => this.Command(UndoRedoLevel.Reporting, "Change Report Prefix", mCurrentProject.ActiveReportChangePrefix<T>, prefix);
        public bool ActiveReportClearFilters() => Command(UndoRedoLevel.Reporting, "Clear Report Filters", mCurrentProject.ActiveReportClearFilters );

        public bool ActiveReportSortColumn(string value) => this.Command(UndoRedoLevel.Reporting, "Sort Column", mCurrentProject.ActiveReportSortColumn, value);
        public bool ActiveReportSortOrder(ColumnSortOrder value) => this.Command(UndoRedoLevel.Reporting, "Set Sort Order", mCurrentProject.ActiveReportSortOrder, value);

        public bool ActiveReportWidthType(TableWidthType value) => this.Command(UndoRedoLevel.Reporting, "Set Width Type", mCurrentProject.ActiveReportWidthType, value);
        public bool ActiveReportDesignConciseness(Conciseness detail) => this.Command(UndoRedoLevel.Reporting, "Set Conciseness", mCurrentProject.ActiveReportDesignConciseness, detail, true);
        public bool ActiveReportPlane(PlaneFilter plane) => this.Command(UndoRedoLevel.Reporting, "Set Conciseness", mCurrentProject.ActiveReportPlane, plane);

        public bool ActiveReportDesignShowInput(bool value) => this.Command(UndoRedoLevel.Reporting, "Set Echo Input", mCurrentProject.ActiveReportDesignShowInput, value);
        /// <summary>
        /// The label includes the ExtremesOnly value of the filter.
        /// </summary>
        public bool ActiveReportShowExtremes(ExtremeFilter value) => this.Command(UndoRedoLevel.Reporting, "Report Extremes: " + value.ExtremesOnly.ToString(), mCurrentProject.ActiveReportShowExtremes, value);

        public bool ActiveReportColumnsChanged(IReadOnlyList<ITableColumn> newCols) => this.Command(UndoRedoLevel.Reporting, "Change Columns", mCurrentProject.ActiveReportColumnsChanged, newCols);

        
        public bool ActiveReportServiceCaseFilter(IReadOnlyList<string> value) => this.Command(UndoRedoLevel.Reporting, "Report Filter Service Case", mCurrentProject.ActiveReportServiceCaseFilter, value, true);
        public bool ActiveReportResultCaseFilter(IReadOnlyList<string> value) => this.Command(UndoRedoLevel.Reporting, "Report Filter Result Case", mCurrentProject.ActiveReportResultCaseFilter, value, true);

        public bool ActiveReportMemberResultLocations(int value) => this.Command(UndoRedoLevel.Reporting, "Set Result Locations", mCurrentProject.ActiveReportMemberResultLocations, value);

        /// <summary>
        /// Uses the same project method as CreateReport and differs only in its label.
        /// </summary>
        public bool CreateReportStyle(ITextReport style) => this.Command(UndoRedoLevel.Reporting, "Create Style", mCurrentProject.CreateReport, style, true);
        public bool SaveActiveReportAsStyle(string newName) => this.Command(UndoRedoLevel.Reporting, "Save as Style", mCurrentProject.SaveActiveReportAsStyle, newName, true);
        public bool RemoveStyles(IEnumerable<ITextReport> styles) => this.Command(UndoRedoLevel.Reporting, "Remove Styles", mCurrentProject.RemoveStyles, styles, true);
        /// <summary>
        /// Wraps the one style in a list so a single removal goes through the RemoveStyles command.
        /// </summary>
        public bool RemoveStyle(ITextReport style) => RemoveStyles(new List<ITextReport>() { style });


        /// <summary>
        /// Not run through a command helper; with no open project the change is null, and that null
        /// is still broadcast.
        /// </summary>
        public void UnitsChange()
        {
            Log.Information("Start Command: Change Units");

            var ret = mCurrentProject?.UnitsChange();

            mUI.BroadcastChangeMessage( ret );
            
        }
       
        /// <summary>
        /// Design commands run at the Design undo level; SynchronizeDesignChanges below uses the
        /// overload without a level.
        /// </summary>
        public bool ModifyDesignGroups(ModificationSet<DesignGroup> groups) => this.Command(UndoRedoLevel.Design, "Modify Design Groups", mCurrentProject.ModifyDesignGroups, groups);
        public bool ModifyDesignMeshes(ModificationSet<DesignMesh> meshes) => this.Command(UndoRedoLevel.Design, "Modify Design Parameters", mCurrentProject.ModifyDesignMeshes, meshes);
        public bool ModifyConnectionGroup(ModificationSet<ConnectionGroup> groups) => this.Command(UndoRedoLevel.Design, "Modify Connection Group", mCurrentProject.ModifyConnectionGroup, groups);

        public bool FormatPaintDesignGroups(DesignGroup copy, List<DesignGroup> groups) => this.Command(UndoRedoLevel.Design, "Paint Design Group(s)", mCurrentProject.FormatPaintDesignGroups, copy, groups);
        public bool UnGroupSelected() => Command(UndoRedoLevel.Design, "Remove Selected from Groups", mCurrentProject.UnGroupSelected );
        public bool AddGroup(string name, MemberDesignType type, IEnumerable<DesignMember> members) => Command(UndoRedoLevel.Design, "Add Design Group", () => mCurrentProject.AddGroup(name, type, members), true);
        public bool AddGroups() => Command(UndoRedoLevel.Design, "Add Individual Design Groups", mCurrentProject.AddGroups, true);
        public bool AddToGroup(DesignGroup group, IEnumerable<DesignMember> toAdd) => this.Command(UndoRedoLevel.Design, "Add Members to Group", mCurrentProject.AddToGroup, group, toAdd, true);
        public bool ApplyOptimization(IEnumerable<GroupOptimization> results) => this.Command(UndoRedoLevel.Design, "Applying Design Group Optimization", mCurrentProject.ApplyOptimization, results, true);

        public bool SynchronizeDesignChanges() => Command("Synchronizing Design Changes", mCurrentProject.SynchronizeDesignChanges, true);

        /// <summary>
        /// areaID may be null and is passed through unchanged.
        /// </summary>
        public bool AddMesh(string name, IEnumerable<DesignPlate> plates, int? areaID) => Command(UndoRedoLevel.Design, "Add Design Mesh", () => mCurrentProject.AddMesh(name, plates, areaID), true);
        public bool AddToMesh(DesignMesh mesh, IEnumerable<DesignPlate> toAdd) => this.Command(UndoRedoLevel.Design, "Add Plates to Mesh", mCurrentProject.AddToMesh, mesh, toAdd, true);
        public bool ApplyMeshOptimization(MeshOptimization result) => this.Command(UndoRedoLevel.Design, "Applying Design Mesh Optimization", mCurrentProject.ApplyMeshOptimization, result, true);

        /// <summary>
        /// The three optimization methods return the project's tasks directly with no command
        /// wrapper; progress and cancellation come from the caller.
        /// </summary>
        public Task<Tuple<ISlabReinforcement, IReadOnlyList<ConcretePlateCheck>>> OptimizeMeshReinforcement(DesignMesh mesh, 
            SlabOptimizationSettings searchParams, ISlabReinforcement initialReinforcing, EventTaskProgress progress, CancellationToken cancel)
        {
            return mCurrentProject.OptimizeMeshReinforcement(mesh, searchParams, initialReinforcing, progress, cancel);
        }

        public Task<OptimizationResultSet> OptimizeAsync(DesignGroup group, ISectionSearchParameters parameters, EventTaskProgress progress, CancellationToken cancel, int? toReturn)
        {
            return mCurrentProject.OptimizeAsync(group, parameters, progress, cancel, toReturn);
        }

        public Task<IReadOnlyList<GroupOptimization>> OptimizeAllAsync(EventTaskProgress globalProgress, EventTaskProgress localProgress, CancellationToken cancel)
        {
            return mCurrentProject.OptimizeAllAsync(globalProgress, localProgress, cancel);
        }

        public bool AddConnectionGroup(string name, CxnType type, IEnumerable<Connection> connections) => this.Command(UndoRedoLevel.Design, "Create Connection Group", mCurrentProject.AddConnectionGroup, name, type, connections, true);

        public bool AddToCxnGroup(ConnectionGroup group, IEnumerable<Connection> toAdd) => Command(UndoRedoLevel.Design, "Add To Connection Group", mCurrentProject.AddToCxnGroup, group, toAdd, true);

        /// <summary>
        /// A ready broadcast goes out before the project's design step, and the project gets a
        /// callback that broadcasts each message string it produces.
        /// </summary>
        public bool DesignConnectionGroup(ConnectionGroup group)
        {
            return Command(UndoRedoLevel.Design, "Design in VAConnect",
                () => { BroadcastReady(); return mCurrentProject.DesignCxnGroup(group, s => mUI.BroadcastMessage(s)); });
        }
        #endregion

        /// <summary>
        /// BlastAllWork is called before the dialog and RestartAllWork after it, so the pair
        /// brackets the preferences edit. Graphic sizes and colors are reapplied once the dialog
        /// returns, so edited preferences are in place before the project change is broadcast.
        /// </summary>
        public void ModifyUserPreferences()
        {
            this.mCurrentProject.BlastAllWork();

            mUI.ShowPreferencesUI(mUserPreferences, mSettings);

            VAGraphicSizes.SetupSizes(VAPreferences.GraphicSizes);
            VAColors.UpdateVAColors();

            this.mCurrentProject.RestartAllWork();

            BroadcastProjectChange();
        }
        /// <summary>
        /// These three helpers are passed to Command; each broadcasts ready before calling its
        /// project method and returns that method's change.
        /// </summary>
        private Change DesignFoundationWhenReady()
        {
            BroadcastReady();
            return mCurrentProject.DesignSelectedFoundation();
        }

        private Change ShowCombinationEditorWhenReady()
        {
            BroadcastReady();
            return mCurrentProject.ShowCombinationEditor();
        }

        private Change RunLoadHelperWhenReady()
        {
            BroadcastReady();
            return mCurrentProject.RunLoadHelper();
        }
    }
}
