/*
 * MainWindow is the ribbon shell that hosts the open project's UI and is the message broadcaster
 * the controller reports to. While a project is open, its property getters create the project
 * manager, tabbed window frame, status bar, find tool and script console on first use, and they
 * drop them once the project is closed. Every Change passes through BroadcastChangeMessage, which
 * hands it to each component in a fixed order and then raises property-changed notifications so
 * the XAML bindings pick up new or null instances. The window also writes and reads view state
 * (grids, cut planes, filters, graphics) between marker integers, manages the busy cursor and
 * progress, and supplies the CanExecute handlers for the ribbon commands.
 */
using ActiproSoftware.Windows.Controls.Docking;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Grids;
using IXRARIX.UI.Controls;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Dialogs.Materials;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Inspector;
using IXRARIX.UI.Scripting;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Converting;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Dialogs;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.VisualAnalysis.Management;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static IXRARIX.VisualAnalysis.Management.VA;
using DataManager = IXRARIX.Data.Management.Controller<IXRARIX.VisualAnalysis.Data.VAProject, IXRARIX.VisualAnalysis.Data.Change>;
using Key = System.Windows.Input.Key;
using MessageBox = System.Windows.MessageBox;

namespace IXRARIX.VisualAnalysis
{
    public partial class MainWindow : RibbonWindow, Management.IVAMessageBroadcaster, ICutPlaneGraphics, INotifyPropertyChanged
    {

        #region Fields
        /// <summary>
        /// Backing fields for the lazy per-project components; each getter resets its field to null
        /// whenever no project is open.
        /// </summary>
        ProjectManager mProjectManager;
        TabbedWindowFrame mTabbedWindowFrame;
        StatusBar mStatusBar;
        FindTool mFindTool;
        ScriptConsole mScriptConsole;

        /// <summary>
        /// True from BroadcastBusy until BroadcastReady; AskMultipleChoice and AskQuestion read it
        /// to drop the busy state while a dialog is up and then restore it.
        /// </summary>
        bool mBusy;
        readonly ThreadedProgress mControllerProgress;
        UI.Utilities.WinLocationManager mWinLocation;
        /// <summary>
        /// Set only when ToggleFindToolState actually auto-hid the docked side panels;
        /// mFindToolLastState keeps the dock state they had just before that check.
        /// </summary>
        bool mFindToolIsHiddenForReport;
        bool mAreClosing = false;
        DockingWindowState mFindToolLastState = DockingWindowState.Docked;
        /// <summary>
        /// Both references are cleared in OnCloseProject, so they never outlive the project they
        /// were taken from.
        /// </summary>
        Data.Structure.Member mFormatPaintMember = null;
        Data.Design.DesignGroup mFormatDesignGroup = null;
        /// <summary>
        /// While true, BroadcastChangeMessage skips SelectNew, so added items are not
        /// auto-selected.
        /// </summary>
        bool mGeneratingCopies = false;
        public string mLastImageName = "Clipboard";
        TriplePipelineStatus mPipelineStatus = null;
        string mDockManagerLayoutFile;
        UI.Utilities.Simulator mSimulator;
        #endregion

        #region Inits

