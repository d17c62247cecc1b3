/*
 * Handles the main window's edit, clipboard, find, units, zoom, pan, rotate, docking and cut-view
 * commands. Most handlers check that a project is open, then hand the work to VA.Controller, open
 * a modal dialog, or drive the tabbed graphics frame. OnCopy stores state that later commands
 * read: the format-painter source (mFormatPaintMember or mFormatDesignGroup) and mLastImageName.
 * So Copy must run before Format Painter or a report-image Paste can use them. The copy, paste and
 * load-copy handlers set mGeneratingCopies to true while they work and back to false when they
 * finish. IsVisibleForDelete and its helpers decide, for the Delete All command, which items count
 * as visible in the active view.
 */
using ActiproSoftware.Windows.Controls.Docking;
using Gigasoft.ProEssentials.Enums;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.UI;
using IXRARIX.UI.Dialogs;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Controls;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Dialogs;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.VisualAnalysis.Management;
using IXRARIX.Data.Management;
using pMember = IXRARIX.VisualAnalysis.Data.Structure.Member;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Threading;
#pragma warning disable CS0228
namespace IXRARIX.VisualAnalysis
{
    public partial class MainWindow : RibbonWindow, IVAMessageBroadcaster, INotifyPropertyChanged, ICutPlaneGraphics
    {
        /// <summary>
        /// Reverses local axes on visible members, plates and areas, handling each kind separately.
        /// A kind with no visible items never reaches ReverseLocalAxes. Each filtered sequence is a
        /// deferred LINQ query, so the controller enumerates the live collection when it iterates.
        /// </summary>
        private void OnReverseLocalAxes(object sender, ExecutedRoutedEventArgs e)
        {
            if (VA.Controller.IsProjectOpen)
            {
                if (VA.Controller.Project.Model.Members.Where(x => x.VisibleForModelView).Any())
                {
                    var members = VA.Controller.Project.Model.Members.Where(x => x.VisibleForModelView);
                    VA.Controller.ReverseLocalAxes(members);
                }
                if (VA.Controller.Project.Model.Plates.Where(x => x.VisibleForModelView).Any())
                {
                    var plates  = VA.Controller.Project.Model.Plates.Where(x => x.VisibleForModelView);
                    VA.Controller.ReverseLocalAxes(plates);
                }
                if (VA.Controller.Project.Model.Areas.Where(x => x.VisibleForModelView).Any())
                {
                    var areas = VA.Controller.Project.Model.Areas.Where(x => x.VisibleForModelView);
                    VA.Controller.ReverseLocalAxes(areas);
                }
            }
        }

