/*
 * Handles the main window's commands for result output tools, member, plate and connection design,
 * foundation design, reports, printing, and project file open, save, import and export. Each Can
 * handler sets CanExecute from project, viewport, licence and design-state flags and marks the
 * event handled. Most On handlers check similar state, show a dialog or file picker, and pass a
 * non-null result to a VA.Controller method. Project open, foundation design and connection design
 * run on a thread-pool task. For project open and foundation design, TurnOnLoadingButton shows a
 * loading overlay before the work and TurnOffLoadingButton hides it afterward. The pipeline status
 * window is held in mPipelineStatus, and its Closed handler clears that field so the command can
 * open a new one.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Management;
using IXRARIX.Data.Shapes.Database;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Data.Loads;
using IXRARIX.VisualAnalysis.Dialogs;
using IXRARIX.VisualAnalysis.Dialogs.Results;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.VisualAnalysis.Management;
using Microsoft.Win32;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.VisualAnalysis.Data.Pipeline;
using IXRARIX.VisualAnalysis.Data.Results;

using WW.Cad.IO;

using ActiproSoftware.Windows.Controls.Docking;

using Ab3d;
using Ab3d.Visuals;

using ResultCaseType = IXRARIX.FEA.ResultCaseType;

namespace IXRARIX.VisualAnalysis
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow, IVAMessageBroadcaster, ICutPlaneGraphics
    {
        #region Toolbar
        # region Output

        /// <summary>
        /// Runs only when a project with results is open, the result view is active and a result
        /// case is visible. The first dialog flag is true for mode-shape or time-step cases and the
        /// second only for time-step cases. So a time-step case passes (true, true), a mode shape
        /// passes (true, false), and any other case type passes (false, false).
        /// </summary>
        private void OnAnimateResultsView(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);

            if (VA.Controller.IsProjectOpen && VA.Controller.Project.Results.Any() &&
                GraphicsViewport.IsActiveResultlView && VAResultFilter.Filter.VisibleResultCase != null)
            {
                var dialog = new AnimateDialog(this, VAResultFilter.Filter.VisibleResultCase.ResultCaseType == ResultCaseType.ModeShape ||
                                                     VAResultFilter.Filter.VisibleResultCase.ResultCaseType == ResultCaseType.TimeStep,
                                                     VAResultFilter.Filter.VisibleResultCase.ResultCaseType == ResultCaseType.TimeStep);
                dialog.ShowDialog();
                // The frame animates with the settings the dialog collected in Data only when the
                // dialog closed with a true result.
                if (dialog.DialogResult.Value)
                {
                    mTabbedWindowFrame.AnimateResultsView(dialog.Data);
                }
            }
        }

        /// <summary>
        /// Besides the checks described below, this plot is limited to time-step result cases. Any
        /// other case type leaves the command doing nothing.
        /// </summary>
        private void OnCreateNodePlot(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);

            // Like the animate command, this checks VisibleResultCase for null before
            // reading its type, so the node plot needs a visible case to be set. It also requires
            // exactly one selected node, so zero or several nodes do nothing.
            if (VA.Controller.IsProjectOpen && VA.Controller.Project.Results.Any() && GraphicsViewport.IsActiveResultlView &&
                VAResultFilter.Filter.VisibleResultCase != null &&
                VAResultFilter.Filter.VisibleResultCase.ResultCaseType == ResultCaseType.TimeStep && VA.Controller.Project.SelectedNodes().Count() == 1)
            {
                mTabbedWindowFrame.SwitchToNodePlot(true);
            }
        }

        /// <summary>
        /// Accepts any visible result case except mode shapes. It needs at least one Member among
        /// the selected model objects, and other selected object types are not counted. For
        /// example, two plates and one member selected still opens the plot.
        /// </summary>
        private void OnCreateMemberPlot(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);

            if (VA.Controller.IsProjectOpen && VA.Controller.Project.Results.Any() && GraphicsViewport.IsActiveResultlView &&
                VAResultFilter.Filter.VisibleResultCase != null &&
                VAResultFilter.Filter.VisibleResultCase.ResultCaseType != ResultCaseType.ModeShape)
            {
                if (VA.Controller.Project.SelectedModelObjects().Count(mo => mo is Member) > 0)
                {
                    mTabbedWindowFrame.SwitchToMemberPlot(true);
                }
            }
        }

        /// <summary>
        /// Unlike the plot commands above, no visible result case is required. At least one moving
        /// load case must have one or more vehicles, so moving load cases that are all empty leave
        /// the command inert.
        /// </summary>
        private void OnCreateInfluenceDiagram(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);

            if (VA.Controller.IsProjectOpen && VA.Controller.Project.Results.Any() && GraphicsViewport.IsActiveResultlView)
            {
                if (VA.Controller.Project.LoadManager.MovingLoadCases.Count(mlc => mlc.Vehicles.Count > 0) > 0)
                {
                    mTabbedWindowFrame.SwitchToInfluenceDiagram(true);
                }
            }
        }

        /// <summary>
        /// Toggling picture view changes the window state, so a window-type Change is sent to the
        /// ribbon to refresh its controls. Handled stops the routed command from travelling
        /// further.
        /// </summary>
        private void OnPictureViewMode(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);

            mTabbedWindowFrame.TogglePictureView();
            mRibbon.OnChange(new Change(ChangeType.Window));
            e.Handled = true;
        }

        /// <summary>
        /// Follows the same toggle, ribbon refresh and handled sequence as picture view, applied to
        /// highlight mode.
        /// </summary>
        private void OnHighlightMode(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);

            mTabbedWindowFrame.ToggleHighlightMode();
            mRibbon.OnChange(new Change(ChangeType.Window));
            e.Handled = true;
        }

        #endregion

        /// <summary>
        /// The coordinate text arrives as the command parameter. A parameter that is not a string
        /// becomes null through the as cast and is passed to the status bar as null.
        /// </summary>
        private void OnMouseLocationChanged(object sender, ExecutedRoutedEventArgs e)
        {
            if (mStatusBar != null && e != null)
            {
                var coord = e.Parameter as string;

                mStatusBar.SetMouseLocation(coord);
            }
        }

        /// <summary>
        /// Copies the plate result type and result plane from the result filter into the plate
        /// graph filter before displaying, so the graph plots the same quantity the viewport shows.
        /// The window title text is built from the visible result case's full name.
        /// </summary>
        private void OnShowPlateResultDiagrams(object sender, ExecutedRoutedEventArgs e)
        {
            VAPlateResultGraphFilter.Filter.PlotResultType = VAResultFilter.Filter.PlateResult;
            VAPlateResultGraphFilter.Filter.ResultPlane = VAResultFilter.Filter.PlateResultPlane;
            VAPlateResultGraphWindow.Display(VA.Controller.FullFileNameAndPath, "Result Case: " + VAResultFilter.Filter.VisibleResultCase.FullName, VAResultFilter.Filter.VisiblePlateResultAtPoint, VA.Controller.UnitsChange);
        }

        #region Design Group
        /// <summary>
        /// Design-group creation needs only the base design gate: an open project, an active
        /// graphics window and the design licence.
        /// </summary>
        private void CanCreateDesignGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DesignAvailableAndActive;
            e.Handled = true;
        }

        /// <summary>
        /// Design mesh creation additionally requires LicenseeInformation.VAHas2DDesign to be
        /// false, as written here.
        /// </summary>
        private void CanCreateDesignMesh(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DesignAvailableAndActive && !LicenseeInformation.VAHas2DDesign;
            e.Handled = true;
        }

        /// <summary>
        /// When the dialog returns null, nothing is added. Otherwise its name, group type and
        /// member list go to the controller as one new group.
        /// </summary>
        private void OnCreateMemberDG(object sender, ExecutedRoutedEventArgs e)
        {
            var result = CreateDesignGroupDialog.CreateDesignGroup();

            if (result != null)
            {
                VA.Controller.AddGroup(result.GroupName, result.GroupType, result.GroupMembers);
            }
        }

        /// <summary>
        /// AddGroups takes no arguments. CanGroupAllUngrouped enables this only while the design
        /// reports ungrouped members.
        /// </summary>
        private void OnGroupAllUngrouped(object sender, ExecutedRoutedEventArgs e)
        {
            VA.Controller.AddGroups();
        }

        private void CanGroupAllUngrouped(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DesignAvailableAndActive && VA.Controller.Project.Design.HaveUngroupedMembers;
            e.Handled = true;
        }

        /// <summary>
        /// Adding members to a group needs at least one existing design group on top of the base
        /// design gate.
        /// </summary>
        private void CanAddMemberToDG(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DesignAvailableAndActive && DesignDialogUtilities.HaveDesignGroups;
            e.Handled = true;
        }

        private void OnAddMemberToDG(object sender, ExecutedRoutedEventArgs e)
        {
            var result = AddMembersToGroupDialog.AddMembersToGroup();

            if (result != null)
            {
                VA.Controller.AddToGroup(result.DesignGroup, result.GroupMembers);
            }
        }

        /// <summary>
        /// Optimizing a member group needs member design checks to be finished, through
        /// DesignAvailableActiveAndComplete, and a design group selected.
        /// </summary>
        private void CanDesignMemberGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DesignAvailableActiveAndComplete && DesignDialogUtilities.HaveSelectedDesignGroup;
            e.Handled = true;
        }

        /// <summary>
        /// OptimizeSelected yields one group or null. The single group goes through SequenceOne
        /// into ApplyOptimization, the same method quick design calls with the groups it returns.
        /// </summary>
        private void OnDesignMemberGroup(object sender, ExecutedRoutedEventArgs e)
        {
            var group = OptimizeMemberGroupDialog.OptimizeSelected();

            if (group != null)
            {
                VA.Controller.ApplyOptimization(group.SequenceOne());
            }
        }

        private void CanQuickDesignAllMembers(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DesignAvailableActiveAndComplete;
            e.Handled = true;
        }

        /// <summary>
        /// Quick design is enabled once member checks are done. A null return from the dialog
        /// applies nothing.
        /// </summary>
        private void OnQuickDesignAllMembers(object sender, ExecutedRoutedEventArgs e)
        {
            var groups = QuickDesignDialog.QuickDesignAll();

            if (groups != null)
            {
                VA.Controller.ApplyOptimization(groups);
            }
        }

        /// <summary>
        /// Sync is enabled only when at least one design member has ToBeDesigned set. With an empty
        /// DesignMembers collection, Any returns false and the command stays disabled.
        /// </summary>
        private void CanSynMemberDesignChanges(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DesignAvailableAndActive && VA.Controller.Project.Design.DesignMembers.Any(dm => dm.ToBeDesigned);
            e.Handled = true;
        }

        private void OnSyncMemberDesignChanges(object sender, ExecutedRoutedEventArgs e)
        {
            VA.Controller.SynchronizeDesignChanges();
        }

        #region Design Mesh
        /// <summary>
        /// The dialog result carries the mesh name, its plates and an area ID, all passed to
        /// AddMesh. A null result adds nothing.
        /// </summary>
        private void OnCreatePlateDM(object sender, ExecutedRoutedEventArgs e)
        {
            var result = CreateDesignMeshDialog.CreateDesignMesh();

            if (result != null)
            {
                VA.Controller.AddMesh(result.MeshName, result.MeshPlates, result.AreaID);
            }
        }

        private void CanAddPlateToDM(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DesignAvailableAndActive && DesignDialogUtilities.HaveDesignMeshes;
            e.Handled = true;
        }

        /// <summary>
        /// A null result from the dialog leaves the existing meshes unchanged.
        /// </summary>
        private void OnAddPlateToDM(object sender, ExecutedRoutedEventArgs e)
        {
            var result = AddPlatesToMeshDialog.AddPlatesToMesh();

            if (result != null)
            {
                // Add plates to target design mesh;
                VA.Controller.AddToMesh(result.DesignMesh, result.MeshPlates);
            }
        }

        /// <summary>
        /// Mesh design needs plate design checks to be finished and a design mesh selected,
        /// mirroring the member-group rule above.
        /// </summary>
        private void CanDesignPlateMesh(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DesignMeshAvailableActiveAndComplete && DesignDialogUtilities.HaveSelectedDesignMesh;
            e.Handled = true;
        }

        /// <summary>
        /// When OptimizeSelected returns null, no mesh optimization is applied.
        /// </summary>
        private void OnDesignPlateMesh(object sender, ExecutedRoutedEventArgs e)
        {
            var mesh = OptimizeSlabRebarDialog.OptimizeSelected();

            if (mesh != null)
            {
                VA.Controller.ApplyMeshOptimization(mesh);
            }
        }
        #endregion

        #region Design Connections
        /// <summary>
        /// Creates a connection group from the dialog's name, connection type and connections. A
        /// null result adds nothing.
        /// </summary>
        private void OnCreateConnectionDG(object sender, ExecutedRoutedEventArgs e)
        {
            var result = CreateConnectionGroupDialog.CreateConnectionGroup();

            if (result != null)
            {
                VA.Controller.AddConnectionGroup(result.GroupName, result.ConnectionType, result.GroupConnections);
            }
        }

        private void CanAddConnectionToDG(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DesignAvailableAndActive && DesignDialogUtilities.HaveConnectionGroups;
            e.Handled = true;
        }

        /// <summary>
        /// The returned connection group and its new connections go to AddToCxnGroup. A null result
        /// leaves the groups as they are.
        /// </summary>
        private void OnAddConnectionToDG(object sender, ExecutedRoutedEventArgs e)
        {
            var result = AddConnectionToGroupDialog.AddMembersToGroup();

            if (result != null)
            {
                VA.Controller.AddToCxnGroup(result.ConnectionGroup, result.GroupConnections);
            }
        }

        /// <summary>
        /// Needs a selected connection group. Unlike member design, it does not require design
        /// checks to be done.
        /// </summary>
        private void CanDesignWithVAConnect(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DesignAvailableAndActive && DesignDialogUtilities.HaveSelectedConnectionGroup;
            e.Handled = true;
        }

        /// <summary>
        /// The connection run, the Design change message and applying the results all execute
        /// inside Task.Run, off the UI thread, in that order. Listeners therefore receive the
        /// message before ApplyConnectionOptimization runs. After the await, the handler resumes on
        /// the UI thread with nothing further to do.
        /// </summary>
        private async void OnDesignWithVAConnect(object sender, ExecutedRoutedEventArgs e)
        {
            await Task.Run(() =>
            {
                var results = VA.Controller.VAConnectConnect();
                Messenger.Default.Send(new Change(ChangeType.Design));

                VA.Controller.ApplyConnectionOptimization(results);
            });
        }

        #endregion

        /// <summary>
        /// AreAnyDesignTypesSelected must be true, so with no design objects selected the command
        /// is disabled. The IsProjectOpen check repeats one already made inside
        /// DesignAvailableAndActive.
        /// </summary>
        private void CanRemoveFromDesignGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = VA.Controller.IsProjectOpen && DesignAvailableAndActive && VA.Controller.Project.AreAnyDesignTypesSelected();
            e.Handled = true;
        }

        /// <summary>
        /// UnGroupSelected works from the current selection, which CanRemoveFromDesignGroup has
        /// confirmed holds design types.
        /// </summary>
        private void OnRemoveFromDesignGroup(object sender, ExecutedRoutedEventArgs e)
        {
            VA.Controller.UnGroupSelected();
        }
        #endregion Design Group

        #region Foundation
        /// <summary>
        /// Foundation commands need an open project, an active graphics window and at least one
        /// result. This gate does not check the design licence used by DesignAvailableAndActive.
        /// </summary>
        private void CanDesignFoundationObject(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = VA.Controller.IsProjectOpen && GraphicsViewport.IsActiveGraphicWindow && VA.Controller.Project.Results.Any();
            e.Handled = true;
        }

        /// <summary>
        /// Shows the foundation view and turns quick footing options off. It then awaits
        /// LetUIClose, which frees the UI thread for 150 ms so the off state is processed, and then
        /// turns the options back on.
        /// </summary>
        private async void OnExportToQuickFooting(object sender, ExecutedRoutedEventArgs e)
        {
            mTabbedWindowFrame.DisplayThisControl(TabbedWindowFrame.VIEW_NAME_FOUND, false);

            mTabbedWindowFrame.UpdateQuickFootingOptions(false);
            
            await LetUIClose();

            mTabbedWindowFrame.UpdateQuickFootingOptions(true);
        }

        /// <summary>
        /// Shows the loading overlay, then runs the footing, pier shaft and mat design off the UI
        /// thread using the three lists held by the frame's foundation object. The FoundationDesign
        /// change is broadcast from that worker task. Both catch clauses absorb any exception, so
        /// execution always reaches TurnOffLoadingButton afterward.
        /// </summary>
        private async void OnDesignFoundation(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                await TurnOnLoadingButton();

                // TurnOnLoadingButton completes without yielding, so this 60 ms await is what
                // returns control to the dispatcher and lets the overlay draw before the worker
                // starts.
                await Task.Delay(60);

                await Task.Run(() =>
                {
                    VA.Controller.QuickFootingDesign(mTabbedWindowFrame.FoundationObj.FootingsToDesign, mTabbedWindowFrame.FoundationObj.PierShaftsToDesign, mTabbedWindowFrame.FoundationObj.MatsToDesign);
                    mTabbedWindowFrame.BroadcastFormsMessage(new Change(ChangeType.FoundationDesign));
                });
            }
            catch (OperationCanceledException ex) { }
            catch (Exception ex) 
            { 
            }
            await TurnOffLoadingButton();
        }

        /// <summary>
        /// The base design gate is re-evaluated on every read, so it reflects the current project,
        /// view and licence state. The other design gates in this file build on it.
        /// </summary>
        private static bool DesignAvailableAndActive
        {
            get { return VA.Controller.IsProjectOpen && GraphicsViewport.IsActiveGraphicWindow && LicenseeInformation.VAHasDesign; }
        }

        /// <summary>
        /// Adds to the base gate the requirement that member design checks are done.
        /// </summary>
        private static bool DesignAvailableActiveAndComplete
        {
            get { return DesignAvailableAndActive && DesignDialogUtilities.AreMemberDesignChecksDone; }
        }

        /// <summary>
        /// Adds to the base gate the requirement that plate design checks are done.
        /// </summary>
        private static bool DesignMeshAvailableActiveAndComplete
        {
            get { return DesignAvailableAndActive && DesignDialogUtilities.ArePlateDesignChecksDone; }
        }

        #endregion

        #endregion

        /// <summary>
        /// Returns a 150 ms delay task. Awaiting it on the UI thread lets the dispatcher process
        /// pending work in the meantime.
        /// </summary>
        private Task LetUIClose()
        {
            return Task.Delay(150);
        }

        /// <summary>
        /// Climbs the visual tree recursively, testing each ancestor but never the child itself.
        /// For a button inside a grid inside a window, the grid fails the Window test and the
        /// recursion then returns the window. Reaching the tree root without finding a Window
        /// returns null.
        /// </summary>
        public static Window GetParentWindow(DependencyObject child)
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null) return null;

            Window parent = parentObject as Window;

            if (parent != null)
                return parent;
            return GetParentWindow(parentObject);
        }

        #region Report
        private void OnReportWizard(object sender, ExecutedRoutedEventArgs e)
        {
            VA.Controller.CreateNewReport();
        }

        /// <summary>
        /// The report depends on the active view type. Model view reports with the visible service
        /// case, result view with the visible result case, and design view with neither. Result
        /// view does nothing when no case is visible, and any other GraphicMode falls through with
        /// no report.
        /// </summary>
        private void OnReportSelectedItems(object sender, ExecutedRoutedEventArgs e)
        {
            switch (BaseGraphics.ActiveViewType)
            {
                case GraphicMode.Model:
                    VA.Controller.CreateSelectedModelReport(VAModelFilter.Filter.VisibleServiceCase);
                    break;
                case GraphicMode.Results:
                    if (VAResultFilter.Filter.VisibleResultCase == null)
                    {
                        return;
                    }
                    VA.Controller.CreateSelectedResultReport(VAResultFilter.Filter.VisibleResultCase);
                    break;
                case GraphicMode.Design:
                    VA.Controller.CreateSelectedDesignReport();
                    break;
            }
        }

        /// <summary>
        /// Acts only when the report view is not already active. It copies the current view to the
        /// clipboard and, only if the clipboard then holds an image, pastes it with the caption
        /// "&lt;view name&gt; Image" and switches to the report view.
        /// </summary>
        private void OnCreateGraphicReport(object sender, ExecutedRoutedEventArgs e)
        {
            if (!GraphicsViewport.IsActiveReport)
            {
                mTabbedWindowFrame.CopyImageToClipboard();
                if (System.Windows.Clipboard.ContainsImage())
                {
                    mTabbedWindowFrame.ReportPasteClipboard(BaseGraphics.ActiveViewName + " Image");
                    mTabbedWindowFrame.SwitchToReportView(true);
                }
            }
        }
        #endregion Report

        /// <summary>
        /// When justPrint is true the preview window stays hidden and the flag is passed to
        /// ShowPreview. BaseView controls are captured through getDXViewBitmap and all others
        /// through getControlBitmap. A null bitmap shows nothing.
        /// </summary>
        public void SwitchToPrintPreview(UserControl control, bool justPrint)
        { 
            if(!justPrint)
            {
                mPreviewWindow.Visibility = System.Windows.Visibility.Visible;
            }

            RenderTargetBitmap img;

            if (control is BaseView)
            {
                img = TabbedWindowFrame.getDXViewBitmap();
            }
            else
            {
                img = TabbedWindowFrame.getControlBitmap(control);
            }

            if (img != null)
            {
                mPreviewWindow.ShowPreview(img, justPrint);
            }
        }

        /// <summary>
        /// Filter settings are saved before the controller replaces the project. Usage is logged
        /// only when NewProject returns true, but the UI is reset in either case.
        /// </summary>
        private void OnNewProject(object sender, ExecutedRoutedEventArgs e)
        {
            VAModelFilter.SaveUserFilterSettings();
            if (VA.Controller.NewProject())
            {
                LogUIFeatureUsage(e.Command);
            }
            TabbedWindowFrame.ResetUI();
        }

        /// <summary>
        /// Enables and shows both the loading button and canvas and moves focus to the canvas. The
        /// body contains no await, so the returned task is already complete when callers await it.
        /// </summary>
        private async Task TurnOnLoadingButton()
        {
            LoadingButton.IsEnabled = true;
            LoadingButton.Visibility = System.Windows.Visibility.Visible;

            LoadingCanvas.IsEnabled = true;
            LoadingCanvas.Visibility = System.Windows.Visibility.Visible;
            LoadingCanvas.Focus();
        }

        /// <summary>
        /// Reverses TurnOnLoadingButton by disabling and collapsing both overlay elements.
        /// </summary>
        private async Task TurnOffLoadingButton()
        {
            LoadingButton.IsEnabled = false;
            LoadingButton.Visibility = System.Windows.Visibility.Collapsed;

            LoadingCanvas.IsEnabled = false;
            LoadingCanvas.Visibility = System.Windows.Visibility.Collapsed;
        }

        #region Project File IO
        /// <summary>
        /// A regular open passes (fileName, false, true, true) to OpenProject, and an example
        /// passes false for the last two arguments. The call runs on a worker thread and sets
        /// projectOpened, which is read after the await back on the UI thread. The UI is reset only
        /// after a successful open, and the overlay is hidden whether the open succeeded, failed or
        /// threw.
        /// </summary>
        private async void HandleProjectOpen(ICommand command, string fileName = null, bool isExample = false)
        {
            try
            {
                await TurnOnLoadingButton();

                await Task.Delay(60);

                bool projectOpened = false;

                await Task.Run(() => { projectOpened = VA.Controller.OpenProject(fileName, false, !isExample, !isExample); });

                if (projectOpened)
                {
                    try
                    {
                        TabbedWindowFrame.ResetUI();
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
            }
            catch (Exception ex)
            {
            }

            await TurnOffLoadingButton();
        }

        /// <summary>
        /// The recent file path comes from the command parameter. A null, empty or non-string
        /// parameter opens nothing.
        /// </summary>
        private void OnOpenRecent(object sender, ExecutedRoutedEventArgs e)
        {
            var fileName = e.Parameter as string;

            if (!String.IsNullOrEmpty(fileName))
            {
                HandleProjectOpen(e.Command, fileName, false);
            }
        }

        /// <summary>
        /// Passes a null file name, leaving the choice of file to OpenProject.
        /// </summary>
        private void OnOpenProject(object sender, ExecutedRoutedEventArgs e)
        {
            HandleProjectOpen(e.Command, null, false);
        }
        
        /// <summary>
        /// Unlike HandleProjectOpen, this opens synchronously on the UI thread with arguments
        /// (null, true, true, true) and shows no loading overlay. Usage is logged and the UI reset
        /// only on success.
        /// </summary>
        private void OnOpenExample(object sender, ExecutedRoutedEventArgs e)
        {
            if (VA.Controller.OpenProject(null, true, true, true))
            {
                LogUIFeatureUsage(e.Command);
                TabbedWindowFrame.ResetUI();
            }
        }

        private void OnSaveProject(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            VA.Controller.SaveProject();
        }

        private void OnSaveProjectAs(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            VA.Controller.SaveProjectAs();
        }

        private void OnCloseProject(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            VA.Controller.CloseProject();
        }
        #endregion Project File IO

        private void OnPrintPreview(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            TabbedWindowFrame.PrintPreviewCurrentView();
        }

        /// <summary>
        /// Filter settings are saved first. If Exit returns false the application stays open;
        /// otherwise window settings are saved and the window closes.
        /// </summary>
        private void OnExitApplication(object sender, ExecutedRoutedEventArgs e)
        {
            VAModelFilter.SaveUserFilterSettings();
            if (VA.Controller.Exit())
            {
                SaveWindowSettings();

                Close();
            }
        }

        /// <summary>
        /// mAreClosing is true while Exit decides and goes back to false when the close is
        /// cancelled. On success, window settings are saved and the application shuts down with
        /// code 0. WriteDocking runs in both branches, including when the close is cancelled.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            mAreClosing = true;
            VAModelFilter.SaveUserFilterSettings();
            if (VA.Controller.Exit() == false)
            {
                // cancel the close event.
                e.Cancel = true;
                mAreClosing = false;
            }
            else
            {
                SaveWindowSettings();

                Application.Current.Shutdown(0);
            }
            WriteDocking();
        }

        /// <summary>
        /// A null path means the picker was cancelled or the chosen file did not exist, and nothing
        /// is merged.
        /// </summary>
        private void OnMergeVAP(object sender, ExecutedRoutedEventArgs e)
        {
            var filePath = RequestFilePath("VisualAnalysis Project|*.vap");
            if (filePath != null)
            {
                VA.Controller.ImportVAP(filePath);
            }
        }

        /// <summary>
        /// The progress object is created with this window and ReadyOrBusy. The view zooms to fit
        /// only when ImportDxf reports success.
        /// </summary>
        private void OnImportDXFDWG(object sender, ExecutedRoutedEventArgs e)
        {
            var filePath = RequestFilePath("CAD Files|*.dxf;*.dwg");
            if (filePath != null)
            {
                var progress = new ImportDXF(this, ReadyOrBusy);
                if (VA.Controller.ImportDxf(filePath, progress))
                {
                    OnZoomToFit(sender, e);
                }
            }
        }

        private void OnImportSDNF(object sender, ExecutedRoutedEventArgs e)
        {
            var filePath = RequestFilePath("SDNF|*.sdnf");
            if (filePath != null)
            {
                VA.Controller.ImportProjectAsSDNF(filePath);
            }
        }

        /// <summary>
        /// Uses its own dialog with LoadCFS.LibraryFilter instead of RequestFilePath, so no
        /// file-existence check or failure message occurs here.
        /// </summary>
        private void OnImportCFS(object sender, ExecutedRoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Filter = LoadCFS.LibraryFilter
            };

            var result = dialog.ShowDialog();

            if (result == true)
            {
                VA.Controller.ImportCFS(dialog.FileName);
            }
        }

        /// <summary>
        /// Returns the path only when the user confirms and the file exists. Cancelling returns
        /// null without a message. A confirmed but missing file broadcasts a failure first: the
        /// generic text if the path is blank, otherwise text naming the path.
        /// </summary>
        private string RequestFilePath(string filter)
        {
            var open = new OpenFileDialog();
            open.Filter = filter;
            string path = null;
            var result = open.ShowDialog();
            if (result == true)
            {
                path = open.FileName;
                if (path != null && File.Exists(path))
                    return path;
                var message = String.IsNullOrWhiteSpace(path) ? "Unable to open the requested file." : "Unable to open the file at: " + path;
                BroadcastFailure(message);
            }
            return null;
        }

        /// <summary>
        /// Only shows an information box, captioned with the product name, explaining that the
        /// linking utility runs inside the other application. No file is read.
        /// </summary>
        private void OnImportRevit(object sender, ExecutedRoutedEventArgs e)
        {
            const string msg = "The free VARevitLink utility works WITHIN Autodesk Revit to import and\r\nexport VisualAnalysis project files (.vap). If you have already installed it, run\r\nAutodesk Revit to access these features.";
            string caption = Controller<VAProject, Change>.ProductName;
            System.Windows.MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// The export command shows the same message as the import command.
        /// </summary>
        private void OnExportRevit(object sender, ExecutedRoutedEventArgs e)
        {
            OnImportRevit(sender, e);
        }

        /// <summary>
        /// On OK the printer settings are updated and a units change is sent. Cancelling leaves
        /// both untouched.
        /// </summary>
        private void OnPageSetup(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            var result = Printers.ShowPageSetupDialog();
            if (result == true)
            {
                Printers.UpdatePrinterSettings();
                SendUnitsChange();
            }
        }

        private void OnPrint(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            TabbedWindowFrame.PrintCurrentView();
        }

        /// <summary>
        /// Offers DXF and DWG as two file types. The export runs with a progress object tied to
        /// this window and ReadyOrBusy.
        /// </summary>
        private void OnExportDXFDWG(object sender, ExecutedRoutedEventArgs e)
        {
            string filePath;
            if (FileDialogs.GetFilePathAndName("DXF/DWG", new[] { "DXF File", "DWG File" }, new[] { ".dxf", ".dwg" }, out filePath))
            {
                var progress = new ExportDXF(this, ReadyOrBusy);
                VA.Controller.ExportDxf(filePath, progress);
            }
        }

        /// <summary>
        /// The file path is requested before the export options. Cancelling either step exports
        /// nothing.
        /// </summary>
        private void OnExportSDNF(object sender, ExecutedRoutedEventArgs e)
        {
            string filePath;
            if (FileDialogs.GetFilePathAndName("SDNF", ".sdnf", out filePath))
            {
                // Closing the options dialog without OK cancels the export.
                var options = SDNFExportDialog.GetOptions();
                if (options != null)
                {
                    VA.Controller.ExportProjectAsSDNF(filePath, options);
                }
            }
        }

        private void OnExportSketchUp(object sender, ExecutedRoutedEventArgs e)
        {
            string filePath;
            if (FileDialogs.GetFilePathAndName("SketchUp", ".skp", out filePath))
            {
                VA.Controller.ExportProjectAsSketchup(filePath);
            }
        }

        /// <summary>
        /// Forwards the change only while a pipeline status window is open.
        /// </summary>
        private void UpdatePipelineStatus(Change change)
        {
            if (mPipelineStatus != null)
            {
                mPipelineStatus.OnChange(change);
            }
        }

        /// <summary>
        /// Allows one status window at a time, so it does nothing when one is already open. A
        /// window opens only when the open project's progress implements ITriplePipelineProgress;
        /// otherwise the console beeps.
        /// </summary>
        private void OnShowBackgroundProgress(object sender, ExecutedRoutedEventArgs e)
        {
            if (mPipelineStatus == null)
            {
                if (VA.Controller.IsProjectOpen && VA.Controller.Project.Progress is ITriplePipelineProgress)
                {
                    var pipelineStatus = new Dialogs.TriplePipelineStatus(this);
                    mPipelineStatus = pipelineStatus;
                    pipelineStatus.Closed += PipelineStatus_Closed;
                    pipelineStatus.Show();
                }
                else
                {
                    Console.Beep();
                }
            }
        }

        /// <summary>
        /// Unhooks the handler and clears the field so the next show command can open a fresh
        /// window.
        /// </summary>
        private void PipelineStatus_Closed(object sender, EventArgs e)
        {
            mPipelineStatus.Closed -= PipelineStatus_Closed;
            mPipelineStatus = null;
        }

        private void UpdateDebugWindow()
        {

        }
    }
}