        public MainWindow()
        {
            // Force the init of the class - NOTE: An existing static field not referenced is not subject to type initialization
            LogData forceLogDataStaticInit = LogData.Data;

            mDockManagerLayoutFile = "";

            InspectorControl.ProgramDefaultColorTheme = ETColorTheme.VATheme;

            UI.Graphics.GraphicsCardSettings.InitializeSettings(this);

            // InitializeComponent creates the XAML-declared fields (mRibbon, mLoadingButton,
            // mFindToolParent, LoadHelperDialog and others), so every later line that touches them
            // must come after it.
            InitializeComponent();

            SourceInitialized += OnSourceInitialized;
            Loaded += OnLoaded;

            // Bindings resolve against this window, and the OnPropertyChanged calls in
            // BroadcastChangeMessage refresh them when the lazy components appear or vanish.
            DataContext = this;
            Controller.SetUI(this);

            // IsShiftKeyDown is a bool property, so the Shift state is sampled once, here, when
            // the window is constructed.
            mWinLocation = new UI.Utilities.WinLocationManager(DataManager.ProductName, DataManager.MajorVersion, null, IsShiftKeyDown);

            mBusy = false;
            // The progress helper is created once and reused by every BroadcastBusy and
            // BroadcastReady pair.
            mControllerProgress = new ThreadedProgress();
            LoadHelper.Dialog = LoadHelperDialog;
            // Hide the loading message - we don't want the user to see it until we are actually loading.
            mLoadingButton.Visibility = Visibility.Hidden;
            mFindToolParent.MadeVisible += OnOnFindToolMadeVisible;


            // Now, read the UI stream stored in the App (if not null)
            BinaryReader stream = (Application.Current as App)?.UIStream;
            // The App may hand over a saved UI stream; it is read once and then disposed. ReadUI
            // catches its own failures and falls back to a reset.
            if (stream != null)
            {
                ReadUI(stream);
                stream.Dispose();
            }

            // The material dialog edits materials through the controller's methods; its material
            // source yields null when no project is open.
            CustomMaterialDialog.SetModificationFunctions(
                Controller.AddMaterial,
                Controller.ReplaceMaterial,
                Controller.RemoveMaterial,
                () => Controller.IsProjectOpen ? Controller.Project.Materials : null);
        }

        /// <summary>
        /// A window handle exists only from SourceInitialized onward, so the message hook is
        /// attached here rather than in the constructor.
        /// </summary>
        void OnSourceInitialized(object sender, EventArgs e)
        {
            IntPtr windowHandle = new WindowInteropHelper(this).Handle;
            HwndSource source = HwndSource.FromHwnd(windowHandle);
            if (source != null)
            {
                source.AddHook(WPFMaximizeWindow.WindowProc);
            }
        }

#endregion Initialization

#region Properties

