/*
 * Turns mouse and keyboard input on a 3D graphics view into hover highlighting, fly-over balloon
 * tips, snapped cursor coordinates, zooming, box and circle selection, Tab cycling through nearby
 * objects, and a context menu, all acting on the GraphicsViewport handed in through SetView.
 * GetHits is the core: it hit-tests the view cube and then the main viewport into mHitTestResult,
 * reorders the hits, and fills in a snapped world point for the top hit. The mouse handlers call
 * GetHits and then read index 0 of that list. mLastHitTestResult keeps what the previous mouse
 * move highlighted, so the next move can undo it. SetView must run before any input arrives,
 * because nearly every handler and wrapper property dereferences mView.
 */
using Ab3d.Cameras;
using Ab3d.Common.Cameras;
using Ab3d.Visuals;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.UI.Graphics;
using BaseVisual3D = IXRARIX.UI.Graphics.BaseVisual3D;
using IXRARIX.UI.Graphics.Grids;
using IXRARIX.UI.Graphics.Objects;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualAnalysis.Data;
using IXRARIX.VisualAnalysis.Data.Design;
using IXRARIX.VisualAnalysis.Data.Results;
using IXRARIX.VisualAnalysis.Management;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point3D = System.Windows.Media.Media3D.Point3D;
using System.Windows.Media.Imaging;
using IXRARIX.VisualAnalysis.Data.Structure;

namespace IXRARIX.VisualAnalysis.Graphics
{
    public partial class BaseView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The viewport that every handler and wrapper property forwards to; it is null until
        /// SetView assigns it.
        /// </summary>
        protected GraphicsViewport mView;
        /// <summary>
        /// Escape resets this drag anchor to null; derived views read and set it.
        /// </summary>
        protected Point3D? mStartDragPoint = null;
        /// <summary>
        /// Screen position of the last press. Box zoom and box selection use it as the first
        /// corner, and circle selection uses it as the centre.
        /// </summary>
        protected Point mMouseDownPoint;
        /// <summary>
        /// OnMouseDown sets this to true unless a note title is being dragged, and OnMouseUp sets
        /// it back to false.
        /// </summary>
        protected bool mMouseDownPointRecorded;
        /// <summary>
        /// World location under the cursor. It drives the coordinate display and, through
        /// IsSameLocation, lets Tab cycling detect whether the mouse has moved.
        /// </summary>
        protected readonly ChangingPoint mMouseCurrentLocation;

        /// <summary>
        /// Reused list that GetContextMenu clears and refills on every read.
        /// </summary>
        protected List<FrameworkElement> mContextMenuItems;

        /// <summary>
        /// Hits highlighted by the previous mouse move, kept so the next move can restore their
        /// material or note highlight. OnChange drops entries whose visuals were removed or
        /// modified.
        /// </summary>
        protected List<HitResult> mLastHitTestResult;
        /// <summary>
        /// Hits from the most recent GetHits call. The list is cleared at the start of every call,
        /// and after post-processing its first entry is the primary hit carrying the snapped point.
        /// </summary>
        protected List<HitResult> mHitTestResult;

        /// <summary>
        /// Backing field for View. AdoptView and ReleaseView set and clear it, independently of
        /// mView.
        /// </summary>
        private GraphicsViewport mViewportCntrl;
        /// <summary>
        /// Set by StartZoomBox. While it is true, every mouse press starts a screen box, and the
        /// next plain left-button release zooms to that box and clears the flag.
        /// </summary>
        private bool mZoomBoxActive;

        /// <summary>
        /// Value returned by the base ActiveFilter; derived views may override ActiveFilter to
        /// supply another filter.
        /// </summary>
        private readonly VAFilter mMeFilter;

        /// <summary>
        /// Shift state captured on a left or right press. The matching release reads it to choose
        /// selection over zooming.
        /// </summary>
        private bool shiftKeyOnMouseDown;

        /// <summary>
        /// Up to ten objects nearest the Tab origin, ordered nearest first.
        /// </summary>
        private List<BaseData> mCurrentTabHits;
        /// <summary>
        /// One-based position in mCurrentTabHits of the object the next Tab press selects;
        /// SetTabData sets it to 1 and UnselectAll sets it to 0.
        /// </summary>
        private int mTabCount;
        /// <summary>
        /// Point the current Tab list was built around; a changed cursor location forces a rebuild.
        /// </summary>
        private IPoint3D mTabOrigin;


        /// <summary>
        /// The numeric values matter. When a letter or digit key is held, the sort in GetHits puts
        /// higher values first: ShapeAdorner (10), Shape (5), Note (4), Grid (3), ViewCube (1),
        /// InfinitePlane (0).
        /// </summary>
        protected enum HitType
        {
            InfinitePlane = 0, ViewCube = 1, Grid = 3, Shape = 5, ShapeAdorner = 10, Note = 4
        }

        /// <summary>
        /// One classified hit: the ray result if there is one, the object hit, its category, and
        /// the snapped world point that GetHits fills in for the top entry.
        /// </summary>
        protected class HitResult
        {
            public HitType Type;
            public object HitObject;

            /// <summary>
            /// Both fields may be null. A note hit has neither, and the parameterless constructor
            /// with the Ray setter supplies only the ray.
            /// </summary>
            private RayMeshGeometry3DHitTestResult mRay;
            private VABaseVisual3D mShape;
            /// <summary>
            /// Holds the default point until GetHits assigns it. Only index 0 of mHitTestResult
            /// gets an assigned value.
            /// </summary>
            public Point3D SnappedPointHit;

            /// <summary>
            /// Used for note hits and by the hit-test callbacks, which set the fields afterwards.
            /// </summary>
            public HitResult()
            { }

            /// <summary>
            /// Used when the ray struck a child part such as a line segment or an instance.
            /// HitObject becomes the owning shape, so duplicate checks compare owners rather than
            /// parts.
            /// </summary>
            public HitResult(RayMeshGeometry3DHitTestResult ray, VABaseVisual3D shape)
            {
                mRay = ray;
                mShape = shape;
                HitObject = shape;
                Type = HitType.Shape;
            }

            /// <summary>
            /// Prefers the owner passed to the constructor, then falls back to the ray's visual. It
            /// returns null when neither is a VABaseVisual3D.
            /// </summary>
            public VABaseVisual3D Shape
            {
                get
                {
                    if (mShape != null)
                        return mShape;
                    else if (mRay != null)
                    {
                        return mRay.VisualHit as VABaseVisual3D;
                    }
                    return null;
                }
            }

            /// <summary>
            /// Available only from a ray, so hits built without one report no cube.
            /// </summary>
            public ViewCube Cube
            {
                get
                {
                    if (mRay != null)
                        return mRay.VisualHit as ViewCube;
                    return null;
                }
            }

            /// <summary>
            /// Write-only. It asserts the ray is non-null before storing it.
            /// </summary>
            public RayMeshGeometry3DHitTestResult Ray
            {
                set
                {
                    Debugging.AssertObject(value, "Null ray");
                    mRay = value;
                }
            }

            /// <summary>
            /// World-space intersection of the ray. A hit without a ray, such as a note, yields the
            /// default point.
            /// </summary>
            public Point3D PointHit
            {
                get
                {
                    if (mRay != null)
                        return mRay.PointHit;
                    return default(Point3D);
                }
            }
        }

        /// <summary>
        /// DataContext is the control itself, so the XAML binds to members such as View. mView
        /// stays null until SetView is called.
        /// </summary>
        public BaseView()
        {
            mCurrentTabHits = new List<BaseData>();
            mView = null;
            mMouseCurrentLocation = new ChangingPoint(true);
            // Whenever the location raises Changed, MouseLocationChanged runs with its NiceString
            // text, so any coordinate readout follows the cursor.
            mMouseCurrentLocation.Changed += (s, e) => UICommands.MouseLocationChanged.Execute(this.mMouseCurrentLocation.NiceString, this);
            mLastHitTestResult = new List<HitResult>();
            mHitTestResult = new List<HitResult>();
            mContextMenuItems = new List<FrameworkElement>();
            this.DataContext = this;
            this.InitializeComponent();
            // Focusable lets Tab and Escape key-ups reach this control; OnPreviewMouseDown moves
            // keyboard focus here on every press.
            this.Focusable = true;
        }