        private void OnSplitMember(object sender, ExecutedRoutedEventArgs e)
        {
            if (VA.Controller.IsProjectOpen)
            {
                SplitMemberDialog splitMemberDialog = new SplitMemberDialog(this);
                splitMemberDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Unlike the split and spring handlers, this one is guarded by OpenWithModelViewActive
        /// rather than IsProjectOpen alone.
        /// </summary>
        private void OnTrimMember(object sender, ExecutedRoutedEventArgs e)
        {
            if (OpenWithModelViewActive)
            {
                VA.Controller.TrimMembers();
            }
        }

        private void OnSplitPlate(object sender, ExecutedRoutedEventArgs e)
        {
            if (VA.Controller.IsProjectOpen)
            {
                SplitPlateDialog dlg = new SplitPlateDialog(this);
                dlg.ShowDialog();
            }
        }

        private void OnSplitCable(object sender, ExecutedRoutedEventArgs e)
        {
            if (VA.Controller.IsProjectOpen)
            {
                SplitCableDialog dlg = new SplitCableDialog(this);
                dlg.ShowDialog();
            }
        }

        private void OnGenerateSpringSupports(object sender, ExecutedRoutedEventArgs e)
        {
            if (VA.Controller.IsProjectOpen)
            {
                SpringDialog springSupportDlg = new SpringDialog(this);
                springSupportDlg.ShowDialog();
            }
        }

        private void OnSoilSpringGenerator(object sender, ExecutedRoutedEventArgs e)
        {
            if (VA.Controller.IsProjectOpen)
            {
                SoilSpringGenDialog dialog = new SoilSpringGenDialog(this);
                dialog.ShowDialog();
            }
        }

        private void OnAdjustSpringStiffness(object sender, ExecutedRoutedEventArgs e)
        {
            if (VA.Controller.IsProjectOpen)
            {
                SpringStiffnessDialog dialog = new SpringStiffnessDialog(this);
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Enables Create Foundation only when a model exists and a graphic window is active.
        /// Setting Handled stops the query from routing further. OnCreateFoundation does no checks
        /// of its own and relies on this gate.
        /// </summary>
        private void CanCreateFoundation(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckForModel && GraphicsViewport.IsActiveGraphicWindow;
            e.Handled = true;
        }

        private void OnCreateFoundation(object sender, ExecutedRoutedEventArgs e)
        {
            VA.Controller.AddFoundation();
        }

        /// <summary>
        /// A null tolerance from the dialog skips snapping entirely; only an actual value reaches
        /// SnapNodes.
        /// </summary>
        private void OnSnapNodes(object sender, ExecutedRoutedEventArgs e)
        {
            double? snapTolerance = SnapNodesToAreaDialog.GetResult();

            if (snapTolerance != null)
            {
                VA.Controller.SnapNodes((double)snapTolerance);
            }
        }

        /// <summary>
        /// Enabled only with a project open, at least one node, and exactly one visible area. For
        /// example, two visible areas disable the command. Handled is not set here.
        /// </summary>
        private void CanSnapNodes(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = VA.Controller.IsProjectOpen && VA.Controller.Project.Model.Nodes.Any() && VA.Controller.Project.Model.Areas.Count(x => x.VisibleForModelView) == 1;
        }

        /// <summary>
        /// The busy flag is raised only when a project is open, but it is reset to false on every
        /// path. The copy control gets ReadyOrBusy and the visible service case to work with.
        /// </summary>
        private void OnGenerateCopies(object sender, ExecutedRoutedEventArgs e)
        {
            if (VA.Controller.IsProjectOpen)
            {
                mGeneratingCopies = true;
                IGenerateCopiesControl control = new WPFGenerateCopiesControl(this, ReadyOrBusy, VAModelFilter.Filter.VisibleServiceCase);

                VA.Controller.GenerateCopiesFromSelected(control);
            }

            mGeneratingCopies = false;
        }

        /// <summary>
        /// Copies the selection to the clipboard, optionally remembers a format-painter source,
        /// then puts an image or report text on the clipboard.
        /// </summary>
        private void OnCopy(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            mGeneratingCopies = true;

            if (VA.Controller.IsProjectOpen)
            {
                VA.Controller.CopySelectedToClipBoard();

                // A source is recorded only for exactly one visible member in model view, or
                // exactly one visible design group in design view. Any other count leaves the
                // previously stored source unchanged, so a stale source from an earlier copy can
                // still drive Format Painter.
                if (VA.Controller.Project.Model.Members.Where(x => x.VisibleForModelView).Count() == 1 && GraphicsViewport.IsActiveModelView)
                {
                    mFormatPaintMember = VA.Controller.Project.Model.Members.Where(x => x.VisibleForModelView).FirstOrDefault();
                }
                else if (VA.Controller.Project.Design.DesignGroups.Where(x => x.VisibleForGraphics).Count() == 1 && GraphicsViewport.IsActiveDesignView)
                {
                    mFormatDesignGroup = VA.Controller.Project.Design.DesignGroups.Where(x => x.VisibleForGraphics).FirstOrDefault();
                }

                // Non-report views copy an image of the active view; a report view copies text
                // instead.
                if(!GraphicsViewport.IsActiveReport)
                {
                    mTabbedWindowFrame.CopyImageToClipboard();
                    // The view name is kept so a later paste into a report can label the image.
                    mLastImageName = BaseGraphics.ActiveViewName;
                }
                else
                {
                    mTabbedWindowFrame.CopyTextToClipboard();
                }
            }

            mGeneratingCopies = false;
        }

        /// <summary>
        /// Only two cases act: pasting model objects into the model view, or pasting a clipboard
        /// image into a report. Every other view or clipboard content does nothing.
        /// </summary>
        private void OnPaste(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            mGeneratingCopies = true;

            if (VA.Controller.IsProjectOpen)
            {
                if (GraphicsViewport.IsActiveModelView)
                {
                    IGenerateCopiesControl control = new WPFGenerateCopiesControl(this, ReadyOrBusy, VAModelFilter.Filter.VisibleServiceCase);

                    VA.Controller.GenerateCopiesFromClipBoard(control);
                }
                else if (GraphicsViewport.IsActiveReport && Clipboard.ContainsImage())
                {
                    // The caption is built from the name stored by the last image copy. For
                    // example, a view named "Plan" produces "Plan Image".
                    mTabbedWindowFrame.ReportPasteClipboard(mLastImageName + " Image");
                }
            }

            mGeneratingCopies = false;
        }

        /// <summary>
        /// Same busy-flag pattern as OnGenerateCopies; the controller copies the selected loads
        /// onto other objects.
        /// </summary>
        private void OnCopySelectedLoadsToOtherObjects(object sender, ExecutedRoutedEventArgs e)
        {
            mGeneratingCopies = true;

            if (VA.Controller.IsProjectOpen)
            {
                IGenerateCopiesControl control = new WPFGenerateCopiesControl(this, ReadyOrBusy, VAModelFilter.Filter.VisibleServiceCase);

                VA.Controller.CopySelectedLoadsToOtherObjects(control);
            }

            mGeneratingCopies = false;
        }

        /// <summary>
        /// Same pattern again, but the selected loads are copied into other load cases.
        /// </summary>
        private void OnCopySelectedLoadsToOtherCases(object sender, ExecutedRoutedEventArgs e)
        {
            mGeneratingCopies = true;

            if (VA.Controller.IsProjectOpen)
            {
                IGenerateCopiesControl control = new WPFGenerateCopiesControl(this, ReadyOrBusy, VAModelFilter.Filter.VisibleServiceCase);
                VA.Controller.CopySelectedLoadsToOtherCases(control);
            }

            mGeneratingCopies = false;
        }

        /// <summary>
        /// The units change is broadcast after the dialog closes, whatever the user chose in it.
        /// </summary>
        private void OnChangeUnits(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            UnitsDialog.ShowUnitsDialog();
            e.Handled = true;
            SendUnitsChange();
        }

        /// <summary>
        /// Increments displayed decimals globally and then broadcasts through the same path as a
        /// units change, so open views refresh their numbers.
        /// </summary>
        private void OnIncreasePrecision(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            UIUtilities.IncrementDecimals();
            e.Handled = true;
            SendUnitsChange();
        }

        /// <summary>
        /// Single funnel through which both the units and precision commands notify the controller.
        /// </summary>
        private void SendUnitsChange()
        {
            VA.Controller.UnitsChange();
        }

        /// <summary>
        /// No project-open check here; undo state is left entirely to the controller.
        /// </summary>
        private void OnUndo(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            VA.Controller.Undo();
            e.Handled = true;
        }

        private void OnRedo(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            VA.Controller.Redo();
            e.Handled = true;
        }

        /// <summary>
        /// Deletes the current selection through the controller. Unlike most handlers here, it logs
        /// no feature usage.
        /// </summary>
        private void OnDelete(object sender, ExecutedRoutedEventArgs e)
        {
            VA.Controller.DeleteSelected();
            e.Handled = true;
        }

        /// <summary>
        /// Chooses a find dialog to match the active view; the report view uses the frame's own
        /// find instead.
        /// </summary>
        private void OnFind(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);

            if (VA.Controller.IsProjectOpen)
            {
                FindDialog dlg = null;

                // The model and design dialogs receive ZoomToVisualAndSelect as their callback.
                // The result dialog also gets the visible result case.
                if (GraphicsViewport.IsActiveDesignView)
                {
                    dlg = new DesignFindDialog(this, this.TabbedWindowFrame.ZoomToVisualAndSelect);
                }
                else if (GraphicsViewport.IsActiveResultlView)
                {
                    dlg = new ResultFindDialog(this, this.TabbedWindowFrame.ZoomToVisualAndSelect, VAResultFilter.Filter.VisibleResultCase);
                }
                else if (GraphicsViewport.IsActiveModelView)
                {
                    dlg = new ModelFindDialog(this, this.TabbedWindowFrame.ZoomToVisualAndSelect);
                }
                else if (GraphicsViewport.IsActiveReport)
                {
                    // dlg stays null on this path, so the ShowDialog call below is skipped.
                    mTabbedWindowFrame.ReportFind();
                }

                if(dlg != null)
                {
                    dlg.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Applies the source stored by OnCopy. The design-group branch is tried first, and the
        /// member branch only when it does not return.
        /// </summary>
        private void OnFormatPainter(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);

            if (mFormatDesignGroup != null && BaseGraphics.ActiveViewType == IXRARIX.UI.Graphics.GraphicMode.Design)
            {
                List<DesignGroup> unSelectedGroups = new List<DesignGroup>();

                // If no design groups are visible, control falls through to the member branch
                // below.
                if (VA.Controller.Project.Design.DesignGroups.Where(x => x.VisibleForGraphics).Any())
                {
                    foreach (var group in VA.Controller.Project.Design.DesignGroups.Where(x => x.VisibleForGraphics))
                    {
                        if (group != mFormatDesignGroup)
                        {
                            unSelectedGroups.Add(group);
                        }
                    }

                    // The count excludes the source. For example, four visible groups including
                    // the source produce a message about 3 design group(s).
                    var result = MessageBox.Show("Copy design parameters from " + mFormatDesignGroup.Name + " to " + unSelectedGroups.Count().ToString() + " design group(s).", Controller<VAProject, Change>.ProductName, MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (result == MessageBoxResult.Yes)
                    {
                        VA.Controller.FormatPaintDesignGroups(mFormatDesignGroup, unSelectedGroups);
                    }

                    // Returns whether or not the user chose Yes, so a declined design paint never
                    // falls through to the member painter.
                    return;
                }

            }

            // Requires a stored member source and an active model view.
            if (mFormatPaintMember != null && GraphicsViewport.IsActiveModelView)
            {
                if (VA.Controller.Project.Model.Members.Where(x => x.VisibleForModelView).Any())
                {
                    var unSelectedMembers = new List<pMember>();

                    // Every visible member other than the source becomes a target.
                    foreach (var member in VA.Controller.Project.Model.Members.Where(x => x.VisibleForModelView))
                    {
                        if (member != mFormatPaintMember)
                        {
                            unSelectedMembers.Add(member);
                        }                        
                    }

                    var memberPainterDialog = new MemberPainterDialog(this, mFormatPaintMember, unSelectedMembers);

                    var result = memberPainterDialog.ShowDialog();

                    // ShowDialog returns a nullable bool; only an explicit true applies the
                    // painter, using the dialog's Data.
                    if (result != null && (bool)result == true)
                    {
                        VA.Controller.FormatPaintMembers(memberPainterDialog.Data);
                    }
                }
            }
        }

        /// <summary>
        /// Feature usage is logged only when the export dialog returns true.
        /// </summary>
        private void OnClipboardExchangeExport(object sender, ExecutedRoutedEventArgs e)
        {
            ClipboardExportDialog dlg = new ClipboardExportDialog(this);
            if (dlg.ShowDialog() == true)
            {
                LogUIFeatureUsage(e.Command);
            }
        }

        private void OnClipboardExchangeImport(object sender, ExecutedRoutedEventArgs e)
        {
            // The clipboard text is read before the dialog opens and passed to it.
            string data = Clipboard.GetText();
            ClipboardImportDialog dlg = new ClipboardImportDialog(this, data);
            if (dlg.ShowDialog() == true)
            {
                LogUIFeatureUsage(e.Command);
            }
        }
        #region Zoom and Pan Methods

        private void OnZoomToFit(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            this.TabbedWindowFrame.ZoomWindowToAll();
            e.Handled = true;
        }

        private void OnZoomIn(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            // Zoom in passes the reciprocal of the preference factor and zoom out passes the
            // factor itself. For example, a factor of 2 sends 0.5 for zoom in and 2 for zoom out.
            this.TabbedWindowFrame.ZoomWindow(1 / VAPreferences.GraphicZoomFactor.DoubleValue);
            e.Handled = true;
        }

        private void OnZoomOut(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            this.TabbedWindowFrame.ZoomWindow(VAPreferences.GraphicZoomFactor.DoubleValue);
            e.Handled = true;
        }

        /// <summary>
        /// Method to zoom to the object on the current window
        /// (Does not scroll)
        /// </summary>
        public void ZoomToObject(global::IXRARIX.Data.BaseData dataItem)
        {
            // Delegates to the tabbed frame for the current window.
            this.TabbedWindowFrame.ZoomToObject(dataItem);
        }

        /// <summary>
        /// Check to see if this dataItem is visible in the current graphic window
        /// Used by Delete All Command
        /// </summary>
        public bool IsVisibleForDelete(global::IXRARIX.Data.BaseData dataItem)
        {
            // Sticky notes are judged by the view they belong to. Any other item counts only in
            // model or design mode, and only when visible in graphics or in the find tool. Any
            // exception yields false, so that item is left out.
            try
            {
                var note = dataItem as StickeyNote;
                if(note != null)
                {
                    return IsNoteVisible(note);
                }
                else
                {
                    return (BaseGraphics.ActiveViewType == IXRARIX.UI.Graphics.GraphicMode.Model ||
                            BaseGraphics.ActiveViewType == IXRARIX.UI.Graphics.GraphicMode.Design) && (IsVisibleInGraphics(dataItem) || IsVisibleInFindTool(dataItem));
                }
            }
            catch
            {
                return false;
            }
        }

        private bool IsNoteVisible(StickeyNote note)
        {
            // An all-views note is always visible. A model, result or design note is visible only
            // when its mode is active. Any other note view returns false.
            switch(note.ViewType)
            {
                case StickeyNote.NoteView.AllViewsNote:
                    return true;
                case StickeyNote.NoteView.ModelViewNote:
                    return BaseGraphics.ActiveViewType == IXRARIX.UI.Graphics.GraphicMode.Model;
                case StickeyNote.NoteView.ResultViewNote:
                    return BaseGraphics.ActiveViewType == IXRARIX.UI.Graphics.GraphicMode.Results;
                case StickeyNote.NoteView.DesignViewNote:
                    return BaseGraphics.ActiveViewType == IXRARIX.UI.Graphics.GraphicMode.Design;
                default:
                    return false;
            }

        }

        private bool IsVisibleInFindTool(global::IXRARIX.Data.BaseData dataItem)
        {
            // With no find tool, nothing counts as visible through it.
            return (mFindTool != null ? mFindTool.IsObjectVisible(dataItem) : false);
        }

        private bool IsVisibleInGraphics(global::IXRARIX.Data.BaseData dataItem)
        {
            // A null item is treated as not visible.
            return (dataItem != null ? dataItem.IsGraphicsVisible : false);
        }

        private void OnPanLeft(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            // A negative percentage pans left and a positive one pans right; the vertical
            // component is zero. Unlike the zoom handlers, the pan handlers do not set Handled.
            this.TabbedWindowFrame.Pan(-VAPreferences.GraphicPanPercentage.DoubleValue, 0);
        }

        private void OnPanRight(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            this.TabbedWindowFrame.Pan(VAPreferences.GraphicPanPercentage.DoubleValue, 0);
        }

        private void OnPanUp(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            this.TabbedWindowFrame.Pan(0, -VAPreferences.GraphicPanPercentage.DoubleValue);
        }

        private void OnPanDown(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            this.TabbedWindowFrame.Pan(0, VAPreferences.GraphicPanPercentage.DoubleValue);
        }

        private void OnRotateAboutHoriz(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            //Convert from radians to degrees, and calculate desired angle based on degrees to angle ratio.
            double angle = (180 / Math.PI) * VAPreferences.GraphicRotationAngle.DoubleValue / 360;
            // Holding Shift or the Down arrow reverses the direction. The angle goes in the second
            // argument of Rotate.
            if (this.IsShiftKeyDown || Keyboard.IsKeyDown(Key.Down))
            {
                this.TabbedWindowFrame.Rotate(0, -angle);
            }
            else
            {
                this.TabbedWindowFrame.Rotate(0, angle);
            }
        }

        private void OnRotateAboutVert(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            //Convert from radians to degrees, and calculate desired angle based on degrees to angle ratio.
            double angle = (180 / Math.PI) * VAPreferences.GraphicRotationAngle.DoubleValue / 360;
            // Holding Shift or the Left arrow reverses the direction. Here the angle goes in the
            // first argument of Rotate.
            if (this.IsShiftKeyDown || Keyboard.IsKeyDown(Key.Left))
            {
                this.TabbedWindowFrame.Rotate(-angle, 0);
            }
            else
            {
                this.TabbedWindowFrame.Rotate(angle, 0);
            }
        }
        #endregion

        #region Project Manager
        private void OnGridManager(object sender, ExecutedRoutedEventArgs e)
        {
            if (VA.Controller.IsProjectOpen)
            {
                // Does nothing when no project is open.
                this.ProjectManager.GridInspector.AddOrRemoveGrids();
            }
        }
        #endregion

        #region Dockable Window Toggle Methods

        /// <summary>
        /// Method to show/hide the Project Manager tool window.
        /// </summary>
        private void OnToggleProjectManager(object sender, ExecutedRoutedEventArgs e)
        {
            Toggle(this.ProgramManagerTool);
        }

        private void OnToggleFindTool(object sender, ExecutedRoutedEventArgs e)
        {
            // When NoFindToolMode returns true, the toggle is skipped completely.
            if (FindTool.NoFindToolMode())
                return;
            Toggle(mFindToolParent);
        }

        /// <summary>
        /// Method to show/hide an auto hide tool window.
        /// </summary>
        /// <param name="window"></param>
        private static void Toggle(ToolWindow window)
        {
            // Does nothing without an open project or a window. A floating window is left as it
            // is. A docked window is auto-hidden, and a window in any other state is docked.
            if (VA.Controller.IsProjectOpen && window != null)
            {
                if (window.DockSite.FloatingDockHosts.Contains(window.DockHost))
                    return;
                if (window.State == DockingWindowState.Docked)
                {
                    window.AutoHide();
                }
                else
                {
                    window.Dock();
                }
            }
        }
        #endregion

        #region Action Methods
        private void OnZoomArea(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            // Starts an interactive zoom box in the tabbed frame.
            this.TabbedWindowFrame.StartZoomBox();
        }

        /// <summary>
        /// Sends a message to create a cut view from the current selection.
        /// </summary>
        private void OnCutViewFromSelected(object sender, ExecutedRoutedEventArgs e)
        {
            // Either the new cut plane or the active filter may be null; the plane is added only
            // when both exist.
            ICutPlane cutPlane = CutPlaneManager.Manager.CreateFromSelected();

            VAFilter filt = GraphicsViewport.ActiveGraphicFilter;
            if (filt != null && cutPlane != null)
            {
                filt.AddCutPlane(cutPlane);
            }
        }

        /// <summary>
        /// Tells our filter to ignore cut planes, we end up zooming to items without cut planes activated.
        /// </summary>
        private void OnToggleCutViews(object sender, ExecutedRoutedEventArgs e)
        {
            VAFilter filter = GraphicsViewport.ActiveGraphicFilter;
            if (filter != null)
            {
                // Flips the current IgnoreAll setting: ignoring turns off, and not ignoring turns
                // on.
                filter.IgnoreCutPlanes(!filter.CutPlaneFilter.IgnoreAll);
            }
        }

        private void OnInvertSelection(object sender, ExecutedRoutedEventArgs e)
        {
            LogUIFeatureUsage(e.Command);
            // Inverts the selection through the controller with no project-open check here.
            VA.Controller.InvertSelection();
        }
        #endregion
    }
}