        #region Singletons
        /// <summary>
        /// The first read while a project is open builds the manager from three views of
        /// TabbedWindowFrame, which is itself created on demand. The filter and ribbon delegates
        /// are attached right after, once per manager instance. With no project open, the getter
        /// discards the manager and returns null.
        /// </summary>
        public ProjectManager ProjectManager
        {
            get
            {
                if (Controller.IsProjectOpen)
                {
                    if (mProjectManager == null)
                    {
                        TabbedWindowFrame twf = TabbedWindowFrame;
                        mProjectManager = new ProjectManager(twf.MemberGraphView, twf.NodeGraphView, twf.InfluenceDiagram, BroadcastChangeMessage);
                        mProjectManager.SetMessageBroadCaster(this);

                        // These methods force the filters to be initialized. They hook up change delegates.
                        VAModelFilter.Filter.SetChangeDelegate(BroadcastChangeMessage);
                        VAResultFilter.Filter.SetChangeDelegate(BroadcastChangeMessage);
                        VADesignFilter.Filter.SetChangeDelegate(BroadcastChangeMessage);

                        // Calling this methods makes sure that the RecentUnits is attached to the change manager before is called BroadcastChangeMessage() and that Recent units is restored before the windows are created.
                        mRibbon.SetChangeDelegate(SendUnitsChange);
                    }
                }
                else
                    mProjectManager = null;
                return mProjectManager;
            }
        }
        /// <summary>
        /// When the project is closed, the graphics controller and report view of the old frame are
        /// closed before the reference is dropped. A later open therefore gets a fresh frame.
        /// </summary>
        public TabbedWindowFrame TabbedWindowFrame
        {
            get
            {
                if (Controller.IsProjectOpen)
                {
                    if (mTabbedWindowFrame == null)
                    {                        
                        mTabbedWindowFrame = new TabbedWindowFrame();
                        mTabbedWindowFrame.SetChangeDelegate(BroadcastChangeMessage);
                    }
                }
                else
                {
                    if (mTabbedWindowFrame != null)
                    {
                        mTabbedWindowFrame.GraphicController?.Close();
                        mTabbedWindowFrame.mReportView?.Close();
                    }

                    mTabbedWindowFrame = null;
                }

                return mTabbedWindowFrame;
            }
        }
        /// <summary>
        /// Same lazy pattern: a new StatusBar is built on the first read while a project is open,
        /// and the field is discarded when the project closes.
        /// </summary>
        public StatusBar StatusBar
        {
            get
            {
                if (Controller.IsProjectOpen)
                {
                    if (mStatusBar == null)
                        mStatusBar = new StatusBar();
                }
                else
                    mStatusBar = null;
                return mStatusBar;
            }
        }
        /// <summary>
        /// Same lazy pattern as StatusBar, applied to the find tool.
        /// </summary>
        public FindTool FindTool
        {
            get
            {
                if (Controller.IsProjectOpen)
                {
                    if (mFindTool == null)
                        mFindTool = new FindTool();
                }
                else
                    mFindTool = null;
                return mFindTool;
            }
        }
        /// <summary>
        /// Every read of this property also writes the field. It keeps the existing console,
        /// creates one on first read while a project is open, or stores null once the project is
        /// closed.
        /// </summary>
        public ScriptConsole ScriptConsole => mScriptConsole = Controller.IsProjectOpen ? (mScriptConsole ?? new ScriptConsole(new VAScript(new Controls.ScriptUI(this)))) : null;
        #endregion
        #endregion Properties

#region IVAMessageBroadcaster Interface
#region Change Functions
        /// <summary>
        /// The order matters. Script console, extreme loads, project manager, tabbed frame and
        /// find-tool docking see the change first, then the find tool, status bar and ribbon.
        /// Auto-selection comes last. Reading the lazy getters here creates any missing component
        /// on the first change after a project opens. When the project is closed, OnCloseProject
        /// resets shared state instead. In both cases the notifications below fire, so bindings
        /// pick up the new or null instances.
        /// </summary>
        public void BroadcastChangeMessage(Change change)
        {
            if (Controller.IsProjectOpen)
            {
                mScriptConsole?.OnChange(change);
                ExtremeLoad.OnChange(change);
                ProjectManager.OnChange(change);
                TabbedWindowFrame.OnChange(change);
                ToggleFindToolState(change);
                FindTool.OnChange(change, mFindToolParent.IsVisible);  // NOTE: Do not call OnChange below if FindToolIsHidden (It loses it's checked item).
                StatusBar.OnChange(change);
                mRibbon.OnChange(change);
                // Selecting newly added items is suppressed while copies are being generated.
                if (!mGeneratingCopies)
                    SelectNew(change);
            }
            else
                OnCloseProject();

            // These are bound
            OnPropertyChanged("ProjectManager");
            OnPropertyChanged("TabbedWindowFrame");
            OnPropertyChanged("FindTool");
            OnPropertyChanged("ScriptConsole");
            OnPropertyChanged("WindowTitle");
            OnPropertyChanged("StatusBar");
            UpdateDebugWindow();

            // The pipeline status is updated last, after every view has processed the change.
            UpdatePipelineStatus(change);
        }

        /// <summary>
        /// Showing the find panel pushes a Window change with the visible flag set to true, so the
        /// tool refreshes its contents now that it is on screen.
        /// </summary>
        void OnOnFindToolMadeVisible(object sender, EventArgs e)
        {
            FindTool?.OnChange(new Change(Data.ChangeType.Window), true);
        }

        /// <summary>
        /// Only Data changes with additions count. The type of the last added Member, Panel, Plate
        /// or Load wins, and every added item of exactly that runtime type is selected. For
        /// example, if Added holds [Node, Member, Load, Load], Load wins and both loads are
        /// selected. If no item matches, the selection is left alone.
        /// </summary>
        void SelectNew(Change change)
        {
            if (change.Type == ChangeType.Data && change.Added.Any())
            {
                var lastType = change.Added.Where(item =>
                    item is Data.Structure.Member || item is Data.Structure.Panel ||
                    item is Data.Structure.Plate || item is Data.Loads.Load).LastOrDefault()?.GetType();

                if (lastType != null)
                {
                    var items = change.Added.Where(item => item.GetType() == lastType).ToList();
                    Controller.ChangeSelection(items);
                }
            }
        }