        /// <summary>
        /// Tab is left unhandled so the event continues, while Escape is marked handled. The base
        /// handler runs in both cases.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            e.Handled = false;
            if (e.Key == Key.Tab)
            {
                // The control takes keyboard focus back before cycling, so the next Tab key-up is
                // also delivered here.
                Keyboard.Focus(this);
                HandleTabSelection();
            }

            else if (e.Key == Key.Escape)
            {
                Escape();
                e.Handled = true;
            }
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Thin wrappers over mView; each throws NullReferenceException if SetView has not run.
        /// </summary>
        protected Viewport3D mMainViewport
        {
            get { return this.mView.MainViewport; }
        }

        protected Viewport3D mCubeViewport
        { get { return this.mView.mViewCubeViewport; } }

        protected RubberBanding mRubberBanding
        { get { return this.mView.RubberBanding; } }

        protected Canvas mRubberbandingScreenCanvas
        { get { return this.mView.RubberbandingScreenCanvas; } }

        /// <summary>
        /// True while a rubber band of any kind or a note title is being dragged.
        /// </summary>
        public bool DraggingAnything
        {
            get { return this.mRubberBanding.DraggingAnything || this.mView.DraggingTitle; }
        }

        /// <summary>
        /// Draw mode is reset only when nothing is being dragged, so a first Escape during a drag
        /// cancels just the drag. The note popup, cursor override and rubber banding are cleared in
        /// every case.
        /// </summary>
        public virtual void Escape()
        {
            if (!this.mRubberBanding.DraggingAnything)
            {
                VAModelFilter.Filter.DrawMode = DrawMode.DRAW_NOTHING;
            }
            this.mView.CloseNotePopup();
            Mouse.OverrideCursor = null;
            mRubberBanding.EndRubberBanding();
            mStartDragPoint = null;
        }

        /// <summary>
        /// Derived views return true to let grid point visuals register as Grid hits in
        /// HitTestResultCall.
        /// </summary>
        protected virtual bool WantGridAdorners { get { return false; } }

        /// <summary>
        /// Must be called before any input or wrapper access; it does not raise PropertyChanged.
        /// </summary>
        public void SetView(GraphicsViewport view)
        {
            this.mView = view;
        }

        /// <summary>
        /// Publishes mView as the bindable View and notifies bindings; ReleaseView undoes both.
        /// </summary>
        public virtual void AdoptView()
        {
            this.View = mView;
            OnPropertyChanged("View");
        }

        public virtual void ReleaseView()
        {
            this.View = null;
            OnPropertyChanged("View");
        }

        public GraphicsViewport View
        {
            get { return this.mViewportCntrl; }
            private set { this.mViewportCntrl = value; }
        }

