/*
 * Hosts the tabbed analysis pages: three 3D views (model, results, design) that share one
 * GraphicsViewport, plus the report, member graph, node graph and influence diagram pages. Every
 * tab switch goes through a SwitchTo method and then UpdateSelectedIndex. That step sets the
 * viewport's mode, stops any animation and broadcasts a ViewTypeChange through the delegate given
 * to SetChangeDelegate. Incoming changes arrive at OnChange, which recomputes which tabs are
 * visible and passes the change to the viewport and every page. OnChange skips changes while the
 * control itself is moving the tab selection. The rest forwards zoom, pan, rotate, print and
 * clipboard requests to the current tab, builds context menus just in time and composes
 * high-resolution snapshots of the viewport.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Preferences;
using IXRARIX.FEA;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Structure;
using IXRARIX.VisualAnalysis.Dialogs;
using IXRARIX.VisualAnalysis.Graphics;
using IXRARIX.VisualAnalysis.Management;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IXRARIX.VisualAnalysis;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Data.Loads;
using Ab3d.Controls;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using Ab3d.Utilities;

namespace IXRARIX.VisualAnalysis
{
    public partial class TabbedWindowFrame : UserControl
    {
        /// <summary>
        /// The one 3D viewport shared by the model, result and design views; each receives it
        /// through SetView, and the view whose tab is shown adopts it.
        /// </summary>
        GraphicsViewport mGraphicController;
        /// <summary>
        /// Starts as a no-op lambda so UpdateSelectedIndex can broadcast before SetChangeDelegate
        /// has run; afterwards it carries ViewTypeChange messages outward.
        /// </summary>
        Action<Change> mBroadCaster;
        /// <summary>
        /// Backing list for GetContextMenu, reused and rebuilt on every read.
        /// </summary>
        List<FrameworkElement> mContextMenuItems;
        AnimationData mAnimatingData;

        public TabbedWindowFrame()
        {
            DataContext             = this;
            // Created before InitializeComponent so the viewport already exists while the XAML
            // children are built; the SetView calls must come after InitializeComponent, which
            // creates mModelView and the other named pages.
            mGraphicController      = new GraphicsViewport();
            InitializeComponent();

            mBroadCaster            = x => { };
            
            // give pointers to all of our 
            mModelView.SetView(mGraphicController);
            mResultView.SetView(mGraphicController);
            mDesignView.SetView(mGraphicController);

            mContextMenuItems       = new List<FrameworkElement>();
            // The model tab is index 0 and is shown first, so the model view takes the viewport at
            // start-up.
            mModelView.AdoptView();
            SizeChanged             += TabbedWindowFrame_SizeChanged;
        }

        void TabbedWindowFrame_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes reach the viewport only once it has loaded; earlier resize events are
            // dropped.
            if (mGraphicController.IsLoaded)
            {
                mGraphicController.WindowSizeChanged(sender, e);
            }
        }

        /// <summary>
        /// The assertion rejects a null delegate before it replaces the no-op default.
        /// </summary>
        public void SetChangeDelegate(Action<Change> broadCastChange)
        {
            Debugging.AssertObject(broadCastChange, "change delegate sent to TabbedWindowFrame");
            mBroadCaster = broadCastChange;
        }
        
        /// <summary>
        /// True only while UpdateIndex sets the tab selection from code; any change that reaches
        /// OnChange in that window is ignored.
        /// </summary>
        bool MyOwnChangeMessage = false;
        internal void OnChange (Change change)
        {
            // don't overreact to passing myself a message
            if (MyOwnChangeMessage)
                return;

            // A newly created report selects the report tab (index 3), and the method then
            // continues with the normal refresh of every page.
            if (change.Type == ChangeType.ReportCreated)
                SwitchToReportView(true);   // should switch then fall into general update below

            // Tab visibility is recomputed on every change, before the pages update, because it
            // depends on results, node selection and the visible result case, any of which the
            // change may have altered.
            SetupTabVisibility();
            mGraphicController.OnChange(change);
            mModelView.OnChange(change);
            mResultView.OnChange(change);
            mDesignView.OnChange(change);
            mReportView.OnChange(change);
            mAnalysisStatusPage.OnChange(change);
            mDesignStatusPage.OnChange(change);
        }

        /// <summary>
        /// The member graph tab shows when an open project has at least one member, but it stays
        /// disabled until results exist. The influence diagram tab shows only when results exist
        /// and some moving load case has the same name as the visible result case's parent; a null
        /// parent compares as a null name.
        /// </summary>
        void SetupTabVisibility ()
        {
            // hide any result graphs when there are none to show
            mMemberGraphTab.Visibility      = VA.Controller.IsProjectOpen && VA.Controller.Project.Model.Members.Count() > 0 ? Visibility.Visible : Visibility.Collapsed;
            mMemberGraphTab.IsEnabled       = HaveResults;
            // The node graph tab needs all of these: results exist, the active mode is Results or
            // NodeGraph, the visible result case is a time-step case, and exactly one node is
            // selected. For example, selecting two nodes hides it.
            mNodeGraphTab.Visibility        = (HaveResults && (BaseGraphics.ActiveViewType == GraphicMode.Results || BaseGraphics.ActiveViewType == GraphicMode.NodeGraph)
                                                    && VAResultFilter.Filter.VisibleResultCase != null && VAResultFilter.Filter.VisibleResultCase.ResultCaseType == ResultCaseType.TimeStep && VA.Controller.Project.SelectedNodes().Count() == 1) ? Visibility.Visible : Visibility.Collapsed;
            
            // only show influence diagram for moving load cases.
            mInfluenceDiagramTab.Visibility = (HaveResults && VAResultFilter.Filter.VisibleResultCase != null
                                                    && VA.Controller.Project.LoadManager.MovingLoadCases.Count(mc => mc.Name == VAResultFilter.Filter.VisibleResultCase.Parent?.Name) > 0) ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Each of the three commands is offered the key in the tunnelling preview phase,
            // before the base handler and the focused child see it.
            UICommands.ZoomToFit.HandleIf(this, e);
            UICommands.ZoomArea.HandleIf(this, e);
            UICommands.CreateNodeLoad.HandleIf(this, e);
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Toggles picture view.
        /// </summary>
        public void TogglePictureView()
        {
            // ActiveGraphicView is null on tabs 3 to 6, so the toggles, zooms and Escape on the
            // view do nothing there.
            if (ActiveGraphicView != null)
                ActiveGraphicView.TogglePictureView();
        }

        /// <summary>
        /// Toggles the highlight mode.
        /// </summary>
        public void ToggleHighlightMode()
        {
            if (ActiveGraphicView != null)
                ActiveGraphicView.ToggleHighlightMode();
        }

        /// <summary>
        /// Pastes the clipboard image to the report.
        /// </summary>
        /// <param name="imageName">Name of the image.</param>
        public void ReportPasteClipboard(string imageName)
        {
            ReportView.PasteClipboard(imageName);
        }

        /// <summary>
        /// Performs a search/replace on the report.
        /// </summary>
        internal void ReportFind()
        {
            mReportView.OnFind();
        }

        /// <summary>
        /// Copies the image to clipboard.
        /// </summary>
        public void CopyImageToClipboard()
        {
            // Only tabs 0 to 2 go through the viewport snapshot. On other tabs the member graph
            // copies itself when it is the active mode, and any other tab copies nothing.
            if (ActiveGraphicView != null)
            {
                try
                {
                    // The clipboard is cleared first, so if rendering or SetImage throws, the
                    // empty catch leaves it empty rather than holding an older image.
                    Clipboard.Clear();
                    Clipboard.SetImage(getDXViewBitmap());
                }
                catch { }
            }
            else if (BaseGraphics.ActiveViewType == GraphicMode.MemberGraph)
                mMemberView.CopyToClipboard();
        }

        /// <summary>
        /// Copies the Text to clipboard.
        /// </summary>
        public void CopyTextToClipboard()
        {
            // Passes a tab character to the report's copy routine.
            if (mReportView != null)
                mReportView.CopyTextToClipboard('\t');
        }

        public Ab3d.Cameras.TargetPositionCamera CurrentCamera
        {
            get { return mGraphicController.mCamera; }
        }

        /// <summary>
        /// Resets the UI... used after resetting the project
        /// </summary>
        public void ResetUI()
        {
            mGraphicController.InvalidateVisual();

            // get current first
            LoadCase visibleSC      = VAModelFilter.Filter.VisibleServiceCase;
            // The visible service case is read before ResetVisibleCase clears it and is written
            // back only after LoadAllVisuals, so the reset and reload run with a cleared filter
            // and the user's choice still survives.
            VAModelFilter.Filter.ResetVisibleCase();

            // Setting index 0 raises the tab selection handler, which switches to the model view
            // if another tab was showing.
            mTabControl.SelectedIndex  = 0;
            mGraphicController.LoadAllVisuals();

            // restore current service load
            VAModelFilter.Filter.VisibleServiceCase  = visibleSC;
        }

        public bool HaveResults
        {
            // True when the project holds at least one result.
            get { return VA.Controller.Project.Results.Count() > 0; }
        }

        public int SelectedIndex
        {
            get { return mTabControl.SelectedIndex; }
        }

        void UpdateSelectedIndex(GraphicMode newMode)
        {
            if (mGraphicController == null)
                return;

            // Captured before UpdateGraphicViewType so the broadcast carries both the previous and
            // the new mode.
            GraphicMode old = BaseGraphics.ActiveViewType;
            mGraphicController.UpdateGraphicViewType(newMode);
            if (mGraphicController != null && mGraphicController.Animating)
                mGraphicController.StopAnimating(false);

            // ActiveGraphicView follows SelectedIndex at the time of the call. When the user
            // picked the tab, it is already the new tab's view, which the SwitchTo method adopts
            // again right after this. On tabs 3 to 6 it is null and nothing is released.
            if (ActiveGraphicView != null)
                ActiveGraphicView.ReleaseView();
            
            mBroadCaster(new ViewTypeChange(newMode, old));
        }
        
        internal void ZoomWindowToAll()
        {
            mGraphicController.ZoomToVisibleExtents();
        }

        internal void ZoomToVisualAndSelect(IXRARIX.UI.Graphics.BaseVisual3D visual)
        {
            mGraphicController.ZoomToVisual(visual, true);
        }

        internal void ZoomWindow(double percentage)
        {
            mGraphicController.ZoomBy(percentage);
        }

        internal void ZoomToObject(BaseData dataItem)
        {
            // Needs both a 3D view on screen and an item to zoom to; otherwise it does nothing.
            if (ActiveGraphicView != null && dataItem != null)
                ActiveGraphicView.ZoomToObject(dataItem);
        }

        internal void StartZoomBox()
        {
            if (ActiveGraphicView != null)
                ActiveGraphicView.StartZoomBox();
        }

        internal void Pan (double horizontalPercentage, double verticalPercentage)
        {
            mGraphicController.Pan(horizontalPercentage, verticalPercentage);   
        }

        internal void Rotate (double leftRightPercentage, double topBottomPercentage)
        {
            mGraphicController.Rotate(leftRightPercentage, topBottomPercentage);
        }

        internal void Escape()
        {
            if (ActiveGraphicView != null)
                ActiveGraphicView.Escape();

            if (mGraphicController.Animating == true)
                mGraphicController.StopAnimating(false);
        }

        public BaseView ActiveGraphicView
        {
            // Only the 3D tabs (0 model, 1 results, 2 design) map to a view; every other index,
            // including -1, gives null.
            get { return SelectedIndex == 0 ? mModelView : (SelectedIndex == 1 ? mResultView : SelectedIndex == 2 ? mDesignView : null); }
        }

        /// <summary>
        /// Looks up a page by mode rather than tab index and covers all seven pages; any other mode
        /// gives null.
        /// </summary>
        public UserControl GetView(GraphicMode mode)
        {
            if (mode == GraphicMode.Model)
                return mModelView;

            if (mode == GraphicMode.Results)
                return mResultView;

            if (mode == GraphicMode.Design)
                return mDesignView;

            if (mode == GraphicMode.ReportView)
                return mReportView;

            if (mode == GraphicMode.MemberGraph)
                return mMemberView;

            if (mode == GraphicMode.NodeGraph)
                return mNodeView;

            if (mode == GraphicMode.InfluenceDiagram)
                return mInfluenceDiagram;

            return null;
        }

        public UserControl ActiveView
        {
            // Extends the index lookup to the report (3) and the member graph (4); index 5 and
            // above, and -1, give null.
            get { return SelectedIndex == 0 ? mModelView : (SelectedIndex == 1 ? mResultView : SelectedIndex == 2 ? mDesignView : SelectedIndex == 3 ? mReportView : SelectedIndex == 4 ? mMemberView : SelectedIndex == 5 ? (UserControl)null : null); }
        }

        public MemberView MemberGraphView
        {
            get { return mMemberView;  }
        }

        public NodeView NodeGraphView
        {
            get { return mNodeView; }
        }

        public InfluenceDiagram InfluenceDiagram
        {
            get { return mInfluenceDiagram; }
        }

        public GraphicsViewport GraphicController
        {
            get { return mGraphicController; }
        }

        public void PrintPreviewCurrentView()
        {
            // The tab index, not the mode, picks the page. Index 3, the report, has no preview and
            // does nothing. Any index outside 0 to 6, such as -1 with no tab selected, throws.
            switch (SelectedIndex)
            {
                case 0: mModelView.PrintPreview(); break;
                case 1: mResultView.PrintPreview(); break;
                case 2: mDesignView.PrintPreview(); break;
                case 3: break; // report... Should not have context menu
                case 4: mMemberView.PrintPreview(); break;
                case 5: mNodeView.PrintPreview(); break;
                case 6: mInfluenceDiagram.PrintPreview(); break;
                default: throw new NotImplementedException();
            }
        }

        public void PrintCurrentView()
        {
            // Uses the same index mapping as PrintPreviewCurrentView, except that the report tab
            // prints.
            switch (SelectedIndex)
            {
                case 0: mModelView.Print(); break;
                case 1: mResultView.Print(); break;
                case 2: mDesignView.Print(); break;
                case 3: mReportView.Print(); break;
                case 4: mMemberView.Print(); break;
                case 5: mNodeView.Print(); break;
                case 6: mInfluenceDiagram.Print(); break;
                default: throw new NotImplementedException();
            }
        }
        
        public void AnimateResultsView(AnimationData data)
        {
            // The viewport starts the layer animation, and the data is kept in mAnimatingData.
            mGraphicController.AnimateResultLayers(data);
            mAnimatingData = data;
        }

        void SwitchToModelView(bool updateIndex = false)
        {
            // Order: the mode change is broadcast first, then the model view takes the viewport,
            // then the viewport loads the model layers. The tab index is set last, and only for
            // code-driven switches; when the tab handler calls this, the index is already correct.
            UpdateSelectedIndex(GraphicMode.Model);
            mModelView.AdoptView();
            mGraphicController.UpdateLayers(GraphicMode.Model);

            if (updateIndex)
                UpdateIndex(0);
        }

        void SwitchToResultView(bool updateIndex = false)
        {
            UpdateSelectedIndex(GraphicMode.Results);

            // Before the result layers load, the first result is made visible if the filter's
            // visible result case is unset or no longer among the project's results. With no
            // results the filter is left as it is.
            if (VA.Controller.Project.Results.Any())
            {
                // first check if there's a visible result
                if (VAResultFilter.Filter.VisibleResultCase == null || !VA.Controller.Project.Results.Contains(VAResultFilter.Filter.VisibleResultCase))
                    VAResultFilter.Filter.VisibleResultCase = VA.Controller.Project.Results.First();
            }
            mResultView.AdoptView();
            mGraphicController.UpdateLayers(GraphicMode.Results);

            if (updateIndex)
                UpdateIndex(1);
        }

        void SwitchToDesignView(bool updateIndex = false)
        {
            UpdateSelectedIndex(GraphicMode.Design);
            mDesignView.AdoptView();
            mGraphicController.UpdateLayers(GraphicMode.Design);

            if (updateIndex)
                UpdateIndex(2);
        }

        public void SwitchToReportView(bool updateIndex = false)
        {
            // The report, member graph, node graph and influence diagram switches only change the
            // mode; they neither adopt the 3D viewport nor reload its layers.
            UpdateSelectedIndex(GraphicMode.ReportView);

            // When tab 3 was not already selected, UpdateIndex raises OnTabSelectionChange, which
            // calls this method again without updateIndex, so UpdateSelectedIndex and its
            // broadcast run a second time.
            if (updateIndex)
                UpdateIndex(3);
        }

        public void SwitchToMemberPlot(bool updateIndex = false)
        {
            UpdateSelectedIndex(GraphicMode.MemberGraph);
            if (updateIndex)
                UpdateIndex(4);
        }

        public void SwitchToNodePlot(bool updateIndex = false)
        {
            UpdateSelectedIndex(GraphicMode.NodeGraph);
            if (updateIndex)
                UpdateIndex(5);
        }

        public void SwitchToInfluenceDiagram(bool updateIndex = false)
        {
            UpdateSelectedIndex(GraphicMode.InfluenceDiagram);
            if (updateIndex)
                UpdateIndex(6);
        }

        public RenderTargetBitmap getDXViewBitmap()
        {
            // The saved cursor is restored on both return paths at the end.
            Cursor save                 = Mouse.OverrideCursor;
            Mouse.OverrideCursor        = Cursors.Wait;
            RenderTargetBitmap bitmap   = null;
            BitmapSource source         = null;

            // the control bitmap is 96dpi.  Create higher res version to enable printing.
            try
            {
                // DXEngine can only render images up to the size of your windows desktop size.
                // So, for larger resolutions, force it to 96 dpi... bummer!
                double resolution   = UserPreferences.GraphicPrintResolution.DoubleValue;
                // For a 300 dpi preference, scalar = 300 / 96 = 3.125. An 800×600 viewport then
                // gets a 2500×1875 target bitmap tagged 300 dpi, while RenderToBitmap receives the
                // unscaled 800×600 size with 300 dpi.
                double scalar       = resolution / 96;
                source              = mGraphicController.mDXViewportView.RenderToBitmap((int)mGraphicController.ActualWidth, (int)mGraphicController.ActualHeight, -1, resolution, resolution);
                bitmap              = new RenderTargetBitmap((int)(mGraphicController.ActualWidth * scalar), (int)(mGraphicController.ActualHeight * scalar), resolution, resolution, PixelFormats.Pbgra32);
            }
            catch // if failed to render, do it again without extra resolution...
            {
                try
                {
                    // Fallback pass at 96 dpi, where the scalar is effectively 1 and both buffers
                    // match the viewport's pixel size.
                    source              = mGraphicController.mDXViewportView.RenderToBitmap((int)mGraphicController.ActualWidth, (int)mGraphicController.ActualHeight, -1, 96, 96);
                    bitmap              = new RenderTargetBitmap((int)(mGraphicController.ActualWidth), (int)(mGraphicController.ActualHeight), 96, 96, PixelFormats.Pbgra32);
                }
                catch
                {
                    // Last resort: source comes from a plain control capture, but bitmap stays
                    // null, so the check below fails and the method returns null.
                    source              = getControlBitmap(ActiveGraphicView);   
                }
}

            // Both buffers are required: bitmap is the canvas composed below, and source holds the
            // DX-rendered image.
            if (bitmap != null && source != null)
            {
                // then render the dx engine to that back buffer
                mGraphicController.mDXViewportView.Visibility = Visibility.Hidden;
                // The DX viewport is hidden for this pass so the rest of the viewport's WPF
                // content draws without it, and it is made visible again straight after. The DX
                // image is then layered on as an Image, and the text and notes canvases go last so
                // they sit above it.
                bitmap.Render(mGraphicController);
                mGraphicController.mDXViewportView.Visibility = Visibility.Visible;

                // any controls drawn directly on the images will be hidden because it renders directly, so we need to output those too
                Image overlayControls = new Image();
                overlayControls.Source = source;
                // Measure and Arrange give the newly created Image a size and place it at the
                // origin; an element that was never laid out draws nothing into a
                // RenderTargetBitmap.
                overlayControls.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));     // magic, required to set the DesiredSize value
                overlayControls.Arrange(new Rect(0, 0, overlayControls.DesiredSize.Width, overlayControls.DesiredSize.Height));
                bitmap.Render(overlayControls);
                bitmap.Render(mGraphicController.mTextDrawingCanvas);
                bitmap.Render(mGraphicController.mNotesDrawingCanvas);

                Mouse.OverrideCursor    = save;
                return bitmap;
            }
            Mouse.OverrideCursor        = save;
            return null;
        }

        /// <summary>
        /// Captures any control at the print resolution. For example, at 300 dpi a control 800.4
        /// wide gives 800.4 × 3.125 + 0.5 = 2501.75, truncated to 2501. The +0.5 rounds to the
        /// nearest pixel, and the bitmap's dpi of 96 × 3.125 = 300 keeps the physical size
        /// unchanged.
        /// </summary>
        public RenderTargetBitmap getControlBitmap(Control control)
        {
            Cursor save                 = Mouse.OverrideCursor;
            Mouse.OverrideCursor        = Cursors.Wait;
            double resolution           = UserPreferences.GraphicPrintResolution.DoubleValue;
            double scalar               = resolution / 96;
            RenderTargetBitmap rtb      = new RenderTargetBitmap((int)(control.ActualWidth * scalar + 0.5), (int)(control.ActualHeight * scalar + 0.5),
                                            96d * scalar, 96d * scalar, PixelFormats.Pbgra32);

           rtb.Render(control);
           Mouse.OverrideCursor         = save;
           return rtb;
        }

        #region MenuHandlers

        /// <summary>
        /// Static, so all instances share it; holds the mouse position, relative to the active 3D
        /// view, from when the last context menu opened.
        /// </summary>
        static public Point ContextMenuLocation;
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ContextMenuLocation         = Mouse.GetPosition(ActiveGraphicView);
            // While animating, the animation stops and the frame's own menu (Help and a separator)
            // replaces the view's menu.
            if (mGraphicController.Animating == true)
            {
                mGraphicController.StopAnimating(true);
                ContextMenu cm = ContextMenu;
                cm.Items.Clear();
                foreach (FrameworkElement item in GetContextMenu)
                    cm.Items.Add(item);

                ContextMenu.IsOpen = true;
                ContextMenu.StaysOpen = true;
            }
            else if (ActiveGraphicView != null && ActiveGraphicView.GetContextMenu != null)
            {
                // Otherwise the active view's items are copied into the menu; with no 3D view on
                // screen the menu is simply emptied.
                ContextMenu cm = ContextMenu;
                cm.Items.Clear();
                foreach (FrameworkElement item in ActiveGraphicView.GetContextMenu)
                    cm.Items.Add(item);

                ContextMenu.IsOpen = true;
                ContextMenu.StaysOpen = true;
            }
            else if (ActiveGraphicView == null)
                ContextMenu.Items.Clear();
        }
        
        /// <summary>
        /// Gets the context menu.  This has to happen just in time for #¿%@@$#* lame context menu handling
        /// </summary>
        /// <value>The get context menu.</value>
        public List<FrameworkElement> GetContextMenu
        {
            get
            {
                // Each read clears the shared list and rebuilds it with a fresh Help item and
                // separator, so anything AddToMenuIfAvailable appended earlier is dropped by the
                // next read. Inserting at index 0 and then 1 gives the same order as appending.
                mContextMenuItems.Clear();
                int index = 0;
                mContextMenuItems.Insert(index++, new MenuItem() { Command = UICommands.Help });
                mContextMenuItems.Insert(index++, new Separator());
                return mContextMenuItems;
            }
        }

        // safe way to add a new button to the menu
        protected void AddToMenuIfAvailable (System.Windows.Input.RoutedUICommand command)
        {
            // Appends a new item bound to the command to the end of the shared list, after the
            // Help entry and separator, until the next GetContextMenu read clears it.
            MenuItem item   = new MenuItem();
            item.Command    = command;
            mContextMenuItems.Add(item);
        }
        #endregion
        #region UIEvents

        private void OnTabSelectionChange(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so selection changes from selectors
            // nested inside the pages also arrive here; only the tab control's own changes are
            // handled.
            if (sender == mTabControl)
            {
                // The tab index is cast straight to GraphicMode, so the tab order must match the
                // enum numbering (Model 0 through InfluenceDiagram 6, as the UpdateIndex calls
                // show); any other value throws.
                switch ((GraphicMode)mTabControl.SelectedIndex)
                {
                    case GraphicMode.Model:
                        {
                            SwitchToModelView();
                            break;
                        }

                    case GraphicMode.Results:
                        {
                            SwitchToResultView();
                            break;
                        }

                    case GraphicMode.Design:
                        {
                            SwitchToDesignView();
                            break;
                        }

                    case GraphicMode.ReportView:
                        {
                            SwitchToReportView();
                            break;
                        }

                    case GraphicMode.MemberGraph:
                        {
                            SwitchToMemberPlot();
                            break;
                        }

                    case GraphicMode.NodeGraph:
                        {
                            SwitchToNodePlot();
                            break;
                        }

                    case GraphicMode.InfluenceDiagram:
                        {
                            SwitchToInfluenceDiagram();
                            break;
                        }

                    default: throw new NotImplementedException("New tab?");
                }
            }
        }

        private void UpdateIndex(int index)
        {
            // Setting SelectedIndex raises the selection handler synchronously, so the switch and
            // its broadcast happen while the flag is set, and OnChange ignores them.
            MyOwnChangeMessage = true;
            mTabControl.SelectedIndex = index;
            MyOwnChangeMessage = false;
        }
        #endregion
    }

    /// <summary>
    /// A Window-type change sent by UpdateSelectedIndex on every view switch, carrying the new mode
    /// and the one it replaced.
    /// </summary>
    public class ViewTypeChange : Change
    {
        public readonly GraphicMode Mode;
        public readonly GraphicMode PreviousMode;

        public ViewTypeChange(GraphicMode mode, GraphicMode previous): base(ChangeType.Window)
        {
            Mode = mode;
            PreviousMode = previous;
        }
    }
}