        /// <summary>
        /// Only ViewTypeChange matters here. On entering a mode with no find tool, the current dock
        /// state is saved, and the find and script panels are auto-hidden only if they were docked.
        /// On leaving that mode, they are re-docked only if they had been docked before. If the
        /// panels were not docked, the flag stays false, so the next entry saves their state again.
        /// </summary>
        void ToggleFindToolState(Change change)
        {
            if (change is ViewTypeChange vChange)
            {
                if (FindTool.NoFindToolMode(vChange.Mode))
                {
                    // close tools in right docking station to optimise view space
                    if (!mFindToolIsHiddenForReport)
                    {
                        mFindToolLastState = mFindToolParent.State;
                        if (mFindToolParent.State == DockingWindowState.Docked)
                        {
                            mFindToolParent.AutoHide();
                            mScriptParent.AutoHide();
                            UpdateLayout();
                            mFindToolIsHiddenForReport = true;
                        }
                    }
                }
                else
                {
                    // reopen tools in right docking station
                    if (mFindToolIsHiddenForReport)
                    {
                        if (mFindToolLastState == DockingWindowState.Docked)
                        {
                            mFindToolParent.Dock();
                            mScriptParent.Dock();
                            UpdateLayout();
                        }
                        mFindToolIsHiddenForReport = false;
                    }
                }
            }
        }

        public bool AreClosing => mAreClosing;
        #endregion

        #region Message Functions

        /// <summary>
        /// Resets the shared singletons (extreme loads, filters, cut planes, grids, viewport state)
        /// so the next project starts clean. It also forgets the format-paint references.
        /// </summary>
        void OnCloseProject()
        {
            ExtremeLoad.Clear();
            mProjectManager?.Reset();
            
            VAModelFilter.ResetInstance();
            VAResultFilter.ResetInstance();
            VADesignFilter.ResetInstance();

            CutPlaneManager.ResetInstance();
            VAFilter.ClearCutPlanes();

            GridManager.Manager.Reset();

            GraphicsViewport.OnProjectClosed();

            mFormatPaintMember = null;
            mFormatDesignGroup = null;
        }