        /// <summary>
        /// Plain Euclidean distance; for example, (0,0,0) to (3,4,0) gives sqrt(9+16+0) = 5.
        /// </summary>
        public double DistanceBetween(Point3D p1, Point3D p2)
        {
            double dx = p1.X - p2.X;
            double dy = p1.Y - p2.Y;
            double dz = p1.Z - p2.Z;

            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// Arms box zoom. The next press starts a screen box in OnMouseDown, and the left-button
        /// release in OnMouseLeftButtonUp zooms and disarms it.
        /// </summary>
        public void StartZoomBox()
        {
            Mouse.OverrideCursor = SmartCursors.Get("ZoomBoxCursor");
            mZoomBoxActive = true;
        }

        /// <summary>
        /// Zooms to the object's visual when it has one, otherwise hands the data object itself to
        /// the viewport. A null object does nothing.
        /// </summary>
        public void ZoomToObject(BaseData obj)
        {
            if (obj?.Visual != null)
            {
                this.mView.ZoomToVisual((BaseVisual3D)obj.Visual, false);
            }
            else if (obj != null)
                this.mView.ZoomToVisual(obj);
        }

        /// <summary>
        /// Every read clears and rebuilds the same list instance, so a reference returned earlier
        /// changes contents on the next read.
        /// </summary>
        public List<FrameworkElement> GetContextMenu
        {
            get
            {
                this.mContextMenuItems.Clear();

                CreateContextMenu();

                return this.mContextMenuItems;
            }
        }

        public virtual VAFilter ActiveFilter
        {
            get { return this.mMeFilter; }
        }

        #region TogglePictureView
        /// <summary>
        /// Flips the flag on whichever filter ActiveFilter currently returns.
        /// </summary>
        public void TogglePictureView()
        {
            ActiveFilter.PictureView = !ActiveFilter.PictureView;
        }
        #endregion
        #region ToggleHighlightMode
        public void ToggleHighlightMode()
        {
            ActiveFilter.HighlightMode = !ActiveFilter.HighlightMode;
        }
        #endregion

        /// <summary>
        /// An override can add items first and then call the base. A separator is inserted only
        /// when earlier items exist and the last one is not already a separator. Commands appear
        /// only when they can execute, and the sticky-note submenu is always added.
        /// </summary>
        protected virtual void CreateContextMenu()
        {

            if (mContextMenuItems.Any() && !mContextMenuItems.Last().IsType<Separator>())
            {
                mContextMenuItems.Add(new Separator());
            }

            AddToMenuIfAvailable(UICommands.ZoomToFit);
            AddToMenuIfAvailable(UICommands.ZoomArea);
            AddToMenuIfAvailable(UICommands.CutViewFromSelected);
            AddToMenuIfAvailable(UICommands.ToggleCutViews);
            AddToMenuIfAvailable(UICommands.InvertSelection);

            // Sticky notes
            var stickyNoteMenu = new MenuItem() { Header = "Sticky Notes" };

            var screenPopup = new MenuItem()
            {
                Header = "Screen Sticky Note"
            };
            screenPopup.Click += this.mView.PopupNewAbsolute2DStickey;

            stickyNoteMenu.Items.Add(screenPopup);

            // A connected note needs exactly one selected model object that has an annotation
            // point to attach to.
            if (VA.Controller.Project.SelectedModelObjects().Count() == 1 && VA.Controller.Project.SelectedModelObjects().ElementAt(0).AnnotationPoint != null)
            {
                var connectedPopup = new MenuItem()
                {
                    Header = "Connected Sticky Note"
                };

                connectedPopup.Click += this.mView.PopupNewConnected3DStickey;
                stickyNoteMenu.Items.Add(connectedPopup);
            }

            mContextMenuItems.Add(stickyNoteMenu);
        }

        /// <summary>
        /// Asks the command whether it can run with this control as the target, and adds a menu
        /// item bound to it only if so. The return value reports whether the item was added.
        /// </summary>
        protected bool AddToMenuIfAvailable(System.Windows.Input.RoutedUICommand command)
        {
            if (command.CanExecute(null, this))
            {
                mContextMenuItems.Add(new MenuItem() { Command = command });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Presses are ignored while a note title is being dragged. Otherwise the position is
        /// recorded, and in box-zoom mode the screen box starts here for any button.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (this.mView.DraggingTitle)
                return;

            Point mousePos = e.GetPosition(this);
            this.mMouseDownPointRecorded = true;
            this.mMouseDownPoint = mousePos;

            if (this.mZoomBoxActive)
                mRubberBanding.StartDraggingScreenBox(mousePos);
        }

        /// <summary>
        /// Clears the flag set in OnMouseDown; the recorded position itself is kept.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            this.mMouseDownPointRecorded = false;
        }

        /// <summary>
        /// Runs on every move. An active box or circle drag consumes the move; otherwise the method
        /// hit-tests, updates the cursor's world location, feeds line and polygon drags, then moves
        /// the hover highlight and balloon tip to the new top hit.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // With the middle button down, hover, snapping and highlighting are all skipped.
            if (e.MiddleButton == MouseButtonState.Pressed)
                return;

            this.mView.ViewCube.CheckMouseMove(e, this.mView.mCamera.CurrentCamera);

            Point mousePos = e.GetPosition(this);

            if (mRubberBanding.DraggingScreenBox)
            {
                mRubberBanding.DragScreenBoxTo(mousePos);
                // UpdateLayout makes the band redraw immediately; returning early keeps hit
                // testing out of the drag.
                UpdateLayout();
                return;
            }
            else if (mRubberBanding.DraggingScreenCircle)
            {
                mRubberBanding.DragScreenCircleTo(mousePos);
                UpdateLayout();
                return;
            }

            GetHits(mousePos);
            // The location comes from the snap point first, then from the grid point nearest any
            // hit, and is blanked when neither exists.
            Point3D? snapPoint = GetSnapPoint();
            if (snapPoint != null)
                this.mMouseCurrentLocation.SetLocation(snapPoint);
            else if (this.mView.mGrids.HasVisibleGrids && this.mHitTestResult.Count > 0)
            {
                IEnumerable<Point3D> pts = mHitTestResult.Select(hr => hr.PointHit);
                Point3D nrstPt = this.mView.mGrids.NearestGridPoint(pts);
                mMouseCurrentLocation.SetLocation(nrstPt);
            }
            else
                mMouseCurrentLocation.Blank();

            // A line drag only follows snap points; a move without one leaves the line in place.
            // Returning here skips the highlight update while the line is dragged.
            if (mRubberBanding.DraggingLine)
            {
                if (snapPoint != null)
                    mRubberBanding.DragLineTo(snapPoint.Value);
                return;
            }

            // Unlike the line drag, polygon dragging falls through to the highlight update.
            if (mRubberBanding.DraggingPolygon && snapPoint != null)
                mRubberBanding.DragPolygonTo((Point3D)snapPoint);

            bool needUpdate = false;
            bool needUnhighlightNote = false;

            // Undoes the previous move's highlighting. Selected shapes keep their selection
            // material instead of being reset.
            foreach (HitResult hitResult in mLastHitTestResult)
            {
                if (hitResult.Type == HitType.Shape && hitResult.HitObject is VABaseVisual3D)
                {
                    VABaseVisual3D mv = (VABaseVisual3D)hitResult.HitObject;
                    if (mv.DataObject.IsSelected)
                    {
                        //Don't set it back to normal material, because it is selected
                    }
                    else
                    {
                        mv.SetMaterial(false);
                        needUpdate = true;
                    }
                }
                else if (hitResult.Type == HitType.Note && hitResult.HitObject is StickeyNote)
                {
                    ((StickeyNote)hitResult.HitObject).IsHighlighted = false;
                    needUnhighlightNote = true;
                }
            }
            // After this point the list holds only what this move highlights.
            mLastHitTestResult.Clear();

            // Only the top hit is highlighted, and only a Shape or Note hit can be.
            if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.Shape)
            {
                VABaseVisual3D mv = (mHitTestResult[0].HitObject as VABaseVisual3D);

                if (mv != null)
                {
                    if (mv.DataObject.IsSelected == false)
                    {
                        mv.SetMaterial(true);
                        needUpdate = true;
                    }

                    // The tip shows while F is held, when the filter for the visual's category
                    // enables fly-by tips, or for a plate or member design visual that has failed
                    // or errored even if tips are off.
                    if (Keyboard.IsKeyDown(Key.F)
                    || ((mv.ObjectType == BaseVisual3D.VisualObjectType.NONE) && VAModelFilter.Filter.UseFlyByTips)
                    || ((mv.ObjectType == BaseVisual3D.VisualObjectType.RESULT_OBJECT) && VAResultFilter.Filter.UseFlyByTips)
                    || ((mv.ObjectType == BaseVisual3D.VisualObjectType.DESIGN_OBJECT) && (VADesignFilter.Filter.UseFlyByTips || ((mv is PlateDesignVisual) && ((PlateDesignVisual)mv).HasFailedOrError) || (mv is MemberDesignVisual) && ((MemberDesignVisual)mv).HasFailedOrError)))
                    {
                        // An exception while reading the text or placing the tip is swallowed,
                        // leaving the tip as it was. A null text also leaves it unchanged.
                        try
                        {
                            String flyby = mv.FlyOverText;
                            if (flyby != null)
                            {
                                GraphicsViewport.BalloonText.Text = flyby;
                                Point p = e.GetPosition(this);
                                GraphicsViewport.BalloonTip.MoveToMouse(p);
                                GraphicsViewport.BalloonTip.DataObject = mv.DataObject;
                                GraphicsViewport.BalloonTip.Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                        catch
                        {
                            // Not all objects will have a flyby property.
                        }
                    }
                    else
                    {
                        GraphicsViewport.BalloonTip.Visibility = System.Windows.Visibility.Hidden;
                    }
                    // Recorded so the next move can unhighlight it.
                    mLastHitTestResult.Add(mHitTestResult[0]);
                }
                else if (GraphicsViewport.BalloonTip.Visibility == System.Windows.Visibility.Visible)
                {
                    GraphicsViewport.BalloonTip.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            
            else if (mHitTestResult.Count > 0 && mHitTestResult[0].Type == HitType.Note)
            {
                ((mHitTestResult[0].HitObject as StickeyNote)).IsHighlighted = true;
                // The note redraw is needed for the highlight flag to show.
                this.mView.UpdateNotes();
                mLastHitTestResult.Add(mHitTestResult[0]);
            }
            else if (GraphicsViewport.BalloonTip.Visibility == System.Windows.Visibility.Visible)
            {
                GraphicsViewport.BalloonTip.Visibility = System.Windows.Visibility.Hidden;
            }

            // A re-render happens only when some material actually changed.
            if (needUpdate)
                mView.UpdateRender(false);

            if (needUnhighlightNote)
            {
                mView.UpdateNotes();
            }
        }

        /// <summary>
        /// The view cube gets the first chance. The assignment stores its result in e.Handled and
        /// returns when the cube consumed the press. A Shift press starts a selection box.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            if (e.Handled = this.mView.ViewCube.CheckMouseDown(e, mView.mCamera))
                return;

            Point pt = e.GetPosition(this);
            this.mMouseDownPoint = pt;

            shiftKeyOnMouseDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            if (shiftKeyOnMouseDown)
                mRubberBanding.StartDraggingScreenBox(pt);
        }

        /// <summary>
        /// A Shift right-press starts a selection circle centred on the press point.
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);

            Point pt = e.GetPosition(this);
            this.mMouseDownPoint = pt;

            shiftKeyOnMouseDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            if (shiftKeyOnMouseDown)
                mRubberBanding.StartDraggingScreenCircle(pt);
        }

        /// <summary>
        /// mHitTestResult is checked before refreshing, so it still reflects the last move or
        /// press. A release over the view cube is left to the cube.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (this.mHitTestResult.Count > 0 && this.mHitTestResult[0].Type == HitType.ViewCube)
                return;

            Point pt = e.GetPosition(this);

            // Refreshes the hits at the release point before the box logic, so handlers that run
            // after this one see current hits.
            GetHits(pt);

            // A box begun with Shift selects what lies inside it. A box begun without Shift can
            // only come from box-zoom mode, so it zooms, clears the selection and leaves that
            // mode.
            if (mRubberBanding.DraggingScreenBox)
            {
                if (shiftKeyOnMouseDown)
                    this.mView.SelectWhatsInsideBox(this.mMouseDownPoint, pt);
                else
                {
                    this.mView.ZoomToBox(this.mMouseDownPoint, pt, mRubberbandingScreenCanvas.ActualWidth, mRubberbandingScreenCanvas.ActualHeight);
                    VA.Controller.UnselectAll();
                    mZoomBoxActive = false;
                }
                mRubberBanding.EndRubberBanding();
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// A Shift circle selects everything within the dragged radius of the press point. The
        /// event is then marked handled.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);

            Point pt = e.GetPosition(this);

            GetHits(pt);

            if (mRubberBanding.DraggingScreenCircle)
            {
                if (shiftKeyOnMouseDown)
                {
                    // The radius is read from the rubber band before EndRubberBanding runs.
                    this.mView.SelectWhatsInsideCircle(this.mMouseDownPoint, mRubberBanding.DraggingScreenCircleRadius);
                }
                mRubberBanding.EndRubberBanding();
                Mouse.OverrideCursor = null;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only refreshes the press point and the hits, leaving the action to derived views.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            Point pt = e.GetPosition(this);
            this.mMouseDownPoint = pt;
            GetHits(pt);
        }

        /// <summary>
        /// A preview handler runs before the bubbling press handlers, so focus is in place for
        /// key-ups. A middle-button double-click zooms to the visible extents.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (Keyboard.FocusedElement != this)
                Keyboard.Focus(this);

            if (e.MiddleButton == MouseButtonState.Pressed && e.ClickCount == 2)
                this.mView.ZoomToVisibleExtents();

            base.OnPreviewMouseDown(e);
        }