        /// <summary>
        /// The busy state is cleared before the modal warning so the user never sees a wait cursor
        /// over the message box.
        /// </summary>
        public void BroadcastFailure(String message)
        {
            mScriptConsole?.OnError();
            BroadcastReady();
            MessageBox.Show(message, DataManager.ProductName, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// The wait cursor is set only when expectLong is true. Progress display starts only if the
        /// controller exposes a current progress object.
        /// </summary>
        public void BroadcastBusy(bool expectLong)
        {
            mBusy = true;

            if (expectLong)
                Mouse.OverrideCursor = Cursors.Wait;

            CancelTaskProgress currentProgress = Controller.CurrentProgress;
            if (currentProgress != null)
                mControllerProgress.Start(currentProgress, this, false);
        }

        /// <summary>
        /// Clears the busy flag, the cursor override and any running progress display.
        /// </summary>
        public void BroadcastReady()
        {
            mBusy = false;
            Mouse.OverrideCursor = null;
            mControllerProgress.Stop();
        }

        /// <summary>
        /// The busy path always passes expectLong as true, so a wait cursor is always shown.
        /// </summary>
        void ReadyOrBusy(bool isBusy)
        {
            if (isBusy)
                BroadcastBusy(true);
            else
                BroadcastReady();
        }

        /// <summary>
        /// The text is formatted only when arguments are given, so a message containing literal
        /// braces and no arguments is shown as is. String.Format would throw on unmatched braces.
        /// </summary>
        public void BroadcastMessage(String format, params object[] args)
        {
            if (args.Count() > 0)
                ShowMessage(String.Format(format, args));
            else
                ShowMessage(format);
        }

        public static void ShowMessage(string msg)
        {
            MessageBox.Show(msg, DataManager.ProductName, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Returns the chosen index, or null when the dialog is not accepted. A busy state in force
        /// is suspended so the user gets a normal cursor. Afterward it is restored with expectLong
        /// true, so the wait cursor comes back even if the earlier BroadcastBusy used false.
        /// </summary>
        public int? AskMultipleChoice(String question, String[] options)
        {
            bool resume = mBusy;
            if (resume)
                BroadcastReady();
            MultipleChoice dlg = new MultipleChoice(this, DataManager.ProductName, question, options);
            dlg.ShowDialog();
            int? ret = null;
            if (dlg.DialogResult == true)
                ret = dlg.Choice;
            if (resume)
                BroadcastBusy(true);	// resurrect the busy cursor
            return ret;
        }

        /// <summary>
        /// Formats the question, suspends any busy state around the Yes/No box in the same way as
        /// AskMultipleChoice, and returns true only for Yes.
        /// </summary>
        public bool AskQuestion(String format, params object[] args)
        {
            bool resume = mBusy;
            if (resume)
                BroadcastReady();
            var ret = MessageBox.Show(String.Format(format, args), DataManager.ProductName, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (resume)
                BroadcastBusy(true);	// resurrect the busy cursor
            return ret == MessageBoxResult.Yes;
        }

        public bool SelectGroup() => !Keyboard.IsKeyDown(Key.I) && (Keyboard.IsKeyDown(Key.G) || VADesignFilter.Filter.Selection == VADesignFilter.SelectionMode.Group);

        public bool IsControlKeyDown => Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

        public bool IsShiftKeyDown => Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

#endregion Message Functions

#region Save/Load UI Functions

        /// <summary>
        /// The marker is written before and after the block. ReadUI checks the first with
        /// CheckVersion and the second with DoubleCheckVersion to detect a misaligned read.
        /// </summary>
        const int kMainWindowMagic = 20151111;
        /// <summary>
        /// The write order (grids, cut planes, model, result and design filters, graphics
        /// controller) must match ReadUI exactly.
        /// </summary>
        public void WriteUI(BinaryWriter stream)
        {
            stream.Write(kMainWindowMagic);

            GridManager.Manager.Write(stream);
            CutPlaneManager.Manager.Write(stream);

            VAModelFilter.Filter.Write(stream);
            VAResultFilter.Filter.Write(stream);
            VADesignFilter.Filter.Write(stream);

            TabbedWindowFrame.GraphicController.Write(stream);

            stream.Write(kMainWindowMagic);

            // The preview image follows the closing marker and ReadUI never reads it. Any failure
            // while rendering or writing it is swallowed, so the layout data already written is
            // kept.
            try
            {
                RenderTargetBitmap imageSource = mTabbedWindowFrame.mModelView.GetImage();
                FileImage.WriteImageUI(stream, imageSource);
            }
            catch { }
        }

        /// <summary>
        /// On any failure the error is logged, and grids and cut planes are reset. A Project change
        /// is then broadcast so every view redraws from the reset state. Filters that were partly
        /// read are not reset here.
        /// </summary>
        public void ReadUI(BinaryReader stream)
        {
            try
            {
                int version = ReadFile.CheckVersion(stream, "MainWindow", kMainWindowMagic);

                GridManager.Manager.Read(stream);
                CutPlaneManager.Manager.Read(stream);

                VAModelFilter.Filter.Read(stream);
                VAResultFilter.Filter.Read(stream);
                VADesignFilter.Filter.Read(stream);

                TabbedWindowFrame.GraphicController.Read(stream);


                ReadFile.DoubleCheckVersion(stream, version);
            }
            catch
            {
                Log.Error("Failed to read window layout from project file. (ignored)");
                GridManager.Manager.Reset();
                CutPlaneManager.ResetInstance();

                Change allChange = new Change(Data.ChangeType.Project);
                BroadcastChangeMessage(allChange);
            }
        }
#endregion Save/Load UI Functions

#region Preference Functions
        /// <summary>
        /// Opens the modal preferences dialog. VAColors.UpdateVAColors is passed in for the dialog
        /// to use.
        /// </summary>
        public void ShowPreferencesUI(IXRARIX.Data.Preferences.UserPreferences prefs, IXRARIX.Data.Preferences.UserPreferences settings) // for bug 12255
        {
            UserPreferencesDialog dlg = new UserPreferencesDialog($"{DataManager.ProductName} Preferences", prefs, settings, VAColors.UpdateVAColors);
            dlg.ShowDialog();
        }

        /// <summary>
        /// The command is logged before the controller takes over the preference editing.
        /// </summary>
        void OnPreferences(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            Controller.ModifyUserPreferences();
        }
#endregion Preferences Functions
#endregion IVAMessageBroadcaster Interface

        #region ICutPlaneGraphics Interface

        /// <summary>
        /// Cut-plane display is delegated to the graphics controller of the tabbed frame.
        /// </summary>
        public void ShowCutPlaneGraphics(Core.Geometry.IOrientedBox box)
        {
            TabbedWindowFrame.GraphicController.ShowCutPlaneBox(box);
        }

        public void HideCutPlaneGraphics()
        {
            TabbedWindowFrame.GraphicController.HideCutPlaneBox();
        }

        #endregion ICutPlaneGraphics Interface

        /// <summary>
        /// Only RoutedUICommand carries display text, so other command types are not logged.
        /// </summary>
        private void LogUIFeatureUsage(ICommand command)
        {
            if (command is RoutedUICommand cmd)
                Log.Information("UI Command: " + cmd.Text);
        }

#region Event Handler functions

        /// <summary>
        /// Escape is passed to the tabbed frame and marked handled. S released while Print Screen
        /// is held runs the simulator but is not marked handled. The base handler runs in every
        /// case.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (Controller.IsProjectOpen)
            {
                if (e.Key == Key.Escape)
                {
                    TabbedWindowFrame.Escape();
                    e.Handled = true;
                }
                else if (e.Key == Key.S && Keyboard.IsKeyDown(Key.Snapshot))
                {
                    RunSimulation();
                }
            }
            base.OnKeyUp(e);
        }

        /// <summary>
        /// With a balloon tip showing, pressing S turns its text into a sticky note at the tip's
        /// position. The key is consumed even if placement fails, and only other keys reach the
        /// base handler.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!Controller.IsProjectOpen)
                return;
            
            if (e.Key == Key.S &&
                TabbedWindowFrame.GraphicController.mBalloonTip.IsVisible)
            {
                // The name starts one past the note count and climbs until it is unused. For
                // example, with three notes and SN4 taken, the name becomes SN5.
                int counter = Controller.Project.Notes.Count() + 1;
                var name = $"SN{counter.ToString()}";

                while (Controller.Project.Notes.Any(note => note.Name == name))
                {
                    counter++;
                    name = $"SN{counter.ToString()}";
                }
                

                // A note tied to a structure object is relative to it; without one it is absolute
                // in 2D.
                StructureObject relatedObj = null;
                if (TabbedWindowFrame.GraphicController.mBalloonTip.DataObject is StructureObject)
                {
                    relatedObj = (StructureObject)(TabbedWindowFrame.GraphicController.mBalloonTip.DataObject);
                }

                // The tip's left and top margins give the on-screen position for the note.
                var pos = new System.Windows.Point(TabbedWindowFrame.GraphicController.mBalloonTip.Margin.Left,
                    TabbedWindowFrame.GraphicController.mBalloonTip.Margin.Top);
                var note = new StickeyNote(name,
                    TabbedWindowFrame.GraphicController.mBalloonText.Text,
                    new Core.Geometry.Point3D(),
                    relatedObj,
                    relatedObj == null ? StickeyNote.NoteType.Absolute2D : StickeyNote.NoteType.Relative2D,
                    GraphicsViewport.stickyDictionary[BaseGraphics.ActiveViewType]
                );

                // The note is added only if a location could be set. The cursor then moves 20
                // pixels right and 20 up, because screen Y grows downward.
                if (NotesCanvas.SetNoteLocation(note, pos))
                {
                    Controller.AddNote(note);
                    MoveCursor(20, -20);
                }
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Works in screen pixels through the Windows Forms cursor, not WPF coordinates.
        /// </summary>
        public static void MoveCursor(int deltaX, int deltaY)
        {
            var newx = System.Windows.Forms.Cursor.Position.X + deltaX;
            var newy = System.Windows.Forms.Cursor.Position.Y + deltaY;
            System.Windows.Forms.Cursor.Position = new System.Drawing.Point(newx, newy);
        }

        /// <summary>
        /// CanExecute handlers: each sets e.Handled so routing stops at this window.
        /// </summary>
        void IsProjectOpen(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Controller.IsProjectOpen;
            e.Handled = true;
        }

        void IsProjectOpenWithAdvanced(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Controller.IsProjectOpen && LicenseeInformation.VAHasAdvanced;
            e.Handled = true;
        }

        void IsProjectOpenWithout2DDesign(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Controller.IsProjectOpen && !LicenseeInformation.VAHas2DDesign;
            e.Handled = true;
        }

        /// <summary>
        /// Find is allowed whenever a project is open.
        /// </summary>
        void CanFind(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Controller.IsProjectOpen;
            e.Handled = true;
        }

        /// <summary>
        /// Preview is allowed in every view except the report view.
        /// </summary>
        void CanPreview(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Controller.IsProjectOpen && (BaseGraphics.ActiveViewType != GraphicMode.ReportView);
            e.Handled = true;
        }

        void CanPrint(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Controller.IsProjectOpen && Printers.HavePrinters;
            e.Handled = true;
        }

        void CanUndo(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Controller.IsProjectOpen && Controller.CanUndo && ViewCanUndoRedo();
            e.Handled = true;
        }

        void CanRedo(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Controller.IsProjectOpen && Controller.CanRedo && ViewCanUndoRedo();
            e.Handled = true;
        }

        void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Controller.IsProjectOpen;
            e.Handled = true;
        }

        /// <summary>
        /// In the model and design views, paste needs a current selection; in the report view it
        /// needs an image on the clipboard. All other views disable it.
        /// </summary>
        void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (Controller.IsProjectOpen)
                switch (BaseGraphics.ActiveViewType)
                {
                    case GraphicMode.Model:
                    case GraphicMode.Design:
                        e.CanExecute = Controller.Project.SelectedItems().Any();
                        break;
                    case GraphicMode.ReportView:
                        e.CanExecute = Clipboard.ContainsImage();
                        break;
                }
            e.Handled = true;
        }

        /// <summary>
        /// Undo and redo are offered only in the model, design and report views.
        /// </summary>
        bool ViewCanUndoRedo()
        {
            return GraphicsViewport.IsActiveModelView || GraphicsViewport.IsActiveDesignView || GraphicsViewport.IsActiveReport;
        }

        void IsActiveGraphicsView(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Controller.IsProjectOpen && GraphicsViewport.IsActiveGraphicWindow;
            e.Handled = true;
        }

        void IsActiveModelView(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = OpenWithModelViewActive;
            e.Handled = true;
        }

        static bool OpenWithModelViewActive
        {
            get { return Controller.IsProjectOpen && GraphicsViewport.IsActiveModelView; }
        }

        void IsActiveModelViewWithout2DDesign(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = OpenWithModelViewActive && !LicenseeInformation.VAHas2DDesign;
            e.Handled = true;
        }

        void HaveModel(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckForModel;
            e.Handled = true;
        }

        void HaveGraphicModel(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckForModel && GraphicsViewport.IsActiveGraphicWindow;
            e.Handled = true;
        }

        /// <summary>
        /// A model counts as present when it has at least one node or one vertex.
        /// </summary>
        static bool CheckForModel
        {
            get { return Controller.IsProjectOpen && (Controller.Project.Model.Nodes.Any() || Controller.Project.Model.Vertices.Any()); }
        }

        void HaveFeaModel(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Controller.IsProjectOpen && CheckForModel;
            e.Handled = true;
        }

        /// <summary>
        /// Needs plates or meshed plates, some results with a visible result case, and the results
        /// view active.
        /// </summary>
        void CanShowPlateResultDiagrams(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Controller.IsProjectOpen &&
                           (Controller.Project.Model.Plates.Any() || Controller.Project.Model.MeshedPlates.Any()) &&
                           (Controller.Project.Results.Any() && VAResultFilter.Filter.VisibleResultCase != null) &&
                           BaseGraphics.ActiveViewType == GraphicMode.Results;
            e.Handled = true;
        }

        /// <summary>
        /// Consolidating needs the model view active and more than one node, or more than one
        /// vertex.
        /// </summary>
        void CanConsolidate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = OpenWithModelViewActive && (Controller.Project.Model.Nodes.Count() > 1 || Controller.Project.Model.Vertices.Count() > 1);
            e.Handled = true;
        }

        /// <summary>
        /// Enabled only when at least one member is selected; disabled when no project is open.
        /// </summary>
        void IsMemberSelected(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            if (Controller.IsProjectOpen)
            {
                 e.CanExecute =  Controller.Project.Model.Members.Any(item => item.IsSelected == true);
            }

            e.Handled = true;
        }
#endregion Event Handler functions
    }
}