        /// <summary>
        /// A negative wheel delta passes 1.1 and a positive one passes 1/1.1 (about 0.909). One
        /// notch each way therefore cancels out, and a zero delta does nothing.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            Point pt = e.GetPosition(this);
            if (e.Delta < 0)
                this.mView.ZoomByAt(1.1, pt);
            else if (e.Delta > 0)
                this.mView.ZoomByAt(1.0 / 1.1, pt);
        }
        /// <summary>
        /// Each Tab press selects the next of the up-to-ten objects nearest the cursor, or nearest
        /// the highlighted visual's centre. The list is rebuilt when the cursor has moved.
        /// </summary>
        private void HandleTabSelection()
        {

            //If the mouse was not moved since the last key up and no tooltip is showing up, there is nothing we can do. Get a new hittest result and return.
            if (mMouseCurrentLocation.IsUndefined() || mMouseCurrentLocation.IsInfinity())
            {
                // Needs a fresh hit at the current mouse position. With nothing under the cursor
                // the press is ignored.
                Point pt = Mouse.GetPosition(this);
                GetHits(pt);
                if (mHitTestResult.Count > 0)
                {
                    mMouseCurrentLocation.SetLocation(mHitTestResult[0].PointHit);
                }
                else
                    return;
            }

            //If there is no tab origin yet or the mouse has since moved, we need to get a new tab list.
            if (mTabOrigin == null || !mMouseCurrentLocation.IsSameLocation(mTabOrigin))
            {
                bool newOrigin = false;

                // The centre of the currently highlighted visual takes priority as the origin. The
                // cursor location is used only when no such visual exists or it has no centre.
                if (BaseVisual3D.HighlightedVisual != null)
                {
                    IPoint3D tooltipCenter = BaseVisual3D.HighlightedVisual.GraphicCenter;
                    if (tooltipCenter != null)
                    {
                        UnselectAll();
                        newOrigin = true;
                        SetTabData(tooltipCenter);
                    }
                }
                if (!newOrigin)
                {
                    UnselectAll();
                    // The cursor location is converted into the geometry library's point type for
                    // the distance calculations.
                    SetTabData(new IXRARIX.Core.Geometry.Point3D(mMouseCurrentLocation));
                }

            }
            // No visible candidates near the origin means nothing to select.
            if (mCurrentTabHits == null || mCurrentTabHits.Count() < 1)
                return;

            // Wraps to the start once the end is passed. For example, with three hits, presses
            // select items 1, 2 and 3, mTabCount becomes 4, and the next press restarts at 1.
            if (mTabCount > mCurrentTabHits.Count() && mCurrentTabHits.Count() > 0)
                mTabCount = 1;

            if (mTabCount <= mCurrentTabHits.Count())
            {
                // ChangeSelection receives the object at the zero-based index mTabCount - 1.
                VA.Controller.ChangeSelection(mCurrentTabHits[mTabCount - 1]);
                mTabCount++;
            }
        }

        /// <summary>
        /// The origin argument is not used. A null object is ignored; otherwise the selection is
        /// replaced with it.
        /// </summary>
        protected void SingleSelectObject(BaseData baseObject, IPoint3D origin = null)
        {
            if (baseObject == null)
                return;
            else
            {
                VA.Controller.ChangeSelection(baseObject);
                return;
            }
        }

        /// <summary>
        /// Collects (object, point) pairs for visible objects in the active graphic mode. One
        /// object may contribute several points, such as a member's midpoint and both end nodes.
        /// Sorting by squared distance and keeping the first pair per object ranks each object by
        /// its nearest point.
        /// </summary>
        private void SetTabData(IPoint3D origin)
        {
            mCurrentTabHits = new List<BaseData>();
            mTabOrigin = origin;
            // Moving the cursor location to the origin makes the IsSameLocation check in
            // HandleTabSelection pass on the next press, so the list is reused rather than
            // rebuilt.
            mMouseCurrentLocation.SetLocation(origin.ToMediaPoint3D());
            if (origin != null)
            {
                var selectionList = new List<Tuple<BaseData, IPoint3D>>();
                switch (BaseGraphics.ActiveViewType)
                {
                    case IXRARIX.UI.Graphics.GraphicMode.Model:
                        // Each call pairs the object in the first argument with the point that the
                        // lambda picks. For example, the Node1 line pairs a member with its first
                        // end node, not the node itself.
                        SetTabObjects(VA.Controller.Project.Model.Nodes, x => x, selectionList);
                        SetTabObjects(VA.Controller.Project.Model.Members, x => x.MidPoint(), selectionList);
                        SetTabObjects(VA.Controller.Project.Model.Members, x => x.Node1, selectionList);
                        SetTabObjects(VA.Controller.Project.Model.Members, x => x.Node2, selectionList);
                        SetTabObjects(VA.Controller.Project.Model.Plates, x => x.Centroid, selectionList);
                        SetTabObjects(VA.Controller.Project.Model.Plates, x => x.ReferencedNode(0), selectionList);
                        SetTabObjects(VA.Controller.Project.Model.Plates, x => x.ReferencedNode(1), selectionList);
                        SetTabObjects(VA.Controller.Project.Model.Plates, x => x.ReferencedNode(2), selectionList);
                        // Only quadrilateral plates have a fourth referenced node.
                        SetTabObjects(VA.Controller.Project.Model.Plates.Where(pl => !pl.IsATriangle), x => x.ReferencedNode(3), selectionList);
                        SetTabObjects(VA.Controller.Project.Model.Vertices, x => x, selectionList);
                        SetTabObjects(VA.Controller.Project.Model.Areas, x => x.Centroid, selectionList);
                        // Each visible area adds one pair per outside-boundary corner, using the
                        // same visibility test as SetTabObjects.
                        foreach (var ar in VA.Controller.Project.Model.Areas.Where(ar => ar.Visual != null && ar.Visual.CurrentlyVisible))
                        {
                            foreach (var b in ar.OutsideBoundary.CornerPoints)
                            {
                                selectionList.Add(new Tuple<BaseData, IPoint3D>(ar, b));
                            }
                        }
                        SetTabObjects(VA.Controller.Project.Model.Springs, x => x.Node, selectionList);
                        SetTabObjects(VA.Controller.Project.Model.AreaSides, x => x.MidPoint(), selectionList);
                        // Loads come from the visible service case and are placed at the node,
                        // plate centroid, member midpoint or area centroid they act on. The load's
                        // own visual must be visible.
                        SetTabObjects(VAModelFilter.Filter.VisibleServiceCase.NodeLoads, x => x.Node, selectionList);
                        SetTabObjects(VAModelFilter.Filter.VisibleServiceCase.PlateLoads, x => x.Plate.Centroid, selectionList);
                        SetTabObjects(VAModelFilter.Filter.VisibleServiceCase.MemberLoads, x => x.Member.MidPoint(), selectionList);
                        SetTabObjects(VAModelFilter.Filter.VisibleServiceCase.AreaLoads, x => x.Area.Centroid, selectionList);
                        break;
                    case IXRARIX.UI.Graphics.GraphicMode.Results:
                        // In results mode, results are placed at their model object's node,
                        // midpoint or centroid.
                        SetTabObjects(VAResultFilter.Filter.VisibleResultCase.NodeResults, n => n.ModelObject, selectionList);
                        SetTabObjects(VAResultFilter.Filter.VisibleResultCase.MemberResults, m => m.ModelObject.MidPoint(), selectionList);
                        SetTabObjects(VAResultFilter.Filter.VisibleResultCase.PlateResults, p => p.ModelObject.Centroid, selectionList);
                        SetTabObjects(VAResultFilter.Filter.VisibleResultCase.SpringResults, s => s.ModelObject.Node, selectionList);
                        break;
                    case IXRARIX.UI.Graphics.GraphicMode.Design:
                        SetTabObjects(VA.Controller.Project.Design.DesignMembers, dm => dm.Member.MidPoint(), selectionList);
                        SetTabObjects(VA.Controller.Project.Design.DesignPlates, dp => dp.Plate.Centroid, selectionList);
                        break;
                }

                // Caps the list at ten objects.
                int count = Math.Min(selectionList.Count, 10);

                // For example, a member whose Node1 is 2 units from the origin and whose midpoint
                // is 5 units away ranks at 2. DistinctBy drops its later pairs, so it appears
                // once.
                mCurrentTabHits = selectionList.OrderBy(item => item.Item2.DistanceSquaredTo(origin)).DistinctBy(ob => ob.Item1).Take(count).Select(i => i.Item1).ToList();
                mTabCount = 1;
            }

        }

        /// <summary>
        /// Skips items with no visual or an invisible one, so hidden objects never enter the Tab
        /// list.
        /// </summary>
        private void SetTabObjects<T>(IEnumerable<T> items, Func<T, IPoint3D> getPoint, List<Tuple<BaseData, IPoint3D>> selectionList) where T : BaseData
        {
            selectionList.AddRange(items.Where(it => it.Visual != null && it.Visual.CurrentlyVisible).Select(it => Tuple.Create((BaseData)it, getPoint(it))));
        }

        /// <summary>
        /// Ends the Tab cycle along with the selection; the next Tab press must run SetTabData
        /// again.
        /// </summary>
        protected void UnselectAll()
        {
            VA.Controller.UnselectAll();
            mTabCount = 0;
            mCurrentTabHits = new List<BaseData>();
        }

        /// <summary>
        /// Existing hits are reused unless there are none or a refresh is forced. In that case pt
        /// is not consulted, and the result reflects the last GetHits call. Null means nothing was
        /// hit even after a refresh.
        /// </summary>
        public Point3D? WorldFromScreen(Point pt, bool forceGetHits = false)
        {
            //Only need this if the mouse hasn't moved or anything

            if (mHitTestResult.Count < 1 | forceGetHits)
                GetHits(pt);

            if (mHitTestResult.Count > 0)
            {
                return mHitTestResult[0].SnappedPointHit;
            }
            return null;
        }



        /// <summary>
        /// The view cube is hit-tested first. Then the main viewport is tested at the point and at
        /// rings of eight points 4 and 8 pixels away, until something is hit. Notes and the
        /// background planes are tried last. The hits are then reordered and the top one gets a
        /// snapped world point.
        /// </summary>
        protected void GetHits(Point pt)
        {
            mHitTestResult.Clear();
            // The y coordinate is shifted by the height difference between the two viewports,
            // which lines their bottom edges up. For example, with heights 800 and 150, a cursor
            // at y 700 tests the cube at y 50.
            double dims = mMainViewport.ActualHeight - mCubeViewport.ActualHeight;
            var newPoint = new Point(pt.X, pt.Y - dims);
            VisualTreeHelper.HitTest(mCubeViewport, HitTestFilterCall,
                                            HitTestResultCall, new PointHitTestParameters(newPoint));

            // A cube hit ends the search, so the cube shadows anything drawn behind it.
            if (mHitTestResult.Count > 0)
                return;

            // Rings catch thin lines and small nodes that the exact pixel misses. Each ring tests
            // four corners and four edge midpoints at the search length, and hits accumulate
            // across every point in a ring.
            double searchLength = 4;
            List<Point> points = new List<Point>();

            points.Add(pt);

            if (DoHitTestAt(points))
            {
                return;
            }

            points.Clear();
            points.Add(new Point(pt.X - searchLength, pt.Y - searchLength));
            points.Add(new Point(pt.X + searchLength, pt.Y - searchLength));
            points.Add(new Point(pt.X + searchLength, pt.Y + searchLength));
            points.Add(new Point(pt.X - searchLength, pt.Y + searchLength));
            points.Add(new Point(pt.X, pt.Y - searchLength));
            points.Add(new Point(pt.X + searchLength, pt.Y));
            points.Add(new Point(pt.X, pt.Y + searchLength));
            points.Add(new Point(pt.X - searchLength, pt.Y));

            if (DoHitTestAt(points))
            {
                return;
            }

            searchLength *= 2;
            points.Clear();
            points.Add(new Point(pt.X - searchLength, pt.Y - searchLength));
            points.Add(new Point(pt.X + searchLength, pt.Y - searchLength));
            points.Add(new Point(pt.X + searchLength, pt.Y + searchLength));
            points.Add(new Point(pt.X - searchLength, pt.Y + searchLength));
            points.Add(new Point(pt.X, pt.Y - searchLength));
            points.Add(new Point(pt.X + searchLength, pt.Y));
            points.Add(new Point(pt.X, pt.Y + searchLength));
            points.Add(new Point(pt.X - searchLength, pt.Y));

            // The outer ring is the last attempt; its result is checked in the test below.
            DoHitTestAt(points);

            bool KeyDown = false;
            if (mHitTestResult.Count > 0 && mHitTestResult[0].HitObject != null)
            {
                // Reordering happens only with several hits and a letter or digit key held.
                if (mHitTestResult.Count > 1 && IsAnyLetterOrNumberKeyDown())
                {
                    // Higher hit types come first. For two shapes of different visual types, a
                    // held A, N, M, P, C, V or L key moves areas, nodes, members, plates, cables,
                    // vertices or loads to the front and marks KeyDown. Otherwise the smaller
                    // shape, judged by its larger X or Y bound, comes first.
                    mHitTestResult.Sort((a, b) =>
                    {
                        if (a.Type < b.Type) return 1;
                        if (a.Type == b.Type && a.Type == HitType.Shape)
                        {
                            VABaseVisual3D tva = a.Shape;
                            VABaseVisual3D tvb = b.Shape;
                            if (tva.GetType() != tvb.GetType())
                            {
                                if (Keyboard.IsKeyDown(Key.A))
                                {
                                    KeyDown = true;

                                    if (tva.DataObject is Area || tva.DataObject is AreaSideResult)
                                    {
                                        if (tvb.DataObject is Area || tvb.DataObject is AreaSideResult)
                                            return 0;
                                    }
                                    if (tva.DataObject is Area || tva.DataObject is AreaSideResult)
                                        return -1;

                                    if (tvb.DataObject is Area || tvb.DataObject is AreaSideResult)
                                        return 1;
                                }
                                else if (Keyboard.IsKeyDown(Key.N))
                                {
                                    KeyDown = true;

                                    if (tva.DataObject is Node || tva.DataObject is NodeResult)
                                    {
                                        if (tvb.DataObject is Node || tvb.DataObject is NodeResult)
                                            return 0;
                                    }

                                    if (tva.DataObject is Node || tva.DataObject is NodeResult)
                                        return -1;

                                    if (tvb.DataObject is Node || tvb.DataObject is NodeResult)
                                        return 1;
                                }
                                else if (Keyboard.IsKeyDown(Key.M))
                                {
                                    KeyDown = true;

                                    if (tva.DataObject is Member || tva.DataObject is MemberResult)
                                    {
                                        if (tvb.DataObject is Member || tvb.DataObject is MemberResult)
                                            return 0;
                                    }

                                    if (tva.DataObject is Member || tva.DataObject is MemberResult)
                                        return -1;

                                    if (tvb.DataObject is Member || tvb.DataObject is MemberResult)
                                        return 1;
                                }
                                else if (Keyboard.IsKeyDown(Key.P))
                                {
                                    KeyDown = true;

                                    if (tva.DataObject is Plate || tva.DataObject is PlateResult)
                                    {
                                        if (tvb.DataObject is Plate || tvb.DataObject is PlateResult)
                                            return 0;
                                    }

                                    if(tva.DataObject is Plate || tva.DataObject is PlateResult)
                                        return -1;

                                    if (tvb.DataObject is Plate || tvb.DataObject is PlateResult)
                                        return 1;
                                }
                                else if (Keyboard.IsKeyDown(Key.C))
                                {
                                    KeyDown = true;

                                    if (tva.DataObject is Cable || tva.DataObject is CableResult)
                                    {
                                        if (tvb.DataObject is Cable || tvb.DataObject is CableResult)
                                            return 0;
                                    }

                                    if (tva.DataObject is Cable || tva.DataObject is CableResult)
                                        return -1;

                                    if (tvb.DataObject is Cable || tvb.DataObject is CableResult)
                                        return 1;
                                }
                                else if (Keyboard.IsKeyDown(Key.V))
                                {
                                    KeyDown = true;

                                    if (tva.DataObject is Vertex)
                                        return -1;
                                    if (tvb.DataObject is Vertex)
                                        return 1;
                                }
                                else if (Keyboard.IsKeyDown(Key.L))
                                {
                                    KeyDown = true;

                                    if (tva.DataObject is IXRARIX.VisualAnalysis.Data.Loads.Load)
                                        return -1;
                                    if (tvb.DataObject is IXRARIX.VisualAnalysis.Data.Loads.Load)
                                        return 1;
                                }
                            }

                            // For example, bounds of 0.5 by 0.2 against 3 by 1 compare 0.5 with 3,
                            // so the first shape sorts ahead.
                            double maxa = Math.Max(tva.Bounds.Size.X, tva.Bounds.Size.Y);
                            double maxb = Math.Max(tvb.Bounds.Size.X, tvb.Bounds.Size.Y);

                            if (maxa < maxb)
                                return -1;
                            else if (maxa == maxb)
                                return 0;
                            return 1;
                        }
                        // Any remaining pair, including two equal non-shape types, puts a before
                        // b.
                        return -1;
                    });
                }

                // For example, the list [Member, NodeA, NodeB] becomes [NodeA, Member, NodeB] at
                // s=1 and [NodeB, NodeA, Member] at s=2. Nodes found later end up ahead of earlier
                // ones.
                if (mHitTestResult.Count > 1 && !KeyDown)
                {
                    //lets attach the closest Shapes at the top, that way we can select nodes more easily
                    for (int s = 1; s < mHitTestResult.Count; s++)
                    {
                        //This will look at everything below the hit #0, and if the HitResult is a node shape, we cut it and stick it at the top.
                        if (mHitTestResult[s].Type == HitType.Shape &&
                            (mHitTestResult[s].Shape is NodeVisual
                            || mHitTestResult[s].Shape is VertexVisual))
                        {
                            HitResult hr = mHitTestResult[s];
                            mHitTestResult.RemoveAt(s);
                            mHitTestResult.Insert(0, hr);
                        }
                    }
                }


                // Only the top hit is snapped, according to what it is.
                if (mHitTestResult[0].Type == HitType.Shape)
                {
                    VABaseVisual3D hitShape = (mHitTestResult[0] as HitResult).HitObject as VABaseVisual3D;

                    // Nodes and nodal supports snap to the exact node coordinates.
                    if (hitShape is NodeVisual)
                    {
                        mHitTestResult[0].SnappedPointHit = new Point3D(((NodeVisual)hitShape).Node.X,
                                                                  ((NodeVisual)hitShape).Node.Y,
                                                                  ((NodeVisual)hitShape).Node.Z);
                    }
                    else if (hitShape is NodalSupportVisual)
                    {
                        mHitTestResult[0].SnappedPointHit = new Point3D(((NodalSupportVisual)hitShape).Node.X,
                                                                  ((NodalSupportVisual)hitShape).Node.Y,
                                                                  ((NodalSupportVisual)hitShape).Node.Z);
                    }
                    else if (hitShape is VertexVisual)
                    {
                        // Vertices snap to the vertex's exact coordinates.
                        mHitTestResult[0].SnappedPointHit = new Point3D(((VertexVisual)hitShape).Vertex.X,
                                                                 ((VertexVisual)hitShape).Vertex.Y,
                                                                 ((VertexVisual)hitShape).Vertex.Z);
                    }
                    else if (hitShape is MemberVisual)
                    {
                        // A member snaps to whichever of its two end nodes or its visual's snap
                        // points is nearest the raw hit; on a tie the earlier candidate wins. For
                        // example, distances of 1 to Node1, 4 to Node2 and 0.5 to a snap point
                        // give the snap point.
                        MemberVisual mv = ((MemberVisual)mHitTestResult[0].Shape);
                        Member m = (Member)mv.DataObject;
                        Point3D p = mHitTestResult[0].PointHit;
                        IXRARIX.Core.Geometry.Point3D pt2 = new IXRARIX.Core.Geometry.Point3D(p.X, p.Y, p.Z);

                        mHitTestResult[0].SnappedPointHit = new Point3D(m.Node1.X, m.Node1.Y, m.Node1.Z);
                        double distance = m.Node1.DistanceTo(pt2);
                        if (m.Node2.DistanceTo(pt2) < distance)
                        {
                            distance = m.Node2.DistanceTo(pt2);
                            mHitTestResult[0].SnappedPointHit = new Point3D(m.Node2.X, m.Node2.Y, m.Node2.Z);
                        }
                        foreach (Point3D temp in mv.SnapPoints)
                        {
                            double snapDistance = new IXRARIX.Core.Geometry.Point3D(temp.X, temp.Y, temp.Z).DistanceTo(pt2);
                            if (snapDistance < distance)
                            {
                                distance = snapDistance;
                                mHitTestResult[0].SnappedPointHit = temp;
                            }
                        }
                    }
                    else if (hitShape is PlateResultVisual)
                    {
                        // A plate result snaps against its underlying model plate.
                        Plate pr = ((PlateResult)((PlateResultVisual)hitShape).DataObject).ModelObject;

                        SnapToPlateNode(pr);

                    }
                    else if (hitShape is PlateVisual)
                    {
                        Plate pr = ((Plate)hitShape.DataObject);

                        SnapToPlateNode(pr);

                    }

                    else if (this.mView.mGrids.HasVisibleGrids)
                    {
                        mHitTestResult[0].SnappedPointHit = mView.mGrids.NearestGridPoint(this.mHitTestResult.Select(hr => hr.PointHit));
                    }
                    else
                    {
                        mHitTestResult[0].SnappedPointHit = mHitTestResult[0].PointHit;
                    }
                }
                else if (
                    mHitTestResult[0].Type == HitType.ShapeAdorner)
                {
                    // An adorner snaps to its own point. A HitObject that is not a SnapPoint
                    // leaves the default point.
                    BaseVisual3D.SnapPoint sp = mHitTestResult[0].HitObject as BaseVisual3D.SnapPoint;
                    if (sp != null)
                    {
                        mHitTestResult[0].SnappedPointHit = sp.Point;
                    }
                }
                else if (mHitTestResult[0].Type == HitType.Grid)
                {
                    // Both grid visual kinds carry their exact point. A grid hit of any other
                    // object leaves the default.
                    if (mHitTestResult[0].HitObject is GridPoint)
                        mHitTestResult[0].SnappedPointHit = ((GridPoint)(mHitTestResult[0] as HitResult).HitObject).Point;
                    if (mHitTestResult[0].HitObject is GridPointAdorner)
                        mHitTestResult[0].SnappedPointHit = ((GridPointAdorner)(mHitTestResult[0] as HitResult).HitObject).Point;
                }
                else if (mHitTestResult[0].Type == HitType.InfinitePlane)
                {
                    if (this.mView.mGrids.HasVisibleGrids)
                    {
                        mHitTestResult[0].SnappedPointHit = mView.mGrids.NearestGridPoint(this.mHitTestResult.Select(hr => hr.PointHit));
                    }
                    else
                        mHitTestResult[0].SnappedPointHit = mHitTestResult[0].PointHit;
                }
                else if (mHitTestResult[0].Type == HitType.Note)
                {
                    // A note snaps to its stored location.
                    if (mHitTestResult[0].HitObject as StickeyNote != null)
                    {
                        mHitTestResult[0].SnappedPointHit = (mHitTestResult[0].HitObject as StickeyNote).Location.ToMediaPoint3D();
                    }
                }
            }
            else
            {
                // With nothing in the main viewport, a 2D sticky note at the exact point is
                // checked before the background.
                StickeyNote foundNote = mView.NoteHit(pt);
                if (foundNote != null)
                {
                    HitResult hr = new HitResult();
                    hr.HitObject = foundNote;
                    hr.Type = HitType.Note;
                    mHitTestResult.Add(hr);
                    mHitTestResult[0].SnappedPointHit = foundNote.Location.ToMediaPoint3D();
                }
                else
                {
                    // The background pass records any plane, circle, sphere or other model visual
                    // as InfinitePlane. It uses the raw intersection without grid snapping.
                    VisualTreeHelper.HitTest(mMainViewport, HitTestFilterCall,
                                            GridHitTestResultCall, new PointHitTestParameters(pt));
                    if (mHitTestResult.Count > 0)
                    {
                        mHitTestResult[0].SnappedPointHit = mHitTestResult[0].PointHit;
                    }
                }

            }
        }

        /// <summary>
        /// Checks A through Z and the top-row digits D0 through D9 only; numpad digits are not in
        /// that range.
        /// </summary>
        public static bool IsAnyLetterOrNumberKeyDown()
        {
            foreach (Key k in Enum.GetValues(typeof(Key)))
            {
                bool isLetter = k >= Key.A && k <= Key.Z;
                bool isNumber = k >= Key.D0 && k <= Key.D9;

                if (k != Key.None && (isLetter || isNumber))
                    if (Keyboard.IsKeyDown(k))
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Snaps the top hit to whatever Plate.NearestPoint returns for the raw intersection.
        /// </summary>
        private void SnapToPlateNode(Plate p)
        {
            Point3D pt = mHitTestResult[0].PointHit;
            IXRARIX.Core.Geometry.Point3D pt2 = new IXRARIX.Core.Geometry.Point3D(pt.X, pt.Y, pt.Z);
            IXRARIX.Core.Geometry.Point3D c = new IXRARIX.Core.Geometry.Point3D(p.NearestPoint(pt2));
            mHitTestResult[0].SnappedPointHit = new Point3D(c.X, c.Y, c.Z);
        }
        /// <summary>
        /// Results accumulate across all points without clearing, so the callback's duplicate
        /// checks keep each owner once. True means the list holds any hit, including ones from
        /// earlier passes.
        /// </summary>
        private bool DoHitTestAt(List<Point> pts)
        {
            foreach (var p in pts)
            {
                VisualTreeHelper.HitTest(mMainViewport, HitTestFilterCall,
                                        HitTestResultCall, new PointHitTestParameters(p));
            }
            return mHitTestResult.Count > 0;
        }


        /// <summary>
        /// Every visual is visited; filtering happens in the result callbacks.
        /// </summary>
        private HitTestFilterBehavior HitTestFilterCall(DependencyObject o)
        {
            return HitTestFilterBehavior.Continue;
        }

        /// <summary>
        /// Sorts each ray hit into a category and keeps testing further along the ray. Only an
        /// accepted grid point stops the test. At most one Grid, ViewCube and ShapeAdorner entry is
        /// kept per GetHits. Shapes must be opaque, allow fly-by, and not already be listed.
        /// </summary>
        private HitTestResultBehavior HitTestResultCall(HitTestResult result)
        {
            RayMeshGeometry3DHitTestResult hit3DResult = result as RayMeshGeometry3DHitTestResult;
            if (hit3DResult != null && hit3DResult.VisualHit != null)
            {
                var hitResult = new HitResult();

                hitResult.HitObject = hit3DResult.VisualHit;
                hitResult.Ray = hit3DResult;

                // Grid points count only when the derived view wants grid adorners. Otherwise they
                // fall through to the type checks below.
                if (hit3DResult.VisualHit is GridPoint || hit3DResult.VisualHit is GridPointAdorner)
                {
                    if (!mHitTestResult.Exists(h => h.Type == HitType.Grid) && WantGridAdorners)
                    {
                        hitResult.Type = HitType.Grid;
                        mHitTestResult.Add(hitResult);

                        return HitTestResultBehavior.Stop;
                    }
                }
                if (hit3DResult.VisualHit is ViewCube)
                {
                    if (!mHitTestResult.Exists(h => h.Type == HitType.ViewCube))
                    {
                        hitResult.Type = HitType.ViewCube;
                        mHitTestResult.Add(hitResult);
                    }
                }
                else if (hit3DResult.VisualHit is VABaseVisual3D)
                {
                    VABaseVisual3D mv = (VABaseVisual3D)hit3DResult.VisualHit;
                    // Transparent shapes, and shapes that cannot show a fly-by, are never listed,
                    // so they never highlight, snap or Tab-select from here.
                    if (!mv.IsTransparent && mv.CanHaveFlyBy && !mHitTestResult.Any(htr => htr.HitObject == hitResult.HitObject))
                    {
                        hitResult.Type = HitType.Shape;
                        mHitTestResult.Add(hitResult);
                    }
                }
                else if (hit3DResult.VisualHit is BaseVisual3D.SnapPoint)
                {
                    if (!mHitTestResult.Exists(h => h.Type == HitType.ShapeAdorner))
                    {
                        hitResult.Type = HitType.ShapeAdorner;
                        mHitTestResult.Add(hitResult);
                    }
                }
                else if (hit3DResult.VisualHit is BaseMultiLineVisual3D)
                {
                    // Line parts report themselves as the hit, so the owning shape is recovered
                    // through Parent. The inner model visuals sit two levels below their owner.
                    VABaseVisual3D mv = ((VABaseVisual3D)((BaseMultiLineVisual3D)hit3DResult.VisualHit).Parent);
                    hitResult = new HitResult(hit3DResult, mv);
                    if (!mv.IsTransparent && mv.CanHaveFlyBy && !mHitTestResult.Any(htr => htr.HitObject == hitResult.HitObject))
                    {
                        mHitTestResult.Add(hitResult);
                    }
                }
                else if (hit3DResult.VisualHit is BaseLineVisual3D)
                {
                    VABaseVisual3D mv = ((VABaseVisual3D)((BaseLineVisual3D)hit3DResult.VisualHit).Parent);
                    hitResult = new HitResult(hit3DResult, mv);
                    if (!mv.IsTransparent && mv.CanHaveFlyBy && !mHitTestResult.Any(htr => htr.HitObject == hitResult.HitObject))
                    {
                        mHitTestResult.Add(hitResult);
                    }
                }
                else if (hit3DResult.VisualHit is BaseLineVisual3D.MyModelVisual3D)
                {
                    VABaseVisual3D mv = ((VABaseVisual3D)((BaseLineVisual3D.MyModelVisual3D)hit3DResult.VisualHit).Parent.Parent);
                    hitResult = new HitResult(hit3DResult, mv);
                    if (!mv.IsTransparent && mv.CanHaveFlyBy && !mHitTestResult.Any(htr => htr.HitObject == hitResult.HitObject))
                    {
                        mHitTestResult.Add(hitResult);
                    }
                }
                else if (hit3DResult.VisualHit is BaseMultiLineVisual3D.MyModelVisual3D)
                {
                    VABaseVisual3D mv = ((VABaseVisual3D)((BaseMultiLineVisual3D.MyModelVisual3D)hit3DResult.VisualHit).Parent.Parent);
                    hitResult = new HitResult(hit3DResult, mv);
                    if (!mv.IsTransparent && mv.CanHaveFlyBy && !mHitTestResult.Any(htr => htr.HitObject == hitResult.HitObject))
                    {
                        mHitTestResult.Add(hitResult);
                    }
                }
                else if (hit3DResult.VisualHit is InstancedMeshGeometryVisual3D)
                {
                    // For instanced objects visuals we need to manually search the hit object because the resulting visual is not in the scene.
                    // We find the corresponding visual by calling the BaseObjectLayer.HitTest.
                    // First we need to find the BaseObjectLayer by searching for visual parent of the hit object.
                    var isVisual = (InstancedMeshGeometryVisual3D)hit3DResult.VisualHit;
                    // If the parent is not a GraphicObjectLayer, or the layer finds nothing, the
                    // hit is dropped.
                    var parent = VisualTreeHelper.GetParent(isVisual);

                    if (parent is GraphicObjectLayer)
                    {
                        var foundVisual = ((GraphicObjectLayer)parent).HitTest(isVisual, hit3DResult);

                        if (foundVisual != null)
                        {
                            VABaseVisual3D mv = (VABaseVisual3D)foundVisual;
                            hitResult = new HitResult(hit3DResult, mv);
                            if (!mv.IsTransparent && mv.CanHaveFlyBy && !mHitTestResult.Any(htr => htr.HitObject == hitResult.HitObject))
                            {
                                mHitTestResult.Add(hitResult);
                            }
                        }
                    }
                }
            }
            return HitTestResultBehavior.Continue;
        }
        /// <summary>
        /// All four branches build identical InfinitePlane entries; unlike HitTestResultCall, no
        /// duplicate check is made.
        /// </summary>
        private HitTestResultBehavior GridHitTestResultCall(HitTestResult result)
        {
            RayMeshGeometry3DHitTestResult hit3DResult = result as RayMeshGeometry3DHitTestResult;
            if (hit3DResult.VisualHit != null && hit3DResult.VisualHit is PlaneVisual3D)
            {
                var hitResult = new HitResult();
                hitResult.HitObject = hit3DResult.VisualHit;
                hitResult.Ray = hit3DResult;
                hitResult.Type = HitType.InfinitePlane;
                mHitTestResult.Add(hitResult);
            }
            else if (hit3DResult.VisualHit != null && hit3DResult.VisualHit is CircleVisual3D)
            {
                var hitResult = new HitResult();
                hitResult.HitObject = hit3DResult.VisualHit;
                hitResult.Ray = hit3DResult;
                hitResult.Type = HitType.InfinitePlane;
                mHitTestResult.Add(hitResult);
            }
            else if (hit3DResult.VisualHit != null && hit3DResult.VisualHit is SphereVisual3D)
            {
                var hitResult = new HitResult();
                hitResult.HitObject = hit3DResult.VisualHit;
                hitResult.Ray = hit3DResult;
                hitResult.Type = HitType.InfinitePlane;
                mHitTestResult.Add(hitResult);
            }
            else if (hit3DResult.VisualHit != null && hit3DResult.VisualHit is ModelVisual3D)
            {
                var hitResult = new HitResult();
                hitResult.HitObject = hit3DResult.VisualHit;
                hitResult.Ray = hit3DResult;
                hitResult.Type = HitType.InfinitePlane;
                mHitTestResult.Add(hitResult);
            }

            return HitTestResultBehavior.Continue;
        }

        /// <summary>
        /// The first qualifying hit in list order decides: a node or vertex position, a grid
        /// adorner point, or a shape snap point. If there is none, the grid point nearest any hit
        /// is used when grids are visible. Null means no snap.
        /// </summary>
        protected Point3D? GetSnapPoint()
        {
            bool gotSnap = false;
            Point3D? snapPoint = null;

            for (int i = 0; i < mHitTestResult.Count && !gotSnap; i++)
            {
                if (mHitTestResult[i].Type == HitType.Shape && mHitTestResult[0].Shape is NodeVisual)
                {
                    snapPoint = (mHitTestResult[i].HitObject as NodeVisual).Node.ToMediaPoint3D();
                    gotSnap = true;
                }

                else if (mHitTestResult[i].Type == HitType.Shape && mHitTestResult[0].Shape is VertexVisual)
                {
                    snapPoint = (mHitTestResult[i].HitObject as VertexVisual).Vertex.ToMediaPoint3D();
                    gotSnap = true;
                }

                else if (mHitTestResult[i].Type == HitType.Grid && mHitTestResult[i].HitObject is GridPointAdorner)
                {
                    GridPointAdorner gp = mHitTestResult[i].HitObject as GridPointAdorner;
                    snapPoint = gp.Point;
                    gotSnap = true;
                }
                else if (mHitTestResult[i].Type == HitType.ShapeAdorner && mHitTestResult[i].HitObject is BaseVisual3D.SnapPoint)
                {
                    snapPoint = (mHitTestResult[i].HitObject as BaseVisual3D.SnapPoint).Point;
                    gotSnap = true;
                }
            }


            if (snapPoint == null && mHitTestResult.Count > 0 && this.mView.mGrids.HasVisibleGrids)
            {
                snapPoint = mView.mGrids.NearestGridPoint(this.mHitTestResult.Select(hr => hr.PointHit));
            }
            return snapPoint;
        }

        /// <summary>
        /// Data changes purge last-hit entries for removed or modified visuals, so the next mouse
        /// move does not reset materials on stale visuals. Selection and criteria changes refresh
        /// the coordinate system used by the location readout, when a project is open.
        /// </summary>
        public virtual void OnChange(IXRARIX.VisualAnalysis.Data.Change change)
        {
            if (change.Type == IXRARIX.VisualAnalysis.Data.ChangeType.Data)
            {
                foreach (var element in change.Removed)
                {
                    if (element.HasVisual)
                        mLastHitTestResult.RemoveAll(h => h.HitObject == element.Visual);
                }
                foreach (var element in change.Modified)
                {
                    if (element.HasVisual)
                        mLastHitTestResult.RemoveAll(h => h.HitObject == element.Visual);
                }
            }
            else if (change.Type == IXRARIX.VisualAnalysis.Data.ChangeType.Selection || change.Type == IXRARIX.VisualAnalysis.Data.ChangeType.Criteria)
            {
                if (VA.Controller.IsProjectOpen)
                    mMouseCurrentLocation.CoordinateSystem = VA.Controller.Project.Criteria.CoordinateSystem;
            }
        }

        /// <summary>
        /// Printing is routed through the print-preview switch with justPrint set.
        /// </summary>
        public void Print()
        {
            PrintPreview(true);
        }

        /// <summary>
        /// Expects the application's main window to be a MainWindow; the cast throws
        /// InvalidCastException otherwise.
        /// </summary>
        public void PrintPreview(bool justPrint = false)
        {
            ((MainWindow)(Application.Current.MainWindow)).SwitchToPrintPreview(this, justPrint);
        }

        /// <summary>
        /// Renders the viewport at 96 DPI with its size truncated to whole pixels; for example,
        /// 800.7 by 600.2 becomes 800 by 600.
        /// </summary>
        public RenderTargetBitmap GetImage()
        {

            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)mView.ActualWidth, (int)mView.ActualHeight, 96d, 96d, PixelFormats.Pbgra32);
            bitmap.Render(mView);
            return bitmap;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached.
        /// </summary>
        private void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
            
        #endregion

    }
}
